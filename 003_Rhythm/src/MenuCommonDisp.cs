/*
 * Runs the menu frame shared by the menu scenes: header status readouts, footer function buttons,
 * return button, title frame, background, and the fade played when leaving a scene. Awake caches
 * child objects once through ObjectSetting. Scenes then call Init and InitTitle; when a delayed
 * start is asked for and a FadeFilter exists, the layout changes wait for OnFinishedFadeIn.
 * Navigation calls either run a per-level handler registered with SetChangeWork or go through
 * ExecFadeOut, whose callback OnFinishedFadeOut updates the static previous and current levels,
 * clears badges and loads a scene. Update redraws the AP readout while enabled and maps the Escape
 * key onto the return or home button.
 */
using System.Collections;
using UnityEngine;

public class MenuCommonDisp : MenuBase
{
	/// <summary>
	/// Destination keys for navigation. m_changeWorkTable is keyed by these values and
	/// OnFinishedFadeOut turns each into a scene load. A value with no case in that switch, such as
	/// REWARD_QUEST, still updates m_nowLevel and m_prevLevel but loads no scene.
	/// </summary>
	public enum LEVEL_ID
	{
		SAMPLE = 0,
		SELRHTHM = 1,
		RHTHM = 2,
		STORY_MAIN = 3,
		FRIEND = 4,
		MENU = 5,
		DECK_MENU = 6,
		ETC_MENU = 7,
		ALBUM = 8,
		TROPHY = 9,
		GACHA = 10,
		GOODS_SHOP = 11,
		CHARA_PROFILE = 12,
		BACKSTAGE = 13,
		ITEM_SELECT = 14,
		REWARD_QUEST = 15,
		OPTION_MENU = 16,
		EVENT_TOP_SCORE = 17,
		EVENT_TOP_DRAMA = 18,
		EVENT_TOP_SNS = 19,
		PRESENT_BOX = 20,
		EVENT_RANK_SCORE = 21,
		EVENT_RANK_SCORE_FAVORITE = 22,
		EVENT_RANK_DRAMA = 23,
		EVENT_RANK_SNS = 24,
		EVENT_REWARD = 25,
		EVENT_STORY_VIEW = 26,
		MENU_FRIEND = 27,
		BINGO_CARD_MAIN = 28,
		CAST_TREE = 29,
		EVENT_RANK_SCORE_VOTE = 30,
		SHOP_ALL_TOP = 31,
		ITEM_SHOP = 32,
		BADGE_SHOP = 33,
		ALBUM_TOP = 34,
		CAST_TREE_MENU = 35,
		CAST_TREE_REWARD = 36,
		THEATRE = 37,
		PRIVATE_TOP = 38,
		EVENT_TOP_POINT = 39,
		THEATALK_MAIN = 40,
		EVENT_RANK_POINT = 41,
		CAST_SHOT_MENU = 42,
		MISSION_QUEST = 43,
		EVENT_TOP_COOP = 44,
		TITLE_LOAD = 45
	}

	/// <summary>
	/// Picks which idle background prefab CreateBgAnim instantiates. InitBg chooses the value from
	/// the stored background asset name.
	/// </summary>
	private enum BG_ANIM_TYPE
	{
		YELLOW = 0,
		BLUE = 1
	}

	/// <summary>
	/// Set in the inspector. ObjectSetting moves this node and m_StatusBase horizontally according
	/// to IsUseRevolMenu, and shows or hides m_PrivateTalkRoot to match.
	/// </summary>
	public Transform m_NameBase;

	public Transform m_StatusBase;

	public GameObject m_PrivateTalkRoot;

	/// <summary>
	/// The three icon roots are mutually exclusive: SetPrivateTalkIcon hides all three, then
	/// enables at most one.
	/// </summary>
	public GameObject m_PrivateTalkIcon01Root;

	public GameObject m_PrivateTalkIcon02Root;

	public GameObject m_PrivateTalkIcon03Root;

	/// <summary>
	/// Played in a loop only together with icon 01, when a new chat flag is set.
	/// </summary>
	public Animation m_PrivateTalkIconAnim;

	/// <summary>
	/// Static background texture, found under Bg or Bg/Texture. Animated backgrounds hide this
	/// object and are placed beside it under the same parent.
	/// </summary>
	private UITexture m_bgTex;

	private GameObject m_BtnReturnBase;

	private GameObject m_BtnReturnObject;

	/// <summary>
	/// Whether the return button is shown or tweening in. InitUpdate, OpenBtnReturn and
	/// CloseBtnReturn animate only when this flag changes. OpenTitleFrame reads it to pick the
	/// title's resting x. Update needs it to be true before Escape is routed to the return button.
	/// </summary>
	private bool m_bReturnEnable;

	private GameObject m_TitleFrameBase;

	private GameObject m_HeadObject;

	private GameObject m_FootObject;

	/// <summary>
	/// Footer home button. Update routes Escape to it when the return button is not usable.
	/// </summary>
	private GameObject m_BtnHomeObject;

	private Transform m_trHead;

	private UILabel m_strLv;

	private UISprite m_gageLp;

	private UISprite m_gageAp;

	private UILabel m_labelApTime;

	private UILabel m_labelAp;

	private UILabel m_strName;

	private UILabel m_strEp;

	private GameObject m_TpObject;

	/// <summary>
	/// Show/hide controllers for the EP block and the tension block. SetHeaderEpDispUpdate and
	/// SetHeaderTpDispUpdate drive them only while the header is active.
	/// </summary>
	private DispTweenCtrl m_dispEpBase;

	private DispTweenCtrl m_dispTensionBase;

	private UILabel m_strTp;

	private UISprite m_gageTp;

	private UILabel m_strPresent;

	/// <summary>
	/// The TweenPosition on the return button whose tweenGroup is 1; if several match, the last one
	/// wins. OnPressReturn restarts it on every click once SetReturnDelegate has hooked it up.
	/// </summary>
	private TweenPosition m_pressDownTp;

	private UILabel m_strStone;

	private PanelFadeAction m_fadeFilter;

	private MenuDialogCtrl m_menuDialog;

	private MenuFunctionBtnCtrl m_menuFuncBtnCtrl;

	/// <summary>
	/// While true, Update recalculates the AP label and gauge every frame. OnEnable and a header
	/// show set it; InitUpdate clears it when the header is hidden.
	/// </summary>
	private bool m_updateAp;

	private ProfileCtrl m_profileCtrl;

	private UILabel m_tensionMax;

	private UILabel m_expMax;

	private Transform m_dispExp;

	private UILabel m_dispExpLabel;

	private UIButtonCustom m_helpBtn;

	private MenuShopBtnCtrl m_shopBtn;

	/// <summary>
	/// Read only once, in ObjectSetting, so changing it later does not affect the shop button.
	/// </summary>
	public bool isShopBtnActive = true;

	private UIButtonCustom m_bingoCheckBtn;

	private GiftMainController m_GiftMainController;

	private WebViewWindow m_webViewWindow;

	/// <summary>
	/// Camera that renders this object's layer. Update converts button world positions to screen
	/// points with it and ignores Escape while it is null.
	/// </summary>
	private Camera m_guiCamera;

	public static int GachaIdFromBanner;

	private bool m_isFuncBtnActive = true;

	/// <summary>
	/// Maps a LEVEL_ID to an EventDelegate registered through SetChangeWork. When a navigation
	/// method finds its level here, it runs that delegate instead of fading out, so the current
	/// scene can handle the destination itself. ETC_MENU entries run in addition to opening the
	/// menu dialog, not instead of it.
	/// </summary>
	private Hashtable m_changeWorkTable;

	/// <summary>
	/// Static, so these survive scene loads. m_nowLevel is the level last entered through
	/// OnFinishedFadeOut, and m_prevLevel is where FadeToLoadPrevLevel returns. Both start at MENU,
	/// and ClearTempolary resets them to MENU.
	/// </summary>
	private static MenuCommonDisp.LEVEL_ID m_prevLevel = MenuCommonDisp.LEVEL_ID.MENU;

	private static MenuCommonDisp.LEVEL_ID m_nowLevel = MenuCommonDisp.LEVEL_ID.MENU;

	/// <summary>
	/// Destination held from ExecFadeOut until the fade-out callback OnFinishedFadeOut reads it.
	/// </summary>
	private MenuCommonDisp.LEVEL_ID m_nextLevel;

	private RequestCtrl m_requestCtrl;

	/// <summary>
	/// Makes ObjectSetting run its body only once, however many times it is called.
	/// </summary>
	private bool m_isObjectInit;

	private MenuSlideCaseCtrl m_slideCaseCtrl;

	/// <summary>
	/// The three flags store the arguments of the latest Init call, so InitUpdate can apply them
	/// either immediately or after the fade-in.
	/// </summary>
	private bool init_btn_return;

	private bool init_header;

	private bool init_footer;

	/// <summary>
	/// True while an Init call is waiting for the fade-in. During that time SetHeaderEpDisp and
	/// SetHeaderTpDisp only store their flag, and OnFinishedFadeIn applies everything together.
	/// </summary>
	private bool set_init_param;

	/// <summary>
	/// Instantiated animated background. It is named after the asset that created it, so
	/// CreateBgAnim can tell whether it already matches the requested asset.
	/// </summary>
	private Transform m_bgAnimObj;

	/// <summary>
	/// Pending InitTitle arguments. They are applied by InitTitleUpdate immediately, or from
	/// OnFinishedFadeIn when set_init_title_param is true.
	/// </summary>
	private bool init_title_enable;

	private string init_title_label = string.Empty;

	private bool set_init_title_param;

	private bool init_tpdisp_flag;

	/// <summary>
	/// Last EP visibility that was applied. SetHeaderTpDispUpdate uses it to choose where the
	/// tension block slides to.
	/// </summary>
	private bool m_bHeaderEpEnable = true;

	private bool init_epdisp_flag = true;

	/// <summary>
	/// False until the FadeFilter reports that its fade-in has finished. ObjectSetting sets it true
	/// at once when the scene has no FadeFilter, so Init and InitTitle then apply immediately.
	/// </summary>
	private bool finished_fadein;

	/// <summary>
	/// Static background asset name that persists across scene loads. SetBgAsset writes it and
	/// InitBg reads it, so a scene that never calls SetBgAsset reuses the name left by the previous
	/// scene.
	/// </summary>
	private static string m_bgAssetName = "CommonPlaneGray";

	public WebViewWindow WebView
	{
		get
		{
			return m_webViewWindow;
		}
	}

	/// <summary>
	/// Resets both static level records to MENU, which makes FadeToLoadPrevLevel return home until
	/// a new transition is recorded.
	/// </summary>
	public static void ClearTempolary()
	{
		m_prevLevel = MenuCommonDisp.LEVEL_ID.MENU;
		m_nowLevel = MenuCommonDisp.LEVEL_ID.MENU;
	}

	public static LEVEL_ID GetLastSeqLevel()
	{
		return m_prevLevel;
	}

	/// <summary>
	/// Overrides the level that FadeToLoadPrevLevel will return to. The next OnFinishedFadeOut can
	/// overwrite it again, unless the current level is one of its excluded cases.
	/// </summary>
	public static void SetLastSeqLevel(LEVEL_ID _preLevel)
	{
		m_prevLevel = _preLevel;
	}

	/// <summary>
	/// Stores the asset name and makes sure the background texture object is active. The texture
	/// itself is loaded later by InitBg during Init. A UITexture on the Bg node is preferred, and
	/// Bg/Texture is only tried when Bg has none.
	/// </summary>
	public void SetBgAsset(string _file)
	{
		m_bgAssetName = _file;
		if (m_bgTex == null)
		{
			GameObject gameObject = base.transform.FindChild("Bg").gameObject;
			if (gameObject != null)
			{
				m_bgTex = gameObject.GetComponent<UITexture>();
			}
			if (m_bgTex == null)
			{
				gameObject = base.transform.FindChild("Bg/Texture").gameObject;
				if (gameObject != null)
				{
					m_bgTex = gameObject.GetComponent<UITexture>();
				}
			}
			if (gameObject != null && m_bgTex != null)
			{
				gameObject.SetActive(true);
			}
		}
		else
		{
			m_bgTex.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Depends on m_bgTex having been found by ObjectSetting or SetBgAsset.
	/// </summary>
	public void SetBgColorTint(Color _color)
	{
		m_bgTex.color = _color;
	}

	public void SetActiveBg(bool _flg)
	{
		m_bgTex.gameObject.SetActive(_flg);
	}

	/// <summary>
	/// Runs ObjectSetting when the component wakes. Later calls return at once because of
	/// m_isObjectInit.
	/// </summary>
	private void Awake()
	{
		ObjectSetting();
	}

	/// <summary>
	/// Caches every child reference this class uses and sets the starting layout. Public so it can
	/// run before Awake; the m_isObjectInit guard makes repeated calls do nothing.
	/// </summary>
	public void ObjectSetting()
	{
		if (!m_isObjectInit)
		{
		m_isFuncBtnActive = true;
		m_profileCtrl = base.transform.SafeFind("ProfileLayer").GetSafeComponent<ProfileCtrl>();
		GameObject gameObject = null;
		gameObject = base.transform.FindChild("LeftAnchor/BtnReturnBase").gameObject;
		m_BtnReturnBase = gameObject;
		if (m_BtnReturnObject == null)
		{
			m_BtnReturnObject = m_BtnReturnBase.transform.FindChild("ButtonReturn").gameObject;
		}
		// The return button and title frame start hidden. InitUpdate, OpenBtnReturn and
		// InitTitleUpdate bring them in with tweens.
		m_BtnReturnBase.SetActive(false);
		gameObject = base.transform.FindChild("LeftAnchor/TitleFrameBase").gameObject;
		m_TitleFrameBase = gameObject;
		m_TitleFrameBase.SetActive(false);
		m_bReturnEnable = false;
		m_slideCaseCtrl = gameObject.transform.SafeFind("SlideCase").GetSafeComponent<MenuSlideCaseCtrl>();
		m_helpBtn = gameObject.transform.SafeFind("SlideCase/HelpBtn").GetComponent<UIButtonCustom>();
		m_bingoCheckBtn = gameObject.transform.SafeFind("SlideCase/BingoCheckOpenBtn").GetComponent<UIButtonCustom>();
		// If SetBgAsset already cached a texture, that cached texture is kept; otherwise the
		// UITexture under Bg/Texture is used.
		gameObject = base.transform.FindChild("Bg/Texture").gameObject;
		if (m_bgTex == null)
		{
			m_bgTex = gameObject.GetComponent<UITexture>();
		}
		gameObject = base.transform.FindChild("Footer").gameObject;
		m_FootObject = gameObject;
		m_BtnHomeObject = m_FootObject.transform.FindChild("FunctionFrame/BtnHome").gameObject;
		gameObject = base.transform.FindChild("Header").gameObject;
		m_HeadObject = gameObject;
		m_requestCtrl = m_HeadObject.transform.SafeFind("RequestCtrl").GetSafeComponent<RequestCtrl>();
		Transform transform = null;
		m_trHead = gameObject.transform;
		transform = m_trHead.SafeFind("StatusBase/GageAp");
		m_gageAp = transform.GetSafeComponent<UISprite>();
		transform = m_trHead.SafeFind("StatusBase/LabelApRemain");
		m_labelApTime = transform.GetSafeComponent<UILabel>();
		transform = m_trHead.SafeFind("StatusBase/LabelAp");
		m_labelAp = transform.GetSafeComponent<UILabel>();
		transform = m_trHead.SafeFind("StatusBase/LabelPresent");
		m_strPresent = transform.GetSafeComponent<UILabel>();
		transform = m_trHead.SafeFind("NameBase/LabelLv");
		m_strLv = transform.GetSafeComponent<UILabel>();
		transform = m_trHead.SafeFind("NameBase/LabelName");
		m_strName = transform.GetSafeComponent<UILabel>();
		transform = m_trHead.SafeFind("NameBase/GageLp");
		m_gageLp = transform.GetSafeComponent<UISprite>();
		transform = m_trHead.SafeFind("NameBase/LabelMax");
		m_expMax = transform.GetSafeComponent<UILabel>();
		transform = m_trHead.SafeFind("EpBase");
		m_strEp = transform.SafeFind("LabelEp").GetSafeComponent<UILabel>();
		m_dispEpBase = transform.GetSafeComponent<DispTweenCtrl>();
		transform = m_trHead.SafeFind("StoneBase/LabelSt");
		m_strStone = transform.GetSafeComponent<UILabel>();
		transform = m_trHead.SafeFind("TensionGageBase");
		m_strTp = transform.SafeFind("LabelTe").GetSafeComponent<UILabel>();
		m_gageTp = transform.SafeFind("GageTe").GetSafeComponent<UISprite>();
		m_tensionMax = transform.SafeFind("LabelMax").GetSafeComponent<UILabel>();
		m_TpObject = transform.gameObject;
		m_dispTensionBase = transform.GetSafeComponent<DispTweenCtrl>();
		m_dispExp = m_trHead.SafeFind("NameBase/DispExp");
		m_dispExpLabel = m_trHead.SafeFind("NameBase/DispExp/DispExpLabel").GetSafeComponent<UILabel>();
		m_shopBtn = m_trHead.SafeFind("ShopBtnBase").GetSafeComponent<MenuShopBtnCtrl>();
		// Applies isShopBtnActive once; later changes to the field have no effect.
		m_shopBtn.SetActive(isShopBtnActive);
		if (m_changeWorkTable == null)
		{
			m_changeWorkTable = new Hashtable();
		}
		TweenPosition[] components = m_BtnReturnObject.GetComponents<TweenPosition>();
		TweenPosition[] array = components;
		// Picks the return button's press-down tween, the one in tweenGroup 1, from all of its
		// TweenPosition components.
		foreach (TweenPosition tweenPosition in array)
		{
			if (tweenPosition.tweenGroup == 1)
			{
				m_pressDownTp = tweenPosition;
			}
		}
		// With a FadeFilter, Init and InitTitle can be deferred until OnFinishedFadeIn. Without
		// one the fade counts as already finished, and ExecFadeOut later switches scenes with no
		// fade.
		Transform fadeFilterTrans = base.transform.FindChild("FadeFilter");
		if (fadeFilterTrans != null)
		{
			fadeFilterTrans.gameObject.SetActive(true);
			m_fadeFilter = fadeFilterTrans.GetSafeComponent<PanelFadeAction>();
			m_fadeFilter.SetCallback(OnFinishedFadeIn);
			finished_fadein = false;
		}
		else
		{
			finished_fadein = true;
		}
		m_menuDialog = base.transform.SafeFind("MenuDialog").GetSafeComponent<MenuDialogCtrl>();
		m_menuFuncBtnCtrl = base.transform.SafeFind("Footer/FunctionFrame").GetSafeComponent<MenuFunctionBtnCtrl>();
		m_webViewWindow = base.transform.SafeFind("WebViewWindow").GetSafeComponent<WebViewWindow>();
		m_guiCamera = NGUITools.FindCameraForLayer(base.gameObject.layer);
		// Must run before IsUseRevolMenu, which returns false whenever this controller was found.
		GameObject giftMainObj = GameObject.Find("GiftMainController");
		if (giftMainObj != null)
		{
			m_GiftMainController = giftMainObj.GetSafeComponent<GiftMainController>();
		}
		// Two header layouts. With the private-talk entry the name block sits at x -24 and the
		// status block at x 202. Without it they sit at x 31 and 256, and the private-talk root is
		// hidden.
		if (IsUseRevolMenu())
		{
			Vector3 namePos = m_NameBase.localPosition;
			namePos.x = -24f;
			m_NameBase.localPosition = namePos;
			Vector3 statusPos = m_StatusBase.localPosition;
			statusPos.x = 202f;
			m_StatusBase.localPosition = statusPos;
			m_PrivateTalkRoot.SetActive(true);
			m_PrivateTalkIcon01Root.SetActive(false);
			m_PrivateTalkIcon02Root.SetActive(false);
			m_PrivateTalkIcon03Root.SetActive(false);
		}
		else
		{
			Vector3 namePos = m_NameBase.localPosition;
			namePos.x = 31f;
			m_NameBase.localPosition = namePos;
			Vector3 statusPos = m_StatusBase.localPosition;
			statusPos.x = 256f;
			m_StatusBase.localPosition = statusPos;
			m_PrivateTalkRoot.SetActive(false);
		}
		m_isObjectInit = true;
		}
	}

	/// <summary>
	/// The private-talk layout is used only when the current level is not PRIVATE_TOP, no
	/// GiftMainController object exists in the scene, and MasterStatus reports IsOpenRevol. The
	/// level check reads the static m_nowLevel, so it reflects the level entered by the last
	/// OnFinishedFadeOut.
	/// </summary>
	private bool IsUseRevolMenu()
	{
		bool result = false;
		if (m_nowLevel == LEVEL_ID.PRIVATE_TOP)
		{
			return result;
		}
		if (m_GiftMainController != null)
		{
			return result;
		}
		if (Singleton<MasterStatus>.GetInstance().IsOpenRevol())
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Sets footer and menu badges from the stored badge info. Returns without changes when the
	/// player state or badge info has not loaded yet.
	/// </summary>
	private void Start()
	{
		FooterBadgeCheck();
	}

	/// <summary>
	/// On returning from the background, asks m_requestCtrl for a fresh player state and basic
	/// data, then redraws AP. This is skipped while the header is hidden or while m_requestCtrl is
	/// already enabled.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus_)
	{
		if (pauseStatus_)
		{
			Debug.Log("To Background.");
			return;
		}
		Debug.Log("From Background.");
		if (!m_HeadObject.activeSelf || m_requestCtrl.enabled)
		{
			return;
		}
		m_requestCtrl.OrderRequest(RequestRenewStatus, OnFinishedRequestRenewStatus, true);
	}

	/// <summary>
	/// Both requests are issued from one call. OrderRequest receives OnFinishedRequestRenewStatus
	/// as the second argument, and that method recalculates AP from the refreshed state.
	/// </summary>
	private void RequestRenewStatus()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true);
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(true);
	}

	private void OnFinishedRequestRenewStatus()
	{
		SetAp();
	}

	/// <summary>
	/// Same refresh as the resume path, but without the header check, for callers that need it
	/// while the header is hidden.
	/// </summary>
	public void RequestRenewStatusOnApplicationPause()
	{
		if (!m_requestCtrl.enabled)
		{
			m_requestCtrl.OrderRequest(RequestRenewStatus, OnFinishedRequestRenewStatus, true);
		}
	}

	public void OnClickShopBtn()
	{
		AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01");
		FadeToLoadLevel(LEVEL_ID.SHOP_ALL_TOP);
	}

	/// <summary>
	/// Opens the jewel shop through the MenuDialogBase child of the menu dialog instead of changing
	/// scenes.
	/// </summary>
	public void OpenJewelShopDialog()
	{
		AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01");
		m_menuDialog.transform.SafeFind("MenuDialogBase").GetSafeComponent<MenuDialogBaseCtrl>().OpenJewelShop();
	}

	/// <summary>
	/// Toggles only the UIButton component on StoneBase. HeaderButtonAllActive controls that node's
	/// collider separately.
	/// </summary>
	public void JewelShopBtnActive(bool isActive_)
	{
		m_trHead.SafeFind("StoneBase").GetSafeComponent<UIButton>().enabled = isActive_;
	}

	/// <summary>
	/// While pressed, shows the experience still needed. For example, with expMax 500 and exp 320,
	/// the label gets its literal prefix followed by 180. Nothing happens when no player state is
	/// loaded.
	/// </summary>
	public void OnPressExp()
	{
		if (Singleton<UserStatus>.GetInstance().playerState != null)
		{
			m_dispExpLabel.text = "あと " + (Singleton<UserStatus>.GetInstance().playerState.expMax - Singleton<UserStatus>.GetInstance().playerState.exp);
			m_dispExp.gameObject.SetActive(true);
		}
	}

	public void OnReleaseExp()
	{
		if (Singleton<UserStatus>.GetInstance().playerState != null)
		{
			m_dispExp.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Copies the musical, story and awake badge flags onto the footer buttons and the friend flag
	/// into the menu dialog, then lets the footer check its own collection badge.
	/// </summary>
	public void FooterBadgeCheck()
	{
		if (Singleton<UserStatus>.GetInstance().playerState == null)
		{
			return;
		}
		if (Singleton<UserStatus>.GetInstance().badgeInfo == null)
		{
			return;
		}
		PlayerData.BadgeInfo badgeInfo = Singleton<UserStatus>.GetInstance().badgeInfo;
		m_menuFuncBtnCtrl.DispBadge(MenuFunctionBtnCtrl.SCENE_ID.MUSICAL, badgeInfo.musical);
		m_menuFuncBtnCtrl.DispBadge(MenuFunctionBtnCtrl.SCENE_ID.DRAMA, badgeInfo.story);
		m_menuFuncBtnCtrl.DispBadge(MenuFunctionBtnCtrl.SCENE_ID.CAST, badgeInfo.awake);
		// The MENU footer badge is turned on when a friend or present badge is set, or when the
		// first revol card id is positive and a new chat is flagged. This method only ever passes
		// true, so it never turns the badge off.
		if (badgeInfo.friend || badgeInfo.present || (Singleton<UserStatus>.GetInstance().playerState.revolCardIdList != null && Singleton<UserStatus>.GetInstance().playerState.revolCardIdList[0] > 0 && Singleton<UserStatus>.GetInstance().playerState.chatNewFlg))
		{
			m_menuFuncBtnCtrl.DispBadge(MenuFunctionBtnCtrl.SCENE_ID.MENU, active: true);
		}
		m_menuDialog.DispBadge(MenuDialogBaseCtrl.MENU_ID.FRIEND, badgeInfo.friend);
		m_menuFuncBtnCtrl.CheckBadgeDCTCollection();
	}

	public void FooterBadgeCheckCastAwake()
	{
		m_menuFuncBtnCtrl.CheckBadgeCastAwake();
	}

	/// <summary>
	/// Re-enabling the object restarts the per-frame AP refresh.
	/// </summary>
	private void OnEnable()
	{
		m_updateAp = true;
	}

	/// <summary>
	/// Recomputes the AP shown in the header from the stored state and writes localSp and remainSec
	/// back into the player state. Returns early while the label or either player data object is
	/// missing.
	/// </summary>
	private void SetAp()
	{
		if (m_labelAp == null || Singleton<UserStatus>.GetInstance().playerState == null || Singleton<UserStatus>.GetInstance().playerBasic == null)
		{
			return;
		}
		// At or above the maximum there is nothing to count down. The current value is shown in
		// yellow when it exceeds the maximum and in white when it equals it. The timer reads 0:00
		// and the gauge is full.
		if (Singleton<UserStatus>.GetInstance().playerState.Sp >= Singleton<UserStatus>.GetInstance().playerState.SpMax)
		{
			Singleton<UserStatus>.GetInstance().playerState.localSp = Singleton<UserStatus>.GetInstance().playerState.Sp;
			string text = "[FFFFFF]";
			if (Singleton<UserStatus>.GetInstance().playerState.Sp > Singleton<UserStatus>.GetInstance().playerState.SpMax)
			{
				text = "[FFF100]";
			}
			m_labelAp.text = text + Singleton<UserStatus>.GetInstance().playerState.Sp + "/[FFFFFF]" + Singleton<UserStatus>.GetInstance().playerState.SpMax;
			m_labelApTime.text = string.Format("0:00");
			Singleton<DorviTra>.GetInstance().SpriteUVScaleNGUI(m_gageAp, new Vector2(120f, 12f), 1f);
			return;
		}
		// The negated GetElapSec result for SpTime is used as the seconds left until AP is full. A
		// value of zero or below means the player is already full.
		int secToFull = Utility.GetElapSec(Singleton<UserStatus>.GetInstance().playerState.SpTime) * -1;
		if (Singleton<UserStatus>.GetInstance().playerState.Sp >= Singleton<UserStatus>.GetInstance().playerState.SpMax)
		{
			secToFull = 0;
		}
		int spHealSec = Singleton<UserStatus>.GetInstance().playerState.SpHealSec;
		int spMax = Singleton<UserStatus>.GetInstance().playerState.SpMax;
		int missingSp = spMax - Singleton<UserStatus>.GetInstance().playerState.Sp;
		int recoveredSp = 0;
		int timerRemainSec;
		if (secToFull > 0)
		{
			// Points still missing after secToFull are ceil(secToFull / SpHealSec); the rest count
			// as recovered. For example, SpMax 100, Sp 90, SpHealSec 300 and secToFull 1000 give
			// missing 10, still missing ceil(3.33) = 4, recovered 6 and shown 96. The timer is
			// 1000 % 300 = 100, which displays as 1:40.
			recoveredSp = missingSp - (int)System.Math.Ceiling((float)secToFull / (float)spHealSec);
			timerRemainSec = secToFull % spHealSec;
		}
		else
		{
			// Once the full time has passed, the whole gap counts as recovered, so the shown value
			// reaches SpMax and the timer is 0.
			recoveredSp = spMax - Singleton<UserStatus>.GetInstance().playerState.Sp;
			timerRemainSec = 0;
		}
		// The display is capped at SpMax, so rounding or an old SpTime cannot push the shown value
		// past the maximum.
		int shownSp = Singleton<UserStatus>.GetInstance().playerState.Sp + recoveredSp;
		if (shownSp > spMax)
		{
			shownSp = spMax;
		}
		Singleton<UserStatus>.GetInstance().playerState.localSp = shownSp;
		Singleton<UserStatus>.GetInstance().playerState.remainSec = timerRemainSec;
		m_labelAp.text = Singleton<UserStatus>.GetInstance().playerState.localSp + "/" + spMax;
		// The gauge rate is localSp / SpMax, for example 96/100 = 0.96. With SpMax 0 the gauge is
		// empty instead of dividing by zero.
		if (spMax > 0)
		{
			float apRate = (float)Singleton<UserStatus>.GetInstance().playerState.localSp / (float)spMax;
			Singleton<DorviTra>.GetInstance().SpriteUVScaleNGUI(m_gageAp, new Vector2(120f, 12f), apRate);
		}
		else
		{
			Singleton<DorviTra>.GetInstance().SpriteUVScaleNGUI(m_gageAp, new Vector2(120f, 12f), 0f);
		}
		int timerMin = timerRemainSec / 60;
		int timerSec = timerRemainSec % 60;
		// A full value always shows 0:00. Otherwise the remainder is shown as minutes and
		// two-digit seconds, so 100 seconds displays as 1:40.
		if (Singleton<UserStatus>.GetInstance().playerState.localSp == spMax)
		{
			m_labelApTime.text = string.Format("0:00");
		}
		else
		{
			m_labelApTime.text = $"{timerMin}:{timerSec:D2}";
		}
	}

	public void SetName(string name_)
	{
	}

	/// <summary>
	/// Chooses one icon: 01 with its looping animation when the first revol card id is positive and
	/// a new chat is flagged, 02 when a card is held without a new chat, and 03 when there is no
	/// card or no card list. All three stay hidden when no player state is loaded.
	/// </summary>
	public void SetPrivateTalkIcon()
	{
		m_PrivateTalkIcon01Root.SetActive(false);
		m_PrivateTalkIcon02Root.SetActive(false);
		m_PrivateTalkIcon03Root.SetActive(false);
		if (Singleton<UserStatus>.GetInstance().playerState == null)
		{
			return;
		}
		if (Singleton<UserStatus>.GetInstance().playerState.revolCardIdList != null && Singleton<UserStatus>.GetInstance().playerState.revolCardIdList[0] > 0)
		{
			if (Singleton<UserStatus>.GetInstance().playerState.chatNewFlg)
			{
				m_PrivateTalkIcon01Root.SetActive(true);
				m_PrivateTalkIconAnim.wrapMode = WrapMode.Loop;
				m_PrivateTalkIconAnim.Play("privatetalk_icon");
			}
			else
			{
				m_PrivateTalkIcon02Root.SetActive(true);
			}
		}
		else
		{
			m_PrivateTalkIcon03Root.SetActive(true);
		}
	}

	/// <summary>
	/// Records which of return button, header and footer should be visible. It applies them now
	/// when no delayed start is asked for or the fade-in has already ended; otherwise
	/// OnFinishedFadeIn applies them. The background is set up immediately either way.
	/// </summary>
	public void Init(bool _btn_return, bool _header = true, bool _footer = true, bool _fadedelay = true)
	{
		Debug.Log("MenuCommonDisp : Init(" + _btn_return + "," + _header + "," + _footer + ")");
		// A null m_trHead means ObjectSetting has not run yet. Activating the object lets Awake
		// run it before the cached references are used.
		if (m_trHead == null)
		{
			base.gameObject.SetActive(true);
		}
		init_btn_return = _btn_return;
		init_header = _header;
		init_footer = _footer;
		if (!_fadedelay || finished_fadein)
		{
			InitUpdate();
			set_init_param = false;
		}
		else
		{
			set_init_param = true;
		}
		InitBg();
	}

	/// <summary>
	/// Applies the stored Init flags to the header, footer and return button. When the header is
	/// shown, it also refills every header readout from the player state.
	/// </summary>
	private void InitUpdate()
	{
		bool showReturnBtn = init_btn_return;
		bool showHeader = init_header;
		bool showFooter = init_footer;
		Debug.Log("MenuCommonDisp : InitUpdate(" + showReturnBtn + "," + showHeader + "," + showFooter + ")");
		if (m_trHead == null)
		{
			base.gameObject.SetActive(true);
		}
		// To show a part, stale finish callbacks are cleared first; otherwise a pending SetDisable
		// from an earlier hide could switch it off again. The tween direction is set to forward,
		// rewound and replayed so it always starts from the beginning, and then the object is
		// activated.
		if (!m_HeadObject.activeSelf && showHeader)
		{
			UITweener tweener = m_HeadObject.GetSafeComponent<UITweener>();
			tweener.onFinished.Clear();
			tweener.Play(forward: true);
			tweener.ResetToBeginning();
			tweener.Play(forward: true);
			m_HeadObject.SetActive(true);
		}
		else if (m_HeadObject.activeSelf && !showHeader)
		{
			UITweener tweener = m_HeadObject.GetSafeComponent<UITweener>();
			tweener.Play(forward: false);
			tweener.ResetToBeginning();
			tweener.Play(forward: false);
			EventDelegate hideCallback = new EventDelegate();
			hideCallback.Set(m_HeadObject.GetSafeComponent<ActiveCtrl>(), "SetDisable");
			tweener.onFinished.Add(hideCallback);
		}
		if (!m_FootObject.activeSelf && showFooter)
		{
			UITweener tweener = m_FootObject.GetSafeComponent<UITweener>();
			tweener.onFinished.Clear();
			tweener.Play(forward: true);
			tweener.ResetToBeginning();
			tweener.Play(forward: true);
			m_FootObject.SetActive(true);
		}
		else if (m_FootObject.activeSelf && !showFooter)
		{
			UITweener tweener = m_FootObject.GetSafeComponent<UITweener>();
			tweener.Play(forward: false);
			tweener.ResetToBeginning();
			tweener.Play(forward: false);
			EventDelegate hideCallback = new EventDelegate();
			hideCallback.Set(m_FootObject.GetSafeComponent<ActiveCtrl>(), "SetDisable");
			tweener.onFinished.Add(hideCallback);
		}
		// The return button uses m_bReturnEnable rather than activeSelf, so a button that is still
		// tweening out counts as already hidden and can be shown again at once.
		if (!m_bReturnEnable && showReturnBtn)
		{
			m_bReturnEnable = true;
			UITweener tweener = m_BtnReturnBase.GetSafeComponent<UITweener>();
			tweener.onFinished.Clear();
			tweener.Play(forward: true);
			tweener.ResetToBeginning();
			tweener.Play(forward: true);
			m_BtnReturnBase.SetActive(true);
		}
		else if (m_bReturnEnable && !showReturnBtn)
		{
			m_bReturnEnable = false;
			UITweener tweener = m_BtnReturnBase.GetSafeComponent<UITweener>();
			tweener.onFinished.Clear();
			tweener.Play(forward: false);
			tweener.ResetToBeginning();
			tweener.Play(forward: false);
			EventDelegate hideCallback = new EventDelegate();
			hideCallback.Set(m_BtnReturnBase.GetSafeComponent<ActiveCtrl>(), "SetDisable");
			tweener.onFinished.Add(hideCallback);
		}
		// Header readouts are only refreshed when the header is requested, and they need a loaded
		// player state.
		if (showHeader)
		{
			m_strLv.text = Singleton<UserStatus>.GetInstance().playerState.level.ToString();
			float expRate;
			// An expMax of 0 gives an empty experience gauge and shows the max label instead of
			// dividing by zero. Otherwise the rate is exp / expMax, for example 320/500 = 0.64.
			if (Singleton<UserStatus>.GetInstance().playerState.expMax == 0)
			{
				expRate = 0f;
				m_expMax.gameObject.SetActive(true);
			}
			else
			{
				expRate = (float)Singleton<UserStatus>.GetInstance().playerState.exp / (float)Singleton<UserStatus>.GetInstance().playerState.expMax;
				m_expMax.gameObject.SetActive(false);
			}
			m_strStone.text = Singleton<UserStatus>.GetInstance().playerState.jewel.ToString();
			Singleton<DorviTra>.GetInstance().SpriteUVScaleNGUI(m_gageLp, new Vector2(120f, 12f), expRate);
			m_strName.text = "次のRankまで " + (Singleton<UserStatus>.GetInstance().playerState.expMax - Singleton<UserStatus>.GetInstance().playerState.exp);
			int tensionUsed = Singleton<UserStatus>.GetInstance().playerState.tensionUsed;
			// EP is clamped to the range 0 to 9999999 before display, so negative values show as
			// 0.
			m_strEp.text = Mathf.Clamp(Singleton<UserStatus>.GetInstance().playerState.emotional, 0, 9999999).ToString();
			// The tension label is the number of whole tensionUsed units held, and the gauge is
			// the fraction of the next unit. For example, tension 250 with tensionUsed 100 shows 2
			// and fills the gauge to 50/100 = 0.5. A tensionUsed of 0 shows 0 and an empty gauge.
			if (tensionUsed != 0)
			{
				m_strTp.text = (Singleton<UserStatus>.GetInstance().playerState.tension / tensionUsed).ToString();
			}
			else
			{
				m_strTp.text = "0";
			}
			if (tensionUsed != 0)
			{
				float tensionRate = (float)(Singleton<UserStatus>.GetInstance().playerState.tension % tensionUsed) * (1f / (float)tensionUsed);
				Singleton<DorviTra>.GetInstance().SpriteUVScaleNGUI(m_gageTp, new Vector2(120f, 12f), tensionRate);
			}
			else
			{
				Singleton<DorviTra>.GetInstance().SpriteUVScaleNGUI(m_gageTp, new Vector2(120f, 12f), 0f);
			}
			// The max label appears only when tension exactly equals tensionLimit.
			if (Singleton<UserStatus>.GetInstance().playerState.tension == Singleton<UserStatus>.GetInstance().playerState.tensionLimit)
			{
				m_tensionMax.gameObject.SetActive(true);
			}
			else
			{
				m_tensionMax.gameObject.SetActive(false);
			}
			SetPrivateTalkIcon();
			// AP is drawn once immediately, then kept current each frame by Update through
			// m_updateAp.
			SetAp();
			m_updateAp = true;
			m_strPresent.text = Singleton<UserStatus>.GetInstance().playerState.giftSendNum.ToString();
		}
		else
		{
			m_updateAp = false;
		}
	}

	/// <summary>
	/// Three asset names map to animated backgrounds. Any other name is loaded as a texture into
	/// m_bgTex, unless that texture already carries the same name.
	/// </summary>
	private void InitBg()
	{
		switch (m_bgAssetName)
		{
		case "cast_bg_common_yellow":
		case "cmn_bg_musical01":
			CreateBgAnim(BG_ANIM_TYPE.YELLOW);
			break;
		case "cast_bg_commn_blue":
			CreateBgAnim(BG_ANIM_TYPE.BLUE);
			break;
		default:
			if (m_bgTex != null)
			{
				// Skips a reload when the texture already shown has the requested name, so moving
				// between scenes with the same background does not fetch it again.
				if (m_bgTex.mainTexture != null && m_bgTex.mainTexture.name.CompareTo(m_bgAssetName) == 0)
				{
					break;
				}
				// The loader receives m_bgTex by reference together with OnFinishedLoadBgTex as
				// its completion callback. The texture component is enabled right away, before the
				// load finishes.
				new TextureAssetCallBack(ref m_bgTex, m_bgAssetName, OnFinishedLoadBgTex);
				m_bgTex.enabled = true;
			}
			break;
		}
	}

	/// <summary>
	/// Gives each loaded background texture the ChromaPack opaque shader.
	/// </summary>
	public void OnFinishedLoadBgTex(UITexture tex_)
	{
		tex_.shader = Shader.Find("Unlit/ChromaPack Opaque");
	}

	/// <summary>
	/// Hides the static texture and places an idle background prefab under the texture's parent at
	/// unit scale and zero position. Nothing happens when no background texture was found.
	/// </summary>
	private void CreateBgAnim(BG_ANIM_TYPE type_)
	{
		if (!(m_bgTex == null))
		{
			m_bgTex.transform.gameObject.SetActive(false);
			if (m_bgAnimObj != null)
			{
				// The prefab instance is named after the asset name, so asking for the same name
				// again keeps it. The two yellow names map to one prefab but differ as names, so
				// switching between them destroys and recreates the instance.
				if (m_bgAssetName == m_bgAnimObj.name)
				{
					return;
				}
				Object.Destroy(m_bgAnimObj.gameObject);
			}
			GameObject gameObject = null;
			switch (type_)
			{
			case BG_ANIM_TYPE.YELLOW:
				gameObject = (Object.Instantiate(Resources.Load("DORVELIO/Common/Bg/BgIdle1")) as GameObject);
				break;
			case BG_ANIM_TYPE.BLUE:
				gameObject = (Object.Instantiate(Resources.Load("DORVELIO/Common/Bg/BgIdle2")) as GameObject);
				break;
			}
			Transform parent = m_bgTex.transform.parent;
			gameObject.transform.parent = parent;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.name = m_bgAssetName;
			gameObject.SetActive(true);
			m_bgAnimObj = gameObject.transform;
		}
	}

	/// <summary>
	/// Works like Init for the title frame: it applies now, or waits for OnFinishedFadeIn when a
	/// delayed start is asked for and the fade-in has not ended.
	/// </summary>
	public void InitTitle(bool _enable, string _label = "", bool _fadedelay = true)
	{
		init_title_enable = _enable;
		init_title_label = _label;
		if (!_fadedelay || finished_fadein)
		{
			InitTitleUpdate();
			set_init_title_param = false;
		}
		else
		{
			set_init_title_param = true;
		}
	}

	/// <summary>
	/// Slides the title frame in or out. The label text and its tween are updated only when a
	/// non-empty text differs from the current one, so repeating the same title does not replay the
	/// animation.
	/// </summary>
	private void InitTitleUpdate()
	{
		bool showTitle = init_title_enable;
		string titleText = init_title_label;
		if (showTitle)
		{
			OpenTitleFrame();
			if (titleText != null && titleText != string.Empty)
			{
				GameObject titleLabelObj = m_TitleFrameBase.transform.FindChild("TitleFrame/TitleLabel").gameObject;
				UILabel titleLabel = titleLabelObj.GetSafeComponent<UILabel>();
				if (titleLabel.text != titleText)
				{
					titleLabel.text = titleText;
					UITweener titleTween = titleLabelObj.GetSafeComponent<UITweener>();
					titleTween.PlayForward();
					titleTween.ResetToBeginning();
					titleTween.PlayForward();
				}
			}
		}
		else
		{
			CloseTitleFrame();
		}
	}

	/// <summary>
	/// Refills the same header readouts as InitUpdate, then re-checks the footer badges. It runs
	/// immediately, whatever the fade or header visibility, and needs a loaded player state.
	/// </summary>
	public void InitPlayerStateDisp()
	{
		m_strLv.text = Singleton<UserStatus>.GetInstance().playerState.level.ToString();
		float expRate;
		if (Singleton<UserStatus>.GetInstance().playerState.expMax == 0)
		{
			expRate = 0f;
			m_expMax.gameObject.SetActive(true);
		}
		else
		{
			expRate = (float)Singleton<UserStatus>.GetInstance().playerState.exp / (float)Singleton<UserStatus>.GetInstance().playerState.expMax;
			m_expMax.gameObject.SetActive(false);
		}
		m_strStone.text = Singleton<UserStatus>.GetInstance().playerState.jewel.ToString();
		Singleton<DorviTra>.GetInstance().SpriteUVScaleNGUI(m_gageLp, new Vector2(120f, 12f), expRate);
		m_strName.text = "次のRankまで " + (Singleton<UserStatus>.GetInstance().playerState.expMax - Singleton<UserStatus>.GetInstance().playerState.exp);
		m_strEp.text = Mathf.Clamp(Singleton<UserStatus>.GetInstance().playerState.emotional, 0, 9999999).ToString();
		int tensionUsed = Singleton<UserStatus>.GetInstance().playerState.tensionUsed;
		if (tensionUsed != 0)
		{
			m_strTp.text = (Singleton<UserStatus>.GetInstance().playerState.tension / tensionUsed).ToString();
		}
		else
		{
			m_strTp.text = "0";
		}
		if (tensionUsed != 0)
		{
			float tensionRate = (float)(Singleton<UserStatus>.GetInstance().playerState.tension % tensionUsed) * (1f / (float)tensionUsed);
			Singleton<DorviTra>.GetInstance().SpriteUVScaleNGUI(m_gageTp, new Vector2(120f, 12f), tensionRate);
		}
		else
		{
			Singleton<DorviTra>.GetInstance().SpriteUVScaleNGUI(m_gageTp, new Vector2(120f, 12f), 0f);
		}
		if (Singleton<UserStatus>.GetInstance().playerState.tension == Singleton<UserStatus>.GetInstance().playerState.tensionLimit)
		{
			m_tensionMax.gameObject.SetActive(true);
		}
		else
		{
			m_tensionMax.gameObject.SetActive(false);
		}
		SetPrivateTalkIcon();
		SetAp();
		m_updateAp = true;
		m_strPresent.text = Singleton<UserStatus>.GetInstance().playerState.giftSendNum.ToString();
		FooterBadgeCheck();
	}

	public void RenewDispStoneNum()
	{
		if (m_strStone != null)
		{
			m_strStone.text = Singleton<UserStatus>.GetInstance().playerState.jewel.ToString();
		}
	}

	/// <summary>
	/// Shows the stored gift count minus dec_ without changing the stored value. For example, a
	/// count of 5 with dec_ 1 displays 4.
	/// </summary>
	public void RenewPresentNum(int dec_ = 0)
	{
		int num = Singleton<UserStatus>.GetInstance().playerState.giftSendNum;
		num -= dec_;
		m_strPresent.text = num.ToString();
	}

	/// <summary>
	/// Stores the EP visibility, and applies it now unless an Init call is still waiting for the
	/// fade-in.
	/// </summary>
	public void SetHeaderEpDisp(bool _flag)
	{
		init_epdisp_flag = _flag;
		if (!set_init_param)
		{
			SetHeaderEpDispUpdate();
		}
	}

	/// <summary>
	/// The show or hide tween only runs while the header is active, but the flag is remembered
	/// either way for the tension layout.
	/// </summary>
	public void SetHeaderEpDispUpdate()
	{
		bool flag = init_epdisp_flag;
		if (m_HeadObject.activeSelf)
		{
			if (flag)
			{
				m_dispEpBase.Show();
			}
			else
			{
				m_dispEpBase.Hide();
			}
		}
		m_bHeaderEpEnable = flag;
	}

	public void SetHeaderTpDisp(bool _flag)
	{
		init_tpdisp_flag = _flag;
		if (!set_init_param)
		{
			SetHeaderTpDispUpdate();
		}
	}

	/// <summary>
	/// Shows or hides the tension block. Before showing it, the slide position is set according to
	/// whether the EP block is visible.
	/// </summary>
	public void SetHeaderTpDispUpdate()
	{
		bool flag = init_tpdisp_flag;
		if (m_HeadObject.activeSelf)
		{
			if (flag)
			{
				// The tension block slides to x 275 when the EP block is visible and to x 480 when
				// it is not. Tweens in group 0 get it as their end point and the others as their
				// start point, so the block enters and leaves at the same spot.
				float num = 0f;
				if (m_bHeaderEpEnable)
				{
					num = 275f;
				}
				else
				{
					num = 480f;
				}
				TweenPosition[] components = m_TpObject.GetComponents<TweenPosition>();
				TweenPosition[] array = components;
				foreach (TweenPosition tweenPosition in array)
				{
					if (tweenPosition.tweenGroup == 0)
					{
						tweenPosition.to.x = num;
					}
					else
					{
						tweenPosition.from.x = num;
					}
				}
				m_dispTensionBase.Show();
			}
			else
			{
				m_dispTensionBase.Hide();
			}
		}
	}

	/// <summary>
	/// Shows the return button with the same restart-forward tween as InitUpdate. Does nothing when
	/// it is already enabled.
	/// </summary>
	public void OpenBtnReturn()
	{
		if (!m_bReturnEnable)
		{
			m_bReturnEnable = true;
			UITweener safeComponent = m_BtnReturnBase.GetSafeComponent<UITweener>();
			safeComponent.onFinished.Clear();
			safeComponent.PlayForward();
			safeComponent.ResetToBeginning();
			safeComponent.PlayForward();
			m_BtnReturnBase.SetActive(true);
		}
	}

	/// <summary>
	/// Hides the return button. The SetDisable callback is added as one-shot, so it runs only once,
	/// at the end of this hide tween.
	/// </summary>
	public void CloseBtnReturn()
	{
		if (m_bReturnEnable)
		{
			m_bReturnEnable = false;
			UITweener safeComponent = m_BtnReturnBase.GetSafeComponent<UITweener>();
			safeComponent.PlayReverse();
			safeComponent.ResetToBeginning();
			safeComponent.PlayReverse();
			EventDelegate item = new EventDelegate();
			item.Set(m_BtnReturnBase.GetSafeComponent<ActiveCtrl>(), "SetDisable");
			EventDelegate.Add(safeComponent.onFinished, item, oneShot: true);
		}
	}

	/// <summary>
	/// Slides the title frame from where it is now to x 0 when the return button is enabled, or to
	/// x -110 when it is not, keeping its y. It reads m_bReturnEnable, so the return button state
	/// has to be set first; OnFinishedFadeIn keeps that order by running InitUpdate before
	/// InitTitleUpdate.
	/// </summary>
	public void OpenTitleFrame()
	{
		m_TitleFrameBase.SetActive(true);
		TweenPosition safeComponent = m_TitleFrameBase.GetSafeComponent<TweenPosition>();
		safeComponent.onFinished.Clear();
		safeComponent.SetStartToCurrentValue();
		if (m_bReturnEnable)
		{
			safeComponent.to = new Vector3(0f, m_TitleFrameBase.transform.localPosition.y, 0f);
		}
		else
		{
			safeComponent.to = new Vector3(-110f, m_TitleFrameBase.transform.localPosition.y, 0f);
		}
		safeComponent.ResetToBeginning();
		safeComponent.PlayForward();
	}

	/// <summary>
	/// Slides an active title frame out to x -340 and deactivates it once, when the tween ends. An
	/// inactive frame is left as it is.
	/// </summary>
	public void CloseTitleFrame()
	{
		if (m_TitleFrameBase.activeSelf)
		{
			TweenPosition safeComponent = m_TitleFrameBase.GetSafeComponent<TweenPosition>();
			safeComponent.SetStartToCurrentValue();
			safeComponent.to = new Vector3(-340f, m_TitleFrameBase.transform.localPosition.y, 0f);
			safeComponent.ResetToBeginning();
			safeComponent.PlayForward();
			EventDelegate item = new EventDelegate();
			item.Set(m_TitleFrameBase.GetSafeComponent<ActiveCtrl>(), "SetDisable");
			EventDelegate.Add(safeComponent.onFinished, item, oneShot: true);
		}
	}

	/// <summary>
	/// True once the static background texture has a mainTexture; an animated background alone does
	/// not count.
	/// </summary>
	public bool GetIsReceivedAssets()
	{
		if (m_bgTex.mainTexture == null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Keeps the AP readout live and handles the Escape key.
	/// </summary>
	private void Update()
	{
		if (m_updateAp)
		{
			SetAp();
		}
		// Escape is ignored while there is no GUI camera, while a RequestManager request is in
		// flight, and while a system dialog is open.
		if (Input.GetKeyDown(KeyCode.Escape) && !(m_guiCamera == null) && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() && !SystemDialogController.GetInstance().IsActiveDialog())
		{
			if (m_BtnReturnObject != null && m_BtnReturnObject.activeInHierarchy && m_bReturnEnable)
			{
				Vector3 returnBtnScreenPos = m_guiCamera.WorldToScreenPoint(m_BtnReturnObject.transform.position);
				// The click is sent only when a UI raycast at the button's own screen position
				// hits that button's collider, so a button covered by another UI element is not
				// triggered.
				if (UICamera.Raycast(returnBtnScreenPos) && UICamera.lastHit.collider == m_BtnReturnObject.collider)
				{
					m_BtnReturnObject.SendMessage("OnClick");
				}
			}
			else if (m_BtnHomeObject != null && m_BtnHomeObject.activeInHierarchy)
			{
				Vector3 homeBtnScreenPos = m_guiCamera.WorldToScreenPoint(m_BtnHomeObject.transform.position);
				if (UICamera.Raycast(homeBtnScreenPos) && UICamera.lastHit.collider == m_BtnHomeObject.collider)
				{
					// On the home level, Escape opens a two-button confirmation whose OK button
					// quits the application. From any other level it navigates home through
					// SetChangeHome with its sound.
					if (m_nowLevel == LEVEL_ID.MENU)
					{
						SystemDialogController.GetInstance().Open("確認", "アプリケーションを終了します。");
						SystemDialogController.GetInstance().SetBtn("キャンセル", null, "OK", delegate
						{
							Application.Quit();
						});
					}
					else
					{
						SetChangeHome();
					}
				}
			}
		}
	}

	/// <summary>
	/// Adds the given MonoBehaviour method to the return button's click handlers, looking the
	/// button up if ObjectSetting has not cached it. When a press-down tween exists, OnPressReturn
	/// is added to the same click list as well.
	/// </summary>
	public void SetReturnDelegate(MonoBehaviour _target, string _func)
	{
		EventDelegate item = new EventDelegate();
		item.Set(_target, _func);
		if (m_BtnReturnObject == null)
		{
			m_BtnReturnObject = base.transform.FindChild("LeftAnchor/BtnReturnBase/ButtonReturn").gameObject;
		}
		EventDelegate.Add(m_BtnReturnObject.GetComponent<UIButtonCustom>().onClick, item);
		if (m_pressDownTp != null)
		{
			EventDelegate.Add(m_BtnReturnObject.GetComponent<UIButtonCustom>().onClick, OnPressReturn);
		}
	}

	public void OnPressReturn()
	{
		m_pressDownTp.ResetToBeginning();
		m_pressDownTp.PlayForward();
	}

	/// <summary>
	/// Changes the highlighted footer button without any scene change.
	/// </summary>
	public void SetActiveFuncButton(MenuFunctionBtnCtrl.SCENE_ID id_)
	{
		m_menuFuncBtnCtrl.Change(id_);
	}

	/// <summary>
	/// Registers a replacement handler for one destination level. The callback must be an instance
	/// method of a MonoBehaviour, because only its target and method name are kept. Hashtable.Add
	/// throws if the same level is registered twice.
	/// </summary>
	public void SetChangeWork(LEVEL_ID levelName_, EventDelegate.Callback cb_)
	{
		EventDelegate value = new EventDelegate();
		value.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
		if (m_changeWorkTable == null)
		{
			m_changeWorkTable = new Hashtable();
		}
		m_changeWorkTable.Add(levelName_, value);
	}

	public void OpenProfileOwn()
	{
		m_profileCtrl.Setting();
	}

	public void OpenProfileFriend(PlayerData.Friend fdata_)
	{
		m_profileCtrl.Setting(fdata_);
	}

	/// <summary>
	/// Same dispatch as the other navigation methods, but without a sound effect.
	/// </summary>
	public void SetChangeBingo()
	{
		if (m_isFuncBtnActive)
		{
			if (!m_changeWorkTable.ContainsKey(LEVEL_ID.BINGO_CARD_MAIN))
			{
				ExecFadeOut(LEVEL_ID.BINGO_CARD_MAIN);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.BINGO_CARD_MAIN];
				eventDelegate.Execute();
			}
		}
	}

	/// <summary>
	/// Same as SetChangeGacha with the sound always played.
	/// </summary>
	public void OnClickGacha()
	{
		if (m_isFuncBtnActive)
		{
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			if (!m_changeWorkTable.ContainsKey(LEVEL_ID.GACHA))
			{
				ExecFadeOut(LEVEL_ID.GACHA);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.GACHA];
				eventDelegate.Execute();
			}
		}
	}

	public void SetChangeGacha(bool isMuteSE = false)
	{
		if (m_isFuncBtnActive)
		{
			if (!isMuteSE)
			{
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			}
			if (!m_changeWorkTable.ContainsKey(LEVEL_ID.GACHA))
			{
				ExecFadeOut(LEVEL_ID.GACHA);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.GACHA];
				eventDelegate.Execute();
			}
		}
	}

	/// <summary>
	/// Loads the scene directly. The ChangeLevel* methods are normally reached through
	/// OnFinishedFadeOut, after the level records and badges have been updated.
	/// </summary>
	public void ChangeLevelGacha()
	{
		Application.LoadLevel("GachaMain");
	}

	public void ChangeLevelSample()
	{
		Application.LoadLevel("Sample");
	}

	public void OnClickMusicSel()
	{
		if (m_isFuncBtnActive)
		{
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			if (!m_changeWorkTable.ContainsKey(LEVEL_ID.SELRHTHM))
			{
				ExecFadeOut(LEVEL_ID.SELRHTHM);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.SELRHTHM];
				eventDelegate.Execute();
			}
		}
	}

	public void SetChangeMusicSel(bool isMuteSE = false)
	{
		if (m_isFuncBtnActive)
		{
			if (!isMuteSE)
			{
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			}
			if (!m_changeWorkTable.ContainsKey(LEVEL_ID.SELRHTHM))
			{
				ExecFadeOut(LEVEL_ID.SELRHTHM);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.SELRHTHM];
				eventDelegate.Execute();
			}
		}
	}

	/// <summary>
	/// Holding the 2 or 3 key at load time sets tutorialType to 2 or 3 before the rhythm select
	/// scene loads; 3 wins if both are held.
	/// </summary>
	public void ChangeLevelMusicSel()
	{
		if (Input.GetKey(KeyCode.Alpha2))
		{
			Singleton<Rhythm.RhythmRamData>.GetInstance().tutorialType = 2;
		}
		if (Input.GetKey(KeyCode.Alpha3))
		{
			Singleton<Rhythm.RhythmRamData>.GetInstance().tutorialType = 3;
		}
		Application.LoadLevel("SelRhythm");
	}

	/// <summary>
	/// Loads the tap game immediately. It bypasses the handler table, the fade and the level
	/// records.
	/// </summary>
	public void PlayTapGame(bool isMuteSE = false)
	{
		if (m_isFuncBtnActive)
		{
			if (!isMuteSE)
			{
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			}
			Application.LoadLevel("TapGame");
		}
	}

	public void SetChangeMusicPlay(bool isMuteSE = false)
	{
		if (m_isFuncBtnActive)
		{
			if (!isMuteSE)
			{
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			}
			if (!m_changeWorkTable.ContainsKey(LEVEL_ID.RHTHM))
			{
				ExecFadeOut(LEVEL_ID.RHTHM);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.RHTHM];
				eventDelegate.Execute();
			}
		}
	}

	/// <summary>
	/// The RHTHM level loads TapGame instead of Rhythm when the static isTapGame flag is set.
	/// </summary>
	public void ChangeLevelMusicPlay()
	{
		if (Rhythm.SelRhythmMusicalController.isTapGame)
		{
			Application.LoadLevel("TapGame");
		}
		else
		{
			Application.LoadLevel("Rhythm");
		}
	}

	public void OnClickStorySel()
	{
		if (m_isFuncBtnActive)
		{
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			if (!m_changeWorkTable.ContainsKey(LEVEL_ID.STORY_MAIN))
			{
				ExecFadeOut(LEVEL_ID.STORY_MAIN);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.STORY_MAIN];
				eventDelegate.Execute();
			}
		}
	}

	public void SetChangeStorySel(bool isMuteSE = false)
	{
		if (m_isFuncBtnActive)
		{
			if (!isMuteSE)
			{
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			}
			if (!m_changeWorkTable.ContainsKey(LEVEL_ID.STORY_MAIN))
			{
				ExecFadeOut(LEVEL_ID.STORY_MAIN);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.STORY_MAIN];
				eventDelegate.Execute();
			}
		}
	}

	public void ChangeLevelStoryMain()
	{
		Application.LoadLevel("StoryMain");
	}

	public void OnClickDeckMenu()
	{
		if (m_isFuncBtnActive)
		{
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			if (!m_changeWorkTable.ContainsKey(LEVEL_ID.DECK_MENU))
			{
				ExecFadeOut(LEVEL_ID.DECK_MENU);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.DECK_MENU];
				eventDelegate.Execute();
			}
		}
	}

	public void SetChangeDeckMenu(bool isMuteSE = false)
	{
		if (m_isFuncBtnActive)
		{
			if (!isMuteSE)
			{
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			}
			if (!m_changeWorkTable.ContainsKey(LEVEL_ID.DECK_MENU))
			{
				ExecFadeOut(LEVEL_ID.DECK_MENU);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.DECK_MENU];
				eventDelegate.Execute();
			}
		}
	}

	/// <summary>
	/// The deck level loads the CardMain scene.
	/// </summary>
	public void ChangeLevelDeckMenu()
	{
		Application.LoadLevel("CardMain");
	}

	public void SetChangeFriend(bool isMuteSE = false)
	{
		if (m_isFuncBtnActive)
		{
			if (!isMuteSE)
			{
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			}
			if (!m_changeWorkTable.ContainsKey(LEVEL_ID.FRIEND))
			{
				ExecFadeOut(LEVEL_ID.FRIEND);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.FRIEND];
				eventDelegate.Execute();
			}
		}
	}

	/// <summary>
	/// FRIEND and OPTION_MENU both load the EtcMenu scene.
	/// </summary>
	public void ChangeLevelFriend()
	{
		Application.LoadLevel("EtcMenu");
	}

	public void SetChangeOptionMenu(bool isMuteSE = false)
	{
		if (m_isFuncBtnActive)
		{
			if (!isMuteSE)
			{
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			}
			if (!m_changeWorkTable.ContainsKey(LEVEL_ID.OPTION_MENU))
			{
				ExecFadeOut(LEVEL_ID.OPTION_MENU);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.OPTION_MENU];
				eventDelegate.Execute();
			}
		}
	}

	public void ChangeLevelOptionMenu()
	{
		Application.LoadLevel("EtcMenu");
	}

	public void SetChangeEventReward(bool isMuteSE = false)
	{
		if (m_isFuncBtnActive)
		{
			if (!isMuteSE)
			{
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			}
			if (!m_changeWorkTable.ContainsKey(LEVEL_ID.EVENT_REWARD))
			{
				ExecFadeOut(LEVEL_ID.EVENT_REWARD);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.EVENT_REWARD];
				eventDelegate.Execute();
			}
		}
	}

	public void ChangeLevelEventReward()
	{
		Application.LoadLevel("EventReward");
	}

	public void ChangeLevelEventStoryView()
	{
		Application.LoadLevel("EventStoryView");
	}

	public void OnClickHome()
	{
		if (m_isFuncBtnActive)
		{
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			if (!m_changeWorkTable.ContainsKey(LEVEL_ID.MENU))
			{
				ExecFadeOut(LEVEL_ID.MENU);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.MENU];
				eventDelegate.Execute();
			}
		}
	}

	/// <summary>
	/// Also used by Update when Escape reaches the footer home button away from the home level.
	/// </summary>
	public void SetChangeHome(bool isMuteSE = false)
	{
		if (m_isFuncBtnActive)
		{
			if (!isMuteSE)
			{
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			}
			if (!m_changeWorkTable.ContainsKey(LEVEL_ID.MENU))
			{
				ExecFadeOut(LEVEL_ID.MENU);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.MENU];
				eventDelegate.Execute();
			}
		}
	}

	public void ChangeLevelHome()
	{
		Application.LoadLevel("Home");
	}

	public void OnClickTheatre()
	{
		if (m_isFuncBtnActive)
		{
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			if (!m_changeWorkTable.ContainsKey(LEVEL_ID.THEATRE))
			{
				ExecFadeOut(LEVEL_ID.THEATRE);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.THEATRE];
				eventDelegate.Execute();
			}
		}
	}

	public void SetChangeTheatre(bool isMuteSE = false)
	{
		if (m_isFuncBtnActive)
		{
			if (!isMuteSE)
			{
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			}
			if (!m_changeWorkTable.ContainsKey(LEVEL_ID.THEATRE))
			{
				ExecFadeOut(LEVEL_ID.THEATRE);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.THEATRE];
				eventDelegate.Execute();
			}
		}
	}

	/// <summary>
	/// Loads the theatre tutorial scene instead of the theatre while MiniTutorialCtrl says that
	/// tutorial should be shown.
	/// </summary>
	public void ChangeLevelTheatre()
	{
		if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.THEATRE))
		{
			Application.LoadLevel("TutorialTheatre");
		}
		else
		{
			Application.LoadLevel("Theatre");
		}
	}

	public void SetChangePrivateTop(bool isMuteSE = false)
	{
		if (m_isFuncBtnActive)
		{
			if (!isMuteSE)
			{
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			}
			if (!m_changeWorkTable.ContainsKey(LEVEL_ID.PRIVATE_TOP))
			{
				ExecFadeOut(LEVEL_ID.PRIVATE_TOP);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.PRIVATE_TOP];
				eventDelegate.Execute();
			}
		}
	}

	public void ChangeLevelPrivateTop()
	{
		Application.LoadLevel("PrivateTop");
	}

	/// <summary>
	/// Plays its own click sound unless the call comes from elsewhere, then navigates silently. It
	/// goes to THEATALK_MAIN when a new chat is flagged and to PRIVATE_TOP otherwise.
	/// </summary>
	public void OnClickPrivateTop(bool isFromOther = false)
	{
		if (!isFromOther && m_isFuncBtnActive)
		{
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01");
		}
		if (Singleton<UserStatus>.GetInstance().playerState != null && Singleton<UserStatus>.GetInstance().playerState.chatNewFlg)
		{
			SetChangePage(LEVEL_ID.THEATALK_MAIN, true);
		}
		else
		{
			SetChangePage(LEVEL_ID.PRIVATE_TOP, true);
		}
	}

	/// <summary>
	/// Generic form of the SetChange* methods. When the navigation gate is open it plays the sound
	/// unless muted, then runs the handler registered for levelId, or fades out to that level when
	/// none is registered.
	/// </summary>
	public void SetChangePage(LEVEL_ID levelId, bool isMuteSE = false)
	{
		if (m_isFuncBtnActive)
		{
			if (!isMuteSE)
			{
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			}
			if (!m_changeWorkTable.ContainsKey(levelId))
			{
				ExecFadeOut(levelId);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[levelId];
				eventDelegate.Execute();
			}
		}
	}

	public void SetChangeCastShotMenu(bool isMuteSE = false)
	{
		if (m_isFuncBtnActive)
		{
			if (!isMuteSE)
			{
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			}
			if (!m_changeWorkTable.ContainsKey(LEVEL_ID.CAST_SHOT_MENU))
			{
				ExecFadeOut(LEVEL_ID.CAST_SHOT_MENU);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.CAST_SHOT_MENU];
				eventDelegate.Execute();
			}
		}
	}

	public void ChangeLevelCastShotMenu()
	{
		Application.LoadLevel("CastShotMenu");
	}

	public void ChangeLevelMissionQuest()
	{
		Application.LoadLevel("MissionQuest");
	}

	public void SetChangeTheatalkMain(bool isMuteSE = false)
	{
		if (m_isFuncBtnActive)
		{
			if (!isMuteSE)
			{
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			}
			if (!m_changeWorkTable.ContainsKey(LEVEL_ID.THEATALK_MAIN))
			{
				ExecFadeOut(LEVEL_ID.THEATALK_MAIN);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.THEATALK_MAIN];
				eventDelegate.Execute();
			}
		}
	}

	public void ChangeLevelTheatalkMain()
	{
		Application.LoadLevel("TheaTalkMain");
	}

	public void SetChangeHomeFriend(bool isMuteSE = false)
	{
		if (m_isFuncBtnActive)
		{
			if (!isMuteSE)
			{
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			}
			if (!m_changeWorkTable.ContainsKey(LEVEL_ID.MENU_FRIEND))
			{
				ExecFadeOut(LEVEL_ID.MENU_FRIEND);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.MENU_FRIEND];
				eventDelegate.Execute();
			}
		}
	}

	public void ChangeLevelHomeFriend()
	{
		Application.LoadLevel("FriendTheatre");
	}

	public void SetChangeBackstage(bool isMuteSE = false)
	{
		if (m_isFuncBtnActive)
		{
			if (!isMuteSE)
			{
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			}
			if (!m_changeWorkTable.ContainsKey(LEVEL_ID.BACKSTAGE))
			{
				ExecFadeOut(LEVEL_ID.BACKSTAGE);
			}
			else
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.BACKSTAGE];
				eventDelegate.Execute();
			}
		}
	}

	public void ChangeLevelBackstage()
	{
		Application.LoadLevel("Backstage");
	}

	/// <summary>
	/// Opens the menu dialog and highlights the MENU footer button instead of leaving the scene. An
	/// ETC_MENU handler, if registered, runs as an extra notification.
	/// </summary>
	public void OnClickEtcMenu()
	{
		if (m_isFuncBtnActive)
		{
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			m_menuDialog.gameObject.SetActive(true);
			m_menuFuncBtnCtrl.Change(MenuFunctionBtnCtrl.SCENE_ID.MENU);
			if (m_changeWorkTable.ContainsKey(LEVEL_ID.ETC_MENU))
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.ETC_MENU];
				eventDelegate.Execute();
			}
		}
	}

	public void SetChangeEtcMenu(bool isMuteSE = false)
	{
		if (m_isFuncBtnActive)
		{
			if (!isMuteSE)
			{
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			}
			m_menuDialog.gameObject.SetActive(true);
			m_menuFuncBtnCtrl.Change(MenuFunctionBtnCtrl.SCENE_ID.MENU);
			if (m_changeWorkTable.ContainsKey(LEVEL_ID.ETC_MENU))
			{
				EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.ETC_MENU];
				eventDelegate.Execute();
			}
		}
	}

	public void ChangeLevelEtcMenu()
	{
		Application.LoadLevel("EtcMenu");
	}

	/// <summary>
	/// Called when the menu dialog closes: the footer goes back through PreviewSet, and the
	/// ETC_MENU handler, if any, is notified again.
	/// </summary>
	public void OnFinishedMenu()
	{
		m_menuFuncBtnCtrl.PreviewSet();
		if (m_changeWorkTable.ContainsKey(LEVEL_ID.ETC_MENU))
		{
			EventDelegate eventDelegate = (EventDelegate)m_changeWorkTable[LEVEL_ID.ETC_MENU];
			eventDelegate.Execute();
		}
	}

	public void ChangeLevelAlbum()
	{
		Application.LoadLevel("CastAlbum");
	}

	public void ChangeLevelTrophy()
	{
		Application.LoadLevel("Trophy");
	}

	public void ChangeLevelGoodsShop()
	{
		Application.LoadLevel("GoodsShop");
	}

	public void ChangeLevelCharaProfile()
	{
		Application.LoadLevel("CharaProfile");
	}

	public void ChangeLevelItemSelect()
	{
		Application.LoadLevel("ItemSelect");
	}

	/// <summary>
	/// The event top levels share one scene; the static topMode chosen before loading tells it
	/// which variant to show.
	/// </summary>
	public void ChangeLevelEventTopScore()
	{
		EventAllTopController.topMode = EventAllTopController.EVENT_TOP_MODE.SCORE;
		Application.LoadLevel("EventAllTop");
	}

	public void ChangeLevelEventTopDrama()
	{
		EventAllTopController.topMode = EventAllTopController.EVENT_TOP_MODE.DRAMA;
		Application.LoadLevel("EventAllTop");
	}

	public void ChangeLevelEventTopSns()
	{
		EventAllTopController.topMode = EventAllTopController.EVENT_TOP_MODE.SNS;
		Application.LoadLevel("EventAllTop");
	}

	public void ChangeLevelEventTopPoint()
	{
		EventAllTopController.topMode = EventAllTopController.EVENT_TOP_MODE.POINT;
		Application.LoadLevel("EventAllTop");
	}

	public void ChangeLevelEventTopCoop()
	{
		EventAllTopController.topMode = EventAllTopController.EVENT_TOP_MODE.COOP;
		Application.LoadLevel("EventAllTop");
	}

	public void ChangeLevelPresentBox()
	{
		Application.LoadLevel("PresentBox");
	}

	/// <summary>
	/// The ranking levels share one scene, with the mode passed through SetRankMode before loading.
	/// </summary>
	public void ChangeLevelEventRankScore()
	{
		EventAllRankingController.SetRankMode(EventAllRankingController.RANK_MODE.SCORE_PT);
		Application.LoadLevel("EventAllRanking");
	}

	public void ChangeLevelEventRankScoreFavorite()
	{
		EventAllRankingController.SetRankMode(EventAllRankingController.RANK_MODE.FAVORITE_PT);
		Application.LoadLevel("EventAllRanking");
	}

	public void ChangeLevelEventRankScoreVote()
	{
		EventAllRankingController.SetRankMode(EventAllRankingController.RANK_MODE.VOTE_PT);
		Application.LoadLevel("EventAllRanking");
	}

	public void ChangeLevelEventRankDrama()
	{
		EventAllRankingController.SetRankMode(EventAllRankingController.RANK_MODE.DRAMA_PT);
		Application.LoadLevel("EventAllRanking");
	}

	public void ChangeLevelEventRankPoint()
	{
		EventAllRankingController.SetRankMode(EventAllRankingController.RANK_MODE.DRAMA_PT);
		Application.LoadLevel("EventAllRanking");
	}

	public void ChangeLevelEventRankSns()
	{
		Application.LoadLevel("EventAllTop");
	}

	public void ChangeLevelBingoCardMain()
	{
		Application.LoadLevel("BingoCardMain");
	}

	public void ChangeLevelCastTree()
	{
		Application.LoadLevel("CastTree");
	}

	public void ChangeLevelShopAllTop()
	{
		Application.LoadLevel("ShopAllTop");
	}

	/// <summary>
	/// Item and badge shops share one scene, told apart by the static LaunchShopType.
	/// </summary>
	public void ChangeLevelItemShop()
	{
		ItemShopController.LaunchShopType = ItemShopData.ShopType.NORMAL;
		Application.LoadLevel("ItemShop");
	}

	/// <summary>
	/// Private, so it is reached only through OnFinishedFadeOut for BADGE_SHOP.
	/// </summary>
	private void ChangeLevelBadgeShop()
	{
		ItemShopController.LaunchShopType = ItemShopData.ShopType.BADGE;
		Application.LoadLevel("ItemShop");
	}

	public void ChangeLevelAlbumTop()
	{
		Application.LoadLevel("AlbumTop");
	}

	public void ChangeLevelCastTreeMenu()
	{
		Application.LoadLevel("CastTreeMenu");
	}

	public void ChangeLevelCastTreeReward()
	{
		Application.LoadLevel("CastTreeReward");
	}

	/// <summary>
	/// Asks the title controller to skip its main title before loading the Title scene.
	/// </summary>
	public void ChangeLevelTitleLoad()
	{
		TitleController.SetSkipTitleMain();
		Application.LoadLevel("Title");
	}

	/// <summary>
	/// Fade-in callback registered in ObjectSetting. It applies pending Init settings first, so the
	/// header is active when EP and then tension visibility are applied; tension must follow EP
	/// because its position depends on m_bHeaderEpEnable. Pending title settings follow, and all
	/// pending flags are cleared.
	/// </summary>
	public void OnFinishedFadeIn()
	{
		if (set_init_param)
		{
			InitUpdate();
			SetHeaderEpDispUpdate();
			SetHeaderTpDispUpdate();
		}
		if (set_init_title_param)
		{
			InitTitleUpdate();
		}
		finished_fadein = true;
		set_init_param = false;
		set_init_title_param = false;
	}

	public void SetFuncBtnActive(bool flag_)
	{
		m_isFuncBtnActive = flag_;
	}

	/// <summary>
	/// Records the destination and starts the switch. Without a FadeFilter the scene changes
	/// immediately. Otherwise the footer highlight moves to the destination first, and
	/// OnFinishedFadeOut is passed to the filter's Begin call as the completion callback.
	/// </summary>
	private void ExecFadeOut(LEVEL_ID next_)
	{
		if (m_isFuncBtnActive)
		{
			m_nextLevel = next_;
			if (m_fadeFilter == null)
			{
				OnFinishedFadeOut();
			}
			else
			{
				NextSceneFooterActive();
				m_fadeFilter.Begin(0f, 1f, 0.2f, OnFinishedFadeOut);
			}
		}
	}

	/// <summary>
	/// Highlights the footer button that matches the destination while the fade runs. Destinations
	/// without a footer button leave the highlight unchanged.
	/// </summary>
	private void NextSceneFooterActive()
	{
		if (!(m_menuFuncBtnCtrl == null))
		{
			switch (m_nextLevel)
			{
			case LEVEL_ID.MENU:
				m_menuFuncBtnCtrl.Change(MenuFunctionBtnCtrl.SCENE_ID.HOME);
				break;
			case LEVEL_ID.SELRHTHM:
				m_menuFuncBtnCtrl.Change(MenuFunctionBtnCtrl.SCENE_ID.MUSICAL);
				break;
			case LEVEL_ID.STORY_MAIN:
				m_menuFuncBtnCtrl.Change(MenuFunctionBtnCtrl.SCENE_ID.DRAMA);
				break;
			case LEVEL_ID.DECK_MENU:
				m_menuFuncBtnCtrl.Change(MenuFunctionBtnCtrl.SCENE_ID.CAST);
				break;
			case LEVEL_ID.GACHA:
				m_menuFuncBtnCtrl.Change(MenuFunctionBtnCtrl.SCENE_ID.GACHA);
				break;
			case LEVEL_ID.THEATRE:
				m_menuFuncBtnCtrl.Change(MenuFunctionBtnCtrl.SCENE_ID.THEATRE);
				break;
			}
		}
	}

	/// <summary>
	/// Fades out to the level directly, skipping the handler table and the sound; it still respects
	/// m_isFuncBtnActive.
	/// </summary>
	public void FadeToLoadLevel(LEVEL_ID id_)
	{
		ExecFadeOut(id_);
	}

	/// <summary>
	/// Chooses the level to go back to. From SHOP_ALL_TOP it always goes home. A previous level
	/// equal to the current one becomes MENU. A previous event top page is kept only while the
	/// event is enabled or isFollowTime is set; otherwise the previous level becomes MENU.
	/// </summary>
	public void FadeToLoadPrevLevel()
	{
		if (m_nowLevel == LEVEL_ID.SHOP_ALL_TOP)
		{
			ExecFadeOut(LEVEL_ID.MENU);
			return;
		}
		if (m_prevLevel == m_nowLevel)
		{
			m_prevLevel = LEVEL_ID.MENU;
		}
		if (m_prevLevel == LEVEL_ID.EVENT_TOP_DRAMA || m_prevLevel == LEVEL_ID.EVENT_TOP_SCORE || m_prevLevel == LEVEL_ID.EVENT_TOP_SNS || m_prevLevel == LEVEL_ID.EVENT_TOP_POINT)
		{
			if (EventDataAccessor.Common.isEventEnable || (!EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.isFollowTime))
			{
				ExecFadeOut(m_prevLevel);
				return;
			}
			m_prevLevel = LEVEL_ID.MENU;
			ExecFadeOut(m_prevLevel);
		}
		else
		{
			ExecFadeOut(m_prevLevel);
		}
	}

	/// <summary>
	/// Clears the saved badge flag that belongs to the destination as it is entered; CAST_TREE_MENU
	/// clears its collection badge through CastTreeMenuBaseMain instead. Other levels leave badges
	/// unchanged.
	/// </summary>
	private void BadgeOff(LEVEL_ID id_)
	{
		switch (id_)
		{
		case LEVEL_ID.SELRHTHM:
			Singleton<UserStatus>.GetInstance().badgeInfo.saveSet(PlayerData.BadgeInfo.ID.MUSICAL, false);
			break;
		case LEVEL_ID.STORY_MAIN:
			Singleton<UserStatus>.GetInstance().badgeInfo.saveSet(PlayerData.BadgeInfo.ID.STORY, false);
			break;
		case LEVEL_ID.FRIEND:
			Singleton<UserStatus>.GetInstance().badgeInfo.saveSet(PlayerData.BadgeInfo.ID.FRIEND, false);
			break;
		case LEVEL_ID.BACKSTAGE:
			Singleton<UserStatus>.GetInstance().badgeInfo.saveSet(PlayerData.BadgeInfo.ID.BACKSTAGE, false);
			break;
		case LEVEL_ID.CAST_TREE:
			Singleton<UserStatus>.GetInstance().badgeInfo.saveSet(PlayerData.BadgeInfo.ID.COLLECTION_TREE, false);
			break;
		case LEVEL_ID.DECK_MENU:
			Singleton<UserStatus>.GetInstance().badgeInfo.saveSet(PlayerData.BadgeInfo.ID.AWAKE, false);
			break;
		case LEVEL_ID.MISSION_QUEST:
			Singleton<UserStatus>.GetInstance().badgeInfo.saveSet(PlayerData.BadgeInfo.ID.MISSION_QUEST_NEW, false);
			break;
		case LEVEL_ID.CAST_TREE_MENU:
			CastTreeMenuBaseMain.BadgeOffDCTCollection();
			break;
		}
	}

	/// <summary>
	/// Fade-out callback that commits the pending transition and loads the next scene.
	/// </summary>
	public void OnFinishedFadeOut()
	{
		// Leaving one of these levels does not record it as previous, so back navigation skips it.
		// For example, MENU to SHOP_ALL_TOP to ITEM_SHOP keeps m_prevLevel at MENU, and going back
		// from the item shop returns home.
		switch (m_nowLevel)
		{
		case LEVEL_ID.CAST_TREE:
		case LEVEL_ID.SHOP_ALL_TOP:
		case LEVEL_ID.ITEM_SHOP:
		case LEVEL_ID.CAST_TREE_MENU:
		case LEVEL_ID.RHTHM:
		case LEVEL_ID.GOODS_SHOP:
			break;
		default:
			m_prevLevel = m_nowLevel;
			break;
		}
		m_nowLevel = m_nextLevel;
		// Badges are cleared before the load call, so the next scene reads the cleared flags.
		BadgeOff(m_nextLevel);
		switch (m_nextLevel)
		{
		case LEVEL_ID.SAMPLE:
			ChangeLevelSample();
			break;
		case LEVEL_ID.SELRHTHM:
			ChangeLevelMusicSel();
			break;
		case LEVEL_ID.RHTHM:
			ChangeLevelMusicPlay();
			break;
		case LEVEL_ID.STORY_MAIN:
			ChangeLevelStoryMain();
			break;
		case LEVEL_ID.DECK_MENU:
			ChangeLevelDeckMenu();
			break;
		case LEVEL_ID.FRIEND:
			ChangeLevelFriend();
			break;
		case LEVEL_ID.MENU:
			ChangeLevelHome();
			break;
		case LEVEL_ID.ETC_MENU:
			ChangeLevelEtcMenu();
			break;
		case LEVEL_ID.ALBUM:
			ChangeLevelAlbum();
			break;
		case LEVEL_ID.TROPHY:
			ChangeLevelTrophy();
			break;
		case LEVEL_ID.GACHA:
			ChangeLevelGacha();
			break;
		case LEVEL_ID.GOODS_SHOP:
			ChangeLevelGoodsShop();
			break;
		case LEVEL_ID.CHARA_PROFILE:
			ChangeLevelCharaProfile();
			break;
		case LEVEL_ID.BACKSTAGE:
			ChangeLevelBackstage();
			break;
		case LEVEL_ID.ITEM_SELECT:
			ChangeLevelItemSelect();
			break;
		case LEVEL_ID.OPTION_MENU:
			ChangeLevelOptionMenu();
			break;
		case LEVEL_ID.EVENT_TOP_SCORE:
			ChangeLevelEventTopScore();
			break;
		case LEVEL_ID.EVENT_TOP_DRAMA:
			ChangeLevelEventTopDrama();
			break;
		case LEVEL_ID.EVENT_TOP_SNS:
			ChangeLevelEventTopSns();
			break;
		case LEVEL_ID.PRESENT_BOX:
			ChangeLevelPresentBox();
			break;
		case LEVEL_ID.EVENT_RANK_SCORE:
			ChangeLevelEventRankScore();
			break;
		case LEVEL_ID.EVENT_RANK_SCORE_FAVORITE:
			ChangeLevelEventRankScoreFavorite();
			break;
		case LEVEL_ID.EVENT_RANK_DRAMA:
			ChangeLevelEventRankDrama();
			break;
		case LEVEL_ID.EVENT_RANK_SNS:
			ChangeLevelEventRankSns();
			break;
		case LEVEL_ID.EVENT_REWARD:
			ChangeLevelEventReward();
			break;
		case LEVEL_ID.EVENT_STORY_VIEW:
			ChangeLevelEventStoryView();
			break;
		case LEVEL_ID.MENU_FRIEND:
			ChangeLevelHomeFriend();
			break;
		case LEVEL_ID.BINGO_CARD_MAIN:
			ChangeLevelBingoCardMain();
			break;
		case LEVEL_ID.CAST_TREE:
			ChangeLevelCastTree();
			break;
		case LEVEL_ID.EVENT_RANK_SCORE_VOTE:
			ChangeLevelEventRankScoreVote();
			break;
		case LEVEL_ID.TITLE_LOAD:
			ChangeLevelTitleLoad();
			break;
		case LEVEL_ID.SHOP_ALL_TOP:
			ChangeLevelShopAllTop();
			break;
		case LEVEL_ID.ITEM_SHOP:
			ChangeLevelItemShop();
			break;
		case LEVEL_ID.BADGE_SHOP:
			ChangeLevelBadgeShop();
			break;
		case LEVEL_ID.ALBUM_TOP:
			ChangeLevelAlbumTop();
			break;
		case LEVEL_ID.CAST_TREE_MENU:
			ChangeLevelCastTreeMenu();
			break;
		case LEVEL_ID.CAST_TREE_REWARD:
			ChangeLevelCastTreeReward();
			break;
		case LEVEL_ID.THEATRE:
			ChangeLevelTheatre();
			break;
		case LEVEL_ID.PRIVATE_TOP:
			ChangeLevelPrivateTop();
			break;
		case LEVEL_ID.EVENT_TOP_POINT:
			ChangeLevelEventTopPoint();
			break;
		case LEVEL_ID.THEATALK_MAIN:
			ChangeLevelTheatalkMain();
			break;
		case LEVEL_ID.EVENT_RANK_POINT:
			ChangeLevelEventRankPoint();
			break;
		case LEVEL_ID.CAST_SHOT_MENU:
			ChangeLevelCastShotMenu();
			break;
		case LEVEL_ID.MISSION_QUEST:
			ChangeLevelMissionQuest();
			break;
		case LEVEL_ID.EVENT_TOP_COOP:
			ChangeLevelEventTopCoop();
			break;
		}
	}

	/// <summary>
	/// Replaces any earlier help callback, so the button runs only the latest one, and shows the
	/// help button in the slide case.
	/// </summary>
	public void SetHelpBtnActive(EventDelegate.Callback _callback)
	{
		m_helpBtn.onClick.Clear();
		EventDelegate.Add(m_helpBtn.onClick, _callback);
		m_slideCaseCtrl.Setting(m_helpBtn.gameObject);
	}

	/// <summary>
	/// Passing null to the slide case removes the button it was showing.
	/// </summary>
	public void SetHelpBtnDeactive()
	{
		m_slideCaseCtrl.Setting(null);
	}

	/// <summary>
	/// The slide case and bingo button are looked up again if they are still null, so this works
	/// even before ObjectSetting has cached them.
	/// </summary>
	public void SetBingoCheckBtnActive()
	{
		if (m_slideCaseCtrl == null)
		{
			m_slideCaseCtrl = base.transform.SafeFind("LeftAnchor/TitleFrameBase/SlideCase").GetSafeComponent<MenuSlideCaseCtrl>();
		}
		if (m_bingoCheckBtn == null)
		{
			m_bingoCheckBtn = base.transform.SafeFind("LeftAnchor/TitleFrameBase/SlideCase/BingoCheckOpenBtn").GetComponent<UIButtonCustom>();
		}
		m_slideCaseCtrl.Setting(m_bingoCheckBtn.gameObject);
	}

	public void SetBingoCheckBtnDeactive()
	{
		if (m_slideCaseCtrl == null)
		{
			m_slideCaseCtrl = base.transform.SafeFind("LeftAnchor/TitleFrameBase/SlideCase").GetSafeComponent<MenuSlideCaseCtrl>();
		}
		m_slideCaseCtrl.Setting(null);
	}

	/// <summary>
	/// Shows the bingo button in the slide case but enables the slide case collider only when
	/// isActive_ is true, so by default it is visible but cannot be tapped.
	/// </summary>
	public void SetBingoCheckBtnInvalid(bool isActive_ = false)
	{
		if (m_slideCaseCtrl == null)
		{
			m_slideCaseCtrl = base.transform.SafeFind("LeftAnchor/TitleFrameBase/SlideCase").GetSafeComponent<MenuSlideCaseCtrl>();
		}
		if (m_bingoCheckBtn == null)
		{
			m_bingoCheckBtn = base.transform.SafeFind("LeftAnchor/TitleFrameBase/SlideCase/BingoCheckOpenBtn").GetComponent<UIButtonCustom>();
		}
		m_slideCaseCtrl.Setting(m_bingoCheckBtn.gameObject);
		m_slideCaseCtrl.transform.GetComponent<BoxCollider>().enabled = isActive_;
	}

	/// <summary>
	/// Enables or disables the colliders of the revol, shop and stone header elements and of the
	/// title slide case together.
	/// </summary>
	public void HeaderButtonAllActive(bool isActive_)
	{
		base.transform.SafeFind("Header/RevolBase").GetComponent<BoxCollider>().enabled = isActive_;
		base.transform.SafeFind("Header/ShopBtnBase").GetComponent<BoxCollider>().enabled = isActive_;
		base.transform.SafeFind("Header/StoneBase").GetComponent<BoxCollider>().enabled = isActive_;
		base.transform.SafeFind("LeftAnchor/TitleFrameBase/SlideCase").GetComponent<BoxCollider>().enabled = isActive_;
	}
}
