using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Event ranking screen. Its entries come from the event_common ranking APIs: a list of users
/// (rank, name, level, points) or of characters (rank, name, points), one cell each, made from the
/// scroll panel's cell template.
/// </summary>
public class EventAllRankingBase : SystemCtrlBase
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

	private List<SystemCtrlObject> m_cellList = new List<SystemCtrlObject>();

	private void Awake()
	{
		SearchBasicComponent();
		AppendComponent<UIButtonCustom>();
	}

	/// <summary>
	/// The player's own row gets its own frame.
	/// </summary>
	public void SetUserList(List<SCORE_PT_RANKING_DATA> list)
	{
		ClearCells();
		foreach (SCORE_PT_RANKING_DATA data in list ?? new List<SCORE_PT_RANKING_DATA>())
		{
			SystemCtrlObject cell = AddCell(data.rank, data.name, data.point);
			cell.ChangeLabel("LevelLabel", "Lv." + data.level);
			cell.ChangeSprite("CellBgSpr", data.is_myself ? "event_ranking_cell_myself" : "event_ranking_cell");
		}
	}

	/// <summary>
	/// A character's cell opens the ranking of the users who gave that character their points.
	/// </summary>
	public void SetCharList(List<FAVORITE_PT_RANKING_DATA> list, System.Action<int> onClickChara)
	{
		ClearCells();
		foreach (FAVORITE_PT_RANKING_DATA data in list ?? new List<FAVORITE_PT_RANKING_DATA>())
		{
			int charId = data.char_id;
			SystemCtrlObject cell = AddCell(data.rank, data.name, data.point);
			EventDelegate.Set(cell.AccessComponent<UIButtonCustom>("CellBtn").onClick, () => onClickChara(charId));
		}
	}

	private SystemCtrlObject AddCell(int rank, string name, int point)
	{
		Transform cellBase = transform.SafeFind("ScrollPanel/CellBase");
		SystemCtrlObject cell = InstantiateSystemCtrlObject(cellBase.gameObject, AccessComponent<UIPanel>("ScrollPanel").transform, true, null, m_cellList.Count);
		cell.transform.localPosition = new Vector3(0f, -120f * m_cellList.Count, 0f);
		cell.ChangeLabel("RankLabel", rank + "位");
		cell.ChangeLabel("NameLabel", name);
		cell.ChangeLabel("PointLabel", point + "pt");
		m_cellList.Add(cell);
		return cell;
	}

	private void ClearCells()
	{
		foreach (SystemCtrlObject cell in m_cellList)
		{
			Destroy(cell.gameObject);
		}
		m_cellList.Clear();
	}
}
