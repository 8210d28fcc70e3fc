using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ログインボーナスの獲得ダイアログ。もらったアイテム（アイコン ItemIconTex0.. と名前 ItemNameLabel0..）を並べる。
/// </summary>
public class BonusGetDialogCtrl : SystemCtrlObject
{
	public void Setting(List<AssetData.Asset> itemList)
	{
		SearchBasicComponent();
		for (int i = 0; transform.Find("ItemBase" + i) != null; i++)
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
