/*
 * Shows a paged row of icons using two page objects: the page on screen and a second one reused as
 * the incoming page. Setting builds both from a template and registers PageChange as the drag
 * callback. PageChange swaps the two pages, places the new current page one page width off to the
 * side with the next or previous number, and reports through the changed callback. MovePage slides
 * both pages by one width, and FinishChangePage hides the outgoing page, refreshes the label and
 * reports through the moved callback.
 */
using UnityEngine;

public class StoryIconList : MonoBehaviour
{
    public enum MOVE_DIRECTION : int {
        LEFT = 0,
        RIGHT
    };

    public StoryIconListPage m_page_current;
    public StoryIconListPage m_page_cache;

    public StoryListCollider m_colliderPlane;

    public UILabel m_labelPageNum;

    /// <summary>
    /// Zero-based index of the last page; the label shows this plus one as the total.
    /// </summary>
    private int m_pageNumMax;
    public int PageNumMax
    {
        get { return m_pageNumMax; }
    }

    private int m_iconSize;
    public int IconSize
    {
        get { return m_iconSize; }
    }

    private int m_iconNum;
    public int IconNum
    {
        get { return m_iconNum; }
    }

    private GameObject m_template;

    private System.Action<StoryIconList> m_changedAct;

    private System.Action<StoryIconList> m_movedAct;

    private bool is_moving;

    public void Setting(GameObject _temp,int _iconSize, int _iconNum, int _pageMax, System.Action<StoryIconList> _changeAct = null, System.Action<StoryIconList> _movedAct = null)
    {
        m_template = _temp;

        m_iconNum = _iconNum;
        m_iconSize = _iconSize;

        m_changedAct = _changeAct;
        m_movedAct = _movedAct;

        m_pageNumMax = _pageMax;

        m_page_current.Setting(this,m_template,m_iconNum,m_iconSize);
        // Pages start as 0 (shown) and 1 (hidden), so the cache already has the next number before
        // the first swap.
        m_page_current.m_pageNum = 0;

        m_page_cache.Setting(this, m_template, m_iconNum, m_iconSize);
        m_page_cache.gameObject.SetActive(false);
        m_page_cache.m_pageNum = 1;

        m_colliderPlane.SetCallback(PageChange);

        UpdatePageNum();
    }

    /// <summary>
    /// Only prepares positions and numbers; MovePage starts the slide. Example with 5 icons of 140
    /// (page width 700): RIGHT on page 2 swaps the pages, puts the new current page at x = -700
    /// numbered 1, and leaves the old page at 0. RIGHT stops at page 0 and LEFT stops at
    /// m_pageNumMax.
    /// </summary>
    public void PageChange(MOVE_DIRECTION _dir)
    {
        if (_dir == MOVE_DIRECTION.RIGHT)
        {
            if (m_page_current.m_pageNum <= 0)
                return;

            PageSwapCutoCa();

            m_page_current.transform.localPosition = new Vector3(-m_iconNum * m_iconSize, 0, 0);
            m_page_cache.transform.localPosition = new Vector3(0, 0, 0);

            m_page_current.m_pageNum = m_page_cache.m_pageNum;
            --m_page_current.m_pageNum;
        }
        else
        {
            if (m_page_current.m_pageNum >= m_pageNumMax)
                return;

            PageSwapCutoCa();

            m_page_current.transform.localPosition = new Vector3(m_iconNum * m_iconSize, 0, 0);
            m_page_cache.transform.localPosition = new Vector3(0, 0, 0);

            m_page_current.m_pageNum = m_page_cache.m_pageNum;
            ++m_page_current.m_pageNum;
        }

        if (m_changedAct != null)
            m_changedAct(this);
    }

    public void MovePage()
    {
        MOVE_DIRECTION dir = MOVE_DIRECTION.LEFT;

        // A lower current number means the previous page came in from the left, so both pages
        // slide right; equal numbers also take the LEFT branch.
        if (m_page_current.m_pageNum < m_page_cache.m_pageNum)
        {
            dir = MOVE_DIRECTION.LEFT;
        }
        else if (m_page_current.m_pageNum > m_page_cache.m_pageNum)
        {
            dir = MOVE_DIRECTION.RIGHT;
        }

        if (dir == MOVE_DIRECTION.LEFT)
        {
            m_page_current.PageMove(MOVE_DIRECTION.RIGHT, FinishChangePage);
            m_page_cache.PageMove(MOVE_DIRECTION.RIGHT, null);
        }
        else
        {
            m_page_current.PageMove(MOVE_DIRECTION.LEFT, FinishChangePage);
            m_page_cache.PageMove(MOVE_DIRECTION.LEFT, null);
        }

        // Both pages must be active for their tweens to run; FinishChangePage hides the cache
        // again.
        m_page_current.gameObject.SetActive(true);
        m_page_cache.gameObject.SetActive(true);
    }

    public void FinishChangePage()
    {
        m_page_cache.gameObject.SetActive(false);

        UpdatePageNum();

        if (m_movedAct != null)
            m_movedAct(this);
        
    }

    private void PageSwapCutoCa()
    {
        StoryIconListPage wk = m_page_current;
        m_page_current = m_page_cache;
        m_page_cache = wk;
    }

    public void UpdatePageNum()
    {
        // Example: page 0 with m_pageNumMax 3 shows "1/4".
        m_labelPageNum.text = (m_page_current.m_pageNum + 1) + "/" + (m_pageNumMax + 1);
    }
}
