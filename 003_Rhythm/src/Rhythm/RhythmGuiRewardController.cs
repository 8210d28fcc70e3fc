/*
 * Drives the post-play reward screen as a per-frame state machine keyed on effectStep.
 * MakeDictionary queues every reward texture, SetParameter or SetParameterTapGame fills the rank
 * and combo panels and records earned combo rewards, and StartEffect or StartEffectTapGame shows
 * the screen at step 2500. Update then runs the intro animation, a tutorial, staggered OpenReward
 * coroutines, an optional present-box notice, a play-count reward window and the closing
 * animations, finishing at 9999. Taps and the OK or dialog buttons advance the steps, and any tap
 * raises a skip flag that shortens waits and animations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Rhythm
{
public class RhythmGuiRewardController : ComponentCtrl
{
	/// <summary>
	/// Point totals shown on the result labels; SetParameter seeds them, and OpenReward adds each
	/// opened reward's amount before displaying the running total.
	/// </summary>
	int m_dispFriendPoint;
	int m_dispLovePoint;
	int m_dispGachaPoint;

	RhythmGameData m_rhythmGameData;
	public SimpleDialogCtrl m_dialog;

	/// <summary>
	/// Gate for ClickOkButton and ClickDialogButton; Update sets it only at steps that wait for a
	/// button, and a click clears it so that one click advances effectStep exactly once.
	/// </summary>
	bool m_buttonEnable;
	TextureLoderWrapper m_textureLoderWrapper;
	AssetData.Asset m_rewardAsset;	// タップゲーム用

	private const string RESULT_REWARD_TITLE = "クリア報酬";

	//----------------------------------------------------
	// 説明：ランクを表す星の色と表示する画像を変更
	// 引数：
	//		UISprite sprite : 変更する対象
	//		RewardGetType sta : 便宜的な Rank の状態
	// 戻値：無し
	//----------------------------------------------------
	public static void SetSpriteByRankState( ref UISprite sprite, RewardGetType sta )
	{
		// MISS and NEW both show the locked sprite; only ALREADY switches to the got sprite and
		// resizes it to 124 by 122. Any other value leaves the sprite unchanged.
		switch(sta)
		{
		case RewardGetType.RT_MISS:    sprite.spriteName = "rankpresent_lock";    break;
		case RewardGetType.RT_NEW:     sprite.spriteName = "rankpresent_lock";    break;
		case RewardGetType.RT_ALREADY: sprite.spriteName = "rankpresent_got"; sprite.width = 124; sprite.height = 122; break;
		}
	}

	private RhythmController m_tutorialController;
	public int effectStep;
	private Animation m_animation;
	private Animation m_obsAnimation;
	private ParticleWrapper m_obsParticleSystem;

	/// <summary>
	/// Rarity of each earned reward by panel index, filled in SetParameter. Combo rewards take the
	/// first slots and the Solo reward takes the slot right after them, so four combo entries put
	/// it at index 4. Update opens only slots whose rarity is not RARITY.NONE.
	/// </summary>
	MusicalData.RewardData.RARITY[] comboReward = new MusicalData.RewardData.RARITY[5];

	private void Awake()
	{
		// Cached for the intro and outro animations; the object stays hidden until StartEffect or
		// StartEffectTapGame activates it.
		m_animation = this.gameObject.GetComponent<Animation>();
		this.gameObject.SetActive(false);
	}

	public void ClickOkButton()
	{
		// The button is enabled only while Update sits at step 501 or 701, so the increment gives
		// 502 or 702, which Update handles on the next frame.
		if( m_buttonEnable )
		{
			m_buttonEnable = false;
			effectStep++;
		}
	}

	public void ClickDialogButton( int idx )
	{
		// Callback for the present-box dialog opened at step 6, which sets step 600; the click
		// moves it to 601, and Update turns that into step 7. The index is ignored.
		if( m_buttonEnable )
		{
			m_buttonEnable = false;
			effectStep++;
		}
	}

	public void MakeDictionary(RhythmGameData rgd,TextureLoderWrapper tlw)
	{
		// This must run before SetParameter, OpenReward or the play-count step, because each of
		// them fetches textures by name from this wrapper.
		m_textureLoderWrapper = tlw;

		string dummyFileName = MusicalData.RewardData.GetDummyCardTextureName();
		m_textureLoderWrapper.RequestLoad(dummyFileName);

		for(int i=0; i<rgd.m_personal.mm_rankRewardList.Length; i++)
		{
			string nowTextureName = rgd.m_personal.mm_rankRewardList[i].GetTextureName();
			m_textureLoderWrapper.RequestLoad( nowTextureName );
		}

		// Combo textures are requested only outside the tap game, which matches SetParameter
		// filling combo panels only then.
		if( !SelRhythmMusicalController.isTapGame )
		{
			for(int i=0; i<rgd.m_personal.mm_comboRewardList.Length; i++)
			{
				string nowTextureName = rgd.m_personal.mm_comboRewardList[i].GetTextureName();
				m_textureLoderWrapper.RequestLoad( nowTextureName );
			}
		}

		if(rgd.m_personal.mm_mcReward != null)
		{
			string nowTextureName = rgd.m_personal.mm_mcReward.GetTextureName();
			m_textureLoderWrapper.RequestLoad( nowTextureName );
		}

		if(rgd.m_personal.mm_playNumRewardList != null)
		{
			for(int i=0; i<rgd.m_personal.mm_playNumRewardList.Length; i++)
			{
				string nowTextureName = rgd.m_personal.mm_playNumRewardList[i].GetTextureName();
				m_textureLoderWrapper.RequestLoad( nowTextureName );
			}
		}
	}

	/// <summary>
	/// Fills the rank panels from the tap game reward list in the user status instead of from the
	/// rank reward list; nothing is filled when that data is null.
	/// </summary>
	public void SetParameterTapGame(RhythmGameData rgd, RhythmController tutorialController)
	{
		m_rhythmGameData = rgd;
		m_tutorialController = tutorialController;
		Transform trComboRewards	= this.transform.FindChild("SpriteComboRewards");
		Transform trRankRewards		= this.transform.FindChild("SpriteRankRewards");

		Transform trLabelTitle = trRankRewards.FindChild("LabelTitle");
		if(trLabelTitle)
		{
			trLabelTitle.GetComponent<UILabel>().text = RESULT_REWARD_TITLE;
		}

		TapGameData tapGameData = Singleton<UserStatus>.GetInstance().tapGameData;
		if(tapGameData != null)
		{
			List<Combo> combs = tapGameData.GetTapGameRewardList();
			for(int i = 0; i < combs.Count; i++)
			{
				// Each entry replaces m_rewardAsset in turn; an entry of type NONE gets an empty
				// label and no icon.
				m_rewardAsset = new AssetData.Asset(combs[i].asset_type, combs[i].asset_id, combs[i].asset_num);

				Transform trSpriteRankReward = trRankRewards.FindChild("SpriteRankReward" + i.ToString());
				UISprite  sprOption = trSpriteRankReward.FindChild("SpriteOption").GetComponent<UISprite>();
				sprOption.spriteName = "rankpresent_get";
				UITexture tex = trSpriteRankReward.FindChild("SpriteReward").GetComponent<UITexture>(); 

				if(m_rewardAsset.AssetType != AssetData.TYPE.NONE)
				{
					var reqTex = new TextureAssetCallBack( ref tex, m_rewardAsset.fileIconS );
					
					// The label is the local master name with ×N appended only when the count is
					// above one, so a count of 3 gives name×3 and a count of 1 gives the bare
					// name.
					trSpriteRankReward.FindChild("LabelInfo").GetComponent<UILabel>().text
					= ValreTo.GetInstance().GetNameFromLocalMaster(
						m_rewardAsset.AssetType,
						m_rewardAsset.assetId,
						true) +
						( (m_rewardAsset.assetNum > 1) ? ( "×" + m_rewardAsset.assetNum ) : string.Empty );
				}
				else
				{
					trSpriteRankReward.FindChild("LabelInfo").GetComponent<UILabel>().text = string.Empty;
				}

				if(combs[i].boostFlg == true)
					trSpriteRankReward.FindChild("RewardBoostEffect").gameObject.SetActive(true);
			}
			
			// Panels are numbered 0 to 3, and those past the reward count are hidden; for example,
			// two rewards hide SpriteRankReward2 and SpriteRankReward3.
			for(int i = combs.Count; i < 4; i++)
			{
				Transform trSpriteRankReward = trRankRewards.FindChild("SpriteRankReward" + i.ToString());
				trSpriteRankReward.gameObject.SetActive(false);
			}
		}
	}

    // 説明：引数から情報を取得して表示する
    // 引数：
    //		RhythmGameData rgd : 計算済みスコアの計算クラス
    // 戻値：無し
	public void SetParameter(RhythmGameData rgd,RhythmController tutorialController)
	{
		m_rhythmGameData = rgd;
		m_tutorialController = tutorialController;
		Transform trComboRewards	= this.transform.FindChild("SpriteComboRewards");
		Transform trRankRewards		= this.transform.FindChild("SpriteRankRewards");

		// This stays true only if every rank reward is ALREADY; then all option sprites are hidden
		// and SpriteComplete is shown instead.
		bool rankRewardAllComplete = true;
		RewardGetType[] refRGTL = rgd.rewardGetTypeList;
		for(int i = 0; i < refRGTL.Length; i++)
		{
			Transform trSpriteRankReward = trRankRewards.FindChild("SpriteRankReward" + i.ToString());
			// Only newly earned rewards keep their shake and rotation tweens, so they keep
			// wobbling until OpenReward stops them.
			if(refRGTL[i] != RewardGetType.RT_NEW)
			{
				trSpriteRankReward.FindChild("SpriteOption").GetComponent<TweenShake>().enabled = false;
				trSpriteRankReward.FindChild("SpriteOption").GetComponent<TweenRotation>().enabled = false;
			}
			// The flag passed to GetTextureName is true only for ALREADY rewards; the texture must
			// already have been requested in MakeDictionary.
			trSpriteRankReward.FindChild("SpriteReward").GetComponent<UITexture>().mainTexture = m_textureLoderWrapper.GetTexture( m_rhythmGameData.m_personal.mm_rankRewardList[i].GetTextureName( refRGTL[i] == RewardGetType.RT_ALREADY ) );
			var sprite = trSpriteRankReward.FindChild("SpriteOption").GetComponent<UISprite>();
			SetSpriteByRankState( ref sprite, refRGTL[i] );
			trSpriteRankReward.FindChild("LabelInfo").GetComponent<UILabel>().text = rgd.m_personal.mm_rankRewardList[i].GetRewardText();

			if(refRGTL[i] != RewardGetType.RT_ALREADY)
			{
				rankRewardAllComplete = false;
			}
		}
		if(rankRewardAllComplete == true)
		{
			for(int i = 0; i < refRGTL.Length; i++)
			{
				Transform trSpriteRankReward = trRankRewards.FindChild("SpriteRankReward" + i.ToString());
				trSpriteRankReward.FindChild("SpriteOption").gameObject.SetActive(false);
			}
			trRankRewards.FindChild("SpriteComplete").gameObject.SetActive(true);
		}

		if( !SelRhythmMusicalController.isTapGame )
		{
			// Walks the earned flags, but only indices that have a border entry are filled, and
			// any other index hides its panel. Earned entries store their rarity in comboReward so
			// that Update opens them later; the rest stop their tweens and show the sprite for
			// whatever rarity the slot holds.
			for(int i=0; i<rgd.m_getCombRewardList.Length; i++)
			{
				if( i < rgd.m_personal.mm_comboBorderList.Length )
				{
				
					Transform tra = trComboRewards.FindChild("SpriteComboReward" + i.ToString());

					if( rgd.m_getCombRewardList[i] )
						comboReward[i] = rgd.m_personal.mm_comboRewardList[i].rarity;
					else
					{
						tra.FindChild("SpriteOption").GetComponent<TweenShake>().enabled = false;
						tra.FindChild("SpriteOption").GetComponent<TweenRotation>().enabled = false;
					}
					
					tra.FindChild("SpriteOption").GetComponent<UISprite>().spriteName = MusicalData.RewardData.Rarity2SpriteName( comboReward[i] );
					tra.FindChild("LabelInfo").GetComponent<UILabel>().text = rgd.m_personal.mm_comboBorderList[i].ToString() + " COMBO";
				}
				else
				{
					Transform tra = trComboRewards.FindChild("SpriteComboReward" + i.ToString());
					tra.gameObject.SetActive(false);
				}
			}
		}

		// The Solo panel sits right after the combo panels; four combo flags, for example, put it
		// at SpriteComboReward4 and comboReward[4]. It is hidden when there is no mc reward.
		int idx = rgd.m_getCombRewardList.Length;
		if(rgd.m_personal.mm_mcReward != null)
		{
			Transform tra = trComboRewards.FindChild("SpriteComboReward" + idx.ToString());

			if( rgd.m_isMcModeClear == true )
				comboReward[idx] = rgd.m_personal.mm_mcReward.rarity;
			else
			{
				tra.FindChild("SpriteOption").GetComponent<TweenShake>().enabled = false;
				tra.FindChild("SpriteOption").GetComponent<TweenRotation>().enabled = false;
			}
			tra.FindChild("SpriteOption").GetComponent<UISprite>().spriteName = MusicalData.RewardData.Rarity2SpriteName( comboReward[idx] );
			tra.FindChild("LabelInfo").GetComponent<UILabel>().text = "Ｓｏｌｏ";
		}
		else
		{
			Transform tra = trComboRewards.FindChild("SpriteComboReward" + idx.ToString());
			tra.gameObject.SetActive(false);
		}

		// Seeds the displayed totals with GetRewardPoint(..., true); OpenReward adds each reward
		// it opens on top of these.
		m_dispFriendPoint = rgd.GetRewardPoint(AssetData.TYPE.FRIENDLY,true);
		m_dispLovePoint = rgd.GetRewardPoint(AssetData.TYPE.LOVELY,true);
		m_dispGachaPoint = rgd.GetRewardPoint(AssetData.TYPE.GACHA,true);
	}

	/// <summary>
	/// Step 2500 makes Update wait for this animation to end and then start the tutorial. On a
	/// first skip the animation plays at 100 times speed, so it ends almost at once.
	/// </summary>
	public void StartEffect(bool firstSkip)
	{
		this.gameObject.SetActive(true);
		m_animation.Play("guiRewardAnime0");
		effectStep = 2500;
		AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08", false);
		m_animation["guiRewardAnime0"].speed = firstSkip ? 100.0f : 1.0f;
	}

	/// <summary>
	/// Same flow as StartEffect, but with the tap game intro animation.
	/// </summary>
	public void StartEffectTapGame(bool firstSkip)
	{
		this.gameObject.SetActive(true);
		m_animation.Play("guiRewardAnimeTapGame");
		effectStep = 2500;
		AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08", false);
		m_animation["guiRewardAnimeTapGame"].speed = firstSkip ? 100.0f : 1.0f;
	}

	/// <summary>
	/// Step 9999 is set only at the end of step 9, once the closing animations have started.
	/// </summary>
	public bool isPlayEffect()
	{
		return effectStep != 9999;
	}

    /// <summary>
    /// Set by any tap in Update. It cuts OpenReward's opening wait short and speeds up the closing
    /// animations at step 9, and it is cleared when opening rewards begins and when step 8
    /// advances.
    /// </summary>
    bool m_skipFlag = false;
    public bool isNextSkip() { return m_skipFlag; }

	void Start()
	{
	}

	/// <summary>
	/// Shows the running total with a plus sign; for example, a displayed 30 friend points plus a
	/// 10-point reward shows "+40". It then plays the label's particle and restarts its scale tween
	/// from the beginning.
	/// </summary>
	void UpdatePointByRewrd(GameObject target, int num)
	{
		target.GetComponent<UILabel>().text = "+"+num.ToString();
		target.GetComponent<ParticleWrapper>().Play(false);
		var tp = target.GetComponent<TweenScale>();
		tp.enabled = true;
		tp.ResetToBeginning();
		tp.PlayForward();
	}

	/// <summary>
	/// Animates one reward panel opening. A point reward picks an icon and a result label to fly
	/// toward, and adds its amount to the displayed total first; other types fly nowhere. Each run
	/// ends by decrementing actionParticleCnt, and step 2 waits for that count to reach zero.
	/// </summary>
	System.Collections.IEnumerator OpenReward(Transform panel, MusicalData.RewardData reward, float waitTime)
	{
		var tp = panel.FindChild("ContainerEffect/Sprite").GetComponent<TweenPosition>();
		var spr = panel.FindChild("ContainerEffect/Sprite").GetComponent<UISprite>();

		GameObject flyTargetObj = null;
		int dispPoint = 0;
		switch( reward.type )
		{
		case AssetData.TYPE.FRIENDLY:
			spr.spriteName = "icon_partnerpt";
			flyTargetObj = GameObject.Find("ResultGui/ContainerPoint/SpriteFriendPointBase/LabelFriendPointNum");
			m_dispFriendPoint += reward.num;
			dispPoint = m_dispFriendPoint;
			break;
		case AssetData.TYPE.LOVELY:
			spr.spriteName = "icon_lovept";
			flyTargetObj = GameObject.Find("ResultGui/ContainerPoint/SpriteLovePointBase/LabelLovePointNum");
			m_dispLovePoint += reward.num;
			dispPoint = m_dispLovePoint;
			// Love points display 0 when the leader card has no love level, although the running
			// total still grows.
			if(!m_rhythmGameData.GetCardDataByLeader().hasLoveLevel)
				dispPoint = 0; 
			break;
		case AssetData.TYPE.GACHA:
			spr.spriteName = "icon_gachapt";
			flyTargetObj = GameObject.Find("ResultGui/ContainerPoint/SpriteGachaPointBase/LabelGachaPointNum");
			m_dispGachaPoint += reward.num;
			dispPoint = m_dispGachaPoint;
			break;
		}

		// Waits until the stagger delay passes or the skip flag is set, polling every 0.01 s; once
		// the player taps, every pending reward opens together.
		float startTime = Time.realtimeSinceStartup + waitTime;
		while(startTime > Time.realtimeSinceStartup && m_skipFlag == false )
		{
			yield return new WaitForSeconds(0.01f);
		}
		AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_36", false);
		m_obsParticleSystem = panel.FindChild("presentget_01").GetComponent<ParticleWrapper>();
		m_obsParticleSystem.Play(false);
		if(flyTargetObj != null)
		{
			// Places the sprite at the target label's world position to read the tween's end point
			// in local coordinates, then puts it back at the panel origin, so the icon flies from
			// the panel to the label.
			tp.transform.position = flyTargetObj.transform.position;
			tp.to = tp.transform.localPosition;
			tp.transform.localPosition = Vector3.zero;
			tp.gameObject.SetActive(true);
		}
		
		yield return new WaitForSeconds(0.2f);
		UISprite sprOption = panel.FindChild("SpriteOption").GetComponent<UISprite>();
		sprOption.GetComponent<UISprite>().spriteName = "rankpresent_get";
		sprOption.width = 124;
		sprOption.height = 122;
		// After a 0.2 s delay the option sprite switches to the opened look with a fixed size and
		// offset, and its shake and rotation tweens stop.
		sprOption.transform.localPosition = new Vector3( 13f,10f,0f );
		panel.FindChild("SpriteOption").GetComponent<TweenShake>().enabled = false;
		panel.FindChild("SpriteOption").GetComponent<TweenRotation>().enabled = false;
		panel.FindChild("SpriteReward").gameObject.SetActive(true);
		panel.FindChild("SpriteReward").GetComponent<UITexture>().mainTexture = m_textureLoderWrapper.GetTexture( reward.GetTextureName() );
		panel.FindChild("LabelInfo").GetComponent<UILabel>().text = reward.GetRewardText();
		if(reward.boostFlg == true)
			panel.FindChild("RewardBoostEffect").gameObject.SetActive(true);

		if(flyTargetObj != null)
		{
			// Polls every frame until the position tween component is disabled, then hides the
			// icon and updates the label.
			while(tp.enabled)
			{
				yield return null;
			}
			tp.gameObject.SetActive(false);
			UpdatePointByRewrd(flyTargetObj, dispPoint);
		}
		
		yield return new WaitForSeconds(0.5f);
		// The decrement comes at least 0.7 s after the start (0.2 s plus 0.5 s), so it always
		// follows the increment Update makes right after StartCoroutine.
		actionParticleCnt--;
	}

	/// <summary>
	/// Number of OpenReward coroutines still running. It also multiplies the 0.6 s stagger, so the
	/// third reward opened waits 1.2 s.
	/// </summary>
	int actionParticleCnt;
	void Update()
	{
		// Any tap, at any step, raises the skip flag.
		if( TapFallThrough.IsMouseButtonDown )
			m_skipFlag = true;
		
		// Opening rewards needs the intro animation to be finished and a tap. Only RT_NEW rank
		// rewards are opened, each delayed by 0.6 s times the number already scheduled.
		if(effectStep == 1 && !m_animation.isPlaying && TapFallThrough.IsMouseButtonDown)
		{
			effectStep++;
			m_skipFlag = false;

			//ランク報酬をカウント
			RewardGetType[] refRTGTL = m_rhythmGameData.rewardGetTypeList;
			for(int i = 0 ; i < refRTGTL.Length ;i++)
			{
				if(refRTGTL[i] == RewardGetType.RT_NEW)
				{
					var rewards = transform.FindChild("SpriteRankRewards");
					var panel = rewards.FindChild("SpriteRankReward" + i.ToString());
					MusicalData.RewardData content = m_rhythmGameData.m_personal.mm_rankRewardList[i];
					StartCoroutine(OpenReward(panel, content, 0.6f*actionParticleCnt));
					actionParticleCnt ++;
				}
			}

			//コンボ報酬をカウント
			if( !SelRhythmMusicalController.isTapGame )
			{
				// Slots below MAX_COMBO_REWARD_NUM use the combo reward list entry and higher
				// slots use the mc reward, matching the layout that SetParameter built.
				for(int i=0; i<this.comboReward.Length; i++)
				{
					if(comboReward[i] != MusicalData.RewardData.RARITY.NONE)
					{
						var comboRewards = transform.FindChild("SpriteComboRewards");
						var panel = comboRewards.FindChild("SpriteComboReward" + i.ToString());
						MusicalData.RewardData content = null;
						if(i < MusicalData.MAX_COMBO_REWARD_NUM)
							content = m_rhythmGameData.m_personal.mm_comboRewardList[i];
						else
							content = m_rhythmGameData.m_personal.mm_mcReward;

						StartCoroutine(OpenReward(panel, content, 0.6f*actionParticleCnt));
						actionParticleCnt ++;
					}
				}
			}
		}
		else if(effectStep == 2)
		{
			// Waits for every OpenReward coroutine to finish; with no new rewards the count is
			// already zero, so the flow passes straight through.
			if(actionParticleCnt == 0)
				effectStep = 5;
		}
		else if( effectStep == 5 )
		{
			effectStep++;
		}
		else if(effectStep == 500 && !m_obsAnimation.isPlaying)
		{
			effectStep++;
			m_buttonEnable = true;
		}
		else if(effectStep == 502)
		{
			effectStep ++;
			m_obsAnimation.Play("guiRewardAnime2");
		}
		else if(effectStep == 503 && !m_obsAnimation.isPlaying)
		{
			effectStep = 6;
		}
		else if( effectStep == 6 )
		{
			// When overflow cards were sent to the present box, this shows a notice and waits at
			// step 600 for its button; otherwise it goes on to step 7.
			if( Singleton<UserStatus>.GetInstance().musicalFinishResult.isGotoPresentBox )
			{
				// プレゼントボックスへの誘導
				var berSetting = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>>();
				berSetting.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>( SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ" ) );

				m_dialog.Open( 
					"注意",
					"キャストの所持数が上限に達しています。\n" +
					"あふれたキャストはプレゼントＢＯＸに送られました。", berSetting, false,
					ClickDialogButton
				);

				effectStep = 600;
				m_buttonEnable = true;
			}
			else
			{
				effectStep ++;
			}
		}
		else if( effectStep == 601 )
		{
			effectStep = 7;
		}
		else if(effectStep == 7)
		{
			// Index of the play-count reward reached by this play, negative when there is none;
			// the window is shown only outside the tap game. The next border is shown when a later
			// reward exists, and otherwise that label is hidden.
			var idx = m_rhythmGameData.GetPlayNumRewardIndexByNow();
			if(m_rhythmGameData.GetPlayNumRewardIndexByNow() >= 0 && !SelRhythmMusicalController.isTapGame)
			{
				var playNumReward = transform.FindChild("WindowSpRewardLR/SpriteBase");
				playNumReward.FindChild("SpriteReward").GetComponent<UITexture>().mainTexture = m_textureLoderWrapper.GetTexture( m_rhythmGameData.m_personal.mm_playNumRewardList[idx].GetTextureName() );
				playNumReward.FindChild("LabelMassage0").GetComponent<UILabel>().text = "上演"+m_rhythmGameData.m_personal.mm_playNumBorderList[idx] + "回記念の報酬です";
				if(idx+1 < m_rhythmGameData.m_personal.mm_playNumRewardList.Length)
				{
					playNumReward.FindChild("LabelMassage1").GetComponent<UILabel>().text = "...NEXT "+m_rhythmGameData.m_personal.mm_playNumBorderList[idx+1] + "回上演";
				}
				else
				{
					playNumReward.FindChild("LabelMassage1").gameObject.SetActive(false);
				}
				playNumReward.FindChild("LabelMassage2").GetComponent<UILabel>().text = m_rhythmGameData.m_personal.mm_playNumRewardList[idx].GetRewardText();
				m_obsAnimation = playNumReward.parent.GetComponent<Animation>();
				m_obsAnimation.Play("guiRewardAnime1");
				// Step 700 waits for the window animation and then enables the OK button; the
				// click gives 702, which closes the window and moves to step 8.
				effectStep = 700;
			}
			else
			{
				// Without a play-count reward, the tap prompt appears and step 8 waits for a tap.
				transform.parent.FindChild("SpriteTap").gameObject.SetActive(true);
				effectStep = 8;
			}
		}
		else if(effectStep == 700 && !m_obsAnimation.isPlaying)
		{
			effectStep ++;
			m_buttonEnable = true;
		}
		else if(effectStep == 702)
		{
			effectStep = 8;
			transform.parent.FindChild("SpriteTap").gameObject.SetActive(true);
			m_obsAnimation.Play("guiRewardAnime2");
		}
		else if(effectStep == 2500 && !m_animation.isPlaying)
		{
			// After the intro, tutorial 3 is set up; step 101 polls it until UpdateTutorial
			// returns true, and step 1 then waits for the tap that opens the rewards.
			m_tutorialController.SetupTutorial(3);
			effectStep = 101;
		}
		else if(effectStep == 101)
		{
			bool isSkip = false;
			if(m_tutorialController.UpdateTutorial(ref isSkip) == true)
			{
				effectStep = 1;
			}
		}
		else
		if(effectStep == 8 &&
			(m_obsAnimation == null || !m_obsAnimation.isPlaying) &&
			TapFallThrough.IsMouseButtonDown)
		{
			// Step 8 needs no tracked animation to be playing plus a tap; it starts the outro and
			// the ResultGui animation, which step 9 watches.
			transform.parent.FindChild("SpriteTap").gameObject.SetActive(false);
			effectStep ++;
			if(SelRhythmMusicalController.isTapGame)
			{
				m_animation.Play("guiRewardAnimeTapGame3");
			}
			else
			{
				m_animation.Play("guiRewardAnime3");
			}
			m_obsAnimation = GameObject.Find("ResultGui").GetComponent<Animation>();
			m_obsAnimation.Play("guiGameResultAnime6");
			m_skipFlag = false;
		}
		else
		if(effectStep == 9)
		{
			// Once the outro ends, this plays the character animation on UI Root, sped up if the
			// player tapped, and marks the effect done. While the outro is still running, a tap
			// speeds up the ResultGui animation instead.
			if(!m_animation.isPlaying)
			{
				m_obsAnimation = GameObject.Find("UI Root").GetComponent<Animation>();
				m_obsAnimation.Play("guiGameResultCharaAnime2");
				if(m_skipFlag == true)
				{
					m_obsAnimation["guiGameResultCharaAnime2"].speed = 100.0f;
				}
				effectStep = 9999;
			}
			else if(m_skipFlag)
			{
				m_obsAnimation["guiGameResultAnime6"].speed = 100.0f;
			}
		}
	}

	/// <summary>
	/// Waits the given number of seconds, then advances effectStep by one.
	/// </summary>
	IEnumerator WaitTime(float time)
	{
		yield return new WaitForSeconds(time);
		effectStep ++;
	}
}

}
