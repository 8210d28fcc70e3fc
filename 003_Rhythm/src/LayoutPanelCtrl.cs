/*
 * Keeps two page frames that take turns as the current page and the off-screen buffer for a
 * sliding page change. ChangePage fills the buffer without textures and places it 888 units to one
 * side, then tweens both pages 888 units. When the current page's tween ends, the roles swap, the
 * new page loads its textures, the old page is cleaned, and the caller's callback runs. The other
 * public methods forward to whichever page is current.
 */
using UnityEngine;
using System.Collections.Generic;

public class LayoutPanelCtrl : SystemCtrlBase
{
    /// <summary>
    /// Loads allowed before unused assets are unloaded; the count is held in the static
    /// loadTexCount, which every page shares.
    /// </summary>
    public const int    RIMIT_LOAD_TEX      = 200;
    public enum DIRECTION
    {
        LEFT    = 0,
        RIGHT
    }

    private LayoutPageFrameCtrl[]           m_layoutPageFrameCtrl   = null;
    private TweenPosition[]                 m_layoutPageTweener     = null;
    /// <summary>
    /// The two indices always hold 0 and 1 in some order, and OnFinishedMove swaps them.
    /// </summary>
    private int                             m_currentIdx            = 0;
    private int                             m_bufferIdx             = 1;
    private DIRECTION                       m_moveDire              = DIRECTION.LEFT;
    private EventDelegate.Callback          m_moveCb                = null;
    public static int                        loadTexCount            = 0;

    private LayoutPageFrameCtrl             CurrentPageFrameCtrl    { get { return m_layoutPageFrameCtrl[m_currentIdx]; } }
    private LayoutPageFrameCtrl             BufferPageFrameCtrl     { get { return m_layoutPageFrameCtrl[m_bufferIdx]; } }

    private TweenPosition                   CurrentPageTweener      { get { return m_layoutPageTweener[m_currentIdx]; } }
    private TweenPosition                   BufferPageTweener       { get { return m_layoutPageTweener[m_bufferIdx]; } }

    private void Awake()
    {
        m_layoutPageFrameCtrl                   = new LayoutPageFrameCtrl[2];
        m_layoutPageFrameCtrl[0]   = transform.SafeFind("PageFrame_0").GetSafeComponent<LayoutPageFrameCtrl>();
        m_layoutPageFrameCtrl[1]   = transform.SafeFind("PageFrame_1").GetSafeComponent<LayoutPageFrameCtrl>();
        m_layoutPageTweener                     = new TweenPosition[2];
        m_layoutPageTweener[0]     = transform.SafeFind("PageFrame_0").GetSafeComponent<TweenPosition>();
        m_layoutPageTweener[1]     = transform.SafeFind("PageFrame_1").GetSafeComponent<TweenPosition>();
    }

    public void CreatePage(List<AvatarData> list_, int pageNo_, int pageMax_, LayoutAvatorFrameCtrl.OnClickAvatorFrame onClickCb_, bool isNoTexLoad_ = false)
    {
        CurrentPageFrameCtrl.Setting(list_, pageNo_, pageMax_, onClickCb_, isNoTexLoad_);
    }

    /// <summary>
    /// For LEFT with the current page at x = 0, the buffer starts at 888 and ends at 0 while the
    /// current page ends at -888; RIGHT is the mirror image.
    /// </summary>
    public void ChangePage(List<AvatarData> list_, int pageNo_, int pageMax_, LayoutAvatorFrameCtrl.OnClickAvatorFrame onClickCb_, DIRECTION dire_, EventDelegate.Callback onLoadCb_)
    {
        m_moveCb                    = onLoadCb_;
        m_moveDire                  = dire_;
        if (m_moveDire == DIRECTION.LEFT)
        {
            BufferPageTweener.transform.localPosition       = CurrentPageTweener.transform.localPosition + new Vector3(888f, 0f, 0f);
        }
        else
        {
            BufferPageTweener.transform.localPosition       = CurrentPageTweener.transform.localPosition + new Vector3(- 888f, 0f, 0f);
        }

        // Textures are not loaded during the slide; OnFinishedMove loads them once the page has
        // arrived.
        BufferPageFrameCtrl.Setting(list_, pageNo_, pageMax_, onClickCb_, true);

        if (m_moveDire == DIRECTION.LEFT)
        {
            CurrentPageTweener.from     = CurrentPageTweener.transform.localPosition;
            CurrentPageTweener.to       = CurrentPageTweener.from + new Vector3(- 888f, 0f, 0f);
            BufferPageTweener.from      = BufferPageTweener.transform.localPosition;
            BufferPageTweener.to        = BufferPageTweener.from + new Vector3(- 888f, 0f, 0f);
        }
        else
        {
            CurrentPageTweener.from     = CurrentPageTweener.transform.localPosition;
            CurrentPageTweener.to       = CurrentPageTweener.from + new Vector3(888f, 0f, 0f);
            BufferPageTweener.from      = BufferPageTweener.transform.localPosition;
            BufferPageTweener.to        = BufferPageTweener.from + new Vector3(888f, 0f, 0f);
        }
        CurrentPageTweener.onFinished.Clear();
        BufferPageTweener.onFinished.Clear();
        CurrentPageTweener.ResetToBeginning();
        // Only the current page's tween has a finish callback, so that tween alone triggers the
        // swap.
        CurrentPageTweener.SetOnFinished(OnFinishedMove);
        CurrentPageTweener.PlayForward();
        BufferPageTweener.ResetToBeginning();
        BufferPageTweener.PlayForward();
    }
    private void OnFinishedMove()
    {
        m_currentIdx                = (m_currentIdx == 0) ? 1 : 0;
        m_bufferIdx                 = (m_bufferIdx == 0) ? 1 : 0;
        CurrentPageFrameCtrl.LoadTexAll(OnFinishedLoadTexAll);
    }
    /// <summary>
    /// m_moveCb is called without a null check, so every ChangePage caller must supply a callback.
    /// </summary>
    private void OnFinishedLoadTexAll()
    {
        BufferPageFrameCtrl.Clean();
        m_moveCb();
    }

    public void CheckAllAvatorSetEquipFrame(int avatorId_)
    {
        CurrentPageFrameCtrl.CheckAllAvatorSetEquipFrame(avatorId_);
    }

    public void CheckAllAvatorSetEquipFrame(int[] avatorIdList_)
    {
        CurrentPageFrameCtrl.CheckAllAvatorSetEquipFrame(avatorIdList_);
    }

    public void CheckPageAvatorBuyPrice(int buyPriceEp_)
    {
        CurrentPageFrameCtrl.CheckPageAvatorBuyPrice(buyPriceEp_);
    }

    public void LoadTexAll(EventDelegate.Callback onFinishedCb_)
    {
        CurrentPageFrameCtrl.LoadTexAll(onFinishedCb_);
    }
}
