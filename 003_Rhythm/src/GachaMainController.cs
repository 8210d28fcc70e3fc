/*
 * Runs the gacha scene as a step machine in Update. Other code asks for a screen by setting Mode,
 * which only writes m_preMode. Update sees it differ from the confirmed m_mode and moves to
 * CONNECT, whose entry work calls SetRequest for that screen. Once no request is pending and the
 * menu's assets have arrived, the step becomes the requested screen, or MAIN when a needed reply
 * is missing, and the interface is told at each stage. Startup passes through NO, WAIT and MAIN
 * the same way, and SetReturn turns the menu's back button into a mode change or a scene exit.
 */
using UnityEngine;

public class GachaMainController : Base
{
    /// <summary>
    /// The level to return to when leaving from MAIN. It is static, so it outlives this scene, and
    /// it is only overwritten when the scene is entered from a level other than gacha.
    /// </summary>
    private static MenuCommonDisp.LEVEL_ID m_preLevel = MenuCommonDisp.LEVEL_ID.MENU;

    // ------------------------------------------------------------------
	// Shared
	// ------------------------------------------------------------------

	//-------------------------------------------------------------------
	// シーン
	public string scene_name;

	// デバッグモード. 新シーン追加の際にチェックを入れておく.
	public bool DebugMode;

	// ------------------------------------------------------------------
	// Member
	// ------------------------------------------------------------------

    public enum MODE
    {
        NO = 0,
        CONNECT,
        WAIT,
        MAIN,
        LINENAP,
        BOX_LINENAP,
        BOX_RESET,
		STEPUP_CHARA_SELECT,
		LINEUP_RATE_INFO,
        ANIME,
        RESULT,
        MAX,
    }

    /// <summary>
    /// m_mode is the mode whose requests were sent, m_preMode the requested one, m_step the current
    /// step and m_stepHis the step whose entry work has already run.
    /// </summary>
    private MODE m_mode = MODE.NO;
    private MODE m_preMode = MODE.NO;
    /// <summary>
    /// MAX differs from the first step, so the entry work for NO runs on the first ready frame.
    /// </summary>
    private MODE m_stepHis = MODE.MAX;
    /// <summary>
    /// The mode to go back to when the rate info screen is closed.
    /// </summary>
    private MODE m_rateBeforeMode = MODE.NO;
    /// <summary>
    /// Set when a draw is requested, so that the RESULT step also refreshes the present box count.
    /// </summary>
    public bool m_checkPresentBox = false;

    /// <summary>
    /// The setter only records a request; Update turns it into a step change on its next frame.
    /// </summary>
    public MODE Mode
    {
        set { m_preMode = value; }
        get { return m_preMode; }
    }
    public MODE RateBeforeMode
    {
        set { m_rateBeforeMode = value; }
        get { return m_rateBeforeMode; }
    }

    // ------------------------------------------------------------------

    private MODE m_step = MODE.NO;

	// ------------------------------------------------------------------

    //フッターメニュー
    private MenuCommonDisp m_menuDisp;
    public SimpleDialogCtrl dialogCtrl { get { return m_dialogCtrl; } }
    //ダイアログ
    private SimpleDialogCtrl m_dialogCtrl;

    //カメラ.　UIRootで生成するのでボタンコールバック登録
    private Transform m_camera;
    public Transform UIRootCamera { get { return m_camera; } }

    private GachaMain m_gachaMain;
    public GachaMain gachaMainClass { get { return m_gachaMain; } }

    //インジケータ
    private GameObject m_goConnect;

    private GachaMainControllerInterface mInterface;
    public void SetInterface(GachaMainControllerInterface _interface)
    {
        mInterface = _interface;
    }

    public void UpdateBadge()
    {
        if (m_menuDisp != null) m_menuDisp.FooterBadgeCheck();
    }

    void Awake()
    {
        // デバッグモードのときは, セットアップから.　Titleからフローで来た場合や, サインアップ失敗時の処理.
        if (DebugMode) Boot.DebugInit(true);

        // カテゴリ毎に生成したUIを呼ぶ.
        //---------------------------------------------------------------
        Transform canvas = GameObject.Find("GachaMainPanel").transform;

        m_menuDisp = canvas.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
        m_menuDisp.SetBgAsset("cast_bg_common_yellow");
        // The menu's back button calls SetReturn by name.
        m_menuDisp.SetReturnDelegate(this, "SetReturn");
        {
            MenuCommonDisp.LEVEL_ID work = MenuCommonDisp.GetLastSeqLevel();
            if (work != MenuCommonDisp.LEVEL_ID.GACHA)
            {
                GachaMainController.m_preLevel = work;
            }
        }

        m_gachaMain = canvas.Find("GachaMain").GetComponent<GachaMain>();
        // Kept hidden until the WAIT step shows it.
        m_gachaMain.gameObject.SetActive(false);

        Transform ui_root = GameObject.Find("UI Root (2D)").transform;

        Transform tfIndicator = Utility.FindChild(ui_root, "Indicator");
        m_goConnect = tfIndicator.SafeFind("IndConnect").gameObject;
        m_goConnect.SetActive(false);

        m_camera = ui_root.Find("Camera").transform;

        //ダイアログ
        Transform tfDialogPanel = m_camera.FindChild("DialogPanelSimple/Dialog");
        m_dialogCtrl = tfDialogPanel.GetComponent<SimpleDialogCtrl>();

        //受け渡し
        m_gachaMain.SetMenuDisp(m_menuDisp);
        m_gachaMain.SetDialogCtrl(m_dialogCtrl);
    }

    public MenuCommonDisp GetMenuCommonDisp() { return m_menuDisp; }

    void OnEnable()
    {
    }

    // 最初の１回しか呼ばれない
    void Start()
    {
       // Resets the step machine; m_stepHis still holds MAX, so Update runs the entry work for NO.
       m_step = MODE.NO;
       m_rateBeforeMode = MODE.NO;
    }

    void Update()
    {
        // Nothing runs until the user's session key is set.
        if (Singleton<UserStatus>.GetInstance().sKey == null) return;

        // Entry work runs only when the step changes, so setting CONNECT while already in CONNECT
        // sends no new requests.
        if (m_step != m_stepHis)
        {
            m_stepHis = m_step;
            switch (m_step)
            {
                // NO and CONNECT both send the requests for m_mode. On the first frame that mode
                // is NO, which loads player basics and the card and skill masters.
                case MODE.NO:
                    {
                        // リクエスト
                        SetRequest();
                    }
                    break;
                case MODE.CONNECT:
                    {
                        // リクエスト
                        SetRequest();
                    }
                    break;
                case MODE.WAIT:
                    {
                        // The gacha screen and menu appear once the WAIT data has arrived.
                        m_gachaMain.gameObject.SetActive(true);
                        m_menuDisp.gameObject.SetActive(true);
                    }
                    break;
                case MODE.MAIN:
                    {
                    }
                    break;
                case MODE.LINENAP:
                    {
                    }
                    break;
				case MODE.BOX_LINENAP:
                    {
                    }
                    break;
                case MODE.BOX_RESET:
                    {
                    }
                    break;
				case MODE.STEPUP_CHARA_SELECT:
                    {
                    }
                    break;
				case MODE.LINEUP_RATE_INFO:
                    {
                    }
                    break;
				case MODE.ANIME:
                    {
                    }
                    break;
                case MODE.RESULT:
                    {
                    }
                    break;
            }
        }

		// ステップ処理.
		switch( m_step )
		{
			case MODE.NO:
				//ガチャシーンのローディング開始
				if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
				{
					// Requests WAIT; the mode check below moves the step to CONNECT, whose entry
					// work sends the WAIT requests.
					m_preMode = GachaMainController.MODE.WAIT;
					m_menuDisp.Init(true, false, false, true);
					m_menuDisp.SetHeaderEpDisp(false);
					m_menuDisp.InitTitle(false, "選抜会場", true);
					m_step = MODE.CONNECT;
				}
				break;
			// ------------------------------------------------------------------
			case MODE.WAIT:
				//ガチャシーンのローディング終了
				m_preMode = GachaMainController.MODE.MAIN;
				m_step = MODE.CONNECT;
				break;

			// ------------------------------------------------------------------
			case MODE.CONNECT:
				// Waits until every request has finished and the menu's assets have arrived.
				if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) && m_menuDisp.GetIsReceivedAssets())
				{
                    if (mInterface != null)
                    {
                        mInterface.onRequestCompleted(m_mode);
                    }

					switch( m_mode )
					{
						case MODE.WAIT: m_step = MODE.WAIT; break;
						case MODE.MAIN: m_step = MODE.MAIN; break;
						case MODE.LINENAP: m_step = MODE.LINENAP; break;
						case MODE.BOX_LINENAP: m_step = MODE.BOX_LINENAP; break;
						case MODE.BOX_RESET:
                            // Without a reset reply the step falls back to MAIN. With one, the
                            // gacha to play becomes the one the reset produced.
                            if (Singleton<UserStatus>.GetInstance().orderBoxGachaReset != null)
                            {
    							m_step = MODE.BOX_RESET;
                                var _afterData = Singleton<UserStatus>.GetInstance().orderBoxGachaReset.afterData;
                            	gachaMainClass.playGachaId = _afterData.gachaID;
                            }
                            else
                            {
                                m_step = MODE.MAIN;
                            }
							break;
						case MODE.STEPUP_CHARA_SELECT: m_step = MODE.STEPUP_CHARA_SELECT; break;
						// Without rate data the step falls back to MAIN, as the other modes do
						// when their reply is missing.
						case MODE.LINEUP_RATE_INFO:
                            if (Singleton<UserStatus>.GetInstance().gachaRateData != null)
                            {
                                m_step = MODE.LINEUP_RATE_INFO;
                            }
                            else
                            {
                                m_step = MODE.MAIN;
                            }
                            break;
						case MODE.ANIME:
                            if (Singleton<UserStatus>.GetInstance().orderGachaResult != null)
                            {
						        m_step = MODE.ANIME;
                            }
                            else
                            {
								m_step = MODE.MAIN;
                            }
							break;
						case MODE.RESULT: m_step = MODE.RESULT; break;
					}

                    if (mInterface != null)
                    {
                        mInterface.onRequestFinished(m_step);
                    }

                    // Setting both to the new step keeps the mode check below from treating it as
                    // a new request.
                    m_preMode = m_step;
                    m_mode = m_preMode;
				}
				break;
		}

        // A mode requested through Mode or SetReturn sets the step to CONNECT here, and its
        // requests go out on the next frame.
        if (m_mode != m_preMode)
        {
            if (mInterface != null)
            {
                mInterface.onRequestAdvanced(m_preMode, m_mode);
            }
			m_step = MODE.CONNECT;
		}
        m_mode = m_preMode;

		// ------------------------------------------------------------------

		SetDispConnect();
	}

    /// <summary>
    /// Back button handler. On MAIN it leaves for the stored level if the gacha screen allows it.
    /// On the other screens it requests MAIN, except that when RESULT is the requested mode it asks
    /// the menu to change gacha instead. The rate screen returns to RateBeforeMode, which must be
    /// set before entering it, and then clears it.
    /// </summary>
    public void SetReturn()
    {
        switch (m_step)
        {
            case MODE.MAIN:
                if (m_gachaMain.GetIsReturn())
                {
                    MenuCommonDisp.SetLastSeqLevel(m_preLevel);
                    m_menuDisp.FadeToLoadPrevLevel();
                }
                break;
            
            case MODE.LINENAP:
			case MODE.BOX_LINENAP:
			case MODE.BOX_RESET:
			case MODE.STEPUP_CHARA_SELECT:
			case MODE.ANIME:
			case MODE.RESULT:
                if (m_preMode == MODE.RESULT)
                {
                    m_menuDisp.SetChangeGacha(true);
                }
                else
                {
                    m_preMode = MODE.MAIN;
                }
                 break;
			case MODE.LINEUP_RATE_INFO:
                m_preMode = RateBeforeMode;
                RateBeforeMode = MODE.NO;
                break;
		}
    }


    //通信インジケータ表示調整
    private void SetDispConnect()
    {
        // Toggles the connecting indicator only when its state differs from whether a request is
        // pending.
        if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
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

    // リクエスト
    private void SetRequest()
    {
        // BOX_RESET, LINEUP_RATE_INFO and ANIME read the selected gacha, so one must be selected
        // before those modes are requested.
        switch (m_mode)
        {
            case MODE.NO:
                MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);

                // カードマスタ
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(
                    MasterManager.MASTER_TYPE.CARD_MST, false);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(
                    MasterManager.MASTER_TYPE.CARD_SKILL_MST, false);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(
                    MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(
                    MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(
                    MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(
                    MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(
                    MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false);
                MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(
                    MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false);
                break;

            case MODE.WAIT:
                MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(
                    true, true, true, true);
                MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(
                    false, true, true);
                MonoSingleton<RequestManager>.GetInstance().RequestItemList(
                    true, true, true);
                MonoSingleton<RequestManager>.GetInstance().RequestGachaV2DataList(
                    false, true, true);
                MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxListNum(
                    false, true, true);
                break;

			case MODE.MAIN:
                break;

			case MODE.LINENAP:
                break;

			case MODE.BOX_LINENAP:
                break;

            case MODE.BOX_RESET:
                MonoSingleton<RequestManager>.GetInstance().RequestBoxGachaReset(
                    m_gachaMain.SelectGachaData.gachaID,
                    m_gachaMain.SelectGachaData.BoxID,
                    false, true, true);
                break;

			case MODE.STEPUP_CHARA_SELECT:
                break;

			case MODE.LINEUP_RATE_INFO:
				MonoSingleton<RequestManager>.GetInstance().RequestGachaRate(
					m_gachaMain.SelectGachaData.gachaID, false, true, true);
                break;
            
			case MODE.ANIME:
				OrderData.GachaResultRequestParam gachaResultRequestParam = new OrderData.GachaResultRequestParam();
				gachaResultRequestParam.gachaID = m_gachaMain.SelectGachaData.gachaID;
				gachaResultRequestParam.buttonID = m_gachaMain.SelectGachaButtonData.buttonID;
                // Marks a sale when the button's cost is below its default: a cost of 150 against
                // a default of 250 sends 1.
                gachaResultRequestParam.isSale = (m_gachaMain.SelectGachaButtonData.cost <
                    m_gachaMain.SelectGachaButtonData.costDefault) ? 1 : 0;

				// ステップアップ設定
				if ((m_gachaMain.SelectGachaData.stepupCardList != null) &&
				    (m_gachaMain.playStepCharaSelectID > 0))
				{
					// The chosen step-up cast is sent only when the gacha has a step-up card list
					// and a cast id above 0 is set.
					gachaResultRequestParam.selectCharaId = m_gachaMain.playStepCharaSelectID;
                    gachaResultRequestParam.isLevelMax = m_gachaMain.playStepCharaLevelMax;
				}
                m_checkPresentBox = true;

				MonoSingleton<RequestManager>.GetInstance().RequestOrderGachaV2Result(
					gachaResultRequestParam, false, true, true);
				break;
            case MODE.RESULT:
                if (m_checkPresentBox)
                {
                    MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxListNum(
                        false, true, true);
                }
                break;
        }

        // Every mode, including those with no request of their own, ends with a player state
        // request.
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(
            false, true, true, true);
    }

    /// <summary>
    /// Opens the gacha's notice in the menu's web view. A page built from info_mt_html is preferred
    /// and opened as an HTML resource. Otherwise it opens the news detail page for the description,
    /// or the news index when there is no description. cb becomes the web view's close callback.
    /// </summary>
    public void OpenEventNotification(GachaData gachaData, EventDelegate cb = null)
    {
        bool isHtmlResource = false;
        string mtinfoUrl = WebViewWindow.CreateMtInfoURL(gachaData.info_mt_html);
        string url;
        if (string.IsNullOrEmpty(mtinfoUrl))
        {
            if (string.IsNullOrEmpty(gachaData.description))
            {
                url = WebViewWindow.CreateAccessURL("news_info/index/");
            }
            else
            {
                url = WebViewWindow.CreateAccessURL("news_info/detail_single/",
                                                    gachaData.description);
            }
        }
        else
        {
            isHtmlResource = true;
            url = mtinfoUrl;
        }
        Debug.Log(string.Format("OpenEventNOtification url={0}", url));

		m_menuDisp.WebView.closeCallback = cb;
        m_menuDisp.WebView.OpenURL(url, isHtmlResource, false, "OpenWebGUIDelegate");
    }
}
