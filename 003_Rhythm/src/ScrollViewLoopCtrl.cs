using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ページ単位でループするスクロール。ページ（ベースのオブジェクト）を cellWidth 間隔で並べ、端のページの先に
/// 反対の端のページを回り込ませる。ドラッグ（OnPress / OnDrag）とボタンでページ送りし、止まると移動コールバックを呼ぶ。
/// ページは SetContains で渡したベース、渡さない時は直下の子。
/// </summary>
public class ScrollViewLoopCtrl : MonoBehaviour
{
	public enum MOVEMENT
	{
		HORIZONTAL,
		VERTICAL,
	}

	/// ページ送りの時間（秒）
	private const float SCROLL_TIME = 0.3f;
	/// 慣性の減衰（１フレームあたり）
	private const float MOMENTUM_DAMP = 0.9f;

	public MOVEMENT movement = MOVEMENT.HORIZONTAL;
	/// 現在のページの位置
	public Vector3 startPosition = Vector3.zero;
	/// ページの間隔
	public float cellWidth = 100f;
	/// 次のページへ送るのに要るドラッグの勢い
	public float momentumCut = 1f;
	/// ドラッグの勢いでページ送りするか
	public bool isFlick = true;
	/// 隣より外のページを隠すか
	public bool isDispObjectClip = true;

	private List<GameObject> m_baseList = null;
	private float m_pos = 0f;
	private float m_from = 0f;
	private float m_to = 0f;
	private float m_timer = 0f;
	private float m_momentum = 0f;
	private bool m_isWorking = false;
	private bool m_isDrag = false;
	private EventDelegate.Callback m_moveCallback = null;
	private EventDelegate.Callback m_dragStartCallback = null;
	private EventDelegate.Callback m_dragFinishedCallback = null;

	public void Init(int pageNo = 0)
	{
		m_isWorking = false;
		m_isDrag = false;
		m_momentum = 0f;
		m_pos = pageNo * cellWidth;
		UpdatePosition();
	}

	/// <param name="baseList">ページのベース（これを並べる）</param>
	/// <param name="contentsList">ページの中身（ベースの子）</param>
	public void SetContains(List<GameObject> baseList, List<GameObject> contentsList)
	{
		m_baseList = baseList;
		UpdatePosition();
	}

	public void SetMoveCallback(EventDelegate.Callback cb)
	{
		m_moveCallback = cb;
	}

	public void SetDragStartCallback(EventDelegate.Callback cb)
	{
		m_dragStartCallback = cb;
	}

	public void SetDragFinishedCallback(EventDelegate.Callback cb)
	{
		m_dragFinishedCallback = cb;
	}

	public void SetFlickFlag(bool isFlick_)
	{
		isFlick = isFlick_;
	}

	/// <summary>
	/// The page nearest the current position, from 0 to the page count - 1.
	/// </summary>
	public int GetPageNo()
	{
		int count = BaseList().Count;
		if (count == 0 || cellWidth <= 0f)
		{
			return 0;
		}
		int no = Mathf.RoundToInt(m_pos / cellWidth) % count;
		return no < 0 ? no + count : no;
	}

	public void SetPageNo(int pageNo)
	{
		m_isWorking = false;
		m_pos = pageNo * cellWidth;
		UpdatePosition();
	}

	public void OnClickPageScrollNext()
	{
		ScrollPage(1);
	}

	public void OnClickPageScrollBack()
	{
		ScrollPage(-1);
	}

	public void PageScrollNext()
	{
		ScrollPage(1);
	}

	/// <summary>
	/// After a drag: a drag fast enough moves on a page in its direction, anything slower settles
	/// on the nearest page.
	/// </summary>
	public void FlickScroll()
	{
		if (isFlick && Mathf.Abs(m_momentum) >= momentumCut)
		{
			ScrollTo(Mathf.Round(m_pos / cellWidth) + Mathf.Sign(m_momentum));
		}
		else
		{
			ScrollTo(Mathf.Round(m_pos / cellWidth));
		}
	}

	public bool IsWorking()
	{
		return m_isWorking || m_isDrag;
	}

	public bool IsMomentum()
	{
		return Mathf.Abs(m_momentum) > 0.01f;
	}

	/// <summary>
	/// True while resting exactly on a page.
	/// </summary>
	public bool IsFitting()
	{
		return !IsWorking() && Mathf.Approximately(m_pos, Mathf.Round(m_pos / cellWidth) * cellWidth);
	}

	private void ScrollPage(int dir)
	{
		float page = m_isWorking ? m_to / cellWidth : Mathf.Round(m_pos / cellWidth);
		ScrollTo(page + dir);
	}

	private void ScrollTo(float page)
	{
		m_from = m_pos;
		m_to = page * cellWidth;
		m_timer = 0f;
		m_isWorking = true;
	}

	void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			m_isDrag = true;
			m_isWorking = false;
			m_momentum = 0f;
			if (m_dragStartCallback != null)
			{
				m_dragStartCallback();
			}
			return;
		}
		if (!m_isDrag)
		{
			return;
		}
		m_isDrag = false;
		FlickScroll();
		if (m_dragFinishedCallback != null)
		{
			m_dragFinishedCallback();
		}
	}

	void OnDrag(Vector2 delta)
	{
		// Dragging left (or up) brings in the next page.
		float move = (movement == MOVEMENT.HORIZONTAL) ? -delta.x : delta.y;
		m_pos += move;
		m_momentum = move;
		UpdatePosition();
	}

	void Update()
	{
		if (!m_isDrag)
		{
			m_momentum *= MOMENTUM_DAMP;
		}
		if (!m_isWorking)
		{
			return;
		}
		m_timer += Time.deltaTime;
		float rate = Mathf.Clamp01(m_timer / SCROLL_TIME);
		m_pos = Mathf.Lerp(m_from, m_to, Mathf.Sin(rate * Mathf.PI * 0.5f));
		UpdatePosition();
		if (rate < 1f)
		{
			return;
		}
		m_isWorking = false;
		if (m_moveCallback != null)
		{
			m_moveCallback();
		}
	}

	private List<GameObject> BaseList()
	{
		if (m_baseList != null)
		{
			return m_baseList;
		}
		List<GameObject> list = new List<GameObject>();
		foreach (Transform child in transform)
		{
			list.Add(child.gameObject);
		}
		return list;
	}

	/// <summary>
	/// Places each page by its distance from the current position, wrapped so that the pages run
	/// round: with 4 pages on page 0, page 3 sits one step before it.
	/// </summary>
	private void UpdatePosition()
	{
		List<GameObject> list = BaseList();
		int count = list.Count;
		float loop = count * cellWidth;
		Vector3 axis = (movement == MOVEMENT.HORIZONTAL) ? Vector3.right : Vector3.down;
		for (int i = 0; i < count; i++)
		{
			if (list[i] == null)
			{
				continue;
			}
			float offset = i * cellWidth - m_pos;
			if (loop > 0f)
			{
				offset = Mathf.Repeat(offset + loop * 0.5f, loop) - loop * 0.5f;
			}
			list[i].transform.localPosition = startPosition + axis * offset;
			if (isDispObjectClip)
			{
				list[i].SetActive(Mathf.Abs(offset) <= cellWidth);
			}
		}
	}
}
