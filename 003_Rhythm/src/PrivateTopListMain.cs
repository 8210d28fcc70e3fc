/*
 * Shows the player's cast cards as a paged thumbnail list that can be filtered and sorted, lets
 * the player select one card and confirm it through a dialog, and issues the requests that set or
 * remove it. Setting wires up the scene objects and must run before Open, which fades the panel in
 * and builds the first page only once the fade finishes. RenewFillteringControllDataList rebuilds
 * m_fillterList from m_baseMain.CardList under the filter buttons, sorts it by progress and
 * recomputes the page count, and every page view reads from that list. Page turns alternate
 * between two CardPageListCtrl instances, sliding the old one out while the other slides in.
 * Confirming or removing a card runs a set request, then a player-state request, then closes the
 * dialog and returns to the FRONT panel.
 */
using UnityEngine;

public class PrivateTopListMain : SystemCtrlBase
{
    public int pageThumbnailNum = 10;   // カード一覧の1ページの枚数（シーンの値。下の例と同じ10枚）

    public GameObject cardDetailDispPrefab;

    private PrivateTopController m_controller;

    private PrivateTopBaseMain m_baseMain;

    /// <summary>
    /// Holds exactly two page lists, created in Setting: one shown and one held back for the next
    /// page turn, chosen through m_pageListCurrentIdx.
    /// </summary>
    private CardPageListCtrl[] m_pageListCtrlList;

    private int m_pageListCurrentIdx;

    /// <summary>
    /// Zero-based page index into m_fillterList; page n covers entries n * pageThumbnailNum onward.
    /// </summary>
    private int m_pageNo;

    /// <summary>
    /// Zero-based index of the last page, so the label shows m_pageMax + 1 pages.
    /// </summary>
    private int m_pageMax;

    private TweenAlpha m_tweenAlpha;

    /// <summary>
    /// Becomes true only when the fade-in finishes, so a Close call made during the fade-in returns
    /// without effect.
    /// </summary>
    private bool m_isOpen;

    private PrivateTopColliderMain m_colliderMain;

    /// <summary>
    /// The card that is already set, found in Open or promoted from m_currentPrivateData after a
    /// successful set request; it drives the set mark and decides between the set and change
    /// dialogs.
    /// </summary>
    private PrivateTopBaseMain.PRIVATE_CAST_DATA m_beforePrivateData;

    /// <summary>
    /// The card the player has tapped but not yet confirmed; the Decide button and the confirm
    /// dialog need it to be non-null.
    /// </summary>
    private PrivateTopBaseMain.PRIVATE_CAST_DATA m_currentPrivateData;

    private System.Collections.Generic.List<PrivateTopBaseMain.PRIVATE_CAST_DATA> m_fillterList;

    private PrivateTopFillterCtrl m_fillterCtrl;

    private float m_waitTime;

    private GameObject m_cardDetailDisp;

    private UILabel m_sortBtnLabel;

    private SORT_ID m_sortId;

    private Transform m_decideBtnTr;

    private UILabel m_pageLabel;

    private Transform m_allowLTr;

    private Transform m_allowRTr;

    /// <summary>
    /// Gives the index that is not current: 0 when the current index is 1, and 1 when it is 0.
    /// </summary>
    private int PageListCacheIdx
    {
        get
        {
            return m_pageListCurrentIdx != 0 ? 0 : 1;
        }
    }

    private CardPageListCtrl CurrentPageCtrlList
    {
        get
        {
            return this.m_pageListCtrlList[this.m_pageListCurrentIdx];
        }
        set
        {
            this.m_pageListCtrlList[this.m_pageListCurrentIdx] = value;
        }
    }

    private CardPageListCtrl CachePageCtrlList
    {
        get
        {
            return this.m_pageListCtrlList[this.PageListCacheIdx];
        }
        set
        {
            this.m_pageListCtrlList[this.PageListCacheIdx] = value;
        }
    }

    /// <summary>
    /// Character filter buttons are indexed by characterId - 1, so characterId 1 checks button
    /// value 0. STAR_OK_10 and STAR_NG_11 split cards into two exact complements: a card with awake
    /// == 1, level at the master max and kizunaNum at kizunaMax counts as OK, and any other card as
    /// NG. With both of those buttons off, every card is dropped and the list is empty.
    /// </summary>
    private void RenewFillteringControllDataList()
    {
        m_fillterList = new System.Collections.Generic.List<PrivateTopBaseMain.PRIVATE_CAST_DATA>();
        foreach (PrivateTopBaseMain.PRIVATE_CAST_DATA cardList in m_baseMain.CardList)
        {
            PrivateTopFillterCtrl.BTN_ID btnId = (PrivateTopFillterCtrl.BTN_ID)(cardList.cardData.characterId - 1);
            if (!m_fillterCtrl.IsBtnActive(btnId))
            {
                continue;
            }
            if (!m_fillterCtrl.IsBtnActive(PrivateTopFillterCtrl.BTN_ID.TYPE_7) && cardList.cardData.attribute == CardData.ATTRIBUTE.MUSIC)
            {
                continue;
            }
            if (!m_fillterCtrl.IsBtnActive(PrivateTopFillterCtrl.BTN_ID.TYPE_8) && cardList.cardData.attribute == CardData.ATTRIBUTE.STORY)
            {
                continue;
            }
            if (!m_fillterCtrl.IsBtnActive(PrivateTopFillterCtrl.BTN_ID.TYPE_9) && cardList.cardData.attribute == CardData.ATTRIBUTE.DANCE)
            {
                continue;
            }
            if (!m_fillterCtrl.IsBtnActive(PrivateTopFillterCtrl.BTN_ID.STAR_OK_10) && cardList.cardData.awake == 1)
            {
                // The master max level is looked up per card through its mstId, so the comparison
                // uses the card's own limit.
                int max_level = Singleton<MasterStatus>.GetInstance().GetCardMst(cardList.cardData.mstId).max_level;
                if (cardList.cardData.levelNum >= max_level && cardList.cardData.kizunaNum >= cardList.kizunaMax)
                {
                    continue;
                }
            }
            // This condition is the negation of the STAR_OK_10 test above, so each card meets
            // exactly one of the two.
            if (!m_fillterCtrl.IsBtnActive(PrivateTopFillterCtrl.BTN_ID.STAR_NG_11) && (cardList.cardData.awake != 1 || Singleton<MasterStatus>.GetInstance().GetCardMst(cardList.cardData.mstId).max_level > cardList.cardData.levelNum || cardList.cardData.kizunaNum < cardList.kizunaMax))
            {
                continue;
            }
            Debug.Log(string.Empty + cardList.cardData.mstId + " : " + cardList.cardData.kizunaNum + " -> " + cardList.kizunaMax);
            m_fillterList.Add(cardList);
        }
        // Sorting happens before the page count, but the count does not depend on order; sorting
        // here keeps every caller's list in the current m_sortId order.
        SortFillterList();
        // Dividing one less than the card count by pageThumbnailNum gives the last zero-based
        // page, so pageThumbnailNum must be above zero. For example, 25 cards at 10 per page give
        // a last page of 2 and a label of "1/3".
        m_pageMax = (m_fillterList.Count - 1) / pageThumbnailNum;
        // With an empty list, (0 - 1) / 10 truncates toward zero to 0 in C#, so m_pageMax is 0 and
        // the label reads "1/1".
        m_pageLabel.text = string.Empty + (m_pageNo + 1) + "/" + (m_pageMax + 1);
        // The right arrow appears only when a later page exists; for example, m_pageMax 2 with
        // m_pageNo 1 shows it, and m_pageNo 2 hides it.
        if (m_pageMax >= 1 && m_pageNo < m_pageMax)
            m_allowRTr.gameObject.SetActive(true);
        else
            m_allowRTr.gameObject.SetActive(false);
    }

    /// <summary>
    /// Must run before Open, because Open, RenewFillteringControllDataList and the page methods use
    /// the fields assigned here.
    /// </summary>
    public void Setting()
    {
        m_controller = this.Controller<PrivateTopController>();
        m_baseMain = this.SceneMainComponent<PrivateTopBaseMain>();
        m_pageListCtrlList = new CardPageListCtrl[2];
        m_pageListCurrentIdx = 0;
        // Both lists get the same pageThumbnailNum slots, so either one can show any page after a
        // flip.
        this.CurrentPageCtrlList = Extensions.GetSafeComponent<CardPageListCtrl>(transform.SafeFind("CardPageListBase_0"));
        this.CurrentPageCtrlList.CreateListBase(this, pageThumbnailNum);
        this.CachePageCtrlList = Extensions.GetSafeComponent<CardPageListCtrl>(transform.SafeFind("CardPageListBase_1"));
        this.CachePageCtrlList.CreateListBase(this, pageThumbnailNum);
        m_pageLabel = Extensions.GetSafeComponent<UILabel>(transform.SafeFind("UIBase/PageNoLabel"));
        m_pageNo = 0;
        // The filter controller lives inside the shared dialog's "FillterBase" part, and its
        // Setting must run before IsBtnActive is read in RenewFillteringControllDataList.
        m_fillterCtrl = this.DialogBuilder().AccessComponent<SystemSearchObject>("FillterBase").transform.GetSafeComponent<PrivateTopFillterCtrl>();
        m_fillterCtrl.Setting();
        m_sortBtnLabel = Extensions.GetSafeComponent<UILabel>(transform.SafeFind("UIBase/SortBtn/ButtonImage/ButtonLabel"));
        m_sortId = SORT_ID.ASCENDING;
        m_decideBtnTr = transform.SafeFind("UIBase/FooterBase/DecideBtn");
        m_allowLTr = transform.SafeFind("UIBase/AllowLBtn");
        // Both arrows start hidden; the list rebuild below decides the right arrow, and ChangePage
        // decides the left arrow.
        m_allowLTr.gameObject.SetActive(false);
        m_allowRTr = transform.SafeFind("UIBase/AllowRBtn");
        m_allowRTr.gameObject.SetActive(false);
        m_colliderMain = Extensions.GetSafeComponent<PrivateTopColliderMain>(transform.SafeFind("ColliderPlane"));
        // Drags on the collider plane turn pages through the same ChangePage path as the arrow
        // buttons.
        m_colliderMain.SetCallback(new PrivateTopColliderMain.DragCallback(ChangePage));
        Extensions.GetSafeComponent<UILabel>(transform.SafeFind("UIBase/CardNumSpr/NowNumLabel")).text = string.Empty + Singleton<UserStatus>.GetInstance().cardStock.Count;
        Extensions.GetSafeComponent<UILabel>(transform.SafeFind("UIBase/CardNumSpr/AllNumLabel")).text = string.Empty + Singleton<UserStatus>.GetInstance().playerState.getCardMax();
        // Runs only after m_pageLabel, m_fillterCtrl and m_allowRTr are assigned above, since the
        // rebuild writes the label and arrow and reads the filter buttons.
        RenewFillteringControllDataList();
        m_sortId = SORT_ID.ASCENDING;
        SortFillterList();
        // Open reads m_tweenAlpha, so Setting has to complete before the first Open call.
        m_tweenAlpha = Extensions.GetSafeComponent<TweenAlpha>(transform);
    }

    /// <summary>
    /// Clears every cursor on the current page, then lights the first entry whose dataId matches
    /// the selection; if the selected card is on another page, no cursor shows. A null selection
    /// returns before clearing, so existing cursors stay.
    /// </summary>
    private void CheckCurrentCursorDisp()
    {
        if (m_currentPrivateData == null)
        {
            return;
        }
        CurrentPageCtrlList.ClearSelectCursor();
        int num = 0;
        while (num < CurrentPageCtrlList.PageDataList.Count)
        {
            PrivateTopBaseMain.PRIVATE_CAST_DATA castData = CurrentPageCtrlList.PageDataList[num];
            if (castData.cardData.dataId != m_currentPrivateData.cardData.dataId)
            {
                num++;
                continue;
            }
            CurrentPageCtrlList.SetActiveSelectCursor(num, true, true);
            break;
        }
    }

    /// <summary>
    /// Same pattern as CheckCurrentCursorDisp, but for the set mark of m_beforePrivateData; a null
    /// set card leaves the marks untouched.
    /// </summary>
    private void CheckSetMarkDisp()
    {
        if (m_beforePrivateData == null)
        {
            return;
        }
        CurrentPageCtrlList.ClearSetMark();
        int num = 0;
        while (num < CurrentPageCtrlList.PageDataList.Count)
        {
            PrivateTopBaseMain.PRIVATE_CAST_DATA castData = CurrentPageCtrlList.PageDataList[num];
            if (castData.cardData.dataId != m_beforePrivateData.cardData.dataId)
            {
                num++;
                continue;
            }
            CurrentPageCtrlList.SetActiveSetMark(num, true, true);
            break;
        }
    }

    /// <summary>
    /// Without isPageIn, the current list is placed at its resting position and filled, textures
    /// included, at once. With isPageIn, it starts 1136 units to the right for LEFT or to the left
    /// for RIGHT, and PageIn slides it in; textures wait for OnFinishedPageIn.
    /// </summary>
    private void CreatePageList(bool isPageIn = false, CardPageListCtrl.MOVE_DIRECTION dire_ = CardPageListCtrl.MOVE_DIRECTION.LEFT)
    {
        GameObject gameObject = CurrentPageCtrlList.gameObject;
        if (!isPageIn)
        {
            gameObject.transform.localPosition = Vector3.zero;
        }
        else if (dire_ == CardPageListCtrl.MOVE_DIRECTION.LEFT)
        {
            gameObject.transform.localPosition = new Vector3(1136f, 0f, 0f);
        }
        else if (dire_ == CardPageListCtrl.MOVE_DIRECTION.RIGHT)
        {
            gameObject.transform.localPosition = new Vector3(-1136f, 0f, 0f);
        }
        if (!isPageIn)
        {
            CurrentPageCtrlList.SettingThumbnail(CardListThumbnailCtrl.VALUE_TYPE.PRIVATE, m_fillterList, m_pageNo);
            CheckCurrentCursorDisp();
            CheckSetMarkDisp();
            CurrentPageCtrlList.SettingTex(m_fillterList, m_pageNo);
            return;
        }
        CurrentPageCtrlList.SettingThumbnail(CardListThumbnailCtrl.VALUE_TYPE.PRIVATE, m_fillterList, m_pageNo);
        CheckCurrentCursorDisp();
        CheckSetMarkDisp();
        if (dire_ == CardPageListCtrl.MOVE_DIRECTION.LEFT)
        {
            CurrentPageCtrlList.PageIn(CardPageListCtrl.MOVE_DIRECTION.LEFT, OnFinishedPageIn);
            return;
        }
        if (dire_ == CardPageListCtrl.MOVE_DIRECTION.RIGHT)
        {
            CurrentPageCtrlList.PageIn(CardPageListCtrl.MOVE_DIRECTION.RIGHT, OnFinishedPageIn);
        }
    }

    /// <summary>
    /// Loads textures only after the slide ends, then hides the guard mask that ChangePage showed
    /// under the same "ChangePage" key.
    /// </summary>
    private void OnFinishedPageIn()
    {
        CurrentPageCtrlList.SettingTex(m_fillterList, m_pageNo);
        DispGuardMaskLayer(false, 0.5f, "ChangePage");
    }

    /// <summary>
    /// The no-cast dialog appears only when both the filtered list and the full card list are
    /// empty; if a filter alone empties the list, an empty page is built instead.
    /// </summary>
    private void SettingList()
    {
        if (m_fillterList.Count <= 0 && m_baseMain.CardList.Count <= 0)
        {
            CurrentPageCtrlList.ClearThumbnailActiveAll();
            this.DialogBuilder().PartsAllActive(false).PartsActive<UISprite>("DialogBaseSpr", true).ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 320f)).PartsActive<UILabel>("TitleBaseLabel", true).ChangeLabel("TitleBaseLabel", "キャスト不在").ChangePos<UILabel>("TitleBaseLabel", new Vector3(0f, 150f, 0f))
                .PartsActive<UILabel>("MessageBaseLabel", true)
                .ChangeLabel("MessageBaseLabel", "設定できるキャストを所持していません")
                .ChangePos<UILabel>("MessageBaseLabel", new Vector3(0f, 25f, 0f))
                .PartsActive<UIButtonCustom>("DecideBtn", true)
                .ChangePos<UIButtonCustom>("DecideBtn", new Vector3(0f, -110f, 0f))
                .PartsActive<UIButtonCustom>("CloseBtn", true)
                .ChangePos<UIButtonCustom>("CloseBtn", new Vector3(327f, 144f, 0f))
                .Open(0f);
            // Decide and Close both lead back to the FRONT panel through OnClickBtnToMoveFront.
            EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtn").onClick, OnClickBtnToMoveFront);
            EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtn").onClick, OnClickBtnToMoveFront);
        }
        else
        {
            CreatePageList(false, CardPageListCtrl.MOVE_DIRECTION.LEFT);
        }
    }

    private void OnClickBtnToMoveFront()
    {
        this.DialogBuilder().SetCloseCallback(OnFinishedCloseCastSelectDecide);
        this.DialogBuilder().Close();
    }

    /// <summary>
    /// The selection is cleared on every open, but the set card is looked up only when
    /// PrivateSetDataId is nonzero; if no card matches, m_beforePrivateData keeps its previous
    /// value.
    /// </summary>
    public void Open(float dulation_ = 0.3f)
    {
        if (m_isOpen)
        {
            return;
        }
        m_currentPrivateData = null;
        CurrentPageCtrlList.ClearSelectCursor();
        if (m_baseMain.PrivateSetDataId != 0)
        {
            foreach (PrivateTopBaseMain.PRIVATE_CAST_DATA castData in m_baseMain.CardList)
            {
                if (castData.cardData.dataId != m_baseMain.PrivateSetDataId)
                {
                    continue;
                }
                m_beforePrivateData = castData;
                break;
            }
        }
        // The Decide button stays disabled until a thumbnail tap selects a card.
        SetActiveDecideBtn(false);
        gameObject.SetActive(true);
        m_tweenAlpha.duration = dulation_;
        m_tweenAlpha.from = 0f;
        m_tweenAlpha.to = 1f;
        m_tweenAlpha.SetOnFinished(OnFinishedOpenTweener);
        // ResetToBeginning before PlayForward restarts the fade from the new from value even if an
        // earlier tween was left part-way.
        m_tweenAlpha.ResetToBeginning();
        m_tweenAlpha.PlayForward();
    }

    private void OnFinishedOpenTweener()
    {
        m_isOpen = true;
        // The list is built only after the fade-in, when m_isOpen is already true.
        SettingList();
    }

    /// <summary>
    /// Enabling swaps in the blue sprite, white label and an active BoxCollider; disabling uses the
    /// black sprite, a grey (189, 189, 189) label and no collider, so taps are ignored.
    /// </summary>
    private void SetActiveDecideBtn(bool isActive_)
    {
        if (isActive_)
        {
            UISprite buttonSprite = m_decideBtnTr.SafeFind("ButtonImage").GetSafeComponent<UISprite>();
            Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(buttonSprite, "cmn_win_button_blue");
            m_decideBtnTr.SafeFind("ButtonImage/ButtonLabel").GetSafeComponent<UILabel>().color = Color.white;
            m_decideBtnTr.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            UISprite buttonSprite = m_decideBtnTr.SafeFind("ButtonImage").GetSafeComponent<UISprite>();
            Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(buttonSprite, "layout_button_black");
            m_decideBtnTr.SafeFind("ButtonImage/ButtonLabel").GetSafeComponent<UILabel>().color = new Color32(189, 189, 189, byte.MaxValue);
            m_decideBtnTr.GetComponent<BoxCollider>().enabled = false;
        }
    }

    public void Close(float dulation_ = 0.3f)
    {
        if (!m_isOpen)
        {
            return;
        }
        // Cleared before the fade starts, so a second Close during the fade-out returns at once.
        m_isOpen = false;
        m_tweenAlpha.duration = dulation_;
        m_tweenAlpha.from = 1f;
        m_tweenAlpha.to = 0f;
        m_tweenAlpha.SetOnFinished(OnFinishedCloseTweener);
        m_tweenAlpha.ResetToBeginning();
        m_tweenAlpha.PlayForward();
    }

    private void OnFinishedCloseTweener()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Snapshots the filter state before opening the dialog so that cancelling can roll back any
    /// buttons toggled inside it.
    /// </summary>
    public void OnClickButtonFillter()
    {
        m_fillterCtrl.SaveFillter();
        this.DialogBuilder().PartsAllActive(false).PartsActive<UISprite>("DialogBaseSpr", true).ChangeSpriteSize("DialogBaseSpr", new Vector2(870f, 580f)).PartsActive<UILabel>("TitleBaseLabel", true).ChangeLabel("TitleBaseLabel", "フィルター設定").ChangePos<UILabel>("TitleBaseLabel", new Vector3(0f, 282f, 0f))
            .PartsActive<SystemSearchObject>("FillterBase", true)
            .PartsActive<UIButtonCustom>("CloseBtn", true)
            .ChangePos<UIButtonCustom>("CloseBtn", new Vector3(422f, 272f, 0f))
            .Open(0f);
        EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtn").onClick, OnClickDialogCancelFillter);
    }

    public void OnClickDialogCancelFillter()
    {
        this.DialogBuilder().SetCloseCallback(OnClosedDialogCancelFillter);
        this.DialogBuilder().Close();
    }

    private void OnClosedDialogCancelFillter()
    {
        // Runs only after the dialog has closed, restoring the snapshot taken in
        // OnClickButtonFillter.
        m_fillterCtrl.RestoreFillter();
    }

    public void OnClickDialogDecideFillter()
    {
        // Stores the filter choice, then rebuilds the list once the dialog has finished closing.
        m_fillterCtrl.SavePrefsSetting();
        this.DialogBuilder().SetCloseCallback(OnClosedDialogDecideFillter);
        this.DialogBuilder().Close();
    }

    private void OnClosedDialogDecideFillter()
    {
        // The old selection may not pass the new filter, so it is dropped along with its cursor.
        m_currentPrivateData = null;
        CurrentPageCtrlList.ClearSelectCursor();
        RenewFillteringControllDataList();
        // Returns to the first page, and the label is rewritten with this page number, since the
        // rebuild above wrote the label before the reset.
        m_pageNo = 0;
        m_pageLabel.text = string.Empty + (m_pageNo + 1) + "/" + (m_pageMax + 1);
        m_allowLTr.gameObject.SetActive(false);
        CurrentPageCtrlList.ClearThumbnailAll();
        SettingList();
    }

    /// <summary>
    /// LEFT moves to the next page and RIGHT to the previous one. For example, with m_pageMax 2 a
    /// LEFT at m_pageNo 2, or a RIGHT at m_pageNo 0, returns without turning.
    /// </summary>
    public void ChangePage(CardPageListCtrl.MOVE_DIRECTION dire_)
    {
        if (dire_ == CardPageListCtrl.MOVE_DIRECTION.LEFT && m_pageNo >= m_pageMax || dire_ == CardPageListCtrl.MOVE_DIRECTION.RIGHT && m_pageNo == 0)
        {
            return;
        }
        // Blocks input during the slide; OnFinishedPageIn lifts the mask.
        DispGuardMaskLayer(true, 0.003921569f, "ChangePage");
        if (dire_ == CardPageListCtrl.MOVE_DIRECTION.LEFT)
        {
            m_pageNo++;
        }
        else if (dire_ == CardPageListCtrl.MOVE_DIRECTION.RIGHT)
        {
            m_pageNo--;
        }
        // Rebuilt on every turn, so the page count and right arrow match the new m_pageNo.
        RenewFillteringControllDataList();
        m_pageLabel.text = string.Empty + (m_pageNo + 1) + "/" + (m_pageMax + 1);
        if (m_pageNo > 0)
            m_allowLTr.gameObject.SetActive(true);
        else
            m_allowLTr.gameObject.SetActive(false);
        // PageOut must be called before the flip, because OnFinishedPageOut uses
        // CachePageCtrlList, which after FlipPageCtrlList names the list being sent out;
        // CreatePageList then fills the newly current list.
        CurrentPageCtrlList.PageOut(dire_, OnFinishedPageOut);
        FlipPageCtrlList();
        CreatePageList(true, dire_);
    }

    public void OnClickBtnAllowL()
    {
        ChangePage(CardPageListCtrl.MOVE_DIRECTION.RIGHT);
    }

    /// <summary>
    /// The right arrow moves forward, which is the LEFT direction in ChangePage.
    /// </summary>
    public void OnClickBtnAllowR()
    {
        ChangePage(CardPageListCtrl.MOVE_DIRECTION.LEFT);
    }

    private void FlipPageCtrlList()
    {
        m_pageListCurrentIdx = m_pageListCurrentIdx != 0 ? 0 : 1;
    }

    /// <summary>
    /// Clears the cursor of the list that slid out and hides it until a later flip makes it current
    /// again.
    /// </summary>
    private void OnFinishedPageOut()
    {
        CachePageCtrlList.ClearSelectCursor();
        CachePageCtrlList.gameObject.SetActive(false);
    }

    public void OnClickThumbnail()
    {
        // The page-local slot index is the third "_"-separated part of the parent object's name;
        // for example, "A_B_4" gives slot 4 in PageDataList.
        int index = int.Parse(UIButtonCustom.current.transform.parent.gameObject.name.Split("_"[0])[2]);
        PrivateTopBaseMain.PRIVATE_CAST_DATA castData = CurrentPageCtrlList.PageDataList[index];
        // Tapping the card that is already set offers to remove it; tapping any other card selects
        // it and enables Decide.
        if (m_beforePrivateData != null && castData.cardData.dataId == m_beforePrivateData.cardData.dataId)
        {
            SettingDialogCastRemove();
            this.DialogBuilder().PartsAllActive(false).PartsActive<UISprite>("DialogBaseSpr", true).ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 482f)).PartsActive<UILabel>("TitleBaseLabel", true).ChangeLabel("TitleBaseLabel", "セット変更確認").ChangePos<UILabel>("TitleBaseLabel", new Vector3(0f, 231f, 0f))
                .PartsActive<SystemSearchObject>("CastRemoveBase", true)
                .PartsActive<UIButtonCustom>("DecideBtn", true)
                .ChangePos<UIButtonCustom>("DecideBtn", new Vector3(200f, -176f, 0f))
                .PartsActive<UIButtonCustom>("CancelBtn", true)
                .ChangePos<UIButtonCustom>("CancelBtn", new Vector3(-220f, -176f, 0f))
                .PartsActive<UIButtonCustom>("CloseBtn", true)
                .ChangePos<UIButtonCustom>("CloseBtn", new Vector3(327f, 223f, 0f))
                .Open(0f);
            EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtn").onClick, OnClickDecideDialogCastRemove);
            EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CancelBtn").onClick, OnClickCancelDialogCastSelect);
            EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtn").onClick, OnClickCancelDialogCastSelect);
        }
        else
        {
            CurrentPageCtrlList.SetActiveSelectCursor(index, true, true);
            m_currentPrivateData = castData;
            SetActiveDecideBtn(true);
        }
    }

    /// <summary>
    /// Local state is cleared before the request, so the set mark and PrivateSetDataId no longer
    /// show the removed card even while the request runs.
    /// </summary>
    private void OnClickDecideDialogCastRemove()
    {
        m_baseMain.PrivateSetDataId = 0;
        CurrentPageCtrlList.ClearSetMark();
        m_beforePrivateData = null;
        // Request takes the order method and the handler that follows it; that handler starts the
        // player-state request, which in turn closes the dialog.
        Request(RequestOrderRemoveRevolCard, OnFinishedRequestOrderRemoveRevolCard);
    }

    private void RequestOrderRemoveRevolCard()
    {
        int num = 1;
        ulong dataId = 0;
        // Sends a dataId of 0, matching the 0 just stored in PrivateSetDataId.
        MonoSingleton<RequestManager>.GetInstance().RequestOrderSetRevolCard(dataId, num, false, true, true);
    }

    private void OnFinishedRequestOrderRemoveRevolCard()
    {
        Request(RequestOrderPlayerState, OnFinishedRequestOrderPlayerStateRemove);
    }

    private void OnFinishedRequestOrderPlayerStateRemove()
    {
        this.DialogBuilder().SetCloseCallback(OnFinishedCloseCastRemove);
        this.DialogBuilder().Close();
    }

    private void OnFinishedCloseCastRemove()
    {
        m_baseMain.ChangePanel(PrivateTopBaseMain.PANEL_ID.FRONT);
    }

    /// <summary>
    /// Fills the remove dialog from m_beforePrivateData, so it must be non-null here. The gauge
    /// width is the progress value on the x scale; for example, progress 0.4 gives a scale of 0.4.
    /// The lock sprite shows while awake is below 1.
    /// </summary>
    private void SettingDialogCastRemove()
    {
        Transform transform = this.DialogBuilder().AccessComponent<SystemSearchObject>("CastRemoveBase").transform;
        UITexture texture = Extensions.GetSafeComponent<UITexture>(transform.SafeFind("RemoveAfterTex"));

        new TextureAssetCallBack(ref texture, m_beforePrivateData.cardData.fileIconS, null);
        Extensions.GetSafeComponent<UILabel>(transform.SafeFind("RemoveAfterNameLabel")).text = m_beforePrivateData.cardData.nameMain;
        float progress = m_beforePrivateData.progress;
        transform.SafeFind("RemoveAfterValueBase/PrivateBase/GageBackSpr/GageSpr").localScale = new Vector3(progress, 1f, 1f);
        if (m_beforePrivateData.cardData.awake >= 1)
        {
            transform.SafeFind("RemoveAfterValueBase/PrivateBase/GageBackSpr/GageLockSpr").gameObject.SetActive(false);
        }
        else
        {
            transform.SafeFind("RemoveAfterValueBase/PrivateBase/GageBackSpr/GageLockSpr").gameObject.SetActive(true);
        }
    }

    public void OnLongPressThumbnail()
    {
        // The index uses the same name parsing as OnClickThumbnail.
        int index = int.Parse(UIButtonCustom.current.transform.parent.gameObject.name.Split("_"[0])[2]);
        // The detail display is created and given its card data only on the first long press;
        // later presses just reactivate it.
        if (m_cardDetailDisp == null)
        {
            m_cardDetailDisp = (GameObject)Instantiate(cardDetailDispPrefab);
            CardDetailDisp detailDisp = m_cardDetailDisp.GetComponent<CardDetailDisp>();
            detailDisp.Init(CardDetailDisp.DetailType.CAST);
            detailDisp.Setting(CurrentPageCtrlList.PageCardList, index, null);
        }
        m_cardDetailDisp.SetActive(true);
    }

    private void SortFillterList()
    {
        switch (m_sortId)
        {
            case SORT_ID.ASCENDING:
                // Progress is scaled by 100 and truncated before comparing, so 0.456 and 0.459
                // both become 45 and compare equal; List.Sort is not stable, so the order of such
                // ties is not kept.
                m_fillterList.Sort((_a, _b) => (int)(_a.progress * 100f) - (int)(_b.progress * 100f));
                break;
            case SORT_ID.DESCENDING:
                m_fillterList.Sort((_a, _b) => (int)(_b.progress * 100f) - (int)(_a.progress * 100f));
                break;
        }
    }

    /// <summary>
    /// Toggles between the two orders and updates the button label, then rebuilds the list from
    /// page 1.
    /// </summary>
    public void OnClickButtonSort()
    {
        switch (m_sortId)
        {
            case SORT_ID.ASCENDING:
                m_sortId = SORT_ID.DESCENDING;
                m_sortBtnLabel.text = "親密度：降順";
                break;
            case SORT_ID.DESCENDING:
                m_sortId = SORT_ID.ASCENDING;
                m_sortBtnLabel.text = "親密度：昇順";
                break;
        }
        CurrentPageCtrlList.ClearSelectCursor();
        RenewFillteringControllDataList();
        m_pageNo = 0;
        m_pageLabel.text = string.Empty + (m_pageNo + 1) + "/" + (m_pageMax + 1);
        m_allowLTr.gameObject.SetActive(false);
        CurrentPageCtrlList.ClearThumbnailAll();
        SettingList();
    }

    /// <summary>
    /// Without a set card, the "set" dialog shows only the new card; otherwise the "change" dialog
    /// shows the set card and the new card side by side. The buttons are wired after either branch,
    /// so both dialogs share the same handlers.
    /// </summary>
    public void OnClickButtonCastSelectDecide()
    {
        if (m_currentPrivateData == null)
        {
            return;
        }
        if (m_beforePrivateData == null)
        {
            SettingDialogCastSelectDecideSet();
            this.DialogBuilder().PartsAllActive(false).PartsActive<UISprite>("DialogBaseSpr", true).ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 482f)).PartsActive<UILabel>("TitleBaseLabel", true).ChangeLabel("TitleBaseLabel", "セット確認").ChangePos<UILabel>("TitleBaseLabel", new Vector3(0f, 231f, 0f))
                .PartsActive<SystemSearchObject>("CastDecideSetBase", true)
                .PartsActive<UIButtonCustom>("DecideBtn", true)
                .ChangePos<UIButtonCustom>("DecideBtn", new Vector3(200f, -176f, 0f))
                .PartsActive<UIButtonCustom>("CancelBtn", true)
                .ChangePos<UIButtonCustom>("CancelBtn", new Vector3(-220f, -176f, 0f))
                .PartsActive<UIButtonCustom>("CloseBtn", true)
                .ChangePos<UIButtonCustom>("CloseBtn", new Vector3(327f, 223f, 0f))
                .Open(0f);
        }
        else
        {
            SettingDialogCastSelectDecideChg();
            this.DialogBuilder().PartsAllActive(false).PartsActive<UISprite>("DialogBaseSpr", true).ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 482f)).PartsActive<UILabel>("TitleBaseLabel", true).ChangeLabel("TitleBaseLabel", "セット変更確認").ChangePos<UILabel>("TitleBaseLabel", new Vector3(0f, 231f, 0f))
                .PartsActive<SystemSearchObject>("CastDecideChgBase", true)
                .PartsActive<UIButtonCustom>("DecideBtn", true)
                .ChangePos<UIButtonCustom>("DecideBtn", new Vector3(200f, -176f, 0f))
                .PartsActive<UIButtonCustom>("CancelBtn", true)
                .ChangePos<UIButtonCustom>("CancelBtn", new Vector3(-220f, -176f, 0f))
                .PartsActive<UIButtonCustom>("CloseBtn", true)
                .ChangePos<UIButtonCustom>("CloseBtn", new Vector3(327f, 223f, 0f))
                .Open(0f);
        }
        EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtn").onClick, OnClickDecideDialogCastSelect);
        EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CancelBtn").onClick, OnClickCancelDialogCastSelect);
        EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtn").onClick, OnClickCancelDialogCastSelect);
    }

    /// <summary>
    /// Fills the set dialog from m_currentPrivateData, using the same gauge and lock rules as
    /// SettingDialogCastRemove.
    /// </summary>
    private void SettingDialogCastSelectDecideSet()
    {
        Transform baseTr = this.DialogBuilder().AccessComponent<SystemSearchObject>("CastDecideSetBase").transform;
        UITexture afterTexture = Extensions.GetSafeComponent<UITexture>(baseTr.SafeFind("SetAfterTex"));
        new TextureAssetCallBack(ref afterTexture, m_currentPrivateData.cardData.fileIconS, null);
        Extensions.GetSafeComponent<UILabel>(baseTr.SafeFind("SetAfterNameLabel")).text = m_currentPrivateData.cardData.nameMain;
        float progress = m_currentPrivateData.progress;
        baseTr.SafeFind("SetAfterValueBase/PrivateBase/GageBackSpr/GageSpr").localScale = new Vector3(progress, 1f, 1f);
        baseTr.SafeFind("SetAfterValueBase/PrivateBase/GageBackSpr/GageLockSpr").gameObject.SetActive(m_currentPrivateData.cardData.awake < 1);
    }

    /// <summary>
    /// Fills both halves of the change dialog, so m_beforePrivateData and m_currentPrivateData must
    /// both be non-null.
    /// </summary>
    private void SettingDialogCastSelectDecideChg()
    {
        Transform baseTr = this.DialogBuilder().AccessComponent<SystemSearchObject>("CastDecideChgBase").transform;
        UITexture beforeTexture = Extensions.GetSafeComponent<UITexture>(baseTr.SafeFind("ChgBeforeTex"));
        new TextureAssetCallBack(ref beforeTexture, m_beforePrivateData.cardData.fileIconS, null);
        Extensions.GetSafeComponent<UILabel>(baseTr.SafeFind("ChgBeforeNameLabel")).text = m_beforePrivateData.cardData.nameMain;
        float beforeProgress = m_beforePrivateData.progress;
        baseTr.SafeFind("ChgBeforeValueBase/PrivateBase/GageBackSpr/GageSpr").localScale = new Vector3(beforeProgress, 1f, 1f);
        baseTr.SafeFind("ChgBeforeValueBase/PrivateBase/GageBackSpr/GageLockSpr").gameObject.SetActive(m_beforePrivateData.cardData.awake < 1);
        UITexture afterTexture = Extensions.GetSafeComponent<UITexture>(baseTr.SafeFind("ChgAfterTex"));
        new TextureAssetCallBack(ref afterTexture, m_currentPrivateData.cardData.fileIconS, null);
        Extensions.GetSafeComponent<UILabel>(baseTr.SafeFind("ChgAfterNameLabel")).text = m_currentPrivateData.cardData.nameMain;
        float afterProgress = m_currentPrivateData.progress;
        baseTr.SafeFind("ChgAfterValueBase/PrivateBase/GageBackSpr/GageSpr").localScale = new Vector3(afterProgress, 1f, 1f);
        baseTr.SafeFind("ChgAfterValueBase/PrivateBase/GageBackSpr/GageLockSpr").gameObject.SetActive(m_currentPrivateData.cardData.awake < 1);
    }

    private void OnClickDecideDialogCastSelect()
    {
        // Stored before the request, because RequestOrderSetRevolCard reads the dataId from
        // PrivateSetDataId.
        m_baseMain.PrivateSetDataId = m_currentPrivateData.cardData.dataId;
        Request(RequestOrderSetRevolCard, OnFinishedRequestOrderSetRevolCard);
    }

    private void RequestOrderSetRevolCard()
    {
        int num = 1;
        MonoSingleton<RequestManager>.GetInstance().RequestOrderSetRevolCard(m_baseMain.PrivateSetDataId, num, false, true, true);
    }

    private void OnFinishedRequestOrderSetRevolCard()
    {
        Request(RequestOrderPlayerState, OnFinishedRequestOrderPlayerState);
    }

    private void RequestOrderPlayerState()
    {
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
    }

    private void OnFinishedRequestOrderPlayerState()
    {
        // After the player state is refreshed, the selection becomes the set card, and the set
        // mark is redrawn before the dialog closes and the panel returns to FRONT.
        m_beforePrivateData = m_currentPrivateData;
        CheckSetMarkDisp();
        this.DialogBuilder().SetCloseCallback(OnFinishedCloseCastSelectDecide);
        this.DialogBuilder().Close();
    }

    private void OnFinishedCloseCastSelectDecide()
    {
        m_baseMain.ChangePanel(PrivateTopBaseMain.PANEL_ID.FRONT);
    }

    /// <summary>
    /// Closes the dialog without a new close callback, leaving the selection and set card
    /// unchanged.
    /// </summary>
    private void OnClickCancelDialogCastSelect()
    {
        this.DialogBuilder().Close();
    }

    /// <summary>
    /// Order of m_fillterList by progress; Setting starts it at ASCENDING, and OnClickButtonSort
    /// toggles between the two values.
    /// </summary>
    private enum SORT_ID
    {
        ASCENDING,
        DESCENDING
    }
}
