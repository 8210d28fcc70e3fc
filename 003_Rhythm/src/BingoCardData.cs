using System.Collections.Generic;

/// <summary>
/// One bingo card as bingocard/get_bingo_card_infomation returns it: its cells, its line rewards
/// and its complete reward, with the page (loop) it is on.
/// </summary>
public class BingoCardData
{
	/// <summary>
	/// Screen a mission cell leads to.
	/// </summary>
	public enum SCENE_ID
	{
		NONE,
		SELRHYTHM,
		STORY,
		CARD,
		GACHA,
		THEATRE,
	}

	/// <summary>
	/// One cell: a title, a mission, or the all-complete cell.
	/// </summary>
	public class BingoCardStatus
	{
		public int index_line;
		public int index_column;
		public int button_type;
		public string title;
		public string text;
		public int progress_now;
		public int progress_max;
		public int is_clear;
		public int scene_id;
		public List<AssetData.Asset> reward;

		public BingoCardButton.ButtonType ButtonType
		{
			get { return (BingoCardButton.ButtonType)button_type; }
		}

		public BingoCardButton.InfoState InfoState
		{
			get { return (is_clear == 1) ? BingoCardButton.InfoState.Clear : BingoCardButton.InfoState.NotClear; }
		}

		public SCENE_ID SceneId
		{
			get { return (SCENE_ID)scene_id; }
		}
	}

	/// <summary>
	/// Reward of one line: index_type 0 is a row, 1 a column, 2 a diagonal.
	/// </summary>
	public class RewardBingoCardLine
	{
		public int manager_mst_id;
		public int index_type;
		public int index;
		public int is_clear;
		public int is_receive;
		public List<AssetData.Asset> reward;
	}

	public int manager_mst_id;
	public int type;
	public int is_clear;
	public string banner_name;
	public int loop_count;
	public int loop_max;
	public int info_id;
	public string info_mt_html;
	public List<AssetData.Asset> complete_reward;
	public List<BingoCardStatus> status_list;
	public List<RewardBingoCardLine> line_data_list;

	public int InfoId
	{
		get { return info_id; }
	}

	/// <summary>
	/// Pages count from 1; the page shown is the loop the card is on.
	/// </summary>
	public int PageNow
	{
		get { return loop_count + 1; }
	}

	public int PageMax
	{
		get { return loop_max; }
	}

	public bool hasInfo()
	{
		return info_id > 0 || !string.IsNullOrEmpty(info_mt_html);
	}

	/// <summary>
	/// Takes over everything of _data when it is the same card.
	/// </summary>
	public bool UpdateAllData(BingoCardData _data)
	{
		if (_data == null || _data.manager_mst_id != manager_mst_id)
		{
			return false;
		}
		type = _data.type;
		is_clear = _data.is_clear;
		banner_name = _data.banner_name;
		loop_count = _data.loop_count;
		loop_max = _data.loop_max;
		info_id = _data.info_id;
		info_mt_html = _data.info_mt_html;
		complete_reward = _data.complete_reward;
		status_list = _data.status_list;
		line_data_list = _data.line_data_list;
		return true;
	}

	public bool GetBingoCardStatus(int _index_column, int _index_line, ref BingoCardStatus _status)
	{
		if (status_list == null)
		{
			return false;
		}
		BingoCardStatus found = status_list.Find(data => data.index_column == _index_column && data.index_line == _index_line);
		if (found == null)
		{
			return false;
		}
		_status = found;
		return true;
	}

	/// <summary>
	/// The all-complete cell, which is clear once the complete reward is.
	/// </summary>
	public bool GetBingoCardStatusFromCompleteReward(ref BingoCardStatus _status)
	{
		if (status_list == null)
		{
			return false;
		}
		BingoCardStatus found = status_list.Find(data => data.ButtonType == BingoCardButton.ButtonType.AllComplete);
		if (found == null)
		{
			return false;
		}
		found.is_clear = is_clear;
		found.reward = complete_reward;
		_status = found;
		return true;
	}
}
