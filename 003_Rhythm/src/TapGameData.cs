/*
 * Holds a tap game's reward data plus two ids. It reads the four reward slots in the order
 * combo_1, combo_2, combo_3, solo, skipping any slot with asset_type 0, and all four slots must be
 * non-null.
 */
using System.Collections.Generic;

public class TapGameData
{
	public List<Combo> GetTapGameRewardList()
	{
		List<Combo> list = new List<Combo>();
		if (tapGameRewardData.combo_1.asset_type != 0)
		{
			list.Add(tapGameRewardData.combo_1);
		}
		if (tapGameRewardData.combo_2.asset_type != 0)
		{
			list.Add(tapGameRewardData.combo_2);
		}
		if (tapGameRewardData.combo_3.asset_type != 0)
		{
			list.Add(tapGameRewardData.combo_3);
		}
		if (tapGameRewardData.solo.asset_type != 0)
		{
			list.Add(tapGameRewardData.solo);
		}

		return list;
	}

	/// <summary>
	/// Sums asset_num over the kept slots of the given type. For example, combo_1 of type 2 with 5
	/// and solo of type 2 with 3 give 8, and type 0 always gives 0.
	/// </summary>
	public int GetAllPoint(int assetType)
	{
		List<Combo> list = new List<Combo>();
		if (tapGameRewardData.combo_1.asset_type != 0)
		{
			list.Add(tapGameRewardData.combo_1);
		}
		if (tapGameRewardData.combo_2.asset_type != 0)
		{
			list.Add(tapGameRewardData.combo_2);
		}
		if (tapGameRewardData.combo_3.asset_type != 0)
		{
			list.Add(tapGameRewardData.combo_3);
		}
		if (tapGameRewardData.solo.asset_type != 0)
		{
			list.Add(tapGameRewardData.solo);
		}

		int point = 0;
		for(int i = 0; i < list.Count; i++)
		{
			if(list[i].asset_type == assetType)
			{
				point = point + list[i].asset_num;
			}
		}

		return point;
	}

	public TapGameRewardData tapGameRewardData;

	public int tapGameSpendUserLogId;

	public int tapGameSoloEffect;
}
