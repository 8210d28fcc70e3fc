using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The theatre hall: the visitor lines with their seats, the floor cursor used by the layout, the
/// light effect and the stage move tween.
/// </summary>
public class TheaterMain : MonoBehaviour
{
	/// <summary>
	/// Collects the VisitorMain of every seat of the given lines, in line order.
	/// </summary>
	public class VisitarLine
	{
		public List<VisitorMain> all = new List<VisitorMain>();

		/// <summary>
		/// The seat of a visitor index (from 1): the lines' seats in order, then seats named Visitor_N under the theatre.
		/// </summary>
		public VisitorMain Seat(Transform _theater, int _index)
		{
			if (_index <= m_lineSeats)
			{
				return all[_index - 1];
			}
			VisitorMain seat = _theater.SafeFind("Visitor_" + _index).GetSafeComponent<VisitorMain>();
			if (!all.Contains(seat))
			{
				all.Add(seat);
			}
			return seat;
		}

		private int m_lineSeats;

		/// <summary>
		/// Only active lines are searched; callers switch the lines on first.
		/// </summary>
		public void SettingNoActive(GameObject[] _lines)
		{
			all.Clear();
			for (int i = 0; i < _lines.Length; i++)
			{
				if (_lines[i].activeSelf)
				{
					all.AddRange(_lines[i].GetComponentsInChildren<VisitorMain>(true));
				}
			}
			m_lineSeats = all.Count;
		}

		public void AllVisitarDispOff()
		{
			foreach (VisitorMain visitor in all)
			{
				visitor.gameObject.SetActive(false);
			}
		}
	}

	public GameObject[] visitorLines;

	private VisitarLine m_visitarLine = new VisitarLine();

	private Vector3 m_cursorOrigin;

	private bool m_isCursorOrigin;

	public void Setting()
	{
		for (int i = 0; i < visitorLines.Length; i++)
		{
			visitorLines[i].SetActive(true);
		}
		m_visitarLine.SettingNoActive(visitorLines);
		UpdateAllVisitorData();
	}

	public GameObject[] GetVisitorLines()
	{
		return visitorLines;
	}

	/// <summary>
	/// Shows the visitors of the user's list on their seats (visitor index is one-based) and hides
	/// every other seat.
	/// </summary>
	public void UpdateAllVisitorData()
	{
		m_visitarLine.AllVisitarDispOff();
		List<VisitorData> visitorList = Singleton<UserStatus>.GetInstance().visitorList;
		if (visitorList == null)
		{
			return;
		}
		foreach (VisitorData data in visitorList)
		{
			if (data.index < 1 || data.index > Singleton<UserStatus>.GetInstance().playerState.spectatorMax)
			{
				continue;
			}
			VisitorMain visitor = m_visitarLine.Seat(transform, data.index);
			visitor.gameObject.SetActive(true);
			visitor.Setting(data);
		}
	}

	public void OrderCheckVisitorBearFruit()
	{
		foreach (VisitorMain visitor in m_visitarLine.all)
		{
			if (visitor.gameObject.activeSelf)
			{
				visitor.CheckBearFruit();
			}
		}
	}

	public void SetDispVisitarFruit(bool _flag)
	{
		foreach (VisitorMain visitor in m_visitarLine.all)
		{
			visitor.SetDispFruit(_flag);
		}
	}

	public void SetDispAllName(bool _flag)
	{
		foreach (VisitorMain visitor in m_visitarLine.all)
		{
			visitor.SetDispName(_flag);
		}
	}

	public void DispFloorCursor(bool _isActive)
	{
		transform.SafeFind("FloorCursor").gameObject.SetActive(_isActive);
	}

	/// <summary>
	/// Puts the floor cursor on cell (x, y) of the floor grid. The cells are the size of the cursor
	/// sprite, counted from where the cursor first stood.
	/// </summary>
	public void SetFloorCursorCellPos(Vector2 _idx)
	{
		Transform cursor = transform.SafeFind("FloorCursor");
		if (!m_isCursorOrigin)
		{
			m_cursorOrigin = cursor.localPosition;
			m_isCursorOrigin = true;
		}
		UIWidget widget = cursor.GetSafeComponent<UIWidget>();
		cursor.localPosition = m_cursorOrigin + new Vector3(_idx.x * widget.width, _idx.y * widget.height, 0f);
	}

	public void DispEffectLight(bool _flag)
	{
		transform.SafeFind("EffectLight").gameObject.SetActive(_flag);
	}

	public void SetDragTransformEnable(bool _flag)
	{
		TransformDragCtrl drag = GetComponent<TransformDragCtrl>();
		if (drag != null)
		{
			drag.enabled = _flag;
		}
	}

	public TweenPosition GetTweenMove()
	{
		return transform.GetSafeComponent<TweenPosition>();
	}
}
