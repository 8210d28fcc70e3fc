/*
 * Drives the mission screen with two per-frame state machines that Update runs once a session key
 * exists. The STEP machine loads data: on entering NO it requests player basics and details. After
 * those finish it switches MODE to MAIN and, on entering CONNECT, requests masters, items and
 * missions; on entering MAIN it shows the scene base and fades in. The scene-mode machine works
 * through a queue filled by the SceneMode setter, taking one queued mode at a time through TERM,
 * an optional CONNECT and INIT, with a guard mask shown while its request is pending.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionQuestController : MonoBehaviour
{
	public enum MODE
	{
		NO = 0,
		MAIN,
		MAX
	}

	public enum SCENE_MODE
	{
		MAIN = 0,
		REQUEST_REWARD_GET,
		FINISH
	}

	enum STEP
	{
		NO = 0,
		CONNECT,
		MAIN,   // 状態変更
		EXIT,
		MAX
	}

	enum SCENE_MODE_WORK_STEP
	{
		TERM = 0,
		CONNECT,
		INIT
	}

	public Transform	m_sceneBase;
	public	bool				isTestLogin;

	MODE				m_mode		= MODE.NO;
	STEP				m_step		= STEP.NO;
	/// <summary>
	/// Starts unlike any real step, so the first Update runs the entry action of STEP.NO.
	/// </summary>
	STEP				m_stepHis	= STEP.MAX;
	SCENE_MODE			m_sceneMode	= SCENE_MODE.MAIN;
	SCENE_MODE			m_prevSceneMode	= SCENE_MODE.MAIN;
	/// <summary>
	/// Pending scene modes, oldest first; only the head is worked on.
	/// </summary>
	List<SCENE_MODE>	m_OrderSceneModeList;
	EventDelegate		m_OrderSceneModeDelegate	= null;
	/// <summary>
	/// Phase of the head's change: TERM sends any request, CONNECT waits for it and INIT commits
	/// the mode.
	/// </summary>
	SCENE_MODE_WORK_STEP m_sceneModeStep;
	GameObject			m_goConnect;
	CheckTouch			m_checkTouch;
	FadeCtrl			m_fadeFillter;
	GameObject			m_guardMask;
	CommonDialogCtrl	m_detailDialogCtrl;
	CommonDialogCtrl	m_rewardDialogCtrl;
	MenuCommonDisp		m_menuCommonDisp;
	OrderRewardGetRequestInfo	m_rewardGetRequestInfo;

	public SCENE_MODE SceneMode {
		get { return m_sceneMode; }
		set { SetSceneMode(value); }
	}

	public SCENE_MODE PrevSceneMode {
		get { return m_prevSceneMode; }
	}

	public MODE Mode {
		get { return m_mode; }
	}

	/// <summary>
	/// Overwrites any earlier info; UpdateSceneMode reads it in the TERM phase of a MAIN to
	/// REQUEST_REWARD_GET change, so it must be set before that change is queued.
	/// </summary>
	public void SetOrderRewardGetRequestInfo(int _manager_mst_id, int _mst_id)
	{
		m_rewardGetRequestInfo = new OrderRewardGetRequestInfo();
		m_rewardGetRequestInfo.manager_mst_id = _manager_mst_id;
		m_rewardGetRequestInfo.mst_id = _mst_id;
	}


	void Awake()
	{
		// ログイン
		if (isTestLogin)
		{
			ValreTo.GetInstance().TestLogin();
		}

		Boot.DebugInit(false);
		m_checkTouch		= transform.GetSafeComponent<CheckTouch>();
		// These objects are found by name, so the scene must contain them when Awake runs.
		m_fadeFillter		= GameObject.Find("FadeFillterPanel").GetSafeComponent<FadeCtrl>();
		m_guardMask			= GameObject.Find("GuardMaskPanel").gameObject;
		m_guardMask.SetActive(false);
		m_menuCommonDisp	= m_sceneBase.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		// The menu's return action calls SetReturn by name, which loads the MENU level.
		m_menuCommonDisp.SetReturnDelegate(this, "SetReturn");
		// The list the scene holds, asleep with the scene base until the missions have come (STEP.MAIN).
		m_sceneBase.gameObject.SetActive(false);
		m_sceneBase.GetSafeComponent<MissionQuestMenuMain>();
		m_detailDialogCtrl	= GameObject.Find("DetailDialogBase").GetSafeComponent<CommonDialogCtrl>();
		m_detailDialogCtrl.gameObject.SetActive(false);
		m_rewardDialogCtrl	= GameObject.Find("RewardDialogBase").GetSafeComponent<CommonDialogCtrl>();
		m_rewardDialogCtrl.gameObject.SetActive(false);

		// 通信インジケータゲーム
		Transform rootTrans = GameObject.Find("UI Root (2D)").transform;
		Transform arEventDataCtrlTrans = Utility.FindChild(rootTrans, "Indicator");
		m_goConnect = arEventDataCtrlTrans.SafeFind("IndConnect").gameObject;
		m_goConnect.SetActive(false);

		m_OrderSceneModeList = new List<SCENE_MODE>();
		m_sceneMode = SCENE_MODE.MAIN;
		m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
	}

	// Use this for initialization
	void Start()
	{
		m_step = STEP.NO;
	}


	/// <summary>
	/// シーンモード変更の予約があるか
	/// </summary>
	public bool IsOrderSceneMode()
	{
		if (m_OrderSceneModeList.Count > 0)
		{
			return true;
		}
		return false;
	}

	////////////////////////////////////////////////////
	/// 関連クラス参照
	public CheckTouch GetCheckTouchCtrl()
	{
		return m_checkTouch;
	}

	public FadeCtrl GetFadeCtrl()
	{
		return m_fadeFillter;
	}

	public CommonDialogCtrl GetDetailDialogCtrl()
	{
		return m_detailDialogCtrl;
	}

	public CommonDialogCtrl GetRewardDialogCtrl()
	{
		return m_rewardDialogCtrl;
	}

	public void FadeToLoadLebel(MenuCommonDisp.LEVEL_ID _id)
	{
		m_menuCommonDisp.FadeToLoadLevel(_id);
	}

	public void SetReturn()
	{
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.MENU);
	}

	////////////////////////////////////////////////////
	/// 表示設定
	private void SetDispConnect()
	{
		// 通信中
		if (RequestManager.GetInstance().GetIsRequesting(false) == true)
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

	////////////////////////////////////////////////////
	/// リクエスト
	private void SetRequest()
	{
		switch (m_mode)
		{
		case MODE.NO:
			RequestManager.GetInstance().RequestPlayerBasic(false, true, true);
			RequestManager.GetInstance().RequestPlayerDetail(true, true, true);
			break;
		case MODE.MAIN:
			// Only SCENE_MODE.MAIN loads data here; other modes only log an error.
			switch (SceneMode)
			{
			case SCENE_MODE.MAIN:
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.THEATRE_AVATAR_MST, false, null);	// アイドルシアターのアバターマスタ
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.BACKSTAGE_PRESENT_MST, false, null);	// ご褒美のマスタ
				MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false, null);				// キャストのマスタ

				RequestManager.GetInstance().RequestItemList(false, true, true);	// 報酬受取に必要
				RequestManager.GetInstance().RequestGetMissionQuest(false, true, true);
				break;
			default:
				Singleton<LogCatcher>.GetInstance().LogError("unknown start scene mode: " + SceneMode.ToString());
				break;
			}
			break;
		}
		// Sent in every mode, so both entry actions ask for player state.
		RequestManager.GetInstance().RequestPlayerState(false, true, true, true);
	}

	////////////////////////////////////////////////////
	/// 更新基底
	void Update()
	{

		// Nothing runs, not even the step machine, until the user has a session key.
		if (Singleton<UserStatus>.GetInstance().sKey == null)
		{
			return;
		}

		DorviTra.GetInstance().Update();

		// Entry actions run once per step change, on the first frame after m_step changes; the
		// per-frame checks follow below.
		if (m_step != m_stepHis)
		{
			m_stepHis	= m_step;
			switch (m_step)
			{
			case STEP.NO:
				SetRequest();
				break;
			case STEP.CONNECT:
				SetRequest();
				break;
			case STEP.MAIN:
				// 描画有効化
				m_sceneBase.gameObject.SetActive(true);
				m_menuCommonDisp.Init(true, false, false, true);
				m_menuCommonDisp.InitPlayerStateDisp();
				switch (SceneMode)
				{
				case SCENE_MODE.MAIN:
					m_fadeFillter.In(null);
					break;
				default:
					Singleton<LogCatcher>.GetInstance().LogError("unknown start scene mode: " + SceneMode.ToString());
					break;
				}
				break;
			}
		}
		switch (m_step)
		{
		case STEP.NO:
			if (RequestManager.GetInstance().GetIsRequesting(false) == false)
			{
				// MODE.MAIN is set before the step changes, so the CONNECT entry action sends the
				// mission data requests.
				m_mode		= MODE.MAIN;
				m_step		= STEP.CONNECT;
			}
			break;
		case STEP.CONNECT:
			// 初期データ取得中
			if (RequestManager.GetInstance().GetIsRequesting(false) == false)
			{
				if (m_mode == MODE.MAIN)
				{
					m_step		= STEP.MAIN;
				}
			}
			else
			{
			}
			break;
		case STEP.MAIN:
			break;
		}

		UpdateSceneMode();
		SetDispConnect();

	}
	////////////////////////////////////////////////////
	/// シーンモード更新
	private void SetSceneModeConnectCallback(EventDelegate.Callback _cb)
	{
		if (_cb != null)
		{
			m_OrderSceneModeDelegate = new EventDelegate();
			// The delegate is rebuilt from the callback's target and method name, so only a
			// MonoBehaviour target is kept.
			m_OrderSceneModeDelegate.Set(_cb.Target as MonoBehaviour, _cb.Method.Name);
		}
		m_sceneModeStep = SCENE_MODE_WORK_STEP.CONNECT;
		Singleton<LogCatcher>.GetInstance().Log("SceneMode[Connecting]");

		m_guardMask.SetActive(true);
	}

	private void UpdateSceneMode()
	{
		if (m_OrderSceneModeList.Count <= 0)
		{
			return;
		}
		SCENE_MODE targetSceneMode = m_OrderSceneModeList[0];
		// A queued mode equal to the current one is dropped without running any phase.
		if (targetSceneMode == m_sceneMode)
		{
			m_OrderSceneModeList.RemoveAt(0);
			return;
		}

		switch (m_sceneModeStep)
		{
		case SCENE_MODE_WORK_STEP.TERM:
			// 移動前処理
			switch (m_sceneMode)
			{
			case SCENE_MODE.MAIN:
				switch (targetSceneMode)
				{
				case SCENE_MODE.REQUEST_REWARD_GET:
					RequestManager.GetInstance().RequestOrderMissionQuestGet(m_rewardGetRequestInfo.manager_mst_id, m_rewardGetRequestInfo.mst_id, false, true, true);
					SetSceneModeConnectCallback(null);
					break;
				}
				break;
			case SCENE_MODE.REQUEST_REWARD_GET:
				break;
			}
			// Changes that send no request skip CONNECT and reach INIT on the next pass.
			if (m_sceneModeStep != SCENE_MODE_WORK_STEP.CONNECT)
			{
				m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
			}
			break;
		case SCENE_MODE_WORK_STEP.CONNECT:
			// 通信中
			if (RequestManager.GetInstance().GetIsRequesting(false) == true)
			{
				return;
			}

			if (m_OrderSceneModeDelegate != null)
			{
				// The stored callback runs at most once, and then the guard mask comes down.
				m_OrderSceneModeDelegate.Execute();
			}
			m_OrderSceneModeDelegate = null;
			m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;

			m_guardMask.SetActive(false);
			break;

		case SCENE_MODE_WORK_STEP.INIT:
			// シーン変更
			switch (targetSceneMode)
			{
			case SCENE_MODE.MAIN:
				break;
			case SCENE_MODE.REQUEST_REWARD_GET:
				m_rewardDialogCtrl.Close();
				break;
			case SCENE_MODE.FINISH:
				break;
			}
			// Example: from MAIN, queuing REQUEST_REWARD_GET sends the request on one frame and
			// waits in CONNECT before moving to INIT. On the frame after that it closes the reward
			// dialog, commits the mode and returns to TERM.
			m_prevSceneMode = m_sceneMode;
			m_sceneMode = targetSceneMode;
			Singleton<LogCatcher>.GetInstance().Log("SceneMode: " + m_prevSceneMode + " -> " + m_sceneMode);
			m_OrderSceneModeList.RemoveAt(0);
			m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
			break;
		}
	}

	/// <summary>
	/// シーンモードの変更処理
	/// </summary>
	/// <param name="_mode"></param>
	private void SetSceneMode(SCENE_MODE _mode)
	{
		// 有効範囲チェック
		if (m_sceneMode == _mode)
		{
			return;
		}

		// 無駄に多重登録しない対策
		if (m_OrderSceneModeList.Count >= 1)
		{
			if (m_OrderSceneModeList[m_OrderSceneModeList.Count - 1] == _mode)
			{
				return;
			}
		}
		// Reached only when _mode differs from both the current mode and the last queued mode.
		// With MAIN current, setting REQUEST_REWARD_GET, FINISH and REQUEST_REWARD_GET queues
		// three entries, while setting the same mode twice in a row queues one.
		m_OrderSceneModeList.Add(_mode);
		Singleton<LogCatcher>.GetInstance().Log("SceneMode[Change Order]:" + m_sceneMode + " -> " + _mode);
	}

	/// <summary>
	/// シーン遷移リクエスト中か
	/// </summary>
	/// <returns></returns>
	public bool IsSceneModeOrder()
	{
		// Gives the same result as IsOrderSceneMode.
		return (m_OrderSceneModeList.Count > 0) ? true : false;
	}

	private class OrderRewardGetRequestInfo
	{
		public int manager_mst_id;
		public int mst_id;
	}
}
