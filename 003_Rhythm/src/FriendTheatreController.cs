/*
 * Runs the scene for visiting a friend's theatre as a mode-driven state machine. At boot it
 * fetches player, card and master data and builds the friend data from testFriendId and isFriend.
 * At scene init it caches the menu, curtain, tutorial, touch and dialog parts and registers itself
 * as TheaterComponent's menu controller. After the scene requests finish, a coroutine sends the
 * friend-visit requests one at a time, waiting for each, and then sets SETTING_THEATRE.
 * OnUpdateScene then lays out the theatre and fades in. When the fade ends, the menu is set up,
 * the theatre assets load and the curtain plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendTheatreController : SceneCtrlBase {
	/// <summary>
	/// Steps of the scene, handled in OnUpdateScene. WAIT_REQUEST, SETTING_THEATRE_WAIT and MAIN do
	/// nothing there; the other two act once and move on.
	/// </summary>
	private enum SCENE_MODE{
		WAIT_REQUEST,
		SETTING_THEATRE,
		SETTING_THEATRE_WAIT,
		START_SCENE,
		
		MAIN,
	}
	
	private MenuCommonDisp					m_menuCommonDisp;
	private FriendTheatreBaseMain			m_friendTheatreBaseMain;
	private TheatreController.FriendTheaterData			m_friendTheaterData;
	private TheaterMenuFriendMain			m_friendTheaterMenu;
	private MiniTutorialCtrl				m_miniTutorialCtrl;
	private TheatreCurtainCtrl				m_curtainCtrl;
	private CheckTouch						m_checkTouch;
	private DialogCtrl						m_cmnDialog;

	/// <summary>
	/// Starts at WAIT_REQUEST, the enum's default, so OnUpdateScene does nothing until
	/// CoroutineSetWaitRequest moves it to SETTING_THEATRE.
	/// </summary>
	private SCENE_MODE						m_sceneMode;

	/// <summary>
	/// isFriend and testFriendId are read only in OnFinishedRequestBoot, where the id is cast to
	/// ulong as the friend's id.
	/// </summary>
	public bool isFriend;
	public int testFriendId = 3753;

	public MenuCommonDisp MenuCommonDispCtrl { get { return m_menuCommonDisp; } }

	protected override void OnInitBoot() { }
	
	protected override void OnRequestBoot() {
		RequestManager.GetInstance().RequestPlayerState(true, true, true, true);
		RequestManager.GetInstance().RequestCharacterDataList(true, true, true);
		RequestManager.GetInstance().RequestTheatreAvatar(true, true, true);
		RequestManager.GetInstance().RequestGiftItemList(true, true, true);
		RequestManager.GetInstance().RequestCardList(true, true, true);
		RequestManager.GetInstance().RequestGetDeckList(true, true, true);
		MasterManager.GetInstance().RequestOrderMstVersionMaster(true, false);
		// マスターマネージャーからリクエスト
		MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false, null);
		MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.COMMON_NG_WORD, false, null);
	}

	protected override void OnFinishedRequestBoot() {
		// The friend's id, leader card, thanks comment, friend flag, name and level are handed to
		// TheatreController. OnInitScene later reads them back into m_friendTheaterData.
		TheatreController.FriendTheaterData f_data = new TheatreController.FriendTheaterData();
		f_data.friendData			= new PlayerData.Friend();
		f_data.friendData.id		= (ulong)testFriendId;
		f_data.friendData.leaderCardData = CardData.getTestData(0);
		f_data.friendData.thxComment = "来てくれてありがとうテスト";
		f_data.friendData.friend	= isFriend;
		f_data.friendData.name		= "テストやろうぜ";
		f_data.friendData.level		= 5;
		TheatreController.SetStartFriendTheaterMode(f_data);
	}
	
	protected override void OnInitScene() {
		SetGuardFadeOut(Color.white);
        Boot.DebugInit(false);	// debugSettingConfig初期化
		DialogBuilder().AppendComponent<UIButtonCustom>();
		DialogBuilder().PartsAllActive(false);

		m_menuCommonDisp		= sceneMain.SafeFind("MenuCommonDispPanel/MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		m_friendTheatreBaseMain = sceneMain.GetSafeComponent<FriendTheatreBaseMain>();
		m_friendTheaterMenu		= sceneMain.SafeFind("MenuPanel/TheaterMenuFriendMain").GetSafeComponent<TheaterMenuFriendMain>();
		m_friendTheaterData		= TheatreController.GetFriendTheaterData();
		m_miniTutorialCtrl		= sceneMain.SafeFind("MenuPanel/MiniTutorial").GetSafeComponent <MiniTutorialCtrl>();
		m_curtainCtrl			= sceneMain.SafeFind("MenuPanel/TheaterMain/TheatreDropCurtain").GetSafeComponent<TheatreCurtainCtrl>();
		m_checkTouch			= transform.GetSafeComponent<CheckTouch>();
		m_cmnDialog				= sceneMain.SafeFind("MenuPanel/CmnDialogPanel/CmnDialog").GetSafeComponent<DialogCtrl>();
		
		// TheaterとTutorialが途中のままだと取得できないように
		Singleton<TheaterComponent>.GetInstance().theatreCtrl = null;
		Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl = null;
		
		Singleton<TheaterComponent>.GetInstance().menuCommonDisp = m_menuCommonDisp;
		// The friend theatre's menu (TheaterMenuFriendMain) is run by this controller.
		Singleton<TheaterComponent>.GetInstance().menuCtrl = this;
	}

	//---------------------------------------------
	// The menu controller's part, as the friend theatre's menu calls it (the theatre's own is TheatreController).
	//---------------------------------------------
	public TheatreController.THEATER_MODE TheaterMode { get { return TheatreController.THEATER_MODE.FRIEND_TEATER; } }

	/// <summary>
	/// Static so the friend data can be read without an instance; it only forwards to
	/// TheatreController.
	/// </summary>
	public static TheatreController.FriendTheaterData GetFriendTheaterData() { return TheatreController.GetFriendTheaterData(); }

	public CheckTouch GetCheckTouchCtrl() { return m_checkTouch; }

	public DialogCtrl GetDialogCtrl() { return m_cmnDialog; }

	public void ReturnHome() { m_menuCommonDisp.SetChangeHome(false); }

	public void OpenFriendProfile() { m_menuCommonDisp.OpenProfileFriend(m_friendTheaterData.friendData); }

	/// The next friend: the friend list, without the one visited.
	public void OnClickFriendGo() { m_friendTheatreBaseMain.OpenFriendList(); }

	/// Sends the friend request; the callback is called once its answer is in, which the menu shows.
	public void FriendOrder(ulong targetUid_, string targetName_, TheatreController.THEATER_MODE returnMode_, EventDelegate.Callback cb_) {
		// The target uid is sent as a one-item list with the SEARCH request state.
		Request(() => RequestManager.GetInstance().RequestOrderFriendReq(new List<ulong> { targetUid_ }, PlayerData.FRIEND_REQ_STAT.SEARCH, false, true), cb_);
	}

	protected override void OnRequestScene() {}
	
	/// <summary>
	/// Each request is followed by a wait for RequestManager to go idle, so the requests run
	/// strictly in order. The visit, avatar, deck and spectator requests all use the visited
	/// friend's id cast to int. The mode becomes SETTING_THEATRE only after the last wait ends.
	/// </summary>
	private IEnumerator CoroutineSetWaitRequest(){
		RequestManager.GetInstance().RequestPlayerBasic(true, true, true);
		yield return StartCoroutine("CoroutineWaitRequest");
		RequestManager.GetInstance().RequestPlayerDetail(true , true , true );
		yield return StartCoroutine("CoroutineWaitRequest");
		// 追加の通信
		// サイン取得
		RequestManager.GetInstance().RequestPlayerBadgeState(false , true, false );
		yield return StartCoroutine("CoroutineWaitRequest");
		Debug.Log ("Friend Theater : UserId = " + m_friendTheaterData.friendData.id);
		RequestManager.GetInstance().RequestOrderVisitFriendTheatre((int)m_friendTheaterData.friendData.id, false, true, true);
		yield return StartCoroutine("CoroutineWaitRequest");
		
		RequestManager.GetInstance().RequestTheatreFriendAvatar((int)m_friendTheaterData.friendData.id, true, true, true);
		yield return StartCoroutine("CoroutineWaitRequest");
		
		RequestManager.GetInstance().RequestTheatreFriendAvatarDeckData((int)m_friendTheaterData.friendData.id, 0, false, true, true);
		yield return StartCoroutine("CoroutineWaitRequest");
		
		RequestManager.GetInstance().RequestUpdateFriendTheatreSpectator((int)m_friendTheaterData.friendData.id, false, true, true);
		yield return StartCoroutine("CoroutineWaitRequest");

		RequestManager.GetInstance().RequestPlayerFriends(
			_isForce: false,
			_isUseCw: true,
			_isLogin: true
			);
		yield return StartCoroutine("CoroutineWaitRequest");

		RequestManager.GetInstance().RequestPlayerAcceptFriends(
			_isForce: false,
			_isUseCw: true,
			_isLogin: true
			);
		yield return StartCoroutine("CoroutineWaitRequest");

		RequestManager.GetInstance().RequestGetCheerStampAssetList(
			_isForce: false,
			_isUseCw: true,
			_isLogin: true
			);
		yield return StartCoroutine("CoroutineWaitRequest");

		m_sceneMode = SCENE_MODE.SETTING_THEATRE;
	}
	
	/// <summary>
	/// リクエスト完了待ち
	/// </summary>
	private IEnumerator CoroutineWaitRequest(){
		// Polls once per frame. If no request is in flight, the first check ends the wait without
		// yielding.
		while(true){
			if(!RequestManager.GetInstance().GetIsRequesting(false)){
				break;
			}
			yield return null;
		}
	}
	
	protected override void OnFinishedRequestScene() {
		// The music starts here, but the scene moves on from the coroutine, not from this method.
		ValreTo.GetInstance().PlayBGMStrong("bgm_home01");
		// リクエスト完了待ちコルーチン始め
		StartCoroutine("CoroutineSetWaitRequest");
	}
		
	/// <summary>
	/// Layout callback passed in SETTING_THEATRE. Because it runs before SettingLoadFriendTheatre
	/// returns, the mode leaves SETTING_THEATRE in the same frame, so the layout is built only
	/// once.
	/// </summary>
	public void OnFinishedTheaterLoad(){
		m_sceneMode = SCENE_MODE.START_SCENE;
	}
		
	/// <summary>
	/// Runs when the 0.5 second fade-in started in START_SCENE ends. The asset load comes after the
	/// layout, which filled the texture fields it loads into.
	/// </summary>
	private void OnFinishedStartFade(){
		m_friendTheaterMenu.Setting(m_friendTheaterData.friendData.friend);
		if(MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.THEATER_FRIEND_GO)){
			m_miniTutorialCtrl.gameObject.SetActive(true);
		}
		if (Singleton<UserStatus>.GetInstance().visitFriend.isMissionClear) {
			Singleton<UserStatus>.GetInstance().SetMenuSdInfo(MenuSdInfoCtrl.MenuSdInfo.CreateBingoInfo(CharacterData.ID.GENESIS_MAX, null));
		}

		// 読み込みスタート
		m_friendTheatreBaseMain.LoadTheatreAssetAll(new EventDelegate.Callback(OnFinishedLoadTheatreAssetAll));
	}
	
	private void OnFinishedLoadTheatreAssetAll(){
		// The curtain is set up and played only after every reserved theatre asset has loaded.
		m_curtainCtrl.Setting(new EventDelegate.Callback(OnFinishedOpenCurtain));
		m_curtainCtrl.Play();
    }
	
	/// <summary>
	/// カーテンのアニメーション終了
	/// </summary>
	private void OnFinishedOpenCurtain(){
	}
	
	protected override bool OnUpdateScene() {
		// DorviTra is updated every frame, whatever the mode.
		DorviTra.GetInstance().Update();
		switch (m_sceneMode) {
			case SCENE_MODE.WAIT_REQUEST:
			break;
			case SCENE_MODE.SETTING_THEATRE:
				m_friendTheatreBaseMain.SettingLoadFriendTheatre(
					Singleton<UserStatus>.GetInstance().theatreDeck,
					new EventDelegate.Callback(OnFinishedTheaterLoad)
				);
			break;
			case SCENE_MODE.SETTING_THEATRE_WAIT:
			break;
			case SCENE_MODE.START_SCENE:
				// START_SCENE is left for MAIN in the same frame, so StartSceneMain and the fade
				// start only once. Everything after this happens in the fade, load and curtain
				// callbacks.
				StartSceneMain();
				BeginGuardFadeIn(0.5f, Color.white, new EventDelegate.Callback(OnFinishedStartFade));
				m_sceneMode = SCENE_MODE.MAIN;
			break;
			case SCENE_MODE.MAIN:
			break;
		}
		return false;
	}
}
