/*
 * Runs the talk screen. Update waits for a session key, then steps NO, CONNECT, MAIN, issuing
 * server requests when the step changes and advancing once RequestManager reports no request in
 * flight. Entering MAIN either builds the screen and talk (SCENE_MODE.MAIN) or only resets the
 * talk data (MAIN_RELOAD). Scene-mode changes set through SceneMode are queued and applied by
 * UpdateSceneMode over several frames. The reload button unlocks after reload_time seconds, and
 * clicking it reruns the CONNECT step.
 */
using UnityEngine;
using System.Collections.Generic;


public class TheaTalkMainController : MonoBehaviour
{
	public TheaTalkMain m_TheaTalkMain;
	public Transform m_sceneBase;
	public bool isTestLogin = false;
	private MODE m_mode;
	public enum MODE
	{
		NO,
		MAIN,
		MAX,
	}
	
	private STEP m_step;
	/// <summary>
	/// Starts at MAX so the first Update after login sees a change from STEP.NO and sends the
	/// initial requests exactly once.
	/// </summary>
	private STEP m_stepHis = STEP.MAX;
	private enum STEP
	{
		NO,
		CONNECT,
		MAIN,
		EXIT,
		MAX,
	}

	public MenuCommonDisp m_menuCommonDisp;

	public GameObject m_guardMask;

	private GameObject m_goConnect;

	// タッチ系
	private CheckTouch m_checkTouch;
	public FadeCtrl m_fadeFillter;

	//画面遷移
	//------------------------------------------------
	private SCENE_MODE m_sceneMode;
	private SCENE_MODE m_prevSceneMode;
	private List<SCENE_MODE> m_OrderSceneModeList;
	private EventDelegate m_OrderSceneModeDelegate;
	public SCENE_MODE SceneMode { get { return m_sceneMode; } set { SetSceneMode(value); } }
	public SCENE_MODE PrevSceneMode { get { return m_prevSceneMode; } }
	public MODE Mode { get { return m_mode; } }
	private SCENE_MODE_WORK_STEP m_sceneModeStep;
	public enum SCENE_MODE
	{
		MAIN,
		MAIN_RELOAD,
	}
	private float reload_wait = 0f;
	
	private enum SCENE_MODE_WORK_STEP
	{
		TERM,
		CONNECT,
		INIT,
	}

	public GameObject ReloadBtn;

	private float reload_time = 5f;
	//------------------------------------------------

	private void Awake()
	{
		if (isTestLogin)
		{
			ValreTo.GetInstance().TestLogin();
		}

		m_checkTouch = transform.GetSafeComponent<CheckTouch>();
		
		m_guardMask.SetActive(false);
		
		m_menuCommonDisp.SetBgAsset("cast_bg_common_yellow");
		
		Transform wk_uiRoot = GameObject.Find("UI Root (2D)").transform;
		Transform tr = Utility.FindChild(wk_uiRoot, "Indicator");
		//--------------------
		m_goConnect = tr.SafeFind("IndConnect").gameObject;
		m_goConnect.SetActive(false);

		m_OrderSceneModeList = new List<SCENE_MODE>();
		m_sceneMode = SCENE_MODE.MAIN;
		m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
		reload_wait = 0f;

		// CheckRevol reads EvolInfo.baseCardData, so it is prepared here if absent.
		if (PrivateTopBaseMain.EvolInfo == null)
		{
			PrivateTopBaseMain.SetupEvolutionInfo();
		}
	}
	
	private void Start()
	{
		m_step = STEP.NO;
	}

	// 決定で煽るためのやつ
	public bool IsOrderGoodsMode()
	{
		// True while any scene-mode change is queued, the same test as IsSceneModeOrder.
		if (m_OrderSceneModeList.Count > 0) return true;
		return false;
	}
	public CheckTouch GetCheckTouchCtrl()
	{
		return m_checkTouch;
	}

	public FadeCtrl GetFadeCtrl()
	{
		return m_fadeFillter;
	}

	private void CheckRevol()
	{
		// 戻る時に進化演出再生リクエスト発行（進化後の送信であることが条件）
		PlayerData.State state = Singleton<UserStatus>.GetInstance().playerState;
		PrivateChatData privateChatData = Singleton<UserStatus>.GetInstance().privateChatData;

		// With no chat data the maximum becomes -1, so the index comparison matches only an index
		// of -1.
		int talkMaxCount = privateChatData == null ? -1 : privateChatData.maxSentenceCount;
		// The effect is reserved only when a card-type chat has reached its last sentence and the
		// base card's awake value is 1.
		if (state.chatType == PlayerData.PRIVATE_CHAT_TYPE.CARD && state.chatIndex == talkMaxCount)
		{
			CardData baseCard = PrivateTopBaseMain.EvolInfo.baseCardData;

			if(baseCard == null)
			{
				return;
			}

			if (baseCard.awake == 1)
			{
				PrivateTopBaseMain.ReserveEvolutionEffect();//進化演出リクエスト発行
			}
		}
	}
	public void SetReturn()
	{
		CheckRevol();
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.PRIVATE_TOP);
	}

	private void SetDispConnect()
	{
		// The indicator is toggled only when its state differs, so SetActive runs just on
		// transitions.
		if(RequestManager.GetInstance().GetIsRequesting())
		{
			if (!m_goConnect.activeSelf)
			{
				m_goConnect.SetActive(true);
			}
		}
		else
		{
			if (m_goConnect.activeSelf)
			{
				m_goConnect.SetActive(false);
			}
		}
	}
	private void SetRequest()
	{
		switch (m_mode)
		{
		// m_mode is MODE.NO on the first pass, which loads basic player data, plus the listed
		// master records under isTestLogin.
		case MODE.NO:
 			RequestManager.GetInstance().RequestPlayerBasic(false, true, true);
			if(isTestLogin)
			{
	 			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false);
	 			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false);
	 			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false);
	 			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false);
	 			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false);
	 			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false);
	 			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false);
	 			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false);
	 			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false);
	 			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false);
	 			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_MEMBER, false);
	 			MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_LOVELY, false);
			}
			break;
		case MODE.MAIN:
			switch (SceneMode)
			{
			// Both scene modes request the same chat list; they differ only in what Update does on
			// entering STEP.MAIN.
			case SCENE_MODE.MAIN:
				RequestManager.GetInstance().RequestUpdateChatList(false, true, true);
				break;
			case SCENE_MODE.MAIN_RELOAD:
				RequestManager.GetInstance().RequestUpdateChatList(false, true, true);
				break;
			default:
				Singleton<LogCatcher>.GetInstance().LogError("unknown start theater mode: " + SceneMode.ToString());
				break;
			}
			break;
		}
		// Every call, whatever the mode, ends by requesting the player state.
		RequestManager.GetInstance().RequestPlayerState(true, true, true, true);
	}
	private void Update()
	{
		if (Singleton<UserStatus>.GetInstance().sKey == null)
		{
			//ログイン前なら無視
			return;
		}

		Singleton<DorviTra>.GetInstance().Update();

		// Step entry work runs one frame after the step changes, because the switch below sets the
		// new step after this check.
		if (m_step != m_stepHis)
		{
			m_stepHis = m_step;
			switch (m_step)
			{
			case STEP.NO:
				SetRequest();
				break;
			case STEP.CONNECT:
				SetRequest();
				break;
			case STEP.MAIN:
				switch (SceneMode)
				{
				case SCENE_MODE.MAIN:
					m_sceneBase.gameObject.SetActive(true);
					m_menuCommonDisp.gameObject.SetActive(true);

					m_menuCommonDisp.Init(
						false,
						true );
					m_menuCommonDisp.InitPlayerStateDisp();

					ValreTo.GetInstance().PlayBGMStrong("bgm_home01");
					// The reload handler is hooked before the talk data is built, and
					// StartTalkAnim is handed to the fade-in as its callback.
					m_TheaTalkMain.OnReload = OnClickReloadBtn;
					m_TheaTalkMain.InitTalkData();
					m_fadeFillter.In(new EventDelegate.Callback(m_TheaTalkMain.StartTalkAnim));
					break;
				case SCENE_MODE.MAIN_RELOAD:
					m_TheaTalkMain.ResetTalkData();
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
			if (!RequestManager.GetInstance().GetIsRequesting())
			{
				// NO moves to CONNECT with MODE.MAIN, so the next frame's SetRequest asks for the
				// chat list.
				m_mode = MODE.MAIN;
				m_step = STEP.CONNECT;
			}
			break;
		case STEP.CONNECT:
			if (!RequestManager.GetInstance().GetIsRequesting())
			{
				switch (m_mode)
				{
				case MODE.MAIN:
					m_step = STEP.MAIN;
					break;
				}
			}
			break;
		case STEP.MAIN:
			UpdateReloadBtnStatus();
			break;
		}
		UpdateSceneMode();
		
		SetDispConnect();
	}
	private void SetSceneModeConnectCallback(EventDelegate.Callback cb_)
	{
		if (cb_ != null)
		{
			m_OrderSceneModeDelegate = new EventDelegate();
			// The callback is rebuilt from its target, cast to MonoBehaviour, and its method name,
			// then run once in the CONNECT stage of UpdateSceneMode.
			m_OrderSceneModeDelegate.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
		}
		m_sceneModeStep = SCENE_MODE_WORK_STEP.CONNECT;
		Singleton<LogCatcher>.GetInstance().Log("SceneMode[Connecting]");
		
		m_guardMask.SetActive(true);
	}
	private void UpdateSceneMode()
	{
		// Works on the head of the queue only; a queued mode equal to the current one is just
		// dropped.
		if (m_OrderSceneModeList.Count <= 0) return;
		
		SCENE_MODE nextMode = m_OrderSceneModeList[0];
		if (nextMode == m_sceneMode)
		{
			m_OrderSceneModeList.RemoveAt(0);
			return;
		}
		
		switch (m_sceneModeStep)
		{
		case SCENE_MODE_WORK_STEP.TERM:
			switch (m_sceneMode)
			{
			case SCENE_MODE.MAIN:
			case SCENE_MODE.MAIN_RELOAD:
				break;
			}
			// From TERM the head normally goes to INIT, so applying a change takes at least two
			// Update calls: TERM to INIT, then INIT applies it.
			if (m_sceneModeStep != SCENE_MODE_WORK_STEP.CONNECT) m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
			break;
		case SCENE_MODE_WORK_STEP.CONNECT:
			// Waits for requests to finish before running the stored callback and lifting the
			// guard mask.
			if (RequestManager.GetInstance().GetIsRequesting()) return;
			if (m_OrderSceneModeDelegate != null) m_OrderSceneModeDelegate.Execute();
			m_OrderSceneModeDelegate = null;
			m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
			m_guardMask.SetActive(false);
			break;
		case SCENE_MODE_WORK_STEP.INIT:
			switch (nextMode)
			{
			case SCENE_MODE.MAIN:
			case SCENE_MODE.MAIN_RELOAD:
				break;
			}
			// Applying records the previous mode for PrevSceneMode, dequeues, and returns to TERM
			// for the next queued entry.
			m_prevSceneMode = m_sceneMode;
			m_sceneMode = nextMode;
			Singleton<LogCatcher>.GetInstance().Log("SceneMode: " + m_prevSceneMode + " -> " + m_sceneMode);
			m_OrderSceneModeList.RemoveAt(0);
			m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
			break;
		}
	}
	
	private void SetSceneMode(SCENE_MODE mode_)
	{
		if (m_sceneMode == mode_) return;
		// A request equal to the current mode or to the last queued one is ignored, so alternating
		// MAIN and MAIN_RELOAD queues both but repeating one does not.
		if (m_OrderSceneModeList.Count >= 1 && m_OrderSceneModeList[m_OrderSceneModeList.Count - 1] == mode_) return;
		m_OrderSceneModeList.Add(mode_);
		Singleton<LogCatcher>.GetInstance().Log("GoodsMode[Change Order]:" + m_sceneMode + " -> " + mode_);
	}
	public bool IsSceneModeOrder()
	{
		return m_OrderSceneModeList.Count > 0 ? true : false;
	}

	// ヘッダ操作
	public void HeadON()
	{
		m_menuCommonDisp.Init(true, true);
		// プライベートトーク
		m_menuCommonDisp.InitTitle(true, "プライベートトーク");
	}
	public void HeadOFF()
	{
		m_menuCommonDisp.Init(false, true);
		m_menuCommonDisp.InitTitle(false, string.Empty);
	}

	private void UpdateReloadBtnStatus()
	{
		if(ReloadBtn != null)
		{
			// reload_wait grows only while the button is locked; once it reaches 5 s and CanReload
			// is true, the button is enabled.
			if(reload_wait >= reload_time && m_TheaTalkMain.CanReload())
			{
				// The collider's enabled flag records the shown state, so sprite color changes
				// only on transitions.
				if(!ReloadBtn.GetComponent<Collider>().enabled)
				{
					ReloadBtn.GetComponent<Collider>().enabled = true;
					ReloadBtn.transform.GetSafeComponent<UISprite>().color = Color.white;
				}
			}
			else
			{
				if(ReloadBtn.GetComponent<Collider>().enabled)
				{
					ReloadBtn.GetComponent<Collider>().enabled = false;
					// The locked look is a translucent grey: 0.4 for each channel and 0.6 alpha.
					ReloadBtn.transform.GetSafeComponent<UISprite>().color = new Color(0.4f, 0.4f, 0.4f, 0.6f);
				}
				reload_wait += Time.deltaTime;
			}
		}
	}

	public void OnClickReloadBtn()
	{
		UserStatus status = Singleton<UserStatus>.GetInstance();
		int talkMaxCount = status.privateChatData == null ? -1 : status.privateChatData.maxSentenceCount;
		PlayerData.PRIVATE_CHAT_TYPE type = status.playerState.chatType;
		// A finished chat of any type but ITEM or NONE leaves the screen instead of reloading.
		if( status.playerState.chatIndex == talkMaxCount
			&&	( type != PlayerData.PRIVATE_CHAT_TYPE.ITEM )
			&&	( type != PlayerData.PRIVATE_CHAT_TYPE.NONE ) )
		{
			SetReturn();
		}
		else
		{
			if(m_step == STEP.MAIN && !RequestManager.GetInstance().GetIsRequesting() && m_TheaTalkMain.CanReload()) {
				// Setting m_sceneMode directly bypasses the queue; next frame the step change
				// resends requests, then STEP.MAIN resets the talk data.
				m_step = STEP.CONNECT;
				m_sceneMode = SCENE_MODE.MAIN_RELOAD;
				reload_wait = 0f;
			}
		}
	}
}
