/*
 * Drives the home screen through the SceneCtrlBase hooks. The boot hook queues a batch of master
 * tables and player data requests. The scene hooks start the home music, find UI parts under
 * sceneMain and request player basic and state data. When those finish, the leader character IDs
 * are captured and a coroutine requests home scene data and polls until RequestManager is idle.
 * Then the bingo button and campaign boost are refreshed and a home frame texture is loaded; its
 * load callback starts the scene main, binding CPK files first when isTestLogin is set. The public
 * methods below are UI handlers that open web views or fade to other levels.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ホーム画面
/// </summary>
public class HomeController : SceneCtrlBase
{
	#region パブリック変数

	public AdxSoundManager	adxSoundMngr;		/*!< サウンドマネージャー */

	/// <summary>
	/// Assigned outside this class and dereferenced in OnFinishedCoroutineSetWaitRequest, so it
	/// must be set before the home data requests finish.
	/// </summary>
	public CampaignBoostController m_campaignBoostController;

	#endregion パブリック変数

	#region プライベート変数

	/// <summary>
	/// Found in OnInitScene and null until then; the MenuCommonDisp accessor and every WebView and
	/// navigation handler below rely on it.
	/// </summary>
	private MenuCommonDisp m_menuCommonDisp;
	/// <summary>
	/// Filled in OnFinishedRequestScene from the leader lookup; the campaign character ID that the
	/// lookup also writes is not kept.
	/// </summary>
	private CharacterData.ID m_leaderCardCharaId;
	/// <summary>
	/// Read from playerState.LeaderCharacter after the player state request made in OnRequestScene
	/// has finished.
	/// </summary>
	private CharacterData.ID m_leaderCharaId;

	private BingoButtonCtrl	m_bingoBtn;			//ビンゴのボタン

	/// <summary>
	/// Target of the home frame texture; its load completion is what continues the startup chain to
	/// StartSceneMain.
	/// </summary>
	private UITexture m_frameTex;

	#endregion プライベート変数

	#region アクセサ

	public MenuCommonDisp MenuCommonDisp
	{
		get
		{
			return m_menuCommonDisp;
		}
	}

	public CharacterData.ID LeaderCardCharaId
	{
		get
		{
			return m_leaderCardCharaId;
		}
	}

	public CharacterData.ID LeaderCharaId
	{
		get
		{
			return m_leaderCharaId;
		}
	}

	#endregion アクセサ

	#region 派生クラスで修正を行う関数
	/// <summary>
	/// ブート画面の初期化処理
	/// </summary>
	protected override void OnInitBoot()
	{
	}

	/// <summary>
	/// ブート画面のリクエスト
	/// </summary>
	protected override void OnRequestBoot()
	{
		//---------------------
		//--- マスターリクエスト
		//---------------------
		MasterManager mm = MasterManager.GetInstance();

		// Each call only queues a master table; nothing in this method waits for any of them.
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.ASSET_MST);

		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.BACKSTAGE_PRESENT_MST);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.COLLECTION_TREE_MST);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.COLLECTION_TREE_ASSET_MST);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_MEMBER);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_LOVELY);

		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC);

		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_MANAGER);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_CONTENTS);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_GROUP);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_MANAGER);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_SPECIAL_EFFECT_CARD);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS);

		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MST);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_SYSTEM);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_PUBLICLY_MC_CARD);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP);

		//CPKファイルバージョン取得
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION);
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.HOME_FRAME_MST);

		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.TAPGAME_MST);

		//---------------------
		//--- ユーザーデータリクエスト
		//---------------------
		RequestManager rm = MonoSingleton<RequestManager>.GetInstance();

        // Player basic and detail pass false as their first flag while every other boot request
        // passes true; OnRequestScene repeats the basic request with true.
        rm.RequestPlayerBasic(false, true, true);
        rm.RequestPlayerDetail(false, true, true);
        rm.RequestCharacterDataList(true, true, true);
        rm.RequestTheatreAvatar(true, true, true);
        rm.RequestGiftItemList(true, true, true);
        rm.RequestCardList(true, true, true);
        rm.RequestGetDeckList(true, true, true);
        rm.RequestItemList(true, true, true);
        rm.RequestCollectionTreeUnlockList(true, true, true);
        rm.RequestStoryDataList(true, true, true);
        rm.RequestCardPictorial(true, true, true);
    }

	/// <summary>
	/// ブート画面のリクエスト完了時の更新
	/// </summary>
	protected override void OnFinishedRequestBoot()
	{
	}

	/// <summary>
	/// ホーム画面の初期化
	/// </summary>
	protected override void OnInitScene()
	{
		ValreTo.GetInstance ().PlayBGMStrong ("bgm_home01");
		SetController (this);

		this.DialogBuilder().AppendComponent<UIButtonCustom>();
		this.DialogBuilder().PartsAllActive(false);


		MenuCommonDisp.ClearTempolary();
		// The SafeFind paths must match the hierarchy under sceneMain; these three lookups feed
		// the WebView and navigation handlers, the bingo check and the frame texture.
		m_menuCommonDisp = sceneMain.SafeFind("MenuCommonDispPanel/MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();

		m_bingoBtn = sceneMain.SafeFind( "UIPanel/RightAnchor/BoxBtnBase/BtnBingo" ).GetSafeComponent<BingoButtonCtrl>();

		m_frameTex = sceneMain.SafeFind("FramePanel/FrameTex").GetSafeComponent<UITexture>();

		SetGuardFadeOut(Color.white);
	}

	/// <summary>
	/// ホーム画面のリクエスト処理
	/// </summary>
	protected override void OnRequestScene()
	{
		RequestManager rm = MonoSingleton<RequestManager>.GetInstance();

		// Player state supplies playerState, which OnFinishedRequestScene reads for the leader
		// character and OnFinishedCoroutineSetWaitRequest reads for the premium status.
		rm.RequestPlayerBasic(true, true, true);
		rm.RequestPlayerState(true, true, true, true);
	}

	/// <summary>
	/// ホーム画面のリクエスト完了時の更新
	/// </summary>
	protected override void OnFinishedRequestScene()
	{
		{
			string campaignCharacterId = string.Empty;
			// Both IDs are cast to CharacterData.ID; campaignCharacterId only receives the ref
			// argument and is not used afterwards.
			m_leaderCardCharaId = (CharacterData.ID)ValreTo.GetInstance().GetLeaderCharacterId( ref campaignCharacterId );
			m_leaderCharaId = (CharacterData.ID)UserStatus.GetInstance().playerState.LeaderCharacter;
			ValreTo.GetInstance().SetRandomReaderCharacterId();

			// Runs CoroutineSetWaitRequest and calls OnFinishedCoroutineSetWaitRequest when it
			// ends, so the frame choice waits for the home scene data.
			Coroutine( CoroutineSetWaitRequest, OnFinishedCoroutineSetWaitRequest );
		}
	}

	/// <summary>
	/// リクエスト待ち
	/// </summary>
	private IEnumerator CoroutineSetWaitRequest( object value_ )
	{
		// Home scene data provides homeSceneData.frameId, which is used for premium players'
		// frame.
		MonoSingleton<RequestManager>.GetInstance().RequestHomeSceneData(0, true, true, true);

		// Started by name, so renaming CoroutineWaitRequest breaks this lookup; each wait lasts
		// until RequestManager reports nothing in flight, and the wait is repeated once more
		// below.
		yield return StartCoroutine( "CoroutineWaitRequest" );


		yield return StartCoroutine( "CoroutineWaitRequest" );
	}

	/// <summary>
	/// リクエスト待ち
	/// </summary>
	private IEnumerator CoroutineWaitRequest()
	{
		RequestManager rm = MonoSingleton<RequestManager>.GetInstance();

		while( true )
		{
			// Polls once per frame; if nothing is requesting at the first check, the coroutine
			// ends without yielding.
			if( !rm.GetIsRequesting(false) )
			{
				break;
			}

			yield return null;
		}
	}

	/// <summary>
	/// 同期遷移処理の完了待ち設定コルーチンの完了時の更新
	/// </summary>
	private void OnFinishedCoroutineSetWaitRequest()
	{
		//要望: ビンゴに新しいパネルが開くとホーム画面右下のビンゴボタンにN表示が常時表示されていて、邪魔 対応
		m_bingoBtn.CheckShow ();

		m_campaignBoostController.Setting ();

		// Premium players (status above 0) get the frame stored in homeSceneData, and everyone
		// else gets frame 1. For example, a status of 0 loads frame 1 whatever frameId holds.
		if ( UserStatus.GetInstance().playerState.premiumData.premiumStatus > 0 ) {
			MasterData.HomeFrameMst frameMst = MasterStatus.GetInstance ().GetHomeFrame (UserStatus.GetInstance ().homeSceneData.frameId);
			// Loads unityasset into m_frameTex, then calls OnFinishedLoadFrame, which continues
			// startup.
			new TextureAssetCallBack(ref m_frameTex, frameMst.unityasset, OnFinishedLoadFrame);
		} else {
			MasterData.HomeFrameMst frameMst = MasterStatus.GetInstance ().GetHomeFrame (1);
			new TextureAssetCallBack (ref m_frameTex, frameMst.unityasset, OnFinishedLoadFrame);
		}
	}

	/// <summary>
	/// フレーム画像の読み込みが完了した時の更新
	/// </summary>
	private void OnFinishedLoadFrame( UITexture tex_ )
	{
		// A normal login starts the scene at once; only a test login binds CPK files first and
		// starts the scene from OnFinishedCoroutineBindCPK.
		if( !isTestLogin )
		{
			StartSceneMain();

			return;
		}

		Coroutine( CoroutineBindCPK, OnFinishedCoroutineBindCPK );
	}

	/// <summary>
	/// CPKのバインドの完了待ち設定コルーチンの完了時の更新
	/// </summary>
	private IEnumerator CoroutineBindCPK( object value_ )
	{
		MasterManager mm = MasterManager.GetInstance();
		//CPKファイルバージョン取得
		mm.RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION);

		AdxFileManager.GetInstance(true).UpdateStageTable();
		AdxFileManager.GetInstance(true).BindCpkListMaster( AdxFileManager.STAGE.COMMON );

		// Checked at each frame end until every listed CPK is bound; voice data is refreshed only
		// after that, and adxSoundMngr must be assigned.
		while( !AdxFileManager.GetInstance(true).IsBindCpkFileAll() ) 
		{
			yield return new WaitForEndOfFrame();
		}
			
		adxSoundMngr.UpdateVoiceData();

		Debug.Log ("CPK Bind Finished.");
	}

	/// <summary>
	/// CPKのバインドの完了待ち設定コルーチンの完了時の更新
	/// </summary>
	private void OnFinishedCoroutineBindCPK()
	{
		StartSceneMain();
	}

	/// <summary>
	/// ホーム画面の更新
	/// </summary>
	protected override bool OnUpdateScene()
	{
		DorviTra.GetInstance().Update();

		return false;
	}
	#endregion 派生クラスで修正を行う関数


	#region WebView関連処理

	/// <summary>
	/// 情報ボタン
	/// </summary>
	public void OpenNews( EventDelegate cb_ = null, int info_mst_id_ = 0)
	{
        // The close callback is assigned before the view opens so it is in place when the view
        // closes; a null cb_ overwrites any earlier callback.
        m_menuCommonDisp.WebView.closeCallback = cb_;
        m_menuCommonDisp.WebView.OpenMt(string.Empty);
    }

	/// <summary>
	/// お知らせ表示
	/// </summary>
	public void OpenEventNotification( EventDelegate cb_ = null, int info_mst_id_ = 0 )
	{
		string url_;

		// A positive ID opens the single detail page with a query, e.g. 5 gives
		// "news_info/detail_single/" with "info_mst_id=5"; zero or negative opens the news index.
		if( info_mst_id_ > 0 )
		{
			url_ = WebViewWindow.CreateAccessURL("news_info/detail_single/", "info_mst_id=" + info_mst_id_.ToString() );
		}
		else
		{
			url_ = WebViewWindow.CreateAccessURL("news_info/index/");
		}
				
		m_menuCommonDisp.WebView.closeCallback = cb_;
		m_menuCommonDisp.WebView.OpenURL( url_, false,false, "OpenWebGUIDelegate" );
	}

	/// <summary>
	/// ブラウザを開く
	/// </summary>
	public void OpenBrowser( string url_ )
	{
		Application.OpenURL( url_ );
	}

	/// <summary>
	/// 「お知らせ」ボタンのクリック時の更新
	/// </summary>
	public void OnClickInformation()
	{
		ValreTo.GetInstance().PlaySE ("sv_01009", AdxSoundManager.CueSheetType.COMMON_SE);

		OpenNews ();
	}

	public void OnClickPresent()
	{
		ValreTo.GetInstance().PlaySE ("yt_03", AdxSoundManager.CueSheetType.COMMON_SE);

		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.PRESENT_BOX);
	}

	public void OnClickBingo()
	{
		ValreTo.GetInstance().PlaySE ("yt_03", AdxSoundManager.CueSheetType.COMMON_SE);

		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.BINGO_CARD_MAIN);
	}

	public void OnClickDCT()
	{
		ValreTo.GetInstance().PlaySE ("yt_03", AdxSoundManager.CueSheetType.COMMON_SE);

		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.CAST_TREE_MENU);
	}

	//ミッションクエスト：イベントクエスト
	public void OnClickMissionQuest()
	{
		ValreTo.GetInstance().PlaySE ("yt_03", AdxSoundManager.CueSheetType.COMMON_SE);

		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.MISSION_QUEST);
	}

	#endregion WebView関連処理


	#region OnClickゾーン
	/// <summary>
	/// 劇場へ
	/// </summary>
	public void OnClickTheatre()
	{
		// Unlike the button handlers above, this one and the two below play no sound effect before
		// fading.
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.THEATRE);
	}

	/// <summary>
	/// ガチャ
	/// </summary>
	private void OnClickGacha()
	{
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.GACHA);
	}

	/// <summary>
	/// ショップ
	/// </summary>
	private void OnClickItemShop()
	{
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.ITEM_SHOP);
	}
	#endregion
}
