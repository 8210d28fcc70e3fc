/*
 * Asks for the player's banner list as soon as the component wakes, keeping a guard mask on while
 * the request runs. When the request finishes, it passes the menu display to the looping banner so
 * the banner can build its pages. Other screens use the public members to show or hide the strip,
 * refresh its badges, or turn its buttons on and off.
 */
using UnityEngine;

public class HomeBannerBaseMain : SystemCtrlBase
{
	public MenuCommonDisp menuCommonDisp;

	private RequestCtrl m_requestCtrl;

	private GuardMaskCtrl m_guardMaskCtrl;

	private HomeLoopBannerCtrl m_loopBannerCtrl;

	private TweenPositionDisp m_dispLoopBanner;

	private bool m_isRequestFinish;

	public bool IsRequestFinish
	{
		get
		{
			return m_isRequestFinish;
		}
	}

	private void Awake()
	{
		m_requestCtrl = base.transform.GetSafeComponent<RequestCtrl>();
		m_guardMaskCtrl = base.transform.GetSafeComponent<GuardMaskCtrl>();
		m_loopBannerCtrl = base.transform.SafeFind("LoopBannerPosBase/LoopBannerBase").GetSafeComponent<HomeLoopBannerCtrl>();
		m_dispLoopBanner = base.transform.SafeFind("LoopBannerPosBase").GetSafeComponent<TweenPositionDisp>();
		// The mask is only built here. OnRequest switches it on when the queued request actually
		// starts.
		m_guardMaskCtrl.Create(9999);
		m_requestCtrl.OrderRequest(OnRequest, OnFinishedRequest);
	}

	private void OnRequest()
	{
		m_guardMaskCtrl.On();
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBannerList();
	}

	private void OnFinishedRequest()
	{
		m_isRequestFinish = true;
		m_guardMaskCtrl.Off();
		m_loopBannerCtrl.Setting(menuCommonDisp);
	}

	public void RenewRewardQuestBadge()
	{
		if (!(m_loopBannerCtrl == null))
		{
			m_loopBannerCtrl.RenewRewardQuestBadge();
		}
	}

	public void Show()
	{
		m_dispLoopBanner.Show();
	}

	public void Hide()
	{
		m_dispLoopBanner.Hide();
	}

	public void BannerButtonEnable(bool isEnable_)
	{
		m_loopBannerCtrl.isButtonEnable = isEnable_;
	}
}
