using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// ログインボーナスの獲得ダイアログ。もらったアイテム（アイコン ItemIconTex0.. と名前 ItemNameLabel0..）を並べる。
/// </summary>
public class BonusGetDialogCtrl : SystemCtrlObject
{
	public void Setting(List<AssetData.Asset> itemList)
	{
		SearchBasicComponent();
		// Up to the items, and past them the scene's own numbered objects (a placeholder scene has none of its own).
		for (int i = 0; i < itemList.Count || transform.Cast<Transform>().Any(c => c.name == "ItemBase" + i); i++)
		{
			bool isUse = i < itemList.Count;
			transform.Find("ItemBase" + i).gameObject.SetActive(isUse);
			if (!isUse)
			{
				continue;
			}
			AssetData.Asset asset = itemList[i];
			ChangeTexture("ItemIconTex" + i, asset.fileIconS);
			ChangeLabel("ItemNameLabel" + i, Singleton<ValreTo>.GetInstance().GetNameFromLocalMaster(asset.AssetType, asset.assetId) + " x" + asset.assetNum + asset.unitString);
		}
	}
}
