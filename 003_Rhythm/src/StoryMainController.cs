/*
 * Runs the drama-selection screen as a per-frame state machine: STEP is the phase the controller
 * is in, and MODE, read and written through the Mode property, is the sub-screen being asked for.
 * Update waits for a session key, runs a one-time entry action whenever the step changes, and then
 * polls each phase. Every mode change goes back through CONNECT, which waits until no request is
 * pending and the menu assets have arrived before choosing the next phase. List modes are saved
 * with StoreMode while routing. StorySceneEnd restores the saved mode and requests the finish
 * reward, and the following CONNECT pass shows main-quest clear results before the list returns.
 */
using UnityEngine;

public class StoryMainController : Base
{
    /// <summary>
    /// Most list modes are saved and then collapsed to story_MAIN during CONNECT, so story_MAIN
    /// means the list is showing and waiting for the next change through Mode.
    /// </summary>
    public enum MODE
    {
        NO = 0,
        story_MAIN,
        story_MAIN_TOP_AWAKE,
        story_MAIN_TOP,
        story_MAIN_MAIN_LIST,
        story_MAIN_MAIN,
        story_MAIN_EXT_LIST,
        story_MAIN_EXT,
        story_MAIN_CHARA,
        story_MAIN_OTHER,
        story_MAIN_DCT,
        story_SCENE,
        MAX
    }
    /// <summary>
    /// Update compares the current step with m_stepHis, so each step's entry action runs once per
    /// change.
    /// </summary>
    private enum STEP
    {
        NO = 0,
        CONNECT,
        story_MAIN,
        story_SCENE,
        MAX
    }

    public bool			isTestLogin;

    private MODE		m_mode = MODE.NO;
    /// <summary>
    /// Holds the list mode saved during routing; RestoreMode puts it back when a scene ends, so the
    /// player returns to the same list.
    /// </summary>
    private MODE		m_store_mode = MODE.NO;
    private STEP		m_step = STEP.NO;
    /// <summary>
    /// Starts at MAX, which no phase uses, so the first Update always runs the entry action for
    /// STEP.NO.
    /// </summary>
    private STEP		m_stepHis = STEP.MAX;

    public MenuCommonDisp	m_menuDisp;

    public GameObject	m_goConnect;
    public StoryMain	m_storyMain;
    public StorySceneMain	m_storyScene;
    public MainQuestClearDialogController m_mqDialog;

    /// <summary>
    /// Set when leaving a scene; the next CONNECT pass shows quest results instead of routing by
    /// mode, then clears it.
    /// </summary>
    bool m_bCheckQuest = false;
    /// <summary>
    /// Set when a quest reward unlocks a drama and the story list is re-requested; cleared at the
    /// end of the next routing pass, so the main episode list is rebuilt at most once.
    /// </summary>
    bool m_bResetStoryList = false;

    /// <summary>
    /// The filename is loaded on entry to the scene phase; the type and id are sent with the finish
    /// request in StorySceneEnd.
    /// </summary>
    string _story_filename;
    DramaData.STORY_TYPE _story_type;
    int _story_id;


    public MODE Mode { get { return m_mode; } set { m_mode = value; } }
    public void StoreMode() { m_store_mode = m_mode; }
    public void RestoreMode() { m_mode = m_store_mode; }

    public string StoryFileName{ get { return _story_filename; } set { _story_filename = value; } }
    public DramaData.STORY_TYPE StoryType{ get { return _story_type; } set { _story_type = value; } }
    public int StoryID{ get { return _story_id; } set { _story_id = value; } }

    /// <summary>
    /// Registered as the scene's end callback in Awake. Restoring the mode makes Mode differ from
    /// story_SCENE, which the scene phase in Update detects to close the scene and return through
    /// CONNECT.
    /// </summary>
    public void StorySceneEnd()
    {
        RestoreMode();

        // 報酬受取
        MonoSingleton<RequestManager>.GetInstance().RequestOrderFinishStory(_story_type, _story_id);
    }

    // Use this for initialization
    void Awake()
    {
        Boot.DebugInit(false);

        m_menuDisp.SetBgAsset("cmn_bg_musical");
        m_menuDisp.SetReturnDelegate(this, "SetReturn");
        m_menuDisp.Init(false, true, true);
        m_menuDisp.InitTitle(true, "ドラマ選択", true);
        m_menuDisp.SetHeaderEpDisp(false);
        m_menuDisp.SetHeaderTpDisp(false);

        // Both panels start hidden; Update turns on the one matching the phase when it is entered.
        m_storyMain.gameObject.SetActive(false);

        m_storyScene.SetSceneEndCallback(StorySceneEnd);
        m_storyScene.gameObject.SetActive(false);

        m_goConnect.SetActive(false);

        m_bCheckQuest = false;
    }

    void OnEnable()
    {
    }

    // Use this for initialization
    void Start()
    {
        // m_stepHis is still MAX here, so the first Update runs the STEP.NO entry action and sends
        // the initial requests.
        m_step = STEP.NO;
    }

    // Update is called once per frame
    void Update()
    {
        // Until UserStatus has a session key, nothing here runs, not even the connect indicator.
        if (Singleton<UserStatus>.GetInstance().sKey == null) return;

        if (m_step != m_stepHis)
        {
            m_stepHis = m_step;

            switch (m_step)
            {
                // NO and CONNECT both call SetRequest on entry; while the mode is NO this fetches
                // basic player data and the story list, otherwise only player state.
                case STEP.NO:
                    SetRequest();
                    break;

                case STEP.CONNECT:
                    SetRequest();
                    break;

                case STEP.story_MAIN:
                    m_storyScene.gameObject.SetActive(false);
                    m_storyMain.gameObject.SetActive(true);
					m_menuDisp.gameObject.SetActive(true);
                    break;

                // The list panel is ended before the scene is woken and its script loaded from
                // _story_filename.
                case STEP.story_SCENE:
                    m_storyMain.SetEnd();
                    m_storyScene.AwakeStoryScene();
                    m_storyScene.EnableMenuBtn(true);
                    m_storyScene.LoadScript(_story_filename);
                    // Reward data is passed to the scene only when an order exists and its readNum
                    // is below 1.
                    if (Singleton<UserStatus>.GetInstance().orderDramaStart != null && Singleton<UserStatus>.GetInstance().orderDramaStart.readNum < 1)
                    {
                        m_storyScene.SetRewardData(Singleton<UserStatus>.GetInstance().orderDramaStart.asset);
                    }
					m_menuDisp.gameObject.SetActive(true);
                    break;
            }
        }
        switch (m_step)
        {
            case STEP.NO:
                // Waits for the initial requests to finish, then asks for the top screen and moves
                // to CONNECT, whose entry action sends another player-state request.
                if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
                {
                    m_mode = MODE.story_MAIN_TOP_AWAKE;

                    m_menuDisp.Init(false, true, true);
                    m_menuDisp.InitTitle(true, "ドラマ選択", true);
                    m_step = STEP.CONNECT;
                }
                break;

            case STEP.CONNECT:
                // Both conditions must hold: no request pending and the menu's assets received.
                if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() && m_menuDisp.GetIsReceivedAssets())
                {
                    if (m_bCheckQuest)
                    {
                        if (Singleton<UserStatus>.GetInstance().mainQuestClearInfoList != null)
                        {
                            int iCount = Singleton<UserStatus>.GetInstance().mainQuestClearInfoList.Count;
                            // For each entry the loop visits with an UNLOCK_DORAMA reward, the
                            // story list is re-requested and the main list is flagged for
                            // rebuilding.
                            for (int i = 0; i < iCount - 1; ++i)
                            {
                                PlayerData.MainQuestInfo info = Singleton<UserStatus>.GetInstance().mainQuestClearInfoList[i];
                                if (info.rewardType == PlayerData.MainQuestInfo.RewardType.UNLOCK_DORAMA)
                                {
                                    MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList(true);
                                    m_bResetStoryList = true;
                                }
                            }
                            m_mqDialog.OpenDialog(Singleton<UserStatus>.GetInstance().mainQuestClearInfoList);
                        }

                        m_menuDisp.InitPlayerStateDisp();

                        // The step stays CONNECT, so routing by mode happens on a later frame.
                        m_bCheckQuest = false;
                    }
                    else
                    {

                        switch (m_mode)
                        {
                            // First arrival at the list. With the old-story flag set and old data
                            // present, the main episode list for the first old entry opens while
                            // the mode stays TOP_AWAKE. The flag is cleared first, so when the
                            // mode brings control back here the else branch runs and the mode
                            // becomes story_MAIN.
                            case MODE.story_MAIN_TOP_AWAKE:
                                m_storyMain.InitStoryListBase();
                                m_step = STEP.story_MAIN;

                                if (Singleton<Rhythm.RhythmRamData>.GetInstance().m_isShowStoryOld)
                                {
                                    if (Singleton<Rhythm.RhythmRamData>.GetInstance().m_mainStoryOldData != null && Singleton<Rhythm.RhythmRamData>.GetInstance().m_mainStoryOldData.Count > 0)
                                    {
                                        Singleton<Rhythm.RhythmRamData>.GetInstance().m_isShowStoryOld = false;
                                        m_storyMain.SetOpenMainEpList(Singleton<Rhythm.RhythmRamData>.GetInstance().m_mainStoryOldData[0].m_id);
                                    }
                                    else
                                    {
                                        m_storyMain.EpSelectBase.SetActive(false);
                                        m_mode = MODE.story_MAIN;
                                    }
                                }
                                else
                                {
                                    m_storyMain.EpSelectBase.SetActive(false);
                                    m_mode = MODE.story_MAIN;
                                }
                                break;

                            case MODE.story_MAIN_TOP:
                                m_step = STEP.story_MAIN;
                                m_mode = MODE.story_MAIN;
                                break;
                            case MODE.story_MAIN:
                                m_step = STEP.story_MAIN;
                                m_mode = MODE.story_MAIN;
                                break;
                            // The list mode is saved before collapsing to story_MAIN, so it can be
                            // restored after a scene; a pending reset rebuilds the main episode
                            // list here.
                            case MODE.story_MAIN_MAIN_LIST:
                            case MODE.story_MAIN_MAIN:
                                StoreMode();
                                m_step = STEP.story_MAIN;
                                m_mode = MODE.story_MAIN;
                                if (m_bResetStoryList)
                                {
                                    m_storyMain.RestMainEpList();
                                }
                                break;

                            case MODE.story_MAIN_EXT_LIST:
                            case MODE.story_MAIN_EXT:
                                StoreMode();
                                m_step = STEP.story_MAIN;
                                m_mode = MODE.story_MAIN;
                                break;

                            case MODE.story_MAIN_CHARA:
                                StoreMode();
                                m_step = STEP.story_MAIN;
                                m_mode = MODE.story_MAIN;
                                break;

                            case MODE.story_MAIN_OTHER:
                                StoreMode();
                                m_step = STEP.story_MAIN;
                                m_mode = MODE.story_MAIN;
                                break;
                            case MODE.story_MAIN_DCT:
                                StoreMode();
                                m_step = STEP.story_MAIN;
                                m_mode = MODE.story_MAIN;
                                break;

                            // The mode is not stored here, so the list mode saved earlier survives
                            // for StorySceneEnd to restore.
                            case MODE.story_SCENE:
                                m_step = STEP.story_SCENE;
                                break;
                        }

                        // Cleared after any routing pass, even if this mode did not use it.
                        m_bResetStoryList = false;
                    }
                }
                break;

            case STEP.story_MAIN:
                // Any change of Mode leaves the list phase through CONNECT. A scene gets an empty
                // title; TOP and the other modes differ only in the first argument passed to Init.
                if (Mode != MODE.story_MAIN)
                {
                    if (Mode == MODE.story_SCENE)
                    {
                        m_menuDisp.Init(false, false, false);
                        m_menuDisp.InitTitle(false, string.Empty, true);
                        m_step = STEP.CONNECT;
                    }
                    else if (Mode == MODE.story_MAIN_TOP)
                    {
                        m_menuDisp.Init(false, true, true);
                        SetTitle();

                        m_step = STEP.CONNECT;
                    }
                    else
                    {
                        m_menuDisp.Init(true, true, true);
                        SetTitle();

                        m_step = STEP.CONNECT;
                    }
                }
                break;

            case STEP.story_SCENE:
                // Usually triggered by StorySceneEnd restoring the mode; the quest check then runs
                // on the next CONNECT pass.
                if (Mode != MODE.story_SCENE)
                {
                    m_bCheckQuest = true;

                    m_menuDisp.Init(true, true, true);
                    SetTitle();
                    m_storyScene.SetEnd();
                    m_step = STEP.CONNECT;
                }
                break;
        }

        // Runs every frame, so the connect indicator follows the request state in every phase.
        SetDispConnect();
    }

    /// <summary>
    /// Modes with no case here (NO, TOP_AWAKE, story_SCENE) leave the title unchanged; story_MAIN
    /// sets an empty one.
    /// </summary>
    void SetTitle()
    {
        switch (m_mode)
        {
            case MODE.story_MAIN_TOP:
                m_menuDisp.InitTitle(true, "ドラマ選択", true);
                break;
            case MODE.story_MAIN:
                m_menuDisp.InitTitle(true, string.Empty, true);
                break;
            case MODE.story_MAIN_MAIN_LIST:
            case MODE.story_MAIN_MAIN:
                m_menuDisp.InitTitle(true, "メインドラマ", true);
                break;
            case MODE.story_MAIN_EXT_LIST:
            case MODE.story_MAIN_EXT:
                m_menuDisp.InitTitle(true, "特別ドラマ", true);
                break;
            case MODE.story_MAIN_CHARA:
                m_menuDisp.InitTitle(true, "メンバードラマ", true);
                break;
            case MODE.story_MAIN_OTHER:
                m_menuDisp.InitTitle(true, "メンバードラマ", true);
                break;
            case MODE.story_MAIN_DCT:
                m_menuDisp.InitTitle(true, "コレクションドラマ", true);
                break;
        }
    }

    // 戻るボタンが押されたら
    public void SetReturn()
    {
        switch (m_step)
        {
            case STEP.story_MAIN:
                if (m_storyMain.GetIsReturn())
                {
                }
                break;
        }
    }

    /// <summary>
    /// SetActive is called only when the state differs from the request state.
    /// </summary>
    void SetDispConnect()
    {
        if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
        {
            if (!m_goConnect.activeSelf) m_goConnect.SetActive(true);
        }
        else
        {
            if (m_goConnect.activeSelf) m_goConnect.SetActive(false);
        }
    }

    public static void RefreshStoryList()
    {
    }

    /// <summary>
    /// Only MODE.NO sends the basic-data and story-list requests; the other cases add nothing.
    /// </summary>
    void SetRequest()
    {
        switch (m_mode)
        {
            case MODE.NO:
                MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic();
                MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList();
                break;

            case MODE.story_MAIN:
                break;

            case MODE.story_MAIN_MAIN_LIST:
                break;
            case MODE.story_MAIN_MAIN:
                break;
            case MODE.story_MAIN_EXT_LIST:
                break;

            case MODE.story_MAIN_EXT:
                break;
            case MODE.story_MAIN_CHARA:
                break;
            case MODE.story_MAIN_OTHER:
                break;
            case MODE.story_MAIN_DCT:
                break;

            case MODE.story_SCENE:
                break;
        }
        // Sent on every call whatever the mode.
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState();
    }
}
