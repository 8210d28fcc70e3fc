using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 夢石購入の一覧ダイアログ。商品を並べ、購入ボタン（BuyBtn0, BuyBtn1, ...）で BUY、キャンセルで CANCEL、
/// ResumeClose で RESUME の結果をショップ（ShopDialogCtrl.OnFinishedJewel）に知らせる。
/// 購入を選んでもダイアログは開いたままで、購入が済むとショップが ResumeClose で閉じる。
/// </summary>
public class JewelDialogCtrl : SystemCtrlObject
{
	/// 一覧の商品１つ分
	public class ShopItemData
	{
		public AssetData.Asset asset;
		public string assetName;
		public int price;
		public string name;
		/// セール期間（無い時は null）
		public string saleTime;
		/// おまけ（無い時は null）
		public AssetData.Asset bonusAsset;
		/// 追加のポイント数
		public int assetAppendNum;
		/// 残りの購入可能数
		public int num;
	}

	public enum RESULT
	{
		BUY,		// 購入
		CANCEL,		// キャンセル
		RESUME,		// 購入後に閉じた
	}

	public RESULT result = RESULT.CANCEL;
	/// 購入を選んだ商品の番号
	public int listIdx = -1;

	private ShopDialogCtrl m_owner;

	public void Setting(ShopDialogCtrl owner, List<ShopItemData> itemList)
	{
		m_owner = owner;
		listIdx = -1;
		gameObject.SetActive(true);
		// Up to the items, and past them the scene's own numbered objects (a placeholder scene has none of its own).
		for (int i = 0; i < itemList.Count || transform.Cast<Transform>().Any(c => c.name == "ItemBase" + i); i++)
		{
			bool isUse = i < itemList.Count;
			AccessItem(i).gameObject.SetActive(isUse);
			if (!isUse)
			{
				continue;
			}
			ChangeLabel("ItemNameLabel" + i, itemList[i].name);
			ChangeLabel("ItemPriceLabel" + i, "￥" + itemList[i].price);
			ChangeTexture("ItemIconTex" + i, itemList[i].assetName);
		}
	}

	private Transform AccessItem(int i)
	{
		return transform.Find("ItemBase" + i);
	}

	/// <summary>
	/// For the buy buttons: the number is taken from the button's name ("BuyBtn2" is 2).
	/// </summary>
	public void OnClickBuy()
	{
		listIdx = int.Parse(UIButton.current.name.Substring("BuyBtn".Length));
		result = RESULT.BUY;
		m_owner.OnFinishedJewel();
	}

	public void OnClickCancel()
	{
		Finish(RESULT.CANCEL);
	}

	public void ResumeClose()
	{
		Finish(RESULT.RESUME);
	}

	private void Finish(RESULT result_)
	{
		result = result_;
		gameObject.SetActive(false);
		if (m_owner != null)
		{
			m_owner.OnFinishedJewel();
		}
	}
}
