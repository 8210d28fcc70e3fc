/*
 * Turns a horizontal drag into a single page-change request per drag gesture, reported through the
 * callback set with SetCallback.
 */
using UnityEngine;

public class StoryListCollider : SystemCtrlBase
{
    public delegate void DragCallback(StoryIconList.MOVE_DIRECTION dir_);

    private bool m_isDrag;

    private DragCallback m_callback;

    public void SetCallback(DragCallback cb_)
    {
        m_callback = cb_;
    }

    public void OnDrag(Vector2 delta_)
    {
        if (m_isDrag)
            return;

        // Drag events moving 32 units or less along x are ignored; a negative x reports LEFT,
        // anything else RIGHT.
        if (Mathf.Abs(delta_.x) <= 32)
            return;

        if (delta_.x < 0)
        {
            m_callback(StoryIconList.MOVE_DIRECTION.LEFT);
        }
        else
        {
            m_callback(StoryIconList.MOVE_DIRECTION.RIGHT);
        }

        // Blocks further requests until OnDragEnd clears the flag.
        m_isDrag = true;
    }

    public void OnDragEnd()
    {
        m_isDrag = false;
    }
}
