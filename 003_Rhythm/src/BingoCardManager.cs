using System.Collections.Generic;

/// <summary>
/// Reply of bingocard/get_bingo_card_infomation: the cards' data, and the line and complete
/// rewards that request has just given.
/// </summary>
public class BingoCardManager
{
	public enum TYPE
	{
		NONE = 0,
		NOMAL = 1,
		EVENT = 2,
	}

	/// <summary>
	/// Task names sent in task_list.
	/// </summary>
	public enum REQUEST_TASK
	{
		REWARD_AND_UPDATE_INDEX,
		BINGO_CARD_DATA,
		REWARD_LINE,
		REWARD_COMPLETE,
		BINGO_CARD_COMPLETE_DATA,
	}

	public class RewardComplete
	{
		public int manager_mst_id;
		public List<AssetData.Asset> reward;
	}

	public List<BingoCardData> bingoCardData = new List<BingoCardData>();
	public List<BingoCardData.RewardBingoCardLine> rewardLine = new List<BingoCardData.RewardBingoCardLine>();
	public RewardComplete rewardComplete;
}
