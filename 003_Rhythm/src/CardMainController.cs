/*
 * Runs the card menu scene as a step machine driven from Update. Screen code or the menu's return
 * button writes a requested MODE. At the end of each frame, a requested mode that differs from the
 * current one sends the machine to CONNECT. Entering CONNECT calls SetRequest, which sends the
 * server and master requests for that mode. When they finish, the machine moves on to the step
 * mapped from the mode, and the registered CardMainControllerInterface is told at each stage.
 * Startup always goes NO, WAIT, DISPOSE and then a working screen.
 */
using UnityEngine;

public class CardMainController : Base
{
	public bool DebugMode = false;
    /// <summary>
    /// Holds both screen steps and request modes. The *_DECIDE, DECK_NAME_CHENGE, DECK_AUTO_SELECT,
    /// DECK_MASTER and DECK_RESET modes only send a request; once it completes, CONNECT maps them
    /// back to a screen step such as DECK_MAIN or TABLE_SHOW.
    /// </summary>
    public enum MODE
    {
		NO,
		CONNECT,
		WAIT,
		DISPOSE,
		MAIN,
		DECK_MAIN,
		DECK_CASTING_MULTIPLE,
		DECK_CASTING_OTHER,
		DECK_CASTING_DECIDE,
		DECK_POSITION_CHENGE,
		DECK_POSITION_DECIDE,
		DECK_NAME_CHENGE,
		DECK_AUTO_SELECT,
		DECK_MASTER,
		DECK_RESET,
		MERG_BASE_TOP,
		MERG_BASE_SELECT,
		MERG_MATERIAL_SELECT,
		MERG_MAIN,
		MERG_ANIM,
		MERG_RESULT,
        AWAKE_BASE_TOP,
        AWAKE_BASE_SELECT,
        AWAKE_MATERIAL_SELECT,
        AWAKE_MAIN,
        AWAKE_ANIM,
        AWAKE_RESULT,
		TABLE_SHOW,
		BUY_MULTIPLE_SELECT,
		BUY_MULTIPLE_DECIDE,
		CARD_BUY_DECIDE,
		CARD_LOCK_DECIDE,
		CARD_UNLOCK_DECIDE,
		SPECIAL_SHOW_ON,
		SPECIAL_SHOW_OFF,
		DIALOG,
		MAX
    }
    
	/// <summary>
	/// Mode whose requests were last sent. It is compared with m_requestMode at the end of every
	/// Update.
	/// </summary>
	private MODE m_mode = MODE.NO;
	private MODE m_requestMode = MODE.NO;
    /// <summary>
    /// Starts at MAX, which is never assigned as a step, so the first Update always sees a step
    /// change and runs NO's entry action.
    /// </summary>
    private MODE m_stepHis = MODE.MAX;
    protected MODE m_step = MODE.NO;

	/// <summary>
	/// Reads and writes the requested mode, not the current one. A new value takes effect at the
	/// end of the next Update, which moves the machine to CONNECT.
	/// </summary>
	public MODE Mode
	{
		get{return(m_requestMode);}
		set{m_requestMode = value;}
	}

    private MenuCommonDisp m_menuDisp = null;
    private CardDialogCtrl m_dialogCtrl = null;
    private SimpleDialogCtrl m_simpleDialogCtrl = null;
    private SimpleDialogCtrl m_limitBreakDialogCtrl = null;
    private CardShowTypeDialogCtrl m_showTypeDialogCtrl = null;
    private Transform m_camera = null;

    public MenuCommonDisp menuDisp{get{return(m_menuDisp);}}
    public CardDialogCtrl dialogCtrl { get { return (m_dialogCtrl); } }
    public SimpleDialogCtrl limitBreakDialogCtrl { get { return (m_limitBreakDialogCtrl); } }
    public CardShowTypeDialogCtrl showTypeDialogCtrl { get { return(m_showTypeDialogCtrl); } }

	public Transform UIRootCamera{get{return(m_camera);}set{m_camera = value;}}

	private CardMain m_cardMain = null;
    public CardMain cardMainClass { get { return(m_cardMain); } }
	
	/// <summary>
	/// Connection indicator, kept in step with RequestManager's requesting state by SetDispConnect
	/// every frame.
	/// </summary>
	private GameObject m_goConnect  =null;

	// 外部処理へのデリゲート呼び出し ----------------------------------------------------------.

	protected CardMainControllerInterface mInterface = null;
	/// <summary>
	/// Says which screen to open right after the DISPOSE step instead of MAIN.
	/// </summary>
	public enum DISPOSE_MODE
	{
		NONE,
		MERG,
		MERG_BASE,
		BUY
	}
    /// <summary>
    /// Static, so it outlives this component. DISPOSE uses it only when calcDisposeGacha returns
    /// NONE, and resets it to NONE after one use.
    /// </summary>
    public static DISPOSE_MODE InitDisposeMode = DISPOSE_MODE.NONE;

	/// <summary>
	/// Until this is called, mInterface is null and every notification in Update and SetReturn is
	/// skipped.
	/// </summary>
	public void SetInterface(CardMainControllerInterface _interface)
	{
		mInterface = _interface;
	}
	// ------------------------------------------------------------------------------------.
	
    // Use this for initialization
	void Awake () 
	{
		if( DebugMode )
		{
			Boot.DebugInit(true);
		}

		// Looks up scene objects by name, so renaming any of these GameObjects breaks startup.
		Transform panel = GameObject.Find("CardMainPanel").transform;
		m_menuDisp = panel.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		m_menuDisp.SetBgAsset( "cast_bg_common_yellow" );
		// The return button calls SetReturn through its method name as a string, so renaming
		// SetReturn breaks the back button.
		m_menuDisp.SetReturnDelegate( this, "SetReturn" );
		m_cardMain = panel.Find("CardMain").GetComponent<CardMain>();
        // Hidden until the WAIT step's entry action, after the first two request rounds finish.
        m_cardMain.gameObject.SetActive(false);
		
		Transform objUI = GameObject.Find("UI Root (2D)").transform;
		Transform parts = Utility.FindChild(objUI, "Indicator");
		m_goConnect = parts.SafeFind("IndConnect").gameObject;
		m_goConnect.SetActive(false);

		m_camera = objUI.Find("Camera");

		Transform dirt = Utility.FindChild( objUI, "CardDialog");
		m_dialogCtrl = dirt.GetComponent< CardDialogCtrl >();

		Transform dialog = Utility.FindChild (objUI, "DialogPanelSimple");
		m_simpleDialogCtrl = dialog.FindChild ("Dialog").GetComponent<SimpleDialogCtrl> ();
		Transform dialog2 = Utility.FindChild (objUI, "LimitBreakDialog");
		m_limitBreakDialogCtrl = dialog2.GetComponent<SimpleDialogCtrl> ();

		Transform showTypeDialog = Utility.FindChild (objUI, "ShowTypeDialog");
		m_showTypeDialogCtrl = showTypeDialog.GetComponent<CardShowTypeDialogCtrl> ();

        // Passes the menu and simple dialog found above to CardMain, so this must run after those
        // lookups.
        m_cardMain.SetMenuDisp(m_menuDisp);
        m_cardMain.SetDialogCtrl(m_simpleDialogCtrl);

		MonoSingleton<CommonWindow>.GetInstance().Load();
        Singleton<TextResourceManager>.GetInstance().Load();
	}
	void OnEnable()
	{
	
	}
	void Start()
	{
        // Leaves m_stepHis untouched, so the first Update still runs NO's entry action and calls
        // SetRequest while m_mode is NO.
        m_step = MODE.NO;
	}
	// Update is called once per frame
	void Update () 
	{
		// Until the user status has a key, nothing runs at all, including the indicator update.
		if( Singleton< UserStatus >.GetInstance().sKey == null )
			return;

        // Entry actions run once per step change. Only NO and CONNECT send requests, and WAIT
        // shows the card and menu objects.
        if (m_step != m_stepHis)
        {
            m_stepHis = m_step; 
            switch (m_step)
			{
                case MODE.NO:
                    //ステップ移行時処理
					SetRequest();
                    break;
				
				case MODE.CONNECT:
                    //ステップ移行時処理
					SetRequest();
                    break;
				
				case MODE.WAIT:
                    //ステップ移行時処理
					m_cardMain.gameObject.SetActive(true);
					m_menuDisp.gameObject.SetActive(true);
                    break;
				
				case MODE.DISPOSE:
                    //ステップ移行時処理
                    break;
				
				case MODE.MAIN:
                    //ステップ移行時処理
                    break;
				
				case MODE.DECK_MAIN:
				case MODE.DECK_CASTING_MULTIPLE:
				case MODE.DECK_CASTING_OTHER:
				case MODE.DECK_CASTING_DECIDE:
				case MODE.DECK_POSITION_CHENGE:
				case MODE.DECK_POSITION_DECIDE:
				case MODE.DECK_NAME_CHENGE:
				case MODE.DECK_AUTO_SELECT:
				case MODE.DECK_MASTER:
				case MODE.DECK_RESET:
                    //ステップ移行時処理
                    break;
				
				case MODE.MERG_BASE_TOP:
				case MODE.MERG_BASE_SELECT:
				case MODE.MERG_MATERIAL_SELECT:
				case MODE.MERG_MAIN:
				case MODE.MERG_ANIM:
				case MODE.MERG_RESULT:
                    //ステップ移行時処理
                    break;
                
                case MODE.AWAKE_BASE_TOP:
                case MODE.AWAKE_BASE_SELECT:
                case MODE.AWAKE_MATERIAL_SELECT:
                case MODE.AWAKE_MAIN:
                case MODE.AWAKE_ANIM:
                case MODE.AWAKE_RESULT:
                    //ステップ移行時処理
                    break;

                case MODE.TABLE_SHOW:
				case MODE.BUY_MULTIPLE_SELECT:
				case MODE.BUY_MULTIPLE_DECIDE:
					//ステップ移行時処理
					break;
				case MODE.CARD_BUY_DECIDE:
				case MODE.CARD_LOCK_DECIDE:
				case MODE.CARD_UNLOCK_DECIDE:
				case MODE.SPECIAL_SHOW_ON:
				case MODE.SPECIAL_SHOW_OFF:
					//ステップ移行時処理
					break;
				
				default:
                    //ステップ移行時処理
                    break;
			}
		}

        switch( m_step )
        {
            case MODE.NO:
                // Waits until the NO requests sent on entry are done, then sets up the menu header
                // and requests WAIT. The mode check at the end of this Update then sets m_mode to
                // WAIT, so the next frame's CONNECT entry sends the WAIT requests.
                if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
                {
					m_requestMode = MODE.WAIT;
                    m_menuDisp.Init( false, true, true, true );
                    m_menuDisp.InitTitle(true, "キャストメニュー" , true );
					m_menuDisp.SetHeaderEpDisp( false );
					m_menuDisp.SetHeaderTpDisp( false );
					m_step = MODE.CONNECT;
                    //Tutorial Check back
                    if (!Singleton<UserStatus>.GetInstance().IsCompleteAwakeTutorial())
                    {
                        m_menuDisp.SetFuncBtnActive(false);
                    }
                }
            break;
            
		   // WAIT goes straight to DISPOSE. That round only sends RequestPlayerState, because
		   // SetRequest has no DISPOSE case.
		   case MODE.WAIT:
                m_requestMode = MODE.DISPOSE;
				m_step = MODE.CONNECT;
		   break;
            
           case MODE.DISPOSE:
				// calcDisposeGacha has priority. For example, if it returns NONE and
				// InitDisposeMode is BUY, BUY_MULTIPLE_SELECT opens and InitDisposeMode goes back
				// to NONE.
				DISPOSE_MODE gachaMode = m_cardMain.calcDisposeGacha();
				if(gachaMode == DISPOSE_MODE.NONE && InitDisposeMode != DISPOSE_MODE.NONE)
				{
					gachaMode = InitDisposeMode;
					InitDisposeMode = DISPOSE_MODE.NONE;
				}
				switch( gachaMode )
	            	{
		                case DISPOSE_MODE.NONE:
		                    // Only this branch leaves m_mode behind, so the end-of-frame check
		                    // fires onRequestAdvanced. The other branches set m_mode themselves
		                    // and skip that notification.
		                    m_requestMode = MODE.MAIN;
		                    m_step = MODE.CONNECT;
		                break;
					case DISPOSE_MODE.MERG:
							m_requestMode = MODE.MERG_MAIN;
							m_mode = m_requestMode;
							m_step = MODE.CONNECT;
						break;
					case DISPOSE_MODE.MERG_BASE:
							m_requestMode = MODE.MERG_BASE_TOP;
							m_mode = m_requestMode;
							m_step = MODE.CONNECT;
						break;
					case DISPOSE_MODE.BUY:
							m_requestMode = MODE.BUY_MULTIPLE_SELECT;
							m_mode = m_requestMode;
							m_step = MODE.CONNECT;
						break;

            	}
			break;

            case MODE.CONNECT:
			{
				//リクエスト中ならWait
				if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
                    break;
				
				if( m_menuDisp.GetIsReceivedAssets() == false )
					break;

				//通信完了通知。
				if( mInterface != null )
				{
					mInterface.onRequestCompleted( m_mode );
				}
				
                // Modes that only send a request map back to their screen. For example,
                // DECK_CASTING_DECIDE becomes step DECK_MAIN, and CARD_LOCK_DECIDE becomes
                // TABLE_SHOW.
                switch( m_mode )
	            {
		            case MODE.WAIT: m_step = MODE.WAIT; break;
		            case MODE.DISPOSE: m_step = MODE.DISPOSE; break;
		            case MODE.MAIN: m_step = MODE.MAIN; break;
					
					case MODE.DECK_MAIN: m_step = MODE.DECK_MAIN; break;
					case MODE.DECK_CASTING_MULTIPLE: m_step = MODE.DECK_CASTING_MULTIPLE; break;
					case MODE.DECK_CASTING_OTHER: m_step = MODE.DECK_CASTING_OTHER; break;
					case MODE.DECK_CASTING_DECIDE: m_step = MODE.DECK_MAIN; break;
					case MODE.DECK_POSITION_CHENGE: m_step = MODE.DECK_POSITION_CHENGE; break;
					case MODE.DECK_POSITION_DECIDE: m_step = MODE.DECK_MAIN; break;
					case MODE.DECK_NAME_CHENGE: m_step = MODE.DECK_MAIN; break;
					case MODE.DECK_AUTO_SELECT: m_step = MODE.DECK_MAIN; break;
					case MODE.DECK_MASTER: m_step = MODE.DECK_MAIN; break;
					case MODE.DECK_RESET: m_step = MODE.DECK_MAIN; break;
					
					case MODE.MERG_BASE_TOP: m_step = MODE.MERG_BASE_TOP; break;
					case MODE.MERG_BASE_SELECT: m_step = MODE.MERG_BASE_SELECT; break;
					case MODE.MERG_MATERIAL_SELECT: m_step = MODE.MERG_MATERIAL_SELECT; break;
					case MODE.MERG_MAIN: m_step = MODE.MERG_MAIN; break;
					case MODE.MERG_ANIM: m_step = MODE.MERG_ANIM; break;
					case MODE.MERG_RESULT: m_step = MODE.MERG_RESULT; break;
						
                    case MODE.AWAKE_BASE_TOP: m_step = MODE.AWAKE_BASE_TOP; break;
                    case MODE.AWAKE_BASE_SELECT: m_step = MODE.AWAKE_BASE_SELECT; break;
                    case MODE.AWAKE_MATERIAL_SELECT: m_step = MODE.AWAKE_MATERIAL_SELECT; break;
                    case MODE.AWAKE_MAIN: m_step = MODE.AWAKE_MAIN; break;
                    case MODE.AWAKE_ANIM: m_step = MODE.AWAKE_ANIM; break;
                    case MODE.AWAKE_RESULT: m_step = MODE.AWAKE_RESULT; break;

                    case MODE.TABLE_SHOW: m_step = MODE.TABLE_SHOW; break;
						
					case MODE.BUY_MULTIPLE_SELECT: m_step = MODE.BUY_MULTIPLE_SELECT; break;
					case MODE.BUY_MULTIPLE_DECIDE: m_step = MODE.BUY_MULTIPLE_SELECT; break;
					
					case MODE.CARD_BUY_DECIDE:
					case MODE.CARD_LOCK_DECIDE:
					case MODE.CARD_UNLOCK_DECIDE:
					case MODE.SPECIAL_SHOW_ON:
					case MODE.SPECIAL_SHOW_OFF:
						m_step = MODE.TABLE_SHOW; break;
                }
				
				//完了通知。
				if( mInterface != null )
				{
					mInterface.onRequestFinished( m_step );
				}
				
				// Copies the mapped step into both modes, so the end-of-frame check sees no change
				// and the machine stays on the new step.
				m_requestMode = m_step;
				m_mode = m_requestMode;
			}
            break;
            
            default: break;
        }
        
		// Runs on any step. A request made through Mode, SetReturn or the NO, WAIT or DISPOSE
		// steps lands here and sends the machine to CONNECT with the new m_mode.
		if (m_mode != m_requestMode)
		{
			//中断通知。
			if( mInterface != null )
			{
				mInterface.onRequestAdvanced( m_requestMode , m_mode );
			}
			
			// The CONNECT entry action, and so SetRequest, runs only when the step was something
			// other than CONNECT on the frame before.
			m_step = MODE.CONNECT;
		}
        m_mode = m_requestMode;
        SetDispConnect();
	}

	/// <summary>
	/// Chooses requests by m_mode, so m_mode must already hold the new mode when CONNECT is
	/// entered. Modes with no case, such as DISPOSE or MAIN, still send the player state request at
	/// the end.
	/// </summary>
	void SetRequest()
	{
		switch( m_mode )
			{
				// Loads the masters and card, deck and pictorial lists that the card screens read.
				// The WAIT step only starts once these are done.
				case MODE.WAIT:
		            MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false, null);
					MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_FUTION_SYSTEM, false, null);
					MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_GROW_TYPE, false, null);
					MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_GROW_TYPE, false, null);
					MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_MEMBER, false, null);
					MonoSingleton< RequestManager >.GetInstance().RequestCardList(false, true, true);
					MonoSingleton< RequestManager >.GetInstance().RequestGetDeckList(false, true, true);
					MonoSingleton< RequestManager >.GetInstance().RequestCardPictorial(false, true, true);
					break;
		            
		           // First round on scene start: player badge state, basic player data and the
		           // card and skill masters.
		           case MODE.NO:
					MonoSingleton< RequestManager >.GetInstance().RequestPlayerBadgeState(true,true,false);
					MonoSingleton< RequestManager >.GetInstance().RequestPlayerBasic(false, true, true);
		            MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false, null);
		            MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false, null);
					MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false, null);
		            MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false, null);
					MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false, null);
					MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false, null);
					MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false, null);
		            MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false, null);
		            break;
					
					case MODE.MAIN:
											
					break;
					
					case MODE.DECK_MAIN:
					break;
					
					case MODE.DECK_CASTING_DECIDE:
					case MODE.DECK_POSITION_DECIDE:
						// Casting and position changes both send CardMain's selected deck index
						// with its selected card id list.
						MonoSingleton< RequestManager >.GetInstance().RequestOrderChangeDeckCard(m_cardMain.SelectDeckIndex, m_cardMain.SelectCardDataIdList, false, true, true );
					break;
					
					case MODE.DECK_NAME_CHENGE:
						MonoSingleton< RequestManager >.GetInstance().RequestOrderChangeDeckName(m_cardMain.SelectDeckIndex, m_cardMain.ChangeDeckName, false, true, true );
					break;
					
					case MODE.DECK_AUTO_SELECT:
						MonoSingleton< RequestManager >.GetInstance().RequestOrderAutoDeck(m_cardMain.SelectDeckIndex, m_cardMain.SelectDeckAutoType, false, true, true );
					break;
					
					case MODE.DECK_MASTER:
						MonoSingleton< RequestManager >.GetInstance().RequestOrderSetMainDeck( m_cardMain.SelectDeckIndex, false, true, true );
					break;
					
					case MODE.DECK_RESET:
						MonoSingleton< RequestManager >.GetInstance().RequestOrderResetDeck( m_cardMain.SelectDeckIndex, false, true, true );
					break;
					
					case MODE.MERG_ANIM:
						MonoSingleton< RequestManager >.GetInstance().RequestOrderCardMerg(m_cardMain.SelectCardBaseId, m_cardMain.SelectCardDataIdList, false, true, false );
					break;
					
                    // While the awake tutorial is incomplete, PressAwakeMaterialDicide runs before
                    // the request, and the request is sent with different flags.
                    case MODE.AWAKE_ANIM:
                        if (!Singleton<UserStatus>.GetInstance().IsCompleteAwakeTutorial())
                        {
                            PressAwakeMaterialDicide();
                            MonoSingleton< RequestManager >.GetInstance().RequestOrderCardAwake(m_cardMain.SelectCardBaseId, m_cardMain.SelectCardMatrialId, true, false, true, false );
                        }
                        else
                        {
                            MonoSingleton< RequestManager >.GetInstance().RequestOrderCardAwake(m_cardMain.SelectCardBaseId, m_cardMain.SelectCardMatrialId, false, true, false, true );
                        }
                    break;
					
					case MODE.TABLE_SHOW:
					case MODE.BUY_MULTIPLE_SELECT:
					break;
					
					case MODE.BUY_MULTIPLE_DECIDE:	
					case MODE.CARD_BUY_DECIDE:
						MonoSingleton< RequestManager >.GetInstance().RequestOrderCardSell(m_cardMain.SelectCardDataIdList, false, true, false );
					break;
					
					case MODE.CARD_LOCK_DECIDE:
					case MODE.CARD_UNLOCK_DECIDE:
						// Both modes share one request and differ only in its value:
						// CARD_LOCK_DECIDE sends 1 and CARD_UNLOCK_DECIDE sends 0.
						MonoSingleton< RequestManager >.GetInstance().RequestOrderCardChangeProtected(m_cardMain.SelectCardBaseId, (m_mode == MODE.CARD_LOCK_DECIDE)?1:0, false, true, true );
					break;
					
					case MODE.SPECIAL_SHOW_ON:
					case MODE.SPECIAL_SHOW_OFF:
						// The show type comes from the show-type dialog's current selection, not
						// from CardMain.
						MonoSingleton< RequestManager >.GetInstance().RequestOrderCardChangeShowType(m_cardMain.SelectCardBaseId, m_showTypeDialogCtrl.SelectShowType, false, true, true );
					break;
					
				}
            // Sent after every mode's requests.
            MonoSingleton< RequestManager >.GetInstance().RequestPlayerState(true, true, true, true);
	}

	/// <summary>
	/// Back-button handler. It maps the current step to a parent mode; the change is picked up at
	/// the end of the next Update. Animation, result and single-card decide steps leave the request
	/// unchanged.
	/// </summary>
	public void SetReturn()
	{
		switch( m_step )
		{
		// From the top menu, the scene changes to Home only when CardMain agrees to return.
		case MODE.MAIN:
			if( m_cardMain.GetIsReturn() )
				Application.LoadLevel("Home");
			break;
			
		case MODE.DECK_MAIN:
		case MODE.DECK_NAME_CHENGE:
		case MODE.DECK_AUTO_SELECT:
		case MODE.DECK_MASTER:
		case MODE.DECK_RESET:
			m_requestMode = MODE.MAIN;
			break;
			
		case MODE.DECK_CASTING_MULTIPLE:
		case MODE.DECK_CASTING_OTHER:
		case MODE.DECK_CASTING_DECIDE:
		case MODE.DECK_POSITION_CHENGE:
		case MODE.DECK_POSITION_DECIDE:
			m_requestMode = MODE.DECK_MAIN;
			break;
			
		case MODE.MERG_BASE_TOP:
			m_requestMode = MODE.MAIN;
			break;
			
		case MODE.MERG_BASE_SELECT:
			m_requestMode = MODE.MERG_MAIN;
			break;
			
		case MODE.MERG_MATERIAL_SELECT:
			m_requestMode = MODE.MERG_MAIN;
			break;
			
		case MODE.MERG_MAIN:
			m_requestMode = MODE.MAIN;
			break;
			
		case MODE.MERG_ANIM:
		case MODE.MERG_RESULT:
			break;
            
        case MODE.AWAKE_BASE_TOP:
            m_requestMode = MODE.MAIN;
            break;
            
        case MODE.AWAKE_BASE_SELECT:
            m_requestMode = MODE.AWAKE_MAIN;
            break;
            
        case MODE.AWAKE_MATERIAL_SELECT:
            m_requestMode = MODE.AWAKE_MAIN;
            break;
            
        case MODE.AWAKE_MAIN:
            m_requestMode = MODE.MAIN;
            break;
            
        case MODE.AWAKE_ANIM:
        case MODE.AWAKE_RESULT:
            break;
			
		case MODE.TABLE_SHOW:
		case MODE.BUY_MULTIPLE_SELECT:
		case MODE.BUY_MULTIPLE_DECIDE:
			m_requestMode = MODE.MAIN;
			break;
		
		case MODE.CARD_BUY_DECIDE:
		case MODE.CARD_LOCK_DECIDE:
		case MODE.CARD_UNLOCK_DECIDE:
		case MODE.SPECIAL_SHOW_ON:
		case MODE.SPECIAL_SHOW_OFF:
			break;
		}
        // Called on every press, even when no mode changed, with the requested mode and the step
        // the press came from.
        if( mInterface != null )
		{
            mInterface.onRequestReturn(m_requestMode , m_step);
        }
	}
	
	/// <summary>
	/// Changes the indicator's active state only when it differs from the request state.
	/// </summary>
	private void SetDispConnect()
	{
		if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false) )
		{
			if(m_goConnect.activeSelf == false )
				m_goConnect.SetActive(true);
		}
	
		else
		{
			if(m_goConnect.activeSelf == true )
				m_goConnect.SetActive(false);
		}
	}

    /// <summary>
    /// Forwards the press to CardMain with no state change here.
    /// </summary>
    public void PressAwakeBaseSelect()
    {
        m_cardMain.PressAwakeBaseSelect();
    }

    public void PressAwakeBaseDicide()
    {
        m_cardMain.PressAwakeBaseDicide();
    }

    public void PressAwakeMaterialDicide()
    {
        m_cardMain.PressAwakeMaterialDicide();
    }
}
