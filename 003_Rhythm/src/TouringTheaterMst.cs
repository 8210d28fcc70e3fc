/*
 * Holds touring theatre master data: the tours with their terms, reward groups that list reward
 * ids, the rewards themselves, and user touring records. TouringTheaterMenu.SetMst joins these
 * first by group id, then by reward id.
 */
using System;
using System.Collections.Generic;

public class TouringTheaterMst
{
	public List<TouringTheaterMstData> touring_list = new List<TouringTheaterMstData>();
	public List<TouringTheaterRewardGroupData> reward_groupe_list = new List<TouringTheaterRewardGroupData>();
	public List<TouringTheaterReward> reward_list = new List<TouringTheaterReward>();
	public List<TouringTheaterUserData> toruing_user_data = new List<TouringTheaterUserData> ();

	public class TouringTheaterTermsMstData
	{
		public TouringTheaterTermsMstData(){}
		/// <summary>
		/// Copies all twelve fields, so a derived menu entry starts with the same terms; strings
		/// are assigned by reference.
		/// </summary>
		public TouringTheaterTermsMstData(TouringTheaterTermsMstData _src)
		{
			terms_id = _src.terms_id; 	
			asset_type_id = _src.asset_type_id; 	
			asset_id = _src.asset_id; 	
			asset_num = _src.asset_num; 
			touring_span	= _src.touring_span; 
			tuoring_limit = _src.tuoring_limit; 	
			reward_group_mst_id_1 = _src.reward_group_mst_id_1; 	
			reward_group_mst_id_2	= _src.reward_group_mst_id_2; 	
			reward_group_mst_id_3 = _src.reward_group_mst_id_3; 	
			text 	= _src.text; 
			start_date	= _src.start_date; 
			end_date	= _src.end_date; 
		}
		public long terms_id;
		public int asset_type_id;
		public int asset_id;
		public int asset_num;
		public int touring_span;
		public int tuoring_limit;
		public long reward_group_mst_id_1;
		public long reward_group_mst_id_2;
		public long reward_group_mst_id_3;
		/// <summary>
		/// Starts as an empty string rather than null.
		/// </summary>
		public string text = System.String.Empty;
		public string start_date;
		public string end_date;
	}
	public class TouringTheaterMstData
	{
		public string title;
		public string start_date;
		public string end_date;
		public List<TouringTheaterTermsMstData> terms_list;
	}
	public class TouringTheaterRewardGroupData
	{
		/// <summary>
		/// Matched against a terms entry's reward_group_mst_id_1; reward_array lists reward_mst_id
		/// values.
		/// </summary>
		public long reward_group_mst_id;
		public List<long> reward_array;
	}
	public class TouringTheaterReward
	{
		public long reward_mst_id;
		public int asset_type_id;
		public int asset_id;
		public int asset_num;
	}
}
