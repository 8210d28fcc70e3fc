/*
 * Lists the player's stocked items of one type and lets the user use one, then shows a
 * before-and-after result panel. Open caches UI parts on first call, stores texts and callbacks
 * and orders an item list request. The request callback filters the item stock by type, clones one
 * row per item, then calls the one-argument Open with the finish callback. A use press parses the
 * row index from the button name, checks a STAFF limit, snapshots the current value and orders a
 * use request. Its callback fills the result panel, decrements the local count and shrinks the
 * list, whose finish handler then opens the result panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ValraLix;

/// <summary>
/// アイテム使用ダイアログ
/// </summary>
public class ItemUseDialogCtrl : CommonDialogCtrl
{
	#region variable
	// callback
	private EventDelegate.Callback m_finishCallback;
	/// <summary>
	/// Called from Term when the use check failed; may be null.
	/// </summary>
	private EventDelegate.Callback m_errorCallback;

	// target
	private ItemData.TYPE m_targetType;
	private List<ItemData> m_itemList;
	private ItemData m_targetItem;
	/// <summary>
	/// Indexes both m_itemList and m_contentsList, which are built in the same order, so one index
	/// picks the data and its row.
	/// </summary>
	private int m_targetIdx;

	// actionDialog
	private UILabel m_titleLabel;
	private UILabel m_messageLabel;
	private UIPanel m_scrollPanel;
	private TweenScale m_dialogScale;

	// resultDialog
	private UILabel m_resultTitleLabel;
	private UILabel m_resultMessageLabel;
	private UILabel m_resultValueLabel;
	private UILabel m_resultNumLabel;
	private TweenScale m_resultDialogScale;

	private List<GameObject> m_contentsList;
	private RequestCtrl m_requestCtrl;


	// set
	private string m_titleSet;
	private string m_messageSet;
	private string m_resultSet;
	/// <summary>
	/// Value before and after the use, filled by CheckValue and shown as old → new on the result
	/// panel.
	/// </summary>
	private int m_prevValue;
	private int m_newValue;

	// use
	private bool m_isUse;
	/// <summary>
	/// Blocks repeated presses while a request or tween is pending; cleared by Open and when the
	/// result panel opens.
	/// </summary>
	public bool isBtnClick;
	private UILabel m_noneLabel;
	private bool m_isError;
	#endregion


	#region property
	#endregion property


	#region public
	public bool IsUse { get { return m_isUse; } }

	public void Open(string title_, string message_, string result_, ItemData.TYPE type_, EventDelegate.Callback cb_ = null, EventDelegate.Callback ecb_ = null)
	{
		// m_requestCtrl doubles as the first-call marker: all list-panel references are looked up
		// together only once.
		if (m_requestCtrl == null)
		{
			m_dialogScale = ValraLix.Extensions.GetSafeComponent<TweenScale>(
				Extensions.SafeFind(this.transform, "DialogPanel/InfoDialogBase"));

			m_titleLabel = ValraLix.Extensions.GetSafeComponent<UILabel>(
				Extensions.SafeFind(m_dialogScale.transform, "TitleLabel"));

			m_messageLabel = ValraLix.Extensions.GetSafeComponent<UILabel>(
				Extensions.SafeFind(m_dialogScale.transform, "MsgLabel"));

			m_scrollPanel = ValraLix.Extensions.GetSafeComponent<UIPanel>(
				Extensions.SafeFind(m_dialogScale.transform, "ScrollPanel"));

			m_requestCtrl = ValraLix.Extensions.GetSafeComponent<RequestCtrl>(
				Extensions.SafeFind(this.transform, "RequestCtrl"));

			// none
			Transform noneTr = m_dialogScale.transform.Find("NoneLabel");
			if (noneTr != null)
			{
				m_noneLabel = ValraLix.Extensions.GetSafeComponent<UILabel>(noneTr);
				m_noneLabel.gameObject.SetActive(false);
			}
		}

		m_isUse = false;
		m_isError = false;
		m_finishCallback = cb_;
		m_errorCallback = ecb_;

		m_titleSet   = title_;
		m_messageSet = message_;
		m_resultSet  = result_;
		m_targetType = type_;

		// setting
		m_titleLabel.text   = m_titleSet;
		m_messageLabel.text = m_messageSet;

		// 最新情報の取得
		m_requestCtrl.OrderRequest(RequestOrderItemList, RequestCallbackItemList, true);

		// tween setting
		EventDelegate.Set(m_dialogScale.onFinished, OnFinishedCloseTweenItemList);
		this.gameObject.transform.gameObject.SetActive(true);

		isBtnClick = false;
	}

	public void RequestOrderItemList()
	{
		RequestManager.GetInstance().RequestItemList(false, true, true);
	}

	public void RequestCallbackItemList()
	{
		SettingTargetItemList();
		SettingDialogItemList();

		Open(m_finishCallback);
	}


	// 対象アイテム設定
	private void SettingTargetItemList()
	{
		// Rebuilt on every open, keeping only stock entries whose type matches the dialog's target
		// type.
		m_itemList = new List<ItemData>();
		foreach(ItemData itemData in UserStatus.GetInstance().itemStock)
		{
			if(itemData.type != this.m_targetType) continue;
			m_itemList.Add(itemData);
		}
	}

	// ダイアログのアイテム設定
	private void SettingDialogItemList()
	{
		Transform base_ = Extensions.SafeFind(m_scrollPanel.transform, "ItemContentsBase");
		m_contentsList = new List<GameObject>();

		// Instantiate
		float h = 133f;
		for(int i = 0; i < m_itemList.Count; i++)
		{
			ItemData item = m_itemList[i];

			GameObject obj = (GameObject)GameObject.Instantiate(base_.gameObject);
			obj.transform.parent = m_scrollPanel.transform;
			obj.transform.localPosition = new Vector3(0f, h, 0f);
			h -= 133f;
			obj.transform.localScale = Vector3.one;

			// テクスチャ
			UITexture tex = Extensions.GetSafeComponent<UITexture>(
				Extensions.SafeFind(obj.transform, "IconTex"));
			new TextureAssetCallBack(ref tex, item.fileIconS, null);

			// name
			UILabel label = Extensions.GetSafeComponent<UILabel>(
				Extensions.SafeFind(obj.transform, "NameLabel"));
			label.text = item.name;

			// flavor
			Extensions.SafeFind(obj.transform, "FlavorLabel").gameObject.SetActive(false);

			UILabel label3 = Extensions.GetSafeComponent<UILabel>(
				Extensions.SafeFind(obj.transform, "NumBase/NumLabel"));
			label3.text = item.num.ToString();

			// txt
			if(item.num <= 0 )
			{
				// 使用不可
				UIButtonCustom btn = Extensions.GetSafeComponent<UIButtonCustom>(
					Extensions.SafeFind(obj.transform, "UseBtn"));
				btn.enabled = false;

				UISprite btnSp = Extensions.GetSafeComponent<UISprite>(
					Extensions.SafeFind(btn.transform, "ButtonImage"));
				DorviTra.GetInstance().ChangeSpriteNGUINoFit(btnSp, "layout_button_black");

				UILabel btnLabel = Extensions.GetSafeComponent<UILabel>(
					Extensions.SafeFind(btnSp.transform, "ButtonLabel"));
				btnLabel.color = DorviTra.GetInstance().Color(197, 197, 197, 255);
			}
			else
			{
				UIButtonCustom btn = Extensions.GetSafeComponent<UIButtonCustom>(
					Extensions.SafeFind(obj.transform, "UseBtn"));
				// Row 2's button becomes UseBtn_2; OnClickUse and RequestCallbackItemUse rely on
				// this name to find the row.
				btn.transform.name += "_" + i.ToString();
			}

			obj.SetActive(true);
			m_contentsList.Add(obj);
		}

		// With no matching items the empty-list label is shown instead.
		if(m_contentsList.Count == 0 && m_noneLabel != null)
		{
			m_noneLabel.gameObject.SetActive(true);
		}
	}

	// 後処理
	private void Term()
	{
		// Destroys every cloned row, then runs the error callback once, clearing the flag first.
		foreach(GameObject obj in m_contentsList)
		{
			GameObject.Destroy(obj);
		}
		Debug.Log("Term ItemUseDialog");

		if(m_isError)
		{
			m_isError = false;
			if(m_errorCallback != null)
			{
				m_errorCallback();
			}
		}
	}

	/// <summary>
	/// 使用可能かどうか
	/// </summary>
	private bool CheckUse()
	{
		// Returns true, meaning the use is blocked, only for STAFF when adding the asset's value
		// would pass the send limit; sent 8, value 3, max 10 gives 11 > 10. Every other type
		// returns false.
		switch(m_targetType)
		{
		case ItemData.TYPE.JEWEL		: break;
		case ItemData.TYPE.HEAL			: break;
		case ItemData.TYPE.GACHA_TICKET	: break;
		case ItemData.TYPE.POINT_UP		: break;
		case ItemData.TYPE.STAFF		:
			MasterData.AssetMst assetMst = MasterStatus.GetInstance().GetAssetMst(m_targetItem.mstId);
			int asValue = assetMst.value;

			PlayerData.State state = UserStatus.GetInstance().playerState;
			if(state.giftSendNum + asValue > state.giftMaxSendNum)
				return true;
			break;
		case ItemData.TYPE.CARD_HAVE	: break;
		}
		return false;
	}

	public void OnClickUse()
	{
		if(isBtnClick) return;

		// The current tweener's parent is read as the pressed button, named UseBtn_<i>; splitting
		// on the underscore char and parsing the second part gives the row index, so UseBtn_2
		// yields 2.
		int idx = int.Parse(UITweener.current.transform.parent.name.Split("_"[0])[1]);
		m_targetItem = m_itemList[idx];
		m_targetIdx = idx;

		m_isError = CheckUse();

		// A blocked use closes the list like cancel; because m_isError stays set, Term then runs
		// the error callback.
		if(m_isError)
		{
			OnClickCancel();
		}
		else
		{
			// Snapshots the value before the request so the result can show old → new.
			CheckValue(false);

			m_requestCtrl.OrderRequest(RequestOrderItemUse, RequestCallbackItemUse, true);
			isBtnClick = true;
		}
	}

	/// <summary>
	/// isNew_ picks which field to fill; JEWEL and HEAL read localSp, STAFF reads giftSendNum, and
	/// other types leave 0.
	/// </summary>
	private void CheckValue(bool isNew_)
	{
		if(isNew_)
		{
			m_newValue = 0;
			switch(m_targetType)
			{
			case ItemData.TYPE.JEWEL		: m_newValue = UserStatus.GetInstance().playerState.localSp; break;
			case ItemData.TYPE.HEAL			: m_newValue = UserStatus.GetInstance().playerState.localSp; break;
			case ItemData.TYPE.GACHA_TICKET	: break;
			case ItemData.TYPE.POINT_UP		: break;
			case ItemData.TYPE.STAFF		: m_newValue = UserStatus.GetInstance().playerState.giftSendNum; break;
			case ItemData.TYPE.CARD_HAVE	: break;
			}
		}
		else
		{
			m_prevValue = 0;
			switch(m_targetType)
			{
			case ItemData.TYPE.JEWEL		: m_prevValue = UserStatus.GetInstance().playerState.localSp; break;
			case ItemData.TYPE.HEAL			: m_prevValue = UserStatus.GetInstance().playerState.localSp; break;
			case ItemData.TYPE.GACHA_TICKET	: break;
			case ItemData.TYPE.POINT_UP		: break;
			case ItemData.TYPE.STAFF		: m_prevValue = UserStatus.GetInstance().playerState.giftSendNum; break;
			case ItemData.TYPE.CARD_HAVE	: break;
			}
		}
	}

	/// <summary>
	/// Runs when the list finishes shrinking after a use: the rows are torn down, then the result
	/// panel scales in.
	/// </summary>
	public void OnFinishedTweenItemList()
	{
		Term();
		if(m_isUse)
		{
			m_resultDialogScale.enabled = true;
			m_resultDialogScale.transform.gameObject.SetActive(true);
			m_resultDialogScale.PlayForward();

			// Re-enables presses so Decide on the result panel works.
			isBtnClick = false;
		}
	}

	public void RequestOrderItemUse()
	{
		RequestManager.GetInstance().RequestOrderUseItem(m_targetItem.mstId, 1, false, true, true);
		RequestManager.GetInstance().RequestPlayerBasic (true, true, true);
	}

	public void RequestCallbackItemUse()
	{

		m_isUse = true;
		// Result panel references are looked up on the first successful use only, so OnClickDecide
		// relies on a use having finished.
		if(m_resultDialogScale == null)
		{
			m_resultDialogScale = ValraLix.Extensions.GetSafeComponent<TweenScale>(
                Extensions.SafeFind(this.transform, "DialogPanel/ResultDialogBase"));

			m_resultTitleLabel = ValraLix.Extensions.GetSafeComponent<UILabel>(
                Extensions.SafeFind(m_resultDialogScale.transform, "TitleLabel"));

            m_resultMessageLabel = ValraLix.Extensions.GetSafeComponent<UILabel>(
                Extensions.SafeFind(m_resultDialogScale.transform, "MsgLabel"));

			m_resultValueLabel = ValraLix.Extensions.GetSafeComponent<UILabel>(
				Extensions.SafeFind(m_resultDialogScale.transform, "ResultValueLabel"));

			m_resultNumLabel   = ValraLix.Extensions.GetSafeComponent<UILabel>(
                Extensions.SafeFind(m_resultDialogScale.transform, "ResultNumLabel"));
		}

		CheckValue(true);
		m_resultTitleLabel.text = m_titleSet + "完了";
		m_resultMessageLabel.text = m_resultSet;

		string resultV = "[F08C00]";
		// CHAT_ITEM shows no value line, only the count line.
		if(m_targetType != ItemData.TYPE.CHAT_ITEM)
		{
			m_resultValueLabel.gameObject.SetActive(true);
			// Bracketed hex codes are colour tags: the title and old value use the first colour,
			// the new value the second.
			m_resultValueLabel.text = "[343434]" + m_targetItem.unitTitle + "：" + m_prevValue.ToString() + m_targetItem.unitValue + "→" + resultV + m_newValue.ToString() + m_targetItem.unitValue;
		}
		else
		{
			m_resultValueLabel.gameObject.SetActive(false);
		}

		// The text is built from num before the decrement; 3 is shown as 3 → 2, then num becomes 2
		// so the row label below matches.
		m_resultNumLabel.text = "[343434]" + m_targetItem.name + "：" + m_targetItem.num.ToString() + "→[47A8EA]" + (m_targetItem.num - 1).ToString();
		m_targetItem.num--;

		ItemData data = m_targetItem;
		GameObject obj = m_contentsList[m_targetIdx];

		// 変更反映
		UILabel label3 = Extensions.GetSafeComponent<UILabel>(
				Extensions.SafeFind(obj.transform, "NumBase/NumLabel"));
		label3.text = data.num.ToString();

		if(data.num <= 0 )
		{
			// Stocked rows had their button renamed at build time, so the lookup uses
			// UseBtn_<idx>.
			UIButtonCustom btn = Extensions.GetSafeComponent<UIButtonCustom>(
				Extensions.SafeFind(obj.transform, "UseBtn_" + m_targetIdx.ToString()));
			btn.enabled = false;

			UISprite btnSp = Extensions.GetSafeComponent<UISprite>(
				Extensions.SafeFind(btn.transform, "ButtonImage"));
			DorviTra.GetInstance().ChangeSpriteNGUINoFit(btnSp, "layout_button_black");

			UILabel btnLabel = Extensions.GetSafeComponent<UILabel>(
				Extensions.SafeFind(btnSp.transform, "ButtonLabel"));
			btnLabel.color = DorviTra.GetInstance().Color(197, 197, 197, 255);
		}


		// tween切り替え
		EventDelegate.Set(m_dialogScale.onFinished, OnFinishedTweenItemList);
		m_dialogScale.PlayReverse();

	}	

	/// キャンセルボタン押下
	public void OnClickCancel()
	{
		if(isBtnClick) return;

		m_dialogScale.PlayReverse();
		isBtnClick = true;
	}

	public void OnFinishedCloseTweenItemList()
	{
		// value.x of 0 means fully shrunk, so the end of the opening tween is ignored.
		if(m_dialogScale.value.x == 0.0f)
		{
			Term();

			OnCloseDialog();
		}
	}

	/// 決定ボタン押下押下
	public void OnClickDecide()
	{
		if(isBtnClick) return;

		m_resultDialogScale.PlayReverse();
		isBtnClick = true;
	}

	public void OnFinishedCloseTweenItemUse()
	{
		// Closes only once the result panel has fully shrunk.
		if(m_resultDialogScale.value.x == 0.0f)
		{
			OnCloseDialog();
		}
	}
	#endregion
}
