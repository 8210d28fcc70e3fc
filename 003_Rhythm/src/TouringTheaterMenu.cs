/*
 * Builds a display menu for a touring theatre from master data. SetMst copies the title and dates
 * and wraps each terms entry through the copying base constructor. For every reward group whose id
 * equals the entry's reward_group_mst_id_1, it calls SetRewardMst to resolve that group's reward
 * ids into asset entries. An empty result is logged as an error, but the entry is still added.
 */
using System.Collections.Generic;
using UnityEngine;

public class TouringTheaterMenu
{
	public string title;
	public string start_date;
	public string end_date;
	public List<TouringTheaterTermsMenu> terms_menu_list;

	public class TouringTheaterTermsMenu:TouringTheaterMst.TouringTheaterTermsMstData
	{
		public TouringTheaterTermsMenu(){}
		public TouringTheaterTermsMenu(TouringTheaterMst.TouringTheaterTermsMstData _terms):base(_terms){}

		public Dictionary<long,TouringTheaterRewardMenu> reward_list;

		public void SetRewardMst(List<TouringTheaterMst.TouringTheaterReward> _reward_list,List<long> _reward_id_list)
		{
			// The dictionary is recreated on each call, so if several groups match, only the last
			// group's rewards remain.
			reward_list = new Dictionary<long, TouringTheaterRewardMenu> ();

			foreach(TouringTheaterMst.TouringTheaterReward _mst_reward2 in _reward_list )
			{
				foreach(long _reward_id in _reward_id_list)
				{
					if(_mst_reward2.reward_mst_id == _reward_id)
					{
						TouringTheaterRewardMenu _reward_menu = new TouringTheaterRewardMenu ();
						_reward_menu.asset_id = _mst_reward2.asset_id;
						_reward_menu.asset_type_id = _mst_reward2.asset_type_id;
						_reward_menu.asset_num = _mst_reward2.asset_num;

						// Keys are reward_mst_id values. Add throws if two master rewards share a
						// reward_mst_id that appears in the group.
						reward_list.Add (_reward_id, _reward_menu);
						break;
					}
				}
			}

			if (reward_list.Count == 0) {
				Debug.LogError ("遠征報酬データ無し！！");
			}
		}

		/// <summary>
		/// Returns null when nothing was resolved under that key; reward_list must already be set.
		/// </summary>
		public TouringTheaterRewardMenu GetReward(long _reward_group_id)
		{
			if (reward_list.ContainsKey (_reward_group_id)) {
				return reward_list [_reward_group_id];
			}
			return null;
		}
	}
	public class TouringTheaterRewardMenu
	{
		public int asset_type_id;
		public int asset_id;
		public int asset_num;
	}
	public void SetMst(TouringTheaterMst.TouringTheaterMstData _mst , List<TouringTheaterMst.TouringTheaterRewardGroupData> _reward_grope_list , List<TouringTheaterMst.TouringTheaterReward> _reward_list)
	{
		title = _mst.title;
		start_date = _mst.start_date;
		end_date = _mst.end_date;
		terms_menu_list = new List<TouringTheaterTermsMenu> ();

		foreach (TouringTheaterMst.TouringTheaterTermsMstData _terms_mst in _mst.terms_list) {
			TouringTheaterTermsMenu _terms_menu = new TouringTheaterTermsMenu (_terms_mst);
			_terms_menu.reward_list = new Dictionary<long, TouringTheaterRewardMenu> ();

			foreach(TouringTheaterMst.TouringTheaterRewardGroupData _mst_reward in _reward_grope_list )
			{
				if(_terms_menu.reward_group_mst_id_1 == _mst_reward.reward_group_mst_id )
				{
					_terms_menu.SetRewardMst(_reward_list,_mst_reward.reward_array);
				}
			}

			if (_terms_menu.reward_list.Count == 0) {
				Debug.LogError (string.Format("遠征報酬無し！！ terms_id:{0}",_terms_menu.terms_id));
			}

			terms_menu_list.Add (_terms_menu);
		}
	}
}
