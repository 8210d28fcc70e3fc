using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 劇場のお気に入り（マーク）リストのダイアログ。劇場の来場者（theatre_friend/get_visitor_list の
/// UserStatus.playerTheatreVisitor、訪問できるシアター来場者）を並べ、その劇場へ遊びに行ける（フレンドリストと同じ）。
/// </summary>
public class MarkListDialogCtrl : MonoBehaviour
{
	private List<PlayerData.Friend> m_visitorList;

	public void OpenMarkList()
	{
		gameObject.SetActive(true);
		// A null visitor list is treated as empty, so the list is built with zero cells.
		m_visitorList = Singleton<UserStatus>.GetInstance().playerTheatreVisitor ?? new List<PlayerData.Friend>();
		// m_visitorList is kept because the cells and the visit button index into it through
		// ContentsNo.
		transform.SafeFind("ListVisitor/ScrollListBuilderBase").GetSafeComponent<ScrollListBuilder>().Build(m_visitorList.Count).SetCellSettingInitDelegate(OnSettingInitScrollList);
		TweenScale scale = GetComponent<TweenScale>();
		// The scale tween is optional. Without one, the dialog just appears.
		if (scale != null)
		{
			scale.PlayForward();
		}
	}

	private bool OnSettingInitScrollList(List<ScrollListBuilderObject> cellList_)
	{
		foreach (ScrollListBuilderObject cell in cellList_)
		{
			cell.Contents.AppendComponent<UIButtonCustom>();
			// ContentsNo is the index into m_visitorList, matching the count passed to Build.
			PlayerData.Friend visitor = m_visitorList[cell.ContentsNo];
			cell.Contents.ChangeLabel("LabelName", visitor.name);
			cell.Contents.ChangeLabel("LabelRank", "Rank:" + visitor.level);
			cell.AttachOnClickDelegate(cell.Contents.AccessComponent<UIButtonCustom>("VisitBtn").onClick, OnClickVisit);
		}
		return true;
	}

	public void OnClickVisit(ScrollListBuilderObject obj_)
	{
		TheatreController.FriendTheaterData friendTheaterData = new TheatreController.FriendTheaterData();
		// The visitor is taken from the list saved at open time, not read again from UserStatus.
		friendTheaterData.friendData = m_visitorList[obj_.ContentsNo];
		Singleton<TheaterComponent>.GetInstance().theatreCtrl.OnClickVisit(friendTheaterData);
	}

	public void OnClickBtnCancel()
	{
		gameObject.SetActive(false);
		// Closing hands control back to the theatre through the RETURN_MARKLIST mode.
		Singleton<TheaterComponent>.GetInstance().theatreCtrl.TheaterMode = TheatreController.THEATER_MODE.RETURN_MARKLIST;
	}
}
