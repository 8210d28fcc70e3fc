using UnityEngine;

/// <summary>
/// Event ranking screen. Its entries come from the event_common ranking APIs.
/// </summary>
public class EventAllRankingBase : MonoBehaviour
{
	/// <summary>
	/// One entry of a user ranking by event points.
	/// </summary>
	public class SCORE_PT_RANKING_DATA
	{
		public int rank;
		public long user_id;
		public string name;
		public int level;
		public int point;
		public int leader_card_mst_id;
		public bool is_myself;
	}

	/// <summary>
	/// One entry of the character ranking by favourite points.
	/// </summary>
	public class FAVORITE_PT_RANKING_DATA
	{
		public int rank;
		public int char_id;
		public string name;
		public int point;
	}
}
