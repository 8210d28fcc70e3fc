/*
 * Plays the animated event-results panel shown after a rhythm play. It turns the server's finish
 * result into before, base, mid and after values for the event total, the earned points, the vote
 * total and the points left to the next reward and story, then counts labels through those values
 * in stages and opens a dialog for each threshold crossed. The call order is Awake, which caches
 * widget lookups and hides the object, then SetParameter, then StartEffect, which activates the
 * object and sets the step to INIT; rggrc must be set before a play with an event tension bonus.
 * Update is a state machine on m_step: delays, number count-ups and one tween move it on with
 * m_step++, so each waiting step sits one below the step it leads to. A tap sets m_skipFlag, which
 * speeds animations and, in the special bonus loop, writes the final values at once. Co-op events
 * fill a separate set of panels and jump straight to the tap wait.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


namespace Rhythm
{
	/// <summary>
	/// Awake expects children SpriteFrame00/10/11/12, SpriteFrame20/21/22 and
	/// SpriteFrame00/ContainerBonus/EveptBonus under this transform, a SpriteTap child under the
	/// parent, and a scene object named Dialogs holding RewardDialog and CoopEventDialog/Dialog.
	/// </summary>
	public class RhythmGuiEventResultController : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// Widget cache for the individual (non co-op) result layout: a title row with the event
		/// total, a reward row, a vote row and a story row. Each widget is found once by a fixed
		/// path under the panel.
		/// </summary>
		class EventResultGui
		{
			// タイトル(０行目）
			public UILabel m_LabelEventPoint;
			public UISprite m_SpriteEventPoint;
			public UILabel m_LabelTotalEventPoint;

			// 報酬獲得(1行目)
			public UITexture m_TextureRewardIcon;
			public UILabel m_LabelNextRewardPoint;
			public UILabel m_LabelRewardName;
			public UILabel m_LabelRewardNum;

			// 人気投票(2行目)
			public UILabel m_LabelTotalVotePoint;
			public UILabel m_LabelCharaName;

			// 公演報酬(3行目)
			public UILabel m_LabelNextStoryPoint;
			public UILabel m_LabelStoryName;

			// 共用
			public UISprite m_SpriteCharaIcon;
			/// <summary>
			/// Holds SpriteFrame00, 10, 11 and 12 in that order. SetParameter hides all four in
			/// co-op mode and otherwise shows or hides entries 2 and 3 by event type.
			/// </summary>
			public UISprite[] m_SpriteFrame = new UISprite[4];

			public UIWidget m_ContainerCompleteReward;
			public UIWidget m_ContainerNextRewrd;
			public UIWidget m_ContainerCompleteStory;			
			public UIWidget m_ContainerNextStory;

			// イベント共闘用
			public UILabel m_LabelTotalCoopEventPoint;

			/// <summary>
			/// Each lookup chains GetComponent onto FindChild, which returns null for a path that
			/// does not exist, so a renamed child makes this constructor throw and Awake stops
			/// there.
			/// </summary>
			public EventResultGui( Transform tr )
			{
				m_SpriteFrame[0] = tr.FindChild( "SpriteFrame00" ).GetComponent<UISprite>();
				m_SpriteFrame[1] = tr.FindChild( "SpriteFrame10" ).GetComponent<UISprite>();
				m_SpriteFrame[2] = tr.FindChild( "SpriteFrame11" ).GetComponent<UISprite>();
				m_SpriteFrame[3] = tr.FindChild( "SpriteFrame12" ).GetComponent<UISprite>();

				// タイトル(０行目）
				m_LabelEventPoint          = tr.FindChild( "SpriteFrame00/LabelEventPoint" ).GetComponent<UILabel >();
				m_SpriteEventPoint		   = tr.FindChild( "SpriteFrame00/LabelEventPoint/_SpritePt" ).GetComponent<UISprite>();
				m_LabelTotalEventPoint     = tr.FindChild( "SpriteFrame00/_Container/LabelTotalEventPoint" ).GetComponent<UILabel >();

				// 報酬獲得(1行目)
				m_TextureRewardIcon        = tr.FindChild( "SpriteFrame10/TextureRewardIcon" ).GetComponent<UITexture >();
				m_LabelNextRewardPoint     = tr.FindChild( "SpriteFrame10/ContainerNextRewrd/LabelNextRewardPoint" ).GetComponent<UILabel >();
				m_LabelRewardName          = tr.FindChild( "SpriteFrame10/LabelRewardName" ).GetComponent<UILabel >();
				m_LabelRewardNum           = tr.FindChild( "SpriteFrame10/LabelRewardName/LabelRewardNum" ).GetComponent<UILabel >();

				// 人気投票(2行目)
				m_LabelTotalVotePoint      = tr.FindChild( "SpriteFrame11/_Container/LabelTotalVotePoint" ).GetComponent<UILabel>();
				m_LabelCharaName           = tr.FindChild( "SpriteFrame11/LabelCharaName" ).GetComponent<UILabel>();
				m_SpriteCharaIcon          = tr.FindChild( "SpriteFrame11/SpriteCharaIcon" ).GetComponent<UISprite>();

				// 公演報酬(3行目)
				m_LabelNextStoryPoint      = tr.FindChild( "SpriteFrame12/ContainerNestStory/LabelNextStoryPoint" ).GetComponent<UILabel>();
				m_LabelStoryName           = tr.FindChild( "SpriteFrame12/LabelStoryName" ).GetComponent<UILabel>();

				// 共用
				m_ContainerCompleteReward  = tr.FindChild( "SpriteFrame10/ContainerComplete" ).GetComponent<UIWidget>();
				m_ContainerNextRewrd       = tr.FindChild( "SpriteFrame10/ContainerNextRewrd" ).GetComponent<UIWidget>();
				m_ContainerCompleteStory   = tr.FindChild( "SpriteFrame12/ContainerCompleteStory" ).GetComponent<UIWidget>();
				m_ContainerNextStory       = tr.FindChild( "SpriteFrame12/ContainerNestStory" ).GetComponent<UIWidget>();
			}
		}

		/// <summary>
		/// Widget cache for the co-op layout: SpriteFrame20 holds the team total and gauge, 21 the
		/// next co-op reward, and 22 the user's own points against the personal target. Only the
		/// co-op branch of SetParameter writes to these widgets.
		/// </summary>
		class CoopEventResultGui
		{
			public UILabel m_LabelTotalCoopEventPoint;
			public UILabel m_LabelTargetTotalEventPoint;
			public UISprite m_SpriteTotalGaugeClear;
			public UISprite m_SpriteTotalPointClear;
			public UISprite m_SpriteEventGauge;

			// 報酬獲得(1行目)
			public UITexture		m_TextureRewardIcon;
			public UILabel			m_LabelNextRewardPoint;
			public UILabel			m_LabelRewardName;
			public UILabel			m_LabelRewardNum;

			// 個人ポイント(2行目)
			public UILabel			m_LabelEventPoint;
			public UILabel			m_LabelTargetPoint;

			// 共用
			public UISprite[] m_SpriteFrame = new UISprite[3];
			public UIWidget m_ContainerCompleteReward;
			public UIWidget m_ContainerNextRewrd;
			public UIWidget m_ContainerClearTarget;
			public UIWidget m_ContainerTargetPoint;

			/// <summary>
			/// Uses the same path rules as EventResultGui, so every path must exist under tr. These
			/// three frames are the ones the non co-op branch of SetParameter hides.
			/// </summary>
			public CoopEventResultGui( Transform tr )
			{
				m_SpriteFrame[0] = tr.FindChild( "SpriteFrame20" ).GetComponent<UISprite>();
				m_SpriteFrame[1] = tr.FindChild( "SpriteFrame21" ).GetComponent<UISprite>();
				m_SpriteFrame[2] = tr.FindChild( "SpriteFrame22" ).GetComponent<UISprite>();

				// タイトル(０行目）
				m_LabelTotalCoopEventPoint  = tr.FindChild( "SpriteFrame20/LabelEventPoint" ).GetComponent<UILabel >();
				m_LabelTargetTotalEventPoint= tr.FindChild( "SpriteFrame20/_Container/LabelTargetTotalEventPoint" ).GetComponent<UILabel >();
				m_SpriteEventGauge			= tr.FindChild( "SpriteFrame20/EventGaugeBaseSpr/EventGaugeSpr" ).GetComponent<UISprite>();
				m_SpriteTotalGaugeClear		= tr.FindChild( "SpriteFrame20/EventGaugeBaseSpr/ClearTxtSpr" ).GetComponent<UISprite>();
				m_SpriteTotalPointClear		= tr.FindChild( "SpriteFrame20/_Container/ClearTxtSpr" ).GetComponent<UISprite>();

				// 報酬獲得(1行目)
				m_TextureRewardIcon        = tr.FindChild( "SpriteFrame21/TextureRewardIcon" ).GetComponent<UITexture >();
				m_LabelNextRewardPoint     = tr.FindChild( "SpriteFrame21/ContainerNextRewrd/LabelNextRewardPoint" ).GetComponent<UILabel >();
				m_LabelRewardName          = tr.FindChild( "SpriteFrame21/LabelRewardName" ).GetComponent<UILabel >();
				m_LabelRewardNum           = tr.FindChild( "SpriteFrame21/LabelRewardName/LabelRewardNum" ).GetComponent<UILabel >();

				// 個人ポイント(2行目)
				m_LabelEventPoint          = tr.FindChild( "SpriteFrame22/LabelCoopEventPoint" ).GetComponent<UILabel>();
				m_LabelTargetPoint         = tr.FindChild( "SpriteFrame22/ContainerTargetPoint/LabelTargetPoint" ).GetComponent<UILabel>();

				// 共用
				m_ContainerCompleteReward  = tr.FindChild( "SpriteFrame21/ContainerComplete" ).GetComponent<UIWidget>();
				m_ContainerNextRewrd       = tr.FindChild( "SpriteFrame21/ContainerNextRewrd" ).GetComponent<UIWidget>();
				m_ContainerClearTarget     = tr.FindChild( "SpriteFrame22/ContainerClearTarget" ).GetComponent<UIWidget>();
				m_ContainerTargetPoint     = tr.FindChild( "SpriteFrame22/ContainerTargetPoint" ).GetComponent<UIWidget>();
			}
		}

		/// <summary>
		/// Widgets for the bonus breakdown: four regular rows and four special rows, each with
		/// title, ratio and point labels, plus the Animation and TweenAlpha components that fade
		/// and play them during the effect.
		/// </summary>
		class EveptBonus
		{
			public GameObject m_root;
			/// <summary>
			/// Starts as the bonus container's own Animation. SPECIAL_EFFECT_LOOP replaces it with
			/// each special row's Animation in turn, so the next row only starts once the previous
			/// row's clip has stopped.
			/// </summary>
			public Animation m_animation;

			// レギュラーボーナス(4行まで)
			public UILabel[] m_LabelRegularBonusTitle = new UILabel[4];
			public UILabel[] m_LabelRegularBonusNum = new UILabel[4];
			public UILabel[] m_LabelRegularBonusRatio = new UILabel[4];
			public Transform[] m_RegularBonusObjs = new Transform[4];
			public Transform m_RegularBonusObj;

			// スペシャルボーナス(4行まで)
			public UILabel[] m_LabelSpecialBonusTitle = new UILabel[4];
			public UILabel[] m_LabelSpecialBonusNum = new UILabel[4];
			public UILabel[] m_LabelSpecialBonusRatio = new UILabel[4];
			public Transform[] m_SpecialBonusObjs = new Transform[4];
			public Animation[] m_SpecialBonusAnimation = new Animation[4];
			public Transform m_SpecialBonusObj;

			// その他ボーナス
			public GameObject m_ItemBonusObj;
			public GameObject m_BoostBonusObj;
			public TweenAlpha m_regularBonusTween;
			public TweenAlpha m_specialBonusTween;
			/// <summary>
			/// Added lazily by REGULAR_EFFECT on its first frame when special bonuses exist; a null
			/// here is what tells that step to build and start the fade.
			/// </summary>
			public TweenAlpha m_regularBonusTweenOnce;
			/// <summary>
			/// Handle to the NumEffectFinish callback on the fade, kept so a skip can detach it
			/// before jumping ahead.
			/// </summary>
			public EventDelegate m_regularBonusTweenOnceEV;

			public EveptBonus(Transform tr)
			{
				// The parent of tr, which is ContainerBonus for the path Awake passes.
				// REGULAR_EFFECT activates it only when at least one special bonus exists.
				m_root = tr.parent.gameObject;
				m_animation = tr.animation;

				m_RegularBonusObj = tr.FindChild("BonusRegular");
				m_SpecialBonusObj = tr.FindChild("BonusSpecial");

				m_RegularBonusObjs[0] = tr.FindChild("BonusRegular/EveRegularBonus1");
				m_RegularBonusObjs[1] = tr.FindChild("BonusRegular/EveRegularBonus2");
				m_RegularBonusObjs[2] = tr.FindChild("BonusRegular/EveRegularBonus3");
				m_RegularBonusObjs[3] = tr.FindChild("BonusRegular/EveRegularBonus4");
				m_LabelRegularBonusTitle[0] = m_RegularBonusObjs[0].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusTitle").GetComponent<UILabel>();
				m_LabelRegularBonusTitle[1] = m_RegularBonusObjs[1].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusTitle").GetComponent<UILabel>();
				m_LabelRegularBonusTitle[2] = m_RegularBonusObjs[2].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusTitle").GetComponent<UILabel>();
				m_LabelRegularBonusTitle[3] = m_RegularBonusObjs[3].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusTitle").GetComponent<UILabel>();
				m_LabelRegularBonusRatio[0] = m_RegularBonusObjs[0].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusRatio").GetComponent<UILabel>();
				m_LabelRegularBonusRatio[1] = m_RegularBonusObjs[1].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusRatio").GetComponent<UILabel>();
				m_LabelRegularBonusRatio[2] = m_RegularBonusObjs[2].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusRatio").GetComponent<UILabel>();
				m_LabelRegularBonusRatio[3] = m_RegularBonusObjs[3].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusRatio").GetComponent<UILabel>();
				m_LabelRegularBonusNum[0] = m_RegularBonusObjs[0].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusNum").GetComponent<UILabel>();
				m_LabelRegularBonusNum[1] = m_RegularBonusObjs[1].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusNum").GetComponent<UILabel>();
				m_LabelRegularBonusNum[2] = m_RegularBonusObjs[2].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusNum").GetComponent<UILabel>();
				m_LabelRegularBonusNum[3] = m_RegularBonusObjs[3].FindChild("EveRegularBonus/Bonus/ArrowBonus/LabelBonusNum").GetComponent<UILabel>();

				m_SpecialBonusObjs[0] = tr.FindChild("BonusSpecial/EveSpecialBonus1");
				m_SpecialBonusObjs[1] = tr.FindChild("BonusSpecial/EveSpecialBonus2");
				m_SpecialBonusObjs[2] = tr.FindChild("BonusSpecial/EveSpecialBonus3");
				m_SpecialBonusObjs[3] = tr.FindChild("BonusSpecial/EveSpecialBonus4");
				m_LabelSpecialBonusTitle[0] = m_SpecialBonusObjs[0].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusTitle").GetComponent<UILabel>();
				m_LabelSpecialBonusTitle[1] = m_SpecialBonusObjs[1].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusTitle").GetComponent<UILabel>();
				m_LabelSpecialBonusTitle[2] = m_SpecialBonusObjs[2].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusTitle").GetComponent<UILabel>();
				m_LabelSpecialBonusTitle[3] = m_SpecialBonusObjs[3].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusTitle").GetComponent<UILabel>();
				m_LabelSpecialBonusRatio[0] = m_SpecialBonusObjs[0].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusRatio").GetComponent<UILabel>();
				m_LabelSpecialBonusRatio[1] = m_SpecialBonusObjs[1].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusRatio").GetComponent<UILabel>();
				m_LabelSpecialBonusRatio[2] = m_SpecialBonusObjs[2].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusRatio").GetComponent<UILabel>();
				m_LabelSpecialBonusRatio[3] = m_SpecialBonusObjs[3].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusRatio").GetComponent<UILabel>();
				m_LabelSpecialBonusNum[0] = m_SpecialBonusObjs[0].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusNum").GetComponent<UILabel>();
				m_LabelSpecialBonusNum[1] = m_SpecialBonusObjs[1].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusNum").GetComponent<UILabel>();
				m_LabelSpecialBonusNum[2] = m_SpecialBonusObjs[2].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusNum").GetComponent<UILabel>();
				m_LabelSpecialBonusNum[3] = m_SpecialBonusObjs[3].FindChild("EveSpecialBonus/Bonus/ArrowBonus/LabelBonusNum").GetComponent<UILabel>();
				m_SpecialBonusAnimation[0] = m_SpecialBonusObjs[0].FindChild("EveSpecialBonus").GetComponent<Animation>();
				m_SpecialBonusAnimation[1] = m_SpecialBonusObjs[1].FindChild("EveSpecialBonus").GetComponent<Animation>();
				m_SpecialBonusAnimation[2] = m_SpecialBonusObjs[2].FindChild("EveSpecialBonus").GetComponent<Animation>();
				m_SpecialBonusAnimation[3] = m_SpecialBonusObjs[3].FindChild("EveSpecialBonus").GetComponent<Animation>();

				// The group-wide fades for the regular and special rows, played forward in
				// SPECIAL_EFFECT.
				m_regularBonusTween = m_RegularBonusObj.GetSafeComponent<TweenAlpha>();
				m_specialBonusTween = m_SpecialBonusObj.GetSafeComponent<TweenAlpha>();
			}
		}

		/// <summary>
		/// Polled by the caller to learn whether the sequence is still running. It is true from
		/// StartEffect until END_FINISH sets END, and also before StartEffect, because m_step
		/// starts at 0.
		/// </summary>
		public bool isPlayEffect( )
		{
			return m_step != (int)Step.END;
		}

		/// <summary>
		/// Reports the live tap latch. It is set by any tap in Update and cleared at TOTAL_PT_INIT,
		/// the tension steps and the tap wait, so its value depends on when it is read.
		/// </summary>
		public bool isNextSkip( )
		{
			return m_skipFlag;
		}
		
		/// <summary>
		/// Write-only link to the game result controller. TENSION_BONUS_EFFECT starts its
		/// OpenTesionReward coroutine, so this must be assigned before a play that earns an event
		/// tension bonus.
		/// </summary>
		public RhythmGuiGameResultController rggrc { set{ m_rggrc = value; } }

		/// <summary>
		/// Font swapped onto the earned-points label when the first special bonus is added, or at
		/// once when the special loop is skipped.
		/// </summary>
		public UIFont m_specialBonusFont; 

		/// <summary>
		/// Values encode order by arithmetic. Seeds 1 to 9 head each phase, and follow-on steps
		/// start at seed×100, seed×1000 or ten times a derived step, then rise by one. Wait,
		/// NumEffectFinish and the tween callback all advance with m_step++, so each waiting step
		/// must be exactly one below its successor: WAIT_END 101 leads to TOTAL_PT_INIT 102, and
		/// TOTAL_PT_ADD_WAIT 200 to TENSION_BONUS_INIT 201. Renumbering or inserting a member
		/// breaks these chains.
		/// </summary>
		enum Step
		{
			INIT                = 1,
			/// <summary>
			/// The INIT case multiplies m_step by this value, so 1×100 lands on WAIT. WAIT_END and
			/// TOTAL_PT_INIT follow as 101 and 102.
			/// </summary>
			WAIT                = INIT * 100,
			WAIT_END,
			TOTAL_PT_INIT,

			/// <summary>
			/// Gives 200 for TOTAL_PT_ADD_WAIT, then 201 to 203 for TENSION_BONUS_INIT,
			/// TENSION_BONUS_WAIT and TENSION_BONUS_CHECK.
			/// </summary>
			TOTAL_PT_ADD        = 2,
			TOTAL_PT_ADD_WAIT   = TOTAL_PT_ADD * 100,
			TENSION_BONUS_INIT,
			TENSION_BONUS_WAIT,
			TENSION_BONUS_CHECK,

			REGULAR_EFFECT      = 3,

			/// <summary>
			/// SPECIAL_EFFECT_END, SPECIAL_EFFECT and STORY_INIT are 400 to 402, and
			/// SPECIAL_EFFECT_WAIT and SPECIAL_EFFECT_ADD are 4000 and 4001. This is why
			/// SPECIAL_EFFECT_ADD's m_step-- returns to the wait step.
			/// </summary>
			SPECIAL_EFFECT_LOOP = 4,
			SPECIAL_EFFECT_END  = SPECIAL_EFFECT_LOOP * 100,
			SPECIAL_EFFECT,
			STORY_INIT,
			SPECIAL_EFFECT_WAIT = SPECIAL_EFFECT_LOOP * 1000,
			SPECIAL_EFFECT_ADD,

			/// <summary>
			/// 401×10 gives 4010, so REWARD_OPEN to REWARD_OPEN_2 are 4011 to 4013. Wait's
			/// increment turns REWARD_WAIT into REWARD_OPEN.
			/// </summary>
			REWARD_WAIT         = SPECIAL_EFFECT * 10,
			REWARD_OPEN,
			REWARD_OPEN_1,
			REWARD_OPEN_2,

			/// <summary>
			/// 402×10 gives 4020, so STORY_OPEN to STORY_OPEN_2 are 4021 to 4023.
			/// </summary>
			STORY_WAIT          = STORY_INIT * 10,
			STORY_OPEN,
			STORY_OPEN_1,
			STORY_OPEN_2,

			/// <summary>
			/// TAP_WAIT is 500, then COOP_TAP_WAIT is 501 and COOP_DIALOG_WAIT is 502. These are
			/// only ever set directly, never reached by an increment.
			/// </summary>
			TAP_INIT            = 5,
			TAP_WAIT            = TAP_INIT * 100,
			COOP_TAP_WAIT,
			COOP_DIALOG_WAIT,

			END_INIT            = 6,
			END_WAIT            = 7,
			END_FINISH          = 8,

			/// <summary>
			/// The tension block runs 900 to 905. The 0.6 s Wait turns TENSION_PT_WAIT 902 into
			/// TENSION_PT_ADD 903, and the count-up's finish turns TENSION_PT_ADD_WAIT 904 into
			/// TENSION_PT_END 905.
			/// </summary>
			TENSION_BONUS_EFFECT      = 9,
			TENSION_BONUS_EFFECT_WAIT = TENSION_BONUS_EFFECT * 100,
			TENSION_PT_WAIT_START,
			TENSION_PT_WAIT,
			TENSION_PT_ADD,
			TENSION_PT_ADD_WAIT,
			TENSION_PT_END,

			/// <summary>
			/// No case handles this value, so Update does nothing once it is reached and
			/// isPlayEffect returns false.
			/// </summary>
			END                 = 999
		};
	
		private RhythmGuiEventResultController.EventResultGui m_guiData;
		private RhythmGuiEventResultController.CoopEventResultGui m_coopGuiData;
		/// <summary>
		/// Shared popup for point-reward, drama-unlock and co-op reward notices. The steps poll its
		/// isActive to tell when the player has closed it.
		/// </summary>
		private RhythmRewardDialogController m_rewardDialog;
		/// <summary>
		/// Co-op notice popup. COOP_DIALOG_WAIT treats its GameObject being inactive as closed.
		/// </summary>
		private SimpleDialogCtrl m_coopEvDialog;
		private RhythmGuiGameResultController m_rggrc;
		
		// イベントポイント演出用データ
		private int m_befTotalEventPoint ; // ポイント報酬（演出前」
		private int m_baseTotalEventPoint; // ポイント報酬（特別加算前）
		private int m_midTotalEventPoint ; // ポイント報酬（特別加算後）
		private int m_aftTotalEventPoint ; // ポイント報酬（演出後）

		private int m_befNextRewardPoint ; // 次の報酬まで（演出前」
		private int m_baseNextRewardPoint; // 次の報酬まで（特別加算前）
		private int m_midNextRewardPoint ; // 次の報酬まで（特別加算後）
		private int m_aftNextRewardPoint ; // 次の報酬まで（演出後）
		/// <summary>
		/// Points from the post-play total to the reward after all reached ones. SetRewardParam
		/// shows it once the reward dialogs finish; it is 0 when no such reward exists.
		/// </summary>
		private int m_lastNextRewardPoint ; // 次の報酬まで（最大）

		private int m_befNextStoryPoint ; // 次の公演報酬まで（演出前」
		private int m_baseNextStoryPoint; // 次の公演報酬まで（特別加算前）
		private int m_midNextStoryPoint ; // 次の公演報酬まで（特別加算後）
		private int m_aftNextStoryPoint ; // 次の公演報酬まで（演出後）
		/// <summary>
		/// Points from the post-play total to the next locked story. STORY_OPEN_2 shows it; it is 0
		/// when no such story exists.
		/// </summary>
		private int m_lastNextStoryPoint ; // 次の公演報酬まで（最大）
		
		private int m_befTotalVotePoint  ; // 人気投票ポイント（演出前」
		private int m_baseTotalVotePoint ; // 人気投票ポイント（特別加算前）
		private int m_midTotalVotePoint  ; // 人気投票ポイント（特別加算後）
		private int m_aftTotalVotePoint  ; // 人気投票ポイント（演出後）

		
		// レギュラーボーナス加算ポイント
		private int m_midEventPoint ; // イベントポイント成果（特別加算後）
		/// <summary>
		/// Base is the play's base points plus the rank, rank-break, musical and order bonuses,
		/// each scaled by rateAP. Mid adds the tension bonus, and after is the full gain once
		/// special bonuses are included.
		/// </summary>
		private int m_baseEventPoint; // イベントポイント成果（特別加算前）
		private int m_aftEventPoint ; // イベントポイント成果（演出後）

		// スペシャルボーナス加算ポイント
		private int[]	 m_specialEventPoints;

		// レギュラーボーナスパラメータ
		private float m_orderBounusRatio      ; 
		private int   m_orderBounusPoint      ; 

		private float m_musicalBounusRatio    ; 
		private int   m_musicalBounusPoint    ; 
		
		private float m_rankBounusAddRatio    ; 
		private int   m_rankBounusAddPoint    ; 
		
		private float m_rankBounusTotalRatio  ; 
		private int   m_rankBounusTotalPoint  ; 
		
		// スペシャルボーナスパラメータ
		private float m_itemBounusRatio       ; 
		private int   m_itemBounusPoint       ; 

		private float m_boostBounusRatio      ; 
		private int   m_boostBounusPoint      ; 

		private float m_cardBounusRatio       ; 
		private int   m_cardBounusPoint       ; 
		
		// スペシャルボーナス実行パラメータ
		private int m_specialBonusCount;
		/// <summary>
		/// Index of the next special row to play. SPECIAL_EFFECT_ADD reads it and then increments
		/// it.
		/// </summary>
		private int m_specialBonusShowIndex;
		
		/// <summary>
		/// The bef entries come from the pre-play data, and the reward and story open steps walk
		/// them forward one index per dialog. The aft entries are the next pending ones after the
		/// play.
		/// </summary>
		private EventDataAccessor.PointReward m_befNextPointReward;
		private EventDataAccessor.PointReward m_aftNextPointReward;
		private EventDataAccessor.StoryContents m_befNextStoryContents;
		private EventDataAccessor.StoryContents m_aftNextStoryContents;
		
		private EveptBonus m_eveptBonus;

		// コール処理制御
		private bool m_isShowCoopRewardClear;
		/// <summary>
		/// The two co-op flags keep each co-op popup to at most one showing, which lets the
		/// COOP_TAP_WAIT and COOP_DIALOG_WAIT loop end.
		/// </summary>
		private bool m_isShowCoopTargetClear;
		
		/// <summary>
		/// Held as int rather than Step so the machine can advance by multiplication, ++ and --.
		/// </summary>
		int m_step;
		/// <summary>
		/// Set by any tap in Update or by StartEffect. Count-ups read it through isSkipAction.
		/// </summary>
		bool m_skipFlag;

		private RhythmGameData m_rhythmGameData;

		/// <summary>
		/// Builds the widget caches, then deactivates the GameObject so Update does not run until
		/// StartEffect turns it back on. Both dialogs are found through the scene object named
		/// Dialogs.
		/// </summary>
		void Awake( )
		{
			m_guiData = new EventResultGui( transform );
			m_eveptBonus = new EveptBonus(transform.FindChild("SpriteFrame00/ContainerBonus/EveptBonus"));
			// イベント共闘
			m_coopGuiData = new CoopEventResultGui(transform);
			
			m_rewardDialog = GameObject.Find("Dialogs").transform.FindChild("RewardDialog").GetComponent<RhythmRewardDialogController>();
			// イベント共闘
			m_coopEvDialog = GameObject.Find("Dialogs").transform.FindChild("CoopEventDialog/Dialog").GetComponent<SimpleDialogCtrl>();
			
			gameObject.SetActive( false );
		}
		
		// ----------------------------------------------------- //
		// update
		// ----------------------------------------------------- //		
		void Update( ) 
		{
			// Latches a tap before the step runs, so the current step sees the skip on the same
			// frame.
			if ( TapFallThrough.IsMouseButtonDown )
			{
				m_skipFlag = true;
			}

			switch( m_step )
			{
			// 演出開始
			case (int)Step.INIT:
				AdxSoundManager.GetInstance().PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_08", false );
				animation.Play("guiEventResultAnime0");
				// INIT is 1, so multiplying by WAIT (100) yields WAIT.
				m_step *= (int)Step.WAIT;
				break;
			case (int)Step.WAIT:
				if( !animation.isPlaying )
				{
					// Wait increments m_step after 0.2 s, turning WAIT_END (101) into
					// TOTAL_PT_INIT (102).
					StartCoroutine( Wait(0.2f) ); 
					m_step = (int)Step.WAIT_END;
				}
				else
				{
					// While the intro clip plays, a tap or a skipFlag passed to StartEffect runs
					// it at 100× speed.
					if( m_skipFlag )
						animation["guiEventResultAnime0"].speed = 100.0f;
				}
				break;

			case (int)Step.TOTAL_PT_INIT:
				// Clears any tap made during the intro so it does not also skip the count-ups.
				m_skipFlag = false;

				// 共闘の場合は、個人イベント演出をスキップする
				if(EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.COOP)
				{
					// The co-op panels were already filled by SetParameter, so every count-up and
					// bonus step is bypassed.
					m_step = (int)Step.TAP_INIT;
				}
				else
				{
					m_step = (int)Step.TOTAL_PT_ADD;
				}
				break;
					
			// イベントポイント獲得演出
			case (int)Step.TOTAL_PT_ADD:
				// Set before the counters start, so the total counter's NumEffectFinish raises 200
				// to TENSION_BONUS_INIT (201).
				m_step = (int)Step.TOTAL_PT_ADD * 100;

				// One unit per 50 base points, never below 1: 1234 gives 24, and 30 gives 0, which
				// becomes 1. The value is negated for the counters that count down, such as the
				// points left to the next reward or story.
				int aCnt = m_baseEventPoint / 50 ;
				aCnt = (aCnt == 0) ? 1 : aCnt;

				Debug.Log( "total event point 1:" + m_befTotalEventPoint + "->" + m_baseTotalEventPoint );
				// The arguments are label, ending value, starting value, step and finish callback,
				// matching the log line above. Only this total counter carries NumEffectFinish, so
				// the machine advances when the total finishes, whatever the other counters are
				// doing.
				NumEffectCtr teptNum = 
				            new NumEffectCtr( m_guiData.m_LabelTotalEventPoint, 
				                              m_baseTotalEventPoint, 
				                              m_befTotalEventPoint, 
				                              aCnt,
				                              NumEffectFinish );
				teptNum.checkSkipFunc = isSkipAction;
				StartCoroutine( teptNum.CoroutineAct() );

				Debug.Log( "event point 1: 0" + "->" + m_baseEventPoint );
				NumEffectCtr eptNum = 
				            new NumEffectCtr( m_guiData.m_LabelEventPoint, 
				                              m_baseEventPoint, 
				                              0, 
				                              aCnt,
				                              null );
				eptNum.checkSkipFunc = isSkipAction;
				StartCoroutine( eptNum.CoroutineAct() );

				NumEffectCtr nrptNum = 
				            new NumEffectCtr( m_guiData.m_LabelNextRewardPoint, 
				                              m_baseNextRewardPoint, 
				                              m_befNextRewardPoint, 
				                              -aCnt,
				                              null );
				nrptNum.checkSkipFunc = isSkipAction;
				StartCoroutine( nrptNum.CoroutineAct() );
				
				// The vote total is counted only for SCORE events and the remaining story points
				// only for DRAMA; POINT adds no extra counter.
				if( EventDataAccessor.Common.configType == global::EventDataAccessor.ConfigType.SCORE ) 
				{
					NumEffectCtr scoreNum = 
					            new NumEffectCtr( m_guiData.m_LabelTotalVotePoint, 
					                              m_baseTotalVotePoint, 
					                              m_befTotalVotePoint, 
					                              aCnt,
					                              null );
					scoreNum.checkSkipFunc = isSkipAction;
					StartCoroutine( scoreNum.CoroutineAct() );
				}
				else
				if( EventDataAccessor.Common.configType == global::EventDataAccessor.ConfigType.DRAMA ) 
				{
					NumEffectCtr dramaNum = 
					            new NumEffectCtr( m_guiData.m_LabelNextStoryPoint, 
					                              m_baseNextStoryPoint, 
					                              m_befNextStoryPoint, 
					                              -aCnt,
					                              null );
					dramaNum.checkSkipFunc = isSkipAction;
					StartCoroutine( dramaNum.CoroutineAct() );
				}
				else
				if( EventDataAccessor.Common.configType == global::EventDataAccessor.ConfigType.POINT )
				{
				}
				break;

            // After a tap during the total count this step decides at once. Otherwise it waits 0.2
            // s through TENSION_BONUS_WAIT (202), which Wait raises to TENSION_BONUS_CHECK (203).
            case (int)Step.TENSION_BONUS_INIT:
                if (m_skipFlag)
                {
                    // The same three-part test SetParameter uses to add tensionBonusPoint into the
                    // mid values, so the tension phase runs only when those values were raised.
                    if (Singleton<RhythmRamData>.GetInstance().useTensionPoint &&
                       m_rhythmGameData.m_personal.isGetTensionBonusReward() &&
                       m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect.type == MusicalData.TensionBonusResult.EffectType.EVENT_BONUS)
                    {
                        m_skipFlag = false;
                        m_step = (int)Step.TENSION_BONUS_EFFECT;
                    }
                    else
                    {
                        m_step = (int)Step.REGULAR_EFFECT;
                    }
                    break;
                }
                StartCoroutine(Wait(0.2f));
                m_step = (int)Step.TENSION_BONUS_WAIT;
                break;
 
			// Reached after the 0.2 s wait when no tap arrived. It branches the same way as the
			// tap path of TENSION_BONUS_INIT.
			case (int)Step.TENSION_BONUS_CHECK:
                if(Singleton<RhythmRamData>.GetInstance().useTensionPoint &&
                   m_rhythmGameData.m_personal.isGetTensionBonusReward() &&
                   m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect.type == MusicalData.TensionBonusResult.EffectType.EVENT_BONUS)
                {
                        m_skipFlag = false;
                        m_step = (int)Step.TENSION_BONUS_EFFECT;
                }
                else
                {
					m_step = (int)Step.REGULAR_EFFECT;
					break;
				}
				break;
				
            case (int)Step.TENSION_BONUS_EFFECT:
                // 9×100 gives TENSION_BONUS_EFFECT_WAIT. On the next frame that step starts a 0.6
                // s wait, whatever the progress of the tension reward coroutine started here.
                m_step = (int)Step.TENSION_BONUS_EFFECT * 100;

                StartCoroutine(m_rggrc.OpenTesionReward(m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect));
                break;

            case (int)Step.TENSION_BONUS_EFFECT_WAIT:
                // Lands on TENSION_PT_WAIT (902); Wait's increment makes it TENSION_PT_ADD (903).
                StartCoroutine(Wait(0.6f));
                m_step = (int)Step.TENSION_PT_WAIT;
                break;

		    case (int)Step.TENSION_PT_ADD:

				// Uses only the tension gain for the step: base 1000 and mid 1100 give 100/50 = 2.
				int eCnt = (m_midEventPoint - m_baseEventPoint) / 50 ;
				eCnt = (eCnt == 0) ? 1 : eCnt;

				Debug.Log( "total event point 2: " + m_baseTotalEventPoint + "->" + m_midTotalEventPoint );
				NumEffectCtr teptNum2 = 
				            new NumEffectCtr( m_guiData.m_LabelTotalEventPoint, 
				                              m_midTotalEventPoint, 
				                              m_baseTotalEventPoint, 
				                              eCnt,
				                              NumEffectFinish );
				teptNum2.checkSkipFunc = isSkipAction;
				StartCoroutine( teptNum2.CoroutineAct() );

				Debug.Log( "event point 2: " + m_baseEventPoint + "->" + m_midEventPoint );
				NumEffectCtr eptNum2 = 
				            new NumEffectCtr( m_guiData.m_LabelEventPoint, 
				                              m_midEventPoint, 
				                              m_baseEventPoint, 
				                              eCnt,
				                              null );
				eptNum2.checkSkipFunc = isSkipAction;
				StartCoroutine( eptNum2.CoroutineAct() );

				NumEffectCtr nrptNum2 = 
				            new NumEffectCtr( m_guiData.m_LabelNextRewardPoint, 
				                              m_midNextRewardPoint, 
				                              m_baseNextRewardPoint, 
				                              -eCnt,
				                              null );
				nrptNum2.checkSkipFunc = isSkipAction;
				StartCoroutine( nrptNum2.CoroutineAct() );
				
				if( EventDataAccessor.Common.configType == global::EventDataAccessor.ConfigType.SCORE ) 
				{
					NumEffectCtr scoreNum2 = 
					            new NumEffectCtr( m_guiData.m_LabelTotalVotePoint, 
					                              m_midTotalVotePoint, 
					                              m_baseTotalVotePoint, 
					                              eCnt,
					                              null );
					scoreNum2.checkSkipFunc = isSkipAction;
					StartCoroutine( scoreNum2.CoroutineAct() );
				}
				else
				if( EventDataAccessor.Common.configType == global::EventDataAccessor.ConfigType.DRAMA ) 
				{
					NumEffectCtr dramaNum2 = 
					            new NumEffectCtr( m_guiData.m_LabelNextStoryPoint, 
					                              m_midNextStoryPoint, 
					                              m_baseNextStoryPoint, 
					                              -eCnt,
					                              null );
					dramaNum2.checkSkipFunc = isSkipAction;
					StartCoroutine( dramaNum2.CoroutineAct() );
				}
				else
				if( EventDataAccessor.Common.configType == global::EventDataAccessor.ConfigType.POINT )
				{
				}
				
				// Set after the counters start. The total counter's finish then raises 904 to
				// TENSION_PT_END (905).
				m_step = (int)Step.TENSION_PT_ADD_WAIT;
				break;

			case (int)Step.TENSION_PT_END:
				m_step = (int)Step.REGULAR_EFFECT;
				break;

			// レギュラーボーナス演出
			case (int)Step.REGULAR_EFFECT:
				// With no special bonuses the regular rows are not faded and the bonus root is not
				// activated here.
				if( m_specialBonusCount > 0 )
				{
					m_eveptBonus.m_root.SetActive( true );
					// Runs on the first frame only; later frames only check for a skip. The fade
					// takes the regular rows from alpha 1 to 0.01 over 0.5 s, and its finish
					// callback raises REGULAR_EFFECT (3) to SPECIAL_EFFECT_LOOP (4).
					if( m_eveptBonus.m_regularBonusTweenOnce == null )
					{
						m_eveptBonus.m_regularBonusTweenOnce = m_eveptBonus.m_RegularBonusObj.gameObject.AddComponent<TweenAlpha>();
						m_eveptBonus.m_regularBonusTweenOnce.from = 1.0f;
						m_eveptBonus.m_regularBonusTweenOnce.to = 0.01f;
						m_eveptBonus.m_regularBonusTweenOnce.style = UITweener.Style.Once;
						m_eveptBonus.m_regularBonusTweenOnce.duration = 0.5f;
						m_eveptBonus.m_regularBonusTweenOnce.PlayForward();
						m_eveptBonus.m_regularBonusTweenOnceEV = EventDelegate.Set( m_eveptBonus.m_regularBonusTweenOnce.onFinished, NumEffectFinish );
					}
					if( m_skipFlag )
					{
						// Detaches the callback before jumping ahead. The tween keeps running, and
						// its finish would otherwise apply m_step++ to whatever step is current at
						// that time.
						m_eveptBonus.m_regularBonusTweenOnce.RemoveOnFinished( m_eveptBonus.m_regularBonusTweenOnceEV );
						m_eveptBonus.m_regularBonusTweenOnce.value = m_eveptBonus.m_regularBonusTweenOnce.to;
						m_step = (int)Step.SPECIAL_EFFECT_LOOP;
					}
				}
				else
				{
					m_step = (int)Step.SPECIAL_EFFECT_LOOP;
				}
				break;

			// スペシャルボーナス演出
			case (int)Step.SPECIAL_EFFECT_LOOP:
				// m_specialBonusCount of 0 goes straight to SPECIAL_EFFECT. Otherwise each pass
				// starts the next row, and the last row's finish callback moves the machine past
				// this loop.
				if( m_specialBonusCount > m_specialBonusShowIndex )
				{
					// Skip activates every row with its clip at 100× and writes the final after
					// values straight into the labels, bypassing the per-row count-ups.
					if( m_skipFlag )
					{
						for( int i = 0; i < m_specialBonusCount; i++ )
						{
							m_eveptBonus.m_SpecialBonusObjs[ i ].gameObject.SetActive( true );
							m_eveptBonus.m_SpecialBonusAnimation[ i ]["EveSpecialBonus2"].speed = 100.0f;
							m_eveptBonus.m_SpecialBonusAnimation[ i ].Play( "EveSpecialBonus2" );
						}
						m_guiData.m_LabelEventPoint.bitmapFont = m_specialBonusFont;
						m_guiData.m_SpriteEventPoint.spriteName = "event_result_txt_pt2";
						m_guiData.m_LabelTotalEventPoint.text = m_aftTotalEventPoint.ToString();
						m_guiData.m_LabelEventPoint.text = m_aftEventPoint.ToString();
						m_guiData.m_LabelNextRewardPoint.text = m_aftNextRewardPoint.ToString();
						if( EventDataAccessor.Common.configType == global::EventDataAccessor.ConfigType.SCORE ) 
						{
							m_guiData.m_LabelTotalVotePoint.text = m_aftTotalVotePoint.ToString();
						}
						else
						if( EventDataAccessor.Common.configType == global::EventDataAccessor.ConfigType.DRAMA ) 
						{
							m_guiData.m_LabelNextStoryPoint.text = m_aftNextStoryPoint.ToString();
						}
						else
						if( EventDataAccessor.Common.configType == global::EventDataAccessor.ConfigType.POINT )
						{
						}
						m_step = (int)Step.SPECIAL_EFFECT;
					}
					else if( !m_eveptBonus.m_animation.isPlaying )
					{
						// Starts a row only once the previous clip has stopped; for the first row,
						// that is the bonus container's clip. The 0.3 s Wait then raises
						// SPECIAL_EFFECT_WAIT (4000) to SPECIAL_EFFECT_ADD (4001).
						m_step = (int)Step.SPECIAL_EFFECT_WAIT;
						m_eveptBonus.m_animation = m_eveptBonus.m_SpecialBonusAnimation[ m_specialBonusShowIndex ];
						m_eveptBonus.m_SpecialBonusObjs[ m_specialBonusShowIndex ].gameObject.SetActive( true );
						m_eveptBonus.m_animation.Play( "EveSpecialBonus2" );
						StartCoroutine( Wait(0.3f) );
					}
				}
				else if( m_specialBonusCount == 0 )
				{
					m_step = (int)Step.SPECIAL_EFFECT;
				}
				break;

			case (int)Step.SPECIAL_EFFECT_ADD:
				AdxSoundManager.GetInstance().PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_91", false );
				// The font and the pt sprite are switched once, when the first special bonus is
				// added.
				if( m_specialBonusShowIndex == 0 )
				{
					m_guiData.m_LabelEventPoint.bitmapFont = m_specialBonusFont;
					m_guiData.m_SpriteEventPoint.spriteName = "event_result_txt_pt2";
				}
				// Returns to SPECIAL_EFFECT_WAIT (4000) to idle until the total counter's finish
				// callback fires.
				m_step--;

				int addPoint = m_specialEventPoints[ m_specialBonusShowIndex ];
				NumEffectCtr.FinishDelegate finishFunc = SpecialBonusEffectFinish;
				// Non-last rows go back to SPECIAL_EFFECT_LOOP through SpecialBonusEffectFinish.
				// The last row parks on SPECIAL_EFFECT_END (400), and NumEffectFinish raises it to
				// SPECIAL_EFFECT (401).
				if( m_specialBonusShowIndex == m_specialBonusCount - 1 )
				{
					m_step = (int)Step.SPECIAL_EFFECT_END;
					finishFunc = NumEffectFinish;
				}
				m_specialBonusShowIndex++;

				int sCnt = addPoint / 50 ;
				sCnt = (sCnt == 0) ? 1 : sCnt;

				// Each row adds its points onto the running mid values and counts up from the
				// previous ones. Remaining reward and story points clamp at 0: a
				// midNextRewardPoint of 100 with addPoint 250 counts 100 to 0.
				int prevTotalEventPoint = m_midTotalEventPoint;
				m_midTotalEventPoint += addPoint;
				int prevEventPoint = m_midEventPoint;
				m_midEventPoint += addPoint;
				int prevNextRewardPoint = m_midNextRewardPoint;
				m_midNextRewardPoint = Mathf.Max( m_midNextRewardPoint - addPoint, 0 );
				int prevTotalVotePoint = m_midTotalVotePoint;
				m_midTotalVotePoint += addPoint;
				int prevNextStoryPoint = m_midNextStoryPoint;
				m_midNextStoryPoint = Mathf.Max( m_midNextStoryPoint - addPoint, 0 );

				// In tap-game mode the server's reward point and the final total replace the
				// accumulated values, so the counters head straight for the end values.
				if (SelRhythmMusicalController.isTapGame)
				{
					m_midEventPoint = Singleton<UserStatus>.GetInstance().musicalFinishResult.MusicalFinishEventResult.EventRewardPoint;
					m_midTotalEventPoint = m_aftTotalEventPoint;
				}

				Debug.Log( "total event point 3: " + prevTotalEventPoint + "->" + m_midTotalEventPoint );
				NumEffectCtr teptNum3 = 
				            new NumEffectCtr( m_guiData.m_LabelTotalEventPoint, 
				                              m_midTotalEventPoint, 
				                              prevTotalEventPoint, 
				                              sCnt,
				                              finishFunc );
				teptNum3.checkSkipFunc = isSkipAction;
				StartCoroutine( teptNum3.CoroutineAct() );

				Debug.Log( "event point 3: " + prevEventPoint + "->" + m_midEventPoint );
				NumEffectCtr eptNum3 = 
				            new NumEffectCtr( m_guiData.m_LabelEventPoint, 
				                              m_midEventPoint, 
				                              prevEventPoint, 
				                              sCnt,
				                              null );
				eptNum3.checkSkipFunc = isSkipAction;
				StartCoroutine( eptNum3.CoroutineAct() );

				NumEffectCtr nrptNum3 = 
				            new NumEffectCtr( m_guiData.m_LabelNextRewardPoint, 
				                              m_midNextRewardPoint, 
				                              prevNextRewardPoint, 
				                              -sCnt,
				                              null );
				nrptNum3.checkSkipFunc = isSkipAction;
				StartCoroutine( nrptNum3.CoroutineAct() );

				if( EventDataAccessor.Common.configType == global::EventDataAccessor.ConfigType.SCORE ) 
				{
					NumEffectCtr scoreNum3 = 
					            new NumEffectCtr( m_guiData.m_LabelTotalVotePoint, 
					                              m_midTotalVotePoint, 
					                              prevTotalVotePoint, 
					                              sCnt,
					                              null );
					scoreNum3.checkSkipFunc = isSkipAction;
					StartCoroutine( scoreNum3.CoroutineAct() );
				}
				else
				if( EventDataAccessor.Common.configType == global::EventDataAccessor.ConfigType.DRAMA ) 
				{
					NumEffectCtr dramaNum3 = 
					            new NumEffectCtr( m_guiData.m_LabelNextStoryPoint, 
					                              m_midNextStoryPoint, 
					                              prevNextStoryPoint, 
					                              -sCnt,
					                              null );
					dramaNum3.checkSkipFunc = isSkipAction;
					StartCoroutine( dramaNum3.CoroutineAct() );
				}
				else
				if( EventDataAccessor.Common.configType == global::EventDataAccessor.ConfigType.POINT )
				{
				}
				break;
			
			case (int)Step.SPECIAL_EFFECT:

				// Pulses the earned-points label and fades the bonus groups, but only when the
				// bonus panel was used.
				m_guiData.m_LabelEventPoint.GetComponent<TweenScale>().PlayForward();
				AdxSoundManager.GetInstance().PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_55", false );
				
				if( m_specialBonusCount > 0 ) 
				{
					m_eveptBonus.m_regularBonusTween.PlayForward();
					m_eveptBonus.m_specialBonusTween.PlayForward();
				}

				// A reward is announced only when this play crossed it: nothing left after the
				// play, but something left before. With a threshold of 9700 and a total going from
				// 8500 to 10000, before is 1200 and after is 0, so the dialog opens after a 0.3 s
				// wait that raises 4010 to 4011.
				if( m_aftNextRewardPoint == 0 && m_befNextRewardPoint != 0 )
				{
					StartCoroutine( Wait(0.3f) ); 
					m_step = (int)Step.REWARD_WAIT;
				}
				else
				{
					m_step = (int)Step.STORY_INIT;
				}
				break;
				
			case (int)Step.REWARD_OPEN:
				// Only the first asset in the reward's list is shown in the dialog.
				AssetData.Asset storyAsset = m_befNextPointReward.rewardList[0];
				string storyAssetname = ValreTo.GetInstance().GetNameFromLocalMaster(storyAsset.AssetType, storyAsset.assetId);
				
				m_rewardDialog.OpenDialog( "event_result_title_pt_achieve"	, 
				                           "イベントpt到達報酬を獲得しました！", 
				                           storyAsset.fileIconS, 
				                           storyAssetname,
				                           0
				                         );
				m_step = (int)Step.REWARD_OPEN_1;
				break;
			
			case (int)Step.REWARD_OPEN_1:
				if( !m_rewardDialog.isActive )
				{
					// Each time the dialog closes, the reward row is refreshed to the reward after
					// all reached ones. The STORY_INIT set here is overwritten by the block below
					// on the same frame.
					SetRewardParam( m_lastNextRewardPoint, m_aftNextPointReward );
					m_step = (int)Step.STORY_INIT;
				}

				if( !m_rewardDialog.isActive )
				{
					// Walks from the pre-play reward to the last reward released to the user, one
					// dialog each. A pre-play index of 3 with a last released index of 5 opens
					// rewards 3, 4 and 5, then moves on to REWARD_OPEN_2.
					int startIndex = EventDataAccessor.Common.UserReleasePointRewardsLastIndex - m_befNextPointReward.index;
					if( startIndex > 0 )
					{
						// Takes the next reward by its position, index + 1, in GetPointRewardList.
						m_befNextPointReward = EventDataAccessor.Common.GetPointRewardList()[ m_befNextPointReward.index + 1 ];
						m_step = (int)Step.REWARD_OPEN;
					}
					else
					{
						m_step = (int)Step.REWARD_OPEN_2;
					}
				}
				break;
			
			case (int)Step.REWARD_OPEN_2:
				// The dialog is already closed when this step is reached, so it hands over to
				// STORY_INIT on the next frame.
				if( !m_rewardDialog.isActive )
				{
					m_step = (int)Step.STORY_INIT;
				}
				break;
			
			case (int)Step.STORY_INIT:

				// Applies the crossed-this-play test used for rewards to the story threshold. A
				// crossing runs 402 to STORY_WAIT (4020), then Wait raises it to STORY_OPEN
				// (4021).
				if( m_aftNextStoryPoint == 0 && m_befNextStoryPoint != 0 )
				{
					StartCoroutine( Wait(0.3f) ); 
					m_step = (int)Step.STORY_WAIT;
				}
				else
				{
					m_step = (int)Step.TAP_INIT;
				}
				break;

			case (int)Step.STORY_OPEN:
				m_rewardDialog.OpenDialog( "event_result_title_drama_open"	 , 
				                           "新しいイベントドラマが開放されました！", 
				                           "item_event_drama", 
				                           m_befNextStoryContents.story_event.title,
				                           1
				                         );
				m_step = (int)Step.STORY_OPEN_1;
				break;
			
			case (int)Step.STORY_OPEN_1:
				if( !m_rewardDialog.isActive )
				{
					// The same walk as the reward dialogs, for drama unlocks up to
					// UserReleaseStoryContentsLastIndex.
					int startStoryIndex = EventDataAccessor.Drama.UserReleaseStoryContentsLastIndex - m_befNextStoryContents.index;
					if( startStoryIndex > 0 )
					{
						m_befNextStoryContents = EventDataAccessor.Drama.GetStoryContentsList()[ m_befNextStoryContents.index + 1 ];
						m_step = (int)Step.STORY_OPEN;
					}
					else
					{
						m_step = (int)Step.STORY_OPEN_2;
					}
				}
				break;
					
			case (int)Step.STORY_OPEN_2:
				// Reached after the last drama dialog has closed. It sets the story row to the
				// next locked story, or to the complete state when there is none.
				SetStoryParam( m_lastNextStoryPoint	, m_aftNextStoryContents );
				m_step = (int)Step.TAP_INIT;
				break;
				
			// ----------------------------------------------------- //
			// キー待機状態
			// ----------------------------------------------------- //
			case (int)Step.TAP_INIT:
				m_step = (int)Step.TAP_WAIT;
				// The tap prompt sits under the parent, outside this panel.
				transform.parent.FindChild("SpriteTap").gameObject.SetActive( true );
				break;
				
			case (int)Step.TAP_WAIT:
				if( TapFallThrough.IsMouseButtonDown )
				{
					// イベント共闘
					if( (EventDataAccessor.Common.configType == global::EventDataAccessor.ConfigType.COOP) && (EventDataAccessor.Common.UserEventPoint >= EventDataAccessor.Coop.GetTargetEventPoint()))
					{
						// In co-op, once the user's event point meets the personal target, the
						// co-op popups are shown before closing.
						m_step = (int)Step.COOP_TAP_WAIT;
					}
					else
					{
						// Clears the latch set by this same tap so the closing animation is not
						// sped up by it.
						m_skipFlag = false;
						transform.parent.FindChild("SpriteTap").gameObject.SetActive( false );
						// END_INIT plays this clip again on the next frame and then waits for it
						// in END_WAIT.
						animation.Play("guiEventResultAnime2");
						m_step = (int)Step.END_INIT;
					}
				}
				break;
				
			// ----------------------------------------------------- //
			// 共闘ゲージ演出を挟むタップ待機状態
			// ----------------------------------------------------- //
			case (int)Step.COOP_TAP_WAIT:
				// The target notice shows only when the pre-play points were below the target,
				// meaning this play crossed it. The flag keeps it to one showing.
				if( (m_rhythmGameData.m_preGameData.m_eventPoint < EventDataAccessor.Coop.GetTargetEventPoint()) && !m_isShowCoopTargetClear)
				{
					m_isShowCoopTargetClear = true;
					AdxSoundManager.GetInstance().PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_37", false );
					m_coopEvDialog.Open(string.Empty, "イベント終了後に報酬を受け取る権利を\n" + "ゲットしました！", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK),
					                    false, null, default(System.Nullable<Color32>), new Vector2(680.0f, 482.0f));
					m_step = (int)Step.COOP_DIALOG_WAIT;
				}
				else
				{
					// The co-op reward popup shows once, when the co-op RewardIndex has risen
					// since before the play. It describes the entry at RewardIndex − 1 and appends
					// " 他" when that entry holds more than one asset.
					if( (m_rhythmGameData.m_preGameData.m_eventCoopRewardIndex < EventDataAccessor.Coop.RewardIndex) && !m_isShowCoopRewardClear)
					{
						m_isShowCoopRewardClear = true;
						// If that index is outside the list, the flag is still set, so the
						// sequence falls through to the closing code below.
						if( EventDataAccessor.Coop.GetCoopRewardList().Count > (EventDataAccessor.Coop.RewardIndex - 1) )
						{
							AssetData.Asset coopAsset = EventDataAccessor.Coop.GetCoopRewardList()[EventDataAccessor.Coop.RewardIndex - 1].rewardList[0];
							string coopAssetname = ValreTo.GetInstance().GetNameFromLocalMaster(coopAsset.AssetType, coopAsset.assetId);
							if(EventDataAccessor.Coop.GetCoopRewardList()[EventDataAccessor.Coop.RewardIndex - 1].rewardList.Count > 1)
							{
								coopAssetname += " 他";
							}
								
							m_rewardDialog.OpenDialog( "rhythm_result_title_achievement"	, 
								"イベント結果集計後に順次配布されます", 
								coopAsset.fileIconS, 
								coopAssetname,
								0
								);
							// The break skips the closing code below; that code runs on a later
							// pass once no popup remains.
							m_step = (int)Step.COOP_DIALOG_WAIT;
							break;
						}
					}
					m_skipFlag = false;
					transform.parent.FindChild("SpriteTap").gameObject.SetActive( false );
					animation.Play("guiEventResultAnime2");
					m_step = (int)Step.END_INIT;
				}
				break;
			
			case (int)Step.COOP_DIALOG_WAIT:
				// Both dialogs must be closed. Returning to COOP_TAP_WAIT opens the next unshown
				// popup, or closes the panel once both flags are set.
				if( !m_coopEvDialog.gameObject.activeSelf && !m_rewardDialog.isActive )
				{
					m_step = (int)Step.COOP_TAP_WAIT;
				}
				break;
				
			// ----------------------------------------------------- //
			// 終了処理
			// ----------------------------------------------------- //
			case (int)Step.END_INIT:
				animation.Play("guiEventResultAnime2");
				m_step = (int)Step.END_WAIT;
				break;
				
			case (int)Step.END_WAIT:
				// A tap speeds the closing clip to 100×. END_FINISH then sets END.
				if( !animation.isPlaying )
				{
					m_step = (int)Step.END_FINISH;
				}
				else
				{
					if( m_skipFlag )
						animation["guiEventResultAnime2"].speed = 100.0f;
				}
				break;
			
			case (int)Step.END_FINISH:
				m_step = (int)Step.END;
				break;
			}
		}

		/// <summary>
		/// Delay helper that adds one to m_step after the given number of seconds, so callers set
		/// the step just below the one to resume at. The increment applies to whatever step is
		/// current when the delay ends.
		/// </summary>
		IEnumerator Wait( float time )
		{
			yield return new WaitForSeconds(time);
			m_step ++;
		}
		
		/// <summary>
		/// Given to every NumEffectCtr as checkSkipFunc, so the counters read the live tap flag.
		/// </summary>
		bool isSkipAction()
		{
			return m_skipFlag;
		}
		
		/// <summary>
		/// Finish callback for the total counters and the regular fade. It relies on the enum
		/// layout where a waiting step plus one is the next step.
		/// </summary>
		void NumEffectFinish()
		{
			m_step ++;
		}
		
		/// <summary>
		/// Sends the machine back to start the next special row.
		/// </summary>
		void SpecialBonusEffectFinish()
		{
			m_step = (int)Step.SPECIAL_EFFECT_LOOP;
		}
		
		/// <summary>
		/// A point of 0 or a null reward means there is nothing further to reach, so the complete
		/// container is shown and the row's texts and icon are cleared. Otherwise it shows the
		/// points left, loads the icon into the referenced texture, sets the name from the local
		/// master, and shows "×" with the count and unit.
		/// </summary>
		void SetRewardParam( int point, EventDataAccessor.PointReward reward )
		{
			if( point != 0 && reward != null )
			{
				AssetData.Asset rwdAsset = reward.rewardList[0];
				m_guiData.m_ContainerNextRewrd.gameObject.SetActive (true);
				m_guiData.m_ContainerCompleteReward.gameObject.SetActive (false);

				m_guiData.m_LabelNextRewardPoint.text = point.ToString();
				new TextureAssetCallBack( ref m_guiData.m_TextureRewardIcon, rwdAsset.fileIconS ,null );//必要最小限の情報取得

				m_guiData.m_LabelRewardName.text	= ValreTo.GetInstance().GetNameFromLocalMaster( rwdAsset.AssetType, rwdAsset.assetId );
				m_guiData.m_LabelRewardNum.text = "×" + rwdAsset.assetNum.ToString() + rwdAsset.unitString;
			}
			else
			{
				m_guiData.m_ContainerNextRewrd.gameObject.SetActive (false);
				m_guiData.m_ContainerCompleteReward.gameObject.SetActive (true);

				m_guiData.m_LabelRewardNum.text   = string.Empty;
				m_guiData.m_LabelRewardName.text  = string.Empty;
				m_guiData.m_TextureRewardIcon.mainTexture = null;
			}
		}

		// イベント共闘
		void SetCoopRewardParam(ulong point, EventDataAccessor.CoopReward reward)
		{
			// Co-op variant for CoopReward. It formats the point with group separators and appends
			// " 他" when the reward holds more than one asset.
			if (point != 0 && reward != null)
			{
				AssetData.Asset rwdAsset = reward.rewardList[0];
				m_coopGuiData.m_ContainerNextRewrd.gameObject.SetActive (true);
				m_coopGuiData.m_ContainerCompleteReward.gameObject.SetActive (false);
				
				// "{0:#,0}" renders 12345 as "12,345" under a culture whose group separator is a
				// comma.
				m_coopGuiData.m_LabelNextRewardPoint.text = string.Format("{0:#,0}", point);
				new TextureAssetCallBack(ref m_coopGuiData.m_TextureRewardIcon, rwdAsset.fileIconS, null);	//必要最小限の情報取得
				
				m_coopGuiData.m_LabelRewardName.text	= ValreTo.GetInstance().GetNameFromLocalMaster( rwdAsset.AssetType, rwdAsset.assetId );
				string itemName = "×" + rwdAsset.assetNum.ToString() + rwdAsset.unitString;
				if(reward.rewardList.Count > 1)
				{
					itemName = itemName + " 他";
				}
				m_coopGuiData.m_LabelRewardNum.text = itemName;
			}
			else
			{
				m_coopGuiData.m_ContainerNextRewrd.gameObject.SetActive (false);
				m_coopGuiData.m_ContainerCompleteReward.gameObject.SetActive (true);
				
				m_coopGuiData.m_LabelRewardNum.text   = string.Empty;
				m_coopGuiData.m_LabelRewardName.text  = string.Empty;
				m_coopGuiData.m_TextureRewardIcon.mainTexture = null;
			}
		}

		/// <summary>
		/// A point of 0 or no story shows the completion container with the all-cleared text.
		/// Otherwise it shows the points left and the story title.
		/// </summary>
		void SetStoryParam( int point, EventDataAccessor.StoryContents story )
		{
			if( point != 0 && story != null )
			{
				m_guiData.m_ContainerNextStory.gameObject.SetActive (true);
				m_guiData.m_ContainerCompleteStory.gameObject.SetActive (false);

				m_guiData.m_LabelNextStoryPoint.text = point.ToString();
				m_guiData.m_LabelStoryName.text = story.story_event.title;
			}
			else
			{
				m_guiData.m_ContainerNextStory.gameObject.SetActive (false);
				m_guiData.m_ContainerCompleteStory.gameObject.SetActive (true);

				m_guiData.m_LabelStoryName.text = "全て達成しました！";				
			}
		}
		
		/// <summary>
		/// Overload taking a long and a PointReward. It matches the CoopReward version except that
		/// it never appends " 他".
		/// </summary>
		void SetCoopRewardParam( long point, EventDataAccessor.PointReward reward )
		{
			if( point != 0 && reward != null )
			{
				AssetData.Asset rwdAsset = reward.rewardList[0];
				m_coopGuiData.m_ContainerNextRewrd.gameObject.SetActive (true);
				m_coopGuiData.m_ContainerCompleteReward.gameObject.SetActive (false);
				
				m_coopGuiData.m_LabelNextRewardPoint.text = string.Format("{0:#,0}", point);
				new TextureAssetCallBack( ref m_coopGuiData.m_TextureRewardIcon, rwdAsset.fileIconS ,null );	//必要最小限の情報取得
				
				m_coopGuiData.m_LabelRewardName.text	= ValreTo.GetInstance().GetNameFromLocalMaster( rwdAsset.AssetType, rwdAsset.assetId );
				m_coopGuiData.m_LabelRewardNum.text = "×" + rwdAsset.assetNum.ToString() + rwdAsset.unitString;
			}
			else
			{
				m_coopGuiData.m_ContainerNextRewrd.gameObject.SetActive (false);
				m_coopGuiData.m_ContainerCompleteReward.gameObject.SetActive (true);
				
				m_coopGuiData.m_LabelRewardNum.text   = string.Empty;
				m_coopGuiData.m_LabelRewardName.text  = string.Empty;
				m_coopGuiData.m_TextureRewardIcon.mainTexture = null;
			}
		}

		/// <summary>
		/// Reads the play's breakdown from musicalFinishResult, scales each point component by
		/// rateAP and derives the staged values, then fills the starting labels and bonus rows. The
		/// co-op branch fills only the co-op panels and returns early, leaving the bonus rows and
		/// m_specialBonusCount as they were.
		/// </summary>
		public void SetParameter( RhythmGameData rgd )
		{
			m_rhythmGameData = rgd;
			
			m_orderBounusRatio  = EventDataAccessor.Score.MusicalOrder2BonusRatio( EventDataAccessor.Score.UserNowOrder );
			m_orderBounusPoint  = Singleton<UserStatus>.GetInstance().musicalFinishResult.addScoreOrderBonusPoint;
			
			m_musicalBounusRatio= EventDataAccessor.Drama.MusicalMstId2BonusRatio( rgd.m_personal );
            m_musicalBounusPoint = Singleton<UserStatus>.GetInstance().musicalFinishResult.addDramaMusicalBonusPoint;
			
			// The after value is the play's full gain. In tap-game mode it is replaced by the
			// server's EventRewardPoint.
			m_aftEventPoint	  = EventDataAccessor.Common.UserNowEventPoint;

			if (SelRhythmMusicalController.isTapGame)
			{
				m_aftEventPoint = Singleton<UserStatus>.GetInstance().musicalFinishResult.MusicalFinishEventResult.EventRewardPoint;
			}
			
			m_cardBounusRatio   = (float)Singleton<UserStatus>.GetInstance().musicalFinishResult.addCardBonusRatio;
			m_cardBounusPoint  = Singleton<UserStatus>.GetInstance().musicalFinishResult.addCardBonusPoint;
			
			m_itemBounusRatio   = (float)Singleton<UserStatus>.GetInstance().musicalFinishResult.addItemBonusRatio;
			m_itemBounusPoint  = Singleton<UserStatus>.GetInstance().musicalFinishResult.addItemBonusPoint;
			
			m_boostBounusRatio  = (float)Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostActiveRatio;
			m_boostBounusPoint = Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostActivePoint;
			m_baseEventPoint  = Singleton<UserStatus>.GetInstance().musicalFinishResult.addBaseEventPoint;
			
			m_rankBounusAddRatio= (float)Singleton<UserStatus>.GetInstance().musicalFinishResult.addRankBreakBonusRatio;
			m_rankBounusAddPoint= Singleton<UserStatus>.GetInstance().musicalFinishResult.addRankBreakBonusPoint;
			
			m_rankBounusTotalRatio = Singleton<UserStatus>.GetInstance().musicalFinishResult.addRankBonusRatio;
			
			MusicalData.ClearType rank = rgd.scoreClearType;

			if (SelRhythmMusicalController.isTapGame)
			{
				rank = (MusicalData.ClearType)Singleton<UserStatus>.GetInstance().musicalFinishResult.TapGameResultRank;
			}
			
			// Uses the server's rank ratio when it is positive; otherwise it looks the ratio up
			// from the clear rank.
			if (m_rankBounusTotalRatio <= 0.0f)
			{
				m_rankBounusTotalRatio = EventDataAccessor.Common.ClearRank2BonusRatio( rank );
			}

			m_rankBounusTotalPoint = Singleton<UserStatus>.GetInstance().musicalFinishResult.addRankBonusPoint;

			//チア・テンションボーナスポイント取得
			int tensionBonusPoint = 0;
			// Uses the same three-part test as the tension steps in Update, so points and
			// animation agree on whether a tension bonus applies.
			if (Singleton<RhythmRamData>.GetInstance().useTensionPoint &&
			    m_rhythmGameData.m_personal.isGetTensionBonusReward() &&
			    m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect.type == MusicalData.TensionBonusResult.EffectType.EVENT_BONUS)
			{
				tensionBonusPoint = m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect.value;
			}

			// rateAP scales every point component, including the tension bonus. Ratios are left
			// unscaled.
			m_baseEventPoint  = m_baseEventPoint * Singleton<RhythmRamData>.GetInstance().rateAP;
			m_rankBounusAddPoint = m_rankBounusAddPoint * Singleton<RhythmRamData>.GetInstance().rateAP;
			m_rankBounusTotalPoint = m_rankBounusTotalPoint * Singleton<RhythmRamData>.GetInstance().rateAP;
			m_musicalBounusPoint = m_musicalBounusPoint * Singleton<RhythmRamData>.GetInstance().rateAP;
			m_orderBounusPoint = m_orderBounusPoint * Singleton<RhythmRamData>.GetInstance().rateAP;
			m_cardBounusPoint = m_cardBounusPoint * Singleton<RhythmRamData>.GetInstance().rateAP;
			m_itemBounusPoint = m_itemBounusPoint * Singleton<RhythmRamData>.GetInstance().rateAP;
			m_boostBounusPoint = m_boostBounusPoint * Singleton<RhythmRamData>.GetInstance().rateAP;
			tensionBonusPoint = tensionBonusPoint * Singleton<RhythmRamData>.GetInstance().rateAP;
			
			// The regular bonuses are folded into base so the first count-up shows them together.
			// The card, item and boost bonuses stay separate so each can animate as its own
			// special row.
			m_baseEventPoint = m_baseEventPoint +
			                   m_rankBounusAddPoint + 
			                   m_rankBounusTotalPoint +
			                   m_musicalBounusPoint + 
			                   m_orderBounusPoint;
			
			if (SelRhythmMusicalController.isTapGame)
			{
				m_baseEventPoint = EventDataAccessor.Common.UserNowEventPoint;
			}

			m_midEventPoint = m_baseEventPoint + tensionBonusPoint;

			// Totals are derived backward from the server's final total. With an after total of
			// 10000, an after gain of 1500, base 1000 and tension 100: mid is 1100, the before
			// total is 8500, the mid total is 10000 − (1500 − 1100) = 9600, and the base total is
			// 9500.
			m_aftTotalEventPoint= EventDataAccessor.Common.UserEventPoint;
			m_befTotalEventPoint= m_aftTotalEventPoint - m_aftEventPoint;
			m_midTotalEventPoint= m_aftTotalEventPoint - ( m_aftEventPoint-m_midEventPoint );
			m_baseTotalEventPoint= m_midTotalEventPoint - tensionBonusPoint;
			
			// スペシャルボーナスを加算前のポイントをポップアップに表示(ポップアップの表記は昨日相違あり)
			m_specialEventPoints			= new int[ 4 ];
			
			Debug.Log( "m_aftEventPoint:" + m_aftEventPoint);
			Debug.Log( "m_aftTotalEventPoint:" + m_aftTotalEventPoint);
			Debug.Log( "m_befTotalEventPoint" + m_befTotalEventPoint);
			Debug.Log( "m_midTotalEventPoint" + m_midTotalEventPoint);
			Debug.Log( "m_baseTotalEventPoint" + m_baseTotalEventPoint);
			Debug.Log( "m_midTotalEventPoint" + m_midTotalEventPoint);
			
			Dictionary<CharacterData.ID,int> votePoints = EventDataAccessor.Score.UserVotePointByChara;
			// Vote totals mirror the event totals for the leader's character. If there is no vote
			// data or the leader is not a vote character, the vote fields keep their earlier
			// values.
			if( votePoints != null && rgd.m_leaderCard.isVoteCharacter ) 
			{
				m_aftTotalVotePoint = votePoints[ (CharacterData.ID)rgd.m_leaderCard.characterId ];
				m_befTotalVotePoint = m_aftTotalVotePoint - m_aftEventPoint;
				m_midTotalVotePoint = m_aftTotalVotePoint - ( m_aftEventPoint-m_midEventPoint );
				m_baseTotalVotePoint = m_midTotalVotePoint - tensionBonusPoint;
			}

			m_aftNextPointReward       = EventDataAccessor.Common.GetNextPointReward();
			m_befNextPointReward = rgd.m_preGameData.m_nextPointReward;
			if( m_befNextPointReward != null )
			{
				// With a threshold of 9700 and the totals above: before is 1200, after is
				// max(−300, 0) = 0, mid is max(1200 − 1100, 0) = 100, and base is 100 + 100 = 200.
				// The label counts 1200 to 200, then 200 to 100, then down to 0.
				m_aftNextRewardPoint   = Mathf.Max( m_befNextPointReward.point_range - m_aftTotalEventPoint, 0 );
				m_befNextRewardPoint   = m_befNextPointReward.point_range - m_befTotalEventPoint;
				m_midNextRewardPoint   = Mathf.Max( m_befNextRewardPoint - m_midEventPoint, 0 );
				// Base is rebuilt from mid by adding the tension bonus back, not taken from the
				// before value.
				m_baseNextRewardPoint  = Mathf.Max( m_midNextRewardPoint + tensionBonusPoint, 0 );
				m_lastNextRewardPoint  = m_aftNextPointReward != null ? m_aftNextPointReward.point_range - m_aftTotalEventPoint : 0;
			}
			else
			{
				// With no pending reward every distance is 0, so SetRewardParam shows the complete
				// state and REWARD_WAIT is never entered.
				m_aftNextRewardPoint   = 0;
				m_befNextRewardPoint   = 0;
				m_midNextRewardPoint   = 0;
				m_lastNextRewardPoint  = 0;
				m_baseNextRewardPoint  = 0;
			}
				
			m_aftNextStoryContents     = EventDataAccessor.Drama.GetNextStoryContents();
			m_befNextStoryContents = rgd.m_preGameData.m_nextStoryContents;
			if( m_befNextStoryContents != null )
			{
				m_aftNextStoryPoint   = Mathf.Max( m_befNextStoryContents.point_range - m_aftTotalEventPoint, 0 );
				m_befNextStoryPoint   = m_befNextStoryContents.point_range - m_befTotalEventPoint;
				m_midNextStoryPoint   = Mathf.Max( m_befNextStoryPoint - m_midEventPoint, 0 );
				m_baseNextStoryPoint  = Mathf.Max( m_midNextStoryPoint + tensionBonusPoint, 0 );
				m_lastNextStoryPoint  = m_aftNextStoryContents != null ? m_aftNextStoryContents.point_range - m_aftTotalEventPoint : 0;
			}
			else
			{
				m_aftNextStoryPoint   = 0;
				m_befNextStoryPoint   = 0;
				m_midNextStoryPoint   = 0;
				m_baseNextStoryPoint  = 0;
				m_lastNextStoryPoint  = 0;
			}
			
			// Ratios use two decimals unless some listed ratio's ToString shows exactly three, in
			// which case every ratio uses three. For example, 1.5 shows as "1.50", but as "1.500"
			// once another ratio is 1.125. Four or more decimals are ignored. The card ratio is
			// not checked but uses the same format.
			string numformat = "f2";
			float[] numCheck = { m_rankBounusAddRatio	,
			                     m_rankBounusTotalRatio	,
			                     m_itemBounusRatio		,
			                     m_orderBounusRatio		,
			                     m_musicalBounusRatio	,
			                     m_boostBounusRatio
			                     	};
			
			int maxDeciNum = 2;
			foreach( var rt in numCheck )
			{
				string tmpVal = rt.ToString();
				int findIndex = tmpVal.IndexOf( "." );
				if( findIndex != -1 )
				{
					int restCnt = tmpVal.Substring( findIndex + 1 ).Length;
					if( maxDeciNum < restCnt && restCnt <= 3 )
					{
						maxDeciNum = restCnt;
					}
				}
			}
			numformat = "f" + maxDeciNum.ToString();

			// GUI設定
			// イベント共闘
			if(EventDataAccessor.Common.configType == global::EventDataAccessor.ConfigType.COOP)
			{
				// 個人イベントポイント演出を非表示
				foreach( var rt in m_guiData.m_SpriteFrame )
				{
					rt.gameObject.SetActive (false);
				}

				// 共闘スプレットシート参照
				m_coopGuiData.m_LabelTargetTotalEventPoint.text= string.Format("{0:#,0}", EventDataAccessor.Coop.GetTargetTotalEventPoint());
				m_coopGuiData.m_LabelTotalCoopEventPoint.text	= string.Format("{0:#,0}", EventDataAccessor.Coop.GetTotalEventPoint());
				// The gauge width is recomputed from its current width by
				// GetTotalEventPointAmountWidth, and the gauge is hidden while the team total is 0
				// or less.
				m_coopGuiData.m_SpriteEventGauge.width = (int)EventDataAccessor.Coop.GetTotalEventPointAmountWidth(m_coopGuiData.m_SpriteEventGauge.width);

				if(EventDataAccessor.Coop.GetTotalEventPoint() <= 0)
				{
					m_coopGuiData.m_SpriteEventGauge.gameObject.SetActive(false);
				}

				if(EventDataAccessor.Coop.GetTotalEventPoint() >= EventDataAccessor.Coop.GetTargetTotalEventPoint())
				{
					m_coopGuiData.m_SpriteTotalGaugeClear.gameObject.SetActive(true);
					m_coopGuiData.m_SpriteTotalPointClear.gameObject.SetActive(true);
				}
				else
				{
					m_coopGuiData.m_SpriteTotalGaugeClear.gameObject.SetActive(false);
					m_coopGuiData.m_SpriteTotalPointClear.gameObject.SetActive(false);
				}

				// Which SetCoopRewardParam overload runs depends on the return types of these
				// co-op accessors.
				SetCoopRewardParam( EventDataAccessor.Coop.GetRemainingNextRewardPoint(), EventDataAccessor.Coop.GetNextCoopReward() );

				m_coopGuiData.m_LabelEventPoint.text	= string.Format("{0:#,0}", EventDataAccessor.Common.UserEventPoint);

				m_coopGuiData.m_LabelTargetPoint.text	= string.Format("{0:#,0}", EventDataAccessor.Coop.GetRemainingTargetEventPoint());

				if( EventDataAccessor.Coop.GetTargetEventPoint() <= EventDataAccessor.Common.UserEventPoint )
				{
					m_coopGuiData.m_ContainerClearTarget.gameObject.SetActive(true);
				}
				else
				{
					m_coopGuiData.m_ContainerClearTarget.gameObject.SetActive(false);
				}
				// Co-op stops here, so the regular and special bonus setup below is not run for
				// it.
				return;
			}

			// The individual layout hides the co-op frames.
			foreach( var rt in m_coopGuiData.m_SpriteFrame )
			{
				rt.gameObject.SetActive (false);
			}

			// Labels start at the before values, and the count-ups in Update move them forward.
			m_guiData.m_LabelTotalEventPoint.text	= m_befTotalEventPoint.ToString();

			m_guiData.m_LabelEventPoint.text		= "0";

			// Regular rows fill from index 0 with no gaps. Row 0 always holds the rank bonus, and
			// each later row appears only when its points are positive, so at most three rows are
			// used. Row 0's object is not activated here.
			int boundBonusIndex = 0;
			m_eveptBonus.m_LabelRegularBonusTitle[ boundBonusIndex ].text = MusicalData.GetClearTypeName(rank) + "ランク";
			m_eveptBonus.m_LabelRegularBonusRatio[ boundBonusIndex ].text = "(×" + m_rankBounusTotalRatio.ToString( numformat ) + ")" ;
			m_eveptBonus.m_LabelRegularBonusNum[ boundBonusIndex ].text   = m_rankBounusTotalPoint.ToString() + "pt";

			if( m_rankBounusAddPoint > 0 )
			{
				boundBonusIndex++;

				m_eveptBonus.m_RegularBonusObjs[ boundBonusIndex ].gameObject.SetActive( true );
				m_eveptBonus.m_LabelRegularBonusTitle[ boundBonusIndex ].text = "Sランク突破";
				m_eveptBonus.m_LabelRegularBonusRatio[ boundBonusIndex ].text = "(×" + m_rankBounusAddRatio.ToString( numformat ) + ")" ;
				m_eveptBonus.m_LabelRegularBonusNum[ boundBonusIndex ].text   = m_rankBounusAddPoint.ToString()+ "pt";
			}
			
			if( EventDataAccessor.Common.configType == global::EventDataAccessor.ConfigType.SCORE ) 
			{
				if( EventDataAccessor.Common.isEnableVoteRanking )
				{
					m_guiData.m_SpriteFrame[ 2 ].gameObject.SetActive( true );
				}
				else
				{
					// Without vote ranking, the reward frame widens to 769 and the vote frame is
					// hidden.
					m_guiData.m_SpriteFrame[1].width = 769;
					m_guiData.m_SpriteFrame[ 2 ].gameObject.SetActive( false );
				}
				m_guiData.m_SpriteFrame[ 3 ].gameObject.SetActive( false );
				
				if( m_orderBounusPoint > 0 )
				{
					boundBonusIndex++;
					
					m_eveptBonus.m_RegularBonusObjs[ boundBonusIndex ].gameObject.SetActive( true );
					m_eveptBonus.m_LabelRegularBonusTitle[ boundBonusIndex ].text = "順位";
					m_eveptBonus.m_LabelRegularBonusRatio[ boundBonusIndex ].text = "(×" + m_orderBounusRatio.ToString( numformat ) + ")" ;
					m_eveptBonus.m_LabelRegularBonusNum[ boundBonusIndex ].text   = m_orderBounusPoint.ToString() + "pt";
				}
			}
			else
			if( EventDataAccessor.Common.configType == global::EventDataAccessor.ConfigType.DRAMA ) 
			{
				m_guiData.m_SpriteFrame[ 2 ].gameObject.SetActive( false );
				m_guiData.m_SpriteFrame[ 3 ].gameObject.SetActive( true );
				
				if( m_musicalBounusPoint > 0 )
				{
					boundBonusIndex++;

					m_eveptBonus.m_RegularBonusObjs[ boundBonusIndex ].gameObject.SetActive( true );
					m_eveptBonus.m_LabelRegularBonusTitle[ boundBonusIndex ].text = "楽曲";
					m_eveptBonus.m_LabelRegularBonusRatio[ boundBonusIndex ].text = "(×" + m_musicalBounusRatio.ToString( numformat ) + ")" ;
					m_eveptBonus.m_LabelRegularBonusNum[ boundBonusIndex ].text   = m_musicalBounusPoint.ToString() + "pt";
				}
			}
			else
			if( EventDataAccessor.Common.configType == global::EventDataAccessor.ConfigType.POINT )
			{
				m_guiData.m_SpriteFrame[ 2 ].gameObject.SetActive( false );
				m_guiData.m_SpriteFrame[ 3 ].gameObject.SetActive( false );

				if( m_musicalBounusPoint > 0 )
				{
					boundBonusIndex++;
					
					m_eveptBonus.m_RegularBonusObjs[ boundBonusIndex ].gameObject.SetActive( true );
					m_eveptBonus.m_LabelRegularBonusTitle[ boundBonusIndex ].text = "楽曲";
					m_eveptBonus.m_LabelRegularBonusRatio[ boundBonusIndex ].text = "(×" + m_musicalBounusRatio.ToString( numformat ) + ")" ;
					m_eveptBonus.m_LabelRegularBonusNum[ boundBonusIndex ].text   = m_musicalBounusPoint.ToString() + "pt";
				}
			}
			
			// Special rows fill in the fixed order card, item, boost, skipping any with zero
			// points. specialBonusIndex and m_specialBonusCount rise together, so row i plays
			// m_specialEventPoints[i]. The row objects are activated later, in
			// SPECIAL_EFFECT_LOOP.
			int specialBonusIndex = 0;

			// In tap-game mode the point labels of the special rows are hidden.
			bool isShowEveptHuyo = !SelRhythmMusicalController.isTapGame;
            m_specialBonusCount = 0;
			if( m_cardBounusPoint > 0 )
			{
				m_specialEventPoints[ m_specialBonusCount ] = m_cardBounusPoint;
                m_specialBonusCount ++;

				m_eveptBonus.m_LabelSpecialBonusTitle[ specialBonusIndex ].text = "キャスト";
				m_eveptBonus.m_LabelSpecialBonusRatio[specialBonusIndex].text = "(×" + m_cardBounusRatio.ToString( numformat ) + ")" ;
				m_eveptBonus.m_LabelSpecialBonusNum[ specialBonusIndex ].text   = m_cardBounusPoint.ToString() + "pt";
				m_eveptBonus.m_LabelSpecialBonusNum[ specialBonusIndex ].gameObject.SetActive(isShowEveptHuyo);
				specialBonusIndex++;
			}
			
			if( m_itemBounusPoint > 0 )
			{
				m_specialEventPoints[ m_specialBonusCount ] = m_itemBounusPoint;
                m_specialBonusCount ++;

				// The item row shows an icon child in place of its title label.
				m_eveptBonus.m_LabelSpecialBonusTitle[ specialBonusIndex ].gameObject.SetActive(false);
				m_eveptBonus.m_SpecialBonusObjs[ specialBonusIndex ].FindChild("EveSpecialBonus/Bonus/IconItem").gameObject.SetActive(true);
				
				m_eveptBonus.m_LabelSpecialBonusRatio[ specialBonusIndex ].text = "(×" + m_itemBounusRatio.ToString( numformat ) + ")" ;
				m_eveptBonus.m_LabelSpecialBonusNum[ specialBonusIndex ].text   = m_itemBounusPoint.ToString() + "pt";
				m_eveptBonus.m_LabelSpecialBonusNum[ specialBonusIndex ].gameObject.SetActive(isShowEveptHuyo);
				specialBonusIndex++;
			}
			
			if( m_boostBounusPoint > 0 )
			{
				m_specialEventPoints[ m_specialBonusCount ] = m_boostBounusPoint;
                m_specialBonusCount ++;

				m_eveptBonus.m_LabelSpecialBonusTitle[ specialBonusIndex ].text = "ブースト";
				m_eveptBonus.m_LabelSpecialBonusRatio[ specialBonusIndex ].text = "(×" + m_boostBounusRatio.ToString( numformat ) + ")" ;
				m_eveptBonus.m_LabelSpecialBonusNum[ specialBonusIndex ].text   = m_boostBounusPoint.ToString() + "pt";
				m_eveptBonus.m_LabelSpecialBonusNum[ specialBonusIndex ].gameObject.SetActive(isShowEveptHuyo);
				specialBonusIndex++;
			}
			
			// 人気投票
			m_guiData.m_LabelTotalVotePoint.text  = m_befTotalVotePoint.ToString();

			// 次の報酬
			SetRewardParam( m_befNextRewardPoint, m_befNextPointReward );

			// 次の公演報酬
			SetStoryParam( m_befNextStoryPoint, m_befNextStoryContents );

			// 人気投票ポイント現状
			m_guiData.m_SpriteCharaIcon.spriteName = string.Empty;
			// The default is no vote character: an empty icon and a black "なし".
			m_guiData.m_LabelCharaName.text = "なし";
			m_guiData.m_LabelCharaName.color = Color.black;

			if( rgd.m_leaderCard.isVoteCharacter )
			{
				// The icon sprite name is built from the character id, and the name and colour
				// come from the profile table.
				m_guiData.m_SpriteCharaIcon.spriteName = "icon_favorite_" + rgd.m_leaderCard.characterId.ToString();
				CharacterDataProfileTable.CharacterDataMainProfile mainProfile = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)rgd.m_leaderCard.characterId);
				m_guiData.m_LabelCharaName.text = mainProfile.name;
				m_guiData.m_LabelCharaName.color = mainProfile.sub_color;
			}
		}
		
		/// <summary>
		/// Starts the sequence by activating the object, which lets Update run. A true skipFlag
		/// only speeds the intro clip, because TOTAL_PT_INIT clears it.
		/// </summary>
		public void StartEffect( bool skipFlag )
		{
			m_skipFlag = skipFlag;
			gameObject.SetActive( true );
			m_step = (int)Step.INIT;
		}
	}
}
