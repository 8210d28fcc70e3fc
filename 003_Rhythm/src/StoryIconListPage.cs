/*
 * One page of icons that can slide sideways. Setting (re)creates _num icons centred on the page,
 * each passing its drags to the owning list's PageChange. PageMove tweens the page by one page
 * width from its current position and runs an optional callback once when the tween finishes.
 */
using UnityEngine;

public class StoryIconListPage : MonoBehaviour
{
    private StoryIconList m_iconList;
    public StoryIconList IconList
    {
        get { return m_iconList; }
    }

    private GameObject[] m_icons;
    public GameObject[] Icons
    {
        get { return m_icons; }
    }

    public int m_pageNum;

    private TweenPosition m_tweenPos;

    private System.Action m_movedAct;

    public void Setting(StoryIconList _iconList, GameObject _temp, int _num, int _size)
    {
        m_iconList = _iconList;

        // Any earlier icons are destroyed and the array is sized to the current _num.
        if (m_icons == null)
		{
            m_icons = new GameObject[_num];
		}
        else
        {
            foreach (var obj in m_icons)
            {
                Destroy(obj);
            }
            m_icons = new GameObject[_num];
        }


        for (int idx = 0; idx < _num; ++idx)
        {
            GameObject wk = (GameObject)Instantiate(_temp);
            wk.transform.parent = this.gameObject.transform;
            wk.transform.localScale = new Vector3(1, 1, 1);
            // Icons are centred on the page origin, e.g. _num 5 and _size 140 give x = -280, -140,
            // 0, 140, 280.
            wk.transform.localPosition = new Vector3((idx - (_num - 1) / 2.0f) * _size, 0, 0);

            wk.GetComponent<StoryListCollider>().SetCallback(m_iconList.PageChange);

            m_icons[idx] = wk;
        }
        m_tweenPos = transform.GetSafeComponent<TweenPosition>();
    }
    
    public void PageMove(StoryIconList.MOVE_DIRECTION _dir,System.Action _moved = null)
    {
        // The tween starts from wherever the page stands, so it covers exactly one page width
        // (IconNum × IconSize).
        m_tweenPos.from = transform.localPosition;

        m_movedAct = _moved;

        if (_dir == StoryIconList.MOVE_DIRECTION.LEFT)
        {
            m_tweenPos.to = transform.localPosition + new Vector3(-m_iconList.IconNum * m_iconList.IconSize, 0, 0);
        }
		else if(_dir == StoryIconList.MOVE_DIRECTION.RIGHT)
        {
            m_tweenPos.to = transform.localPosition + new Vector3(m_iconList.IconNum * m_iconList.IconSize, 0, 0);
        }

        // Without a callback the finish handler is not set again; MovedAct does nothing then
        // because m_movedAct is null.
        if (m_movedAct != null)
            EventDelegate.Set(m_tweenPos.onFinished, MovedAct);

        m_tweenPos.ResetToBeginning();
        m_tweenPos.PlayForward();

    }

    private void MovedAct()
    {
        if (m_movedAct != null)
        {
            m_movedAct();
            // Cleared so the callback runs only once.
            m_movedAct = null;
        }
    }
}
