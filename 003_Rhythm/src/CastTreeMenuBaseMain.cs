using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene root of the collection tree menu. Its badge shows while some locked reward of a tree can
/// be unlocked with the medals held, until the menu has been opened on that many.
/// </summary>
public class CastTreeMenuBaseMain : SystemCtrlBase
{
	private const string PREFS_KEY_SEEN = "cast_tree_menu_dct_seen";

	public static bool CheckBadgeDCTCollection()
	{
		return CountUnlockableCell() > PlayerPrefs.GetInt(PREFS_KEY_SEEN, 0);
	}

	public static void BadgeOffDCTCollection()
	{
		PlayerPrefs.SetInt(PREFS_KEY_SEEN, CountUnlockableCell());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Cells whose reward is not earned yet and whose every key medal is held in number.
	/// </summary>
	private static int CountUnlockableCell()
	{
		List<CollectionTreeData> treeList = CollectionTreeData.GetCollectionTreeDataList();
		if (treeList == null)
		{
			return 0;
		}
		Dictionary<int, int> medalNum = new Dictionary<int, int>();
		int count = 0;
		foreach (CollectionTreeData tree in treeList)
		{
			if (tree == null)
			{
				continue;
			}
			foreach (List<FolderTreeCellState> group in tree.folderTreeCellStateGroupHash.Values)
			{
				foreach (FolderTreeCellState cell in group)
				{
					if (cell.reward == null || cell.reward.user_data != null || cell.lock_key_asset == null || cell.lock_key_asset.Count == 0)
					{
						continue;
					}
					bool isEnough = true;
					foreach (AssetData.Asset key in cell.lock_key_asset)
					{
						if (!medalNum.ContainsKey(key.assetId))
						{
							medalNum[key.assetId] = Singleton<UserStatus>.GetInstance().GetItemStockNumByMstId(key.assetId);
						}
						isEnough &= medalNum[key.assetId] >= key.assetNum;
					}
					if (isEnough)
					{
						count++;
					}
				}
			}
		}
		return count;
	}
}
