/*
 * Runs the gift box scene through the SceneCtrlBase stages. Boot requests fetch player data plus
 * the card and skill masters. Scene init sets up the dialog and finds the common menu and its
 * footer. Scene requests then fetch the first page of gifts, the gift count, the log, cards,
 * pictorial and decks; when they finish, the main tree starts and the footer is shown. Each frame
 * updates the DorviTra singleton.
 */
using UnityEngine;

public class PresentBoxSceneController : SceneCtrlBase {
	private MenuCommonDisp m_menuCommonDisp = null;
	private TweenPositionDisp m_footer = null;

	protected override void OnInitBoot(){
	}

	protected override void OnRequestBoot()
	{
		//基本情報リクエスト
		RequestManager requester = MonoSingleton<RequestManager>.GetInstance();
		requester.RequestPlayerBasic(false, true, true);
		requester.RequestPlayerState(false, true, true, true);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC);
	}
	protected override void OnFinishedRequestBoot(){
	}

	protected override void OnInitScene()
	{
		this.SetGuardFadeOut(Color.white);
		Boot.DebugInit(false);
		this.DialogBuilder().Setting();
		this.DialogBuilder().AppendComponent<UIButtonCustom>();
		// All dialog parts start hidden; each dialog opened later activates only the parts it
		// needs.
		this.DialogBuilder().PartsAllActive(false);

		//Component設定.
		this.m_menuCommonDisp = this.sceneMain.SafeFind("MenuCommonDispPanel/MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		this.m_footer = this.m_menuCommonDisp.transform.SafeFind("Footer").GetSafeComponent<TweenPositionDisp>();
		// The main tree that the scene holds: the gift list on its panel and the panel switcher above it.
		this.sceneMain.SafeFind("PresentBoxListPanel").GetSafeComponent<PresentBoxListMain>();
		this.SceneMainComponent<PresentBoxMain>();
	}

	protected override void OnRequestScene()
	{
		RequestManager requestManager = MonoSingleton<RequestManager>.GetInstance();
		// Asks for the first 200 gifts, the same window PresentBoxListMain.RequestDispRenew uses
		// for page 0.
		requestManager.RequestGetPresentBoxList( 0, 200 );
		requestManager.RequestGetPresentBoxListNum();
		requestManager.RequestGetPresentBoxLog( 0, 200 );
		requestManager.RequestCardList(false, true, true);
		requestManager.RequestCardPictorial();
		requestManager.RequestGetDeckList(false, true, true);
	}
	protected override void OnFinishedRequestScene()
	{
		// Starts the main tree once the scene data has arrived, then shows the footer.
		this.StartSceneMain();
		this.m_footer.Disp(true);
	}

	protected override bool OnUpdateScene()
	{
		Singleton<DorviTra>.GetInstance().Update();
		return false;
	}

	/// <summary>
	/// メニューへボタンボタンクリック時.
	/// </summary>
	public void OnClickReturn()
	{
		// Return button handler: fades out and loads the menu level.
		this.m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.MENU);
	}
}
