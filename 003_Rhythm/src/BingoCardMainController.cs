/*
 * Drives the bingo card screen as a per-frame state machine. Update runs the handler for Step.
 * When the requested mode (set through Mode or by a handler) differs from m_mode, Update tells
 * bingoCardMain and routes Step through CONNECT. On entry, CONNECT sends the server requests for
 * m_mode through SetRequest, waits until RequestManager is idle and the menu assets have arrived,
 * then sets Step to that mode. CheckPreUpdate remembers the last step seen, so entry work runs
 * once per step change. The controller also opens the detail, reward, next-card and web view
 * dialogs, and handles the back button using the static m_preLevel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BingoCardMainController : Base
{
	/************************************************************
	// const
	************************************************************/
	private const string LINE_REWARD_SE = "yt_37";
	private const string COMPLETE_REWARD_SE = "yt_100";

	public enum MODE
	{
		NO,
		CONNECT,
		WAIT,
		MAIN,
		CARD_DETAIL,
		MISSION_CLEAR,
		ANIME,
		RESULT,
		RESULT_LINE,
		RESULT_COMPLETE,
		MAX,
	}

	/************************************************************
	// param
	************************************************************/
	public bool	DebugMode		= false;

	/// <summary>
	/// m_mode is the mode whose requests have been sent. m_requestMode is the target, set from
	/// outside through Mode or by a handler. m_step picks the handler run each frame. Any
	/// difference between the first two sends Update back to CONNECT.
	/// </summary>
	private MODE m_mode		= MODE.NO;
	private MODE m_requestMode	= MODE.NO;
	private MODE m_step		= MODE.NO;

	/** 戻り先のレベル */
	private static MenuCommonDisp.LEVEL_ID m_preLevel = MenuCommonDisp.LEVEL_ID.MENU;

	//=============================== モード管理機能 ===============================
	public  MODE	Mode			{ get { return m_requestMode; } set { m_requestMode = value; } }	// 外部入力MODE.
	/// <summary>
	/// Starts at MAX, which no handler uses, so the first CheckPreUpdate call on any step,
	/// including NO, returns true.
	/// </summary>
	private MODE	m_stepHis		= MODE.MAX;															// チェック用.
	/// <summary>
	/// Update_Step_RESULT writes m_step directly, which skips this log.
	/// </summary>
	public  MODE	Step			{ get { return m_step; } set { Debug.Log("Set step=" + value); m_step = value; } }					// 内部STEP.

	//=============================== 表示部品 ===============================
	/** メニュー共通部品 */
	public MenuCommonDisp	m_menuDisp		= null;
	public CommonDialogCtrl	m_dialogCtrl	= null;
	public CommonDialogCtrl	dialogCtrl	{ get { return m_dialogCtrl; } }
	public BingoCardMain	bingoCardMain	= null;			// ビンゴカードのメイン処理。
	/** 接続中 */
	public GameObject		m_goConnect		= null;
	public FadeCtrl			m_fadeFillter	= null;

	[SerializeField]
	public BingoCardDetailInfo	m_detailInfo;

	public BingoCardRewardInfo	m_rewardInfo;
	public BingoCardRewardInfo	m_completeRewardInfo;

	/************************************************************
	// member
	************************************************************/
	private bool isUpdating = false;
	/// <summary> 次のビンゴカード開放ダイアログ </summary>
	public SimpleDialogCtrl m_simpleDialogCtrl;
	public SimpleDialogCtrl simpleDialogCtrl { get { return m_simpleDialogCtrl; } }

	/************************************************************
	// functions
	************************************************************/

	/** 初期化 */
	private void Awake()
	{
		// デバッグモードの場合
		if (DebugMode)
		{
			Boot.DebugInit(true);
		}

		//============================================================
		// 初期表示共通設定
		//============================================================
		MenuCommonDisp.LEVEL_ID lpreLevel = MenuCommonDisp.GetLastSeqLevel();
		// The event card type is chosen only when arriving from one of the three event top levels;
		// any other origin, including this screen itself, gets NORMAL.
		switch (lpreLevel)
		{
			case MenuCommonDisp.LEVEL_ID.EVENT_TOP_SCORE:
			case MenuCommonDisp.LEVEL_ID.EVENT_TOP_DRAMA:
			case MenuCommonDisp.LEVEL_ID.EVENT_TOP_SNS:
				bingoCardMain.InitBingoCardType = BingoCardInfo.BINGO_CARD_TYPE.EVENT;
				break;
			default:
				bingoCardMain.InitBingoCardType = BingoCardInfo.BINGO_CARD_TYPE.NORMAL;
				break;
		}

		// 自身の画面に戻ってきたときは、レベルを変更しない.
		var level = MenuCommonDisp.GetLastSeqLevel();
		// m_preLevel is static, so it outlives this scene. Skipping the update when the last level
		// is this screen keeps the original return target when the screen is loaded again from
		// itself.
		if (level != MenuCommonDisp.LEVEL_ID.BINGO_CARD_MAIN)
		{
			m_preLevel = level;
		}

		m_menuDisp.SetBgAsset("cast_bg_common_yellow");
		// The string must match the name of the SetReturn method below.
		m_menuDisp.SetReturnDelegate(this, "SetReturn");
		m_menuDisp.SetHelpBtnActive(OnClickHelpBtn);
		// The three info dialogs start hidden and are opened only by the Show methods and the
		// result steps.
		m_detailInfo.gameObject.SetActive(false);
		m_rewardInfo.gameObject.SetActive(false);
		m_completeRewardInfo.gameObject.SetActive(false);
		// 接続中.
		m_goConnect.SetActive(false);

		//============================================================
		// BGM再生.
		//============================================================
		Singleton<ValreTo>.GetInstance().PlayBGMStrong("bgm_home01");
	}

	/** 開始 */
	private void Start()
	{
		Step = MODE.NO;
	}

	/** 更新 */
	private void Update()
	{
		// Nothing runs, not even the connect indicator, until UserStatus holds an sKey.
		if (Singleton<UserStatus>.GetInstance().sKey == null)
		{
			return;
		}

		// 更新中の処理は回避.
		if (isUpdating == true)
		{
			return;
		}
		// The flag is cleared only at the end of this method, so a call made while a pass is
		// running returns at once instead of dispatching a second time.
		isUpdating = true;

		// 各MODE毎のUPDATE処理.
		switch (Step)
		{
			case MODE.NO:				Update_Step_NO();				break;
			case MODE.CONNECT:			Update_Step_CONNECT();			break;
			case MODE.WAIT:				Update_Step_WAIT();				break;
			case MODE.MAIN:				Update_Step_MAIN();				break;
			case MODE.CARD_DETAIL:		Update_Step_CARD_DETAIL();		break;
			case MODE.MISSION_CLEAR:	Update_Step_MISSION_CLEAR();	break;
			case MODE.ANIME:			Update_Step_ANIME();			break;
			case MODE.RESULT:			Update_Step_RESULT();			break;
			case MODE.RESULT_LINE:		Update_Step_RESULT_LINE();		break;
			case MODE.RESULT_COMPLETE:	Update_Step_RESULT_COMPLETE();	break;
			// Only MAX reaches here, and it just records the step in m_stepHis.
			default:					CheckPreUpdate();				break;
		}

		// モードが指定と異なる場合.
		if (m_mode != m_requestMode)
		{
			// 状態遷移時の完了処理.
			if (bingoCardMain != null)
			{
				// The new mode is passed first and the old mode second. Example: NO ends with
				// m_requestMode = WAIT, so this gets (WAIT, NO). Step then becomes CONNECT and
				// m_mode becomes WAIT, which CONNECT sends requests for.
				bingoCardMain.onRequestAdvanced(m_requestMode, m_mode);
			}

			// 接続画面から再スタート.
			Step = MODE.CONNECT;
		}
		// モードの更新処理.
		m_mode = m_requestMode;

		// 接続中表示処理.
		SetDispConnect();

		isUpdating = false;
	}

	/** ステートアップデートの前処理 */
	private bool CheckPreUpdate()
	{
		bool lresult = false;
		// 別のステップになった場合. (1度だけ実行)
		if (Step != m_stepHis)
		{
			Debug.Log("CheckPreUpdate m_stepHis " + m_stepHis + " to " + Step);
			// 更新処理.
			m_stepHis = Step;

			lresult = true;
		}
		return lresult;
	}

	/** モードNO処理 */
	private void Update_Step_NO()
	{
		// On first entry m_mode is still NO, so SetRequest fetches the player basics and the
		// active bingo card list.
		if (CheckPreUpdate() == true)
		{
			SetRequest();
		}

		// This retries each frame until the card list exists. It takes the first card whose type
		// matches InitBingoCardType; if none matches, CurrentBingoCardMstId keeps its earlier
		// value.
		if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) && Singleton<UserStatus>.GetInstance().bingoCardInfoList != null)
		{
			// メイン1枚目のビンゴカードを取得
			foreach (BingoCardInfo bingoInfo in Singleton<UserStatus>.GetInstance().bingoCardInfoList)
			{
				// イベント・ノーマルに応じて、対象のビンゴを取得する。
				if (bingoInfo.type != (int)bingoCardMain.InitBingoCardType)
				{
					continue;
				}

				bingoCardMain.CurrentBingoCardMstId = bingoInfo.manager_mst_id;

				break;
			}

			// メイン処理に移行.
			m_requestMode = MODE.WAIT;

			m_menuDisp.Init(true, false, false, true);
			{
				//============================================================
				// 不要なもの非表示.
				//============================================================
				m_menuDisp.SetHeaderEpDisp(false);
				m_menuDisp.SetHeaderTpDisp(false);
				m_menuDisp.InitTitle(true, "ミッション", true);
			}

			Step = MODE.CONNECT;
		}
	}

	/** モードCONNECT処理 */
	private void Update_Step_CONNECT()
	{
		// Entry work runs only when the previous step recorded in m_stepHis differs from CONNECT.
		// WAIT and MISSION_CLEAR never call CheckPreUpdate, so after them m_stepHis is still
		// CONNECT and no new request is sent; their requests were already sent on the CONNECT pass
		// before them.
		if (CheckPreUpdate() == true)
		{
			SetRequest();
		}

		// onRequestCompleted, the choice of Step and onRequestFinished run in that order within
		// one frame.
		if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) && m_menuDisp.GetIsReceivedAssets())
		{
			// 状態遷移時の完了処理.
			if (bingoCardMain != null)
			{
				bingoCardMain.onRequestCompleted(m_mode);
			}

			// 通信結果画面に戻る前に、遷移先のステップを設定しておく。
			switch (m_mode)
			{
				case MODE.WAIT :				Step = MODE.WAIT; 				break;
				case MODE.MAIN :				Step = MODE.MAIN; 				break;
				// CARD_DETAIL, like NO and MAX, leaves Step as CONNECT, so m_requestMode and
				// m_mode both become CONNECT below.
				case MODE.CARD_DETAIL :			break;
				case MODE.MISSION_CLEAR :		Step = MODE.MISSION_CLEAR;		break;
				case MODE.ANIME :				Step = MODE.ANIME;				break;
				case MODE.RESULT :				Step = MODE.RESULT;				break;
				case MODE.RESULT_LINE :			Step = MODE.RESULT_LINE;		break;
				case MODE.RESULT_COMPLETE :		Step = MODE.RESULT_COMPLETE;	break;
			}

			// 状態遷移時の終了処理.
			if (bingoCardMain != null)
			{
				bingoCardMain.onRequestFinished(Step);
			}

			// 通信結果画面に戻る.
			m_requestMode = Step;
			m_mode = m_requestMode;
		}
	}

	/** モードWAIT処理 */
	private void Update_Step_WAIT()
	{
		if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
		{
			// This step is reached only after CONNECT has sent the WAIT card data request, so the
			// list is built from its response.
			bingoCardMain.MakeBingoList();

			// チュートリアルの表示確認.
			if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.BINGO))
			{
				bingoCardMain.transform.SafeFind("MiniTutorial").gameObject.SetActive(true);
			}

			// メイン処理に移行.
			m_requestMode = MODE.MAIN;
			bingoCardMain.gameObject.SetActive(true);
			m_menuDisp.gameObject.SetActive(true);
			m_fadeFillter.In(null, 0f);

			Step = MODE.CONNECT;
		}
	}

	/** モードMAIN処理 */
	private void Update_Step_MAIN()
	{
		// MAIN and CARD_DETAIL do no per-frame work. They only record the step, so a later move to
		// CONNECT counts as a new entry and sends requests again.
		if (CheckPreUpdate() == true)
		{
		}
	}

	/** モードCARD_DETAIL処理 */
	private void Update_Step_CARD_DETAIL()
	{
		if (CheckPreUpdate() == true)
		{
		}
	}

	/// <summary> ビンゴ完遂の検知 </summary>
	private void Update_Step_MISSION_CLEAR()
	{
		// The MISSION_CLEAR reward requests were sent by the CONNECT step before this one. Once
		// RequestManager is idle, this moves on to ANIME, and Update routes through CONNECT, which
		// sets Step to ANIME without new requests.
		if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) == false)
		{
			// 演出へ移行.
			m_requestMode = MODE.ANIME;
		}
	}

	/// <summary> ビンゴ完遂演出 </summary>
	private void Update_Step_ANIME()
	{
		if (CheckPreUpdate() == true)
		{
		}
	}

	/** モードRESULT処理 */
	private void Update_Step_RESULT()
	{
		if (CheckPreUpdate() == true)
		{
			SetRequest();
			// 1つ前の操作で受け取れていない報酬はないか確認する。
			// ライン報酬.
			BingoCardData.RewardBingoCardLine lineReward = null;
			// Each entry checks the line reward queue before the complete reward and opens one
			// dialog. Closing it calls OnCloseRewardDialog, which sets Step to CONNECT. Since
			// m_mode is still RESULT, CONNECT sends Step back here, CheckPreUpdate is true again,
			// and the next reward is checked. When neither getter returns true, the screen returns
			// to MAIN.
			if (bingoCardMain.GetLineRewardQueue(ref lineReward))
			{
				m_rewardInfo.ChangeInfo(BingoCardRewardInfo.RewardType.Line, lineReward.reward, BingoCardRewardInfo.InfoState.Get);
				CommonDialogCtrl dialogController = m_rewardInfo.GetComponent<CommonDialogCtrl>();
				Singleton<ValreTo>.GetInstance().PlaySE(LINE_REWARD_SE, AdxSoundManager.CueSheetType.COMMON_SE, false);
				dialogController.Open(this.OnCloseRewardDialog);
			}
			// コンプリート報酬.
			else
			{
				BingoCardData compBingoCardData = null;
				if (bingoCardMain.GetCompleteBingoCardData(ref compBingoCardData))
				{
					m_completeRewardInfo.ChangeInfo(BingoCardRewardInfo.RewardType.Complete, compBingoCardData.complete_reward, BingoCardRewardInfo.InfoState.Get);
					CommonDialogCtrl dialogController = m_completeRewardInfo.GetComponent<CommonDialogCtrl>();
					Singleton<ValreTo>.GetInstance().PlaySE(COMPLETE_REWARD_SE, AdxSoundManager.CueSheetType.COMMON_SE, false);
					dialogController.Open(this.OnCloseRewardDialog);
				}
				else
				{
					m_requestMode = MODE.MAIN;
					// Update then sees RESULT against MAIN, calls onRequestAdvanced(MAIN, RESULT)
					// and keeps Step at CONNECT.
					m_step = MODE.CONNECT;
				}
			}
		}
	}

	/** モードRESULT_LINE処理 */
	private void Update_Step_RESULT_LINE()
	{
		if (CheckPreUpdate() == true)
		{
			SetRequest();
			// 報酬取得演出ウインドウを表示
			m_rewardInfo.ChangeInfo(BingoCardRewardInfo.RewardType.Line, bingoCardMain.lineRewardData.reward, BingoCardRewardInfo.InfoState.Get);
			CommonDialogCtrl dialogController = m_rewardInfo.GetComponent<CommonDialogCtrl>();
			Singleton<ValreTo>.GetInstance().PlaySE(LINE_REWARD_SE, AdxSoundManager.CueSheetType.COMMON_SE, false);
			// Closing hands control to bingoCardMain.bingoRewardClose instead of
			// OnCloseRewardDialog, so the next step is chosen there.
			dialogController.Open(bingoCardMain.bingoRewardClose);
		}
	}

	/** モードRESULT_COMPLETE処理 */
	private void Update_Step_RESULT_COMPLETE()
	{
		if (CheckPreUpdate() == true)
		{
			SetRequest();
			// The reward comes from UserStatus.BingoCardManager.rewardComplete rather than from
			// bingoCardMain as in RESULT, and closing calls bingoCardMain.completeRewardClose.
			m_completeRewardInfo.ChangeInfo(BingoCardRewardInfo.RewardType.Complete, Singleton<UserStatus>.GetInstance().BingoCardManager.rewardComplete.reward, BingoCardRewardInfo.InfoState.Get);
			CommonDialogCtrl dialogController = m_completeRewardInfo.GetComponent<CommonDialogCtrl>();
			Singleton<ValreTo>.GetInstance().PlaySE(COMPLETE_REWARD_SE, AdxSoundManager.CueSheetType.COMMON_SE, false);
			dialogController.Open(bingoCardMain.completeRewardClose);
		}
	}

	/// <summary> 報酬受け取り後のクローズ処理 </summary>
	public void OnCloseRewardDialog()
	{
		Step = MODE.CONNECT;
	}


	/** 各モード毎に必要なリクエストをする機能(主に起動直後用) */
	private void SetRequest()
	{
		// lIndexList stays empty except for MISSION_CLEAR, where it is replaced by
		// bingoCardMain.lineRewardIndexData.
		var lTaskList	= new List<string>();
		var lIndexList	= new ArrayList();
		// This switches on m_mode rather than Step, because when CONNECT calls it, m_mode already
		// holds the target mode. Every case ends with RequestPlayerState, including the cases with
		// no request of their own.
		switch (m_mode)
		{
			case MODE.NO:
				// プレイヤーのカードを取得する
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
				// ビンゴカードのマスターデータを取得
				MonoSingleton<RequestManager>.GetInstance().RequestgetActiveBingoCardList(true, false, true, true);
				break;
			case MODE.WAIT :
				// Without a card list, only the player state request is sent, and Update_Step_WAIT
				// still moves on once nothing is pending.
				if (Singleton<UserStatus>.GetInstance().bingoCardInfoList != null)
				{
					lTaskList.Add(BingoCardManager.REQUEST_TASK.REWARD_AND_UPDATE_INDEX.ToString());
					lTaskList.Add(BingoCardManager.REQUEST_TASK.BINGO_CARD_DATA.ToString());
					MonoSingleton<RequestManager>.GetInstance().RequestGetBingoCardData(lTaskList, 0, lIndexList, 0, 1, false, true, true);
				}
				break;
			case MODE.MISSION_CLEAR :
				lTaskList.Add(BingoCardManager.REQUEST_TASK.REWARD_LINE.ToString());
				lTaskList.Add(BingoCardManager.REQUEST_TASK.REWARD_COMPLETE.ToString());
				lTaskList.Add(BingoCardManager.REQUEST_TASK.BINGO_CARD_COMPLETE_DATA.ToString());
				lIndexList = bingoCardMain.lineRewardIndexData;
				MonoSingleton<RequestManager>.GetInstance().RequestGetBingoCardData(lTaskList, bingoCardMain.CurrentBingoCardMstId, lIndexList, bingoCardMain.CurrentBingoCardLoopCount, 0, false, true, true);
				break;
			default:
				break;
		}

		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
	}

	/** 戻るボタン処理 */
	public void SetReturn()
	{
		// Back works only on MAIN, where it restores m_preLevel as the last level and fades to the
		// previous level. Every other step ignores the press.
		switch (Step)
		{
			case MODE.NO :
			case MODE.CONNECT :
				break;
			case MODE.WAIT :
				break;
			case MODE.MAIN :
				MenuCommonDisp.SetLastSeqLevel(m_preLevel);
				m_menuDisp.FadeToLoadPrevLevel();
				break;
			case MODE.CARD_DETAIL :
				break;
			case MODE.ANIME :
				break;
			case MODE.RESULT :
				break;
			case MODE.RESULT_LINE :
				break;
			case MODE.RESULT_COMPLETE :
				break;
		}
	}

	/** レベルに応じてフェードしながら遷移する */
	public void FadeToLoadLevel(MenuCommonDisp.LEVEL_ID _id)
	{
		m_menuDisp.FadeToLoadLevel(_id);
	}

	/** 接続中表示 */
	private void SetDispConnect()
	{
		var connect = MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false);
		// The indicator is changed only when its active state differs from the request state.
		if (connect == true)
		{
			if (m_goConnect.activeSelf == false)
			{
				m_goConnect.SetActive(true);
			}
		}
		else
		{
			if (m_goConnect.activeSelf == true)
			{
				m_goConnect.SetActive(false);
			}
		}
	}

	/// <summary>
	/// スタート前のマスの説明ダイアログを表示
	/// </summary>
	public void ShowDetailDialog(BingoCardData.BingoCardStatus _status)
	{
		m_detailInfo.ChangeInfo(_status);
		CommonDialogCtrl dialogCtrl = m_detailInfo.GetComponent<CommonDialogCtrl>();
		dialogCtrl.Open(null);
	}

	/// <summary>
	/// ビンゴライン報酬受け取りダイアログを表示
	/// </summary>
	public void ShowLineRewardDialog(BingoCardRewardInfo.RewardType _type, List<AssetData.Asset> _assets, BingoCardRewardInfo.InfoState _infoState)
	{
		m_rewardInfo.ChangeInfo(_type, _assets, _infoState);
		CommonDialogCtrl dialogCtrl = m_rewardInfo.GetComponent<CommonDialogCtrl>();
		dialogCtrl.Open(null);
	}

	/// <summary> 次のビンゴカード開放ダイアログを表示 </summary>
	public void ShowNextBingoCardDialog()
	{
		List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttonList = new
			List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
		buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));

		// The dialog has a single OK button. Closing it calls OnCloseNextBingoCardDialog, which
		// ignores the button index.
		m_simpleDialogCtrl.Open("コンプリートおめでとう！", "\n新しいビンゴカードが開放されました。\nミッションをクリアして報酬をＧＥＴしよう！", buttonList, false,
			this.OnCloseNextBingoCardDialog, null, new Vector2(680f, 300f));
	}

	/// <summary> 次のビンゴカード開放ダイアログを閉じた際に呼ばれる </summary>
	public void OnCloseNextBingoCardDialog(int idx)
	{
		// ビンゴカードメインのまま、ビンゴカードリストを更新する。
		m_menuDisp.SetChangeBingo();
	}

	// WebViewにMt情報ページLoadに必要な情報を設定.
	public void OpenEventNotification(BingoCardData bingoCardData, EventDelegate cb = null)
	{
		// The Mt URL built from info_mt_html comes first. If it is empty, a positive info_id opens
		// that notice's detail page and anything else opens the notice index. isMt is true only in
		// the Mt case.
		bool	isMt = false;
		// MtUrlはMasterから受け取る.
		string	url = WebViewWindow.CreateMtInfoURL(bingoCardData.info_mt_html);
		// データが無い場合は、IDからURL生成.
		if (string.IsNullOrEmpty(url) == true)
		{
			if (bingoCardData.info_id > 0)
			{
				url = WebViewWindow.CreateAccessURL("news_info/detail_single/", string.Format("info_mst_id={0}", bingoCardData.InfoId));
			}
			else
			{
				url = WebViewWindow.CreateAccessURL("news_info/index/", null);
			}
		}
		else
		{
			isMt = true;
		}

		// cb is stored before opening, so a null argument clears a callback left by an earlier
		// call.
		m_menuDisp.WebView.closeCallback = cb;
		m_menuDisp.WebView.OpenURL(url, isMt, false, "OpenWebGUIDelegate");
	}

	public void OnClickHelpBtn()
	{
		// This is the same object that Update_Step_WAIT shows when the BINGO mini tutorial is due.
		bingoCardMain.transform.SafeFind("MiniTutorial").gameObject.SetActive(true);
	}
}
