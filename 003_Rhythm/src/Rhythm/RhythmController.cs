/*
 * Drives the rhythm scene as a per-frame state machine. Awake takes one-shot mode flags from
 * RhythmRamData and wires up the sound, GUI, tap-effect, tips and story controllers by scene
 * object name. When there is no session key or the no-host flag is set, Awake also seeds player
 * data locally, then starts the loadStreamingAssetData coroutine. Update switches on m_step
 * through the start effect, an optional tutorial or calibration, music and MC play, end or failure
 * effects, result upload and display, card stories and tips, then fades and loads the scene named
 * in MoveScene. Update itself never leaves START_WAIT and never enters START_EFFECT,
 * START_CALIBRATION, END_EFFECT or FAILED_EFFECT, so those steps are reached only by assigning
 * m_step from outside its switch.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UniRx;

namespace Rhythm
{
	/**  
	 * @if api_ja 
	 *  @brief Rhythm画面を制御する 
		場面に合わせて制御を切り替え画面にイベント処理を行います 
	 *  @scope Package 
	 * @en 
	 *  @brief Control the Rhythm screen 
		Switch the control according to the scene and handle events on the screen 
	 * @endif 
	 */
	public partial class RhythmController : Base, CardNewbieSceneInterface 
	{
		/// <summary>
		/// Scene loaded by Application.LoadLevel once the GOTO_MENU fade ends. Awake sets it to
		/// "SelRhythm", or to "RhythmTest" in debug mode, and GOTO_MENU may replace it depending on
		/// the calibration or tutorial mode.
		/// </summary>
		private string MoveScene;
		public GameObject resultSpr;
		/// <summary>
		/// Fade animation. Update plays RhythmFadeHide at START_EFFECT and RhythmFadeShow at
		/// GOTO_MENU. GOTO_MENU_WAIT polls isPlaying on it to decide when the next scene may load.
		/// </summary>
		public Animation m_fadeAnime;
		/// <summary>
		/// Dialog opened after the second half of the how-to-play tutorial. Its answer goes to
		/// OnClickTutorialDialog while Update idles in NEXT_CHECK_BY_TUTORIAL.
		/// </summary>
		public SimpleDialogCtrl m_dialogCtrl;

		private List<RhythmPanelController>		m_panelCtrlList = new List<RhythmPanelController>();
		private RhythmSoundController			m_soundCtrl;
		private RhythmGuiController				m_guiCtrl;
		private RhythmGameData					m_gameData;
		/// <summary>
		/// Gives the row count of m_panelHitInfo and the length of m_calcHitPanel. Both arrays are
		/// sized from it when the object is constructed.
		/// </summary>
		public static readonly int PANEL_HIT_INFO_NUM = 4;
		public static readonly int INVALID_PRIORITY = 65536;
		private Transform						baseLineTrns;
		private Transform						baseLineTrns2;

		/// <summary>
		/// Found on the "TapEffectBox" object in Awake.
		/// </summary>
		private RhythmHitResultContoller m_tapEffectCtrl;
		private Transform m_bgObject;
		/// <summary>
		/// Connecting indicator under UI Root/Indicator. Awake hides it and SetDispConnect updates
		/// it at the end of every frame.
		/// </summary>
		private GameObject m_goConnect;
		private GameObject m_uiRootStory;
		/// <summary>
		/// Looked up as DebugLabel0 and DebugLabel1 only when the scene is not a tap game.
		/// Otherwise both entries stay null, and every later use in Awake is guarded by the same
		/// tap game check.
		/// </summary>
		private UILabel[] m_debugLabel = new UILabel[2];
		private int m_debugOffset;
		private TextureLoderWrapper m_textureLoderWrapper = new TextureLoderWrapper();

		private List<GameObject> m_firstPanelMask = new List<GameObject>();

		/// <summary>
		/// Set true when STORY_START begins a card story. STORY_PLAY_WAIT waits until it is false
		/// again before moving to the next card.
		/// </summary>
		private bool m_isPlayingStory;
		/// <summary>
		/// Plays the story of each newly obtained card. Awake registers this controller as its
		/// CardNewbieSceneInterface so the story can call back into it.
		/// </summary>
		private CardNewbieScene m_cardNewbieScene;
		/// <summary>
		/// Tips panel found under TipsGui. TIPS_START picks its advertising index and shows it, and
		/// TIPS_WAIT polls IsFinish.
		/// </summary>
		private TipsController m_tipsController;

		// Rhythm over
		// リズム追加
		private CriAtomExPlayback? m_skillVoiceCAEP = null;

		// Rhythm over
		// リズム追加
		// チュートリアルモード
		// 0:通常
		// 1:リズム遊び方
		private int m_tutorialMode;
		// リズム遊び方のサブモード
		// 0: 遊び方シナリオ
		// 1: 遊び方シナリオの後半（リズム打ち・長押し練習）
		private int m_tutorialModeSub;

		// Rhythm over
		// リズム追加
		// 独唱メッセージ
		private List<SoloMsgScript> m_msgScriptList = new List<SoloMsgScript>();
		// 送りタッチガード用マスク
		private GameObject m_tweenWatchGuardMask;

		// Rhythm over
		// リズム追加
		// 現在のステップ
		private STEP m_step {
			get {
				return _m_step;
			}
			set {
				_m_step = value;
			}
		}
		/// <summary>
		/// Backing field of m_step. Every step change made in Update goes through the m_step
		/// setter, which only stores the value here.
		/// </summary>
		private STEP _m_step;

		// Rhythm over
		STEP m_stepTemporary;
		// チップ情報リスト（Testから取得する）
		private List<RhythmChipData>				m_chipDataList = new List<RhythmChipData>();

		// デバイスのサポート機能
		private int	oldQualityLevel;
		/// <summary>
		/// Gyro state saved in Awake before the gyro is switched off. OnDestroy writes it back.
		/// </summary>
		private bool oldGyroFlag;

		// ストーリー表示のカード情報リスト
		private List<CardData>	m_dispStoryCardList = new List<CardData>();
		// 表示中のストーリーのカードのインデックス
		private int m_currentStoryIndex;
		// ストーリー途中でポーズできるか
		private bool isPauseEnable;
		// リザルトアップロードが終わったか
		private bool isUploadFinish;

		// Rhythm over
		// リズム追加
		// MC
		private int count;

		// Rhythm over
		// リズム追加
		// MC
		public static bool change_auto_play;
		/// <summary>
		/// These static flags last one frame. Update resets change_auto_play, change_end_play and
		/// change_start_mc to false at the end of every frame, so a value set between frames is
		/// seen by at most one Update.
		/// </summary>
		public static bool change_end_play;
		public static bool change_start_mc;

		// Rhythm over
		// リズム追加
		// キャリブレーション中かどうか
		private int m_calibrationMode;
		/// <summary>
		/// Sub-steps and timing used while calibrating. The mode itself comes from RhythmRamData in
		/// Awake, and in GOTO_MENU it decides whether the scene returns to the options menu.
		/// </summary>
		private int m_stepByCalib;
		private int m_stepByCalibSub;
		private int m_calibResult;
		private long m_oldTimeByCalibration;
		private List<RhythmChipData> musicDataTemporary;

		// Rhythm over
		// リズム追加
		// キャリブレーション相当
		public BoxCollider m_calibRetrunCollision;
		public UILabel m_calibNumLabel;
		public UIScrollBar m_calibScrollBar;
		private Animation m_calibTapAnime;
		bool m_isFinishLoad;

		// Rhythm over
		// リズム追加
		// 譜面データコンバータ
		private MusicDataConverter m_musicDataConverter = new MusicDataConverter();

		// Rhythm over
		// リズム追加
		// 演出ステップ
		private int m_effStep;

		// Rhythm over
		// リズム追加
		// 流れる時間
		private float m_lineStopTime;

		// Rhythm over
		// リズム追加
		// 障害物演出
		private Animation m_obsAnimation;
		private List<AnimationState> m_currentAnimationList = new List<AnimationState>();

		// Rhythm over
		// リズム追加
		private PerformanceTemporary m_pt;

		// Rhythm over
		// リズム追加
		// MCエフェクトの演出ステップ
		private int m_mcEffectStep;
		// MCエフェクトをスキップしたか
		private bool m_skipFlag;

		// Rhythm over
		// リズム追加
		// 障害物演出のPlayback
		private CriAtomExPlayback? m_obsCriAtomExPlayback = null;

		// Rhythm over
		// リズム追加
		// 現在のスキル効果
		private int m_currentSkillEffectIndex;
		// 現在のスキル効果を行うパネル
		private int m_currentSkillEffectPanel;

		// Rhythm over
		// リズム追加
		// スキル効果:緊張スキル
		// スキル演出のAnimation
		private Animation m_skillEffectObsAnime;
		// スキル演出のステップ
		private int m_skillEffectStep;
		// 緊張スキル獲得時の画像
		private Sprite m_tensionSkillSprite;


		// Rhythm over
		// リズム追加
		// ゲーム開始時間

		private long oldTime;
		// 現在進んでいる行
		private int currentRow = -1;
		// 終了したチップ数
		private int m_finishChipNum;

		// Rhythm over
		// ヒット情報関係
		private HitInfo[,] m_panelHitInfo = new HitInfo[PANEL_HIT_INFO_NUM, RhythmGameData.PanelNum];
		/// <summary>
		/// One slot per hit-info row, the same length as the first dimension of m_panelHitInfo.
		/// </summary>
		private int[] m_calcHitPanel = new int[PANEL_HIT_INFO_NUM];
		/// <summary>
		/// One result per panel, RhythmGameData.PanelNum entries long.
		/// </summary>
		private HitInfo[] m_calcPanelResult = new HitInfo[RhythmGameData.PanelNum];
		/// <summary>
		/// A set, so each skill effect type is held at most once no matter how often it is added.
		/// </summary>
		private HashSet<SkillEffectType> m_skillActiveHashSet = new HashSet<SkillEffectType>();





		// チュートリアル
		private CharaMsgWndCtrl m_charaMsgWndCtrl;

		// Rhythm over
		// チュートリアル用UI部品

		// 指差しTween
		private TweenPosition[] m_fingerTween = new TweenPosition[2];

		// 囲み部分
		private UISprite[] m_emphasisSprite = new UISprite[4];

		// パーティクル
		private ParticleWrapper m_tutorialParticle;

		// ここ成功
		private MeshRenderer m_emphasisMesh;
		private GameObject m_successEffect;

		// メッセージウィンドウのカーソル
		private UISprite m_charaMsgWndCursor;

		// チュートリアルサンプル版(シナリオDLなし版)
		private Animation m_demoPlayBoard;

		// チュートリアルスキップ小ボタン
		private GameObject m_btnTutorialSkip;
		// チュートリアルスキップボタン
		private GameObject m_btnTutorialSkipLetterHalf;
		// チュートリアルスキップ背景画像
		private GameObject m_tutorialSkipBg;
		
		// リズム遊び方用の説明画像
		private GameObject m_imageBoard;
		// リズム遊び方用の説明用URL画像
		private UITexture m_imageBoardTexture;		
		
		/// ここ成功もチュートリアルスキップボタンもここ成功の子なのでここ成功の表示に依存
		/// 演出フラグ
		// このフラグがtrueの場合はここ成功(囲みも含む)を表示
		private ReactiveProperty<bool> _tutorialSkipActive = new ReactiveProperty<bool>(false);
		// このフラグがtrueの場合はチュートリアルスキップボタン(fullワイズ)を表示
		private ReactiveProperty<bool> _tutorialSkipLetterActive  = new ReactiveProperty<bool>(false);
		// このフラグがtrueの場合はチュートリアルスキップボタン(小文字)を表示
		private ReactiveProperty<bool> _tutorialSkipBgActive = new ReactiveProperty<bool>(false);

		private int _tutorialType = 0;

		private ScenarioController m_scenarioController;

		// テキストパネルをTapされた
		private bool m_isTapByTutorialTextPanel;
		// isDemoSkipCancel
		// Demo 演出目次ループを途中たまキャンセルするため追加したフラグ
		private bool isDemoSkipCancel;
		// isTutorialSkip
		// チュートリアルのスキップ判定フラグ
		private bool m_isTutorialSkip;
		// m_isEnablePlayingByTutorial
		// チュートリアルのプレイ可能判定
		// falseでビートを止める
		private bool m_isEnablePlayingByTutorial;

		// Rhythm over
		// リズム追加
		// 囲み表示開始時間
		private float m_emphasisStartTime;
	
		/// <summary>
		/// Static table of eight names, with card_c_20002 at both index 2 and index 6.
		/// </summary>
		private static readonly string[] TutorialFileName = {
			"card_c_20056",
			"card_c_20020",
			"card_c_20002",
			"card_c_20038",
			"card_c_20110",
			"card_c_20074",
			"card_c_20002",
			"card_c_20092",
		};

		/// <summary>
		/// リズムのデータを取得
		/// </summary>
		/// <returns>The rhythm data.</returns>
		public RhythmGameData GetRhythmData() 
		{
			return m_gameData;
		}

		// 現在モードを取得
		private bool isMcMode {
			get {
				// True only in MC_MODE_BEGIN. MC_MODE_FINISH does not count as MC mode here, even
				// though Update runs the MC effect in both steps.
				return (m_step == STEP.MC_MODE_BEGIN) ? true : false;
			}
		}

		// デバッグモードを取得
		private bool isDebugMode {
			get {
				// Follows RhythmTestData.isEnable. In Awake it routes the exit to RhythmTest and
				// shows both debug labels. In UPLOAD_RESULT with playMusicalId 0, it goes straight
				// to the menu.
				return RhythmTestData.GetInstance().isEnable;
			}
		}
		/// <summary>
		/// Awake処理
		/// </summary>
		private void Awake()
		{
			// Pause starts disallowed. Update rebuilds the flag every frame.
			isPauseEnable = false;
			// The tutorial and calibration types are one-shot hand-offs. Each is copied into this
			// controller and reset to 0 in RhythmRamData right away, so a later load of this scene
			// plays normally unless someone sets them again.
			m_tutorialMode = RhythmRamData.GetInstance().tutorialType;
			RhythmRamData.GetInstance().tutorialType = 0;
			m_calibrationMode = RhythmRamData.GetInstance().calibrationType;
			RhythmRamData.GetInstance().calibrationType = 0;

			// リズム遊び方の後半
			if (m_tutorialMode == (int)RhythmController.TutorialMode.LAST_PLACTICE) {
				m_tutorialMode = 1;
				m_tutorialModeSub = 1;
			}

			// Without a session key, or with isNoHost already set, the scene prepares itself
			// locally. It initialises the HTTP layer, creates a session key, sets isNoHost, and
			// issues the player, card, deck, character, musical, friend, pictorial and battle-user
			// requests. It then selects deck 0 and the first friend and installs option and
			// perform-system data.
			if (UserStatus.GetInstance().sKey == null || MonoSingleton<RequestManager>.GetInstance().isNoHost) {

				Dorbetor.Http.Init(new Dorbetor.HttpConnector.Creater(Dorbetor.UniWebConnector.Factory));

				//ポーズ遷移条件の確認用UserStatus.GetInstance().sKeyに値を入れておく
				UserStatus.GetInstance().sKey = new Ralnezo.CmnAccount.SessionKey();
				
				MonoSingleton<RequestManager>.GetInstance().isNoHost = true;

				MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestCardList(false, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(false, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(false, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestMusicalList(true, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestFindFriendActorList(false, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(false, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestMusicalBattleUserList(0, 0, false, true, true);

				RhythmRamData.GetInstance().selectDeckIndex = 0;
				// Element 0 is read directly, so this path needs musicalFriendActorList to be
				// non-empty at this point.
				RhythmRamData.GetInstance().selectFriendId = UserStatus.GetInstance().musicalFriendActorList[0].id;
				RhythmRamData.GetInstance().useTensionPoint = false;

				OptionMenuData.GetInstance().InitData();
				OptionMenuData.GetInstance().swRhythmEffect[0] = true;
				// Effect slot 0 is switched on, and slot 2 is on only when the test data quality
				// is HIGH.
				OptionMenuData.GetInstance().swRhythmEffect[2] = RhythmTestData.GetInstance().rhythmQuality == OptionMenuData.RhythmQuality.HIGH;

				MasterData.PerformSystem performSystem = new MasterData.PerformSystem();
				// The perform system is given a fixed start and end, marked active, and gets a
				// fixed default MC voice id before MasterStatus stores it.
				performSystem.start_date = "2000-01-01 00:00:00";
				performSystem.end_date = "2036-01-01 00:00:00";
				performSystem.active_flg = true;
				performSystem.default_mc_voice_id = 601;
				MasterStatus.GetInstance().SetPerformSystem(performSystem);

				SelMusicalManager.SettingEventByNohost();
			}


			// The current gyro flag is kept so OnDestroy can restore it after disabling it here.
			oldGyroFlag = Input.gyro.enabled;
			Input.gyro.enabled = false;
			// 縦固定に
			Utility.ScreenAutoRotateEnable(false);

			// サウンド数大量許可
			AdxSoundManager.GetInstance(true).limitConcurrentEnable = true;

			// Controllers are found by exact object names. If an object is missing,
			// GameObject.Find returns null and the GetComponent call throws.
			m_soundCtrl = GameObject.Find("SoundCtrl").GetComponent<RhythmSoundController>();
			m_guiCtrl = GameObject.Find("UI Root").GetComponent<RhythmGuiController>();
			m_tapEffectCtrl = GameObject.Find("TapEffectBox").GetComponent<RhythmHitResultContoller>();

			if (!SelRhythmMusicalController.isTapGame) {
				for (int index = 0; index < m_debugLabel.Length; index++) {
					m_debugLabel[index] = GameObject.Find("DebugLabel" + index).GetComponent<UILabel>();
					m_debugLabel[index].gameObject.SetActive(false);
				}
			}
			// The middle, background and front cameras get an event mask of 0, so they take no UI
			// events. BgCamera and FrontCamera also copy the main camera's position, rotation and
			// orthographic size so their layers line up with it.
			GameObject.Find("MiddleCamera").camera.eventMask = 0;
			// カメラは背景に合わせる
			GameObject.Find("BgCamera").transform.localPosition = Camera.main.transform.position;
			GameObject.Find("BgCamera").transform.localRotation = Camera.main.transform.localRotation;
			GameObject.Find("BgCamera").camera.orthographicSize = Camera.main.orthographicSize;
			GameObject.Find("BgCamera").camera.eventMask = 0;

			// カメラは背景に合わせる
			GameObject.Find("FrontCamera").transform.localPosition = Camera.main.transform.position;
			GameObject.Find("FrontCamera").transform.localRotation = Camera.main.transform.localRotation;
			GameObject.Find("FrontCamera").camera.orthographicSize = Camera.main.orthographicSize;
			GameObject.Find("FrontCamera").camera.eventMask = 0;
			// BGs/bg is optional. m_bgObject stays null when it is absent, and RESULT_WAIT checks
			// it before hiding it.
			m_bgObject = GameObject.Find("BGs/bg") != null ? GameObject.Find("BGs/bg").transform : null;

			Transform uiRootTrans = GameObject.Find("UI Root").transform;
			Transform indicatorTrans = Utility.FindChild(uiRootTrans, "Indicator");

			// 通信中オブジェクトを探す

			m_goConnect = indicatorTrans.SafeFind("IndConnect").gameObject;
			m_goConnect.SetActive(false);

			m_tipsController = GameObject.Find("TipsGui").transform.FindChild("PanelTips").GetComponent<TipsController>();

			// Registers this controller as the callback interface of the card story scene found
			// under NewbieStory.
			m_cardNewbieScene = GameObject.Find("NewbieStory").transform.FindChild("CardNewbieScenePrefab").GetComponent<CardNewbieScene>();
			m_cardNewbieScene.SetCardNewbieSceneInterface(this);

			// Guard mask hidden in Start and shown in END_EFFECT, so it covers the screen only
			// during the ending.
			m_tweenWatchGuardMask = uiRootTrans.FindChild("Camera/TweenWatchGuardMask").gameObject;

			// PerformanceTemporary is built from this object's transform.
			m_pt = new PerformanceTemporary(transform);

			// チュートリアル用
			if (m_tutorialMode > 0) {
				// チュートリアル用の初期化処理
				SetupTutorial(m_tutorialMode);

				// リズム遊び方の時は自動で1デッキ目を選択させる
				if (m_tutorialMode == RhythmGameData.TutorialMode.EXPLANATION) {
					RhythmRamData.GetInstance().selectDeckIndex = 0;
				}
			}

			MoveScene = "SelRhythm";

			// デバッグ用
			if (isDebugMode) {
				// Debug mode writes a small file under persistentDataPath before routing the exit
				// to RhythmTest.
				string path = (Application.persistentDataPath + "/tmp.txt");
				System.IO.File.WriteAllText(path, "test");

				MoveScene = "RhythmTest";
				if (!SelRhythmMusicalController.isTapGame) {
					for (int index = 0; index < 2; index++) {
						m_debugLabel[index].gameObject.SetActive(true);
					}
				}
			} else if (RhythmTestData.GetInstance().dispInfo && !SelRhythmMusicalController.isTapGame) {
				m_debugLabel[1].gameObject.SetActive(true);
			}

			// The coroutine is started by its name string, so that string must match the method
			// name exactly.
			StartCoroutine("loadStreamingAssetData");
		}

		/// <summary>
		/// オブジェクト破棄時の処理
		/// </summary>
		private void OnDestroy()
		{
			// Restores the quality level held in oldQualityLevel, plus the gyro flag and
			// auto-rotation that Awake turned off.
			QualitySettings.SetQualityLevel(oldQualityLevel, true);
			Input.gyro.enabled = oldGyroFlag;
			// 画面の向き自動切替
			Utility.ScreenAutoRotateEnable(true);
		}

		/// <summary>
		/// Set the vector z.
		/// </summary>
		/// <returns>The vector z.</returns>
		/// <param name="src">Source.</param>
		/// <param name="z">The z coordinate.</param>
		public static UnityEngine.Vector3 SetVectorZ(UnityEngine.Vector3 src, float z) 
		{
			// Returns a new vector that keeps x and y from src and replaces z. For example, (1, 2,
			// 3) with z = 5 gives (1, 2, 5).
			return new UnityEngine.Vector3(src.x, src.y, z);
		}

		/// <summary>
		/// Start処理をする
		/// </summary>
		void Start() 
		{
			// Uses the same no-host test as Awake. Since Awake sets isNoHost in that case, it
			// still holds here, and three CPK archives are bound by name.
			if (Singleton<UserStatus>.GetInstance().sKey == null || MonoSingleton<RequestManager>.GetInstance().isNoHost) {
				AdxFileManager.GetInstance(true).BindCpkFile("Etcetera000", 0);
				AdxFileManager.GetInstance(true).BindCpkFile("DramaData000", 0);
				AdxFileManager.GetInstance(true).BindCpkFile("DramaData001", 0);
			}

			// Hides PEx0 up to PEx(PanelNum - 1) when they exist. Missing objects are skipped.
			for (int index = 0; index < RhythmGameData.PanelNum; index++) {
				GameObject inPanelObj = GameObject.Find("PEx" + index);
				if (inPanelObj) {
					inPanelObj.SetActive(false);
				}
			}
			m_tweenWatchGuardMask.SetActive(false);
		}

		/// <summary>
		/// Update処理をする
		/// </summary>
		void Update()
		{
			// Pause permission is rebuilt every frame. It is cleared here and set true only in
			// PLAYING and the MC steps, or by UpdateTutorial through its ref argument. Further
			// down it is forced false while sound preparation is unfinished.
			isPauseEnable = false;
			switch (m_step) {
				//=========================================================
				// 状態なし
				//=========================================================
				case STEP.NO:
					// NO only moves on to START_WAIT. GOTO_MENU_WAIT also returns here after
					// asking for the next scene.
					m_step = RhythmController.STEP.START_WAIT;
					break;
				//=========================================================
				// 開始前演出の前の待ち時間
				//=========================================================
				case STEP.START_WAIT:
					// Nothing happens in this step, and SetDispConnect keeps the connecting
					// indicator visible for as long as it lasts.
					break;
				//=========================================================
				// 開始前演出
				//=========================================================
				case STEP.START_EFFECT:
					// Clears the other-audio flag and pauses then resumes the audio plugin.
					// START_MISIC and END_EFFECT use the same sequence.
					AudioFocusListener.ResetOtherAudioPlayingChanged();
					CriAtomPlugin.Pause(true);
					CriAtomPlugin.Pause(false);
					// Normal play stops the current BGM. The how-to-play tutorial instead plays
					// its drama BGM.
					if (m_tutorialMode != RhythmGameData.TutorialMode.EXPLANATION) {
						AdxSoundManager.GetInstance(true).Stop(AdxSoundManager.CueSheetType.BGM);
					} else {
						// リズム遊び方
						AdxSoundManager.GetInstance(true).PlayBgm("bgm_drama_basic01", true);
					}
					// Rhythm over
					// リズム　フェード演出
					m_fadeAnime.Play("RhythmFadeHide");

					// タッチライン、期待度ライン、フィーバー到達ライン、選択譜面情報、
					SetupLine(true);
					// m_effStep is reset so UpdateStartEffect begins its sequence from the first
					// step.
					m_effStep = 0;
					m_step = RhythmController.STEP.START_EFFECT_WAIT;
					// アニメーション開始と同時にサウンド再生
					if (m_tutorialMode != RhythmGameData.TutorialMode.EXPLANATION && m_gameData.m_personal.mm_segment == MusicalData.Segment.FULL) {
						AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_43", false);
					}
					m_guiCtrl.SetGameDataTensionBonus(m_gameData);

					break;
				//=========================================================
				// 開始前演出待ち
				//=========================================================
				case STEP.START_EFFECT_WAIT:
					// UpdateStartEffect returns true once finished. Any tutorial mode goes through
					// START_TUTORIAL first, and normal play goes straight to the music.
					if (UpdateStartEffect()) {
						if (m_tutorialMode > 0) {
							m_step = STEP.START_TUTORIAL;
						} else {
							m_step = STEP.START_MISIC;
						}
					}
					break;
				//=========================================================
				// キャリブレーション開始
				//=========================================================
				case STEP.START_CALIBRATION:
					// When calibration reports it is done, the scene goes to GOTO_MENU, which then
					// routes back to the options menu.
					if (UpdateCalibration()) {
						m_step = STEP.GOTO_MENU;
					}
					break;
				//=========================================================
				// チュートリアル開始
				//=========================================================
				case STEP.START_TUTORIAL:
					// When UpdateTutorial finishes, the first (FORE) half of how-to-play goes to
					// the menu. The second half opens a practise-again dialog, and other tutorial
					// modes start the music.
					if (UpdateTutorial(ref isPauseEnable)) {
						// リズム遊び方の場合
						if (m_tutorialMode == RhythmGameData.TutorialMode.EXPLANATION) {
							// 練習するシに再度練習させる
							if (m_tutorialModeSub == RhythmGameData.TutorialModeSub.FORE) {
								m_step = RhythmController.STEP.GOTO_MENU;
							} else {
								// Both buttons carry the MOVE_SCENE type and differ only by their
								// label text.
								List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
								buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "練習する"));
								buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "本番に挑む!"));

								m_dialogCtrl.Open("リズム練習の復習", "ミュージカルをプレイする前に\nもう一度リズム打ちと長押しの練習をしますか？\n\n※練習はいつでも中断することが出来ます", buttonList, false, OnClickTutorialDialog);

								// NEXT_CHECK_BY_TUTORIAL does nothing, so play resumes only when
								// m_step is assigned from outside this switch.
								m_step = STEP.NEXT_CHECK_BY_TUTORIAL;
							}
						} else {
							m_step = STEP.START_MISIC;
						}
					}
					break;
				case STEP.NEXT_CHECK_BY_TUTORIAL:
					break;
				//=========================================================
				// 楽曲開始
				//=========================================================
				case STEP.START_MISIC:
					// チュートリアルですでにちっぷがついている可能性があるのでリセットしておく
					for (int chipIndex = 0; chipIndex < m_chipDataList.Count; chipIndex++) {
						m_chipDataList[chipIndex].Reset();
					}

					// 音管理も復帰させる
					if (AudioFocusListener.IsOtherAudioPlayingChanged()) {
						AudioFocusListener.ResetOtherAudioPlayingChanged();
						CriAtomPlugin.Pause(true);
						CriAtomPlugin.Pause(false);
					}

					// Starts the song. From the next frame, PLAYING runs UpdatePlaying.
					m_soundCtrl.PlayBgm(false);
					m_step = RhythmController.STEP.PLAYING;
					break;

				//=========================================================
				// 楽曲プレイ中
				//=========================================================
				case STEP.PLAYING:
					isPauseEnable = true;
					UpdatePlaying();
					break;
				//=========================================================
				// 楽曲プレイ中（ポーズ中）
				//=========================================================
				case STEP.PAUSE_WAIT:
					break;
				//=========================================================
				// MCモード
				//=========================================================
				case STEP.MC_MODE_BEGIN:
				// Both MC steps run the MC effect first and then the usual play update, so play
				// keeps advancing during the MC effect.
				case STEP.MC_MODE_FINISH:
					isPauseEnable = true;
					UpdateMcEffectEx();
					UpdatePlaying();
					break;
				//=========================================================
				// 終了演出
				//=========================================================
				case STEP.END_EFFECT:
					AudioFocusListener.ResetOtherAudioPlayingChanged();
					CriAtomPlugin.Pause(true);
					CriAtomPlugin.Pause(false);

					// Runs for one frame. It moves straight on to the wait step, hides the pause
					// button, shows the guard mask and resets m_effStep for UpdateEndEffect.
					m_step = RhythmController.STEP.END_EFFECT_WAIT;

					// ここでポーズボタンを押せなくする
					m_guiCtrl.SetPauseDisp(false);
					m_tweenWatchGuardMask.SetActive(true);
					m_effStep = 0;
					break;
				//=========================================================
				// 終了演出待ち
				//=========================================================
				case STEP.END_EFFECT_WAIT:
					if (UpdateEndEffect()) {
						m_step = STEP.UPLOAD_RESULT;
					}
					break;
				//=========================================================
				// 結果送信
				//=========================================================
				case STEP.UPLOAD_RESULT:
					// With playMusicalId 0 there is no result coroutine. A finished non-debug run
					// sends a finish order with zero values and builds the result dictionary.
					// Debug mode goes to the menu, and an unfinished run goes to tips.
					if (Singleton<RhythmRamData>.GetInstance().playMusicalId == 0)
					{
						if(m_gameData.m_isFinish && !isDebugMode)
						{
							MonoSingleton<RequestManager>.GetInstance().RequestOrderFinishByMusical(0, "0", 0, 0, 0, new List<int>(), 0, MusicalData.ComboStatus.NO, false, 0, 0, 0, 0, true, true, false);
							m_guiCtrl.MakeDictionary(m_gameData, m_textureLoderWrapper);
							m_step = STEP.RESULT_BEGIN;
						}
						else if(isDebugMode)
						{
							m_step = STEP.GOTO_MENU;
						}
						else
						{
							m_step = STEP.TIPS_START;
						}
					}
					else if (SelRhythmMusicalController.isTapGame)
					{
						var result = UserStatus.GetInstance().GetMusicalGameData(Singleton<RhythmRamData>.GetInstance().playMusicalId);
						
						StartCoroutine(UploadResultTapGame(result));
						m_step = STEP.UPLOAD_RESULT_WAIT;
					}					
					else {	// リズム通常用の結果送信
						var result = UserStatus.GetInstance().GetMusicalGameData(Singleton<RhythmRamData>.GetInstance().playMusicalId);
						
						StartCoroutine(UploadResult(result));
						m_step = STEP.UPLOAD_RESULT_WAIT;
					}

					break;
				case STEP.UPLOAD_RESULT_WAIT:
					// After the upload, a finished run shows results and an unfinished one goes
					// straight to tips, skipping card stories.
					if (isUploadFinish) {
						if (m_gameData.m_isFinish) {
							m_step = STEP.RESULT_BEGIN;
						} else {
							m_step = STEP.TIPS_START;
						}
					}
					break;
				//=========================================================
				// リザルト表示開始
				//=========================================================
				case STEP.RESULT_BEGIN:
					// The background camera switches to a solid-colour clear before the result
					// effect starts.
					GameObject.Find("BgCamera").GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
					m_guiCtrl.StartResultEffect(m_gameData, this);
					m_step = RhythmController.STEP.RESULT_WAIT;
					break;
				//=========================================================
				// リザルト表示待ち
				//=========================================================
				case STEP.RESULT_WAIT:
					// Once the result effect ends, the BGM is stopped, the background is hidden if
					// it exists and the GUI is cleared before the stories begin.
					if (!m_guiCtrl.isPlayResultEffect()) {
						m_step = STEP.STORY_MAKE_LIST;
						AdxSoundManager.GetInstance(true).Stop(AdxSoundManager.CueSheetType.BGM);
						if (m_bgObject) {
							m_bgObject.gameObject.SetActive(false);
						}
						m_guiCtrl.AllClear();
					}
					break;
				case STEP.STORY_MAKE_LIST:

					// 獲得カードのうち未所持のものを表示用リストに登録
					foreach (MusicalData.RewardData rewardData in m_gameData.GetEnableRewardList(AssetData.TYPE.CARD)) {
						if (!Singleton<UserStatus>.GetInstance().IsAlreadyObtainedCard(rewardData.mstId)) {
							CardData addCardData = (CardData)(Singleton<UserStatus>.GetInstance().cardPictorialTable[rewardData.mstId]);
							m_dispStoryCardList.Add(addCardData);
						}
						CardData playUpdatedObtainedCardData = new CardData();
						playUpdatedObtainedCardData.mstId = rewardData.mstId;
						Singleton<UserStatus>.GetInstance().AddCardPictorial(playUpdatedObtainedCardData);
					}

					// ホストなしの場合はテストデータを割り当てておく
					if (MonoSingleton<RequestManager>.GetInstance().isNoHost) {
						// With no host, the reward list is replaced by one test card, so exactly
						// one story plays.
						m_dispStoryCardList.Clear();
						m_dispStoryCardList.Add(CardData.getTestData(0));
					}

					// The index starts at -1 because STORY_START increments it before use, so the
					// first card shown is at index 0.
					m_currentStoryIndex = -1;
					m_step = STEP.STORY_START;
					break;
				//=========================================================
				// ストーリー開始
				//=========================================================
				case STEP.STORY_START:
					// Waits while a request is running. With two cards the index goes -1→0 (first
					// story), 0→1 (second story), then 1→2, which fails the Count test and moves
					// to tips.
					if(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) == false)
					{
						m_currentStoryIndex++;
						// リスト内の全てのカードが表示されたら終わり
						if (m_dispStoryCardList.Count > m_currentStoryIndex) 
						{
							// バトルゲームならストーリーの前にUIを非活性に
							if (SelRhythmMusicalController.isTapGame) {
								// In a tap game, the game UI is hidden before each story.
								TapGameController.SetVisible(false);
							}
							// ストーリー再生処理を開始
							m_isPlayingStory = true;
							m_cardNewbieScene.Init(m_dispStoryCardList[m_currentStoryIndex]);
							m_cardNewbieScene.CallStartScene();

							m_step = STEP.STORY_PLAY_WAIT;
						}
						else
						{
							m_step = STEP.TIPS_START;
						}
					}

					break;
				//=========================================================
				// ストーリー再生終了待ち
				//=========================================================
				case STEP.STORY_PLAY_WAIT:
					if (!m_isPlayingStory) {
						m_step = STEP.STORY_START;
					}
					break;
				//=========================================================
				// TIPS開始
				//=========================================================
				case STEP.TIPS_START:
					// Tip choice: a finished run with an S clear gets the success tip. Otherwise,
					// during an event, Random.Range(0, 2) with int bounds returns 0 or 1, so there
					// is a 1-in-2 chance of a tip chosen by config type. Both DRAMA and POINT
					// select DRAMA_CHANCE, and in every other case m_useArrayIndex keeps its
					// earlier value.
					m_cardNewbieScene.gameObject.SetActive(false);
					// クリアしているなら
					if (m_gameData.m_isFinish && m_gameData.scoreClearType == MusicalData.ClearType.S) {
						m_tipsController.m_useArrayIndex = (int)TipsController.ADVERTISING_TYPE.RESULT_SUCCESS;
					}
					// イベント中なら
					else if (EventDataAccessor.Common.isEventEnable && UnityEngine.Random.Range(0, 2) == 0) {
						switch (EventDataAccessor.Common.configType) {
							case EventDataAccessor.ConfigType.SCORE:
								m_tipsController.m_useArrayIndex = (int)TipsController.ADVERTISING_TYPE.SCORE_CHANCE;
								break;
							case EventDataAccessor.ConfigType.DRAMA:
								m_tipsController.m_useArrayIndex = (int)TipsController.ADVERTISING_TYPE.DRAMA_CHANCE;
								break;
							case EventDataAccessor.ConfigType.POINT:
								m_tipsController.m_useArrayIndex = (int)TipsController.ADVERTISING_TYPE.DRAMA_CHANCE;
								break;
						}
					}
					m_tipsController.gameObject.SetActive(true);
					m_step = STEP.TIPS_WAIT;
					break;
				//=========================================================
				// TIPS 終了待ち
				//=========================================================
				case STEP.TIPS_WAIT:
					// The tips panel decides when the scene leaves for the menu.
					if (m_tipsController.IsFinish()) {
						m_step = STEP.GOTO_MENU;
					}
					break;
				//=========================================================
				// メニューへ遷移
				//=========================================================
				case STEP.GOTO_MENU:
					// Rhythm over
					// RHYTHMVOL
					// 音を手動で止める
					AdxSoundManager.GetInstance(true).Stop(AdxSoundManager.CueSheetType.BGM);

					// 同時に鳴れる音もデフォルトに戻しておく
					AdxSoundManager.GetInstance(true).limitConcurrentEnable = AdxSoundManager.limitConcurrentEnableDefault;

					// Sound teardown happens before the next scene is chosen: the BGM is stopped,
					// the concurrency limit goes back to its default, the volume is saved and the
					// sound controller is disposed.
					AdxSoundManager.GetInstance(true).SaveVolume();
					m_soundCtrl.DisposeSound();

					// キャリブレーション相当
					if(m_calibrationMode != RhythmGameData.CalibrationMode.OFF)
					{
						// オプション設定に戻る
						EtcMenuData.GetInstance().currentModeType = EtcMenuMainController.MODE_TYPE.OPTION;
						// Calibration is checked first, so it takes priority over any tutorial
						// mode and always returns to the options screen of EtcMenu.
						MoveScene = "EtcMenu";
					}
					// リズム遊び方
					else if (m_tutorialMode == RhythmGameData.TutorialMode.EXPLANATION) {
						if (m_tutorialModeSub == RhythmGameData.TutorialModeSub.FORE) {
							// Finishing the first half of how-to-play records tutorial MAIN003 on
							// the server and moves to TutorialStory2. The second half reloads
							// Rhythm instead.
							MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN003, false, true, false);
							MoveScene = "TutorialStory2";
						}
						// Rhythm over
						// 練習のときはリズムに戻る
						else
						{
							MoveScene = "Rhythm";
						}
					}
					else if (m_tutorialMode == RhythmGameData.TutorialMode.PRACTICE) {
						MoveScene = "CardMain";
					} else {	// 通常は未プレイになったミュージカルを解放リストとして管理しておく
						// Normal play rebuilds the list of musicals unlocked by this run, starting
						// from an empty list.
						RhythmRamData.GetInstance().isMusicalListUpdateSkip = false;
						RhythmRamData.GetInstance().openMusicalDataList.Clear();
						// プレイ前のデータを引いて差分を作る
						RhythmSnapGameData snapGameData = new RhythmSnapGameData();
						// Snapshots the current user state and subtracts the pre-game snapshot.
						// Musicals from that difference whose play status is still NO_PLAY are
						// queued as newly opened.
						snapGameData.SnapParameter(UserStatus.GetInstance(), m_gameData.m_preGameData.m_leaderCharaId);
						snapGameData.Sub(m_gameData.m_preGameData);
						// 差分から未プレイを列挙（次解放候補）
						foreach (RhythmSnapGameData.MusicalSnapData snapData in snapGameData.m_musicalSnapData) {
							MusicalGameData musicalGameData = UserStatus.GetInstance().musicalGameDataList.Find(item => item.mm_mstID == snapData.mm_mstID);
							if (musicalGameData != null && musicalGameData.md_playStatus == MusicalData.PlayStatus.NO_PLAY) {
								RhythmRamData.GetInstance().openMusicalDataList.Add(musicalGameData);
							}
						}
						// segmentRatio maps segment i to i, so the sort orders by segment value
						// ascending. For example, segments 3 and 1 compare as 3 - 1 = 2, which
						// puts the segment-1 musical first. List.Sort is not stable, so equal
						// segments may swap places.
						int[] segmentRatio = { 0, 1, 2, 3, 4 };
						RhythmRamData.GetInstance().openMusicalDataList.Sort((a, b) => segmentRatio[(int)a.mm_segment] - segmentRatio[(int)b.mm_segment]);
						//章会話のメインストーリー開通確認用データ呼び出し
						RhythmRamData.GetInstance().m_mainQuestClearInfoList = null;
						// m_mainQuestClearInfoList stays null when the source list is null.
						// Otherwise both lists are copied into new List instances.
						// m_mainStoryOldData is reset and filled only when clear info exists, and
						// otherwise keeps its earlier value.
						if( UserStatus.GetInstance().mainQuestClearInfoList != null )
						{
							// ローカル変数に保持
							RhythmRamData.GetInstance().m_mainQuestClearInfoList = new List<PlayerData.MainQuestInfo>( UserStatus.GetInstance().mainQuestClearInfoList );
							RhythmRamData.GetInstance().m_mainStoryOldData	= null;
							if( UserStatus.GetInstance().musicalFinishResult != null 
								&& UserStatus.GetInstance().musicalFinishResult.mainStoryOldData != null )
							{
								RhythmRamData.GetInstance().m_mainStoryOldData = new List<MusicalData.StoryKeyData>( UserStatus.GetInstance().musicalFinishResult.mainStoryOldData );
							}
						}
					}
					// The scene fades out here. Loading waits in GOTO_MENU_WAIT until the fade has
					// stopped.
					m_fadeAnime.Play("RhythmFadeShow");
					m_step = RhythmController.STEP.GOTO_MENU_WAIT;
					break;
				//=========================================================
				// メニューへ遷移
				//=========================================================
				case STEP.GOTO_MENU_WAIT:
					// Loads MoveScene only after the fade has stopped, then resets the step to NO.
					if (m_fadeAnime.isPlaying == false) {
						Application.LoadLevel(MoveScene);
						m_step = STEP.NO;
					}
					break;
				//=========================================================
				// ポーズから戻ってきたときの待機時間
				//=========================================================
				case STEP.RESUME_WAIT:
					break;
				//=========================================================
				// 失敗演出
				//=========================================================
				case STEP.FAILED_EFFECT:
					// Plays the game-over sound, resets skill effects and starts
					// UpdateFailedEffect as a coroutine. FAILED_EFFECT_WAIT does nothing, so the
					// next step comes from outside this switch.
					AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "jng_gameover01", false);
					ResetSkillEffect();
					StartCoroutine(UpdateFailedEffect());
					m_step = RhythmController.STEP.FAILED_EFFECT_WAIT;
					break;
				case STEP.FAILED_EFFECT_WAIT:
					break;
			}
			// Pause is refused while sound preparation is unfinished, except in START_TUTORIAL,
			// where UpdateTutorial's decision stands.
			if (m_step != STEP.START_TUTORIAL && !m_soundCtrl.IsPrepareFinish) {
				isPauseEnable = false;
			}
			// The final pause permission is pushed to the GUI every frame, whichever step ran.
			m_guiCtrl.SetPauseButtonEnable(isPauseEnable);
			CheckOtherAudioPlaying();
			change_auto_play = false;
			change_end_play = false;
			change_start_mc = false;
			SetDispConnect();
		}

		/// <summary>
		/// Sets the disp connect.
		/// </summary>
		private void SetDispConnect() 
		{
			// リクエスト中だけ表示しておく
			if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) || m_step == STEP.UPLOAD_RESULT_WAIT || m_step == STEP.START_WAIT) {
				if (m_goConnect.activeSelf == false) {
					m_goConnect.SetActive(true);
				}
			} else {
				if (m_goConnect.activeSelf == true) {
					m_goConnect.SetActive(false);
				}
			}
		}
	}
}
