/*
 * Runs the event top scene and picks one event type from the static topMode. The boot steps copy
 * the inspector start mode into topMode and request player and master data. The scene steps find
 * the shared menu, footer, background and error dialog, then request data for the chosen mode.
 * OnFinishedRequestEventData turns on that mode's panel. For most modes it loads a background
 * whose callback fades in, starts the scene and may open a one-time drama completion reward
 * dialog. Each button handler first checks that the event is running or in follow time, and
 * otherwise opens an error dialog that returns to Title on close.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// イベント画面全体を管理するSceneCtrl
/// </summary>
public class EventAllTopController : SceneCtrlBase
{
	public enum EVENT_TOP_MODE
	{
		NONE = 0,	// なし
		SCORE,		// スコアイベント
		DRAMA,		// ドラマイベント
		SNS,		// SNSイベント
		POINT,		// ポイントイベント
		TREE,		// ツリーイベント
		COOP,		// コープイベント
		SCORE_TEST,
		DRAMA_TEST,
		SNS_TEST,
		MAX,		// 未初期化時の値
	}

	//! 最初に起動されるモード(初期値)
	public EVENT_TOP_MODE startTopMode = EVENT_TOP_MODE.SCORE;
	//! どのイベントモードで起動するかを決める staticに変更
	static public EVENT_TOP_MODE topMode = EVENT_TOP_MODE.SCORE;

	//! イベントトップのカード初ガチャUIのオブジェ保存用
	public EventAllTopCardNewbieMain cardNewbieMain;

	//! 共通で使用するオブジェクト
	private MenuCommonDisp	m_menuCommonDisp;
	private UITexture		m_bgTex;
	private TweenPositionDisp m_footer;
	private AssetData.Asset	m_endingReward;
	private EventAllTopCardNewbieMain m_cardNewbieMain;
	private CommonDialogCtrl  m_errorDlg;

	protected override void OnInitBoot()
	{
		// Overwrites the shared static mode from this instance's inspector value at every boot, so
		// RequestEventData and OnFinishedRequestEventData switch on this scene's start mode and
		// not on a value left by an earlier scene.
		topMode = startTopMode;
	}

	// NOTE : 起動中の通信 //
	protected override void OnRequestBoot()
	{
		// プレイヤー情報
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic( false, true, true );	// リクエスト：プレイヤ基本情報読込
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState( false, true, true, true );	// リクエスト：プレイヤステート取得

		// マスターデータ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.PERFORM_MST, false, null );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP, false, null );

		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_MST, false, null );

		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_SKILL_MST, false );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false, null  );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false, null  );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false, null  );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false, null  );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false, null  );

		// イベント用マスターデータ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_MANAGER, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE, false, null );
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_AGREE_MST, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_EVENT, false, null);
	}

	protected override void OnFinishedRequestBoot()
	{

	}

	// ここからはシーン固有の初期化処理
	protected override void OnInitScene()
	{
		// BGM変更
		ValreTo.GetInstance().PlayBGMStrong("bgm_home01");

		// フェード入る処理
		SetGuardFadeOut(Color.white);

		// Debug初期化
		Boot.DebugInit(false);

		// 勝手にセット
		this.SetController(this);

		// ダイアログ関連初期化
		this.DialogBuilder().AppendComponent<UIButtonCustom>();
		// Dialog parts stay hidden until SettingDialog calls PartsAllActive(true) for the
		// completion reward.
		this.DialogBuilder().PartsAllActive(false);

		// 通常メニュー
		m_menuCommonDisp = this.sceneMain.SafeFind("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		// The footer is only found here; it is shown in OnFinishedBgAssetLoad once the background
		// texture has arrived.
		m_footer    = m_menuCommonDisp.transform.SafeFind("Footer").GetSafeComponent<TweenPositionDisp>();
		
		m_bgTex		= this.sceneMain.SafeFind("BgTex").GetSafeComponent<UITexture>();

		// エラーダイアログの取得
		m_errorDlg  = this.sceneMain.SafeFind("EventErrorDialog").GetSafeComponent<CommonDialogCtrl>();
	}

	protected override void OnRequestScene()
	{
		// プレイヤー情報
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState( true, true, true, true );	// リクエスト：プレイヤステート取得
		// ピクトリアル
		MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(false, true, true);

		// ビンゴ情報
		MonoSingleton<RequestManager>.GetInstance().RequestgetActiveBingoCardList( false, false, true, true );

	}

	protected override void OnFinishedRequestScene()
	{
		// Passes the mode-specific request step and its completion handler to Request, so panels
		// are set up only after the event data calls have been issued through it.
		Request(RequestEventData, OnFinishedRequestEventData);
	}

	private void RequestEventData()
	{
		// TREE, SNS, NONE and the test modes issue no extra request here. DRAMA asks for story
		// contents only while the event is enabled, so during follow time it gets only the musical
		// list.
		switch( topMode )
		{
		case EVENT_TOP_MODE.SCORE:
			MonoSingleton<RequestManager>.GetInstance().RequestMusicalList( false, true, true );	// リクエスト：楽曲情報取得(NOTE:お金の為)
			break;
		case EVENT_TOP_MODE.DRAMA:
			MonoSingleton<RequestManager>.GetInstance().RequestMusicalList( false, true, true );	// リクエスト：楽曲情報取得(NOTE:アイテムの為)
			if (EventDataAccessor.Common.isEventEnable)
			{
				MonoSingleton<RequestManager>.GetInstance().RequestGetEventStoryContentsList(EventDataAccessor.Common.eventMstID,true, true, true);
			}
			break;
		case EVENT_TOP_MODE.TREE:
			break;
		case EVENT_TOP_MODE.POINT:
			MonoSingleton<RequestManager>.GetInstance().RequestMusicalList( false, true, true );	// リクエスト：楽曲情報取得(NOTE:お金の為)
			break;
		case EVENT_TOP_MODE.COOP:
			MonoSingleton<RequestManager>.GetInstance().RequestMusicalList( false, true, true );	// リクエスト：楽曲情報取得(NOTE:お金の為)
			break;
		}
	}

	private void OnFinishedRequestEventData()
	{
		// The test-login path skips the event-open check and the drama completion reward, and
		// returns early. Only SCORE, DRAMA, TREE, POINT and COOP set up a panel here.
		if(isTestLogin)
		{
			switch( topMode )
			{
			case EVENT_TOP_MODE.SCORE:
				// The texture name is built from the event id; for example, eventMstID 12 gives
				// "event_top_bg_12". The fade-in and StartSceneMain wait for
				// OnFinishedBgAssetLoad.
				new TextureAssetCallBack(ref m_bgTex, "event_top_bg_" + EventDataAccessor.Common.eventMstID.ToString(), OnFinishedBgAssetLoad);
				this.sceneMain.SafeFind( "TypeScoreBase" ).gameObject.SetActive( true );
				// イベント挑戦限定ビンゴボタンの状態をチェック
				this.sceneMain.SafeFind( "TypeScoreBase/TargetEvPtBase/TargetEvPtBaseSpr/BtnBingo" ).GetSafeComponent<BingoButtonCtrl>().CheckShow();
				break;
			case EVENT_TOP_MODE.DRAMA:
				new TextureAssetCallBack(ref m_bgTex, "event_top_bg_" + EventDataAccessor.Common.eventMstID.ToString(), OnFinishedBgAssetLoad);
				this.sceneMain.SafeFind( "TypeDramaBase" ).gameObject.SetActive( true );
				// イベント挑戦限定ビンゴボタンの状態をチェック
				this.sceneMain.SafeFind( "TypeDramaBase/TopPanel/TargetEvPtBase/TargetEvPtBaseSpr/BtnBingo" ).GetSafeComponent<BingoButtonCtrl>().CheckShow();
				break;
			case EVENT_TOP_MODE.TREE:
				// TREE loads no background, so it lifts the guard and starts the scene at once.
				this.sceneMain.SafeFind( "TypeTreeBase" ).gameObject.SetActive( true );
				BeginGuardFadeIn(0.1f, Color.white, null);
				StartSceneMain();
				break;
			case EVENT_TOP_MODE.POINT:
				new TextureAssetCallBack(ref m_bgTex, "event_top_bg_" + EventDataAccessor.Common.eventMstID.ToString(), OnFinishedBgAssetLoad);
				this.sceneMain.SafeFind( "TypePointBase" ).gameObject.SetActive( true );
				// イベント挑戦限定ビンゴボタンの状態をチェック
				this.sceneMain.SafeFind( "TypePointBase/TopPanel/TargetEvPtBase/TargetEvPtBaseSpr/BtnBingo" ).GetSafeComponent<BingoButtonCtrl>().CheckShow();
				break;
			case EVENT_TOP_MODE.COOP:
				new TextureAssetCallBack(ref m_bgTex, "event_top_bg_" + EventDataAccessor.Common.eventMstID.ToString(), OnFinishedBgAssetLoad);
				this.sceneMain.SafeFind( "TypeCoopBase" ).gameObject.SetActive( true );
				// イベント挑戦限定ビンゴボタンの状態をチェック
				this.sceneMain.SafeFind( "TypeCoopBase/TopPanel/TargetEvPtBase/TargetEvPtBaseSpr/BtnBingo" ).GetSafeComponent<BingoButtonCtrl>().CheckShow();
				//イベントコピーをセットして補完する
				UITexture copyTex = this.sceneMain.SafeFind("TypeCoopBase/TopPanel/EventCopyTex").GetSafeComponent<UITexture>() ;
				// The copy texture has no callback, so the scene start does not wait for it.
				new TextureAssetCallBack(ref copyTex, "event_top_copy_" + EventDataAccessor.Common.eventMstID.ToString(), null);
				break;

			}
			return;
		}

		// イベント開催中ならば
		if( EventDataAccessor.Common.isEventEnable || (!EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.isFollowTime)  )
		{
			// ドラマイベントの完結報酬処理
			if( topMode == EVENT_TOP_MODE.DRAMA )
			{
				// 完結報酬（？）
				if( EventDataAccessor.Common.isEventEnable && Singleton<UserStatus>.GetInstance().eventStoryContents.completeReward != null )
				{
					List<DramaData.EventStory.Contents> clearList = Singleton<UserStatus>.GetInstance().eventStoryContents.contents;
					m_endingReward = Singleton<UserStatus>.GetInstance().eventStoryContents.completeReward[0];
					Singleton<UserStatus>.GetInstance().eventStoryContents.completeReward = null;
				}
			}

			// SNS sets nothing up. The three test modes turn on a panel (SNS_TEST none) without
			// loading a background, then fade in and start straight away.
			switch( topMode )
			{
			case EVENT_TOP_MODE.SCORE:
				new TextureAssetCallBack(ref m_bgTex, "event_top_bg_" + EventDataAccessor.Common.eventMstID.ToString(), OnFinishedBgAssetLoad);
				this.sceneMain.SafeFind( "TypeScoreBase" ).GetSafeComponent<TypeScoreBase>().gameObject.SetActive( true );
				// イベント挑戦限定ビンゴボタンの状態をチェック
				this.sceneMain.SafeFind( "TypeScoreBase/TargetEvPtBase/TargetEvPtBaseSpr/BtnBingo" ).GetSafeComponent<BingoButtonCtrl>().CheckShow();
				break;
			case EVENT_TOP_MODE.DRAMA:
				new TextureAssetCallBack(ref m_bgTex, "event_top_bg_" + EventDataAccessor.Common.eventMstID.ToString(), OnFinishedBgAssetLoad);
				this.sceneMain.SafeFind( "TypeDramaBase" ).GetSafeComponent<TypeDramaBase>().gameObject.SetActive( true );
				// イベント挑戦限定ビンゴボタンの状態をチェック
				this.sceneMain.SafeFind( "TypeDramaBase/TopPanel/TargetEvPtBase/TargetEvPtBaseSpr/BtnBingo" ).GetSafeComponent<BingoButtonCtrl>().CheckShow();
				break;
			case EVENT_TOP_MODE.TREE:
				this.sceneMain.SafeFind( "TypeTreeBase" ).gameObject.SetActive( true );
				BeginGuardFadeIn(0.1f, Color.white, null);
				StartSceneMain();
				break;
			case EVENT_TOP_MODE.POINT:
				new TextureAssetCallBack(ref m_bgTex, "event_top_bg_" + EventDataAccessor.Common.eventMstID.ToString(), OnFinishedBgAssetLoad);
				this.sceneMain.SafeFind( "TypePointBase" ).GetSafeComponent<TypePointBase>().gameObject.SetActive( true );
				// イベント挑戦限定ビンゴボタンの状態をチェック
				this.sceneMain.SafeFind( "TypePointBase/TopPanel/TargetEvPtBase/TargetEvPtBaseSpr/BtnBingo" ).GetSafeComponent<BingoButtonCtrl>().CheckShow();
				break;
			case EVENT_TOP_MODE.COOP:
				new TextureAssetCallBack(ref m_bgTex, "event_top_bg_" + EventDataAccessor.Common.eventMstID.ToString(), OnFinishedBgAssetLoad);
				this.sceneMain.SafeFind( "TypeCoopBase" ).GetSafeComponent<TypeCoopBase>().gameObject.SetActive( true );
				// イベント挑戦限定ビンゴボタンの状態をチェック
				this.sceneMain.SafeFind( "TypeCoopBase/TopPanel/TargetEvPtBase/TargetEvPtBaseSpr/BtnBingo" ).GetSafeComponent<BingoButtonCtrl>().CheckShow();
				//イベントコピーをセットして補完する
				UITexture copyTex = this.sceneMain.SafeFind("TypeCoopBase/TopPanel/EventCopyTex").GetSafeComponent<UITexture>() ;
				new TextureAssetCallBack(ref copyTex, "event_top_copy_" + EventDataAccessor.Common.eventMstID.ToString(), null);
				break;
			case EVENT_TOP_MODE.SNS:
				break;

			case EVENT_TOP_MODE.SCORE_TEST:
				this.sceneMain.SafeFind( "TypeScoreBase" ).gameObject.SetActive( true );
				// フェード開始
				BeginGuardFadeIn(0.1f, Color.white, null);
				// スタートザメイン
				StartSceneMain();
				break;

			case EVENT_TOP_MODE.DRAMA_TEST:
				this.sceneMain.SafeFind( "TypeDramaBase" ).gameObject.SetActive( true );
				// フェード開始
				BeginGuardFadeIn(0.1f, Color.white, null);
				// スタートザメイン
				StartSceneMain();
				break;

			case EVENT_TOP_MODE.SNS_TEST:
				// フェード開始
				BeginGuardFadeIn(0.1f, Color.white, null);
				// スタートザメイン
				StartSceneMain();
				break;
			}
		}
		else
		{
			// The error dialog opens only after the fade-in finishes, so it appears over a visible
			// screen.
			BeginGuardFadeIn(0.1f, Color.white, OnFinishedFadeToErrorDialog);
		}
	}

	/// <summary>
	/// Closing this dialog loads the Title scene through OnClosedEventDataErrorDialog.
	/// </summary>
	private void OnFinishedFadeToErrorDialog()
	{
		m_errorDlg.Open( OnClosedEventDataErrorDialog );
	}

	/// <summary>
	/// The scene starts before the reward check, so the completion dialog opens on top of the
	/// running scene. m_endingReward is set only on the DRAMA path above.
	/// </summary>
	private void OnFinishedBgAssetLoad(UITexture tex_)
	{
		m_footer.Disp(true);

		BeginGuardFadeIn(0.1f, Color.white, null);
		StartSceneMain();

		if( m_endingReward != null )
		{
			SettingDialog();
		}
	}

	private void SettingDialog()
	{
		// The decide button does not close the dialog itself. It starts the data refresh, and
		// OnFinishedRequestDataRenew closes the dialog.
		EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>("BtnBase").onClick, OnClickEndingRewardDecide );

		// アイテム名前の取得
		string assetName = "アイテム名";
		// The placeholder name is always replaced. Non-card rewards are named from the local
		// master, and cards become "キャスト（rarity）".
		if( m_endingReward.AssetType != AssetData.TYPE.CARD )
		{
			assetName = ValreTo.GetInstance().GetNameFromLocalMaster( m_endingReward.AssetType, m_endingReward.assetId );
		}
		else
		{
			assetName = "キャスト（" + ValreTo.GetInstance().GetCardRarityString(m_endingReward) + "）";
		}

		// ダイアログを開く
		this.DialogBuilder().PartsAllActive(true)
			.ChangeTexture("DispItemIconTex", m_endingReward.fileIconS )
			.ChangeLabel("DispItemNameLabel", assetName )
			.SetCloseCallback( OnCloseEndingRewardDecide)
			.Open(0.2f);

		ValreTo.GetInstance().PlaySE( "yt_36", AdxSoundManager.CueSheetType.COMMON_SE, false );
	}

	private void OnClickEndingRewardDecide()
	{
		// Requests run through Request, and OnFinishedRequestDataRenew runs when they complete.
		Request(RequestDataRenew, OnFinishedRequestDataRenew);
	}

	/// <summary>
	/// Reloads cards, items and player state after the reward has been granted.
	/// </summary>
	private void RequestDataRenew()
	{
		//リクエスト：所持カード一覧取得
		MonoSingleton<RequestManager>.GetInstance().RequestCardList( true, true, true );
		//リクエスト：所持アイテム一覧取得
		MonoSingleton<RequestManager>.GetInstance().RequestItemList( true, true, true );
		//リクエスト：使用済みギフトアイテム一覧取得
		MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(true, true, true);
		//リクエスト：引出アイテム一覧取得
		MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList( true, true, true );
		//リクエスト：プレイヤステート取得
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState( true, true, true, true);
	}

	/// <summary>
	/// Closing here fires the close callback set in SettingDialog, OnCloseEndingRewardDecide.
	/// </summary>
	private void OnFinishedRequestDataRenew()
	{
		this.DialogBuilder().Close();
	}

	private void OnCloseEndingRewardDecide()
	{
		// Only card rewards do anything. The card is looked up in the pictorial table by assetId.
		// If it has a newbie story id above zero, the public cardNewbieMain is prepared and a 0.5s
		// fade-out starts. AddCardPictorial runs in both cases, right after the fade begins.
		if( m_endingReward.AssetType == AssetData.TYPE.CARD )
		{
			CardData cardData = (CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[ m_endingReward.assetId ];
			if( cardData.storyNewbieMstId > 0 )
			{
				cardNewbieMain.SetNewbieCard( cardData );
				BeginGuardFadeOut(0.5f, Color.white, OnFinishedFadeToOpenNewbie);
			}
			Singleton<UserStatus>.GetInstance().AddCardPictorial( cardData );
		}
	}

	private void OnFinishedFadeToOpenNewbie()
	{
		// Hides the whole event scene and shows the newbie card UI in its place.
		sceneMain.gameObject.SetActive(false);
		cardNewbieMain.gameObject.SetActive(true);
	}

	public void OnClickRanking()
	{
		Debug.Log ("EventEnable = " + EventDataAccessor.Common.isEventEnable);
		Debug.Log ("FollowTime = " + EventDataAccessor.Common.isFollowTime);
		if( EventDataAccessor.Common.isEventEnable || (!EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.isFollowTime) )
		{
			// SCORE goes to the vote ranking when vote ranking is enabled. TREE, COOP, SNS and the
			// test modes do nothing.
			switch( topMode )
			{
			case EVENT_TOP_MODE.SCORE:
				if (EventDataAccessor.Common.isEnableVoteRanking)
				{
					m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_RANK_SCORE_VOTE);
				}
				else
				{
					m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_RANK_SCORE);
				}
				break;
			case EVENT_TOP_MODE.DRAMA:
				m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_RANK_DRAMA );
				break;
			case EVENT_TOP_MODE.SNS:
				break;
			case EVENT_TOP_MODE.POINT:
				m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_RANK_POINT );
				break;
			}
		}
		else
		{
			m_errorDlg.Open( OnClosedEventDataErrorDialog );
		}

	}

	private void OnClosedEventDataErrorDialog()
	{
		Application.LoadLevel("Title");
	}

	public void OnClickManual()
	{
		if( EventDataAccessor.Common.isEventEnable || (!EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.isFollowTime) )
		{
			bool isMtInfo = true;
			// The MT info URL is tried first. If it is null or empty, a how-to URL is built with
			// the query "event_mst_id=12" for event 12, and isMtInfo is set false so OpenURL gets
			// the fallback kind.
			string url = WebViewWindow.CreateMtInfoURL(EventDataAccessor.Common.info_mt_html);
			if( string.IsNullOrEmpty( url ) )
			{
				url = WebViewWindow.CreateAccessURL( "event_web/howto/", "event_mst_id="+EventDataAccessor.Common.eventMstID.ToString() );
				isMtInfo = false;
			}
			m_menuCommonDisp.WebView.OpenURL( url, isMtInfo, false, "OpenWebGUIDelegate" );
		}
		else
		{
			m_errorDlg.Open(OnClosedEventDataErrorDialog);
		}
	}

	public void OnClickReward()
	{
		if( EventDataAccessor.Common.isEventEnable || (!EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.isFollowTime) )
{
			m_menuCommonDisp.SetChangeEventReward( true );
		}	
		else
		{
			m_errorDlg.Open(OnClosedEventDataErrorDialog);
		}
	}

	public void OnClickStartPerform()
	{
		if( EventDataAccessor.Common.isEventEnable || (!EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.isFollowTime) )
		{
			// The current target musical is stored before switching to music select, so that
			// screen opens with the event song.
			Singleton< Rhythm.RhythmRamData >.GetInstance().playMusicalId = EventDataAccessor.Common.TargetMusicalCurrentId;
			m_menuCommonDisp.SetChangeMusicSel( true );
		}
		else
		{
			m_errorDlg.Open(OnClosedEventDataErrorDialog);
		}
	}

	/// <summary>
	/// DCTに向かう
	/// </summary>
	public void OnClickStartDCTCollection()
	{
	}

	/// <summary>
	/// ビンゴボタン押下時
	/// </summary>
	public void OnClickBingo()
	{
		if( EventDataAccessor.Common.isEventEnable || (!EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.isFollowTime) )
		{
			// The sound plays before the fade to the bingo card scene.
			ValreTo.GetInstance().PlaySE("yt_03", AdxSoundManager.CueSheetType.COMMON_SE, false);
			m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.BINGO_CARD_MAIN );
		}
		else
		{
			m_errorDlg.Open(OnClosedEventDataErrorDialog);
		}
	}
}
