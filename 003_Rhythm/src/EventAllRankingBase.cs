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
	}

	/// <summary>
	/// One entry of the character ranking by favourite points.
	/// </summary>
	public class FAVORITE_PT_RANKING_DATA
	{
	}
}
