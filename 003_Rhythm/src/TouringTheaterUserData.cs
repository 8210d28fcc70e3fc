/*
 * Records one touring run for the user: terms, deck slot, start and return times, result status
 * and rewards. The copy constructor duplicates the reward list entry by entry and leaves it null
 * when the source has none, so a copy's rewards can be edited independently of the source.
 */
using System.Collections.Generic;

public class TouringTheaterUserData
{
	public enum RESULT_STATUS
	{
		RESULT_NONE = 0,
		RESULT_CANCEL,
		RESULT_FAILD,
		RESULT_SUCCSESS,
		RESULT_GRATE,
	}

	public TouringTheaterUserData(){}
	/// <summary>
	/// src.start_date and src.return_date must not be null, since Clone is called on them.
	/// </summary>
	public TouringTheaterUserData(TouringTheaterUserData src)
	{
		terms_id = src.terms_id;
		deck_index = src.deck_index;
		start_date = (string)src.start_date.Clone ();
		return_date = (string)src.return_date.Clone ();
		result_status = src.result_status;
		result_status_mess = src.result_status_mess;
		result_reward_list = null;

		if (src.result_reward_list != null) {
			result_reward_list = new List<TouringTheaterMenu.TouringTheaterRewardMenu> ();
			foreach (TouringTheaterMenu.TouringTheaterRewardMenu _reward in src.result_reward_list) {
				TouringTheaterMenu.TouringTheaterRewardMenu _reward_menu = new TouringTheaterMenu.TouringTheaterRewardMenu ();
				_reward_menu.asset_type_id = _reward.asset_type_id;
				_reward_menu.asset_id = _reward.asset_id;
				_reward_menu.asset_num = _reward.asset_num;
				result_reward_list.Add (_reward_menu);
			}
		}
	}

	public long terms_id;
	public int deck_index;

	// 開始時間
	public string start_date;
	// 帰還時間
	public string return_date;

	// 結果状態
	public int result_status;
	// 結果メッセージ
	public string result_status_mess;
	// 報酬
	public List<TouringTheaterMenu.TouringTheaterRewardMenu> result_reward_list;

	/// <summary>
	/// True for any status other than RESULT_NONE (0), for example 1 for RESULT_CANCEL.
	/// </summary>
	public bool isExsitResult { get { if (this.result_status != (int)(RESULT_STATUS.RESULT_NONE)) return true; return false; } }
}
