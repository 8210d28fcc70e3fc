using UnityEngine;

/// <summary>
/// Scene controller of the event ranking. The screen that loads it sets which ranking to show;
/// the ranking of the running event is requested before the scene main starts.
/// </summary>
public class EventAllRankingController : SceneCtrlBase
{
	public enum RANK_MODE
	{
		SCORE_PT,
		FAVORITE_PT,
		VOTE_PT,
		DRAMA_PT,
	}

	private static RANK_MODE s_rankMode = RANK_MODE.SCORE_PT;

	public static void SetRankMode(RANK_MODE _mode)
	{
		s_rankMode = _mode;
	}

	/// <summary>
	/// The favourite ranking lists characters; every other mode lists users.
	/// </summary>
	protected override void OnRequestScene()
	{
		int eventId = EventDataAccessor.Common.eventMstID;
		if (s_rankMode == RANK_MODE.FAVORITE_PT)
		{
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForChar(eventId, EventDataAccessor.Common.EventRankingShowIndex);
		}
		else
		{
			MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForTop(eventId, EventDataAccessor.Common.EventRankingShowIndex);
		}
	}

	protected override void OnFinishedRequestScene()
	{
		StartSceneMain();
	}
}
