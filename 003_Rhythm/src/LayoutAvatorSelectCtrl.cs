/*
 * Drives a slide-up picker for room layout items, one category tab at a time (stage, wall, floor,
 * chair, interior). For the current tab and filter it builds a list of the items the user has
 * bought or holds from LayoutMain's LocalUserStatus. It hands that list to LayoutPanelCtrl to draw
 * one page, then highlights equipped items and shows or hides the page arrows. Opening and closing
 * slide the whole panel vertically while a guard mask blocks input, and m_status only changes when
 * a slide ends. SetLayoutMain must be called before Open or RenewPage, because building the list
 * reads m_layoutMain. Choosing an item closes the panel and passes the choice to
 * LayoutMain.OnDecideAvator.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LayoutAvatorSelectCtrl : SystemCtrlBase
{
    /// <summary>
    /// Number of interior slots read in RenewEquipFrame; UserLayoutClone.interiorId must have at
    /// least this many entries.
    /// </summary>
    private const int	INTERIOR_MAX = 12;

    /// <summary>
    /// Declaration order matches the entries of filterName, and OnClickFilter steps through these
    /// values in this order; MAX only marks the wrap point.
    /// </summary>
    private enum FILTER_ID
    {
        ALL = 0,
        SKILL,
        NEW,
        LOCK,
        SALE,
        MAX
    }
    /// <summary>
    /// Set only in the tween-finished callbacks, so while a slide is running it still holds the
    /// state from before the slide.
    /// </summary>
    private enum STATUS
    {
        CLOSE = 0,
		OPEN
	}

    /// <summary>
    /// Values double as indices into m_tabSwitchList and m_tabBadgeLabelList and are parsed from
    /// tab button names; Awake only creates tab objects for STAGE through INTERIOR.
    /// </summary>
    public enum TAB_ID
    {
        STAGE = 0,
        WALL,
        FLOOR,
        CHAIR,
        INTERIOR,
        RIDE
    }

	/// <summary>
	/// Slides the panel between y = -600 (hidden) and y = 0 (shown).
	/// </summary>
	private TweenPosition						m_dispTweener				= null;
    private LayoutMain                          m_layoutMain                = null;
    private LayoutPanelCtrl                     m_layoutPanelCtrl           = null;
    /// <summary>
    /// Zero-based page index; m_pageMax is the page count, which is 0 when the filtered list is
    /// empty.
    /// </summary>
    private int                                 m_pageNo                    = 0;
    private int                                 m_pageMax                   = 0;
    private TAB_ID                              m_tab                       = TAB_ID.STAGE;
    private FILTER_ID                           m_filterId                  = FILTER_ID.ALL;
    /// <summary>
    /// Filtered items for the current tab and filter, rebuilt as a new list on every
    /// CreateTargetAvatorList call.
    /// </summary>
    private List<AvatarData>                    m_targetAvatorList          = null;
    private List<TabSwitchAction>               m_tabSwitchList             = null;
    private List<UILabel>                       m_tabBadgeLabelList         = null;
    /// <summary>
    /// Previous and next page arrow objects; RenewAllow sets whether they are visible.
    /// </summary>
    private GameObject                          m_allowLObj                 = null;
    private GameObject                          m_allowRObj                 = null;
    private UILabel                             m_filterName                = null;    
    private STATUS								m_status					= STATUS.CLOSE;
    /// <summary>
    /// Button caption for each filter, indexed by (int)FILTER_ID, so it needs one entry per value
    /// from ALL to SALE.
    /// </summary>
    private static string[]                     filterName                  = new string[] { "すべて", "効果付", "ＮＥＷ", "ロック", "セール" };

    public TAB_ID TabId { get { return m_tab; } }

    /// <summary>
    /// Tabs are added in TAB_ID order so that (int)m_tab picks the matching switch; each badge
    /// label is found under its own tab, which keeps the same order.
    /// </summary>
    private void Awake()
    {
		m_dispTweener			= transform.GetSafeComponent<TweenPosition>();
        m_layoutPanelCtrl       = transform.SafeFind("LayoutPanel").GetSafeComponent<LayoutPanelCtrl>();
        m_tabSwitchList         = new List<TabSwitchAction>();
        m_tabSwitchList.Add(transform.SafeFind("TabBase/TabStage_0").GetSafeComponent<TabSwitchAction>());
        m_tabSwitchList.Add(transform.SafeFind("TabBase/TabWall_1").GetSafeComponent<TabSwitchAction>());
        m_tabSwitchList.Add(transform.SafeFind("TabBase/TabFloor_2").GetSafeComponent<TabSwitchAction>());
        m_tabSwitchList.Add(transform.SafeFind("TabBase/TabChair_3").GetSafeComponent<TabSwitchAction>());
        m_tabSwitchList.Add(transform.SafeFind("TabBase/TabInterior_4").GetSafeComponent<TabSwitchAction>());
        m_tabBadgeLabelList     = new List<UILabel>();
        for (int i = 0; i < m_tabSwitchList.Count; i++)
        {
            m_tabBadgeLabelList.Add(m_tabSwitchList[i].transform.SafeFind("Badge/Label").GetSafeComponent<UILabel>());
        }
        m_allowLObj             = transform.SafeFind("CoverPanel/ArrowBtn_0").gameObject;
        m_allowRObj             = transform.SafeFind("CoverPanel/ArrowBtn_1").gameObject;
        m_filterName            = transform.SafeFind("FilterBtn/ButtonImage/NameBase/FilterName").GetSafeComponent<UILabel>();
        m_pageNo                = 0;
        m_pageMax               = 0;
        m_tab                   = TAB_ID.STAGE;
        m_tabSwitchList[(int)m_tab].SwitchOn();
        m_filterId              = FILTER_ID.ALL;
		m_status				= STATUS.CLOSE;
	}

    public void SetLayoutMain(LayoutMain layoutMain_)
    {
        m_layoutMain            = layoutMain_;
    }

    /// <summary>
    /// The page index is not reset here, so the panel reopens on the page it last showed. Pass
    /// isNoTexLoad_ as true to draw frames without textures and call LoadTexAll later.
    /// </summary>
    public void Open(bool isNoTexLoad_ = false)
    {
        CreateTargetAvatorList();
        m_layoutPanelCtrl.CreatePage(m_targetAvatorList, m_pageNo, m_pageMax, OnClickAvatorFrame, isNoTexLoad_);
        RenewEquipFrame();
        RenewAllow();
        DispOpen();
    }

    /// <summary>
    /// Must run after Open or RenewPage has built m_targetAvatorList. An empty list has no frames,
    /// so no texture-finished callback would ever fire and the mask would stay up; returning early
    /// avoids that.
    /// </summary>
    public void LoadTexAll()
    {
        if (m_targetAvatorList.Count <= 0)
        {
            return;
        }
        // The mask blocks input until every frame on the current page reports that its texture has
        // loaded.
        DispGuardMaskLayer(true, ColorGuardMask, null);
        m_layoutPanelCtrl.LoadTexAll(OnFinishedLoadTexAll);
    }
    private void OnFinishedLoadTexAll()
    {
        DispGuardMaskLayer(false, 0.5f, null);
    }

    /// <summary>
    /// Rebuilds the current page in place, with no slide and with textures loaded normally. The
    /// null check makes a call that comes before Awake do nothing.
    /// </summary>
    public void RenewPage()
    {
        if (m_layoutPanelCtrl == null)
        {
            return;
        }
        CreateTargetAvatorList();
        m_layoutPanelCtrl.CreatePage(m_targetAvatorList, m_pageNo, m_pageMax, OnClickAvatorFrame);
        RenewEquipFrame();
        RenewAllow();
    }

	/// <summary>
	/// Activates the object before tweening, because Unity does not update the tween on an inactive
	/// GameObject.
	/// </summary>
	public void DispOpen()
	{
		if (m_status == STATUS.OPEN)
		{
			return;
		}
		DispGuardMaskLayer(true, ColorGuardMask, null);
		gameObject.SetActive(true);
		// Clears any callback left from an earlier open or close, so only OnFinishedDispOpen runs
		// at the end of this slide.
		m_dispTweener.onFinished.Clear();
		m_dispTweener.from			= new Vector3(0f, - 600f, 0f);
		m_dispTweener.to			= new Vector3(0f, 0f, 0f);
		// Restarts the tween from the new from value instead of continuing from where it stopped.
		m_dispTweener.ResetToBeginning();
		m_dispTweener.SetOnFinished((EventDelegate.Callback)OnFinishedDispOpen);
		m_dispTweener.PlayForward();
	}
	private void OnFinishedDispOpen()
	{
		DispGuardMaskLayer(false, ColorGuardMask, null);
		m_status				= STATUS.OPEN;
	}

	/// <summary>
	/// Mirrors DispOpen; the object is deactivated only after the slide-down ends.
	/// </summary>
	public void DispClose()
	{
		if (m_status == STATUS.CLOSE)
		{
			return;
		}
		DispGuardMaskLayer(true, ColorGuardMask, null);
		m_dispTweener.onFinished.Clear();
		m_dispTweener.from			= new Vector3(0f, 0f, 0f);
		m_dispTweener.to			= new Vector3(0f, - 600f, 0f);
		m_dispTweener.ResetToBeginning();
		m_dispTweener.SetOnFinished((EventDelegate.Callback)OnFinishedDispClose);
		m_dispTweener.PlayForward();
	}
	private void OnFinishedDispClose()
	{
		DispGuardMaskLayer(false, ColorGuardMask, null);
		m_status				= STATUS.CLOSE;
		gameObject.SetActive(false);
	}

    /// <summary>
    /// Picks the user status list for the tab, drops entries that are neither bought nor held (num
    /// == 0), then applies the filter. SKILL keeps opened items that have a skill or series name;
    /// NEW keeps opened new items; LOCK keeps only unopened items; SALE keeps opened items on sale.
    /// </summary>
    public void CreateTargetAvatorList()
    {
        List<AvatarData>    targetList  = null;
        switch (m_tab)
        {
            case TAB_ID.STAGE:      targetList = m_layoutMain.LocalUserStatus.stageList;    break;
            case TAB_ID.WALL:       targetList = m_layoutMain.LocalUserStatus.wallList;     break;
            case TAB_ID.FLOOR:      targetList = m_layoutMain.LocalUserStatus.floorList;    break;
            case TAB_ID.CHAIR:      targetList = m_layoutMain.LocalUserStatus.chairList;    break;
            case TAB_ID.INTERIOR:   targetList = m_layoutMain.LocalUserStatus.interiorList; break;
        }
        ArrayList   list    = new ArrayList();
        for (int i = 0; i < targetList.Count; i++)
        {
            if (!targetList[i].isBuy && targetList[i].num == 0)
            {
                continue;
            }
            switch (m_filterId)
            {
                case FILTER_ID.ALL:     break;
                case FILTER_ID.SKILL:   if ((targetList[i].skillName == null && targetList[i].seriesName == null) || !targetList[i].isOpen)    { continue; }  break;
                case FILTER_ID.NEW:     if (!targetList[i].isNew || !targetList[i].isOpen)  { continue; }  break;
                case FILTER_ID.LOCK:    if (targetList[i].isOpen)                           { continue; }  break;
                case FILTER_ID.SALE:    if (!targetList[i].isSale || !targetList[i].isOpen) { continue; }  break;
            }
            // Writes each kept item's position in the source list into the shared AvatarData;
            // LayoutPageFrameCtrl puts this value into the frame's object name.
            targetList[i].idx       = i;
            list.Add(targetList[i]);
        }
        // Copies the results into a fresh List, so m_targetAvatorList never refers to the user
        // status list itself.
        targetList                  = new List<AvatarData>();
        for (int i = 0; i < list.Count; i++)
        {
            targetList.Add((AvatarData)list[i]);
        }
        // Rounds up to whole pages of PAGE_MAX (15): 31 items give 2 + 1 = 3 pages, 30 give 2
        // pages, and 0 give 0 pages.
        m_pageMax                   = ((targetList.Count % LayoutPageFrameCtrl.PAGE_MAX != 0) ? 1 : 0) + (targetList.Count / LayoutPageFrameCtrl.PAGE_MAX) ;
        m_targetAvatorList          = targetList;
    }

    /// <summary>
    /// Reads the TAB_ID from the part of the clicked button's object name after the first
    /// underscore, so "TabFloor_2" gives "2", which is FLOOR. A name without an underscore makes
    /// the index [1] throw.
    /// </summary>
    public void OnClickTab()
    {
        MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_TAP, false, false);
        string  name                = UIButton.current.gameObject.name;
        TAB_ID  tabId               = (TAB_ID)(Int32.Parse(name.Split('_')[1]));
        TabChange(tabId);
    }

    /// <summary>
    /// Reselecting the current tab does nothing. Otherwise the tab visuals switch, the view returns
    /// to page 0 and is rebuilt, and the new tab's badge is hidden; the items' isNew flags are not
    /// changed here.
    /// </summary>
    private void TabChange(TAB_ID id_)
    {
        if (m_tab == id_)
        {
            return;
        }
        m_tab                       = id_;
        ExecSwitchTabAll();
        m_pageNo                    = 0;
        RenewPage();
        DeleteTabBadge(id_);
    }

    /// <summary>
    /// For each of the five category lists, counts new items among those bought or held, using the
    /// same ownership rule as CreateTargetAvatorList but ignoring the filter. Each badge is hidden
    /// first and shown again with the count only when the count is above zero. The badge object is
    /// the label's parent.
    /// </summary>
    public void RenewTabBadge()
    {
        if (m_tabBadgeLabelList == null)
        {
            return;
        }

        int badgeNum                = 0;
        m_tabBadgeLabelList[0].transform.parent.gameObject.SetActive(false);
        foreach (AvatarData data in m_layoutMain.LocalUserStatus.stageList)
        {
            if (!data.isBuy && data.num == 0)
            {
                continue;
            }
            if (data.isNew)
            {
                badgeNum++;
            }
        }
        if (badgeNum > 0)
        {
            m_tabBadgeLabelList[0].text = badgeNum.ToString();
            m_tabBadgeLabelList[0].transform.parent.gameObject.SetActive(true);
        }

        badgeNum                    = 0;
        m_tabBadgeLabelList[1].transform.parent.gameObject.SetActive(false);
        foreach (AvatarData data in m_layoutMain.LocalUserStatus.wallList)
        {
            if (!data.isBuy && data.num == 0)
            {
                continue;
            }
            if (data.isNew)
            {
                badgeNum++;
            }
        }
        if (badgeNum > 0)
        {
            m_tabBadgeLabelList[1].text = badgeNum.ToString();
            m_tabBadgeLabelList[1].transform.parent.gameObject.SetActive(true);
        }

        badgeNum                    = 0;
        m_tabBadgeLabelList[2].transform.parent.gameObject.SetActive(false);
        foreach (AvatarData data in m_layoutMain.LocalUserStatus.floorList)
        {
            if (!data.isBuy && data.num == 0)
            {
                continue;
            }
            if (data.isNew)
            {
                badgeNum++;
            }
        }
        if (badgeNum > 0)
        {
            m_tabBadgeLabelList[2].text = badgeNum.ToString();
            m_tabBadgeLabelList[2].transform.parent.gameObject.SetActive(true);
        }

        badgeNum                    = 0;
        m_tabBadgeLabelList[3].transform.parent.gameObject.SetActive(false);
        foreach (AvatarData data in m_layoutMain.LocalUserStatus.chairList)
        {
            if (!data.isBuy && data.num == 0)
            {
                continue;
            }
            if (data.isNew)
            {
                badgeNum++;
            }
        }
        if (badgeNum > 0)
        {
            m_tabBadgeLabelList[3].text = badgeNum.ToString();
            m_tabBadgeLabelList[3].transform.parent.gameObject.SetActive(true);
        }

        badgeNum                    = 0;
        m_tabBadgeLabelList[4].transform.parent.gameObject.SetActive(false);
        foreach (AvatarData data in m_layoutMain.LocalUserStatus.interiorList)
        {
            if (!data.isBuy && data.num == 0)
            {
                continue;
            }
            if (data.isNew)
            {
                badgeNum++;
            }
        }
        if (badgeNum > 0)
        {
            m_tabBadgeLabelList[4].text = badgeNum.ToString();
            m_tabBadgeLabelList[4].transform.parent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hides only the badge object; a later RenewTabBadge call shows it again if new items remain.
    /// </summary>
    public void DeleteTabBadge(TAB_ID id_)
    {
        if (m_tabBadgeLabelList == null)
        {
            return;
        }

        switch (id_)
        {
            case TAB_ID.STAGE:      m_tabBadgeLabelList[0].transform.parent.gameObject.SetActive(false);    break;
            case TAB_ID.WALL:       m_tabBadgeLabelList[1].transform.parent.gameObject.SetActive(false);    break;
            case TAB_ID.FLOOR:      m_tabBadgeLabelList[2].transform.parent.gameObject.SetActive(false);    break;
            case TAB_ID.CHAIR:      m_tabBadgeLabelList[3].transform.parent.gameObject.SetActive(false);    break;
            case TAB_ID.INTERIOR:   m_tabBadgeLabelList[4].transform.parent.gameObject.SetActive(false);    break;
        }
    }

    /// <summary>
    /// Turning every tab off before turning the current one on leaves exactly one tab drawn as
    /// selected.
    /// </summary>
    private void ExecSwitchTabAll()
    {
        foreach (TabSwitchAction tabSwitch in m_tabSwitchList)
        {
            tabSwitch.SwitchOff();
        }
        m_tabSwitchList[(int)m_tab].SwitchOn();
    }

    /// <summary>
    /// With m_pageMax 3, page 0 shows only the right arrow and page 2 shows only the left. With an
    /// empty list m_pageMax is 0, so 0 &gt;= -1 holds and the right arrow is hidden as well.
    /// </summary>
    private void RenewAllow()
    {
        if (m_pageNo == 0)
        {
            m_allowLObj.SetActive(false);
        }
        else
        {
            m_allowLObj.SetActive(true);
        }
        if (m_pageNo >= m_pageMax - 1)
        {
            m_allowRObj.SetActive(false);
        }
        else
        {
            m_allowRObj.SetActive(true);
        }
    }

    /// <summary>
    /// UserLayoutClone holds positions in the user status lists, not ids, so each position is
    /// looked up to get the item id that the frames compare against. Only frames on the current
    /// page are marked.
    /// </summary>
    public void RenewEquipFrame()
    {
        int			avatorId    = 0;
        int[]       avatorIds   = new int[INTERIOR_MAX];

        switch (m_tab)
        {
            case TAB_ID.STAGE:      avatorId  = m_layoutMain.LocalUserStatus.stageList[m_layoutMain.UserLayoutClone.stageId].id;            m_layoutPanelCtrl.CheckAllAvatorSetEquipFrame(avatorId);    break;
            case TAB_ID.WALL:       avatorId  = m_layoutMain.LocalUserStatus.wallList[m_layoutMain.UserLayoutClone.wallId].id;              m_layoutPanelCtrl.CheckAllAvatorSetEquipFrame(avatorId);    break;
            case TAB_ID.FLOOR:      avatorId  = m_layoutMain.LocalUserStatus.floorList[m_layoutMain.UserLayoutClone.floorId].id;            m_layoutPanelCtrl.CheckAllAvatorSetEquipFrame(avatorId);    break;
            case TAB_ID.CHAIR:      avatorId  = m_layoutMain.LocalUserStatus.chairList[m_layoutMain.UserLayoutClone.chairId].id;            m_layoutPanelCtrl.CheckAllAvatorSetEquipFrame(avatorId);    break;
            case TAB_ID.INTERIOR:
                // Each interior slot either holds a list position or -1 for an empty slot; -1 is
                // passed on unchanged, and the page ignores it.
                for (int d = 0; d < INTERIOR_MAX; d++)
                {
                    if (m_layoutMain.UserLayoutClone.interiorId[d] != - 1)
                    {
                        avatorIds[d] = m_layoutMain.LocalUserStatus.interiorList[m_layoutMain.UserLayoutClone.interiorId[d]].id;
                    }
                    else
                    {
                        avatorIds[d] = - 1;
                    }
                }
                m_layoutPanelCtrl.CheckAllAvatorSetEquipFrame(avatorIds);
                break;
        }
        RenewEpLabelColor();
    }

    /// <summary>
    /// Passes LayoutCtrlParam.buyPriceEp to every frame on the current page, and each frame sets
    /// its own label color from it.
    /// </summary>
    private void RenewEpLabelColor()
    {
        m_layoutPanelCtrl.CheckPageAvatorBuyPrice(m_layoutMain.LayoutCtrlParam.buyPriceEp);
    }

    /// <summary>
    /// The page index is decremented before ChangePage so the incoming page shows the previous
    /// items. RIGHT moves the current page right and brings the new page in from the left. The mask
    /// stays up until OnFinishedChangePage.
    /// </summary>
    public void OnClickAllowL()
    {
        if (m_pageNo < 1)
        {
            return;
        }
        MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_TAP, false, false);
        DispGuardMaskLayer(true, ColorGuardMask, null);
        m_pageNo--;
        m_layoutPanelCtrl.ChangePage(m_targetAvatorList, m_pageNo, m_pageMax, OnClickAvatorFrame, LayoutPanelCtrl.DIRECTION.RIGHT, OnFinishedChangePage);
    }

    /// <summary>
    /// Mirrors OnClickAllowL; LEFT brings the next page in from the right.
    /// </summary>
    public void OnClickAllowR()
    {
        if (m_pageNo >= m_pageMax - 1)
        {
            return;
        }
        MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_TAP, false, false);
        DispGuardMaskLayer(true, ColorGuardMask, null);
        m_pageNo++;
        m_layoutPanelCtrl.ChangePage(m_targetAvatorList, m_pageNo, m_pageMax, OnClickAvatorFrame, LayoutPanelCtrl.DIRECTION.LEFT, OnFinishedChangePage);
    }

    /// <summary>
    /// Called only after the slide ends and every texture on the new page has loaded; the arrows
    /// and equip highlights are refreshed for that page before input is unblocked.
    /// </summary>
    private void OnFinishedChangePage()
    {
        RenewAllow();
        RenewEquipFrame();
        DispGuardMaskLayer(false, ColorGuardMask, null);
    }

    /// <summary>
    /// Cycles ALL, SKILL, NEW, LOCK, SALE and back to ALL, then redraws from page 0 so the page
    /// index is never past the end of the shorter list.
    /// </summary>
    public void OnClickFilter()
    {
        m_filterId                  = m_filterId + 1;
        if (m_filterId == FILTER_ID.MAX)
        {
            m_filterId              = FILTER_ID.ALL;
        }
        m_filterName.text           = filterName[(int)m_filterId];
        m_pageNo                    = 0;
        RenewPage();
    }

    /// <summary>
    /// Starts the slide-down before LayoutMain handles the chosen frame.
    /// </summary>
    public void OnClickAvatorFrame(LayoutAvatorFrameCtrl ctrl_)
    {
        DispClose();
        m_layoutMain.OnDecideAvator(ctrl_);
    }
}
