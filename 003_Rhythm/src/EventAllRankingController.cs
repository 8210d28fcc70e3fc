using UnityEngine;

/// <summary>
/// Scene controller of the event ranking. The screen that loads it sets which ranking to show;
/// the ranking of the running event is requested before the scene main starts, and again on each
/// tab or character chosen.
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

	private EventAllRankingBase m_rankingBase;
	// The character whose users are listed (NONE: the character list), and whether the list is the
	// part around the player instead of the top.
	private CharacterData.ID m_charId = CharacterData.ID.NONE;
	private bool m_isMine;

	public static void SetRankMode(RANK_MODE _mode)
	{
		s_rankMode = _mode;
	}

	/// <summary>
	/// The favourite and vote rankings list characters; every other mode lists users.
	/// </summary>
	private static bool IsCharRanking
	{
		get { return s_rankMode == RANK_MODE.FAVORITE_PT || s_rankMode == RANK_MODE.VOTE_PT; }
	}

	protected override void OnInitScene()
	{
		this.SetController(this);
		m_rankingBase = this.sceneMain.SafeFind("EventAllRankingBase").GetSafeComponent<EventAllRankingBase>();
	}

	protected override void OnRequestScene()
	{
		RequestRanking();
	}

	protected override void OnFinishedRequestScene()
	{
		StartSceneMain();
		ShowRanking();
	}

	private void RequestRanking()
	{
		RequestManager rm = MonoSingleton<RequestManager>.GetInstance();
		int eventId = EventDataAccessor.Common.eventMstID;
		int index = EventDataAccessor.Common.EventRankingShowIndex;
		if (!IsCharRanking)
		{
			if (m_isMine) rm.RequestGetEventPointUserRankingForUser(eventId, index);
			else rm.RequestGetEventPointUserRankingForTop(eventId, index);
		}
		else if (m_charId == CharacterData.ID.NONE)
		{
			rm.RequestGetEventPointCharRankingForChar(eventId, index);
		}
		else if (m_isMine)
		{
			rm.RequestGetEventPointCharRankingForUser(eventId, m_charId, index);
		}
		else
		{
			rm.RequestGetEventPointCharRankingForTop(eventId, m_charId, index);
		}
	}

	private void ShowRanking()
	{
		UserStatus us = Singleton<UserStatus>.GetInstance();
		if (!IsCharRanking)
		{
			m_rankingBase.SetUserList(us.eventRankingUserUserList);
		}
		else if (m_charId == CharacterData.ID.NONE)
		{
			m_rankingBase.SetCharList(us.eventRankingCharCharList, OnClickChara);
		}
		else
		{
			m_rankingBase.SetUserList(us.GetEventRankingCharUserList(m_charId));
		}
	}

	/// <summary>
	/// 上位のランキング
	/// </summary>
	public void OnClickTop()
	{
		m_isMine = false;
		Request(RequestRanking, ShowRanking);
	}

	/// <summary>
	/// 自分の順位の周り
	/// </summary>
	public void OnClickMine()
	{
		m_isMine = true;
		Request(RequestRanking, ShowRanking);
	}

	/// <summary>
	/// キャラのセル: そのキャラにポイントを贈ったユーザーのランキング
	/// </summary>
	public void OnClickChara(int charId)
	{
		m_charId = (CharacterData.ID)charId;
		m_isMine = false;
		Request(RequestRanking, ShowRanking);
	}

	/// <summary>
	/// キャラの一覧に戻る
	/// </summary>
	public void OnClickCharaList()
	{
		m_charId = CharacterData.ID.NONE;
		Request(RequestRanking, ShowRanking);
	}
}
