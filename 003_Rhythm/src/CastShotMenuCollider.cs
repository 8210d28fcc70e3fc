/*
 * Turns a horizontal drag into a single page-turn callback: the drag must move more than 32 units
 * along x, negative x reports LEFT and positive x RIGHT, and later drag events are ignored until
 * OnDragEnd clears the latch.
 */
using UnityEngine;

public class CastShotMenuCollider : SystemCtrlBase
{

	public CastShotMenuListMain listMain;


	bool	m_isDrag;

	public delegate void DragCallback( CastShotMenuCardListCtrl.MOVE_DIRECTION dire_ );
	DragCallback	m_callback;

	public void SetCallback( DragCallback cb_ )
	{
		m_callback = cb_;
	}


	public void OnDrag( Vector2 delta_ )
	{
		if( m_isDrag == true )
		{
			return;
		}
		if( Mathf.Abs(delta_.x) <= 32f )
		{
			return;
		}
		if( delta_.x < 0f )
		{
			m_callback( CastShotMenuCardListCtrl.MOVE_DIRECTION.LEFT );
		}
		else
		{
			m_callback( CastShotMenuCardListCtrl.MOVE_DIRECTION.RIGHT );
		}

		m_isDrag = true;
	}


	public void OnDragEnd()
	{
		m_isDrag = false;
	}
}
