/*
 * Runs the home screen's startup sequence and then its idle interactions. Awake finds the panels
 * and queues a first-work task. That task's init builds a queue of steps (news, login bonus), its
 * update runs them one at a time, and its term fades the home in. StartHome then shows at most one
 * pending popup per call: story, mini dramas, framed news, then premium, friend and revol bonuses.
 * Each finish callback clears its source and schedules StartHome again, until the whole UI slides
 * in. The look buttons later tween the UI away and back while the guard mask is up.
 */
using System.Collections.Generic;

using UnityEngine;

public class HomeBaseMain : SystemCtrlBase
{
	/// <summary>
	/// One entry in the first-work queue: the delegates and value handed to AddTask when the entry
	/// reaches the front. isExec marks an entry as already queued so later passes don't add it
	/// again.
	/// </summary>
	private class TASK
	{
		public UpdateSystemCtrl.TaskDelegate init;

		public UpdateSystemCtrl.TaskDelegate update;

		public UpdateSystemCtrl.TaskDelegate term;

		public object value;

		public bool isExec;

		public TASK(UpdateSystemCtrl.TaskDelegate update_, UpdateSystemCtrl.TaskDelegate init_ = null, UpdateSystemCtrl.TaskDelegate term_ = null, object value_ = null)
		{
			init = init_;
			update = update_;
			term = term_;
			value = value_;
			isExec = false;
		}
	}

	private HomeController m_controller;

	private MenuCommonDisp m_menuCommonDisp;

	/// <summary>
	/// Startup steps run from index 0. Each step's finish callback removes index 0, which lets
	/// UpdateCheckFirstWork queue the next one.
	/// </summary>
	private List<TASK> m_firstTaskList;

	private LoginBonusBase2Main m_loginBonusBase;

	/// <summary>
	/// The head entry is the drama currently playing and is removed when it ends.
	/// </summary>
	private List<SdCommercialData> m_miniDramaList;

	private MiniDramaBaseMain m_miniDramaBase;

	private HomeCardBaseMain m_homeCardBaseMain;

	private GameObject m_rightAnchor;

	private HomeLoopBannerCtrl m_bannerCtrl;

	private HomeNewsBaseMain m_newsBase;

	private TweenPosition m_bannerTp;

	private TweenPosition m_btnTp;

	private TweenPosition m_homeNewsTp;

	private TweenPositionDisp m_headerDisp;

	private TweenPositionDisp m_footerDisp;

	private GameObject m_colliderPlane;

	private FooterTutorialMain m_footerTutorialMain;

	private FrameFillterCtrl m_frameFillterCtrl;

	private MiniTutorialCtrl m_miniTutorialCtrl;

	/// <summary>
	/// These popup controllers stay null unless there is something to show. StartHome treats a
	/// non-null controller as a pending popup, and each finish callback sets it back to null.
	/// </summary>
	private HomeFrameNewsCtrl m_frameNewsCtrl;

	private HomeFriendBonusCtrl m_friendBonusCtrl;

	private HomeRevolBonusCtrl m_revolBonusCtrl;

	/// <summary>
	/// Framed news items still to open, in order; the front item is the one shown next.
	/// </summary>
	private List<HomeInfomationData> m_homeInfomationDataList;

	private HomePremiumBonusCtrl m_premiumBonusCtrl;

	private PremiumDlgCtrl m_premiumDlgCtrl;

	private LimitedOfferBase m_limitedOfferBase;

	private Transform m_DCTButton;

	private Transform m_MissionQuestButton;

	/// <summary>
	/// Frame time accumulated by UpdateReserveStartHome, reset to zero when the delay elapses.
	/// </summary>
	private float m_delayTime;

	private void Awake()
	{
		m_controller = Controller<HomeController>();
		m_menuCommonDisp = m_controller.MenuCommonDisp;
		m_loginBonusBase = base.transform.SafeFind("FirstDispPanel/LoginBonusBase2").GetSafeComponent<LoginBonusBase2Main>();
		m_miniDramaBase = base.transform.SafeFind("MiniDramaBase").GetSafeComponent<MiniDramaBaseMain>();
		m_homeCardBaseMain = base.transform.SafeFind("BgPanel/HomeCardBase").GetSafeComponent<HomeCardBaseMain>();
		m_rightAnchor = base.transform.SafeFind("UIPanel/RightAnchor").gameObject;
		m_bannerTp = base.transform.SafeFind("UIPanel/BannerBase").GetSafeComponent<TweenPosition>();
		// The banner strip's host sits beside its tween and asks for the banners when it wakes.
		m_bannerTp.transform.GetSafeComponent<HomeBannerBaseMain>();
		m_bannerCtrl = base.transform.SafeFind("UIPanel/BannerBase/LoopBannerPosBase/LoopBannerBase").GetSafeComponent<HomeLoopBannerCtrl>();
		m_newsBase = base.transform.SafeFind("BgPanel/HomeNewsBase").GetSafeComponent<HomeNewsBaseMain>();
		m_btnTp = base.transform.SafeFind("UIPanel/RightAnchor/BoxBtnBase").GetSafeComponent<TweenPosition>();
		m_homeNewsTp = base.transform.SafeFind("BgPanel/HomeNewsBase").GetSafeComponent<TweenPosition>();
		m_headerDisp = m_menuCommonDisp.transform.SafeFind("Header").GetSafeComponent<TweenPositionDisp>();
		m_footerDisp = m_menuCommonDisp.transform.SafeFind("Footer").GetSafeComponent<TweenPositionDisp>();
		m_colliderPlane = base.transform.SafeFind("ColliderPlane").gameObject;
		m_footerTutorialMain = base.transform.SafeFind("FooterTutorialPanel").GetSafeComponent<FooterTutorialMain>();
		// The footer tutorial reports back here so the full UI can be shown after it closes.
		m_footerTutorialMain.onFinished = new EventDelegate(OnFinishedFooterTutorial);
		m_frameFillterCtrl = base.transform.SafeFind("FillterPanel").GetSafeComponent<FrameFillterCtrl>();
		m_miniTutorialCtrl = base.transform.SafeFind("MiniTutorial").GetSafeComponent<MiniTutorialCtrl>();
		// Popups start empty; InitCheckFirstWork fills only those that have content.
		m_frameNewsCtrl = null;
		m_friendBonusCtrl = null;
		m_revolBonusCtrl = null;
		m_premiumDlgCtrl = base.transform.SafeFind("PremiumDlg").GetSafeComponent<PremiumDlgCtrl>();
		// Without premium, the premium button is hidden and the mission quest and bingo buttons
		// are placed at fixed positions instead.
		if (!Singleton<UserStatus>.GetInstance().playerState.premiumEnable)
		{
			Transform transform = base.transform.SafeFind("UIPanel/RightAnchor/BoxBtnBase");
			transform.SafeFind("BtnPremium").gameObject.SetActive(false);
			transform.SafeFind("BtnMissionQuest").localPosition = new Vector3(1200f, -70f, 0f);
			transform.SafeFind("BtnBingo").localPosition = new Vector3(1200f, -154f, 0f);
		}
		else
		{
			base.transform.SafeFind("UIPanel/RightAnchor/BoxBtnBase/BtnPremium/Badge").gameObject.SetActive(Singleton<UserStatus>.GetInstance().isPremiumPromoBadge());
		}
		m_DCTButton = base.transform.SafeFind("UIPanel/RightAnchor/BoxBtnBase/BtnDCT");
		// The DCT button always starts hidden in this code.
		m_DCTButton.gameObject.SetActive(false);
		m_MissionQuestButton = base.transform.SafeFind("UIPanel/RightAnchor/BoxBtnBase/BtnMissionQuest");
		if (m_MissionQuestButton != null)
		{
			m_MissionQuestButton.gameObject.SetActive(true);
		}
		m_miniDramaList = Singleton<UserStatus>.GetInstance().GetSdCommercialDataList();
		m_limitedOfferBase = base.transform.SafeFind("UIPanel/RightAnchor/BoxBtnBase/LimitedOfferRoot/LimitedOfferBase").GetSafeComponent<LimitedOfferBase>();
		// The init builds the queue, the update drains it, and the term begins the home display.
		AddTask(UpdateCheckFirstWork, InitCheckFirstWork, TermCheckFirstWork);
	}

	private bool InitCheckFirstWork(object value_)
	{
		m_firstTaskList = new List<TASK>();
		// Framed news is considered only if info data exists and HomeFrameNewsCtrl reports that
		// display is due.
		if (Singleton<UserStatus>.GetInstance().homeInfomationData != null && Singleton<UserStatus>.GetInstance().homeInfomationData.Count > 0 && HomeFrameNewsCtrl.CheckIsDispHomeInfomation())
		{
			m_homeInfomationDataList = new List<HomeInfomationData>();
			foreach (HomeInfomationData item in Singleton<UserStatus>.GetInstance().homeInfomationData)
			{
				// Forced items are always kept. An unforced item is skipped and logged if
				// IsDispCancel reports it was cancelled for today.
				if (item.force != 0)
				{
					m_homeInfomationDataList.Add(item);
				}
				else if (HomeFrameNewsCtrl.IsDispCancel(item))
				{
					Debug.Log("今日はもう表示しない:" + item.id + "/" + item.title);
				}
				else
				{
					m_homeInfomationDataList.Add(item);
				}
			}
			// The controller is fetched only when at least one item survives, so StartHome skips
			// framed news otherwise.
			if (m_homeInfomationDataList.Count > 0)
			{
				m_frameNewsCtrl = base.transform.SafeFind("FrameNewsPanel").GetSafeComponent<HomeFrameNewsCtrl>();
			}
		}
		// When a login bonus is present, news is queued first, then the bonus popup if it has
		// entries.
		if (Singleton<UserStatus>.GetInstance().loginBonus != null)
		{
			TASK item2 = new TASK(UpdateDispNews);
			m_firstTaskList.Add(item2);
			if (Singleton<UserStatus>.GetInstance().loginBonus.bonusInfoList.Count > 0)
			{
				TASK item3 = new TASK(UpdateDispLoginBonus);
				m_firstTaskList.Add(item3);
			}
			int musicalHelpPoint = Singleton<UserStatus>.GetInstance().loginBonus.musicalHelpPoint;
			// The friend bonus popup is prepared only for a positive help-point count.
			if (musicalHelpPoint > 0)
			{
				m_friendBonusCtrl = base.transform.SafeFind("FriendBonusPanel").GetSafeComponent<HomeFriendBonusCtrl>();
			}
			// Only these four statuses show the revol bonus; any other status leaves it null.
			switch (Singleton<UserStatus>.GetInstance().loginBonus.LoginRevolStatus)
			{
			case PlayerData.REVOL_TALK_POINT_STATUS.COMPLETION:
			case PlayerData.REVOL_TALK_POINT_STATUS.POINT_MAX:
			case PlayerData.REVOL_TALK_POINT_STATUS.BEFORE_MAX:
			case PlayerData.REVOL_TALK_POINT_STATUS.GET_PONINT:
				m_revolBonusCtrl = base.transform.SafeFind("RevolBonusPanel").GetSafeComponent<HomeRevolBonusCtrl>();
				break;
			default:
				m_revolBonusCtrl = null;
				break;
			}
			Singleton<UserStatus>.GetInstance().badgeInfo.saveSet(PlayerData.BadgeInfo.ID.FORCE_NEWS);
		}
		else
		{
			PlayerData.BadgeInfo badgeInfo = Singleton<UserStatus>.GetInstance().badgeInfo;
			// Without a login bonus, news is queued only while the forced-news badge flag is set.
			if (badgeInfo.force_news)
			{
				TASK item4 = new TASK(UpdateDispNews);
				m_firstTaskList.Add(item4);
				Singleton<UserStatus>.GetInstance().badgeInfo.saveSet(PlayerData.BadgeInfo.ID.FORCE_NEWS);
			}
		}
		// The premium bonus needs premium enabled, a nonzero premium status, bonus data, and a
		// first entry whose bonus index is 0 or more. Only element 0 is checked.
		if (Singleton<UserStatus>.GetInstance().playerState.premiumEnable && Singleton<UserStatus>.GetInstance().playerState.premiumData.premiumStatus != 0 && Singleton<UserStatus>.GetInstance().membershipBonusData != null && Singleton<UserStatus>.GetInstance().membershipBonusData[0].membershipBonusUserData.bonus_index >= 0)
		{
			m_premiumBonusCtrl = base.transform.SafeFind("PremiumBonusPanel").GetSafeComponent<HomePremiumBonusCtrl>();
		}
		return true;
	}

	/// <summary>
	/// Returns true only once the queue is empty, which ends this task and leads to
	/// TermCheckFirstWork. Until then the front entry is handed to AddTask once; isExec keeps it
	/// from being re-added until its finish callback removes it.
	/// </summary>
	private bool UpdateCheckFirstWork(object value_)
	{
		if (m_firstTaskList.Count <= 0)
		{
			return true;
		}
		if (!m_firstTaskList[0].isExec)
		{
			AddTask(m_firstTaskList[0].update, m_firstTaskList[0].value, m_firstTaskList[0].init, m_firstTaskList[0].term);
			m_firstTaskList[0].isExec = true;
		}
		return false;
	}

	private bool TermCheckFirstWork(object value_)
	{
		StartDispHome();
		return true;
	}

	/// <summary>
	/// Waits while any request is in flight. The callback is bound by method name, so renaming
	/// OnFinishedFirstNews would break the link.
	/// </summary>
	private bool UpdateDispNews(object value_)
	{
		if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
		{
			return false;
		}
		EventDelegate eventDelegate = new EventDelegate();
		eventDelegate.Set(this, "OnFinishedFirstNews");
		m_controller.OpenNews(eventDelegate);
		return true;
	}

	private void OnFinishedFirstNews()
	{
		// Like OnFinishedLoginBonus, this assumes its own step is at index 0 and advances the
		// queue by removing it.
		m_firstTaskList.RemoveAt(0);
	}

	private bool UpdateDispLoginBonus(object value_)
	{
		m_loginBonusBase.SetCallback(OnFinishedLoginBonus);
		m_loginBonusBase.gameObject.SetActive(true);
		return true;
	}

	private void OnFinishedLoginBonus()
	{
		m_firstTaskList.RemoveAt(0);
	}

	/// <summary>
	/// Drops the finished drama and starts the next one. When the list is empty nothing starts
	/// here, and UpdateDispMiniDrama ends the sequence.
	/// </summary>
	private void OnFinishedRequestSdCommercialEnd()
	{
		m_miniDramaList.RemoveAt(0);
		if (0 < m_miniDramaList.Count)
		{
			m_miniDramaBase.Setting(m_miniDramaList[0].masterId, m_miniDramaList[0].script_list, OnFinishedMiniDrama);
		}
	}

	private void StartDispHome()
	{
		base.transform.SafeFind("BgPanel/HomeCardBase/HomeBgTex").gameObject.SetActive(true);
		m_homeCardBaseMain.Setting();
		// The home becomes visible only after this white fade, which then continues in
		// OnFinishedFadeIn.
		BeginGuardFadeIn(1f, Color.white, OnFinishedFadeIn);
	}

	private void OnFinishedFadeIn()
	{
		// Keeps the guard layer up at a nearly invisible alpha of 1/255 while the Atom URL-scheme
		// check runs.
		DispGuardMaskLayer(true, 1f / 255f);
		AtomSchemeManager.Init();
		AtomSchemeManager.SetCloseCallback(OnClosedAtomDialog);
		// If no scheme is sent, Atom is torn down and home starts at once. Otherwise UpdateAtom
		// waits, and StartHome arrives through OnClosedAtomDialog.
		if (!AtomSchemeManager.SendUrlScheme())
		{
			AtomSchemeManager.Destroy();
			StartHome();
		}
		else
		{
			Debug.Log("Start Atom Work.");
			AddTask(UpdateAtom);
		}
	}

	private bool UpdateAtom(object value_)
	{
		// Holds while Atom is still waiting or the web view is open.
		if (AtomSchemeManager.IsWaiting() || m_menuCommonDisp.WebView.IsActive())
		{
			return false;
		}
		AtomSchemeManager.Destroy();
		DispGuardMaskLayer(false, 0.5f);
		return true;
	}

	private void OnClosedAtomDialog()
	{
		DispGuardMaskLayer(true, 1f / 255f);
		StartHome();
	}

	/// <summary>
	/// A pending commercial story sets the viewer's type and id and fades to that level. Returning
	/// true makes StartHome stop there.
	/// </summary>
	private bool CheckCommercialDrama()
	{
		if (Singleton<UserStatus>.GetInstance().commercialStroryData == null)
		{
			return false;
		}
		EventStoryViewController.StoryType = DramaData.STORY_TYPE.COMMERCIAL;
		EventStoryViewController.StoryID = Singleton<UserStatus>.GetInstance().commercialStroryData.id;
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_STORY_VIEW);
		return true;
	}

	/// <summary>
	/// Checks in this priority: commercial story, mini dramas, framed news, premium, friend bonus,
	/// revol bonus. The first match is shown, and its finish callback later calls StartHome again
	/// via UpdateReserveStartHome. Only when none remain does the last branch show the home UI.
	/// </summary>
	private void StartHome()
	{
		if (CheckCommercialDrama())
		{
			return;
		}
		if (m_miniDramaList != null && 0 < m_miniDramaList.Count)
		{
			DispGuardMaskLayer(false, 0.5f);
			AddTask(UpdateDispMiniDrama, InitDispMiniDrama);
		}
		else if (m_frameNewsCtrl != null)
		{
			DispGuardMaskLayer(false, 0.5f);
			m_frameNewsCtrl.Open(m_homeInfomationDataList[0], OnFinishedFrameNews);
		}
		else if (m_premiumBonusCtrl != null)
		{
			DispGuardMaskLayer(false, 0.5f);
			m_premiumBonusCtrl.Open(OnFinishedPremiumBonus);
		}
		else if (m_friendBonusCtrl != null)
		{
			DispGuardMaskLayer(false, 0.5f);
			m_friendBonusCtrl.Open(OnFinishedFriendBonus);
		}
		else if (m_revolBonusCtrl != null)
		{
			DispGuardMaskLayer(false, 0.5f);
			m_revolBonusCtrl.Open(OnFinishedRevolBonus);
		}
		else
		{
			m_menuCommonDisp.Init(false);
			// The footer tutorial appears only at level 1 with exp 4 or less. That path leaves
			// DispUIAll to OnFinishedFooterTutorial.
			if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.FOOTER) && Singleton<UserStatus>.GetInstance().playerState.level == 1 && Singleton<UserStatus>.GetInstance().playerState.exp <= 4)
			{
				DispGuardMaskLayer(false, 0.5f);
				m_footerTutorialMain.Setting();
				return;
			}
			if (m_limitedOfferBase != null)
			{
				m_limitedOfferBase.Initialize(m_controller.gameObject, Singleton<UserStatus>.GetInstance().limitedOfferData);
			}
			DispUIAll();
			DispGuardMaskLayer(false, 0.5f);
		}
	}

	/// <summary>
	/// The filter is shown first; the first drama starts in its completion callback.
	/// </summary>
	private bool InitDispMiniDrama(object value_)
	{
		m_frameFillterCtrl.Show(OnFinishedFrameFillterShow);
		return true;
	}

	private void OnFinishedFrameFillterShow()
	{
		m_miniDramaBase.gameObject.SetActive(true);
		m_miniDramaBase.Setting(m_miniDramaList[0].masterId, m_miniDramaList[0].script_list, OnFinishedMiniDrama);
	}

	private void OnFinishedMiniDrama()
	{
		OnFinishedRequestSdCommercialEnd();
	}

	/// <summary>
	/// Finishes once the list is empty: hides the drama, plays the home BGM, and hides the filter,
	/// whose callback schedules StartHome.
	/// </summary>
	private bool UpdateDispMiniDrama(object value_)
	{
		if (m_miniDramaList.Count <= 0)
		{
			m_miniDramaBase.gameObject.SetActive(false);
			Singleton<ValreTo>.GetInstance().PlayBGMStrong("bgm_home01");
			m_frameFillterCtrl.Hide(OnFinishedFrameFillterHide);
			return true;
		}
		return false;
	}

	private void OnFinishedFrameFillterHide()
	{
		m_frameFillterCtrl.End();
		AddTask(UpdateReserveStartHome);
	}

	/// <summary>
	/// Delays StartHome by 1/12 second of summed frame time, roughly five frames at 60 fps.
	/// </summary>
	private bool UpdateReserveStartHome(object value_)
	{
		m_delayTime += Time.deltaTime;
		if (m_delayTime < 1f / 12f)
		{
			return false;
		}
		m_delayTime = 0f;
		StartHome();
		return true;
	}

	private void OnFinishedPremiumBonus()
	{
		m_premiumBonusCtrl = null;
		AddTask(UpdateReserveStartHome);
	}

	private void OnFinishedFrameNews()
	{
		// When no items are left, the controller is nulled and the shown state is saved so
		// StartHome moves on. Otherwise the next StartHome opens the following item.
		m_homeInfomationDataList.RemoveAt(0);
		if (m_homeInfomationDataList.Count == 0)
		{
			m_frameNewsCtrl = null;
			HomeFrameNewsCtrl.SaveIsDispHomeInfomation();
		}
		AddTask(UpdateReserveStartHome);
	}

	private void OnFinishedFriendBonus()
	{
		m_friendBonusCtrl = null;
		AddTask(UpdateReserveStartHome);
	}

	private void OnFinishedRevolBonus()
	{
		m_revolBonusCtrl = null;
		AddTask(UpdateReserveStartHome);
	}

	/// <summary>
	/// Slides in the buttons, banner and news, enables the banner buttons, and starts the home
	/// card. The home mini tutorial is added only from level 2 upward.
	/// </summary>
	private void DispUIAll()
	{
		m_rightAnchor.SetActive(true);
		m_btnTp.PlayForward();
		m_bannerCtrl.isButtonEnable = true;
		m_bannerTp.PlayForward();
		m_newsBase.CreateNews();
		m_homeNewsTp.PlayForward();
		m_homeCardBaseMain.StartWork();
		if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.HOME) && 2 <= Singleton<UserStatus>.GetInstance().playerState.level)
		{
			DispGuardMaskLayer(false, 0.5f);
			m_miniTutorialCtrl.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Mirrors the final branch of StartHome, which was deferred while the footer tutorial was
	/// open.
	/// </summary>
	public void OnFinishedFooterTutorial()
	{
		m_footerTutorialMain.gameObject.SetActive(false);
		if (m_limitedOfferBase != null)
		{
			m_limitedOfferBase.Initialize(m_controller.gameObject, Singleton<UserStatus>.GetInstance().limitedOfferData);
		}
		DispUIAll();
		DispGuardMaskLayer(false, 0.5f);
	}

	/// <summary>
	/// Tweens the UI out and hides header and footer, leaving the collider plane for a tap to
	/// restore the view. The mask stays up until UpdateLookWait sees all three tweens stop.
	/// </summary>
	public void OnClickLook()
	{
		Singleton<ValreTo>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);
		m_btnTp.PlayReverse();
		m_bannerTp.PlayReverse();
		m_homeNewsTp.PlayReverse();
		m_headerDisp.Hide();
		m_footerDisp.Hide();
		m_colliderPlane.SetActive(true);
		DispGuardMaskLayer(true, 1f / 255f);
		AddTask(UpdateLookWait);
	}

	private bool UpdateLookWait(object value_)
	{
		// A tween stays enabled while it plays, so this holds until all three have finished.
		if (m_btnTp.enabled || m_bannerTp.enabled || m_homeNewsTp.enabled)
		{
			return false;
		}
		DispGuardMaskLayer(false, 0.5f);
		return true;
	}

	public void OnClickColliderPlane()
	{
		m_btnTp.PlayForward();
		m_bannerTp.PlayForward();
		m_homeNewsTp.PlayForward();
		m_headerDisp.Show();
		m_footerDisp.Show();
		m_colliderPlane.SetActive(false);
		DispGuardMaskLayer(true, 1f / 255f);
		AddTask(UpdateLookWait);
	}

	public void OnClickBtnPremium()
	{
		m_premiumDlgCtrl.Open();
		Transform transform = base.transform.SafeFind("UIPanel/RightAnchor/BoxBtnBase");
		transform.SafeFind("BtnPremium/Badge").gameObject.SetActive(false);
		// For a player with premium status 0, opening the dialog records the PremiumConfirmed flag
		// in PlayerPrefs.
		if (Singleton<UserStatus>.GetInstance().playerState.premiumData.premiumStatus == 0)
		{
			PlayerPrefs.SetInt("PremiumConfirmed", 1);
		}
	}
}
