/*
 * Turns a horizontal drag into one page-change request: the first drag step moving more than 32
 * units in x calls the callback with LEFT for negative and RIGHT for positive x, and later steps
 * are ignored until OnDragEnd.
 */
using UnityEngine;

public class PrivateTopColliderMain : SystemCtrlBase
{
	public delegate void DragCallback( CardPageListCtrl.MOVE_DIRECTION dire_ );

	public PrivateTopListMain listMain;

	bool m_isDrag;

	private DragCallback m_callback;

	public void SetCallback( DragCallback cb_ )
	{
		m_callback = cb_;
	}

	public void OnDrag(Vector2 delta_)
	{
		Debug.Log("OnDrag");
		if( m_isDrag )
			return;

		if( Mathf.Abs(delta_.x) <= 32.0f )
			return;

		if( delta_.x < 0.0f )
		{
			m_callback(CardPageListCtrl.MOVE_DIRECTION.LEFT);
		}
		else
		{
			m_callback(CardPageListCtrl.MOVE_DIRECTION.RIGHT);
		}

		m_isDrag = true;
	}

	public void OnDragEnd()
	{
		m_isDrag = false;
	}
}
