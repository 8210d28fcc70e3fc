/*
 * Builds a sliding strip of banners from the user's banner list and sends each banner click to the
 * matching scene or dialog. Setting must run first: it clones one frame per banner, sizes the
 * clipping panel and sets the slide tween's start and end points for the banner count. OnClickOpen
 * toggles the strip between closed and open through that tween. OnClickBanner either opens the
 * strip or, once it is open or holds only one banner, routes by the clicked banner's scene id.
 * RenewRewardQuestBadge refreshes the reward-quest count shown on a banner.
 */
using System.Collections.Generic;
using UnityEngine;

public class BannerCtrl : MonoBehaviour
{
	UIPanel m_bannerBase;
	GameObject m_bannerFrame;
	TweenPosition m_openTween;
	float m_posY;
	/// <summary>
	/// Whether the slide tween was last played forward; Setting resets it to closed.
	/// </summary>
	bool m_openFlag;
	List<PlayerData.BannerInfo> m_infoList;
	/// <summary>
	/// Badge label of the reward-quest banner, or null when no banner has that scene id.
	/// </summary>
	UILabel m_badgeLabel;

	public void Setting()
	{
		m_infoList = Singleton<UserStatus>.GetInstance().bannerList;

		// With no banners the whole control is hidden and nothing below is set up.
		if(m_infoList.Count <= 0)
		{
			gameObject.SetActive(false);
			return;
		}

		// Components and the starting Y are cached on the first call only, so a later call keeps
		// the first recorded Y.
		if(m_bannerBase == null)
		{
			m_bannerBase = transform.SafeFind("BannerFrameBase").GetSafeComponent<UIPanel>();
			m_bannerFrame = m_bannerBase.transform.SafeFind("BannerFrame").gameObject;
			m_openTween = transform.GetSafeComponent<TweenPosition>();
			m_posY = transform.localPosition.y;
		}

		int index = 0;

		foreach (var info in m_infoList)
		{
			GameObject frame = GameObject.Instantiate(m_bannerFrame) as GameObject;
			frame.transform.parent = m_bannerBase.transform;
			// OnClickBanner reads the list index back out of this name, so the suffix must match
			// the banner's position in m_infoList.
			frame.name = "banner_" + index.ToString();
			// Frames sit 320 apart from x = -320: index 0 at -320, 1 at 0, 2 at 320.
			frame.transform.localPosition = new Vector3(-320.0f + index * 320.0f, 0.0f, 0.0f);
			frame.transform.localScale = Vector3.one;
			frame.gameObject.SetActive(true);

			UITexture tex = frame.transform.SafeFind("TexPanel/BannerTex").GetSafeComponent<UITexture>();
			TextureAssetCallBack.Create(ref tex, info.assetName, null);

			if(info.scene_id == (int)PlayerData.BannerInfo.SCENE_ID.REWARD_QUEST)
			{
				// If several banners are reward quests, the last one's label is kept.
				m_badgeLabel = frame.transform.SafeFind("Badge/Label").GetSafeComponent<UILabel>();
			}
			index++;
		}

		RenewRewardQuestBadge();

		float distx = 0;

		// With two or more banners the closed and open positions shift 40 left, e.g. the closed X
		// becomes 409 - 40 = 369.
		if(m_infoList.Count > 1)
		{
			distx = -40.0f;
		}

		m_openTween.transform.localPosition = new Vector3(409.0f + distx, 0.0f, 0.0f);
		m_openTween.from = new Vector3(409.0f + distx, 0.0f, 0.0f);

		// Panel width grows 320 per banner (328, 648, 968), and the clip offset centres on the
		// frames: one banner at -320, two at -160 between -320 and 0. Beyond three, width is 968 +
		// 40 = 1008 and the open X is -231 - 40 = -271.
		if(index > 3)
		{
			m_openTween.to = new Vector3(-231.0f + distx, m_posY, 0.0f);
			m_bannerBase.clipOffset = new Vector2(Mathf.Abs(distx / 2.0f), 0.0f);
			m_bannerBase.SetRect(0.0f, 0.0f, 968.0f + Mathf.Abs(distx), 175.0f);
		}
		else if(index == 3)
		{
			m_openTween.to = new Vector3(-231.0f, m_posY, 0.0f);
			m_bannerBase.clipOffset = new Vector2(0.0f, 0.0f);
			m_bannerBase.SetRect(0.0f, 0.0f, 968.0f, 175.0f);
		}
		else if(index == 2)
		{
			m_openTween.to = new Vector3(89.0f, m_posY, 0.0f);
			m_bannerBase.clipOffset = new Vector2(-160.0f, 0.0f);
			m_bannerBase.SetRect(0.0f, 0.0f, 648.0f, 175.0f);
		}
		else
		{
			// With one banner the open and closed X are both 409, so only Y changes.
			m_openTween.to = new Vector3(409.0f, m_posY, 0.0f);
			m_bannerBase.clipOffset = new Vector2(-320.0f, 0.0f);
			m_bannerBase.SetRect(0.0f, 0.0f, 328.0f, 175.0f);
		}

		m_openFlag = false;
	}

	public void RenewRewardQuestBadge()
	{
		if(m_badgeLabel == null)
		{
			return;
		}

		int num = Singleton<UserStatus>.GetInstance().GetRewardQuestBadge();

		// A negative count shows "!"; any non-zero count shows the badge and zero hides it.
		if(num < 0)
		{
			m_badgeLabel.text = "!";
		}
		else
		{
			m_badgeLabel.text = num.ToString();
		}

		if(num != 0)
		{
			m_badgeLabel.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			m_badgeLabel.transform.parent.gameObject.SetActive(false);
		}
	}

	public void OnClickOpen()
	{
		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_BANNER_SLIDE, false, false);

		if(!m_openFlag)
		{
			m_openTween.PlayForward();
			m_openFlag = true;
		}
		else
		{
			m_openTween.PlayReverse();
			m_openFlag = false;
		}
	}

	public void OnClickBanner()
	{
		// Clicks are ignored while the theater is in a mode below MAIN.
		if(Singleton<TheaterComponent>.GetInstance().theatreCtrl != null &&
		   Singleton<TheaterComponent>.GetInstance().theatreCtrl.TheaterMode < TheatreController.THEATER_MODE.MAIN)
		{
			return;
		}

		if(m_openFlag || m_infoList.Count == 1)
		{
			// Splits a name such as "banner_2" on '_' and parses 2 as the list index.
			int index = int.Parse(UIButton.current.transform.name.Split("_"[0])[1]);
			Singleton<ValreTo>.GetInstance().PlaySE("yt_03", AdxSoundManager.CueSheetType.COMMON_SE, false);

			switch((PlayerData.BannerInfo.SCENE_ID)m_infoList[index].scene_id)
			{
			case PlayerData.BannerInfo.SCENE_ID.REWARD_QUEST:
				Singleton<UserStatus>.GetInstance().missionQuestTabType = MissionQuestData.TabType.Start;
				Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.MISSION_QUEST);
				break;
			case PlayerData.BannerInfo.SCENE_ID.EVENT_TOP:
				// Event banners open the event top page only while an event is enabled or in its
				// follow time; a config type not listed does nothing.
				if(EventDataAccessor.Common.isEventEnable || (!EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.isFollowTime))
				{
					switch(EventDataAccessor.Common.configType)
					{
					case EventDataAccessor.ConfigType.SCORE:
						Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_SCORE);
						break;
					case EventDataAccessor.ConfigType.DRAMA:
						Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_DRAMA);
						break;
					case EventDataAccessor.ConfigType.THEATER:
						Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_SNS);
						break;
					case EventDataAccessor.ConfigType.POINT:
						Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_POINT);
						break;
					case EventDataAccessor.ConfigType.COOP:
						Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_COOP);
						break;
					}
				}
				break;
			case PlayerData.BannerInfo.SCENE_ID.GACHA:
				Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.GACHA);
				break;
			case PlayerData.BannerInfo.SCENE_ID.NEWS:
				Singleton<TheaterComponent>.GetInstance().theatreCtrl.OpenNews(null, m_infoList[index]);
				break;
			case PlayerData.BannerInfo.SCENE_ID.EVENT_NOTIFICATION:
				Singleton<TheaterComponent>.GetInstance().theatreCtrl.OpenEventNotification(null, m_infoList[index]);
				break;
			}
		}
		else
		{
			OnClickOpen();
		}
	}

}
