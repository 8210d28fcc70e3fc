/*
 * Runs a tutorial cast-selection scene from its startup requests through to loading the next
 * level. Awake finds the shared UI objects (touch checker, fade panel, dialog, guard mask,
 * connecting indicator) and logs in directly when Boot has not finished initialising. Update does
 * nothing until UserStatus holds a key. It then moves m_step from NO to CONNECT to MAIN, sending a
 * request batch through SetRequest on entry to NO and CONNECT, and advances only once
 * RequestManager reports no request in flight. Scene-mode changes are queued through the SceneMode
 * setter and consumed by UpdateSceneMode, one sub-step per frame; reaching FINISH picks the next
 * level from startMode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TutorialCastSelectController : MonoBehaviour
{
    /// <summary>
    /// Set in the inspector. SELECT skips the fade-in call on entering STEP.MAIN, and the value
    /// also decides which level UpdateSceneMode loads when FINISH is reached.
    /// </summary>
    public CAST_SELECT_MODE startMode;

    public enum CAST_SELECT_MODE
    {
        ALL_IN,
        SELECT,
        GACHA,
        DECK
    }


    /// <summary>
    /// Picks the request batch SetRequest sends. It stays NO for the first batch, and Update sets
    /// it to MAIN on leaving STEP.NO, so the batch sent on entering CONNECT is the MAIN one.
    /// </summary>
    public enum MODE
    {
        NO,  // none

        MAIN,   //  劇場メイン画面

        MAX
    };

    public enum SCENE_MODE
    {
        MAIN = 0,   //  劇場メイン

        FINISH, //  おわり
    };

    /// <summary>
    /// Sub-steps UpdateSceneMode walks for the queued mode at the front: TERM for the current
    /// mode's teardown, CONNECT to wait for requests and run the reserved callback, INIT to switch
    /// modes, then back to TERM.
    /// </summary>
    private enum SCENE_MODE_WORK_STEP
    {
        TERM = 0,
        CONNECT,
        INIT,
    };

    /// <summary>
    /// Top-level progression driven by Update; each entry into NO, CONNECT or MAIN runs its entry
    /// work once, and each step then waits for requests to finish before moving on.
    /// </summary>
    private enum STEP
    {
        NO      = 0,
        CONNECT,

        MAIN,   //  劇場メイン

        EXIT,

        MAX
    }

    private STEP m_step = STEP.NO;
    /// <summary>
    /// Starts as MAX, so it differs from m_step's NO and the very first Update treats NO as a fresh
    /// entry and sends its requests.
    /// </summary>
    private STEP m_stepHis = STEP.MAX;
    private MODE	m_mode = MODE.NO;


    private string m_bootStep = "start";

    /// <summary>
    /// Can be set in the inspector, and Awake also turns it on when Boot has not initialised. While
    /// it is set, the MAIN request batch also asks MasterManager for master records.
    /// </summary>
    public bool isTestLogin;

    //  関連オブジェクト
    public Transform    m_sceneBase;    //  ハコ

    //  モード
    private SCENE_MODE  m_sceneMode = SCENE_MODE.MAIN;     //  メインモード
    private SCENE_MODE  m_prevSceneMode = SCENE_MODE.MAIN;     //  メインモード
    /// <summary>
    /// FIFO of pending scene modes: SetSceneMode appends to the end, and UpdateSceneMode handles
    /// and removes the front entry.
    /// </summary>
    private List<SCENE_MODE> m_OrderSceneModeList = null;   //  モード変更受付
    /// <summary>
    /// Set by SetSceneModeConnectCallback. It runs once when the CONNECT sub-step sees no request
    /// in flight, and is then cleared.
    /// </summary>
    private EventDelegate m_OrderSceneModeDelegate = null;
    private SCENE_MODE_WORK_STEP m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;

    //  入り待ちの表示物
    private GameObject m_goConnect;
    private CheckTouch m_checkTouch;
    private FadeCtrl2 m_fadeFillter;
    private GameObject m_guardMask;
    private CommonDialogCtrl m_dialogCtrl = null;

    private int m_baseCount;

    public static int decideMainCastId = -1;

    void Awake()
    {
        // Started on its own (not through Boot), the scene logs in itself, as SceneCtrlBase does.
        this.isTestLogin |= !Boot.isDoneInit();
        if (this.isTestLogin)
        {
            Singleton<ValreTo>.GetInstance().TestLogin();
        }
        Boot.DebugInit(false);
        this.m_checkTouch = this.transform.GetSafeComponent<CheckTouch>();
        // GameObject.Find matches by name and only returns active objects, so these panels must be
        // present and active in the scene when Awake runs.
        this.m_fadeFillter = GameObject.Find("FadeFillterPanel").GetSafeComponent<FadeCtrl2>();
        this.m_dialogCtrl = GameObject.Find("CommonDialogBase").GetSafeComponent<CommonDialogCtrl>();
        // The dialog and guard mask start hidden. The guard mask is raised again only while a
        // scene-mode change waits in CONNECT.
        this.m_dialogCtrl.gameObject.SetActive(false);
        this.m_guardMask = GameObject.Find("GuardMaskPanel").gameObject;
        this.m_guardMask.SetActive(false);

        GameObject goInd = GameObject.Find("UI Root (2D)");
        Transform trans = Utility.FindChild(goInd.transform, "Indicator");

		// Starts hidden; SetDispConnect shows or hides it every frame from RequestManager's busy
		// flag.
		this.m_goConnect = trans.SafeFind("IndConnect").gameObject;
        this.m_goConnect.SetActive(false);

        // Created here because IsOrderSceneMode, SetSceneMode and UpdateSceneMode read it without
        // a null check.
        this.m_OrderSceneModeList = new List<SCENE_MODE>();

        this.m_sceneMode = SCENE_MODE.MAIN;
        this.m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
    }

    void Start()
    {
        this.m_step = STEP.NO;
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// True while at least one queued scene-mode change has not yet been consumed by
    /// UpdateSceneMode.
    /// </summary>
    public bool IsOrderSceneMode()
    {
        if (this.m_OrderSceneModeList.Count > 0)
        {
            return true;
        }

        return false;
    }


    public CheckTouch GetCheckTouchCtrl()
    {
        return this.m_checkTouch;
    }

    public FadeCtrl2 GetFadeCtrl()
    {
        return this.m_fadeFillter;
    }

    public CommonDialogCtrl GetDialogCtrl()
    {
        return this.m_dialogCtrl;
    }

    public void SetReturn()
    {
        switch (this.m_step)
        {
        }
    }

    /// <summary>
    /// Copies RequestManager's busy flag onto the connecting indicator, and calls SetActive only
    /// when the indicator's state differs from it.
    /// </summary>
    private void SetDispConnect()
    {
        if (RequestManager.GetInstance().GetIsRequesting())
        {
            if (!this.m_goConnect.activeSelf)
            {
                this.m_goConnect.SetActive(true);
            }
        }
        else
        {
            if (this.m_goConnect.activeSelf)
            {
                this.m_goConnect.SetActive(false);
            }
        }
    }

    /**
     *  リクエスト開始
     */
    private void SetRequest()
    {

        // The first call (entry to STEP.NO) sends player basic and detail. The second (entry to
        // CONNECT, with m_mode now MAIN) sends character data and the card pictorial. Both calls
        // end with the player-state request.
        switch (this.m_mode)
        {
        
        case MODE.NO:
            {
                //// プレイヤーデータのリクエスト（テストログインの場合はテストログイン関数内でリクエストしている。）
                RequestManager.GetInstance().RequestPlayerBasic(false, true, false);
                RequestManager.GetInstance().RequestPlayerDetail(true, true, false);
            }
            break;
        case MODE.MAIN:
            {

                // Only SCENE_MODE.MAIN has a request set. Any other mode logs an error, but the
                // player-state request after the switch is still sent.
                switch (this.SceneMode)
                {
                    case SCENE_MODE.MAIN:
                        //  キャラクター
                        RequestManager.GetInstance().RequestCharacterDataList(false, true, false);
                        //  テストログインの場合、ここでマスターリクエスト行う。
                        if (this.isTestLogin)
                        {
                            MonoSingleton<MasterManager>.GetInstance().RequestOrderMstVersionMaster(true, false);
                            MonoSingleton<MasterManager>.GetInstance().UpdateMasterRecode();
                            MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false);
                            MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION, false);
                            MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false);
                            MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false);
                            MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false);
                            MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false);
                            MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false);
                            MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false);
                            MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false);
                            MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false);
                        }
                        //カード画集
                        RequestManager.GetInstance().RequestCardPictorial(true, true, false);
                        break;

                    default:
                        Singleton<LogCatcher>.GetInstance().LogError("unknown start theater mode: " + this.SceneMode.ToString());
                        break;
                }
            }
            break;
        }
        // ユーザーステータスのリクエスト
        RequestManager.GetInstance().RequestPlayerState(false, true, false, true);
    }




	/// <summary>
	/// Reading returns the current mode. Assigning only queues a change through SetSceneMode, so
	/// the new value appears here after UpdateSceneMode completes INIT on a later frame.
	/// </summary>
	public SCENE_MODE SceneMode
	{
		get
		{
			return this.m_sceneMode;
		}
		set
		{
			this.SetSceneMode(value);
		}
	}

	/// <summary>
	/// Updated only at the moment UpdateSceneMode finishes a switch, so it holds the mode that was
	/// current just before.
	/// </summary>
	public SCENE_MODE PrevSceneMode
	{
		get
		{
			return this.m_prevSceneMode;
		}
	}

	public MODE Mode
	{
		get
		{
			return this.m_mode;
		}
	}


    /// <summary>
    /// Per-frame driver. It returns at once while UserStatus has no key, so the steps, the
    /// scene-mode queue and the connecting indicator are all frozen until a key is set.
    /// </summary>
    void Update()
    {
        //  キーが無いと何もできない
        if (Singleton<UserStatus>.GetInstance().sKey == null)
        {
            return;
        }
		Singleton<DorviTra>.GetInstance().Update();
        
        // The entry work runs once per step change, so SetRequest is sent a single time on
        // entering STEP.NO and on entering STEP.CONNECT, and not on every frame.
        if (this.m_step != this.m_stepHis)
        {
            this.m_stepHis = this.m_step;

            switch (this.m_step)
            {
            case STEP.NO:
            case STEP.CONNECT:
                    this.SetRequest();
                break;
            case STEP.MAIN:
                // The scene base is shown on entry to MAIN. For the SELECT start mode the fade
                // panel is left as it is; every other mode calls In on it.
                this.m_sceneBase.gameObject.SetActive(true);

                //  関数使う
                switch (this.SceneMode)
                {
                case SCENE_MODE.MAIN:
                    if (startMode == CAST_SELECT_MODE.SELECT)
                    {

                    }
                    else
                    {
                        this.m_fadeFillter.In(null, 0f);
                    }
                    break;

                default:
                    Singleton<LogCatcher>.GetInstance().LogError("unknown start scene mode: " + this.SceneMode.ToString());
                    break;
                }
                break;
            }
        }

        // Example: a frame in NO that sees no request sets MODE.MAIN and moves to CONNECT. On the
        // next frame the entry block sends the MAIN batch, and CONNECT then waits for it before
        // moving to MAIN.
        switch (this.m_step)
        {
        case STEP.NO:
            if (RequestManager.GetInstance().GetIsRequesting() == false)
            {
                this.m_mode = MODE.MAIN;
                this.m_step = STEP.CONNECT;
            }
            break;
        case STEP.CONNECT://  入り待ち
            if (RequestManager.GetInstance().GetIsRequesting() == false)
            {
                switch (this.m_mode)
                {
				// Only MODE.MAIN has a target step; any other mode would keep CONNECT waiting.
				case MODE.MAIN: this.m_step = STEP.MAIN; break;
                }
            }
            else    //  通信中
            {
            }
            break;
        
        case STEP.MAIN:

            break;
        }

        // Both run on every keyed frame after the step logic, whatever the current step is.
        this.UpdateSceneMode();
        this.SetDispConnect();
    }

    /// <summary>
    /// シーンモードの変更を予約する
    /// </summary>
    /// <param name="cb_"></param>
    private void SetSceneModeConnectCallback(EventDelegate.Callback cb_)
    {
        if (cb_ != null)
        {
            // The callback is rebuilt from its target and method name, so it must be a method on a
            // MonoBehaviour instance; for any other target, the cast gives null.
            this.m_OrderSceneModeDelegate = new EventDelegate();
            this.m_OrderSceneModeDelegate.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
        }
        
        // Putting the sub-step in CONNECT makes UpdateSceneMode wait for requests before
        // switching, and the guard mask blocks input until that wait ends.
        this.m_sceneModeStep = SCENE_MODE_WORK_STEP.CONNECT;
        Singleton<LogCatcher>.GetInstance().Log("SceneMode[Connecting]");

        this.m_guardMask.SetActive(true);
    }

    /// <summary>
    /// モードの開始
    /// </summary>
    private void UpdateSceneMode()
    {
        if (this.m_OrderSceneModeList.Count <= 0)
        {
            return;
        }

        // Only the front entry is worked on, and each call advances it by at most one sub-step.
        SCENE_MODE next_mode = this.m_OrderSceneModeList[0];

        //  同じシーンだったらスルー
        if (next_mode == this.m_sceneMode)
        {
            // An entry equal to the current mode is dropped without running any sub-step.
            this.m_OrderSceneModeList.RemoveAt(0);
            return;
        }

        switch (this.m_sceneModeStep)
        {
        case SCENE_MODE_WORK_STEP.TERM:
            switch (this.m_sceneMode)
            {
            case SCENE_MODE.MAIN:

                break;
            }

            // TERM moves on to INIT unless the sub-step has already been put in CONNECT, so a
            // reserved connect wait is kept.
            if (this.m_sceneModeStep != SCENE_MODE_WORK_STEP.CONNECT)
            {
                this.m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
            }

            break;
        case SCENE_MODE_WORK_STEP.CONNECT:
            // While requests are in flight the entry stays queued and the guard mask stays up;
            // this is re-checked each frame.
            if (RequestManager.GetInstance().GetIsRequesting())
            {
                return;
            }

            //  接続完了で次の段階に
            if (this.m_OrderSceneModeDelegate != null)
            {
                this.m_OrderSceneModeDelegate.Execute();
            }

            // Cleared after running, so a reserved callback fires once per connect wait.
            this.m_OrderSceneModeDelegate = null;
            this.m_sceneModeStep = SCENE_MODE_WORK_STEP.INIT;
            this.m_guardMask.SetActive(false);

            break;
        case SCENE_MODE_WORK_STEP.INIT:
            switch (next_mode)
            {
            case SCENE_MODE.MAIN:
                break;
            case SCENE_MODE.FINISH:
                // ALL_IN and DECK request the MAIN005 tutorial update, set tutorialType, and load
                // SelRhythm. SELECT loads TutorialCastGachaOnly, and GACHA loads
                // TutorialCastDeckOnly.
                switch (this.startMode)
                {
                case CAST_SELECT_MODE.ALL_IN:
                case CAST_SELECT_MODE.DECK:
                    RequestManager.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN005, false, true, false);
                    Rhythm.RhythmRamData.GetInstance().tutorialType = 2;
                    Application.LoadLevel("SelRhythm");
                    break;
                case CAST_SELECT_MODE.SELECT:
                    Application.LoadLevel("TutorialCastGachaOnly");
                    break;
                case CAST_SELECT_MODE.GACHA:
                    Application.LoadLevel("TutorialCastDeckOnly");
                    break;
                }
                
                break;
            }
            // The bookkeeping runs after the level load call too, so the current mode, the
            // previous mode and the queue are all updated in this same call.
            this.m_prevSceneMode = this.m_sceneMode;
            this.m_sceneMode = next_mode;
            Singleton<LogCatcher>.GetInstance().Log("SceneMode: " + this.m_prevSceneMode + " -> " + this.m_sceneMode);

            // Example: current MAIN with queue [FINISH]. One frame goes TERM to INIT, the next
            // loads the level, sets the mode to FINISH, empties the queue, and returns to TERM.
            this.m_OrderSceneModeList.RemoveAt(0);
            this.m_sceneModeStep = SCENE_MODE_WORK_STEP.TERM;
            break;
        }
    }

    /// <summary>
    /// Scene Mode設定
    /// </summary>
    /// <param name="mode_"></param>
    private void SetSceneMode(SCENE_MODE mode_)
    {
        // Assigning the current mode is ignored.
        if (this.m_sceneMode == mode_)
        {
            return;
        }
        // Assigning the same mode as the last queued one is ignored, so repeated assignments do
        // not stack. Example: current MAIN with FINISH queued; assigning FINISH again adds
        // nothing.
        if ((this.m_OrderSceneModeList.Count >= 1) && (this.m_OrderSceneModeList[this.m_OrderSceneModeList.Count - 1] == mode_))
        {
            return;
        }

        this.m_OrderSceneModeList.Add(mode_);
        Singleton<LogCatcher>.GetInstance().Log("GoodsMode[Change Order]:" + this.m_sceneMode + " -> " + mode_);
    }

    // モード予約チェック
    public bool IsSceneModeOrder()
    {
        // Same check as IsOrderSceneMode.
        return this.m_OrderSceneModeList.Count > 0 ? true : false;
    }
}
