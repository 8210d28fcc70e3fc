/*
 * Lets the player drag the current banner page sideways, with auto-scroll paused while the finger
 * is down. A drag that stays within 80 units moves the page; a drag past that turns the page
 * instead.
 */
using UnityEngine;

public class HomeBannerUIDragScrollView : MonoBehaviour
{
	private const float transformLimit = 80f;

	private HomeLoopBannerCtrl homeLoopBannerCtrl;

	private GameObject loopBanner;

	private void Awake()
	{
		homeLoopBannerCtrl = GameObject.Find("UIPanel/BannerBase/LoopBannerPosBase/LoopBannerBase").GetSafeComponent<HomeLoopBannerCtrl>();
	}

	private void OnPress(bool pressed)
	{
		if (pressed)
		{
			loopBanner = GameObject.Find("UIPanel/BannerBase/LoopBannerPosBase/LoopBannerBase/" + homeLoopBannerCtrl.getCurrentPage());
			homeLoopBannerCtrl.SetupUpdateAutoScrollCheck(false);
		}
		else
		{
			homeLoopBannerCtrl.SetupUpdateAutoScrollCheck(true);
		}
	}

	private void OnDrag(Vector2 delta)
	{
		// Example: a page at 70 dragged by +15 reaches 85, which is past the limit, so
		// OnClickScrollR runs and the page does not move. Inside the limit, y is reset to 0.
		float num = delta.x + loopBanner.transform.localPosition.x;
		if (Mathf.Abs(num) < 80f)
		{
			loopBanner.transform.localPosition = new Vector3(num, 0f, 0f);
		}
		else if (delta.x < 0f)
		{
			homeLoopBannerCtrl.OnClickScrollL();
		}
		else
		{
			homeLoopBannerCtrl.OnClickScrollR();
		}
	}
}
