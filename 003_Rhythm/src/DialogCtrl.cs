using UnityEngine;

/// <summary>
/// 劇場の汎用ダイアログ。メッセージ（決定だけ／閉じるだけ）と、購入アイテムの一覧を出す。
/// ボタン（決定・キャンセル・閉じる・夢石購入）を押すと閉じて、それぞれのコールバックを呼ぶ。
/// 部品は名前で探す（SystemCtrlObject）。
/// </summary>
public class DialogCtrl : SystemCtrlObject
{
	/// 一覧に並べるアイテム１つ分
	public class ItemFrameInfo
	{
		public string iconAssetName;
		public string msg;
		public string dispEp;
		public string dispStone;
	}

	/// 一覧に並べられるアイテムの数
	private const int ITEM_FRAME_MAX = 5;

	private EventDelegate.Callback m_positiveCallback;
	private EventDelegate.Callback m_negativeCallback;
	private EventDelegate.Callback m_closeCallback;
	private EventDelegate.Callback m_buyStoneCallback;

	/// <summary>
	/// Open does not reset the callbacks. Set them for each opening; they last until the next
	/// Close.
	/// </summary>
	public void SetPositiveCallback(EventDelegate.Callback cb)
	{
		m_positiveCallback = cb;
	}

	public void SetNegativeCallback(EventDelegate.Callback cb)
	{
		m_negativeCallback = cb;
	}

	public void SetCloseCallback(EventDelegate.Callback cb)
	{
		m_closeCallback = cb;
	}

	public void SetBuyStoneCallback(EventDelegate.Callback cb)
	{
		m_buyStoneCallback = cb;
	}

	/// 閉じるボタンだけのメッセージ
	public void OpenMessage(string title, string msg)
	{
		// Only the close button answers this message, so it needs the close callback.
		Open(title, msg, false, false, false);
	}

	/// 決定ボタンだけのメッセージ
	public void OpenMessagePositive(string title, string msg)
	{
		Open(title, msg, true, false, false);
	}

	/// キャンセルボタンだけのメッセージ
	public void OpenMessageNegative(string title, string msg)
	{
		Open(title, msg, false, true, false);
	}

	/// 決定・キャンセルのメッセージ
	public void OpenMessage2Button(string title, string msg)
	{
		Open(title, msg, true, true, false);
	}

	/// キャンセル・夢石購入のメッセージ
	public void OpenMessageBuyStone(string title, string msg)
	{
		Open(title, msg, false, true, false);
		// The button is turned on after Open, because Open hides it on every call.
		SetActiveObject<UIButton>("BtnBuyStone", true);
	}

	/// 閉じるボタンだけの縦長のメッセージ
	public void OpenMessageTall(string title, string msg)
	{
		Open(title, msg, false, false, false);
		// The tall sprite is turned on after Open, because Open hides it on every call.
		SetActiveObject<UISprite>("DialogBaseTallSpr", true);
	}

	/// <summary>
	/// The items to buy with the emotion points and stones before, spent and left.
	/// </summary>
	public void OpenItemList(string title, string msg, int epNow, int epPrice, int epAfter, int stoneNow, int stonePrice, int stoneAfter, ItemFrameInfo[] items)
	{
		Open(title, msg, true, true, true);
		ChangeLabel("EpNowLabel", epNow.ToString());
		ChangeLabel("EpPriceLabel", epPrice.ToString());
		ChangeLabel("EpAfterLabel", epAfter.ToString());
		ChangeLabel("StoneNowLabel", stoneNow.ToString());
		ChangeLabel("StonePriceLabel", stonePrice.ToString());
		ChangeLabel("StoneAfterLabel", stoneAfter.ToString());
		// At most ITEM_FRAME_MAX items are shown. Extra entries are ignored, and a null entry
		// leaves its frame hidden.
		for (int i = 0; i < ITEM_FRAME_MAX; i++)
		{
			bool isUse = i < items.Length && items[i] != null;
			SetActiveObject<SystemSearchObject>("ItemFrame" + i, isUse);
			if (!isUse)
			{
				continue;
			}
			ChangeTexture("ItemIconTex" + i, items[i].iconAssetName);
			ChangeLabel("ItemMsgLabel" + i, items[i].msg);
			// A missing price shows an empty label.
			ChangeLabel("ItemEpLabel" + i, items[i].dispEp ?? string.Empty);
			ChangeLabel("ItemStoneLabel" + i, items[i].dispStone ?? string.Empty);
		}
	}

	protected void Open(string title, string msg, bool isPositive, bool isNegative, bool isItemList)
	{
		gameObject.SetActive(true);
		ChangeLabel("LabelTitle", title);
		ChangeLabel("LabelMsg", msg);
		SetActiveObject<UIButton>("BtnPositive", isPositive);
		SetActiveObject<UIButton>("BtnNegative", isNegative);
		SetActiveObject<SystemSearchObject>("ItemListBase", isItemList);
		// Every Open hides the extras of the other variants, so one opening's layout never carries
		// into the next.
		SetActiveObject<UIButton>("BtnBuyStone", false);
		SetActiveObject<UISprite>("DialogBaseTallSpr", false);
	}

	public void OnClickPositive()
	{
		Close(m_positiveCallback);
	}

	public void OnClickNegative()
	{
		Close(m_negativeCallback);
	}

	public void OnClickClose()
	{
		Close(m_closeCallback);
	}

	public void OnClickBuyStone()
	{
		Close(m_buyStoneCallback);
	}

	/// <summary>
	/// Hides the dialog and forgets every callback before running the chosen one, so it may open
	/// the dialog again with new ones.
	/// </summary>
	protected virtual void Close(EventDelegate.Callback cb)
	{
		gameObject.SetActive(false);
		m_positiveCallback = null;
		m_negativeCallback = null;
		m_closeCallback = null;
		m_buyStoneCallback = null;
		if (cb != null)
		{
			cb();
		}
	}
}
