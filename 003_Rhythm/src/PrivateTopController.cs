/*
 * Drives the private top screen through the SceneCtrlBase hooks. The boot hook queues a long list
 * of master tables and player data requests. The scene init hook plays the home track and locates
 * the menu panel, its header and footer tween displays, and the mini tutorial. The scene request
 * hook then refreshes player state and cards. Once those requests finish, the menu panel gets its
 * title and a return handler on PrivateTopBaseMain, the scene main starts, and a white fade-in
 * runs unless PrivateTopBaseMain.IsEvolEffect is set. The public methods show or hide the header
 * and footer, reopen the tutorial, or fade to another level through the menu panel.
 */
using UnityEngine;

public class PrivateTopController : SceneCtrlBase
{
	/// <summary>
	/// Menu panel found under sceneMain in OnInitScene; every level change in this class goes
	/// through its FadeToLoadLevel, so the navigation methods must not run before OnInitScene has
	/// filled it.
	/// </summary>
	private MenuCommonDisp m_menuCommonDisp;
	/// <summary>
	/// Tween displays under the panel's Header and Footer children, driven only by DispHeader and
	/// DispFooter.
	/// </summary>
	private TweenPositionDisp m_headerDisp;
	private TweenPositionDisp m_footerDisp;
	/// <summary>
	/// Tutorial object that this class only ever activates, from OnFinishedFadeIn or
	/// OnClickBtnHelp.
	/// </summary>
	private MiniTutorialCtrl m_miniTutorial;

	//--------------------------------------------------------
	protected override void OnInitBoot() { }

	/// <summary>
	/// Only queues requests, nothing in this class reads their results, and OnFinishedRequestBoot
	/// is empty; each master call passes the same false and null arguments.
	/// </summary>
	protected override void OnRequestBoot()
	{
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.COLLECTION_TREE_MST, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.COLLECTION_TREE_ASSET_MST, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_MEMBER, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_LOVELY, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_MANAGER, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_CONTENTS, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_GROUP, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_MANAGER, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_SPECIAL_EFFECT_CARD, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MST, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_SYSTEM, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_PUBLICLY_MC_CARD, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION, false, null);

		// Player and collection requests follow the master tables; the basic and detail calls pass
		// false as their first flag where the rest pass true.
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerDetail(false, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestCardList(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestItemList(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestCollectionTreeUnlockList(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(true, true, true);
	}

	protected override void OnFinishedRequestBoot() { }

	//--------------------------------------------------------
	protected override void OnInitScene()
	{
		// Starts the home track, registers this controller, and prepares the dialog builder with a
		// UIButtonCustom component while keeping all its parts inactive.
		Singleton<ValreTo>.GetInstance().PlayBGMStrong("bgm_home01");
		SetController(this);
		DialogBuilder().AppendComponent<UIButtonCustom>();
		DialogBuilder().PartsAllActive(false);

		// The header and footer are looked up under the menu panel's own transform, so the panel
		// must be found first; the tutorial is looked up under SceneMain instead.
		m_menuCommonDisp = sceneMain.SafeFind("MenuCommonDispPanel/MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		m_headerDisp     = m_menuCommonDisp.transform.SafeFind("Header").GetSafeComponent<TweenPositionDisp>();
		m_footerDisp     = m_menuCommonDisp.transform.SafeFind("Footer").GetSafeComponent<TweenPositionDisp>();
		m_miniTutorial   = SceneMain.SafeFind("MiniTutorial").GetSafeComponent<MiniTutorialCtrl>();

		// Sets the white guard that BeginGuardFadeIn later fades from; when IsEvolEffect is set,
		// this class never starts that fade-in.
		SetGuardFadeOut(Color.white);
	}

	/// <summary>
	/// Refreshes player state and cards on each scene request on top of the boot data, and adds the
	/// CARD_COMMON_SYSTEM_MST and CARD_REVOL_MST master tables.
	/// </summary>
	protected override void OnRequestScene()
	{
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_COMMON_SYSTEM_MST, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_REVOL_MST, false, null);

		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestCardList(true, true, true);

		// The deck list is reloaded only when IsEvolEffect is set, the same flag that later skips
		// the fade-in.
		if (PrivateTopBaseMain.IsEvolEffect)
		{
			MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(true, true, true);
		}
	}

	protected override void OnFinishedRequestScene()
	{
		// Configures the menu panel before StartSceneMain so the title and return delegate are in
		// place when the scene main runs; the delegate targets the OnClickReturn method of the
		// scene's PrivateTopBaseMain component by name.
		m_menuCommonDisp.Init(true, true, true, true);
		m_menuCommonDisp.InitTitle(true, "プライベート", true);
		m_menuCommonDisp.SetReturnDelegate(this.SceneMainComponent<PrivateTopBaseMain>(), "OnClickReturn");

		StartSceneMain();

		// With IsEvolEffect set no fade-in begins here, so OnFinishedFadeIn and its tutorial check
		// are not reached from this path.
		if (!PrivateTopBaseMain.IsEvolEffect)
		{
			BeginGuardFadeIn(0.5f, Color.white, OnFinishedFadeIn);
		}
	}

	/// <summary>
	/// Fade-in callback; shows the mini tutorial only when IsDispTutorial reports it for
	/// PRIVATE_TOP.
	/// </summary>
	private void OnFinishedFadeIn()
	{
		if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.PRIVATE_TOP))
		{
			m_miniTutorial.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Ticks the shared DorviTra every frame. This always returns false.
	/// </summary>
	protected override bool OnUpdateScene()
	{
		Singleton<DorviTra>.GetInstance().Update();
		return false;
	}

	//--------------------------------------------------------
	public void ReturnScene()
	{
		// Fades back to the MENU level through the menu panel.
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.MENU);
	}

	//--------------------------------------------------------
	public void DispHeader(bool isDisp_)
	{
		// Both display toggles pass the flag unchanged to their tween display and depend on
		// OnInitScene having found the header and footer.
		m_headerDisp.Disp(isDisp_);
	}

	public void DispFooter(bool isDisp_)
	{
		m_footerDisp.Disp(isDisp_);
	}

	/// <summary>
	/// Fades to THEATALK_MAIN through the same menu panel fade as ReturnScene.
	/// </summary>
	public void LoadLevelTalk()
	{
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.THEATALK_MAIN);
	}

	/// <summary>
	/// PRIVATE_TOP is this screen's own level, so this fades out and loads the same level again.
	/// </summary>
	public void LoadLevelPrivateTop()
	{
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.PRIVATE_TOP);
	}

	//--------------------------------------------------------
	public void OnClickBtnHelp()
	{
		// Opens the tutorial on request without checking IsDispTutorial.
		m_miniTutorial.gameObject.SetActive(true);
	}
}
