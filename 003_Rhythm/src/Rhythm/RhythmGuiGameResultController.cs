/*
 * Runs the result screen shown after a rhythm game: it fills the panels with starting values, then
 * plays the counting, gauge, rank and unlock effects in a fixed order. SetParameter fills every
 * label from RhythmGameData and the UserStatus and RhythmRamData singletons. StartEffect activates
 * the object and sets the first value of effectStep. Update then advances effectStep as a state
 * machine, once per frame. NumEffectCtr counters and helper coroutines move the sequence forward
 * by raising effectStep through FinishCallBack or direct assignment. A tap sets m_skipFlag, which
 * speeds animations and cuts counters short, and effectStep reaching 9999 makes isPlayEffect
 * return false.
 */
namespace Rhythm
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using static MusicalData;

    public class RhythmGuiGameResultController : MonoBehaviour {
	   //4000:エナジーブースト演出

		public int effectStep;
 		Animation m_animation					 = null;
		Animation m_boostAnimation				 = null;
		public Transform m_sdInfoLayer			 = null;
		/// <summary>
		/// Stays null when there is no talk data; Update checks it to decide whether to show the
		/// talk panel and start its gauge.
		/// </summary>
		TalkPointUpGageCtrl m_talkPointUpGageCtrl= null;
 		GameObject m_rankLimitBreak				 = null;
		RhythmGameData m_rhythmGameData 		 = null;

		OpenInteriorDialogController m_openInteriorDialog = null;
		MainQuestClearDialogController m_mainQuestClearDialog = null;
		/// <summary>
		/// Set by any tap in Update and cleared only at steps 51 and 18, so a tap during the
		/// counters does not carry over into the exp gauge or the final tap stage.
		/// </summary>
		bool m_skipFlag							 = false;
		/// <summary>
		/// Lets ClickOkButton act once per opening of the OK stage; it is set at step 1601 and
		/// cleared on the first click.
		/// </summary>
		bool m_buttonEnable						 = false;

		/// <summary>
		/// The object is deactivated here, so Update and Start do not run until StartEffect
		/// reactivates it. Both dialog fields stay null when no "Dialogs" object exists, and steps
		/// 30 and 31 skip the unlock dialogs in that case.
		/// </summary>
		void Awake() {
			m_animation = gameObject.GetComponent<Animation>();
			gameObject.SetActive(false);
			GameObject dg = GameObject.Find("Dialogs");
			if(dg != null) {
                m_openInteriorDialog = dg.transform.FindChild("OpenInteriorDialog").GetComponent<OpenInteriorDialogController>();
                m_mainQuestClearDialog = dg.transform.FindChild("MainQuestClearDialog").GetComponent<MainQuestClearDialogController>();
			}
            m_rankLimitBreak = transform.FindChild("SpritePanelScore/RankLimitBreak").gameObject;
		}

		/// <summary>
		/// Puts every panel in its pre-animation state: counters read zero, the exp gauge shows the
		/// old exp, and the rank-up window, tension, event and talk panels are filled or hidden.
		/// Update's counters later animate from these zero texts to the real values.
		/// </summary>
		void SetParameter(RhythmGameData rgd) {
			m_rhythmGameData = rgd;

			Transform pnS=transform.FindChild("SpritePanelScore");
			Transform pnE=transform.FindChild("SpritePanelExp");
			Transform pnI=transform.FindChild("SpritePanelInfo");
			Transform event_pn = transform.FindChild("SpritePanelEvent");
			Transform talk_pn = transform.FindChild("SpritePanelTalk");

			pnI.FindChild("LabelTitle").GetComponent<UILabel>().text=rgd.m_personal.mm_title;
			string part;
			// The tap game shows a fixed segment name instead of the musical's own segment.
			if (SelRhythmMusicalController.isTapGame) part = MusicalGameUtill.Segment2Name(Segment.TAPGAME);
			else part = MusicalGameUtill.Segment2Name(rgd.m_personal.mm_segment);
			pnI.FindChild("LabelPart").GetComponent<UILabel>().text=": "+part;
			MusicalGameUtill.SetupUILabelByRank(pnI.FindChild("LabelDifficulty").GetComponent<UILabel>(),rgd.m_personal.mm_rank);

			// When the AP rate is above 1, the difficulty and part labels are moved to fixed
			// positions so the rate label fits beside them. For event musicals in a score-type
			// event, the label shows the ticket rate instead of the AP rate.
			if(Singleton<RhythmRamData>.GetInstance().rateAP > 1) {
				//位置調整
				Transform m = pnI.FindChild("LabelDifficulty");
				Vector3 bp=m.localPosition;
				bp.x = -131f;
				bp.y = -18f;
				m.localPosition = bp;

				Transform m2 = pnI.FindChild("LabelPart");
				bp=m2.localPosition;
				bp.x = -11f;
				bp.y = -18f;
				m2.localPosition = bp;

				Transform m3 = pnI.FindChild("LabelApRate");
				bp=m3.localPosition;
				bp.x = 118f;
				bp.y = -18f;
				m3.localPosition = bp;

				pnI.FindChild("LabelApRate").gameObject.SetActive(true);
				UILabel l = pnI.FindChild("LabelApRate").GetComponent<UILabel>();

				if(l != null) {
					if (EventDataAccessor.Common.isEventEnable )
					{
                        if(EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE && rgd.m_personal.mm_type == Type.EVENT)
						{
							l.text = Singleton<RhythmRamData>.GetInstance().GetRateEventTicketWithTitleText;
						} else {
							l.text = Singleton<RhythmRamData>.GetInstance().GetRateAPWithTitleText;
						}
					}else{
						l.text = Singleton<RhythmRamData>.GetInstance().GetRateAPWithTitleText;
					}
				}
			} else {
				pnI.FindChild("LabelApRate").gameObject.SetActive(false);
			}

			pnS.FindChild("LabelCombo").GetComponent<UILabel>().text="0/"+rgd.m_maxChipNum;
			pnS.FindChild("LabelScore").GetComponent<UILabel>().text="0";
			pnS.FindChild("LabelHighScore").GetComponent<UILabel>().text=m_rhythmGameData.m_preHighScore.ToString();
			// Resets the five rank counter labels that step 5 of Update later counts up.
			for(int i=0; i<5; i++) {
				transform.FindChild("ContainerRankCounter/SpriteRank"+i).FindChild("LabelRank").GetComponent<UILabel>().text="0";
			}
			pnS.FindChild("LabelScore").GetComponent<UILabel>().text="0";

			pnE.FindChild("LabelGetExp").GetComponent<UILabel>().text="+0";
			// An exp maximum of 0 means the player was already at maximum rank before this play,
			// so the MAX sprite is shown and the gauge is left empty. Otherwise the gauge starts
			// at the old ratio, for example 30 / 120 = 0.25.
			if(m_rhythmGameData.m_preGameData.m_userExpMax == 0) {
				pnE.FindChild("SpriteExpMax").gameObject.SetActive(true);
				pnE.FindChild("SpriteExpGage").GetComponent<UISprite>().fillAmount = 0;
			} else {
				pnE.FindChild("SpriteExpGage").GetComponent<UISprite>().fillAmount = (float)m_rhythmGameData.m_preGameData.m_userExp / (float)m_rhythmGameData.m_preGameData.m_userExpMax;
			}

            // The rank index picks a sprite from rankSprName, where 0 is "rank_d" and 4 is
            // "rank_s", so it must be between 0 and 4. The tap game uses its own result rank.
            int resultRank = (int)rgd.scoreClearType;
            if(SelRhythmMusicalController.isTapGame)
            {
                resultRank = Singleton<UserStatus>.GetInstance().musicalFinishResult.TapGameResultRank;
            }
			string[] rankSprName= new string[5]{"rank_d","rank_c","rank_b","rank_a","rank_s"};
			transform.FindChild("SpritePanelScore/SpriteRank/SpriteRank").GetComponent<UISprite>().spriteName = rankSprName[resultRank];

			// In no-host mode the player's level is raised by one and exp and expMax are set to 0.
			// ExpGageEffect later reads this as a rank-up into maximum rank.
			if(MonoSingleton<RequestManager>.GetInstance().isNoHost) {
				Singleton<UserStatus>.GetInstance().playerState.level ++;
				Singleton<UserStatus>.GetInstance().playerState.expMax = 0;
				Singleton<UserStatus>.GetInstance().playerState.exp = 0;
			}

			// The reward text always begins with the full AP recovery line. The lines below are
			// appended only when the rank went up.
			string str=Utility.ColorDefaultTextStr+"・ＡＰが[-]"+Utility.ColorParameterUpStr+"全回復[-]"+Utility.ColorDefaultTextStr+"しました！[-]";

			// Takes a snapshot of the current user status to compare with the pre-game snapshot.
			// In no-host mode every maximum is raised by one, so each comparison below is true and
			// every reward line appears.
			RhythmSnapGameData bef=new RhythmSnapGameData();
			bef.SnapParameter(Singleton<UserStatus>.GetInstance(), m_rhythmGameData.m_preGameData.m_leaderCharaId);
			if(MonoSingleton<RequestManager>.GetInstance().isNoHost) {
				bef.m_staminaMax ++;
				bef.m_friendMax ++;
				bef.m_spectatorMax ++;
				bef.m_cardMax ++;
				bef.m_emotionalMax ++;
			}

			// For each maximum that grew, one line "old → new" is added. The window's rank labels
			// show the level before the play and the current level.
			if(bef.m_userRank > m_rhythmGameData.m_preGameData.m_userRank) {
				//ランクアップ報酬.
				if(bef.m_staminaMax >  m_rhythmGameData.m_preGameData.m_staminaMax)
					str +=("\n"+Utility.ColorDefaultTextStr+"・最大ＡＰ "+ m_rhythmGameData.m_preGameData.m_staminaMax+" → [-]"+Utility.ColorParameterUpStr+""+bef.m_staminaMax+"[-]");
				if(bef.m_friendMax > m_rhythmGameData.m_preGameData.m_friendMax)
					str +=("\n"+Utility.ColorDefaultTextStr+"・最大フレンド数 "+m_rhythmGameData.m_preGameData.m_friendMax+" → [-]"+Utility.ColorParameterUpStr+""+bef.m_friendMax+"[-]");
				if(bef.m_spectatorMax > m_rhythmGameData.m_preGameData.m_spectatorMax)
					str +=("\n"+Utility.ColorDefaultTextStr+"・最大観客動員数 "+m_rhythmGameData.m_preGameData.m_spectatorMax+" → [-]"+Utility.ColorParameterUpStr+""+bef.m_spectatorMax+"[-]");
				if(bef.m_cardMax > m_rhythmGameData.m_preGameData.m_cardMax)
					str +=("\n"+Utility.ColorDefaultTextStr+"・最大キャスト所持数 "+m_rhythmGameData.m_preGameData.m_cardMax+" → [-]"+Utility.ColorParameterUpStr+""+bef.m_cardMax+"[-]");
				if(bef.m_emotionalMax > m_rhythmGameData.m_preGameData.m_emotionalMax)
					str +=("\n"+Utility.ColorDefaultTextStr+"・★の収集値 "+m_rhythmGameData.m_preGameData.m_emotionalMax+" → [-]"+Utility.ColorParameterUpStr+""+bef.m_emotionalMax+"[-]");

				Transform winRankUp=transform.FindChild("WindowRankUp");
				winRankUp.FindChild("LabelReward").GetComponent<UILabel>().text=str;
				winRankUp.FindChild("LabelTheaterRankAft").GetComponent<UILabel>().text=Singleton<UserStatus>.GetInstance().playerState.level.ToString();
				winRankUp.FindChild("LabelTheaterRankBef").GetComponent<UILabel>().text=m_rhythmGameData.m_preGameData.m_userRank.ToString();
			}

 			Transform pnT = transform.FindChild("ContainerPoint/SpriteTensionBase");
			// Shown only when a tension bonus reward was earned. The label takes the text between
			// the first "、" and the next "+" of the bonus description, so "A、B+10" shows "B". The
			// description must contain at least one "、", or indexing [1] throws.
			if(Singleton<RhythmRamData>.GetInstance().useTensionPoint && m_rhythmGameData.m_personal.isGetTensionBonusReward()) {
				string tenitRewardText = MusicalData.TensionBonusResult.GetTensionBonusText(Singleton<RhythmRamData>.GetInstance().selectTensionBonus.mstId);
				string[] rewardText_arr = tenitRewardText.Split("、"[0]);
				string rewardTenitText = rewardText_arr[1];
				string[] rewardTenitText_arr = rewardTenitText.Split("+"[0]);
				string rewardText = rewardTenitText_arr[0];

				pnT.FindChild("LabelAssetName").GetComponent<UILabel>().text = rewardText;
				pnT.FindChild("LabelAssetNum").GetComponent<UILabel>().text = "+" + Singleton<RhythmRamData>.GetInstance().selectTensionBonus.effectValue;
 				TextureAssetCallBack icon_tex;

				UITexture tex = pnT.FindChild("TexImage").GetComponent<UITexture>();
				icon_tex = new TextureAssetCallBack(ref tex, MusicalGameUtill.GetTexNameTensionBonusIcon(Singleton<RhythmRamData>.GetInstance().selectTensionBonus.mstId), null);

				pnT.gameObject.SetActive(true);

			} else {
				pnT.gameObject.SetActive(false);
			}

			// イベントポインﾄ.
			if(EventDataAccessor.Common.isEventEnable && Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventTicket != 0) {
				event_pn.transform.FindChild("LabelReward").GetComponent<UILabel>().text = "イベチケ ×" + Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventTicket.ToString();
				if(Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventTicketBonus > 0) {
					event_pn.transform.FindChild("LabelBonus").GetComponent<UILabel>().text = "(+" + Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventTicketBonus.ToString() + ")";
				} else {
					event_pn.transform.FindChild("LabelBonus").gameObject.SetActive(false);
				}
				if(SelRhythmMusicalController.isTapGame && Singleton<UserStatus>.GetInstance().musicalFinishResult.addCardBonusRatio > 0)
				{
					event_pn.transform.FindChild("LabelBonus").GetComponent<UILabel>().text = "イベチケUP";
					event_pn.transform.FindChild("LabelBonus").gameObject.SetActive(true);
				}
				// アイコン設定.
				TextureAssetCallBack event_icon_tex;
				UITexture event_tex = event_pn.transform.FindChild("TextureImage").GetComponent<UITexture>();
				event_icon_tex = new TextureAssetCallBack(ref event_tex, EventDataAccessor.Score.EventTicketAsset.fileIconS, null);
			}else{
				event_pn.gameObject.SetActive(false);
			}

			// Talk data is refreshed before the gauge controller is initialised with it; without
			// the data the talk panel is hidden and m_talkPointUpGageCtrl stays null.
			if(Singleton<UserStatus>.GetInstance().musicalFinishResult.cardRevolData!=null){
				Singleton<UserStatus>.GetInstance().musicalFinishResult.cardRevolData.UpdateRevolParam();

				m_talkPointUpGageCtrl = talk_pn.GetComponent<TalkPointUpGageCtrl>();
				m_talkPointUpGageCtrl.Init(Singleton<UserStatus>.GetInstance().musicalFinishResult.cardRevolData, false);
			}else{
				talk_pn.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Makes the reward icon fly from the tension panel to the label that matches the bonus
		/// type, then plays that label's particle and scale-pop tween. Update starts it at step 12,
		/// alongside the point counters. When effectStep equals 12, an event bonus chooses no
		/// target, so nothing happens.
		/// </summary>
		public IEnumerator OpenTesionReward(MusicalData.TensionBonusResult.Effect reward) {
			Transform panel = transform.FindChild("ContainerPoint/SpriteTensionBase/TexImage");
			TweenPosition tp = panel.FindChild("ContainerEffect/Sprite").GetComponent<TweenPosition>();
			UISprite spr = panel.FindChild("ContainerEffect/Sprite").GetComponent<UISprite>();

			// FlyTargetを取得する.
			GameObject flyTargetObj = null;
			switch (reward.type) {
				case MusicalData.TensionBonusResult.EffectType.EXP_BONUS:
					spr.spriteName = "icon_exp";
					flyTargetObj = GameObject.Find("ResultGui/SpritePanelExp/LabelGetExp");
					break;
				case MusicalData.TensionBonusResult.EffectType.LOVELY_BONUS:
					spr.spriteName = "icon_lovept";
					flyTargetObj = GameObject.Find("ResultGui/ContainerPoint/SpriteLovePointBase/LabelLovePointNum");
					break;
				case MusicalData.TensionBonusResult.EffectType.GACHA_BONUS:
					spr.spriteName = "icon_gachapt";
					flyTargetObj = GameObject.Find("ResultGui/ContainerPoint/SpriteGachaPointBase/LabelGachaPointNum");
					break;
				case MusicalData.TensionBonusResult.EffectType.EVENT_BONUS:
					if(effectStep == 12){
						break;
					}
					spr.spriteName = "icon_eventpt";
					flyTargetObj = GameObject.Find("EventResultGui/SpriteFrame00/LabelEventPoint/FlyTarget");
					break;
			}

			// The icon is first placed at the target's world position so its local position can be
			// read as the tween's end point. It is then reset to the container origin, so the
			// tween runs from the panel to the target.
			if(flyTargetObj != null) {
				tp.transform.position = flyTargetObj.transform.position;
				tp.to = tp.transform.localPosition;
				tp.transform.localPosition = Vector3.zero;
				tp.gameObject.SetActive(true);
			}

			// Waits one frame at a time until the tween component is disabled, then hides the icon
			// and plays the target's effects.
			if(flyTargetObj != null) {
				while(tp.enabled) {
					yield return null;
				}
				tp.gameObject.SetActive(false);

				flyTargetObj.GetComponent<ParticleWrapper>().Play(false);
				TweenScale ts = flyTargetObj.GetComponent<TweenScale>();
				ts.enabled=true;
				ts.ResetToBeginning();
				ts.PlayForward();
			}
		}

        /// <summary>
        /// Entry point for the result screen. It reactivates the object first because Awake
        /// deactivated it, then fills the panels. When an energy boost started during this play,
        /// the boost panel is shown alone at step 4000 and the normal sequence is held back until
        /// its animation ends. Otherwise the screen animation and sound start at once at step 1.
        /// </summary>
        public void StartEffect(RhythmGameData rgd) {
			gameObject.SetActive(true);
			SetParameter(rgd);

			if(Singleton<UserStatus>.GetInstance().musicalFinishResult!=null&&Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartTime != 0) {
				//エナジーブースト開始.
                Transform boostPanel = transform.FindChild("IncEpBoostTime");
				boostPanel.FindChild("Information/LabelBonusNum").GetComponent<UILabel>().text = Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartPoint.ToString();
				// A non-zero ticket boost switches to the ticket boost panel, which also receives
				// the ticket value.
				if(Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartTicket != 0f) {
					boostPanel = transform.FindChild("IncTicketBoostTime");
					boostPanel.FindChild("Information/LabelBonusNum").GetComponent<UILabel>().text = Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartTicket.ToString();
				}
				m_boostAnimation = boostPanel.GetComponent<Animation>();
				transform.FindChild("SpritePanelScore").gameObject.SetActive(false);
				transform.FindChild("SpritePanelExp").gameObject.SetActive(false);
				transform.FindChild("SpritePanelInfo").gameObject.SetActive(false);
				transform.FindChild("ContainerRankCounter").gameObject.SetActive(false);
				transform.FindChild("SpritePanelEvent").gameObject.SetActive(false);
				transform.FindChild("SpritePanelTalk").gameObject.SetActive(false);
				boostPanel.gameObject.SetActive(true);
				effectStep = 4000;
			}else{
				m_animation.Play();
				AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08", false);
				transform.parent.GetComponent<Animation>().Play("guiGameResultAnime5");
                effectStep = 1;
			}
		}

		/// <summary>
		/// Callers poll this; it becomes false only after the final animation of step 19 ends.
		/// </summary>
		public bool isPlayEffect() {
			return effectStep!=9999;
		}

		public bool isNextSkip() {
			return m_skipFlag;
		}

		void Start() {

		}

		/// <summary>
		/// Passed to the counters that gate the sequence as their finish delegate. Each completed
		/// counter raises the step by one, so the number of counters started decides the next step.
		/// For example, step 6 plus the five rank counters gives 11.
		/// </summary>
		public void FinishCallBack() {
			effectStep ++;
		}

		bool isSkipAction() {
			return m_skipFlag;
		}
		/// <summary>
		/// Any tap on this frame sets the skip flag before the current step is handled.
		/// </summary>
		void Update() {

			if(TapFallThrough.IsMouseButtonDown) m_skipFlag = true;

			// Boost stage. When the boost animation ends, the panels hidden by StartEffect are
			// restored under the same conditions SetParameter used, and the normal sequence begins
			// at step 1. The remaining boost time is redrawn every frame meanwhile.
			if(effectStep == 4000) {
				if(!m_boostAnimation.isPlaying) {
					transform.FindChild("SpritePanelScore").gameObject.SetActive(true);
					transform.FindChild("SpritePanelExp").gameObject.SetActive(true);
					transform.FindChild("SpritePanelInfo").gameObject.SetActive(true);
					transform.FindChild("ContainerRankCounter").gameObject.SetActive(true);
					if(EventDataAccessor.Common.isEventEnable && Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventTicket != 0) {
						transform.FindChild("SpritePanelEvent").gameObject.SetActive(true);
					}
					if(m_talkPointUpGageCtrl != null) {
						transform.FindChild("SpritePanelTalk").gameObject.SetActive(true);
					}
					m_animation.Play();
					AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08", false);
					transform.parent.GetComponent<Animation>().Play("guiGameResultAnime5");
					effectStep = 1;
				}

				// エナジーブースト残時間表示.
				ulong expiretime = Singleton<UserStatus>.GetInstance().playerState.eventPointBoostSec;
				int nowtime = Singleton<UserStatus>.GetInstance().playerBasic.now();
				ulong time = (expiretime - (ulong)nowtime);
				Transform boostPanel = transform.FindChild("IncEpBoostTime");
				if(Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartTicket != 0f)
				{
					boostPanel = transform.FindChild("IncTicketBoostTime");
				}
				// The unsigned difference is only shown when the expiry has not passed. For
				// example, expiry 1000 and now 875 give 125 seconds, shown as "02:05"; an expired
				// boost shows "00:00".
				if(expiretime >= (ulong)nowtime) {
					boostPanel.FindChild("Information/LabelTimeNum").GetComponent<UILabel>().text =  string.Format("{0:D2}", time/60) + ":" + string.Format("{0:D2}", time%60);
				} else {
					boostPanel.FindChild("Information/LabelTimeNum").GetComponent<UILabel>().text =  "00:00";
				}
			} else if(effectStep == 1) {
				if(!m_animation.isPlaying) {
					effectStep ++;
					NumEffectCtr nec=new NumEffectCtr(transform.FindChild("SpritePanelScore").FindChild("LabelCombo").GetComponent<UILabel>(),m_rhythmGameData.m_maxCombo,new NumEffectCtr.FinishDelegate(FinishCallBack),"/"+m_rhythmGameData.m_maxChipNum);
					nec.checkSkipFunc = new NumEffectCtr.CheckSkipDelegate(isSkipAction);
					StartCoroutine(nec.CoroutineAct());
				} else if(m_skipFlag) {
					m_animation["guiGameResultAnime0"].speed = 100f;
					m_animation["guiGameResultAnime5"].speed = 100f;
				}
			} else if(effectStep == 3) {
				effectStep ++;
                int score = m_rhythmGameData.m_score;
                if(SelRhythmMusicalController.isTapGame){
                    score = Singleton<UserStatus>.GetInstance().musicalFinishResult.TapGameResultScore;
                }
				NumEffectCtr nec=new NumEffectCtr(transform.FindChild("SpritePanelScore").FindChild("LabelScore").GetComponent<UILabel>(),transform.FindChild("SpritePanelScore").FindChild("LabelHighScore").GetComponent<UILabel>(),score,string.Empty,new NumEffectCtr.FinishDelegate(FinishCallBack));
				nec.checkSkipFunc = new NumEffectCtr.CheckSkipDelegate(isSkipAction);
				StartCoroutine(nec.CoroutineAct());
			} else if(effectStep == 5) {
				effectStep ++;
				for(int i = 0; i < 5; i++) {
					NumEffectCtr nec=new NumEffectCtr(transform.FindChild("ContainerRankCounter/SpriteRank"+i).FindChild("LabelRank").GetComponent<UILabel>(),m_rhythmGameData.m_chipRankNum[5-i],new NumEffectCtr.FinishDelegate(FinishCallBack),string.Empty);
					nec.checkSkipFunc = new NumEffectCtr.CheckSkipDelegate(isSkipAction);
					StartCoroutine(nec.CoroutineAct());
				}
			} else if(effectStep == 11) {
				effectStep ++;
				if(transform.FindChild("SpritePanelScore").FindChild("LabelScore").GetComponent<UILabel>().text == transform.FindChild("SpritePanelScore").FindChild("LabelHighScore").GetComponent<UILabel>().text) {
					transform.FindChild("SpritePanelScore/SpriteNewRecord").gameObject.SetActive(true);
				}
                if(Singleton<UserStatus>.GetInstance().musicalFinishResult.addRankBreakBonusPoint > 0)
                {
                    m_rankLimitBreak.SetActive(true);
                }
				m_animation.Play("guiGameResultAnime1");
				StartCoroutine(PlayRankSound());
			} else if(effectStep == 12) {
				if(!m_animation.isPlaying ||m_skipFlag) {
					effectStep ++;
					NumEffectCtr nec=new NumEffectCtr(transform.FindChild("SpritePanelExp/LabelGetExp").GetComponent<UILabel>(),null, m_rhythmGameData.GetRewardPoint(AssetData.TYPE.EXP,true),"+",new NumEffectCtr.FinishDelegate(FinishCallBack));
					nec.checkSkipFunc = new NumEffectCtr.CheckSkipDelegate(isSkipAction);
					StartCoroutine(nec.CoroutineAct());

					NumEffectCtr nec_lp=new NumEffectCtr(transform.FindChild("ContainerPoint/SpriteLovePointBase/LabelLovePointNum").GetComponent<UILabel>(),null, m_rhythmGameData.GetRewardPoint(AssetData.TYPE.LOVELY,true),"+",null);
					nec_lp.checkSkipFunc = new NumEffectCtr.CheckSkipDelegate(isSkipAction);
					StartCoroutine(nec_lp.CoroutineAct());

					NumEffectCtr nec_fp=new NumEffectCtr(transform.FindChild("ContainerPoint/SpriteFriendPointBase/LabelFriendPointNum").GetComponent<UILabel>(),null, m_rhythmGameData.GetRewardPoint(AssetData.TYPE.FRIENDLY,true),"+",null);
					nec_fp.checkSkipFunc = new NumEffectCtr.CheckSkipDelegate(isSkipAction);
					StartCoroutine(nec_fp.CoroutineAct());

					NumEffectCtr nec_gp=new NumEffectCtr(transform.FindChild("ContainerPoint/SpriteGachaPointBase/LabelGachaPointNum").GetComponent<UILabel>(),null, m_rhythmGameData.GetRewardPoint(AssetData.TYPE.GACHA,true),"+",null);
					nec_gp.checkSkipFunc = new NumEffectCtr.CheckSkipDelegate(isSkipAction);
					StartCoroutine(nec_gp.CoroutineAct());
					if(Singleton<RhythmRamData>.GetInstance().useTensionPoint && m_rhythmGameData.m_personal.isGetTensionBonusReward()) {
 						StartCoroutine(OpenTesionReward(m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect));
					}

					if(m_talkPointUpGageCtrl!=null){
						m_talkPointUpGageCtrl.StartAnimation(m_talkPointUpGageCtrl.IsPointUp,false);
					}
				}
			} else if(effectStep == 14) {
				effectStep = 50;
				StartCoroutine(WaitTime(0.5f));
			} else if(effectStep == 51) {
				m_skipFlag = false;
				effectStep = 15;
				StartCoroutine("ExpGageEffect");
			} else if(effectStep == 16) {
				m_animation.Play("guiGameResultAnime2");
				effectStep = 1600;
			} else if(effectStep == 1600 && !m_animation.isPlaying) {
				effectStep ++;
				m_buttonEnable = true;
			} else if(effectStep == 1602 && !m_animation.isPlaying) {
				effectStep = 17;
				m_animation.Play("guiGameResultAnime3");
			} else if(effectStep == 17 && !m_animation.isPlaying) {
				effectStep = 25;
			} else if(effectStep == 18 && TapFallThrough.IsMouseButtonDown) {
				effectStep ++;
				m_animation.Play("guiGameResultAnime4");

				transform.parent.FindChild("SpriteTap").gameObject.SetActive(false);
				m_skipFlag = false;
			} else if(effectStep == 19) {
				if(!m_animation.isPlaying) {
					AdxSoundManager.GetInstance(true).SwitchPlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_30", false, true);
					effectStep = 9999;
				} else if(m_skipFlag) {
					m_animation["guiGameResultAnime4"].speed = 100f;
					m_animation.Play("guiGameResultAnime4");
				}
			} else if(effectStep == 25) {
				effectStep = 30;
			} else if(effectStep == 2501) {
				effectStep = 30;
			} else if(effectStep == 30) {
//★Sランクを達成したので新規出し物が開放されました比較.
				bool sRankClear = m_rhythmGameData.m_personal.md_clearRank != ClearType.S && m_rhythmGameData.scoreClearType == ClearType.S;
				List<MusicalData.TheaterAvatarInfo> list = m_rhythmGameData.m_personal.GetUnlockAvatarList().FindAll(delegate(MusicalData.TheaterAvatarInfo item) {
					return item.unlockType == MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.S_RANK_CLEAR;
				});
				if(sRankClear && list.Count > 0 && m_openInteriorDialog != null) {
 					m_openInteriorDialog.OpenDialog("Sランクを達成したので\n新しいインテリアが開放されました！", list);
  					effectStep *= 100;
 				} else {
 					effectStep = 31;
				}
			} else if(effectStep == 3001) {
				effectStep = 31;
			} else if(effectStep == 31) {
//★フルコンボを達成したので新規出し物が開放されました比較.
				bool fullCombo = m_rhythmGameData.m_personal.md_comboStatus == ComboStatus.NO_ACHIEVED && m_rhythmGameData.comboStatus != ComboStatus.NO_ACHIEVED;
				List<MusicalData.TheaterAvatarInfo> list2 = m_rhythmGameData.m_personal.GetUnlockAvatarList().FindAll(delegate(MusicalData.TheaterAvatarInfo item) {
					return item.unlockType == MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.FULL_COMBO;
				});
				if(fullCombo && list2.Count > 0 && m_openInteriorDialog != null) {
 					m_openInteriorDialog.OpenDialog("フルコンボを達成したので\n新しいインテリアが開放されました！", list2);
  					effectStep *= 100;
 				} else {
 					effectStep = 32;
 				}
 			} else if(effectStep == 3101) {
 				effectStep = 32;
 			} else if(effectStep == 32) {
 				effectStep ++;
 			} else if(effectStep == 3201) {
 				effectStep = 33;
 			} else if(effectStep == 33) {
 				effectStep = 18;
				//タップで次へのガイド表示
 				transform.parent.FindChild("SpriteTap").gameObject.SetActive(true);
 			}

		}

		/// <summary>
		/// Raises the step by one after the given delay; Update uses it to move from 50 to 51.
		/// </summary>
		IEnumerator WaitTime(float time) {
			yield return new WaitForSeconds(time);
			effectStep ++;
		}

		/// <summary>
		/// Acts only while the button is enabled and disables it at once, so repeated clicks
		/// advance the step only once.
		/// </summary>
		public void ClickOkButton() {

			if(m_buttonEnable) {
				m_buttonEnable = false;
				effectStep ++;
			}
		}

		/// <summary>
		/// Plays the rank sound effect, waits until it finishes, and then plays the leader card's
		/// voice if the card has one. Both tables are indexed by the same 0 to 4 rank as
		/// rankSprName, so ranks 0 and 1 share a voice id.
		/// </summary>
		IEnumerator PlayRankSound() {
			string[] rankSeName = new string[]{"yt_35","yt_34","yt_33","yt_32","yt_31"};
			int[] rankVoiceId = new int[]{313,313,312,311,310};

            int rankId = (int)m_rhythmGameData.scoreClearType;
            if(SelRhythmMusicalController.isTapGame){
                rankId = Singleton<UserStatus>.GetInstance().musicalFinishResult.TapGameResultRank;
            }
			int voiceId = rankVoiceId[rankId];
			CriAtomExPlayback? caep = AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, rankSeName[rankId], false);

			while(AdxSoundManager.IsPlay(caep)) {
				yield return null;
			}

			if(m_rhythmGameData.m_leaderCard.hasVoice && !m_rhythmGameData.m_leaderCard.isCollaboAwakeOriginSeleted) {
				AdxSoundManager.GetInstance(true).PlayVoice(m_rhythmGameData.m_leaderCard.characterId, voiceId, "sv_");
			}
		}

		/// <summary>
		/// Animates the exp gauge from the old exp to the new exp, filling it once for each rank
		/// gained, then sets effectStep to 16 after a rank-up or 17 otherwise. A rank-up first
		/// fills the gauge to 1 before the new rank's exp is shown.
		/// </summary>
		IEnumerator ExpGageEffect() {
			Transform spe = transform.FindChild("SpritePanelExp");
			UISprite spriteExpGage = spe.FindChild("SpriteExpGage").GetComponent<UISprite>();
			ParticleWrapper rankupParticle = transform.FindChild("SpriteRankUp").GetComponent<ParticleWrapper>();

			int preRank = m_rhythmGameData.m_preGameData.m_userRank;
			int preExp = m_rhythmGameData.m_preGameData.m_userExp;
			int preExpMax = m_rhythmGameData.m_preGameData.m_userExpMax;
			bool isPreRankMax = m_rhythmGameData.m_preGameData.m_userExpMax == 0;

			int postRank = Singleton<UserStatus>.GetInstance().playerState.level;
			int postExp = Singleton<UserStatus>.GetInstance().playerState.exp;
			int postExpMax = Singleton<UserStatus>.GetInstance().playerState.expMax;
			bool isPostRankMax = Singleton<UserStatus>.GetInstance().playerState.expMax == 0;

			float nowFill = (float)preExp / (float)preExpMax;
			float targetFill = postExpMax != 0 ? (float)postExp / (float)postExpMax : 0;

			if(preRank < postRank) {
				targetFill = 1;
			}

			// The opening pause is skipped when a tap has already come since step 51.
			if(!isSkipAction()) {
				yield return new WaitForSeconds(0.5f);
			}
			CriAtomExPlayback? cep = null;

			// Each fill runs in 20 equal steps of 0.01 seconds. For example, from 0.25 to 1 each
			// step adds 0.0375. The gauge is set to the exact target afterwards, so a tap that
			// breaks the loop still lands on the final value. The fill is skipped when the player
			// was already at maximum rank.
			if(!isPreRankMax) {
				cep = AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_05", false);

				//変化開始値.
				spriteExpGage.fillAmount = nowFill;
				for(int i = 0; i < 20; i++) {
					spriteExpGage.fillAmount += (targetFill - nowFill) / 20;
					if(isSkipAction()) break;
					yield return new WaitForSeconds(0.01f);
				}
				spriteExpGage.fillAmount = targetFill;
				cep.Value.Stop();
			}

			// The rank-up particle plays once per rank gained. For ranks 5 to 8, the inner loop
			// runs for i = 5 and 6, adding two full fills, so the particle plays three times in
			// all.
			if(preRank < postRank) {
				rankupParticle.gameObject.SetActive(true);
				while(rankupParticle.isPlaying) {
					yield return null;
				}
				rankupParticle.gameObject.SetActive(false);

				if(preRank+1 < postRank) {
					for(int i = preRank; i < (postRank-1); i++) {
						cep = AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_05", false);
						//0%にして アニメ開始
						spriteExpGage.fillAmount = 0;
						for(int j = 0; j < 20; j++) {
							spriteExpGage.fillAmount += 0.05f;
							if(isSkipAction()) break;
							yield return new WaitForSeconds(0.01f);
						}
						spriteExpGage.fillAmount = 1;
						cep.Value.Stop();

						rankupParticle.gameObject.SetActive(true);
						while(rankupParticle.isPlaying) {
							yield return null;
						}
						rankupParticle.gameObject.SetActive(false);
					}
				}

				// The gauge restarts empty for the new rank and fills to postExp / postExpMax. It
				// stays empty when the new rank is the maximum, and in that case the MAX sprite is
				// shown.
				spriteExpGage.fillAmount = 0;
				targetFill = postExpMax != 0 ? (float)postExp / (float)postExpMax : 0;
				if(targetFill != 0) {
					cep = AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_05", false);
					//変化開始値.
					for(int j = 0; j < 20; j++) {
						spriteExpGage.fillAmount += targetFill / 20;
						if(isSkipAction()) break;
						yield return new WaitForSeconds(0.01f);
					}
					spriteExpGage.fillAmount = targetFill;
					cep.Value.Stop();
				}
				if(isPostRankMax) {
					spe.FindChild("SpriteExpMax").gameObject.SetActive(true);
				}
				// Set before the short pause, so Update starts the rank-up animation while this
				// coroutine finishes.
				effectStep = 16;
				yield return new WaitForSeconds(0.2f);
			} else {
				effectStep = 17;
			}

			// Below maximum rank, the exp still needed is shown, for example 120 - 30 = 90.
			if(!isPostRankMax) {
				spe.FindChild("LabelNextString").gameObject.SetActive(true);
				spe.FindChild("LabelNextExp").GetComponent<UILabel>().text = (postExpMax - postExp).ToString();
			}
		}

		class UnlockTest {
			public int rank;
			public int musicalMstId;
			public string storyStr;

			public UnlockTest(int r, int mid, string str) {
				rank = r;
				musicalMstId = mid;
				storyStr = str;
			}
		}
	}
}
