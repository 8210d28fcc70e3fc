using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Friend screen of the "etc" menu. Each tab asks the server for its list when opened: the friends, the requests
/// received, the requests sent, and the players found (recommended, by name or by public id). A row's button sends its
/// order; the result is shown in the dialog and the list drawn again from what the request manager then holds.
/// </summary>
public class FriendMainController : MonoBehaviour
{
	/// <summary>
	/// Which friend list the screen opens on.
	/// </summary>
	public enum INFO_MODE
	{
		HAVE,		// フレンド
		ACCEPT,		// 届いた申請
		REQUEST,	// 送った申請
		SEARCH,		// フレンド検索
	}

	/// Tab button and none label text of each INFO_MODE, in its order.
	private static readonly string[] TAB_NAME = { "FriendTab", "AcceptTab", "RequestTab", "SearchTab" };
	private static readonly string[] NONE_TEXT = { "フレンドはいません", "届いている申請はありません", "申請中のユーザーはいません", "ユーザーが見つかりませんでした" };

	private MenuCommonDisp m_menuDisp = null;
	private SimpleDialogCtrl m_dialog = null;
	private ScrollListBuilder m_scrollView;
	private UILabel m_noneLabel;
	private Transform m_searchBase;
	private UIInput m_inputName;
	private UIInput m_inputId;

	private INFO_MODE m_infoMode;
	private List<PlayerData.Friend> m_friendList;

	private void Awake()
	{
		m_menuDisp = GameObject.Find("MenuCommonDisp").transform.GetSafeComponent<MenuCommonDisp>();
		m_dialog = GameObject.Find("DialogPanelSimple").transform.FindChild("Dialog").GetSafeComponent<SimpleDialogCtrl>();
		m_scrollView = transform.SafeFind("ListFriend/ScrollListBuilderBase").GetSafeComponent<ScrollListBuilder>();
		m_noneLabel = transform.SafeFind("NoneLabel").GetSafeComponent<UILabel>();
		m_searchBase = transform.SafeFind("SearchBase");
		m_inputName = m_searchBase.SafeFind("InputName").GetSafeComponent<UIInput>();
		m_inputId = m_searchBase.SafeFind("InputId").GetSafeComponent<UIInput>();
	}

	private void Start()
	{
		m_menuDisp.Init(false,true,true,true);
		m_menuDisp.InitTitle(true, "フレンド", true);
		ChangeMode(Singleton<EtcMenuData>.GetInstance().currentModeByFriend);
	}

	/// <summary>
	/// フレンド・届いた申請・送った申請・検索のタブ
	/// </summary>
	public void OnClickTab()
	{
		ChangeMode((INFO_MODE)System.Array.IndexOf(TAB_NAME, UIButton.current.name));
	}

	private void ChangeMode(INFO_MODE mode)
	{
		m_infoMode = mode;
		m_searchBase.gameObject.SetActive(mode == INFO_MODE.SEARCH);
		RequestManager rm = MonoSingleton<RequestManager>.GetInstance();
		switch (mode)
		{
		case INFO_MODE.HAVE:
			rm.RequestPlayerFriends(false, true);
			break;
		case INFO_MODE.ACCEPT:
			rm.RequestPlayerAcceptFriends(false, true);
			break;
		case INFO_MODE.REQUEST:
			rm.RequestPlayerRequestFriends(true);
			break;
		case INFO_MODE.SEARCH:
			rm.RequestFindAutoFriends();
			break;
		}
		StartCoroutine(WaitRequest(DispList));
	}

	/// <summary>
	/// 名前で検索
	/// </summary>
	public void OnClickSearchName()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestFindFriendsByName(m_inputName.value);
		StartCoroutine(WaitRequest(DispList));
	}

	/// <summary>
	/// IDで検索
	/// </summary>
	public void OnClickSearchId()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestFindFriendByPublicId(m_inputId.value);
		StartCoroutine(WaitRequest(DispList));
	}

	private IEnumerator WaitRequest(EventDelegate.Callback finished)
	{
		while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
		{
			yield return null;
		}
		finished();
	}

	/// <summary>
	/// The current tab's list as the request manager holds it; the none label stands in for an empty one.
	/// </summary>
	private void DispList()
	{
		UserStatus status = Singleton<UserStatus>.GetInstance();
		List<PlayerData.Friend>[] lists = { status.playerFriends, status.playerAcceptFriends, status.playerRequestFriends, status.findFriends };
		m_friendList = lists[(int)m_infoMode] ?? new List<PlayerData.Friend>();
		m_noneLabel.text = NONE_TEXT[(int)m_infoMode];
		m_noneLabel.gameObject.SetActive(m_friendList.Count == 0);
		m_scrollView.Build(m_friendList.Count).SetCellSettingInitDelegate(OnSettingInitScrollList);
	}

	private bool OnSettingInitScrollList(List<ScrollListBuilderObject> cellList_)
	{
		foreach (ScrollListBuilderObject cell in cellList_)
		{
			cell.Contents.AppendComponent<UIButtonCustom>();
			PlayerData.Friend friend = m_friendList[cell.ContentsNo];
			cell.Contents.ChangeTexture("IconTex", friend.iconS);
			cell.Contents.ChangeLabel("LabelName", friend.name);
			cell.Contents.ChangeLabel("LabelRank", "Rank:" + friend.level);
			cell.Contents.ChangeLabel("LabelMsg", friend.message);
			SetButton(cell, "DelBtn", INFO_MODE.HAVE, OnClickDel);
			SetButton(cell, "AcceptBtn", INFO_MODE.ACCEPT, OnClickAccept);
			SetButton(cell, "RejectBtn", INFO_MODE.ACCEPT, OnClickReject);
			SetButton(cell, "CancelBtn", INFO_MODE.REQUEST, OnClickCancel);
			SetButton(cell, "RequestBtn", INFO_MODE.SEARCH, OnClickRequest);
		}
		return true;
	}

	/// <summary>
	/// A row's button is shown on its own tab only.
	/// </summary>
	private void SetButton(ScrollListBuilderObject cell, string name, INFO_MODE mode, ScrollListBuilderObject.OnClickDelegate cb)
	{
		cell.Contents.SetActiveObject<UIButtonCustom>(name, m_infoMode == mode);
		cell.AttachOnClickDelegate(cell.Contents.AccessComponent<UIButtonCustom>(name).onClick, cb);
	}

	private List<ulong> GetIds(ScrollListBuilderObject obj_)
	{
		return new List<ulong> { m_friendList[obj_.ContentsNo].id };
	}

	private void OnClickDel(ScrollListBuilderObject obj_)
	{
		string name = m_friendList[obj_.ContentsNo].name;
		MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendDel(GetIds(obj_));
		StartCoroutine(WaitRequest(() => DispResult("フレンド解除", Singleton<UserStatus>.GetInstance().orderFriendDel[0], name, " さんを\nフレンドから外しました。")));
	}

	private void OnClickAccept(ScrollListBuilderObject obj_)
	{
		string name = m_friendList[obj_.ContentsNo].name;
		MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendAccept(GetIds(obj_));
		StartCoroutine(WaitRequest(() => DispResult("フレンド承認", Singleton<UserStatus>.GetInstance().orderFriendAdmit[0], name, " さんと\nフレンドになりました。")));
	}

	private void OnClickReject(ScrollListBuilderObject obj_)
	{
		string name = m_friendList[obj_.ContentsNo].name;
		MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendReject(GetIds(obj_));
		StartCoroutine(WaitRequest(() => DispResult("フレンド申請", Singleton<UserStatus>.GetInstance().orderFriendReject[0], name, " さんの\nフレンド申請を断りました。")));
	}

	/// <summary>
	/// The request manager keeps no result of a cancel; it asks the sent list again, which is drawn.
	/// </summary>
	private void OnClickCancel(ScrollListBuilderObject obj_)
	{
		MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendCancel(GetIds(obj_));
		StartCoroutine(WaitRequest(DispList));
	}

	private void OnClickRequest(ScrollListBuilderObject obj_)
	{
		string name = m_friendList[obj_.ContentsNo].name;
		MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendReq(GetIds(obj_), PlayerData.FRIEND_REQ_STAT.SEARCH);
		StartCoroutine(WaitRequest(() => DispResult("フレンド申請", Singleton<UserStatus>.GetInstance().orderFriendReq[0], name, " さんに\nフレンド申請を送りました。")));
	}

	private void DispResult(string title, OrderData.FRIEND_RESULT result, string name, string success)
	{
		string msg;
		switch (result)
		{
		case OrderData.FRIEND_RESULT.SUCCESS:
			msg = name + success;
			break;
		case OrderData.FRIEND_RESULT.ALREADY:
			msg = "既にフレンドのユーザーです。";
			break;
		case OrderData.FRIEND_RESULT.REQUESTED:
			msg = "既にフレンド申請済みです。";
			break;
		case OrderData.FRIEND_RESULT.OVER_BY_SELF:
			msg = "フレンド数がMAXです。";
			break;
		case OrderData.FRIEND_RESULT.OVER_BY_FRIEND:
			msg = name + " さんのフレンド数が\nMAXです。";
			break;
		case OrderData.FRIEND_RESULT.NO:
			msg = "既に処理済みです。\n一覧を更新してください。";
			break;
		default:
			msg = "エラーが発生しました。通信環境の良い場所で再度お試しください。";
			break;
		}
		m_dialog.Open(title, msg, SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), true);
		DispList();
	}
}
