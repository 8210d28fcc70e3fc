/*
 * Runs the musical selection scene. Awake and Start wire the song, friend, casting and matching
 * sub-controllers to callbacks here and queue player and musical list requests. StartPrepareAction
 * then waits for those requests, checks CPK files and reveals the song selector behind a tap
 * guard. From the song list the flow moves to the friend, casting or matching screen; each move
 * switches which sub-controller GameObject is active and stores in m_returnCallBack where the
 * header back button leads. The matching path and GoToMusicalMode both end in RequestStartMusical,
 * which saves the choice to RhythmRamData, shows mini tutorials and waits for sound loading. Debug
 * popup callbacks write RhythmTestData, and the static NoHost methods seed UserStatus and
 * MasterStatus locally when there is no session key or isNoHost is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

namespace Rhythm
{
	/// <summary>
	/// Scene-level component that owns the selection flow. Its public fields are assigned in the
	/// scene, and the sub-controllers call back into it through the delegates that Awake sets.
	/// </summary>
	public class SelMusicalManager : MonoBehaviour
	{
		// RhythmRamData.tutorialType のうちAPの倍率を使える値
		public enum MODE { NORMAL, CASTING }
		// 選択パートのコントローラー
		public SelRhythmSoundContoroller m_selSoundController;
		/// <summary>
		/// Song selector. Its m_decideMusicalData is the decided musical that casting, friend,
		/// matching and start all read, so it has to be set before any of those screens opens.
		/// </summary>
		public SelRhythmMusicalController m_selRhythmMusical;
		/// <summary>
		/// Friend selector. Its currentFriendId goes to casting on the normal path and is looked up
		/// in musicalFriendActorList by RequestStartMusical.
		/// </summary>
		public SelRhythmFriendContoroller m_selRhythmFriend;
		/// <summary>
		/// Deck selector. CurrentDeckIndex indexes UserStatus.playerDecks in GoToMusicalMode and
		/// GoToMatchingInfo, and GoToCasting reassigns its m_selectFinishDelegate on each path.
		/// </summary>
		public SelRhythmCastingController m_selRhythmCasting;
		/// <summary>
		/// Matching info screen, opened only through OnFinishedFadeOutByMatchingInfo. Its
		/// IsConnecting result also keeps the connecting indicator on.
		/// </summary>
		public SelMatchingInfoController m_selMatchingInfo;
		/// <summary>
		/// Download screen. Start hides it, OnFinishedFadeOutByDonwLoad shows it, and GoToSelecotr
		/// hides it again.
		/// </summary>
		public DownloadDispMain m_downloadDispMain;

		/// <summary>
		/// Shared header and footer menu. Init and InitTitle are called again on every screen
		/// switch, and SetReturnDelegate routes its back button to SetReturn.
		/// </summary>
		public MenuCommonDisp	m_menuDisp;

		/// <summary>
		/// Fade overlay. Its completion callback performs the actual screen switch for the download
		/// and matching paths.
		/// </summary>
		public PanelFadeAction m_fadeFilter;

		/// <summary>
		/// Connecting window, turned on and off each frame by SetDispConnect.
		/// </summary>
		public GameObject m_goConnect;

		// タップ受付抑制オブジェクト
		public GameObject m_GuardMask;

		/// <summary>
		/// Background root. Awake swaps its TextureBG and TextureBG2 children depending on the
		/// perform master type.
		/// </summary>
		public Transform m_uiRootBack;

		/// <summary>
		/// Target of the header back button. GoToCasting and GoToFriend set it and SetReturn
		/// invokes it; it stays null until the first transition, so back does nothing on the
		/// initial song list.
		/// </summary>
		private ReturnCallBack m_returnCallBack;

		// ダイアログの選択結果
		private int		m_dialogResultIndex = -1;

		/// <summary>
		/// While true, RequestStartMusical skips the mini tutorials and the note scan.
		/// GoToMatchingInfo sets it even when its deck check then fails, and it stays true until
		/// RequestStartMusical clears it.
		/// </summary>
		private bool m_matchingFlag;

		// 簡易チュートリアルコントローラ
		public SimpleDialogCtrl m_cmnDialog;
		/// <summary>
		/// Mini tutorial popup. Callers call Setting with a type and then poll
		/// gameObject.activeSelf until the popup deactivates itself.
		/// </summary>
		public MiniTutorialCtrl m_miniTutorialCtrl;

		/// <summary>
		/// StartPrepareAction treats the fade-in as finished only once this panel's alpha is
		/// exactly 0.
		/// </summary>
		public UIPanel m_fadePanel;

		/// <summary>
		/// Copy of RhythmRamData.tutorialType, taken in Awake after the LAST override. Later writes
		/// to tutorialType, such as LAST_PLACTICE in RequestStartMusical, do not change this copy.
		/// </summary>
		private int m_tutorialMode;

		/// <summary>
		/// Keeps the connecting indicator on while a coroutine is preparing, including the gaps
		/// between requests.
		/// </summary>
		private bool		m_isDispConnecting = false;

		/// <summary>
		/// Parameterless callback type used for m_returnCallBack.
		/// </summary>
		delegate void ReturnCallBack();

		/// <summary>
		/// Mini tutorial types found in the chosen musical's note data.
		/// GetTutorialListFromMusicalJson builds it only while it is null, so later starts in the
		/// same scene instance reuse the first list.
		/// </summary>
		private List<MiniTutorialCtrl.TYPE> tutorialList;

		/// <summary>
		/// Decides whether StartPrepareAction shows the combo reward tutorial, and with it which
		/// InitDrum calls run there.
		/// </summary>
		private bool m_isDispMiniTutorialByComboReward = false;

		/// <summary>
		/// Debug result rank choices. The values run from 0 in declaration order, so the index of a
		/// name in Enum.GetNames equals its enum value, which the popup callbacks rely on.
		/// </summary>
		public enum DebugClearType
		{
			NO = 0,
			D,
			C,
			B,
			A,
			S,
			OverS
		}

		/// <summary>
		/// Debug combo state for the result screen, mapped from popup labels by name index in the
		/// same way as DebugClearType.
		/// </summary>
		public enum DebugComboStatus
		{
			NO = 0,
			FULL,
			PERFECT
		}

		/// <summary>
		/// Debug simulate mode. Any value other than NO makes GoToCasting and GoToFriend start
		/// SimulateByComboReward instead of opening their screens.
		/// </summary>
		public enum SimulateType
		{
			NO = 0,
			SINGLE,
			SEGMENT,
			GROUP,
			MODE,
			ALL,
		}

		// シミュレートで回した時に、一時的にここに保存し、最後にCSVに書き出す
		private int[,] m_simulateTemporary;
		/// <summary>
		/// Per-item counts. Rows are the combo reward slots plus a final row for the MC reward, and
		/// columns follow mm_allComboRewardList; m_simulateTemporary keeps the same rows but counts
		/// per rarity.
		/// </summary>
		private int[,] m_simulateTemporary2;	// アイテム別
		/// <summary>
		/// Sentinel meaning the simulate dialog has not been answered yet.
		/// </summary>
		private static readonly int INVALID_DIALOG_RESULT = 99;
		/// <summary>
		/// Written by SimulateByComboRewardDialog and starts at the sentinel.
		/// </summary>
		private int m_simulateByComboRewardDialogResult = INVALID_DIALOG_RESULT;


		//-----------------------------------------------------------------------
		/*!
		 * @brief Awake関数
		 * @param なし
		 * @return なし
		 */	//---------------------------------------------------------------------
		private void
		Awake()
		{
			SettingByNohost();
			// シアターコンポーネント初期化
			Singleton<TheaterComponent>.GetInstance().Init();

			// ステップ８までチュートリアルがクリアされていて、リズムチュートリアルが完了してない場合
			if (Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN008) &&
			    !Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN009) )
			{
				// Forces the final rhythm tutorial mode when main tutorial step 8 is complete but
				// step 9 is not. This has to happen before tutorialType is copied into
				// m_tutorialMode just below.
				Singleton<RhythmRamData>.GetInstance().tutorialType = (int)RhythmController.TutorialMode.LAST;
			}

			// Every tutorial check in this class reads this copy, and the three selection
			// controllers receive the same value below.
			m_tutorialMode = Singleton<RhythmRamData>.GetInstance().tutorialType;

			// 選択パートのコントローラーに参照設定
			m_selRhythmCasting.m_selectFinishDelegate = this.GoToMusicalMode;
			// Finishing the friend screen moves on to casting.
			m_selRhythmFriend.m_selectFinishDelegate = this.OnFriendSelectFinished;
			m_selMatchingInfo.m_selectFinishDelegate = this.GoToMusicalMode;
			m_selRhythmMusical.m_tutorialMode = m_tutorialMode;
			m_selRhythmFriend.m_tutorialMode = m_tutorialMode;
			m_selRhythmCasting.m_tutorialMode = m_tutorialMode;

			m_menuDisp.SetBgAsset("cmn_bg_musical01");
			// Default menu layout for the song list. GoToSelecotr restores the same Init arguments
			// when it returns here.
			m_menuDisp.Init( false, true, true, true );
			m_menuDisp.InitTitle( true, " ", true );
			// The handler is passed as a string name, and renaming SetReturn would not update that
			// string.
			m_menuDisp.SetReturnDelegate(this, "SetReturn");
			m_menuDisp.SetHeaderEpDisp( false );
			m_menuDisp.SetHeaderTpDisp( true );

			// 通信中ウィンドウを非表示
			m_goConnect.SetActive (false);

			// In the final tutorial the menu is reinitialised with fewer parts, footer badge
			// checks are switched off, and the title slide collider is disabled so it cannot be
			// tapped.
			if (m_tutorialMode == (int)RhythmController.TutorialMode.LAST) {
				m_menuDisp.Init(false, false, false, true);
				Transform trans = m_menuDisp.transform.SafeFind("Footer/FunctionFrame");
				if (trans != null) {
					MenuFunctionBtnCtrl fCtrl = trans.GetSafeComponent<MenuFunctionBtnCtrl>();
					if (fCtrl != null) {
						fCtrl.isNoBadgeCheck = true;
					}
				}

				Transform tlTrans = m_menuDisp.transform.SafeFind("LeftAnchor/TitleFrameBase/SlideCase");
				tlTrans.GetComponent<BoxCollider>().enabled = false;
			}

			// Looks up the perform master of the last played musical id. A null result leaves the
			// default background in place.
			MasterData.PerformMst performMst = Singleton<MasterStatus>.GetInstance().GetPerformMst(Singleton<RhythmRamData>.GetInstance().playMusicalId);
			if(null != performMst)
			{
				// select becomes true for perform type 2, or for type 3 while an event is enabled
				// with DRAMA or POINT config. The two type-3 branches differ only in the config
				// type they accept.
				bool select = false;
				if (performMst.type == 2) {
					select = true;
				} else if (performMst.type == 3 && 
						EventDataAccessor.Common.isEventEnable &&
						EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA) {
						select = true;
				} else if (performMst.type == 3 && 
						EventDataAccessor.Common.isEventEnable &&
						EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.POINT) {
						select = true;
				}

				if ( select == true )
				{
					// Hides the default background texture and shows the alternate one.
					m_uiRootBack.FindChild("TextureBG").gameObject.SetActive(false);
					m_uiRootBack.FindChild("TextureBG2").gameObject.SetActive(true);
				}
			}

		}

		//-----------------------------------------------------------------------
		/*!
		 * @brief Start関数
		 * @param なし
		 * @return なし
		 */	//---------------------------------------------------------------------
		private void
		Start()
		{
			// チーム選択は非アクティブしておく
			m_selRhythmFriend.gameObject.SetActive( false );
			// Every selection screen starts hidden. StartPrepareAction shows the song selector
			// only once its data is ready.
			m_selRhythmCasting.gameObject.SetActive( false );
			m_selRhythmMusical.gameObject.SetActive( false );
			m_downloadDispMain.gameObject.SetActive(false);
			m_selMatchingInfo.gameObject.SetActive(false);

			// プレイヤー情報を更新する
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
			// These requests are queued without waiting. StartPrepareAction polls GetIsRequesting
			// until all of them have finished.
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBannerList( true, true, true ); 
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(true, true, true);

			MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial( m_tutorialMode == (int)RhythmController.TutorialMode.LAST, true, true );
			// ミュージカルリストを更新する
			if ( !Singleton<RhythmRamData>.GetInstance ().isMusicalListUpdateSkip ) {
				// When isMusicalListUpdateSkip is set, both the list request and the home BGM
				// restart are skipped. StartPrepareAction clears the flag again after setup.
				MonoSingleton<RequestManager>.GetInstance().RequestMusicalList(true, true, true);
				// ＳＥ(ＢＧＭ)をループ再生する
				AdxSoundManager.GetInstance(true).PlayBgm("bgm_home01", true );
			}
			// ミュージカルのブーストリストを更新する
			MonoSingleton<RequestManager>.GetInstance().RequestMusicalBoostList(true, true, true);

			// Seeds event data in no-host mode. SettingByNohost has already set a session key by
			// now, so this branch runs through isNoHost being true.
			SettingEventByNohost();

			// タップガードマスクを表示する
			m_GuardMask.SetActive(true);
			// The guard mask blocks taps until the last step of StartPrepareAction removes it.
			StartCoroutine(StartPrepareAction());
		}

		/// <summary>
		/// Waits in stages: requests finish, menu assets arrive, CPK files are checked, the song
		/// selector sets up and fades in, and the optional combo reward tutorial runs. Only then is
		/// the tap guard removed. The early exit on a null group list leaves the guard mask up and
		/// m_isDispConnecting true.
		/// </summary>
		public IEnumerator StartPrepareAction()
		{
			m_isDispConnecting = true;

			// GetIsRequesting(false) covers every request queued in Start and in the NoHost setup.
			while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
			{
				// 通信が終わってから
				yield return null;
			}

			// Header assets have to be loaded before InitPlayerStateDisp can fill them.
			while (m_menuDisp.GetIsReceivedAssets() == false)
			{
				yield return null;
			}

			// メニュー画面のヘッダー情報を更新する
			m_menuDisp.InitPlayerStateDisp();

			// 現在の時刻を取得する
			int nowTime = Singleton<UserStatus>.GetInstance().playerBasic.now();

			// グループIDのリストを取得する
			List<int> groupIdList = Singleton<UserStatus>.GetInstance().GetMusicalGroupIdList( MusicalData.Type.NO, null );

			if ( groupIdList == null )
			{
				Debug.LogWarning( "groupIdList = null. break coroutine StartPrepareAction." );
				yield break;
			}

			// For every musical group, only CPK entries with download_stage 0 get an existence
			// check here. Other stages are left alone at this point.
			for ( int i = 0; i < groupIdList.Count; i++ )
			{
				// 該当グループのCPKファイルの情報を取得する。グループ内は両方同じはず。
				List<MasterData.CpkVersion> cpkList = UserStatus.GetMusicalCpkVersionListByGroupID( groupIdList[ i ], nowTime );

				// CPKファイルのDLチェックと処理
				foreach ( MasterData.CpkVersion cpk in cpkList )
				{
					Debug.Log("[] CheckExistCpkFile Target : " + cpk.cpk_file_name);
					if ( cpk.download_stage == 0 )
					{
						Debug.Log("[] CheckExistCpkFile SelfDL : " + cpk.cpk_file_name);
						// The checks run asynchronously, and the wait on
						// IsFinishCheckExistCpkFileAll below gathers them.
						AdxFileManager.GetInstance(true).CheckExistCpkFile( cpk.cpk_file_name );
					}
				}
			}

			// ミニチュートリアルコンボ報酬を表示するか

			bool isMainQuestClearEffct = Singleton<RhythmRamData>.GetInstance().hasMainQuestClearInfo;
			// The tutorial needs no pending main quest clear info and more than one NORMAL group.
			// For example, two groups and no clear info give true before the IsDispTutorial check.
			m_isDispMiniTutorialByComboReward = !isMainQuestClearEffct && Singleton<UserStatus>.GetInstance().GetMusicalGroupIdList(MusicalData.Type.NORMAL).Count > 1;
			// The &= keeps the flag false when the combo reward tutorial no longer needs to be
			// shown.
			m_isDispMiniTutorialByComboReward &= MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.MUSICAL_COMBO_REWARD);

			if (m_isDispMiniTutorialByComboReward) {
				// プレイしたミュージカル全種（３種)をプレイ済みにしないとチュートはスキップする
				// (３種類あれば１回プレイしたセグメントは必ず含まれているはず)
				var prevPlaySegment = Singleton<RhythmRamData>.GetInstance().selectedSegment;
				// A previous tap game play, stored as the TAPGAME segment by RequestStartMusical,
				// also suppresses the tutorial.
				if (prevPlaySegment == MusicalData.Segment.TAPGAME) {
					// tap gameもチュートスキップ
					m_isDispMiniTutorialByComboReward = false;
				}
			}

			// 該当グループのCPKファイル情報をすべて取得完了するまで待つ
			while ( !AdxFileManager.GetInstance(true).IsFinishCheckExistCpkFileAll() )
			{
				yield return null;
			}

			// アイコンがタップ可能であること、上下スクロールバー両方のセットアップが終わりるまで待つ
			m_selRhythmMusical.SetupMusicalGameData( !Singleton<RhythmRamData>.GetInstance().isMusicalListUpdateSkip );
			// スキップフラグを初期化
			Singleton<RhythmRamData>.GetInstance().isMusicalListUpdateSkip = false;

			// 現在のミュージカルのDrum初期化
			// スクロール初回セットアップ時のジャケット切り替えアニメーションを抑制
			// 要チェック：InitDrumの後に行うと局面コンボ２回表示バグが発生した
			if (m_isDispMiniTutorialByComboReward) {
				// Drum index 0 is set now without the selected flag; index 1 with the flag follows
				// after the tutorial closes.
				m_selRhythmMusical.InitDrum (0, false);
			}

			// Waits for the selector to report setup finished before activating it.
			while (!m_selRhythmMusical.isSetupFinish)
			{
				yield return null;
			}

			// 選択画面を表示する
			m_selRhythmMusical.gameObject.SetActive( true );

			// フェードインまで待つ
			while( (m_fadePanel.alpha != 0) || (!m_selRhythmMusical.isStartEffectFinish) ){
				yield return null;
			}
			// The connecting indicator turns off only after the fade alpha reaches 0 and the
			// selector's start effect has ended.
			m_isDispConnecting = false;

			if (m_isDispMiniTutorialByComboReward) {
				// Shows the combo reward tutorial and polls until its GameObject deactivates.
				m_miniTutorialCtrl.Setting(MiniTutorialCtrl.TYPE.MUSICAL_COMBO_REWARD, true);
				while (m_miniTutorialCtrl.gameObject.activeSelf) {
					yield return null;
				}
				// 選択時フラグをtrueにして、ジャケットを切り替えさせる
				m_selRhythmMusical.InitDrum (1, true);
			}

			// タップガードマスクを非表示する
			m_GuardMask.SetActive(false);
		}


		//-----------------------------------------------------------------------
		/*!
		 * @brief Update関数
		 * @param なし
		 * @return なし
		 */	//---------------------------------------------------------------------
		private void
		Update()
		{
			// 通信中表示を更新
			SetDispConnect();
			// The C key starts the selector's consistency check coroutine and passes in this
			// manager.
			if (Input.GetKeyDown(KeyCode.C))
			{
				StartCoroutine(SelRhythmMusicalController.CheckConsistency(this));
			}
		}

		// チーム選択画面から次へ進む
		void OnFriendSelectFinished()
		{
			// The friend path always enters casting as a non tap-game flow, so the chosen friend
			// id is used there.
			this.GoToCasting(false);
		}


		//-----------------------------------------------------------------------
		/*!
		* @brief カスト選択画面に移動する.
		* @param なし.
		* @return なし.
		*/	//---------------------------------------------------------------------
		public void GoToCasting(bool isTapGame = false)
		{
			// MakeDictionary runs on every entry to casting, before the simulate check.
			m_selRhythmCasting.MakeDictionary();
			// Only SimulateType.NO opens the casting screen. Any other value hands the decided
			// musical to SimulateByComboReward.
			switch (Singleton<RhythmTestData>.GetInstance().simulatePlayType)
			{
				case SelMusicalManager.SimulateType.NO:
					// Outside the final tutorial the header name plate is hidden and the menu
					// switches to the casting layout; GoToSelecotr shows the plate again.
					if (m_tutorialMode != (int)RhythmController.TutorialMode.LAST) {
						m_menuDisp.transform.FindChild("Header/NameBase").gameObject.SetActive(false);
						m_menuDisp.Init(true, true, false, true);
					}

					// チーム選択タイトルのみ表示
					m_menuDisp.InitTitle(true, "チーム選択", true);

					// 音楽選択画面の非表示
					m_selRhythmMusical.gameObject.SetActive(false);
					// The friend screen is hidden as well, because casting can be reached from the
					// song list or from the friend screen.
					m_selRhythmFriend.gameObject.SetActive(false);
	
					// カスト選択画面を表示する
					m_selRhythmCasting.gameObject.SetActive(true);

					// isScore is true when a SCORE-config event is enabled and the decided musical
					// is an EVENT musical.
					bool isScore = EventDataAccessor.Common.isEventEnable &&
						EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE &&
						m_selRhythmMusical.m_decideMusicalData.mm_type == MusicalData.Type.EVENT;
					// Tap game and score-event paths pass friend id 0, and back leads straight to
					// the song list; a score event also finishes into GoToMatchingInfo. Every
					// other path passes the current friend, and back returns to the friend screen.
					if(isTapGame)
					{
						m_selRhythmCasting.UpdateParameter(m_selRhythmMusical.m_decideMusicalData, 0);
						if( isScore )
						{
							m_selRhythmCasting.m_selectFinishDelegate = new SelRhythmCastingController.FinishDelegate(GoToMatchingInfo);
						}
						else
						{
							m_selRhythmCasting.m_selectFinishDelegate = this.GoToMusicalMode;
						}
						m_returnCallBack = GoToSelecotr;
					}
					else if( isScore )
					{
						m_selRhythmCasting.UpdateParameter(m_selRhythmMusical.m_decideMusicalData, 0);
						m_selRhythmCasting.m_selectFinishDelegate = new SelRhythmCastingController.FinishDelegate(GoToMatchingInfo);
						m_returnCallBack = GoToSelecotr;
					}
					else
					{
						// Only this path passes the friend chosen on the friend screen.
						m_selRhythmCasting.UpdateParameter(m_selRhythmMusical.m_decideMusicalData, m_selRhythmFriend.currentFriendId);
						m_selRhythmCasting.m_selectFinishDelegate = this.GoToMusicalMode;
						// Back from here returns to the friend screen. Casting is still active
						// when GoToFriend runs, so the friend list is kept as it was.
						m_returnCallBack = GoToFriend;
					}
					break;
				default:
					StartCoroutine(SimulateByComboReward(m_selRhythmMusical.m_decideMusicalData));
					break;
			}
		}

		/// <summary>
		/// タップゲームへ移動
		/// </summary>
		/// <returns></returns>
		public bool GoToTapGame()
		{
			// Switches to the TapGame scene by name and always returns true.
			Application.LoadLevel("TapGame");
			return true;
		}

		//-----------------------------------------------------------------------
		/*!
		* @brief 友情出演画面に移動する.
		* @param なし.
		* @return なし.
		*/	//---------------------------------------------------------------------
		public void GoToFriend()
		{
			// Quick play skips the friend screen and runs a whole offline play cycle in
			// RequestQuickMusical.
			if (Singleton<RhythmTestData>.GetInstance().quickPlay)
			{
				StartCoroutine(RequestQuickMusical(m_selRhythmMusical.m_decideMusicalData));
			}
			else
			{
				switch(Singleton<RhythmTestData>.GetInstance().simulatePlayType)
				{
					case SelMusicalManager.SimulateType.NO:
						if (m_tutorialMode != (int)RhythmController.TutorialMode.LAST) {
							m_menuDisp.Init(true, false, true, true);
						}
						// Checked before casting is hidden below, so returning from casting keeps
						// the current friend list and selection.
						bool isFromCasting = false;
						if (m_selRhythmCasting.gameObject.activeSelf)
						{
							isFromCasting = true;
						}

						// 友情出演選択タイトルのみ表示
						m_menuDisp.InitTitle(true, "友情出演選択", true);
						// Back from the friend screen leads to the song list.
						m_returnCallBack = GoToSelecotr;

						// 音楽選択画面の非表示
						m_selRhythmMusical.gameObject.SetActive(false);

						// 友情出演選択画面を表示する
						m_selRhythmFriend.gameObject.SetActive(true);

						// カスト選択画面の非表示
						m_selRhythmCasting.gameObject.SetActive(false);

						// カスト選択画面からの遷移でなければ友達リストを初期化する
						if( !isFromCasting )
						{
							m_selRhythmFriend.UpdateParameter(m_selRhythmMusical.m_decideMusicalData);
						}
						break;
					default:
						StartCoroutine(SimulateByComboReward(m_selRhythmMusical.m_decideMusicalData));
						break;
				}
			}
		}


		//-----------------------------------------------------------------------
		/*!
		* @brief 選択画面に移動する
		* @param なし.
		* @return なし.
		*/	//---------------------------------------------------------------------
		public void
		GoToSelecotr()
		{
			// Outside the final tutorial this undoes the casting header changes: the name plate
			// comes back and the song-list layout is restored.
			if (m_tutorialMode != (int)RhythmController.TutorialMode.LAST) {
				m_menuDisp.transform.FindChild("Header/NameBase").gameObject.SetActive(true);
				m_menuDisp.Init(false, true, true, true);
			}
			m_menuDisp.gameObject.SetActive( true );
			m_menuDisp.InitTitle(true, " ", true);
			// The selector's bar and jacket are refreshed before it becomes visible again.
			m_selRhythmMusical.UpdateCurrentBar();

			m_selRhythmMusical.ResetJacket(false);

			m_selRhythmMusical.gameObject.SetActive(true);
			m_selRhythmFriend.gameObject.SetActive(false);
			m_selRhythmCasting.gameObject.SetActive(false);
			// Friend, casting and download screens are hidden here; matching info is not touched.
			m_downloadDispMain.gameObject.SetActive(false);
		}
		

		//-----------------------------------------------------------------------
		/*!
		* @brief 曲データからゲーム開始ボタン押下時の処理.
		* @param なし.
		* @return なし.
		*/	//---------------------------------------------------------------------
		public bool
		GoToMusicalMode()
		{
			//ゲームできない
			DeckData deck = Singleton<UserStatus>.GetInstance().playerDecks[m_selRhythmCasting.CurrentDeckIndex];
			// A deck that is not usable for rhythm makes this return false, and nothing is
			// started.
			if( deck.isEnableDeckByRhythm == false )
			{
				return false;
			}

			// The start sequence runs as a coroutine, so true only means it has begun.
			StartCoroutine( RequestStartMusical() );

			return true;
		}

		//-----------------------------------------------------------------------
		/*!
		* @brief ダウンロード画面に移動する
		* @param なし.
		* @return なし.
		*/	//---------------------------------------------------------------------
		public void OnFinishedFadeOutByDonwLoad()
		{
			// Runs when the download fade-out completes: it restarts the home BGM, then leaves the
			// download screen as the only active one, with the menu hidden too.
			AdxSoundManager.GetInstance(true).PlayBgm("bgm_home01", true );

			m_menuDisp.gameObject.SetActive(false);
			m_selRhythmMusical.gameObject.SetActive(false);
			m_selRhythmFriend.gameObject.SetActive(false);
			m_selRhythmCasting.gameObject.SetActive(false);
			m_downloadDispMain.gameObject.SetActive(true);
		}

		//-----------------------------------------------------------------------
		/*!
		* @brief ダウンロード一時遷移
		* @param none.
		* @return none.
		*/	//---------------------------------------------------------------------
		public void GoToDonwLoad()
		{
			// The switch to the download screen waits for this fade's completion callback.
			m_fadeFilter.Begin(0.0f, 1.0f, 0.2f, OnFinishedFadeOutByDonwLoad);
		}

		//-----------------------------------------------------------------------
		/*!
		* @brief ランダムでミュージカルを選ぶ処理
		* @param none.
		* @return none.
		*/	//---------------------------------------------------------------------
		public void GoToRandomMusicalSelect()
		{
			// The selection runs as a coroutine and opens casting when it ends.
			StartCoroutine(RequestRandomMusicalSelect());
		}

		//-----------------------------------------------------------------------
		/*!
		* @brief ミュージカルマッチングに移動する
		* @param なし.
		* @return なし.
		*/	//---------------------------------------------------------------------
		public void OnFinishedFadeOutByMatchingInfo()
		{

			// Starts another fade with an empty completion handler, then swaps screens at once and
			// passes the decided musical and deck index to matching info.
			m_fadeFilter.Begin(0.0f, 1.0f, 0.2f, OnFinishedFadeIn);

			m_selRhythmMusical.gameObject.SetActive(false);
			m_selRhythmFriend.gameObject.SetActive(false);
			m_selRhythmCasting.gameObject.SetActive(false);
			m_selMatchingInfo.gameObject.SetActive(true);
			m_selMatchingInfo.UpdateParameter(m_selRhythmMusical.m_decideMusicalData, m_selRhythmCasting.CurrentDeckIndex);
		}

		//-----------------------------------------------------------------------
		/*!
		* @brief ミュージカルマッチングに移動する
		* @param なし.
		* @return なし.
		*/	//---------------------------------------------------------------------
		public bool GoToMatchingInfo()
		{
			//マッチングフラグ
			DeckData deck = Singleton<UserStatus>.GetInstance().playerDecks[m_selRhythmCasting.CurrentDeckIndex];
			// Set before the deck check, so a failed check still leaves the flag true for the next
			// RequestStartMusical.
			m_matchingFlag = true;
			//ゲームできない
			if (deck.isEnableDeckByRhythm == false )
			{
				return false;
			}
			
			m_menuDisp.Init( false, false, false, true );
			// The screen switch happens in OnFinishedFadeOutByMatchingInfo when this fade
			// completes.
			m_fadeFilter.Begin(0.0f, 1.0f, 0.5f, OnFinishedFadeOutByMatchingInfo);
			return true;
		}

		/// <summary>
		/// Empty completion handler for the fade started in OnFinishedFadeOutByMatchingInfo.
		/// </summary>
		public void OnFinishedFadeIn()
		{

		}

		//-----------------------------------------------------------------------
		/*!
		* @brief 該当ミュージカルのデータダウンロードを促す
		* @param なし.
		* @return なし.
		*/	//---------------------------------------------------------------------
		public void StartDownload()
		{
			// Uses the currently shown musical, not the decided one. It downloads every CPK in
			// that group from the same time-filtered lookup as StartPrepareAction, without the
			// download_stage filter.
			SelectorMusicalData tmpSelect = m_selRhythmMusical.currentMusicalData;
			int nowTime = Singleton<UserStatus>.GetInstance().playerBasic.now();
			List<MasterData.CpkVersion> cpkList = UserStatus.GetMusicalCpkVersionListByGroupID(tmpSelect.UnionData.mm_groupID, nowTime);

			foreach ( MasterData.CpkVersion cpk in cpkList )
			{
				// Each file download is only started here; FinishDownload is the follow-up step.
				AdxFileManager.GetInstance(true).StartDownLoadCpkFile(cpk.cpk_file_name);
			}
		}

		//-----------------------------------------------------------------------
		/*!
		* @brief 該当ミュージカルデータのダウンロードが終わったらシーン更新
		* @param なし.
		* @return なし.
		*/	//---------------------------------------------------------------------
		public void FinishDownload()
		{
			// Refreshes the menu through a coroutine so it can wait first.
			StartCoroutine (RefreshScene ());
		}

		IEnumerator RefreshScene()
		{
			// After a one-second wait, the menu leaves the music-select change state and is
			// reactivated.
			yield return new WaitForSeconds (1.0f);
			m_menuDisp.SetChangeMusicSel (false);
			m_menuDisp.gameObject.SetActive(true);
		}

		public void SetReturn()
		{
			// Does nothing until a transition has set m_returnCallBack.
			if (m_returnCallBack != null )
			{
				m_returnCallBack();
			}
        }

		//-----------------------------------------------------------------------
		/*!
		* @brief 選択決定時の処理
		* @param none.
		* @return none.
		*/	//---------------------------------------------------------------------
		IEnumerator RequestStartMusical()
		{
			// 一時停止を待つ
			// 同期・非同期を場合分けせず、一定時間待つと固まる時があるから。
			yield return null;

			// ＢＧＭを止める
			AdxSoundManager.GetInstance (true).Stop (AdxSoundManager.CueSheetType.BGM);

			// 友達情報
			PlayerData.Friend selectFriend = null;
			// Tap game and score-event musicals play without a friend and reset the random musical
			// id to 0. Otherwise the friend is found by id; Find returns null for a missing id,
			// which saves friend id 0 below.
			if( SelRhythmMusicalController.isTapGame || 
					(	EventDataAccessor.Common.isEventEnable && 
						EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE && 
						m_selRhythmMusical.m_decideMusicalData.mm_type == MusicalData.Type.EVENT ) )
			{
				selectFriend = null;
				EventDataAccessor.Score.SetRandomMusicalMstId(0);
			}
			else
			{
				selectFriend = Singleton<UserStatus>.GetInstance().musicalFriendActorList.Find(item => item.id == m_selRhythmFriend.currentFriendId);
			}

			// ログインチェックを挟む
			MonoSingleton<RequestManager>.GetInstance().RequestLoginCheck(true, true, true);
			// The login check has to complete before the choice is saved.
			while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
			{
				// 通信が終わってから
				yield return null;
			}

			// Waits for the casting decide particle effect to finish.
			while(m_selRhythmCasting.isFinishDecideParticle == false){
				yield return null;
			}

			// 保存する
			Singleton<RhythmRamData>.GetInstance().playMusicalId = m_selRhythmMusical.m_decideMusicalData.mm_mstID;
			// The game data held in UserStatus for this id is preferred; the decided data is the
			// fallback when none is found.
			MusicalGameData playMusicalData = Singleton<UserStatus>.GetInstance().GetMusicalGameData(Singleton<RhythmRamData>.GetInstance().playMusicalId);
			if (playMusicalData == null) {playMusicalData = m_selRhythmMusical.m_decideMusicalData;}

			// For the tap game the TAPGAME segment is stored, and StartPrepareAction uses it later
			// to skip the combo reward tutorial.
			Singleton<RhythmRamData>.GetInstance().selectedSegment = SelRhythmMusicalController.isTapGame ? MusicalData.Segment.TAPGAME : playMusicalData.mm_segment;
			Singleton<RhythmRamData>.GetInstance().selectDeckIndex = m_selRhythmCasting.CurrentDeckIndex;
			Singleton<RhythmRamData>.GetInstance().selectFriendId = selectFriend != null ? selectFriend.id : 0;

			// Matching and tap-game starts skip every mini tutorial and the note scan.
			if( !m_matchingFlag && !SelRhythmMusicalController.isTapGame )
			{
				// MASTER rank or above shows the MUSICAL_PLAYING tutorial when IsDispTutorial
				// allows it.
				if (playMusicalData.mm_rank >= MusicalData.Rank.MASTER ||
					playMusicalData.mm_rank >= MusicalData.Rank.MASTER) {
					if (!SelRhythmMusicalController.isTapGame 
						&& MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.MUSICAL_PLAYING)) {

						m_miniTutorialCtrl.Setting(MiniTutorialCtrl.TYPE.MUSICAL_PLAYING, true);
						while (m_miniTutorialCtrl.gameObject.activeSelf) {
							yield return null;
						}
					}
				}
				// FULL segment musicals show the MUSICAL_FULL tutorial when IsDispTutorial allows
				// it.
				if (playMusicalData.mm_segment == MusicalData.Segment.FULL
				    && MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.MUSICAL_FULL)) {
					m_miniTutorialCtrl.Setting(MiniTutorialCtrl.TYPE.MUSICAL_FULL, true);
					while (m_miniTutorialCtrl.gameObject.activeSelf) {
						yield return null;
					}
				}
				// The note data is scanned only while tutorialList is null. First the sound
				// controller's request has to finish; whenever other audio's playing state
				// changed, the audio plugin is paused and resumed.
				if (tutorialList == null) {
					while( !m_selSoundController.isRequestFinished ){
						if ( AudioFocusListener.IsOtherAudioPlayingChanged() ) {
							AudioFocusListener.ResetOtherAudioPlayingChanged();
							
							CriAtomPlugin.Pause(true);
							CriAtomPlugin.Pause(false);
						}
						yield return null;
					}
					// Waits for the scan, which fills tutorialList.
					yield return StartCoroutine(GetTutorialListFromMusicalJson(playMusicalData));
				}

				// MUSICAL_PLAYING2 shows whenever IsDispTutorial allows it. MUSICAL_PLAYING3 also
				// needs tutorial mode NONE. Any other entry is ignored.
				foreach (var tutoPhase in tutorialList) {
					switch (tutoPhase) {
					case MiniTutorialCtrl.TYPE.MUSICAL_PLAYING2:
						if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.MUSICAL_PLAYING2)) {
							m_miniTutorialCtrl.Setting(MiniTutorialCtrl.TYPE.MUSICAL_PLAYING2, true);
							while (m_miniTutorialCtrl.gameObject.activeSelf) {
								yield return null;
							}
						}
						break;
					case MiniTutorialCtrl.TYPE.MUSICAL_PLAYING3:
						if (m_tutorialMode == (int)RhythmController.TutorialMode.NONE && 
					    	MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.MUSICAL_PLAYING3)) {
							m_miniTutorialCtrl.Setting(MiniTutorialCtrl.TYPE.MUSICAL_PLAYING3, true);
							while (m_miniTutorialCtrl.gameObject.activeSelf) {
								yield return null;
							}
						}
						break;
					default:
						break;
					}
				}
			}
			// Cleared here so the next non-matching start shows tutorials again.
			m_matchingFlag = false;

			// The final tutorial asks whether to practise first. Button 0 switches tutorialType to
			// LAST_PLACTICE; button 1 keeps LAST.
			if( m_tutorialMode ==  (int)RhythmController.TutorialMode.LAST )
			{
				m_dialogResultIndex = -1;
				List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
				buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "練習する"));
				buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "本番に挑む!"));
				m_cmnDialog.Open("リズム練習の復習", "ミュージカルをプレイする前に\nもう一度リズム打ちと長押しの練習をしますか？\n\n※練習はいつでも中断することが出来ます", buttonList, false, OnClickTutorialDialog);

				// OnClickTutorialDialog writes the chosen index; -1 means not answered yet.
				while(m_dialogResultIndex == -1){
					yield return null;
				}

				if (m_dialogResultIndex == 0) {
					Singleton<RhythmRamData>.GetInstance().tutorialType = (int)RhythmController.TutorialMode.LAST_PLACTICE;
				}
			} 

			// ＳＥを停止する
			AdxSoundManager.GetInstance(true).Stop( AdxSoundManager.CueSheetType.BGM );

			// フェードアウトしている間に読み込みの終了確認
			m_selSoundController.StopSoundForce();

			// Sound loading has to finish before handing off, with the same pause and resume nudge
			// used for the note scan.
			while( !m_selSoundController.isRequestFinished )
			{
				if ( AudioFocusListener.IsOtherAudioPlayingChanged() ) {
					AudioFocusListener.ResetOtherAudioPlayingChanged();
					
					CriAtomPlugin.Pause(true);
					CriAtomPlugin.Pause(false);
				}
				yield return null;
			}

			// メニューを元に戻す
			m_menuDisp.SetChangeMusicPlay(true);
		}

		//-----------------------------------------------------------------------
		/*!
		* @brief ランダムミュージカル選択
		* @param none.
		* @return none.
		*/	//---------------------------------------------------------------------
		IEnumerator RequestRandomMusicalSelect()
		{
			// The guard and connecting indicator cover the battle user list request. The SE plays
			// only while no random musical id is stored.
			m_GuardMask.SetActive(true);
			m_isDispConnecting = true;

			if (EventDataAccessor.Score.GetRandomMusicalMstId() == 0)
			{
				AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_51");
			}

			// 友人のカードを取ってくる
			MonoSingleton<RequestManager>.GetInstance().RequestMusicalBattleUserList(0, (int)m_selRhythmMusical.currentMusicalRank, false, true, true);
			while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
			{
				// 通信が終わってから
				yield return null;
			}

			// The matching musical id from UserStatus is selected in the selector and stored as
			// the random musical id. Casting opens after a 0.8 second pause.
			int masterId = Singleton<UserStatus>.GetInstance().musicalMatchingMusicalMstId;
			yield return StartCoroutine(m_selRhythmMusical.SetSelectedRandomMusical(Singleton<UserStatus>.GetInstance().musicalMatchingMusicalMstId));
			EventDataAccessor.Score.SetRandomMusicalMstId(masterId);

			m_isDispConnecting = false;
			yield return new WaitForSeconds(0.8f);
			m_GuardMask.SetActive(false);

			// Called with isTapGame false, so the score-event check in GoToCasting chooses the
			// finish delegate.
			GoToCasting();
		}


		private void OnClickTutorialDialog(int index)
		{
			// Releases the wait loop in RequestStartMusical.
			m_dialogResultIndex = index;
		}


		//-----------------------------------------------------------------------
		/*!
		 * @brief 通信中表示を更新する
		 * @param なし
		 * @return なし
		 */	//---------------------------------------------------------------------
		private void
		SetDispConnect()
		{
			// The indicator shows while any request is pending, a coroutine has set
			// m_isDispConnecting, or matching info is connecting. SetActive is called only when
			// the state changes.
			if ( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) ||
					m_isDispConnecting || m_selMatchingInfo.IsConnecting() )
			{
				if (m_goConnect.activeSelf == false)
				{
					// 通信中表示
					m_goConnect.SetActive (true);
				}
			}
			else
			{
				// 非通信中表示
				if (m_goConnect.activeSelf == true)
				{
					m_goConnect.SetActive (false);
				}
			}
		}

		//-----------------------------------------------------------------------
		/*!
		 * @brief 音楽の言葉からチュートリアル一覧を取得する
		 * @param なし
		 * @return なし
		 */	//---------------------------------------------------------------------
		private IEnumerator GetTutorialListFromMusicalJson(MusicalGameData playMusicalData)
		{
			// A fresh empty list replaces tutorialList before conversion, so RequestStartMusical
			// gets a non-null list even when no tutorial applies.
			tutorialList = new List<MiniTutorialCtrl.TYPE>();
			RhythmController.MusicDataConverter convertor = new RhythmController.MusicDataConverter();

			// 変換
			yield return StartCoroutine(convertor.ConvertConfig(this, playMusicalData.GetNotePrefix()));
			// The config is converted before the notes. The test-enable flag and the segment are
			// passed to Convert.
			yield return StartCoroutine(convertor.Convert(this, playMusicalData.GetNotePrefix(), 
			                                              Singleton<RhythmTestData>.GetInstance().isEnable,
			                                              playMusicalData.mm_segment));

			// Connected holds add PLAYING2 and breaks add PLAYING3, in that order, which is also
			// the order they are shown.
			if (convertor.m_isConnectHoldExist) {
				tutorialList.Add(MiniTutorialCtrl.TYPE.MUSICAL_PLAYING2);
			}
			if (convertor.m_isBreakExist) {
				tutorialList.Add(MiniTutorialCtrl.TYPE.MUSICAL_PLAYING3);
			}
		}


		//-----------------------------------------------------------------------
		/*!
		* @brief トグル変更（コールバック）
		* @param なし
		* @return なし
		*/	//---------------------------------------------------------------------
		public void OnValueChangeAutoPlay()
		{
			// トグルの値を切り替える
			Singleton<RhythmTestData>.GetInstance().autoPlay = UIToggle.current.value;
		}

		//-----------------------------------------------------------------------
		/*!
		* @brief トグル変更（コールバック）
		* @param なし
		* @return なし
		*/	//---------------------------------------------------------------------
		public void OnValueChangeQuickPlay()
		{
			// トグルの値を切り替える
			Singleton<RhythmTestData>.GetInstance().quickPlay = UIToggle.current.value;
		}
		
		//-----------------------------------------------------------------------
		/*!
		* @brief トグル変更（コールバック）
		* @param なし
		* @return なし
		*/	//---------------------------------------------------------------------
		public void OnValueChangeDispInfo()
		{
			// トグルの値を切り替える
			Singleton<RhythmTestData>.GetInstance().dispInfo = UIToggle.current.value;
		}
		
		//-----------------------------------------------------------------------
		/*!
		* @brief シミュレートプレイをするかどうかの設定変更（コールバック）
		* @param なし
		* @return なし
		*/	//---------------------------------------------------------------------
		public void OnValueChangeSimulatePlayType()
		{
			// シミュレート種別の値を切り替える
			string [] list = Enum.GetNames(typeof(SelMusicalManager.SimulateType));
			
			// Maps the popup label to its position in the enum's names. For example, "SINGLE"
			// gives 1. A label that is not a name gives -1.
			Singleton<RhythmTestData>.GetInstance().simulatePlayType = (SelMusicalManager.SimulateType)Array.IndexOf(list, UIPopupList.current.value);
		}

		//-----------------------------------------------------------------------
		/*!
		* @brief コンボ報酬のシミュレートプレイ回数の設定変更（コールバック）
		* @param なし
		* @return なし
		*/	//---------------------------------------------------------------------
		public void OnValueChangeSimulatePlayNum()
		{
			// プレイ回数の設定の値を切り替える
			int [] list = new int[] {10, 50, 100, 200, 500, 1000};

			// The label is parsed to an int and looked up in the fixed list. For example, "100" is
			// index 2, and 100 is stored.
			Singleton<RhythmTestData>.GetInstance().simulatePlayNum = list[Array.IndexOf(list, int.Parse(UIPopupList.current.value))];
		}

		//-----------------------------------------------------------------------
		/*!
		* @brief 結果クリア種別設定変更（コールバック）
		* @param なし
		* @return なし
		*/	//---------------------------------------------------------------------
		public void OnValueChangeResultClearType()
		{
			string [] list = Enum.GetNames(typeof(SelMusicalManager.DebugClearType));
			
			// Same name-to-index mapping as the simulate type. For example, "S" is index 5, which
			// is DebugClearType.S.
			Singleton<RhythmTestData>.GetInstance().resultClearType = (SelMusicalManager.DebugClearType)Array.IndexOf(list, UIPopupList.current.value);
		}

		//-----------------------------------------------------------------------
		/*!
		* @brief リザルト画面のBad数設定変更（コールバック）
		* @param なし
		* @return なし
		*/	//---------------------------------------------------------------------
		public void OnValueChangeResultBad()
		{
			string [] list = new string[] {"0Bad", "1Bad", "2Bad", "3Bad", 
											"4Bad", "5Bad", "6Bad", "7Bad", 
											"8Bad", "9Bad", "10Bad"};
			
			// The label's position is the count. For example, "3Bad" gives 3, and an unknown label
			// gives -1.
			Singleton<RhythmTestData>.GetInstance().resultBadNum = Array.IndexOf(list, UIPopupList.current.value);
		}

		public void OnValueChangeResultSafe()
		{
			string [] list = new string[] {"0Safe", "1Safe", "2Safe", "3Safe", 
				"4Safe", "5Safe", "6Safe", "7Safe", 
				"8Safe", "9Safe", "10Safe"};
			
			// The position is the count again. For example, "7Safe" gives 7.
			Singleton<RhythmTestData>.GetInstance().resultSafeNum = Array.IndexOf(list, UIPopupList.current.value);
		}
		
		public void OnValueChangeResultGreat()
		{
			string [] list = new string[] {"0Great", "1Great", "2Great", "3Great", 
				"4Great", "5Great", "6Great", "7Great", 
				"8Great", "9Greate", "10Great"};
			
			// The position is the count. For example, "4Great" gives 4.
			Singleton<RhythmTestData>.GetInstance().resultGreatNum = Array.IndexOf(list, UIPopupList.current.value);
		}

		//-----------------------------------------------------------------------
		/*!
		* @brief リザルト画面のコンボ状態設定変更（コールバック）
		* @param なし
		* @return なし
		*/	//---------------------------------------------------------------------
		public void OnValueChangeResultPlayCombo()
		{
			string [] list = Enum.GetNames(typeof(SelMusicalManager.DebugComboStatus));
			
			// For example, "FULL" is index 1, which is DebugComboStatus.FULL.
			Singleton<RhythmTestData>.GetInstance().resultComboStatus = (SelMusicalManager.DebugComboStatus)Array.IndexOf(list, UIPopupList.current.value);
		}

		//-----------------------------------------------------------------------
		/*!
		* @brief コンボ報酬のシミュレート（Unity上でのみ使用可能）。
		* @param なし
		* @return なし
		*/	//---------------------------------------------------------------------
		private IEnumerator SimulateByComboReward(MusicalGameData mgd)
		{
			List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			
			buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "はい"));

			// Opens a one-button notice dialog, then reloads the SelRhythm scene right away
			// without waiting for an answer.
			m_cmnDialog.Open("デバッグ", "この機能はUnity上でしか使用できません", buttonList, false);

			Application.LoadLevel("SelRhythm");

			yield break;
		}
		
		/// <summary>
		/// コンボ報酬シミュレートの下請
		/// </summary>
		/// <returns>The by combo reward sub.</returns>
		/// <param name="mgd">Mgd.</param>
		private IEnumerator SimulateByComboRewardSub(MusicalGameData mgd)
		{
			// Rows 0 to MAX_COMBO_REWARD_NUM-1 are combo slots, and the extra last row holds the
			// MC reward. Of the four rarity columns, output reads only 1 to 3.
			m_simulateTemporary = new int[MusicalData.MAX_COMBO_REWARD_NUM+1, 4];
			m_simulateTemporary2 = new int[MusicalData.MAX_COMBO_REWARD_NUM+1, MusicalData.MAX_COMBO_REWARD_TYPE_NUM];
			// 解放されていない場合はスキップ
			if (mgd.md_playStatus == MusicalData.PlayStatus.LOCK) {
				Debug.LogError("解放されていないのでスキップします@" + mgd.mm_mstID);
				yield break;
			}
			if (mgd.mm_needAP > Singleton<UserStatus>.GetInstance().playerState.SpMax) {
				Debug.LogError("最大APでプレイできないのでスキップします@" + mgd.mm_mstID);
				yield break;
			}

			// Each iteration recovers AP with jewels when needed, sends an offline spend request,
			// then counts the rewards now held on mgd.
			for (int i = 0; i < Singleton<RhythmTestData>.GetInstance().simulatePlayNum; ++i) {
				// ソング一覧で回復ポップアップを押したときと同じ
				if (mgd.mm_needAP > Singleton<UserStatus>.GetInstance().playerState.localSp) {
					// When jewels are below the selector's recovery cost, the whole simulation
					// ends without a CSV.
					if (Singleton<UserStatus>.GetInstance().playerState.jewel >= m_selRhythmMusical.m_apRecoveryJewelNum) {
						MonoSingleton<RequestManager>.GetInstance().RequestOrderHealStamina(false, true, true);
						while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)) {
							yield return null;
						}
						MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(true, true, true);
						while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)) {
							yield return null;
						}
					} else {
						Debug.LogError("回復する夢石が無いので終了します");
						yield break;
					}
				}
 
				// ミュージカル開始
				RequestManager.OrderSpendByMusicalParam param = new RequestManager.OrderSpendByMusicalParam(mgd.mm_mstID);
				// Every simulated play uses the deck at position 0 of playerDecks.
				param.deckIndex = Singleton<UserStatus>.GetInstance().playerDecks[0].index;
				// オフラインで送信
				MonoSingleton<RequestManager>.GetInstance().RequestOrderSpendByMusical(param, true, true, false);
				while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)) {
					yield return null;
				}

				// コンボ取得タイミングごとに報酬個数を記録する
				for (int j = 0; j < mgd.mm_comboRewardList.Length; ++j) {
					InsertSimulateTemporary(mgd, mgd.mm_comboRewardList[j], j);
				}
				// MCも辞書へ
				if (mgd.mm_mcReward != null) {
					// The MC reward goes into the extra last row.
					InsertSimulateTemporary(mgd, mgd.mm_mcReward, MusicalData.MAX_COMBO_REWARD_NUM);
				}
			}
			// シミュレーション結果
			// コンボ１，コンボ２，コンボ３，コンボ４，コンボ５，コンボ６，ソロ
			// <1> <2> <3> x 報酬アイテム数
			//
			string text = ",";
			// 報酬アイテム
			for (int j = 0; j < m_simulateTemporary2.GetLength(1); ++j) {
				// The header is an empty first cell, one column per reward item, an empty
				// separator, then rarity names for values 1 to 3.
				text += mgd.mm_allComboRewardList[j].GetDebugString() + ",";
			}
			text += ",";
			// 報酬レア度
			for (int j = 1; j < 4; ++j) {
				text += (MusicalData.RewardData.RARITY)(j) + ",";
			}
			text += "\n";
			// 本文
			for (int i = 0; i < m_simulateTemporary2.GetLength(0); ++i) {
				// ソロだったら比較対象が存在しないことを明示する
				if (i < MusicalData.MAX_COMBO_REWARD_NUM) {
					// The row label is that slot's combo border, or --- past the end of the border
					// list. The last row is labelled solo.
					text += ((i < mgd.mm_comboBorderList.Length) ? (mgd.mm_comboBorderList[i].ToString() + ",") : "---,");
				} else {
					text += "ソロ,";
				}
				// 報酬アイテム
				for (int j = 0; j < m_simulateTemporary2.GetLength(1); ++j) {
					// Item counts are followed by a separator and the rarity counts 1 to 3,
					// matching the header layout.
					text += m_simulateTemporary2[i, j].ToString() + ",";
				}
				text += ",";
				// 報酬レア度
				for (int j = 1; j < 4; ++j) {
					text += m_simulateTemporary[i, j].ToString() + ",";
				}
				text += "\n";
			}
			// 登録終了したのでCSVに出力する
			string out_path = Application.persistentDataPath + "/SimulateOut/" + mgd.mm_mstID.ToString() + ".csv";

			// Written as UTF-8 to a file named after the musical's mstID in SimulateOut under
			// persistentDataPath. WriteAllText throws if that folder does not exist.
			File.WriteAllText(out_path, text, System.Text.Encoding.UTF8);
		}
		
		private void InsertSimulateTemporary(MusicalGameData mgd, MusicalData.RewardData reward, int rewardIndex)
		{
			// NONE rewards are ignored. Other rewards are matched to mm_allComboRewardList by
			// debug string; a match at entry 3 increments column 3 of that row and the row's
			// rarity column.
			if (reward.type != AssetData.TYPE.NONE) {
				// アイテム別カウント
				int index = Array.FindIndex(mgd.mm_allComboRewardList, item => item.GetDebugString() == reward.GetDebugString());
				if (index != -1) {
					// レアリティカウント
					m_simulateTemporary[rewardIndex, (int)reward.rarity]++;
					m_simulateTemporary2[rewardIndex, index]++;
				} else {
					// 何故か 35501:終曲,3倍以下 が報酬MCリストに存在しないのでログ出力だけ
					Debug.LogError("不正なアイテムがあります:" + mgd.mm_mstID.ToString() + ":" + reward.GetDebugString());
				}
			}
		}
		
		/// <summary>
		/// コンボ別報酬シミュレートダイアログのコールバック
		/// </summary>
		/// <param name="idx">Index.</param>
		private void SimulateByComboRewardDialog(int idx)
		{
			m_simulateByComboRewardDialogResult = idx;
		}


		//-----------------------------------------------------------------------
		/*!
		 * @brief クイックプレイ用の処理を行わせる
		 * @param なし
		 * @return なし
		 */	//---------------------------------------------------------------------
		IEnumerator RequestQuickMusical(MusicalGameData mgd)
		{
			//API：双方向通信を行うことで、フレンド情報の鮮度を保つ
			MonoSingleton<RequestManager>.GetInstance().RequestFindFriendActorList(false, true, true);
			while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
			{
				// 通信が終わってから
				yield return null;
			}
			// Takes the first friend in the refreshed list, so that list has to be non-empty here.
			var selectFriend = Singleton<UserStatus>.GetInstance().musicalFriendActorList[0];

			// 0番目のデッキでプレイ開始する
			RequestManager.OrderSpendByMusicalParam param = new RequestManager.OrderSpendByMusicalParam(mgd.mm_mstID);
			// Deck 0 and the friend's id and leader card go into the offline spend request.
			param.deckIndex = Singleton<UserStatus>.GetInstance().playerDecks[0].index;
			param.friendId = selectFriend.id;
			param.friend_leader_card_mst_id = selectFriend.leaderCardData.mstId;
			MonoSingleton<RequestManager>.GetInstance().RequestOrderSpendByMusical(param, true, true, false);	// オフラインで実行
			while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
			{
				yield return null;
			}

			// 終了結果を送信する
			mgd = Singleton<UserStatus>.GetInstance().GetMusicalGameData(m_selRhythmMusical.m_decideMusicalData.mm_mstID);
			// Game data is read again after the spend so that md_playingLogId is current. The
			// finish report sends mm_rankBorderList[1] and fixed counts offline.
			MonoSingleton<RequestManager>.GetInstance().RequestOrderFinishByMusical(mgd.mm_mstID, mgd.md_playingLogId, mgd.mm_rankBorderList[1], 1, 1,
			                                                                        new List<int>() {0, 1, 1, 1, 1, 1},
			                                                                        0, MusicalData.ComboStatus.NO_ACHIEVED, false, 0, 0, 0, 0, true, true, false);	// オフラインで実行
				while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
			{
				yield return null;
			}

			// Uploads the result. Then the played id is saved, the list skip flag is cleared, and
			// the scene reloads from the selection screen.
			yield return StartCoroutine(RhythmController.UploadResultByFinishAfter(mgd));

			// 選択したミュージカルのＩＤを保存
			Singleton<RhythmRamData>.GetInstance().playMusicalId = mgd.mm_mstID;
			// 曲一覧を強制的に再取得するためにフラグをクリアする
			Singleton<RhythmRamData>.GetInstance().isMusicalListUpdateSkip = false;

			// 選択画面からやり直すためにそのまま遷移
			Application.LoadLevel("SelRhythm");
		}


		//-----------------------------------------------------------------------
		/*!
		 * @brief ホスト無しで動かすためのデータを擬似設定する
		 * @param なし
		 * @return なし
		 */	//---------------------------------------------------------------------
		public static void SettingByNohost()
		{
			// Ｈｔｔｐから送られてくるデータはインスペクタで設定しておく必要がある
			if (Singleton<UserStatus>.GetInstance().sKey == null || MonoSingleton<RequestManager>.GetInstance().isNoHost)
			{
				// サーバーリクエストに行かないように処理するフラグ
				Dorbetor.Http.Init(new Dorbetor.HttpConnector.Creater(Dorbetor.UniWebConnector.Factory));
				
				// 投げたリクエストへの返答も吸う
				Singleton<UserStatus>.GetInstance().sKey = new Ralnezo.CmnAccount.SessionKey();
				// isNoHost is set so that SettingEventByNohost and later requests see no-host
				// mode.
				MonoSingleton<RequestManager>.GetInstance().isNoHost = true;

				// プレイヤー情報をとって来る
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
				
				// カード情報の初期化
				MonoSingleton<RequestManager>.GetInstance().RequestCardList(false, true, true);
				
				// デッキ情報の初期化
                MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(false, true, true);
                
				// キャラクター情報を取得する
                MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(false, true, true);

				// ミュージカル情報を取得する
				MonoSingleton<RequestManager>.GetInstance().RequestMusicalList(true, true, true);
				
				// 検索リストの取得（デバッグ用に取得しておくだけ）
				MonoSingleton<RequestManager>.GetInstance().RequestFindFriendActorList(false, true, true);

                // 図鑑情報を取得して置く
                MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(false, true, true);

                MonoSingleton<RequestManager>.GetInstance().RequestPlayerBadgeState(false, true, false);

				// UserDataSystem情報も取得して置く
				MasterData.UserDataSystem uds = new MasterData.UserDataSystem();
				// Registers a locally active UserDataSystem entry valid from the Unix epoch to a
				// fixed end string.
				uds.active_flg = true;
				uds.tension_limit = 100;
				uds.start_date = Utility.UnixEpoch.ToString();
				uds.end_date = "2036-01-01 00:00:00";
				Singleton<MasterStatus>.GetInstance().SetUserDataSystem(uds);

				// カードの静的データをとってきて置く
				for(int i = 0 ; i < Singleton<UserStatus>.GetInstance().cardStock.Count ; i++)
				{
					// One minimal CardMst for each card in cardStock at this moment, each with
					// series 1.
					MasterData.CardMst cardMst = new MasterData.CardMst();
					cardMst.card_mst_id = Singleton<UserStatus>.GetInstance().cardStock[i].mstId;
					cardMst.series_mst_id = 1;
					Singleton<MasterStatus>.GetInstance().SetCardMst(cardMst);
				}

				// ミニチュートリアルの表示完了フラグを初期化しておく
				Singleton<UserStatus>.GetInstance().playerBasic.tutorialMiniFlag = -1;
			}
		}
		
		public static void SettingEventByNohost()
		{
			// Ｈｔｔｐから送られてくるデータはインスペクタで設定しておく必要がある
			if (Singleton<UserStatus>.GetInstance().sKey == null || MonoSingleton<RequestManager>.GetInstance().isNoHost) {
				// Enables an event for the player, whose manager id matches the EventManager entry
				// registered just below, with large point, ticket and coop totals.
				Singleton<UserStatus>.GetInstance().playerState.eventEnableFlag = true;
				Singleton<UserStatus>.GetInstance().playerState.eventMangerMstId = 21001;
				Singleton<UserStatus>.GetInstance().playerState.eventPoint = 1000;
				Singleton<UserStatus>.GetInstance().playerState.eventTicketNum = 9999;
				Singleton<UserStatus>.GetInstance().playerState.eventTotalCoopPoint = 99999999999999;
				Singleton<UserStatus>.GetInstance().playerState.eventCoopRewardIndex = 1;

				// EventManager情報追加
				MasterData.EventManager eventManager1 = new MasterData.EventManager();
				// Same id as eventMangerMstId above, so the player's event resolves to this entry.
				eventManager1.id = 21001;
				eventManager1.config_mst_id = 1;
				eventManager1.config_type = 2;
				eventManager1.active_flg = true;
				eventManager1.start_date = Utility.UnixEpoch.ToString();
				eventManager1.end_date = "2036-01-01 00:00:00";
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_MANAGER, eventManager1);

				// EventPointReward情報追加
				MasterData.EventPointRewardDrop eventPointRewardDrop1 = new MasterData.EventPointRewardDrop();
				// The reward and config rows below reference one another through id 1 or manager
				// 1.
				eventPointRewardDrop1.manager_mst_id = 1;
				eventPointRewardDrop1.reward_item_mst_id = 1;
				eventPointRewardDrop1.index = 1;
				eventPointRewardDrop1.point_range = 100;
				eventPointRewardDrop1.active_flg = true;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP, eventPointRewardDrop1);

				MasterData.EventPointRewardItem eventPointRewardItem1 = new MasterData.EventPointRewardItem();
				eventPointRewardItem1.id = 1;
				eventPointRewardItem1.asset_id_1 = 1;
				eventPointRewardItem1.asset_num_1 = 1;
				eventPointRewardItem1.asset_type_1 = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM, eventPointRewardItem1);

				// EventRanking情報追加
				MasterData.EventRankingRewardRange eventRankingRewardRange1 = new MasterData.EventRankingRewardRange();
				eventRankingRewardRange1.id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE, eventRankingRewardRange1);

				MasterData.EventRankingRewardItem eventRankingRewardItem1 = new MasterData.EventRankingRewardItem();
				eventRankingRewardItem1.id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM, eventRankingRewardItem1);

				MasterData.EventRankingRewardAgree eventRankingRewardAgree1 = new MasterData.EventRankingRewardAgree();
				eventRankingRewardAgree1.id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE, eventRankingRewardAgree1);

				// EventStoryClear情報追加
				MasterData.EventStoryClearReward eventStoryClearReward1 = new MasterData.EventStoryClearReward();
				eventStoryClearReward1.id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD, eventStoryClearReward1);

				MasterData.EventStoryClearUnlock eventStoryClearUnlock1 = new MasterData.EventStoryClearUnlock();
				eventStoryClearUnlock1.terms_mst_id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK, eventStoryClearUnlock1);

				MasterData.EventStoryClearTerms eventStoryClearTerms1 = new MasterData.EventStoryClearTerms();
				eventStoryClearTerms1.terms_mst_id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS, eventStoryClearTerms1);

				// EventStoryContents情報追加
				MasterData.EventStoryContents eventStoryContents1 = new MasterData.EventStoryContents();
				eventStoryContents1.id = 1;
				eventStoryContents1.config_mst_id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS, eventStoryContents1);

				// EventPointBoost情報追加
				MasterData.EventPointBoostManager eventPointBoostManager1 = new MasterData.EventPointBoostManager();
				eventPointBoostManager1.id = 1;
				eventPointBoostManager1.event_manager_mst_id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_MANAGER, eventPointBoostManager1);

				MasterData.EventSpecialEffectCard eventSpecialEffectCard1 = new MasterData.EventSpecialEffectCard();
				eventSpecialEffectCard1.manager_mst_id = 1;
				eventSpecialEffectCard1.card_mst_id = 20001;
				// Card 20001 gets a 1.5 multiplier for points, score and tickets.
				eventSpecialEffectCard1.point_magni = 1.5f;
				eventSpecialEffectCard1.score_magni = 1.5f;
				eventSpecialEffectCard1.ticket_magni = 1.5f;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_SPECIAL_EFFECT_CARD, eventSpecialEffectCard1);

				// EventConfig情報追加
				MasterData.EventStoryConfig eventStoryConfig1 = new MasterData.EventStoryConfig();
				eventStoryConfig1.id = 1;
				// Rank point multipliers fall by 0.05 per rank, from 1.3 for S to 1.1 for D.
				eventStoryConfig1.point_rank_s_magni = 1.3m;
				eventStoryConfig1.point_rank_a_magni = 1.25m;
				eventStoryConfig1.point_rank_b_magni = 1.2m;
				eventStoryConfig1.point_rank_c_magni = 1.15m;
				eventStoryConfig1.point_rank_d_magni = 1.1m;
				eventStoryConfig1.point_special_magni = 1.1m;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG, eventStoryConfig1);

				MasterData.EventBattleConfig eventBattleConfig1 = new MasterData.EventBattleConfig();
				eventBattleConfig1.id = 1;
				eventBattleConfig1.point_rank_s_magni = 1.3m;
				eventBattleConfig1.point_rank_a_magni = 1.25m;
				eventBattleConfig1.point_rank_b_magni = 1.2m;
				eventBattleConfig1.point_rank_c_magni = 1.15m;
				eventBattleConfig1.point_rank_d_magni = 1.1m;
				// Item and random-jacket asset names used by the battle config.
				eventBattleConfig1.item_unityasset = "item_event_21001";
				eventBattleConfig1.random_jacket_unityasset = "musicimage_9001";
				eventBattleConfig1.active_musical_random_flg = true;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG, eventBattleConfig1);

				// EventCoop情報追加
				MasterData.EventCoopConfig eventCoopConfig1 = new MasterData.EventCoopConfig();
				eventCoopConfig1.id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_COOP_CONFIG, eventCoopConfig1);

				MasterData.EventCoopRaidMst eventCoopRaidMst1 = new MasterData.EventCoopRaidMst();
				eventCoopRaidMst1.id = 1;
				eventCoopRaidMst1.point_border = 1000000;
				eventCoopRaidMst1.point_max = 11222333444555;
				eventCoopRaidMst1.encount_percent = 1;
				eventCoopRaidMst1.reward_type = 1;
				eventCoopRaidMst1.reward_mst_id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_COOP_RAID_MST, eventCoopRaidMst1);

				MasterData.EventCoopRewardDrop eventCoopRewardDrop1 = new MasterData.EventCoopRewardDrop();
				eventCoopRewardDrop1.id = 1;
				eventCoopRewardDrop1.reward_item_mst_id = 1;
				eventCoopRewardDrop1.index = 1;
				eventCoopRewardDrop1.point_range = 100;
				eventCoopRewardDrop1.active_flg = true;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_COOP_REWARD_DROP, eventCoopRewardDrop1);

				MasterData.EventCoopRewardItem eventCoopRewardItem = new MasterData.EventCoopRewardItem();
				eventCoopRewardItem.id = 1;
				// Two asset slots are filled, and used_index is 2.
				eventCoopRewardItem.used_index = 2;
				eventCoopRewardItem.asset_id_1 = 1;
				eventCoopRewardItem.asset_num_1 = 1;
				eventCoopRewardItem.asset_type_1 = 1;
				eventCoopRewardItem.asset_id_2 = 1;
				eventCoopRewardItem.asset_num_2 = 1;
				eventCoopRewardItem.asset_type_2 = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_COOP_REWARD_ITEM, eventCoopRewardItem);

				// AssetMst情報追加
				MasterData.AssetMst assetMst = new MasterData.AssetMst();
				// A single AssetMst entry registered for local play.
				assetMst.asset_id = 4001;
				assetMst.type = 4;
				assetMst.value = 1;
				Singleton<MasterStatus>.GetInstance().SetAssetMst(assetMst);
			}
		}

		//-----------------------------------------------------------------------
		/*!
		 * @brief ミュージカル情報を擬似生成する
		 * @param なし
		 * @return なし
		 */	//---------------------------------------------------------------------
		public static void SettingMusicalByNohost()
		{
			// ミュージカルのユーザ情報（強制的に２分割）
			Singleton<UserStatus>.GetInstance().musicalGameDataList = new List<MusicalGameData>();
			
			// 全面的にテスト対象
			for (int j = 0; j < 50; j++) {
				// 50 dummy musicals across ranks 1 to 4 give 200 entries. Each adds its
				// per-segment game data and perform masters, plus its group.
				for (int i = 0; i < 4; i++) {
					SelectorMusicalData sel = SelectorMusicalData.GetDummyData(j, (MusicalData.Rank)(i + 1));
					foreach (MusicalGameData mgd in sel.m_mgdBySegment) {
						Singleton<UserStatus>.GetInstance().musicalGameDataList.Add(mgd);
					}
					foreach (MasterData.PerformMst mst in sel.m_mstBySegment) {
						Singleton<MasterStatus>.GetInstance().SetPerformMst(mst);
					}
					Singleton<MasterStatus>.GetInstance().SetPerformMusicalGroup(sel.m_mstGroup);

					string file1 = string.Empty;
					string file2 = string.Empty;
					UserStatus.GetMusicalCpkNameByGroupID(sel.UnionData.mm_groupID, ref file1, ref file2);

					MasterData.CpkVersion cpk1 = new MasterData.CpkVersion();
					// Both CPK versions of one entry share the id j*100+i; for example, j=3 and
					// i=2 give 302. Their file names get a _000 suffix.
					cpk1.id = j * 100 + i;
					cpk1.active_flg = true;
					cpk1.cpk_file_name = file1 + "_000";
					cpk1.start_date = Utility.UnixEpoch.ToString();
					cpk1.end_date = "2036-01-01 00:00:00";
					Singleton<MasterStatus>.GetInstance().SetCpkFileVersion(cpk1);
					MasterData.CpkVersion cpk2 = new MasterData.CpkVersion();
					cpk2.id = j * 100 + i;
					cpk2.active_flg = true;
					cpk2.cpk_file_name = file2 + "_000";
					cpk2.start_date = Utility.UnixEpoch.ToString();
					cpk2.end_date = "2036-01-01 00:00:00";
					Singleton<MasterStatus>.GetInstance().SetCpkFileVersion(cpk2);
				}
			}

			// ４ パートテスト 固定値 AL01
			MusicalData.Rank rank = MusicalData.Rank.MASTER;
			// One extra MASTER-rank dummy numbered 51, with 4 passed as the third argument.
			SelectorMusicalData sel4 = SelectorMusicalData.GetDummyData(51, rank, 4);
			foreach (MusicalGameData mgd in sel4.m_mgdBySegment) {
				Singleton<UserStatus>.GetInstance().musicalGameDataList.Add(mgd);
			}
			foreach (MasterData.PerformMst mst in sel4.m_mstBySegment) {
				Singleton<MasterStatus>.GetInstance().SetPerformMst(mst);
			}
			Singleton<MasterStatus>.GetInstance().SetPerformMusicalGroup(sel4.m_mstGroup);
			
			string rfile1 = string.Empty;
			string rfile2 = string.Empty;
			UserStatus.GetMusicalCpkNameByGroupID(sel4.UnionData.mm_groupID, ref rfile1, ref rfile2);
			
			MasterData.CpkVersion rcpk1 = new MasterData.CpkVersion();
			// Both versions of the extra dummy share an id derived from 5100 plus the rank value
			// minus 1.
			rcpk1.id = 5100 + (int)rank - 1;
			rcpk1.active_flg = true;
			rcpk1.cpk_file_name = rfile1 + "_000";
			rcpk1.start_date = Utility.UnixEpoch.ToString();
			rcpk1.end_date = "2036-01-01 00:00:00";
			Singleton<MasterStatus>.GetInstance().SetCpkFileVersion(rcpk1);
			MasterData.CpkVersion rcpk2 = new MasterData.CpkVersion();
			rcpk2.id = 5100 + (int)rank - 1;
			rcpk2.active_flg = true;
			rcpk2.cpk_file_name = rfile2 + "_000";
			rcpk2.start_date = Utility.UnixEpoch.ToString();
			rcpk2.end_date = "2036-01-01 00:00:00";
			Singleton<MasterStatus>.GetInstance().SetCpkFileVersion(rcpk2);

			// ソロ用
			MasterData.CpkVersion rcpk3 = new MasterData.CpkVersion();
			// A separate CPK entry with id 601 for solo voice data.
			rcpk3.id = 601;
			rcpk3.active_flg = true;
			rcpk3.cpk_file_name = "SoloVoice601_000";
			rcpk3.start_date = Utility.UnixEpoch.ToString();
			rcpk3.end_date = "2036-01-01 00:00:00";
			Singleton<MasterStatus>.GetInstance().SetCpkFileVersion(rcpk3);
		}
	}
}
