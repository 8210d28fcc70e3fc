/*
 * Drives the theatre home screen as a Unity scene controller: the boot and scene phases queue
 * master-data and player requests, OnInitScene wires up child objects by name, and once the
 * theatre scene data has arrived the layout is loaded, textures are reserved and a curtain opens
 * before the first-run work and the main view begin. Every later screen change goes through one
 * queue of THEATER_MODE orders, which SetTheaterMode appends to and UpdateTheaterMode drains once
 * per frame from OnUpdateScene. Each order passes three phases. TERM runs exit work for the
 * current mode and may start server requests. CONNECT waits behind a guard mask until no request
 * is in flight, then runs a stored callback. INIT runs entry work and commits the new mode. Static
 * fields carry the start mode and friend-theatre data across scene loads, and the TheaterComponent
 * singleton exposes this controller and several of its children to other components.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ionic.Zlib;
using UnityEngine;

// ---------------------------------------------------------------
// 劇場画面シーンコントローラクラス.
// ---------------------------------------------------------------
public class TheatreController : SceneCtrlBase {
	// ---------------------------------------------------------------
	// public member variable.
	// ---------------------------------------------------------------
	public enum MODE {
		NO,
		HOME,
		GACHA,
		MAX
	}

	private enum STEP {
		NO,
		CONNECT,
		HOME_MAIN,
		EXIT,
		MAX
	}

	/// <summary>
	/// Screen states of the theatre, queued as orders through SetTheaterMode. Several are transient
	/// steps (the TO_ and RETURN_ values) whose entry work immediately queues the state that
	/// follows. NONE serves as the "no mode" marker for change results and for the layout wait.
	/// </summary>
	public enum THEATER_MODE {
		SCENE_IN,				//!< シーン入場時
		CHECK_FIRST,			//!< 初回起動チェック
		WORK_FIRST,				//!< 初回起動時作業
		END_FIRST,				//!< 初回起動時作業完了
		START_MAIN,				//!< シーンスタート時のメイン状態への遷移
		LAYOUT_DISPOFF,			//!< 配置完了時.
		MT_UNLOCK_INTERIOR,		//!< インテリアアンロック時表示
		FOOTER_TUTORIAL,		//!< フッターチュートリアル
		MAIN,					//!< 劇場画面上.
		THEATER_LOOK,			//!< 劇場画面上(眺め)
		GET_FRUIT,				//!< 劇場画面上.(フルーツ獲得時)
		GET_EFFECT,				//!< 劇場画面上.(フルーツ獲得演出)
		LAYOUT,					//!< 配置変更中.
		LAYOUT_LOOK,			//!< 配置変更中(眺め)
		LAYOUT_INTERIOR,			//!< インテリア配置変更中
		LAYOUT_CHECK,			//!< 配置変更確認.
		TO_BACKSTAGE,			//!< バックステージ遷移
		BACKSTAGE,				//!< バックステージ
		CHECK_USER,				//!< 相手の部屋確認
		RETURN_BACKSTAGE,		//!< バックステージ遷移
		TO_INFORMATION,			//!< インフォ遷移
		INFORMATION,			//!< インフォ中
		RETURN_INFORMATION,		//!< インフォ戻り中
		TO_PRESENT,				//!< プレゼント遷移
		PRESENT,				//!< プレゼント中
		RETURN_PRESENT,			//!< プレゼント戻り中
		FRIEND_TEATER,			//!< フレンド劇場スタート
		TO_MARKLIST,			//!< お気に入りリストへ遷移
		MARKLIST,				//!< お気に入りリスト中
		RETURN_MARKLIST,		//!< お気に入りリスト戻り中
		TO_FRIENDGO,			//!< フレンドGOへ遷移
		FRIENDGO,				//!< フレンドGO中
		RETURN_FRIENDGO,		//!< フレンドGO戻り中
		TO_FRIEND_ORDER,		//!< フレンド申請遷移
		FRIEND_ORDER,			//!< フレンド申請中
		RETURN_FRIEND_ORDER,	//!< フレンド申請戻り中
		OPEN_ETC_MENU,			//!< メニューを開く
		NONE
	}
	/// <summary>
	/// Phase of the order at the head of the queue. TERM runs the exit work of the current mode,
	/// CONNECT waits for the requests that work started, and INIT runs entry work and commits the
	/// mode before going back to TERM.
	/// </summary>
	private enum THEATER_MODE_WORK_STEP {
		TERM,
		CONNECT,
		INIT
	}

	/// <summary>
	/// Entry points a caller can pick before loading the scene. Each value equals a THEATER_MODE,
	/// so OnInitScene can cast it directly; for example, BACKSTAGE becomes THEATER_MODE.BACKSTAGE.
	/// DEBUG and SCENE_IN share the SCENE_IN value, which is the default restored after each use.
	/// </summary>
	public enum START_THEATER_MODE {
		DEBUG = THEATER_MODE.SCENE_IN,
		SCENE_IN = THEATER_MODE.SCENE_IN,
		MAIN = THEATER_MODE.MAIN,
		BACKSTAGE = THEATER_MODE.BACKSTAGE
	}

	// フレンド劇場起動用パラメータ
	public class FriendTheaterData {
		/// <summary>
		/// Friend whose theatre is to be shown; it is held in the static m_FriendTheaterData so it
		/// survives loading the next scene.
		/// </summary>
		public PlayerData.Friend friendData    = null;
	}

	// 家具配置用パラメータ
	public class RequestParamTheaterAvatar {
		/// <summary>
		/// Furniture choice for a layout change: stage, wall, floor and chair ids, plus interior
		/// ids and ids to buy. SetRequestParamTheaterAvatar stores it, and it is sent as one change
		/// request when LAYOUT_DISPOFF is left for MAIN.
		/// </summary>
		public int         stage;
		public int         wall;
		public int         floor;
		public int         chair;
		public List<int>   interiors;
		public List<int>   buyList;
		/// <summary>
		/// Both lists start empty rather than null, so callers can add ids and the request can
		/// iterate buyList without null checks.
		/// </summary>
		public RequestParamTheaterAvatar() {
			interiors = new List<int>();
			buyList = new List<int>();
		}
	}

	/// <summary>
	/// State of a pending friend request. FriendOrder fills it; the TO_FRIEND_ORDER exit work, the
	/// FRIEND_ORDER dialog text and RETURN_FRIEND_ORDER read it, the last running finishCallback
	/// and then queuing returnTheaterMode.
	/// </summary>
	public class FRIEND_ORDER_INFO {
		public ulong        targetUid;
		public string       targetName;
		public EventDelegate finishCallback;
		public THEATER_MODE returnTheaterMode;
	}

	// ---------------------------------------------------------------
	// [SerializeField]member variable.
	// ---------------------------------------------------------------

	public Transform       m_idolPanel;			//!< アイドルパネル
	public Transform       m_bgPanel; 				//<! Background panel
	public Transform       m_menuPanel;			//!<パネル親

	// ---------------------------------------------------------------
	// [private]member variable.
	// ---------------------------------------------------------------

	private GameObject      m_menuBase;					//!< 親
	private MODE            m_mode;
	private STEP            m_step;
	private STEP            m_stepHis = STEP.MAX;

	private MenuCommonDisp  m_menuDisp;					//!< 画面メニュー各種
	private Transform       m_header;
	private Transform       m_statusDisp;
	private Transform       m_footer;
	private Transform       m_floorObjects;

	private Transform       m_btnCutPlane;				//!< 画面一時停止ボタン

	private GameObject      m_guardMask;				//!< ガードマスク

	private EpDispCtrl      m_epDispCtrl;				//!< EP表示コントロール

	private DispTweenCtrl   m_dispTensionBase;
	private DispTweenCtrl   m_dispEpBase;

	private MenuDispCtrl    m_dispHuman;
	private MenuDispCtrl    m_dispLayout;
	private MenuDispCtrl    m_dispLayoutChairDammy;

	private TweenAlphaDisp  m_dispBackstage;
	private TweenAlphaDisp  m_dispBackstageMenu;
	private TweenAlphaDisp  m_dispDarkFillter;
	private TweenAlphaDisp  m_dispIdolComment;

	private GameObject      m_backgroundTheater; 		//<! Background theater
	private GameObject      m_backgroundBackstage; 		//<! Background backstage

	private GameObject      m_idolTheater;
	private GameObject      m_idolBackstage;

	private MenuHomeMain    m_homeMain;					//!< ホーム画面メイン

	private GameObject      m_goConnect;				//!< 通信中Object

	private TheaterMain     m_theaterMain;				//!< 劇場画面メイン
	private AvatorEffectMain m_avatorEffectMain;		//!< アバター・エフェクト管理クラス

	private DragHitFruit    m_dragHitFruit; 		    //!< フルーツヒットモーション管理クラス
	private HumanMain       m_humanMain;
	private LayoutMain      m_layoutMain;

	private BackstageBaseMain   m_backstageMain;
	private BackstageMenuBaseMain m_backstageMenuMain;
	private IdolCommentCtrl     m_idolCommentCtrl; 		//!< アイドルのコメント管理.

	private DialogCtrl      m_cmnDialog;				//!< 共通ダイアログ
	private PresentDialogCtrl m_presentDialog;			//!< プレゼントボックスダイアログ
	private MarkListDialogCtrl	m_markListDialog;		//!< お気に入りリストダイアログ
	private FriendGoListCtrl	m_friendGoListDialog;	//!< フレンドリストダイアログ

	private ShopDialogCtrl		m_shopDialog;

	private CheckTouch		m_checkTouch;				//!< タッチチェック.
	private FadeCtrl		m_fadeFillter;				//!< フェードフィルター

	private	List<int>		m_fruitGetIndexList;		//!< フルーツ獲得順番リスト

	private	MiniTutorialCtrl	m_miniTutorialCtrl;		//!< ミニチュートリアル
	private ItemUseDialogCtrl	m_itemUseDialogCtrl;	//!< アイテム使用ダイアログ

	/// <summary>
	/// Mode currently committed. It changes only in the INIT phase of UpdateTheaterMode, so during
	/// TERM and CONNECT it still holds the mode being left.
	/// </summary>
	private	THEATER_MODE			m_theaterMode;				//!< 劇場モード
	/// <summary>
	/// Mode committed before m_theaterMode, set in the same INIT step; OnClickEtcMenu and
	/// TheaterModeBack queue it to step back.
	/// </summary>
	private	THEATER_MODE			m_prevTheaterMode;
	/// <summary>
	/// One-slot reservation where MAIN means nothing is reserved. SetReserveNextTheaterMode fills
	/// it only while it is empty, and ReflectReserveNextTheaterMode queues it and empties it.
	/// </summary>
	private	THEATER_MODE			m_reserveNextTheaterMode		= THEATER_MODE.MAIN;

	/// <summary>
	/// Static so a caller can choose the entry mode before the scene loads; OnInitScene consumes it
	/// and resets it to DEBUG.
	/// </summary>
	private static	START_THEATER_MODE			m_StartTheaterMode	= START_THEATER_MODE.DEBUG;
	private static	ulong						m_StartTheaterValue	= 0;

	/// <summary>
	/// FIFO of requested modes. Index 0 is the order being worked on; it stays at the head through
	/// all three phases until INIT removes it.
	/// </summary>
	private	List<THEATER_MODE>		m_OrderTheaterModeList;		//!< モード遷移順番リスト
	/// <summary>
	/// Callback run once the CONNECT phase sees no request in flight; it is cleared after running.
	/// </summary>
	private	EventDelegate			m_OrderTheaterModeDelegate;	//!< モード遷移通信時のコールバック
	private THEATER_MODE_WORK_STEP	m_TheaterModeStep;			//!< モード遷移中の処理ステップ

	private	RequestParamTheaterAvatar	m_RequestParamTheaterAvatar;	//!< 家具配置リクエスト用パラメータ
	/// <summary>
	/// NONE, or LAYOUT_DISPOFF while waiting for the layout display object to turn inactive before
	/// MAIN is queued.
	/// </summary>
	private	THEATER_MODE			m_theaterWaitMode				= THEATER_MODE.NONE;	//<! モード変更待ち
	private	FRIEND_ORDER_INFO		m_friendOrderInfo;									//<! フレンド申請情報

	/// <summary>
	/// Static and created up front, so friend data set on the previous screen can be read here.
	/// SetFriendTheaterData can replace the whole object, including with null.
	/// </summary>
	private	static FriendTheaterData	m_FriendTheaterData							= new FriendTheaterData();
	/// <summary>
	/// First-run tasks, handled one at a time. CHECK_FIRST may add MT_UNLOCK_INTERIOR, WORK_FIRST
	/// starts the head task (or START_MAIN when the list is empty), and END_FIRST removes the head.
	/// </summary>
	private	List<THEATER_MODE>			m_firstWorkList;									//<! 初回起動時作業リスト

	private bool					m_isCheckAtom;				// コード確認フラグ.

	private GameObject				m_etcMenuDialog;			//!< その他メニュー
	private GameObject				m_jewelShopDialog;			//!< ジュエルショップ画面

	private GameObject				m_bingoCheckDialog;			//!< ビンゴチェック画面

	private	bool					m_isMiniTutorialLayout		= false;
	private	bool					m_isMiniTutorialLayoutIn	= false;

	private int						m_baseCount;

	private StampGeneratorMain	m_stampGenerator;				// スタンプ生成
	private UIPanel				m_collisionPanel;				//!< コリジョンパネル用
	private GameObject			m_SNSButton;

	private TheatreUIBaseMain	m_uiBase;
	private BtnLayoutMain		m_btnLayoutMain;
	// ---------------------------------------------------------------
	// public method.
	// ---------------------------------------------------------------

	//! フレンド劇場起動用パラメータをセット
	public static void SetStartFriendTheaterMode( FriendTheaterData friendTheaterData_ ) {
		// A null argument leaves the current friend data unchanged; otherwise only friendData is
		// copied into the existing static object.
		if( friendTheaterData_ == null ) {
			return;
		}
		m_FriendTheaterData.friendData = friendTheaterData_.friendData;
	}

	/// <summary>
	/// 画面個別の初期化フェーズステップ(ブート).
	/// </summary>
	protected override void OnInitBoot() {
		// 初期化処理なし.

	}

	/// <summary>
	/// 画面個別のリクエストフェーズステップ(ブート).
	/// </summary>
	protected override void OnRequestBoot() {

		// マスタ取得.
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.USER_DATA_SYSTEM,        false );		// ユーザーデータマスタ
		// Queues the master tables used by the theatre and by the screens reached from it.
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.COLLECTION_TREE_MST,      false );	    // コレクションツリーマスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.COLLECTION_TREE_ASSET_MST, false );	    // コレクションツリーアセットマスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.STORY_MEMBER,              false );		// メンバーストーリーマスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.STORY_LOVELY,              false );		// キャラクターストーリーマスタ

		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_MST,                  false );				// カードマスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_SKILL_MST,            false );		    // カードスキルマスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL,          false );	        // カードスキル詳細マスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST,      false );		    // カードリーダースキルマスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL,    false );	        // カードスキル詳細マスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE,        false );	        // スキル継続条件マスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET,          false );	        // スキル対象条件マスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_PROC,            false );	        // スキル発動条件マスタ

		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG,         false );	        // イベント基本設定テーブル
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_MANAGER,               false );	        // イベント管理テーブル
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_CONTENTS,  false );	        // ポイント獲得量増加対象テーブル
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_GROUP,     false );	        // ポイント獲得量増加グループテーブル
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_MANAGER,   false );	        // ポイント獲得量増加管理テーブル
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP,     false );	        // イベントpt報酬ドロップアイテムテーブル
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM,     false );	        // イベントpt報酬アイテムテーブル
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE,  false );	        // イベントランキング報酬一致条件テーブル
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM,   false );	        // イベントランキング報酬アイテムテーブル
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE,  false );	        // イベントランキング報酬順位テーブル
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_SPECIAL_EFFECT_CARD,   false );	        // イベント特別演出カードテーブル
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD,    false );	        // イベントストーリークリア報酬テーブル
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS,     false );	        // イベントストーリークリア条件テーブル
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK,    false );	        // イベントストーリークリア解放テーブル
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG,          false );	        // イベントストーリー基本設定テーブル
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS,        false );	        // イベントストーリー演出テーブル

		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MST,					false);             //公演情報
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_SYSTEM,				false);             //システムマスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_PUBLICLY_MC_CARD,	    false);             //公演対象カードマスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP,		false);             //公演対象ミュージカルグループマスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION,			false);             //CPK差分DLマスタ
	
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_REVOL_MST, false );					// アイドル覚醒マスタ

		// Player, theatre, gift, card, deck, item, collection tree, story and pictorial data are
		// requested after the masters.
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic( false, true, true  );			// プレイヤー基本情報取得
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState( false, true, true  );			// プレイヤー状態情報取得（ゲームデータ）
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerDetail( false, true, true );			// プレイヤー詳細情報取得
																			                                            
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState( true  );		// プレイヤー状態情報取得（ゲームデータ）
		MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList( true  );	// キャラクターリスト取得

		MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar( true  );		// 劇場情報取得

		MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList( true  );		// プレゼント(アイテム)リスト取得
	
		MonoSingleton<RequestManager>.GetInstance().RequestCardList( true  );			// カードリスト取得
		MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList( true  );		// デッキ情報取得
		MonoSingleton<RequestManager>.GetInstance().RequestItemList( true  );			// アイテム情報取得
		MonoSingleton<RequestManager>.GetInstance().RequestCollectionTreeUnlockList( true  );	// コレクションツリー情報取得	
		MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList(true);				// ストーリー情報取得
		MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial( true );             // 図鑑取得
	}

	/// <summary>
	/// 関連ファイルのダウンロードが完了したときのフェーズ.
	/// </summary>
	protected override void OnFinishedRequestBoot() {
		// 関連ファイルのダウンロードが完了したら.
	}

	/// <summary>
	/// 画面個別の初期化フェーズステップ(初回の画面処理のみ呼ばれる).
	/// </summary>
	protected override void OnInitScene() {
		Singleton<ValreTo>.GetInstance().PlayBGMStrong( "bgm_home01" );

		SetController( this );

		// Resets the shared TheaterComponent and registers this controller in it. Later lines add
		// the menu display, TheaterMain and the fruit star effect, so other components can reach
		// them without scene lookups.
		Singleton<TheaterComponent>.GetInstance().Init();
		Singleton<TheaterComponent>.GetInstance().theatreCtrl = this;

		m_fruitGetIndexList = new List<int>();

		m_checkTouch = transform.GetSafeComponent<CheckTouch>();

		// Looked up by name across the whole scene, unlike most objects here, which are found
		// under the serialized panels.
		m_fadeFillter = GameObject.Find( "FadeFillter" ).GetSafeComponent<FadeCtrl>();

		m_idolTheater = m_idolPanel.SafeFind( "Theater" ).gameObject;
		m_idolBackstage = m_idolPanel.SafeFind( "Backstage" ).gameObject;

		m_backgroundTheater = m_bgPanel.SafeFind("Theater").gameObject;
		m_backgroundBackstage = m_bgPanel.SafeFind("Backstage").gameObject;

		Transform       uiPanel = m_menuPanel;

		m_guardMask = uiPanel.SafeFind( "GuardMask" ).gameObject;
		m_btnCutPlane = uiPanel.SafeFind( "BtnCutPlane" );


		Transform trnsMenuBase = uiPanel;
		Transform trnsMenuDisp = uiPanel;

		// The scene root holds the collision panel and the SNS button, both of which are shown
		// only in THEATER_LOOK.
		m_menuBase = sceneMain.gameObject;
		m_collisionPanel        = m_menuBase.transform.SafeFind( "CollisionPanel" ).GetSafeComponent<UIPanel>();
		m_SNSButton 			= m_menuBase.transform.SafeFind( "SNSButton" ).gameObject;
		m_menuDisp = trnsMenuDisp.Find( "MenuCommonDisp" ).GetSafeComponent<MenuCommonDisp>();
		m_etcMenuDialog         = m_menuDisp.transform.SafeFind( "MenuDialog" ).gameObject;
		m_jewelShopDialog       = m_menuDisp.transform.SafeFind( "ShopDialog" ).gameObject;
		m_bingoCheckDialog      = m_menuDisp.transform.SafeFind( "BingoCheckDialog" ).gameObject;

		// The menu's etc button is routed to OnClickEtcMenu, which toggles OPEN_ETC_MENU.
		m_menuDisp.SetChangeWork( MenuCommonDisp.LEVEL_ID.ETC_MENU, OnClickEtcMenu );

		Singleton<TheaterComponent>.GetInstance().menuCommonDisp = m_menuDisp;

		m_header = m_menuDisp.transform.FindChild( "Header" );
		m_statusDisp = m_header.transform.SafeFind( "StatusBase" );
		m_footer = m_menuDisp.transform.FindChild( "Footer" );

		m_cmnDialog = trnsMenuDisp.SafeFind( "CmnDialogPanel/CmnDialog" ).GetSafeComponent<DialogCtrl>();
		m_presentDialog = trnsMenuDisp.SafeFind( "PresentDialogPanel/PresentDialog" ).GetSafeComponent<PresentDialogCtrl>();
		m_markListDialog = trnsMenuDisp.SafeFind( "MarkListDialog" ).GetSafeComponent<MarkListDialogCtrl>();
		m_friendGoListDialog = trnsMenuDisp.SafeFind( "FriendGoListDialog" ).GetSafeComponent<FriendGoListCtrl>();

		m_homeMain = trnsMenuBase.Find( "MenuHomeMain" ).GetSafeComponent<MenuHomeMain>();
		// Hidden until the theatre scene data has arrived; OnFinishedCoroutineSetWaitRequest turns
		// it back on.
		m_homeMain.gameObject.SetActive( false );

		m_epDispCtrl = trnsMenuDisp.SafeFind( "UIBase/HeaderBase/EpBase" ).GetSafeComponent<EpDispCtrl>();

		Transform       trnsTheatreMain = trnsMenuBase.Find( "TheaterMain" );

		m_theaterMain = trnsTheatreMain.GetSafeComponent<TheaterMain>();

		Singleton<TheaterComponent>.GetInstance().theaterTheatreCtrl = m_theaterMain;

		m_idolCommentCtrl = m_theaterMain.transform.SafeFind( "IdolComment" ).GetSafeComponent<IdolCommentCtrl>();

		m_dispIdolComment = trnsTheatreMain.SafeFind( "IdolComment" ).GetSafeComponent<TweenAlphaDisp>();
		m_dispDarkFillter = trnsTheatreMain.SafeFind( "DarkFillter" ).GetSafeComponent<TweenAlphaDisp>();
		m_avatorEffectMain = trnsTheatreMain.SafeFind( "Avator" ).GetSafeComponent<AvatorEffectMain>();

		m_dragHitFruit = trnsTheatreMain.GetSafeComponent<DragHitFruit>();

		m_theaterMode = THEATER_MODE.MAIN;

		m_floorObjects = trnsTheatreMain.SafeFind( "FloorObjects" );

		Singleton<TheaterComponent>.GetInstance().effectFruitStarCtrl = m_floorObjects.SafeFind( "EffectFruitStar" ).GetSafeComponent<EffectFruitStarCtrl>();

		m_humanMain = m_floorObjects.FindChild( "Human" ).GetSafeComponent<HumanMain>();
		m_layoutMain = trnsMenuBase.SafeFind( "TheaterLayoutMain" ).GetSafeComponent<LayoutMain>();
		m_backstageMain = trnsMenuBase.SafeFind( "TheaterBackstageMain" ).GetSafeComponent<BackstageBaseMain>();
		m_dispBackstage = m_backstageMain.transform.GetSafeComponent<TweenAlphaDisp>();

		m_backstageMenuMain = trnsMenuBase.SafeFind( "TheaterBackstageMenuMain" ).GetSafeComponent<BackstageMenuBaseMain>();
		m_dispBackstageMenu = m_backstageMenuMain.transform.GetSafeComponent<TweenAlphaDisp>();

		m_miniTutorialCtrl = uiPanel.SafeFind( "MiniTutorial" ).GetSafeComponent<MiniTutorialCtrl>();
		m_itemUseDialogCtrl = uiPanel.SafeFind( "ItemUseDialog" ).GetSafeComponent<ItemUseDialogCtrl>();
		m_stampGenerator = uiPanel.SafeFind ("StampGenerator").GetSafeComponent<StampGeneratorMain>();

		m_uiBase = uiPanel.SafeFind( "UIBase" ).GetSafeComponent<TheatreUIBaseMain>();
		m_btnLayoutMain        	= m_uiBase.transform.SafeFind( "FooterBase/BtnLayout" ).GetSafeComponent<BtnLayoutMain>();
		// The layout button stays hidden until the opening curtain finishes in
		// OnFinishedCurtainOpen.
		m_btnLayoutMain.SetActive(false);

		m_dispEpBase            = m_header.SafeFind( "EpBase" ).GetSafeComponent<DispTweenCtrl>();
		m_dispTensionBase       = m_header.SafeFind( "TensionGageBase" ).GetSafeComponent<DispTweenCtrl>();

		Transform trnsRight = m_homeMain.transform.SafeFind( "RightAnchor" );

		m_dispHuman = m_humanMain.transform.GetSafeComponent<MenuDispCtrl>();
		m_dispLayout = m_layoutMain.transform.GetSafeComponent<MenuDispCtrl>();
		m_dispLayoutChairDammy = m_floorObjects.SafeFind( "LayoutChairDammy" ).GetSafeComponent<MenuDispCtrl>();

		//通信中
		Transform       rootUI = GameObject.Find( "UI Root (2D)" ).transform;
		// The connection indicator lives under the 2D UI root, outside this scene's panels. It
		// starts visible, and SetDispConnect toggles it every frame from then on.
		Transform       indicator = Utility.FindChild( rootUI, "Indicator" );
		m_goConnect = indicator.SafeFind( "IndConnect" ).gameObject;
		m_goConnect.SetActive( true );

		// Both lists must exist before any SetTheaterMode call, and such calls can arrive from
		// load callbacks.
		m_OrderTheaterModeList = new List<THEATER_MODE>();
		m_firstWorkList = new List<THEATER_MODE>();

		// The start mode becomes the first committed mode through the shared enum values. With the
		// default DEBUG this is SCENE_IN, the state that the first CHECK_FIRST order leaves.
		m_theaterMode = (THEATER_MODE)m_StartTheaterMode;

		Singleton<AppLog>.GetInstance().Log( "START THEATER MODE [" + m_theaterMode + "]", AppLog.TYPE.INFO );

		// Reset so the next load of the scene starts from the default unless a caller sets a mode
		// again.
		m_StartTheaterMode = START_THEATER_MODE.DEBUG;

		// The queue starts in TERM, so the first order runs the exit work of the start mode.
		m_TheaterModeStep = THEATER_MODE_WORK_STEP.TERM;
		// Taps are allowed again on entry; OnClickShopTest is the other code here that blocks
		// them.
		Singleton<DorviTra>.GetInstance().SetTapInvalid( false );
	}

	// 画面個別のリクエストフェーズステップ.
	/// <summary>
	/// 画面個別のリクエストフェーズステップ.
	/// </summary>
	protected override void OnRequestScene() {
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState( true );		// プレイヤー状態情報取得（ゲームデータ）
	}

	/// <summary>
	/// 関連ファイルのダウンロードが完了したときのフェーズ.
	/// </summary>
	protected override void OnFinishedRequestScene() {
		// Runs the scene-data request as a coroutine and calls OnFinishedCoroutineSetWaitRequest
		// once it has ended.
		Coroutine( CoroutineSetWaitRequest, OnFinishedCoroutineSetWaitRequest );
	}

	/// <summary>
	/// Issues the theatre scene data request and does not finish until RequestManager reports that
	/// no request is in flight.
	/// </summary>
	private IEnumerator CoroutineSetWaitRequest( object value_ ) {
		MonoSingleton<RequestManager>.GetInstance().RequestTheatreSceneData( 0 );
		// リクエスト終了待ち.
		yield return StartCoroutine( "CoroutineWaitRequest" );
	}

	/// <summary>
	/// Polls once per frame. If the manager is already idle on the first check, the loop ends at
	/// once without waiting a frame.
	/// </summary>
	private IEnumerator CoroutineWaitRequest() {
		for(; ; ) {
			if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == false ) {
				yield break;
			}

			yield return null;
		}
	}

	private void OnFinishedCoroutineSetWaitRequest() {
		StartSceneMain();

		// The backstage button's badge shows giftSendNum from the player state loaded above.
		UILabel label = m_uiBase.transform.SafeFind ("FooterBase/BtnBackstage/ButtonImage/PresentNumLabel").GetSafeComponent<UILabel> ();
		label.text = Singleton<UserStatus>.GetInstance().playerState.giftSendNum.ToString ();

		m_menuDisp.gameObject.SetActive( true );

		m_menuDisp.ObjectSetting();

		m_menuDisp.Init( false, false, false, false );
		m_menuDisp.InitPlayerStateDisp();

		m_theaterMain.Setting();
		// Starts the furniture load; OnFinishedTheaterLoad fires when it completes and queues
		// CHECK_FIRST, which starts the whole first-run chain.
		LoadTheaterLayoutToStart();
		// 舞台にリーダーのSDキャラを立て、そのセリフをコメントに出す
		IdolCtrl idol = m_idolTheater.transform.SafeFind( "SDChara" ).GetSafeComponent<IdolCtrl>();
		idol.ChangeIdolModel( Singleton<UserStatus>.GetInstance().playerState.LeaderCharacter, false, string.Empty );
		m_idolCommentCtrl.Setting( idol );
		// The UID is logged only when basic player data is present.
		if(Singleton<UserStatus>.GetInstance().playerBasic != null) {
			Singleton<AppLog>.GetInstance().Log( "\n\tUID = " + Singleton<UserStatus>.GetInstance().playerBasic.id + "\n\n", AppLog.TYPE.INFO );

		}

		m_statusDisp.gameObject.SetActive( true );

		m_homeMain.gameObject.SetActive( true );
	}

	/// <summary>
	/// 画面毎の更新処理ステップ.
	/// </summary>
	/// <returns>
	///	ルートで呼ばれている場合はfalse, 以外はtrue.
	/// usleep()が必要な場合はtrue.
	/// </returns>
	protected override bool OnUpdateScene() {
		// Each frame runs the input update, then one step of the mode queue, then the connection
		// indicator update. The base class receives false every frame.
		Singleton<DorviTra>.GetInstance().Update();

		UpdateTheaterMode();

		// 通信マーク表示.
		SetDispConnect();

		return false;
	}

	public void OnClickReturn() {
		FadeToHome();
	}

	public void FadeToHome() {
		m_menuDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.MENU );
	}

	public void FadeToBackstage() {
		m_menuDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.BACKSTAGE );
	}

	public void FadeToCharacterProfile() {
		m_menuDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.CHARA_PROFILE );
	}

	/// <summary>
	/// Called before this scene loads so OnInitScene starts in mode_; the values stay static until
	/// set again.
	/// </summary>
	public static void SetStartTheaterMode( START_THEATER_MODE mode_, ulong value_ = 0 ) {
		m_StartTheaterMode = mode_;
		m_StartTheaterValue = value_;
	}

	public void SetReserveNextTheaterMode( THEATER_MODE mode_ ) {
		// MAIN doubles as the empty marker. A second reservation made before
		// ReflectReserveNextTheaterMode runs is dropped and the first is kept, and reserving MAIN
		// itself leaves the slot empty.
		if( m_reserveNextTheaterMode != THEATER_MODE.MAIN ) {
			// ここにくるのは不正！？
			return;
		}
		m_reserveNextTheaterMode = mode_;
	}

	public bool IsReserveNextTheaterMode() {
		if( m_reserveNextTheaterMode == THEATER_MODE.MAIN )
			return false;
		return true;
	}

	/// <summary>
	/// Queues the reserved mode through the TheaterMode setter and clears the slot. With nothing
	/// reserved it queues MAIN, which SetTheaterMode drops if MAIN is already current.
	/// </summary>
	public void ReflectReserveNextTheaterMode() {
		TheaterMode = m_reserveNextTheaterMode;
		m_reserveNextTheaterMode = THEATER_MODE.MAIN;
	}

	/// <summary>
	/// 劇場画面モードを取得(現在).
	/// <returns>劇場画面モード(現在)</returns>
	/// </summary>
	public THEATER_MODE TheaterMode {
		get {
			return m_theaterMode;
		}
		// Assignment does not switch the mode immediately. It only queues the mode through
		// SetTheaterMode, and the getter keeps returning the old mode until the order reaches INIT
		// in a later frame.
		set {
			SetTheaterMode( value );
		}
	}
	/// <summary>
	/// 劇場画面モードを取得(前回).
	/// <returns>劇場画面モード(前回)</returns>
	/// </summary>
	public THEATER_MODE PrevTheaterMode {
		get {
			return m_prevTheaterMode;
		}
	}

	/// <summary>
	/// 家具リクエスト用のパラメータセット
	/// </summary>
	public void SetRequestParamTheaterAvatar( RequestParamTheaterAvatar param_ ) {
		// Kept until LAYOUT_DISPOFF is left for MAIN, where it is sent and cleared; if it is null
		// at that point, no furniture change is requested.
		m_RequestParamTheaterAvatar = param_;
	}

	public void OnClickEtcMenu() {
		// Acts as a toggle: a second press queues the mode committed before the menu opened, so
		// MAIN -> OPEN_ETC_MENU -> MAIN.
		if( TheaterMode != THEATER_MODE.OPEN_ETC_MENU ) {
			TheaterMode = THEATER_MODE.OPEN_ETC_MENU;
		} else {
			TheaterMode = PrevTheaterMode;
		}
	}

	/// <summary>
	/// メニューを取得.
	/// <returns>メニュー</returns>
	/// </summary>
	public MODE Mode {
		get {
			return m_mode;
		}
	}

	//! フレンド申請を出す
	public void FriendOrder( ulong targetUid_, string targetName_, THEATER_MODE returnMode_, EventDelegate.Callback cb_ ) {
		// A new info object replaces any earlier one, so only the latest request's name, callback
		// and return mode are used.
		m_friendOrderInfo = new FRIEND_ORDER_INFO();
		m_friendOrderInfo.targetUid = targetUid_;
		m_friendOrderInfo.targetName = targetName_;

		if( cb_ != null ) {
			// The callback is stored as a target plus a method name. The target is cast with 'as',
			// so a target that is not a MonoBehaviour is stored as null.
			m_friendOrderInfo.finishCallback = new EventDelegate();
			m_friendOrderInfo.finishCallback.Set( cb_.Target as MonoBehaviour, cb_.Method.Name );
		}
		else {
			m_friendOrderInfo.finishCallback = null;
		}

		m_friendOrderInfo.returnTheaterMode = returnMode_;

		// Queuing TO_FRIEND_ORDER starts the chain TO_FRIEND_ORDER -> FRIEND_ORDER ->
		// RETURN_FRIEND_ORDER -> returnTheaterMode.
		TheaterMode = THEATER_MODE.TO_FRIEND_ORDER;
	}

	// 命令順番リストに予約があるか
	public bool IsOrderTheaterMode() {
		// True while any order is queued, including one whose phases are still in progress.
		if( m_OrderTheaterModeList.Count > 0 ) {
			return true;
		}
		return false;
	}

	//! フルーツ獲得順番を登録
	public void OrderFruitGetIndexList( int index_ ) {
		// Indices accumulate until the GET_FRUIT to GET_EFFECT transition sends them all in one
		// harvest request. The list is cleared only after the spectator update that follows.
		m_fruitGetIndexList.Add( index_ );
	}

	//! メニューコモンの取得
	public MenuCommonDisp GetMenuCommonDisp() {
		return m_menuDisp;
	}

	//! フレンドのプロフィールを開く
	public void OpenFriendProfile() {
		// Guards against SetFriendTheaterData having stored null.
		if( m_FriendTheaterData == null ) {
			Debug.LogError( "m_FriendTheaterData is null" );
			return;
		}
		m_menuDisp.OpenProfileFriend( m_FriendTheaterData.friendData );
	}

	//! その他メニュー画面表示中か
	public bool IsEtcMenuDisp {
		get {
			// Visibility is read straight from the dialog object's active flag, as in the two
			// properties below.
			return m_etcMenuDialog.activeSelf;
		}
	}

	//! ジュエルショップ中か
	public bool IsJewelShopDisp {
		get {
			return m_jewelShopDialog.activeSelf;
		}
	}

	//! ビンゴチェックページ表示中か
	public bool IsBingoCheckDisp {
		get {
			return m_bingoCheckDialog.activeSelf;
		}
	}

	//! チェックタッチ管理を返す
	public CheckTouch GetCheckTouchCtrl() {
		return m_checkTouch;
	}

	//! 部屋のオブジェクト親を返す
	public Transform GetFloorObjectsParent() {
		return m_floorObjects;
	}

	//! 背景の親を返す
	public Transform GetBackgroundParent() {
		return m_bgPanel;
	}

	//! 背景バックステージ
	public Transform GetBackgroundBackstage() {
		return m_backgroundBackstage.transform;
	}

	//! アイドルバックステージ
	public Transform GetIdolPlaneBackstage() {
		return m_idolBackstage.transform;
	}
	//! フェードコントロールを返す
	public FadeCtrl GetFadeCtrl() {
		return m_fadeFillter;
	}

	//! アイドルのコメント管理を返す
	public IdolCommentCtrl	GetIdolCommentCtrl() {
		return m_idolCommentCtrl;
	}

	//! アイテム使用ダイアログコントロール
	public ItemUseDialogCtrl	GetItemUseDialogCtrl() {
		return m_itemUseDialogCtrl;
	}

	//! 配置情報スタート時のロード
	public void LoadTheaterLayoutToStart() {
		// 表示していない状態でセット
		m_layoutMain.Setting( false );

		// Loads the theatre deck with the layout hidden; OnFinishedTheaterLoad runs once the load
		// completes.
		m_layoutMain.SettingLoadDisp( Singleton<UserStatus>.GetInstance().theatreDeck, OnFinishedTheaterLoad );
	}

	// 劇場ロード完了
	public void OnFinishedTheaterLoad() {
		// Refreshes the home badges, then starts the first-run chain by queuing CHECK_FIRST.
		m_homeMain.CheckBadge();

		SetTheaterMode( THEATER_MODE.CHECK_FIRST );
	}

	// フェード完了後.
	public void OnFinishedFadeToMiniTutorialUnlockInterior() {

		// Same tutorial as the MT_UNLOCK_INTERIOR entry work; on completion it queues END_FIRST so
		// the first-run list moves on.
		m_miniTutorialCtrl.Setting( MiniTutorialCtrl.TYPE.THEATER_UNLOCK_INTERIOR, true, OnFinishedMiniTutorialUnlockInterior );
	}

	// ミニチュートリアル完了後.
	public void OnFinishedMiniTutorialUnlockInterior() {
		SetTheaterMode( THEATER_MODE.END_FIRST );
	}


	// フェード完了後.
	public void OnFinishedFadeToMiniTutorialFriendTheater() {

		// Has no completion callback, so this tutorial does not advance any queued work.
		m_miniTutorialCtrl.Setting( MiniTutorialCtrl.TYPE.THEATER_FRIEND_GO, true, null );
	}

	// インフォ遷移ロードが完了
	public void OnFinishedFadeToInformation() {
		// Hides the idol comment and queues INFORMATION unless it is already current. The present
		// and favourites-list handlers below follow the same pattern.
		m_idolCommentCtrl.gameObject.SetActive( false );

		if( TheaterMode != THEATER_MODE.INFORMATION ) {
			TheaterMode = THEATER_MODE.INFORMATION;
		}
	}

	public void OnFinishedFadeReturnInformation() {
		TheaterMode = THEATER_MODE.MAIN;
	}

	// プレゼント遷移ロードが完了
	public void OnFinishedFadeToPresent() {
		m_idolCommentCtrl.gameObject.SetActive( false );

		if( TheaterMode != THEATER_MODE.PRESENT ) {
			TheaterMode = THEATER_MODE.PRESENT;
		}
	}

	public void OnFinishedFadeReturnPresent() {
		TheaterMode = THEATER_MODE.MAIN;
	}

	// お気に入りリスト遷移ロードが完了
	public void OnFinishedFadeToMarkList() {
		m_idolCommentCtrl.gameObject.SetActive( false );

		if( TheaterMode != THEATER_MODE.MARKLIST ) {
			TheaterMode = THEATER_MODE.MARKLIST;
		}
	}

	public void OnFinishedFadeReturnMarkList() {
		TheaterMode = THEATER_MODE.MAIN;
	}

	/// <summary>
	/// Replaces the whole static object; storing null makes OpenFriendProfile log an error and
	/// return.
	/// </summary>
	public static void SetFriendTheaterData( FriendTheaterData data_ ) {
		m_FriendTheaterData = data_;
	}
	public static FriendTheaterData GetFriendTheaterData() {
		return m_FriendTheaterData;
	}

	private void SetDispConnect() {
		// Activation is changed only when it differs from the current state, which avoids calling
		// SetActive every frame.
		if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == true ) {
			if( m_goConnect.activeSelf == false )
				m_goConnect.SetActive( true );
		}
		else {
			if( m_goConnect.activeSelf == true )
				m_goConnect.SetActive( false );
		}
	}

	//! 劇場モードの命令開始時に通信を挟みたい場合それの登録を行う
	private void SetTheaterModeConnectCallback( EventDelegate.Callback cb_ ) {
		// A null callback leaves the stored delegate untouched. TheaterModeConnectStepWork clears
		// the delegate after each wait, so it is normally null here.
		if( cb_ != null ) {
			m_OrderTheaterModeDelegate = new EventDelegate();
			m_OrderTheaterModeDelegate.Set( cb_.Target as MonoBehaviour, cb_.Method.Name );
		}

		// Switching to CONNECT stops TheaterModeTermStepWork from advancing to INIT, and the guard
		// mask blocks input until the wait ends.
		m_TheaterModeStep = THEATER_MODE_WORK_STEP.CONNECT;
		Singleton<AppLog>.GetInstance().Log( "TheaterModeStep[Connecting]", AppLog.TYPE.INFO );

		m_guardMask.SetActive( true );
	}

	/// <summary>
	/// Runs after the spectator update that follows the fruit effect. It reloads visitor data,
	/// empties the harvested index list and, when a revol card is set, refreshes the talk point
	/// display.
	/// </summary>
	private void RequestCallbackUpdateTheatreSpectator() {
		// 訪問者を更新する
		m_theaterMain.UpdateAllVisitorData();

		// 獲得待機フルーツのリストをクリア
		m_fruitGetIndexList.Clear();

		// ランクの変更に伴うTPのアップデート
		if( Singleton<ValreTo>.GetInstance().IsSetRevolCard() ) {
			m_epDispCtrl.RenewDispTalkPt();
		}

	}

	//! 配置を更新
	private void RequestCallbackTheatreAvatar() {
		// 配置情報を覚えて置く
		m_layoutMain.ResetSetting();
	}

	public void OnClickFriendOrderClose() {
		// Called by both the positive button and the close button of the friend result dialog.
		TheaterMode = THEATER_MODE.RETURN_FRIEND_ORDER;
	}

	/// <summary>
	/// 劇場モードの命令順番リストに従い、処理を行う
	/// </summary>
	private THEATER_MODE TheaterModeTermStepWork( THEATER_MODE order_ ) {
		// TERM phase: exit work keyed on the mode being left (m_theaterMode) and the mode being
		// entered (order_). Work that starts requests calls SetTheaterModeConnectCallback so the
		// next phase is CONNECT; otherwise the step becomes INIT. Only the LAYOUT-to-MAIN case
		// returns a value other than NONE.
		THEATER_MODE changeMode = THEATER_MODE.NONE;

		switch( m_theaterMode ) {
		case THEATER_MODE.WORK_FIRST:

			break;

		case THEATER_MODE.MAIN:				//!< 劇場画面上
			switch( order_ ) {
			case THEATER_MODE.LAYOUT:       //!< 配置変更中
				// Leaving MAIN for the layout editor switches fruit dragging off and refreshes
				// avatar deck data. RequestCallbackTheatreAvatar resets the layout once those
				// requests finish.
				m_dragHitFruit.SetEnable( false );

				// 劇場家具リスト更新
				MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatarDeckData( 0 );

				MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar( true );
				SetTheaterModeConnectCallback( RequestCallbackTheatreAvatar );

				// The new-avatar flag is cleared and the layout button badge is redrawn to match.
				Singleton<UserStatus>.GetInstance().isNewAvatar = false;

				m_btnLayoutMain.RenewBadge();

				break;

			case THEATER_MODE.TO_MARKLIST:  //!< お気に入りリスト遷移
				// The visitor list is refreshed before the TO_MARKLIST entry work opens the
				// favourites dialog.
				m_dragHitFruit.SetEnable( false );
				// 劇場訪問者情報を更新する
				MonoSingleton<RequestManager>.GetInstance().RequestGetTheatreVisitorList( 0 );
				SetTheaterModeConnectCallback( null );
				break;

			case THEATER_MODE.TO_FRIENDGO:  //!< フレンドGO遷移
				// The friend list is refreshed before the TO_FRIENDGO entry work opens the
				// friend-go dialog.
				m_dragHitFruit.SetEnable( false );
				// フレンドリストを更新
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerFriends( false, false, true );
				SetTheaterModeConnectCallback( null );
				break;

			case THEATER_MODE.TO_INFORMATION:   //!< インフォ遷移
				break;
		}
		break;

			case THEATER_MODE.THEATER_LOOK:		//!< 劇場画面上(眺め)
				// Returning from the look view restores the visitor fruit and names that the
				// THEATER_LOOK entry work hid.
				if( order_ == THEATER_MODE.MAIN ) {
					m_theaterMain.SetDispVisitarFruit( true );
					m_theaterMain.SetDispAllName( true );

				}
				break;

			case THEATER_MODE.GET_FRUIT:		//!< 劇場画面上.(フルーツ獲得時)
				// Sends one harvest request covering every index gathered by
				// OrderFruitGetIndexList.
				if( order_ == THEATER_MODE.GET_EFFECT ) {
					// 獲得依頼する
					MonoSingleton<RequestManager>.GetInstance().RequestOrderHarvestSpectator( m_fruitGetIndexList, false, true );

					SetTheaterModeConnectCallback( OnFinishedGetRewardQuest );
				}
				break;

			case THEATER_MODE.GET_EFFECT:           //!< 劇場画面上.(フルーツ獲得演出)
				// After the effect, spectator data and new-item flags are refreshed, plus the card
				// list when a revol card is set. RequestCallbackUpdateTheatreSpectator then clears
				// the fruit list.
				if( order_ == THEATER_MODE.MAIN ) {
					// フェードイン完了時
					MonoSingleton<RequestManager>.GetInstance().RequestUpdateTheatreSpectator( false, true );

					// 新アイテムかどうか
					MonoSingleton<RequestManager>.GetInstance().RequestIsNewItem( true );

					// ランク上昇で使用するためカードリストを更新
					if( Singleton<ValreTo>.GetInstance().IsSetRevolCard () ) {
						MonoSingleton<RequestManager>.GetInstance().RequestCardList( true );
					}

					SetTheaterModeConnectCallback( RequestCallbackUpdateTheatreSpectator );
				}
				break;

			case THEATER_MODE.LAYOUT:               //!< 配置変更中.
				if( order_ == THEATER_MODE.MAIN ) {
					// The hide tweens start here; UpdateTheaterMode later waits for m_dispLayout's
					// object to turn inactive.
					m_dispLayout.Hide( true );
					m_dispLayoutChairDammy.Hide( true );

					// Leaving the editor for MAIN is redirected: the queue head is overwritten
					// with LAYOUT_DISPOFF, so INIT commits LAYOUT_DISPOFF instead of MAIN. MAIN is
					// queued again only once the layout display has gone inactive, and that second
					// exit sends the furniture change.
					changeMode = THEATER_MODE.LAYOUT_DISPOFF;

					m_OrderTheaterModeList[0] = changeMode;

					// A newbie close request is sent and waited on before LAYOUT_DISPOFF is
					// committed.
					MonoSingleton<RequestManager>.GetInstance().RequestOrderCloseTheatreAvatarNewbie( true );

					SetTheaterModeConnectCallback( null );
				}
				break;

			case THEATER_MODE.LAYOUT_DISPOFF:		//!< 配置完了時.
				if( order_ == THEATER_MODE.MAIN ) {
					// Second exit from the editor, after the display has gone. Without stored
					// parameters no request is sent and no CONNECT phase follows, so MAIN is
					// entered on the next frame.
					Singleton<UserStatus>.GetInstance().isNewAvatar = false;

					// フェード開始時に使用したパラメータで家具交換をリクエスト
					if( m_RequestParamTheaterAvatar != null ) {
						// Purchased ids are only logged here; the list is passed along with the
						// other parameters.
						foreach( int id in m_RequestParamTheaterAvatar.buyList ) {
							Debug.Log( "Buy Avatar Id = " + id );
						}
						MonoSingleton<RequestManager>.GetInstance().RequestOrderChangeTheatreAvatar( m_RequestParamTheaterAvatar.stage, m_RequestParamTheaterAvatar.wall, m_RequestParamTheaterAvatar.floor, m_RequestParamTheaterAvatar.chair, m_RequestParamTheaterAvatar.interiors, m_RequestParamTheaterAvatar.buyList, 1, false, true );
						// Cleared so a later pass through this state sends nothing unless new
						// parameters have been set.
						m_RequestParamTheaterAvatar = null;
						SetTheaterModeConnectCallback( OnFinishedGetRewardQuest );
					}
				}
				break;


			case THEATER_MODE.LAYOUT_LOOK:          //!< 配置変更中(眺め)
				// Leaving the look view restores the header label and reopens any panel the
				// LAYOUT_LOOK entry work closed; only panels whose objects are active are touched.
				m_layoutMain.SetBtnLookLabelText( "全体図" );
				if( m_layoutMain.GetDispAvatorSelect().transform.gameObject.activeSelf ) {
					m_layoutMain.GetDispAvatorSelect().DispOpen();
				}
				if( m_layoutMain.GetDispInteriorInfo().transform.gameObject.activeSelf ) {
					m_layoutMain.GetDispInteriorInfo().Show();
				}

				// Entering interior editing from the look view for a floor interior slides the
				// theatre with the forward tween.
				if( order_ == THEATER_MODE.LAYOUT_INTERIOR &&
					m_layoutMain.GetSelectAvatorData().interiorPlace == AvatarData.INTERIOR_PLACE.INTERIOR_FLOOR ) {
					SetTheaterTweenMove( true );
				}
				break;

			case THEATER_MODE.LAYOUT_INTERIOR:      //!< インテリア配置変更時
				// Leaving interior editing for LAYOUT or LAYOUT_LOOK plays that tween back.
				if( order_ == THEATER_MODE.LAYOUT ) {
					SetTheaterTweenMove( false );
				}
				else if( order_ == THEATER_MODE.LAYOUT_LOOK ) {
					SetTheaterTweenMove( false );
				}
				break;


			case THEATER_MODE.LAYOUT_CHECK:         //!< 配置変更確認.
				// Going from the confirm step back to MAIN reopens the avatar selection panel.
				if( order_ == THEATER_MODE.MAIN ) {
					m_layoutMain.GetDispAvatorSelect().DispOpen();
				}
				break;


			case THEATER_MODE.BACKSTAGE: //!< バックステージ
				if( order_ == THEATER_MODE.CHECK_USER ) //!< ファンリンク検索相手確認
				{
				}

				break;

			case THEATER_MODE.CHECK_USER:			//!< 相手の部屋確認
				if( order_ == THEATER_MODE.RETURN_BACKSTAGE ) //!< バックステージ遷移
				{
				}
				break;

			case THEATER_MODE.TO_INFORMATION:		//!< インフォ遷移
				break;

			case THEATER_MODE.INFORMATION:			//!< インフォ中
				break;

			case THEATER_MODE.RETURN_INFORMATION:	//!< インフォ戻り中
				break;

			case THEATER_MODE.TO_PRESENT:			//!< プレゼント遷移
				break;

			case THEATER_MODE.PRESENT:				//!< プレゼント中
				break;

			case THEATER_MODE.RETURN_PRESENT:		//!< プレゼント戻り中
				break;

			case THEATER_MODE.TO_MARKLIST:			//!< お気に入りリスト遷移
				break;

			case THEATER_MODE.MARKLIST:				//!< お気に入りリスト中
				break;

			case THEATER_MODE.RETURN_MARKLIST:		//!< お気に入りリスト戻り中
				break;

			case THEATER_MODE.TO_FRIENDGO:			//!< フレンドGO遷移
				break;

			case THEATER_MODE.FRIENDGO:				//!< フレンドGO中
				break;

			case THEATER_MODE.RETURN_FRIENDGO:		//!< フレンドGO戻り中
				break;

			case THEATER_MODE.TO_FRIEND_ORDER:      //!< フレンド申請遷移
				{
					// The exit work of TO_FRIEND_ORDER sends the request for the single target
					// uid; the FRIEND_ORDER entry work reads the result after CONNECT.
					List<ulong> friendUids = new List<ulong>();
					friendUids.Add( m_friendOrderInfo.targetUid );
					MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendReq( friendUids, PlayerData.FRIEND_REQ_STAT.SEARCH, false, true );

					SetTheaterModeConnectCallback( null );
				}
				break;
			case THEATER_MODE.OPEN_ETC_MENU:	//!< その他メニュー
				break;
		}

		// Work that called SetTheaterModeConnectCallback keeps the CONNECT step; everything else
		// moves to INIT, which is handled on the next frame.
		if( m_TheaterModeStep != THEATER_MODE_WORK_STEP.CONNECT ) {
			m_TheaterModeStep = THEATER_MODE_WORK_STEP.INIT;
		}

		return changeMode;
	}

	//! 劇場モードの命令を処理している途中の通信待ち
	private bool TheaterModeConnectStepWork() {
		// CONNECT phase: returns false while any request is in flight, so UpdateTheaterMode
		// retries on the next frame. Once idle, it runs the stored callback, clears it, switches
		// to INIT and drops the guard mask. INIT itself runs on the following frame.
		if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() == true )
			return false;

		if( m_OrderTheaterModeDelegate != null ) {
			m_OrderTheaterModeDelegate.Execute();
		}

		m_OrderTheaterModeDelegate = null;

		// 通信終了にする
		m_TheaterModeStep = THEATER_MODE_WORK_STEP.INIT;

		m_guardMask.SetActive( false );

		return true;
	}

	//! 劇場モードの命令の実行
	private THEATER_MODE TheaterModeInitStepWork( THEATER_MODE order_ ) {
		// INIT phase: entry work for order_. It runs before the mode is committed, so TheaterMode
		// assignments made here are compared against the old mode and queued behind order_. For
		// example, TO_MARKLIST opens the dialog and queues MARKLIST, which becomes the next order
		// after TO_MARKLIST is removed.
		THEATER_MODE changeMode = THEATER_MODE.NONE;

		switch( order_ ) {
		case THEATER_MODE.SCENE_IN:					//!< シーン入場時
			// SCENE_IN is only a starting state; reaching it as an order is logged as an error.
			Debug.LogError( "TheaterMode Init Error : SCENE IN" );
			break;
		// 初回起動チェック
		case THEATER_MODE.CHECK_FIRST:
			// Fruit dragging stays off until START_MAIN or MAIN. The interior-unlock tutorial is
			// added as first-run work only when the tutorial is due and a new avatar is flagged.
			m_dragHitFruit.SetEnable( false );

			// 初回起動時 インテリアアンロック後、開始ならチュートリアルを挟む.
			if( MiniTutorialCtrl.IsDispTutorial( MiniTutorialCtrl.TYPE.THEATER_UNLOCK_INTERIOR )
				&& Singleton<UserStatus>.GetInstance().isNewAvatar ) {
					m_firstWorkList.Add( THEATER_MODE.MT_UNLOCK_INTERIOR );
				}

				// The UI is shown and the fade-in starts; OnFinishedFadeSceneIn continues with
				// texture loading and the curtain, which ends in WORK_FIRST.
				m_uiBase.DispUI( true );

				m_fadeFillter.In(
					OnFinishedFadeSceneIn,
					0.0f
				 );
				
				break;

		// 初回起動時作業.
		case THEATER_MODE.WORK_FIRST:

			// An empty list means the first-run work is done, and START_MAIN follows. Otherwise
			// the head task is queued without being removed; END_FIRST removes it when the task
			// reports completion.
			if( m_firstWorkList.Count == 0 ) {
					SetTheaterMode( THEATER_MODE.START_MAIN );
					break;
				}

				SetTheaterMode( m_firstWorkList[ 0 ] );

				break;
				
			// 個別チュートリアル完后.
		case THEATER_MODE.END_FIRST:
			{
				// 終わったものリストから削除
				THEATER_MODE
					firstWork = m_firstWorkList[ 0 ];
				// The head entry is the task that just finished; after its removal, WORK_FIRST
				// picks the next task or moves on.
				m_firstWorkList.RemoveAt( 0 );
				// 次の作業へ.
				SetTheaterMode( THEATER_MODE.WORK_FIRST );
				break;
			}

		// 下部チュートリアル.
		case THEATER_MODE.FOOTER_TUTORIAL:
			// The footer tutorial disables the function buttons; OnFinishedFooterTutorial
			// re-enables them and queues END_FIRST.
			m_menuDisp.SetFuncBtnActive( false );

			break;

		// ミニチュートリアル(インテリアアンロック).
		case THEATER_MODE.MT_UNLOCK_INTERIOR:
			// ミニチュートリアル起動.
			m_miniTutorialCtrl.Setting(
				MiniTutorialCtrl.TYPE.THEATER_UNLOCK_INTERIOR,
				true,
				OnFinishedMiniTutorialUnlockInterior
				);
			break;


		case THEATER_MODE.START_MAIN:
			// When a commercial story is waiting, the scene is left for the event story viewer and
			// MAIN is not queued. Otherwise fruit dragging and stamps are enabled and MAIN is
			// queued.
			if (Singleton<UserStatus>.GetInstance().commercialStroryData != null) {
				EventStoryViewController.StoryType = DramaData.STORY_TYPE.COMMERCIAL;
				EventStoryViewController.StoryID = Singleton<UserStatus>.GetInstance().commercialStroryData.id;
				m_menuDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.EVENT_STORY_VIEW );
			} else {
				m_dragHitFruit.SetEnable (true);
				m_stampGenerator.Check ();
				SetTheaterMode (THEATER_MODE.MAIN);
				break;
			}
			break;

		case THEATER_MODE.MAIN: //!< 劇場画面上
			// MAIN entry restores everything other states hide: the idol panel, UI, visitors,
			// names, fruit dragging and idol comment. It also clears the dark filter and avatar
			// dimming left by GET_FRUIT.
			MonoSingleton<TheaterSound>.GetInstance().PlayBGMStrong( TheaterSound.BGM_LABEL.HOME );
			m_idolPanel.gameObject.SetActive( true );

			m_uiBase.DispUI( true );
			m_dispHuman.Show( true );
			m_theaterMain.SetDispAllName( true );
			m_dragHitFruit.SetEnable( true );

			m_dispDarkFillter.Hide( null );
			m_avatorEffectMain.ExecColorDarkGrpC( false );

			m_dispIdolComment.Show( null );

			break;

			case THEATER_MODE.THEATER_LOOK:		//!< 劇場画面上(眺め)
				// The look view hides the UI, names, fruit and comment and shows the collision
				// panel and SNS button. OnTouchTheaterLookReturn hides those two again before
				// queuing MAIN.
				m_uiBase.DispUI( false );

				m_dragHitFruit.SetEnable( false );
				m_theaterMain.SetDispVisitarFruit( false );
				m_theaterMain.SetDispAllName( false );

				m_dispIdolComment.Hide( null );
				m_stampGenerator.Check ();

				m_collisionPanel.gameObject.SetActive(true);
				m_SNSButton.SetActive(true);
				
				break;

			case THEATER_MODE.GET_FRUIT:		//!< 劇場画面上.(フルーツ獲得時)
				// Fruit collection dims the scene and hides the title, look button, footer and
				// names; MAIN entry undoes the dimming.
				m_uiBase.DispTitle( false );

				m_uiBase.DispLook( false );
				m_uiBase.DispFooter( false );

				m_theaterMain.SetDispAllName( false );

				m_dispDarkFillter.Show( null );
				m_avatorEffectMain.ExecColorDarkGrpC( true );
				break;

			case THEATER_MODE.GET_EFFECT:		//!< 劇場画面上.(フルーツ獲得演出)
				break;

			case THEATER_MODE.LAYOUT:				//!< 配置変更中②.
				// The layout tutorial is shown only while it is still due.
				if( MiniTutorialCtrl.IsDispTutorial( MiniTutorialCtrl.TYPE.THEATER_LAYOUT ) )
				{
					m_miniTutorialCtrl.Setting( MiniTutorialCtrl.TYPE.THEATER_LAYOUT, true, null );
				}

				// The idol panel stays hidden until MAIN entry turns it back on.
				m_idolPanel.gameObject.SetActive( false );

				m_uiBase.DispUI( false );
				m_dispHuman.Hide( true );
				m_theaterMain.DispEffectLight( false );
				m_theaterMain.SetDragTransformEnable( false );

				m_dragHitFruit.SetEnable( false );

				m_dispIdolComment.Hide( null );

				m_dispLayout.Show( true );
				m_dispLayoutChairDammy.Show( true );

				m_layoutMain.GetDispInteriorInfo().Hide( true );
				m_layoutMain.HideSelectPlaceBtn();

				m_layoutMain.SetDispHeader(true);
				m_layoutMain.GetDispAvatorSelect().DispOpen();
				break;

			case THEATER_MODE.LAYOUT_DISPOFF:		//!< 配置完了時
				// Only marks the wait; UpdateTheaterMode queues MAIN once m_dispLayout's object is
				// inactive.
				m_theaterWaitMode = THEATER_MODE.LAYOUT_DISPOFF;
				break;

			case THEATER_MODE.LAYOUT_LOOK:			//!< 配置変更中(眺め)
				// The look button label switches here and is switched back in the LAYOUT_LOOK exit
				// work.
				m_layoutMain.SetBtnLookLabelText( "メニュー表示" );
				if( m_layoutMain.GetDispAvatorSelect().transform.gameObject.activeSelf ) {
					m_layoutMain.GetDispAvatorSelect().DispClose();
				}
				if( m_layoutMain.GetDispInteriorInfo().transform.gameObject.activeSelf ) {
					m_layoutMain.GetDispInteriorInfo().Hide();
				}

				m_layoutMain.HideSelectPlaceBtn();
				m_layoutMain.SetDispHeader(false);

				// The next touch calls OnTouchShowLayoutHeader, which unregisters itself and
				// queues LAYOUT.
				EventDelegate.Set( m_checkTouch.GetDelegate(), OnTouchShowLayoutHeader );
				m_checkTouch.enabled = true;
				break;

			case THEATER_MODE.LAYOUT_INTERIOR:		//!< インテリア配置変更時
				m_layoutMain.GetDispAvatorSelect().DispClose();

				m_layoutMain.SettingAvatorInfo();
				m_layoutMain.GetDispInteriorInfo().Show( true );
				m_layoutMain.SetDispHeader(false);

				m_theaterMain.SetDragTransformEnable( true );

				// Floor interiors slide the theatre forward; the LAYOUT_INTERIOR exit work
				// reverses the slide.
				if( m_layoutMain.GetSelectAvatorData().interiorPlace == AvatarData.INTERIOR_PLACE.INTERIOR_FLOOR ) {
					SetTheaterTweenMove( true );
				}
				m_layoutMain.SetDispSelectPlaceBtn( true );
				break;

			case THEATER_MODE.LAYOUT_CHECK:			//!< 配置変更確認.
				break;

			case THEATER_MODE.TO_BACKSTAGE:			//!< バックステージ遷移
				// Leaves this scene for the backstage level.
				m_menuDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.BACKSTAGE );
				break;

		case THEATER_MODE.BACKSTAGE: //!< バックステージ
				break;

			case THEATER_MODE.CHECK_USER:			//!< 相手の部屋確認
				break;


			case THEATER_MODE.RETURN_BACKSTAGE:		//!< バックステージ遷移
				break;

			case THEATER_MODE.TO_INFORMATION:		//!< インフォ遷移
				break;

			case THEATER_MODE.INFORMATION:			//!< インフォ中
				break;

			case THEATER_MODE.RETURN_INFORMATION:	//!< インフォ戻り中
				break;

			case THEATER_MODE.TO_PRESENT:			//!< プレゼント遷移
				break;

			case THEATER_MODE.PRESENT:				//!< プレゼント中
				break;

			case THEATER_MODE.RETURN_PRESENT:		//!< プレゼント戻り中
				break;

			case THEATER_MODE.TO_MARKLIST:			//!< お気に入りリスト遷移
				// Transient step: opens the dialog and queues MARKLIST. The friend-go steps below
				// follow the same pattern, and the RETURN_ steps queue MAIN.
				m_markListDialog.OpenMarkList();
				TheaterMode = THEATER_MODE.MARKLIST;
				break;

			case THEATER_MODE.MARKLIST:				//!< お気に入りリスト中
				break;

			case THEATER_MODE.RETURN_MARKLIST:		//!< お気に入りリスト戻り中
				TheaterMode = THEATER_MODE.MAIN;
				break;

			case THEATER_MODE.TO_FRIENDGO:			//!< フレンドGO遷移
				m_friendGoListDialog.OpenFriendGoList();
				TheaterMode = THEATER_MODE.FRIENDGO;
				break;

			case THEATER_MODE.FRIENDGO:				//!< フレンドGO中
				break;

			case THEATER_MODE.RETURN_FRIENDGO:		//!< フレンドGO戻り中
				TheaterMode = THEATER_MODE.MAIN;
				break;

			// フレンド申請.
			case THEATER_MODE.TO_FRIEND_ORDER:      //!< フレンド申請遷移
				// The request itself is sent by the TERM work of TO_FRIEND_ORDER when this queued
				// FRIEND_ORDER order comes up.
				TheaterMode = THEATER_MODE.FRIEND_ORDER;

				break;

			case THEATER_MODE.FRIEND_ORDER:         //!< フレンド申請中

				// Only the first result entry is read, matching the single uid that was sent. A
				// result without a case here opens no dialog, but the callbacks below are still
				// set.
				switch( Singleton<UserStatus>.GetInstance().orderFriendReq[0] ) {
					case OrderData.FRIEND_RESULT.NO:
						m_cmnDialog.OpenMessagePositive( "フレンド申請", "フレンド申請が遅れませんでした。\n通信環境の良い場所で再度お試しください。" );
						break;
					case OrderData.FRIEND_RESULT.ALREADY:
						m_cmnDialog.OpenMessagePositive( "フレンド申請", "既にフレンドのユーザーです。" );
						break;
					case OrderData.FRIEND_RESULT.SUCCESS:
						m_cmnDialog.OpenMessagePositive( "フレンド申請", m_friendOrderInfo.targetName + " さんに\nフレンド申請を送りました。" );
						break;
					case OrderData.FRIEND_RESULT.REQUESTED:
						m_cmnDialog.OpenMessagePositive( "フレンド申請", "既にフレンド申請済みです。" );
						break;
					case OrderData.FRIEND_RESULT.OVER_BY_SELF:
						m_cmnDialog.OpenMessagePositive( "フレンド申請", "フレンド数がMAXのため\n申請を送れません。" );
						break;
					case OrderData.FRIEND_RESULT.OVER_BY_FRIEND:
						m_cmnDialog.OpenMessagePositive( "フレンド申請", m_friendOrderInfo.targetName + " さんのフレンド数が\nMAXのため申請を送れません。" );
						break;
					case OrderData.FRIEND_RESULT.ERROR:
						m_cmnDialog.OpenMessagePositive( "フレンド申請", "エラーが発生しました。通信環境の良い場所で再度お試しください。" );
						break;
				}

				// Both callbacks queue RETURN_FRIEND_ORDER.
				m_cmnDialog.SetPositiveCallback( OnClickFriendOrderClose );
				m_cmnDialog.SetCloseCallback( OnClickFriendOrderClose );

				break;

			case THEATER_MODE.RETURN_FRIEND_ORDER:	//!< フレンド申請戻り中
				// Runs the caller's callback before queuing the return mode stored by FriendOrder.
				if( m_friendOrderInfo.finishCallback != null ) {
					m_friendOrderInfo.finishCallback.Execute();
				}

				TheaterMode = m_friendOrderInfo.returnTheaterMode;
				break;

			case THEATER_MODE.OPEN_ETC_MENU:	//!< その他メニュー
				// Fruit dragging stays off while the etc menu is open; MAIN entry turns it back
				// on.
				m_dragHitFruit.SetEnable( false );
				break;

			default:
				break;
		}

		return changeMode;
	}

	//! 劇場のモードを更新する
	private void UpdateTheaterMode() {
		// While a system dialog is open the queue is frozen, except under test login.
		if( !isTestLogin && SystemDialogController.GetInstance().IsActiveDialog() ) {
			return;
		}

		{
			// 配置変更用
			if( m_theaterWaitMode == THEATER_MODE.LAYOUT_DISPOFF ) {
				// Layout wait: once the hidden layout display has gone inactive, MAIN is queued
				// and this frame ends without touching the queue.
				if( !m_dispLayout.transform.gameObject.activeSelf ) {
					TheaterMode = THEATER_MODE.MAIN;
					m_theaterWaitMode = THEATER_MODE.NONE;
					return;
				}
			}
		}

		if( m_OrderTheaterModeList.Count <= 0 ) {
			return;
		}

		THEATER_MODE order = m_OrderTheaterModeList[0];

		// 同じベースならリストから削除する.
		if( order == m_theaterMode ) {
			// An order equal to the already committed mode is dropped without exit or entry work.
			// This can happen because SetTheaterMode compares against the mode that was current
			// when the order was queued.
			m_OrderTheaterModeList.RemoveAt( 0 );
			return;
		}

		// One phase runs per frame. For MAIN -> LAYOUT: the first frame's TERM sends the avatar
		// requests and sets CONNECT; the following frames wait; the first idle frame runs
		// RequestCallbackTheatreAvatar and sets INIT; the next frame runs the LAYOUT entry work,
		// commits LAYOUT, removes the order and returns to TERM.
		switch( m_TheaterModeStep ) {
		case THEATER_MODE_WORK_STEP.TERM:      //!< 劇場画面上
			{
				// The returned value only updates the local copy; the LAYOUT case rewrites the
				// queue head itself.
				THEATER_MODE changeMode = TheaterModeTermStepWork( order );

				if( changeMode != THEATER_MODE.NONE ) {
					order = changeMode;
				}
			}
			break;

		case THEATER_MODE_WORK_STEP.CONNECT:
			if( !TheaterModeConnectStepWork() ) {
				return;
			}
			break;

		default:
			{
				THEATER_MODE changeMode = TheaterModeInitStepWork( order );

				if( changeMode != THEATER_MODE.NONE ) {
					order = changeMode;
				}
			}

			// Commit point: the previous and current modes change only here.
			m_prevTheaterMode = m_theaterMode;
			m_theaterMode = order;
			Singleton<AppLog>.GetInstance().Log( "TheaterMode: " + m_prevTheaterMode + " -> " + m_theaterMode, AppLog.TYPE.INFO );

			m_OrderTheaterModeList.RemoveAt( 0 );

			m_TheaterModeStep = THEATER_MODE_WORK_STEP.TERM;
			break;
		}
	}

	//! フェードがイン完了した時
	void OnFinishedFadeSceneIn() {
		// Continues on a task once the fade-in has finished.
		AddTask( UpdateWaitMenuCommonFadeIn, null, null );
	}

	// 劇場ロードの前に画像の容量を確認
	bool UpdateWaitMenuCommonFadeIn( object value_ ) {
		// Returns false without reserving anything while the white fade texture is still active.
		if( m_menuDisp.transform.SafeFind( "FadeFilter/WhiteTex" ).gameObject.activeSelf ) {
			return false;
		}

		// OnFinishedLayoutLoad is called when all reserved asset bundles have loaded.
		SetReserveLoadAsseBundleCallbackAllFinished( OnFinishedLayoutLoad );

		LayoutTheatreDeckData theatreDeck = m_layoutMain.GetLayoutDeckData( Singleton<UserStatus>.GetInstance().theatreDeck );

		LayoutCtrlPrm ctrlPrm = m_layoutMain.GetLayoutCtrlPrm();

		// One texture per interior slot; the array length sets the number of slots.
		for( int i = 0; i < theatreDeck.interiorId.Length; i++ ) {
			ChangeInteriorTexture( ctrlPrm, i, theatreDeck.interiorId[i] );
		}

		// The stage, left and right wall halves, floor and chair assets are looked up by the
		// deck's ids; the wall asset name gets _left and _right suffixes for its two halves.
		ReserveLoadTex( ref ctrlPrm.stageTex, ctrlPrm.LocalUserStatus.stageList[theatreDeck.stageId].assetName );
		ReserveLoadTex( ref ctrlPrm.wallTexL, ctrlPrm.LocalUserStatus.wallList[theatreDeck.wallId].assetName + "_left" );
		ReserveLoadTex( ref ctrlPrm.wallTexR, ctrlPrm.LocalUserStatus.wallList[theatreDeck.wallId].assetName + "_right" );
		ReserveLoadTex( ref ctrlPrm.floorTex, ctrlPrm.LocalUserStatus.floorList[theatreDeck.floorId].assetName );
		ReserveLoadVisitorAtlas( ref ctrlPrm.chairSprite, ctrlPrm.LocalUserStatus.chairList[theatreDeck.chairId].assetName );

		// The visitor pool also gets the chair atlas for the layout clone's chair id.
		ArrayList visitorPool = m_layoutMain.VisitorPool;
		ReserveLoadVisitorAtlas( ref visitorPool, m_layoutMain.LocalUserStatus.chairList[m_layoutMain.UserLayoutClone.chairId].assetName );

		StartReserveLoadAssetBundle();

		return true;
	}

	private void ChangeInteriorTexture( LayoutCtrlPrm ctrlPrm_, int placeId_, int interiorId_ ) {
		// -1 marks an empty slot, which gets a blank transparent texture and is disabled.
		// Otherwise the asset name gets a suffix by slot: slot 0 "_left", slots 1 and 2 "_center",
		// slot 3 "_right"; any other slot keeps the bare name.
		if( interiorId_ != -1 ) {
			ctrlPrm_.interiorTex[placeId_].enabled = true;
			string interiorName = ctrlPrm_.LocalUserStatus.interiorList[interiorId_].assetName;
			switch( placeId_ ) {
			case 0: interiorName += "_left"; break;
			case 1: interiorName += "_center"; break;
			case 2: interiorName += "_center"; break;
			case 3: interiorName += "_right"; break;
			}
			ReserveLoadTex( ref ctrlPrm_.interiorTex[placeId_], interiorName );
		}
		else {
			ctrlPrm_.interiorTex[placeId_].mainTexture = Resources.Load( "ARPG/Menu/card_blank_transparency" ) as Texture2D;
			ctrlPrm_.interiorTex[placeId_].enabled = false;
		}

	}

	//! レイアウトデータのロードを終えたら呼ばれるコールバック
	void OnFinishedLayoutLoad() {
		// The curtain is found by path, given OnFinishedCurtainOpen as its end callback, and
		// played.
		m_menuBase.transform.SafeFind( "MenuPanel/TheaterMain/DropCurtain" ).GetSafeComponent<TheatreCurtainCtrl>().Setting( OnFinishedCurtainOpen );
		m_menuBase.transform.SafeFind( "MenuPanel/TheaterMain/DropCurtain" ).GetSafeComponent<TheatreCurtainCtrl>().Play();
	}


	public void OnFinishedCurtainOpen() {
		// The layout button becomes usable only after the curtain has opened; then the first-run
		// list is worked through.
		m_btnLayoutMain.SetActive(true);

		SetTheaterMode( THEATER_MODE.WORK_FIRST );
	}
	//! フッターチュートリアル完了
	public void OnFinishedFooterTutorial() {
		m_idolPanel.gameObject.SetActive( true );
		m_idolCommentCtrl.gameObject.SetActive( true );
		m_menuDisp.SetFuncBtnActive( true );
		// チュートリアル終了.
		SetTheaterMode( THEATER_MODE.END_FIRST );
	}

	/// <summary>
	/// Orders the renew reward quest badge.
	/// </summary>
	public void OrderRenewRewardQuestBadge() {
	}

	//! 報酬のクエストを獲得した時の処理
	void OnFinishedGetRewardQuest() {
		OrderRenewRewardQuestBadge();
	}

	//! 劇場のモードを変更する前の処理を行う
	void SetTheaterMode( THEATER_MODE mode_ ) {
		// 前回と同じモードならはじく
		if( m_theaterMode == mode_ )
			return;

		// A mode equal to the committed mode is dropped even when other orders are pending, and so
		// is a repeat of the last queued mode. For example, with current MAIN and queue [LAYOUT],
		// queuing LAYOUT or MAIN is dropped, while THEATER_LOOK gives [LAYOUT, THEATER_LOOK].
		if( m_OrderTheaterModeList.Count >= 1 &&
			m_OrderTheaterModeList[m_OrderTheaterModeList.Count - 1] == mode_ ) {
			// 前回の予約と被っていたら無視する
			return;
		}

		m_OrderTheaterModeList.Add( mode_ );

		Singleton<AppLog>.GetInstance().Log( "TheaterMode[Change Order]:" + m_theaterMode + " -> " + mode_, AppLog.TYPE.INFO );
	}
		
	/// <summary>
	/// 命令順番リストに予約があるかどうか
	/// </summary>
	public bool IsTheaterModeOrder() {
		// Same check as IsOrderTheaterMode.
		return m_OrderTheaterModeList.Count > 0 ? true : false;
	}

	/// <summary>
	/// 大道具設置モードへ遷移させる
	/// </summary>
	public void OnClickLayout() {
		TheaterMode = THEATER_MODE.LAYOUT;
	}

	/// <summary>
	/// バックステージへ遷移させる
	/// </summary>
	public void OnClickBackstage() {
		TheaterMode = THEATER_MODE.TO_BACKSTAGE;
	}

	/// <summary>
	/// 劇場をのぞき見るモードへ遷移
	/// </summary>
	public void OnClickTheaterLook() {
		TheaterMode = THEATER_MODE.THEATER_LOOK;
	}
	public void OnTouchTheaterLookReturn() {
		m_collisionPanel.gameObject.SetActive(false);
		m_SNSButton.SetActive(false);
		TheaterMode = THEATER_MODE.MAIN;
	}

	public void OnClickVisit( FriendTheaterData friendTheaterData_ = null ) { //<! フレンド遊びに来て
		// Friend data is stored statically before the menu switches to the friend home, so it is
		// still available after the scene change.
		SetStartFriendTheaterMode( friendTheaterData_ );

		m_menuDisp.SetChangeHomeFriend();
	}

	public void OnClickMarkList() {
		TheaterMode = THEATER_MODE.TO_MARKLIST;
	}

	public void OnClickFriendGo() { //<! フレンドの劇場、遊びに行き
		TheaterMode = THEATER_MODE.TO_FRIENDGO;
	}

	public void OnClickProfile() {
		m_menuDisp.OpenProfileOwn();
	}

	//! お知らせＷＥＢリンク
	public void OpenNews( EventDelegate cb = null, PlayerData.BannerInfo bannerInfo = null ) {
		m_menuDisp.WebView.OpenUrlFromBannerInfo( bannerInfo, cb );
	}

	public void OnClickInformation() {
		MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.CMN_DECIDE, false, false );
		OpenNews();
	}

	public void OnClickPresent() {
		MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.CMN_DECIDE, false, false );
		m_menuDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.PRESENT_BOX );
	}


	public void OnClickBingo() {
		MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.CMN_DECIDE, false, false );
		m_menuDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.BINGO_CARD_MAIN );
	}

	//! イベントの通知ＷＥＢリンク
	public void OpenEventNotification( EventDelegate cb = null, PlayerData.BannerInfo bannerInfo = null ) {
		m_menuDisp.WebView.OpenUrlFromBannerInfo( bannerInfo, cb );
	}

	//! 戻る
	public void TheaterModeBack() {
		// Queues the mode committed before the current one; if that equals the current mode,
		// nothing is queued.
		TheaterMode = PrevTheaterMode;
	}

	//! ダイアログ取得
	public DialogCtrl GetDialogCtrl() {
		return m_cmnDialog;
	}

	/// プレゼントダイアログ取得
	public PresentDialogCtrl GetPresentDialogCtrl() {
		return m_presentDialog;
	}

	// ---------------------------------------------------------------
	// private method.
	// ---------------------------------------------------------------

	private void SetTheaterTweenMove( bool flag_ ) {
		// Forward slides the theatre view. Reverse first sets the tween's end point to the current
		// local position, so the backward play starts from where the view is now (for example
		// after a drag) instead of jumping to the old end point.
		if( flag_ ) {
			m_theaterMain.GetTweenMove().PlayForward();
		}
		else {
			TweenPosition tweenMove = m_theaterMain.GetTweenMove();
			tweenMove.to = tweenMove.transform.localPosition;
			tweenMove.PlayReverse();
		}
	}

	private void OnTouchShowLayoutHeader() {
		// One-shot handler: it removes itself from the touch delegate list before queuing LAYOUT.
		EventDelegate.Remove( m_checkTouch.GetDelegate(), OnTouchShowLayoutHeader );
		TheaterMode = THEATER_MODE.LAYOUT;
	}

	public void PauseScene() {
		// Pauses all controlled behaviours and shows the cut plane button; ResumeScene reverses
		// both.
		MonoBehaviourCtrl.PauseAll();

		m_btnCutPlane.gameObject.SetActive( true );

		Singleton<AppLog>.GetInstance().Log( "Pause on", AppLog.TYPE.INFO );
	}

	public void ResumeScene() {
		MonoBehaviourCtrl.ResumeAll();

		m_btnCutPlane.gameObject.SetActive( false );

		Singleton<AppLog>.GetInstance().Log( "Resume on", AppLog.TYPE.INFO );
	}

	//! ホーム画面に戻る
	public void ReturnHome() {
		// Resets the static start mode so the next theatre load begins with the first-run chain.
		SetStartTheaterMode( START_THEATER_MODE.DEBUG, 0 );

		m_menuDisp.SetChangeHome( false );
	}

	/*================================================*/
	//! ショップテスト用
	public void OnClickShopTest() {
		// Available only in MAIN. Taps stay blocked while the shop dialog is open, until
		// OnFinishedShopTest allows them again.
		if( TheaterMode != THEATER_MODE.MAIN )
			return;

		if( !m_shopDialog.gameObject.activeSelf ) {
			Singleton<DorviTra>.GetInstance().SetTapInvalid( true );
			m_shopDialog.gameObject.SetActive( true );
		}
	}

	public void OnFinishedShopTest() {
		Singleton<DorviTra>.GetInstance().SetTapInvalid( false );
	}
}
