/*
 * Sets up the event reward list scene. Awake prepares the shared menu display (background, title,
 * return handler), hides the connection indicator and starts the home BGM. Update keeps that
 * indicator shown only while RequestManager reports a request in progress, and the return button
 * fades back to the previous level.
 */
using UnityEngine;

public class EventRewardMainController : MonoBehaviour
{
	private MenuCommonDisp m_menuCommonDisp;
	private GameObject m_goConnect;

	private void Awake()
	{
		Rhythm.SelMusicalManager.SettingByNohost();
		this.m_menuCommonDisp = GameObject.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		this.m_menuCommonDisp.SetBgAsset("cast_bg_common_yellow");
		// The handler is registered by its name as a string, so renaming the method breaks the
		// link.
		this.m_menuCommonDisp.SetReturnDelegate(this, "OnClickRetrunButton");
		Transform transform = GameObject.Find("UI Root (2D)").transform;
		Transform transform2 = Utility.FindChild(transform, "Indicator");
		this.m_goConnect = transform2.SafeFind("IndConnect").gameObject;
		this.m_goConnect.SetActive(false);
		AdxSoundManager.GetInstance(true).PlayBgm("bgm_home01", true);
		this.m_menuCommonDisp.Init(true, false, false, true);
		this.m_menuCommonDisp.InitTitle(true, "報酬一覧", true);
	}

	public void OnClickRetrunButton()
	{
		this.m_menuCommonDisp.FadeToLoadPrevLevel();
	}

	private void SetDispConnect()
	{
		if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
		{
			if (!this.m_goConnect.activeSelf)
			{
				this.m_goConnect.SetActive(true);
			}
		}
		else if (this.m_goConnect.activeSelf)
		{
			this.m_goConnect.SetActive(false);
		}
	}

	private void Update()
	{
		this.SetDispConnect();
	}
}
