/*
 * Drives a popup listing friends whose theatre can be visited. OpenFriendGoList builds the list
 * from playerFriends and shows either a scrolling list or a "none" label. Cells are filled through
 * ScrollListBuilder callbacks, which also wire each Visit button to OnClickVisit. The cancel
 * button plays the scale tween in reverse. OnFinishedScale treats a zero scale as closed and then
 * tears the list down, hides the popup and the guard mask, and puts an existing theatre controller
 * into RETURN_FRIENDGO mode.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendGoListCtrl : MonoBehaviour
{
	private class FriendGoListData
	{
		public PlayerData.Friend friendData;

		public FriendGoListData(PlayerData.Friend friend_)
		{
			friendData = friend_;
		}
	}

	public enum BTN_TYPE
	{
		POSITIVE,
		NEGATIVE,
		GO_BACKSTAGE,
		NONE
	}

	private TweenScale m_scale;

	private ScrollListBuilder m_scrollView;

	private Transform m_guardMask;

	private GameObject m_frame;

	private UIScrollBar m_scrollBar;

	private UILabel m_noneLabel;

	private FriendGoListCtrl.BTN_TYPE m_pushBtnType;

	private List<FriendGoListData> m_friendGoList;

	/// <summary>
	/// The popup and its guard mask start hidden; OpenFriendGoList shows them.
	/// </summary>
	private void Awake()
	{
		m_scale = base.transform.GetSafeComponent<TweenScale>();
		m_scrollView = base.transform.SafeFind("ListFriend/ScrollListBuilderBase").GetSafeComponent<ScrollListBuilder>();
		m_scrollBar = base.transform.SafeFind("ListFriend/FriendScrollBar").GetSafeComponent<UIScrollBar>();
		m_noneLabel = base.transform.SafeFind("NoneLabel").GetSafeComponent<UILabel>();
		// The guard mask is optional; each use checks it for null.
		m_guardMask = base.transform.parent.Find("DialogGuardMask");
		base.gameObject.SetActive(false);
		if (m_guardMask != null)
		{
			m_guardMask.gameObject.SetActive(false);
		}
	}

	public bool OpenFriendGoList()
	{
		// Returns false without rebuilding if the popup is already open, true once it has been
		// opened.
		if (base.gameObject.activeSelf)
		{
			return false;
		}
		m_friendGoList = new List<FriendGoListData>();
		if (Singleton<UserStatus>.GetInstance().playerFriends != null)
		{
			TheatreController.FriendTheaterData friendTheaterData = null;
			bool flag = false;
			// Friends are filtered only when neither theatre controller exists; then the friend
			// whose theatre is recorded is left out. If the recorded friend has id 5, the friend
			// with id 5 is skipped.
			if (Singleton<TheaterComponent>.GetInstance().theatreCtrl == null && Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl == null)
			{
				friendTheaterData = TheatreController.GetFriendTheaterData();
				flag = true;
			}
			List<PlayerData.Friend> playerFriends = Singleton<UserStatus>.GetInstance().playerFriends;
			foreach (PlayerData.Friend friend in playerFriends)
			{
				if (!flag || friendTheaterData == null || friendTheaterData.friendData == null || friendTheaterData.friendData.id != friend.id)
				{
					m_friendGoList.Add(new FriendGoListData(friend));
				}
			}
		}
		base.gameObject.SetActive(true);
		if (m_friendGoList.Count > 0)
		{
			m_scrollBar.gameObject.SetActive(true);
			m_noneLabel.gameObject.SetActive(false);
			m_noneLabel.gameObject.SetActive(false);
			m_scrollBar.gameObject.SetActive(true);
			m_scrollView.gameObject.SetActive(true);
			// The opening scale tween is not started here; OnSettingTermScrollList starts it.
			m_scrollView.Build(m_friendGoList.Count).SetCellSettingInitDelegate(OnSettingInitScrollList).SetCellSettingTermDelegate(OnSettingTermScrollList);
		}
		else
		{
			m_scrollView.gameObject.SetActive(false);
			m_scrollBar.gameObject.SetActive(false);
			m_noneLabel.gameObject.SetActive(true);
			// With no friends there are no cells to set up, so the opening tween starts here
			// instead.
			m_scale.PlayForward();
		}
		if (m_guardMask != null)
		{
			m_guardMask.gameObject.SetActive(true);
		}
		return true;
	}

	private bool OnSettingInitScrollList(List<ScrollListBuilderObject> cellList_)
	{
		foreach (ScrollListBuilderObject cell in cellList_)
		{
			cell.Contents.AppendComponent<UIButtonCustom>();
			// ContentsNo indexes m_friendGoList, so cells and list entries line up by position.
			FriendGoListData friendGoListData = m_friendGoList[cell.ContentsNo];
			cell.Contents.ChangeTexture("IconTex", friendGoListData.friendData.iconS, OnFinishedLoadTex);
			cell.Contents.SetActiveObject<UISprite>("IconIsCheer", friendGoListData.friendData.cheer);
			string text = friendGoListData.friendData.message;
			// Messages of 14 or more characters are cut to 13 plus an ellipsis, so a 20-character
			// message shows as 13 characters and "…".
			if (text != null && text.Length >= 14)
			{
				text = text.Remove(13);
				text += "…";
			}
			cell.Contents.ChangeLabel("LabelMsg", text);
			cell.Contents.ChangeLabel("LabelName", friendGoListData.friendData.name);
			cell.Contents.ChangeLabel("LabelRank", "Rank:" + friendGoListData.friendData.level);
			cell.AttachOnClickDelegate(cell.Contents.AccessComponent<UIButtonCustom>("VisitBtn").onClick, OnClickVisit);
		}
		return true;
	}

	private bool OnSettingTermScrollList(List<ScrollListBuilderObject> cellList_)
	{
		m_scale.PlayForward();
		return true;
	}

	public void OnFinishedLoadTex(UITexture tex_)
	{
		tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(false);
	}

	private void dlgTerm()
	{
	}

	public void OnFinishedScale()
	{
		// A scale tween that ends at a nonzero scale, such as a finished opening, is ignored; only
		// a tween that ends at zero closes the popup.
		if (base.transform.localScale == Vector3.zero)
		{
			dlgTerm();
			m_scrollView.DestroyTargetObject();
			m_scale.enabled = false;
			base.gameObject.SetActive(false);
			if (Singleton<TheaterComponent>.GetInstance().theatreCtrl != null)
			{
				Singleton<TheaterComponent>.GetInstance().theatreCtrl.TheaterMode = TheatreController.THEATER_MODE.RETURN_FRIENDGO;
			}
			if (m_guardMask != null)
			{
				m_guardMask.gameObject.SetActive(false);
			}
		}
	}

	public void OnClickBtnCancel()
	{
		Singleton<ValreTo>.GetInstance().PlaySE("yt_02", AdxSoundManager.CueSheetType.COMMON_SE, false);
		m_scale.PlayReverse();
	}

	public void OnClickVisit(ScrollListBuilderObject obj_)
	{
		int contentsNo = obj_.ContentsNo;
		TheatreController.FriendTheaterData friendTheaterData = new TheatreController.FriendTheaterData();
		friendTheaterData.friendData = m_friendGoList[contentsNo].friendData;
		// Inside a theatre the controller handles the visit; otherwise the friend is recorded with
		// SetFriendTheaterData and the home menu is switched.
		if (Singleton<TheaterComponent>.GetInstance().theatreCtrl != null)
		{
			Singleton<TheaterComponent>.GetInstance().theatreCtrl.OnClickVisit(friendTheaterData);
			return;
		}
		TheatreController.SetFriendTheaterData(friendTheaterData);
		Singleton<TheaterComponent>.GetInstance().menuCommonDisp.SetChangeHomeFriend(false);
	}
}
