/// <summary>
/// The user's side of the collection tree: how many of each key medal are held. Index 0 to 6 are
/// the character medals, 7 to 9 bronze, silver and gold.
/// </summary>
public class CastTreeUserData
{
	private static readonly ItemData.TREE_KEY_ID[] MEDAL_ID =
	{
		ItemData.TREE_KEY_ID.CHARA_1, ItemData.TREE_KEY_ID.CHARA_2, ItemData.TREE_KEY_ID.CHARA_3,
		ItemData.TREE_KEY_ID.CHARA_4, ItemData.TREE_KEY_ID.CHARA_5, ItemData.TREE_KEY_ID.CHARA_6,
		ItemData.TREE_KEY_ID.CHARA_7, ItemData.TREE_KEY_ID.COMMON_1, ItemData.TREE_KEY_ID.COMMON_2,
		ItemData.TREE_KEY_ID.COMMON_3
	};

	public int[] medalNum = new int[MEDAL_ID.Length];

	/// <summary>
	/// Counts the medals in the user's item stock.
	/// </summary>
	public void Setting()
	{
		for (int i = 0; i < MEDAL_ID.Length; i++)
		{
			medalNum[i] = Singleton<UserStatus>.GetInstance().GetItemStockNumByMstId((int)MEDAL_ID[i]);
		}
	}
}
