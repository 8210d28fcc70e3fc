/*
 * Builds one page of item frames, up to 15 laid out in rows of 5, by cloning a template object,
 * and tracks when every frame's texture has finished loading. Setting replaces the old frames and
 * updates the page label. LoadTexAll asks each frame for its texture, and OnFinishedLoadTex counts
 * the replies, running the stored callback once when all frames have answered. The same callback
 * also feeds a counter shared through LayoutPanelCtrl, which periodically unloads unused assets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LayoutPageFrameCtrl : SystemCtrlBase
{
    /// <summary>
    /// Items per page; LayoutAvatorSelectCtrl also uses it to work out the page count.
    /// </summary>
    public const int    PAGE_MAX        = 15;
    private const int   PAGE_LINE_NUM   = 5;

    /// <summary>
    /// Local position of the first frame: x steps by 158 per column and y drops by 146 per row.
    /// </summary>
    private const float OFS_X           = - 384f;
    private const float OFS_Y           = 98f;

    /// <summary>
    /// Template frame; clones are placed under the same parent.
    /// </summary>
    public GameObject                       frameBase       = null;
    private List<LayoutAvatorFrameCtrl>     m_avatorFrameList = null;
    private EventDelegate.Callback          m_allLoadTexCb  = null;
    private int                             m_loadTexCount  = 0;
    private UILabel                         m_pageLabel     = null;
    private UILabel                         m_messageLabel  = null;

    /// <summary>
    /// The label shows a 1-based page number, and "Page 0/0" with the message label when there are
    /// no pages. Page 2 takes list items 30 to 44. Frame i = 7 sits in column 2, row 1, at x = -384
    /// + 316 = -68 and y = 98 - 146 = -48.
    /// </summary>
    public void Setting(List<AvatarData> list_, int pageNo_, int pageMax_, LayoutAvatorFrameCtrl.OnClickAvatorFrame onClickCb_, bool isTexNoLoad = false, EventDelegate.Callback allLoadTexCb_ = null)
    {
        if (m_pageLabel == null)
        {
            m_pageLabel             = transform.SafeFind("PageLabel").GetSafeComponent<UILabel>();
            m_messageLabel          = transform.SafeFind("MessageLabel").GetSafeComponent<UILabel>();
        }
        int     dispPageNo          = (pageMax_ == 0) ? 0 : pageNo_ + 1;
        m_pageLabel.text            = "Page " + dispPageNo + "/" + pageMax_;
        if (dispPageNo == 0)
        {
            m_messageLabel.gameObject.SetActive(true);
        }
        else
        {
            m_messageLabel.gameObject.SetActive(false);
        }
        if (m_avatorFrameList != null)
        {
            DestroyPageFrame();
        }
        m_allLoadTexCb              = allLoadTexCb_;
        // The count starts again from zero for the new set of frames.
        m_loadTexCount              = 0;
        m_avatorFrameList           = new List<LayoutAvatorFrameCtrl>();
        int     baseIdx             = pageNo_ * PAGE_MAX;
        for (int i = 0; i < PAGE_MAX; i++)
        {
            if (baseIdx + i >= list_.Count)
            {
                break;
            }
            AvatarData data         = list_[baseIdx + i];
            GameObject obj          = (GameObject)Instantiate(frameBase);
            obj.transform.parent    = frameBase.transform.parent;
            obj.transform.localPosition = new Vector3(OFS_X + (i % PAGE_LINE_NUM) * 158f, OFS_Y - (i / PAGE_LINE_NUM) * 146f, 0f);
            obj.transform.localScale    = Vector3.one;
            obj.name                = "avatorFrame_" + (baseIdx + i) + "_" + (data.idx);
            obj.SetActive(true);
            LayoutAvatorFrameCtrl   ctrl    = obj.transform.GetSafeComponent<LayoutAvatorFrameCtrl>();
            m_avatorFrameList.Add(ctrl);
            ctrl.Setting(data, i, onClickCb_, isTexNoLoad, OnFinishedLoadTex);
        }
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Replaces the stored completion callback; completion is judged against
    /// m_avatorFrameList.Count in OnFinishedLoadTex.
    /// </summary>
    public void LoadTexAll(EventDelegate.Callback allLoadTexCb_ = null)
    {
        m_allLoadTexCb              = allLoadTexCb_;
        foreach (LayoutAvatorFrameCtrl ctrl in m_avatorFrameList)
        {
            ctrl.LoadTex();
        }
    }

    private void OnFinishedLoadTex()
    {
        // A static counter shared by all pages: after every 200 completed loads it resets and
        // unloads unused asset bundle data.
        LayoutPanelCtrl.loadTexCount ++;
        if (LayoutPanelCtrl.loadTexCount >= LayoutPanelCtrl.RIMIT_LOAD_TEX)
        {
            LayoutPanelCtrl.loadTexCount = 0;
            AssetbundleLoader.UnloadUnusedAssets();
        }

        m_loadTexCount++;
        if (m_loadTexCount < m_avatorFrameList.Count)
        {
            return;
        }
        // Cleared after running, so one assignment fires at most once.
        if (m_allLoadTexCb != null)
        {
            m_allLoadTexCb();
            m_allLoadTexCb          = null;
        }
    }

    /// <summary>
    /// Leaves m_avatorFrameList null, which Setting checks before it destroys anything.
    /// </summary>
    public void DestroyPageFrame()
    {
        foreach (LayoutAvatorFrameCtrl ctrl in m_avatorFrameList)
        {
            Destroy(ctrl.gameObject);
        }
        m_avatorFrameList           = null;
    }

    public void Clean()
    {
        DestroyPageFrame();
        gameObject.SetActive(false);
    }

    public void CheckAllAvatorSetEquipFrame(int avatorId_)
    {
        foreach (LayoutAvatorFrameCtrl ctrl in m_avatorFrameList)
        {
            ctrl.CheckSetEquipFrame(avatorId_);
        }
    }

    /// <summary>
    /// Each frame is cleared first and then marked if any slot id other than -1 matches it; the
    /// loop stops at the first match.
    /// </summary>
    public void CheckAllAvatorSetEquipFrame(int[] avatorId_)
    {
        foreach (LayoutAvatorFrameCtrl ctrl in m_avatorFrameList)
        {
            ctrl.SetEquipFrame(false);
            for (int i = 0; i < avatorId_.Length; i++)
            {
                if (avatorId_[i] == - 1)
                {
                    continue;
                }

                bool        isEquip     = ctrl.CheckEquipFrame(avatorId_[i]);
                if (isEquip)
                {
                    ctrl.SetEquipFrame(true);
                    break;
                }
            }
        }
    }

    public void CheckPageAvatorBuyPrice(int buyPriceEp_)
    {
        foreach (LayoutAvatorFrameCtrl ctrl in m_avatorFrameList)
        {
            ctrl.CheckSetEpLabelColor(buyPriceEp_);
        }
    }
}
