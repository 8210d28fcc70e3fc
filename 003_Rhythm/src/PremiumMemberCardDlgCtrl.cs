/*
 * Shows the premium member card and lets the player pick a home frame from the frames they own.
 * Setting builds the card row, builds the FRAME_INFO list, fills the first page of five icon
 * slots, places the cursor on the equipped frame if it is on that page, and plays the scale tween
 * open. Two page objects take turns: the buffer page is filled with the next page, then both slide
 * by 780 units and swap roles when the slide ends. Deciding a different frame sends a request
 * before the equipped ID and the target texture are updated.
 */
using UnityEngine;
using System.Collections.Generic;

public class PremiumMemberCardDlgCtrl : SystemCtrlBase {

    /// <summary>
    /// One owned home frame. mstId is the key compared with the equipped frame ID, and the
    /// three-argument constructor leaves it at 0.
    /// </summary>
    public class FRAME_INFO {
        public int mstId;
        public string iconAssetName;
        public string frameAssetName;
        public string frameName;

        public FRAME_INFO() { }

        public FRAME_INFO(string frameName_, string iconAssetName_, string frameAssetName_) {
            frameName = frameName_;
            iconAssetName = iconAssetName_;
            frameAssetName = frameAssetName_;
        }
    }

    public UITexture TgtFrameTex;

    /// <summary>
    /// Icon slots per page. It is also the divisor for the last page index and the stride for each
    /// page's start index.
    /// </summary>
    private const int PAGE_ICON_MAX = 5;

    private PremiumDlgCtrl m_baseDlgCtrl;
    private MenuCommonDisp m_menuCommonDisp;
    private TweenScale m_scale;
    private AgeCheckDialogCtrl m_ageCheckDialog;

    private Transform m_listParent;
    private GameObject m_baseFrame;
    private List<GameObject> m_frameList;

    private TweenAlpha m_itemListTween;
    private TweenAlpha m_frameListTween;

    /// <summary>
    /// One of the two page objects: its root transform, the slots built under it, and the position
    /// tween that slides it.
    /// </summary>
    private class PAGE_CTRL {
        public Transform baseTr;
        public List<PremiumIconThumbnailCtrl> thumbList;
        public TweenPosition tweener;
    }

    /// <summary>
    /// Both properties index m_pageCtrlList. FlipPageCurrent swaps the two indexes, so the pages
    /// trade roles after every slide.
    /// </summary>
    private PAGE_CTRL CurrentPage { get { return m_pageCtrlList[m_currentPageIdx]; } }
    private PAGE_CTRL BufferPage { get { return m_pageCtrlList[m_bufferPageIdx]; } }

    enum STATE {
        RANK_STATE,
        CHANGE_FRAME
    }

    /// <summary>
    /// RANK_STATE while the card view is shown and CHANGE_FRAME while the frame picker is shown.
    /// OnClickBtnClose uses it to decide what to do.
    /// </summary>
    STATE m_state;
    private List<FRAME_INFO> m_frameInfoList;

    private PAGE_CTRL[] m_pageCtrlList;

    private int m_currentPageIdx;
    private int m_bufferPageIdx;

    /// <summary>
    /// Zero-based. m_pageMax is the last valid page index, not the number of pages.
    /// </summary>
    private int m_pageNo;
    private int m_pageMax;

    private UILabel m_pageLabel;

    private GameObject m_allowL;
    private GameObject m_allowR;

    enum PAGE_SEQ {
        NEXT,
        BACK
    }

    /// <summary>
    /// The slot holding the cursor, whose frame is applied on decide. Only RenewSelectCursor sets
    /// it.
    /// </summary>
    private PremiumIconThumbnailCtrl m_selectFrameCtrl;

    private UILabel m_frameNameLabel;

    private UISprite m_titleBaseSpr;

    public void Setting(PremiumDlgCtrl baseDlgCtrl_) {
        if (m_baseDlgCtrl == null) {
            m_baseDlgCtrl = baseDlgCtrl_;
        }
        if (m_menuCommonDisp == null) {
            // The lookups below run only once. Reopening reuses the two page objects, which
            // dlgTerm has emptied of slots.
            m_menuCommonDisp = baseDlgCtrl_.menuCommonDisp;

            m_scale = transform.GetSafeComponent<TweenScale>();

            m_listParent = transform.SafeFind("ItemListPanel/ScrollViewPanel");

            m_baseFrame = m_listParent.SafeFind("ItemFrameBase").gameObject;

            m_itemListTween = transform.SafeFind("ItemListPanel").GetSafeComponent<TweenAlpha>();
            m_frameListTween = transform.SafeFind("FrameChangePanel").GetSafeComponent<TweenAlpha>();

            //ページ制御関連
            m_pageCtrlList = new PAGE_CTRL[2];
            for (int i = 0; i < m_pageCtrlList.Length; i++) {
                m_pageCtrlList[i] = new PAGE_CTRL();
                m_pageCtrlList[i].baseTr = transform.SafeFind("FrameChangePanel/ListPagePanel/PageBase_" + i);
                m_pageCtrlList[i].tweener = m_pageCtrlList[i].baseTr.GetSafeComponent<TweenPosition>();
            }
            m_currentPageIdx = 0;
            m_bufferPageIdx = 1;

            m_pageLabel = transform.SafeFind("FrameChangePanel/PageLabel").GetSafeComponent<UILabel>();
            m_allowL = transform.SafeFind("FrameChangePanel/AllowBtnL").gameObject;
            m_allowR = transform.SafeFind("FrameChangePanel/AllowBtnR").gameObject;

            m_frameNameLabel = transform.SafeFind("FrameChangePanel/FrameNameSpr/FrameNameLabel").GetSafeComponent<UILabel>();

            m_titleBaseSpr = transform.SafeFind("TitleBaseSpr").GetSafeComponent<UISprite>();

            // Tints the title with the sub colour of the main profile for the player's premium
            // character ID.
            m_titleBaseSpr.color = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)(Singleton<UserStatus>.GetInstance().playerState.premiumData.premiumCharaId)).sub_color;

        }

        CreateRankState();

        m_pageNo = 0;
        CreateFrameList(m_pageNo);

        //カーソル位置合わせ
        for (int i = 0; i < m_frameInfoList.Count; i++) {
            if (m_frameInfoList[i].mstId != Singleton<UserStatus>.GetInstance().homeSceneData.frameId) {
                continue;
            }
            if (i < PAGE_ICON_MAX) {
                RenewSelectCursor(i);

            }
            break;
        }

        RenewPageLabel();
        RenewAllowBtn();

        ((Transform)transform).gameObject.SetActive(true);

        m_state = STATE.RANK_STATE;

        m_scale.onFinished.Clear();
        m_scale.PlayForward();
    }

    private void FlipPageCurrent() {
        // Starting from 0 and 1, each call swaps the indexes to 1 and 0 and back, so they never
        // point at the same page.
        m_currentPageIdx = (m_currentPageIdx == 0 ? 1 : 0);
        m_bufferPageIdx = (m_bufferPageIdx == 1 ? 0 : 1);
    }

    private void RenewPageLabel() {
        // Shows one-based numbers, so m_pageNo 0 with m_pageMax 2 reads Page 1/3.
        m_pageLabel.text = "Page " + (m_pageNo + 1) + "/" + (m_pageMax + 1);
    }

    private void RenewAllowBtn() {
        m_allowL.SetActive(false);
        m_allowR.SetActive(false);

        // The left arrow shows only after the first page and the right arrow only before the last,
        // so with a single page both stay hidden.
        if (m_pageNo > 0) {
            m_allowL.SetActive(true);
        }
        if (m_pageNo < m_pageMax) {
            m_allowR.SetActive(true);
        }
    }

    private void CreateRankState() {
        PremiumData premiumData = Singleton<UserStatus>.GetInstance().playerState.premiumData;

        m_frameList = new List<GameObject>();
        // Builds the single card row from the template, named after the premium character ID.
        GameObject obj = (GameObject)Instantiate(m_baseFrame);
        obj.transform.parent = m_listParent;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = new Vector3(0, 140, 0);
        obj.transform.name = "MemberCard_" + premiumData.premiumCharaId;

        //バナーTex
        UITexture thumbTex = obj.transform.SafeFind("BannerTex").GetSafeComponent<UITexture>();
        string imageName = premiumData.memberCardImageName;
        new TextureAssetCallBack(ref thumbTex, imageName, null);

        //画像Tex
        UITexture charaTex = obj.transform.SafeFind("CharaTex").GetSafeComponent<UITexture>();
        // Uses the character ID minus one as two digits, so ID 3 gives membership_cast_02.
        string charaAssetName = string.Format("membership_cast_{0:D2}", premiumData.premiumCharaId - 1);
        new TextureAssetCallBack(ref charaTex, charaAssetName, null);


        //期間
        obj.transform.SafeFind("RemainBaseSpr/RemainLabel").GetSafeComponent<UILabel>().text =
            "あと" + premiumData.premiumRemainingDay + "日";

        // Added to m_frameList so that dlgTerm destroys it on close.
        m_frameList.Add(obj);

        obj.SetActive(true);
    }

    private void CreateFrameInfoList() {
        // Rebuilt on every call, in the order of the user's frame ID list. Each icon asset name is
        // the frame's asset name with an icon_ prefix.
        m_frameInfoList = new List<FRAME_INFO>();
        for (int i = 0; i < Singleton<UserStatus>.GetInstance().homeFrameIdList.Count; i++) {
            MasterData.HomeFrameMst frameMst = Singleton<MasterStatus>.GetInstance().GetHomeFrame(Singleton<UserStatus>.GetInstance().homeFrameIdList[i]);

            FRAME_INFO info = new FRAME_INFO();
            info.mstId = Singleton<UserStatus>.GetInstance().homeFrameIdList[i];
            info.frameName = frameMst.name;
            info.frameAssetName = frameMst.unityasset;
            AssetData.Asset asset = new AssetData.Asset();
            asset.assetType = (int)AssetData.TYPE.HOME_FRAME;
            asset.assetId = Singleton<UserStatus>.GetInstance().homeFrameIdList[i];
            info.iconAssetName = "icon_" + frameMst.unityasset;
            m_frameInfoList.Add(info);
        }
    }

    private void CreateFrameList(int pageNo_) {
        CreateFrameInfoList();
        // Integer division gives the last page index. For example, 12 frames give (12 - 1) / 5 =
        // 2, so pages 0 to 2. An empty list gives -1 / 5, which is 0 in C#.
        m_pageMax = (m_frameInfoList.Count - 1) / PAGE_ICON_MAX;

        int startIndex = pageNo_ * PAGE_ICON_MAX;

        // Both pages get five new slots. The buffer page's slots start empty and are filled by
        // SettingBufferPage before each slide.
        CurrentPage.thumbList = new List<PremiumIconThumbnailCtrl>();
        BufferPage.thumbList = new List<PremiumIconThumbnailCtrl>();

        GameObject baseFrame_Page1 = CurrentPage.baseTr.SafeFind("ItemFrameBase").gameObject;
        GameObject baseFrame_Page2 = BufferPage.baseTr.SafeFind("ItemFrameBase").gameObject;

        //アイテム作成
        for (int i = 0; i < PAGE_ICON_MAX; i++) {
            int itemIndex = startIndex + i;

            //	現在
            GameObject Item1 = (GameObject)Instantiate(baseFrame_Page1);
            Item1.transform.parent = CurrentPage.baseTr;
            // Slots sit 155 units apart starting at x=-310: -310, -155, 0, 155 and 310.
            Item1.transform.localPosition = new Vector3(-310 + i * 155, 50, 0);
            // The slot index after the underscore is what OnClickFrameIcon parses back.
            Item1.transform.name = "page_" + i;
            Item1.transform.localScale = Vector3.one;
            PremiumIconThumbnailCtrl thumbnailCtrl = Item1.transform.GetSafeComponent<PremiumIconThumbnailCtrl>();

            CurrentPage.thumbList.Add(thumbnailCtrl);

            if (i < m_frameInfoList.Count) {
                FRAME_INFO info = m_frameInfoList[startIndex + i];
                thumbnailCtrl.Setting(this, info);
            }
            else {
                // Slots past the last frame get a null info, which leaves them blank and
                // unclickable.
                thumbnailCtrl.Setting(this, null);
            }

            Item1.gameObject.SetActive(true);

            //	次ページ
            GameObject Item2 = (GameObject)Instantiate(baseFrame_Page2);
            Item2.transform.parent = BufferPage.baseTr;
            Item2.transform.localPosition = new Vector3(-310 + i * 155, 50, 0);
            Item2.transform.localScale = Vector3.one;
            Item2.transform.name = "page_" + i;

            PremiumIconThumbnailCtrl thmbnailCtrl2 = Item2.transform.GetSafeComponent<PremiumIconThumbnailCtrl>();
            BufferPage.thumbList.Add(thmbnailCtrl2);

            thmbnailCtrl2.Setting(this, null);

            Item2.gameObject.SetActive(true);
        }
    }

    private void OnFinishedLoadTex(UITexture tex_) {
        tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(false);
    }

    private void SetCloseCallback() {
        // OnFinishedScale is set first and the parent's OnFinishedMemberCard is appended, so the
        // card is torn down and hidden before the parent is told.
        EventDelegate.Set(m_scale.onFinished, OnFinishedScale);
        EventDelegate.Add(m_scale.onFinished, m_baseDlgCtrl.OnFinishedMemberCard);
    }

    //終了処理
    private void dlgTerm() {

        foreach (GameObject obj in m_frameList) {
            Destroy(obj);
        }
        m_frameList.Clear();

        // The slots of both pages are destroyed and their lists cleared. CreateFrameList makes new
        // ones on the next Setting.
        for (int i = 0; i < 2; i++) {
            for (int j = 0; j < m_pageCtrlList[i].thumbList.Count; j++) {
                Destroy(m_pageCtrlList[i].thumbList[j].gameObject);
            }
            m_pageCtrlList[i].thumbList.Clear();
        }
    }

    public void OnFinishedScale() {
        dlgTerm();
        ((TweenScale)m_scale).enabled = false;
        ((Transform)transform).gameObject.SetActive(false);

    }

    public void OnClickBtnClose() {
        // While the frame picker is shown, close acts as cancel and returns to the card view
        // instead of closing the dialog.
        if (m_state == STATE.RANK_STATE) {
            SetCloseCallback();
            m_scale.PlayReverse();
        }
        else {
            OnClickBtnFrameChangeCancel();
        }
    }

    public void OnClickBtnFrameChange() {
        // Raises the guard mask for the crossfade. OnFinishedPanelTween lowers it again.
        DispGuardMaskLayer(true, 0.003921569f, null);
        m_state = STATE.CHANGE_FRAME;
        // Playing both alpha tweens forward swaps the card list for the frame picker, and
        // PlayReverse swaps them back.
        m_itemListTween.PlayForward();
        m_frameListTween.PlayForward();
    }

    public void OnFinishedPanelTween() {
        DispGuardMaskLayer(false, 0.5f, null);
    }

    public void OnClickBtnFrameChangeDecide() {
        DispGuardMaskLayer(true, 0.003921569f, null);

        // A request is sent only when the chosen frame differs from the equipped one. Otherwise
        // the code goes straight to the finish step with no request.
        if (m_selectFrameCtrl.GetFrameInfo().mstId != Singleton<UserStatus>.GetInstance().homeSceneData.frameId) {
            Request(OnRequestOrderSetHomeFrame, OnFinishedRequestOrderSetHomeFrame);
        }
        else {
            OnFinishedRequestOrderSetHomeFrame();
        }
    }

    private void OnRequestOrderSetHomeFrame() {
        MonoSingleton<RequestManager>.GetInstance().RequestOrderSetHomeFrame(m_selectFrameCtrl.GetFrameInfo().mstId, false, true, true);
    }

    private void OnFinishedRequestOrderSetHomeFrame() {
        // Records the choice as equipped, returns to the card state and, if a target texture is
        // assigned, reloads it from that frame's master asset.
        Singleton<UserStatus>.GetInstance().homeSceneData.frameId = m_selectFrameCtrl.GetFrameInfo().mstId;
        m_state = STATE.RANK_STATE;
        if (TgtFrameTex != null) {
            //フレームは1枚絵。パーツを表示させていないので現在装備のフレームIDを参照する。
            var frameMaster = Singleton<MasterStatus>.GetInstance().GetHomeFrame(Singleton<UserStatus>.GetInstance().homeSceneData.frameId);
            new TextureAssetCallBack(ref TgtFrameTex, frameMaster.unityasset, null);
        }
        m_itemListTween.PlayReverse();
        m_frameListTween.PlayReverse();
    }

    public void OnClickBtnFrameChangeCancel() {
        DispGuardMaskLayer(true, 0.003921569f, null);
        // The equipped frame is left unchanged. Only the state and the panels go back.
        m_state = STATE.RANK_STATE;

        m_itemListTween.PlayReverse();
        m_frameListTween.PlayReverse();
    }

    public void OnClickAllowL() {
        //前へ
        ChangePage(PAGE_SEQ.BACK);
    }

    public void OnClickAllowR() {
        //次へ
        ChangePage(PAGE_SEQ.NEXT);
    }

    private void ChangePage(PAGE_SEQ seq_) {
        DispGuardMaskLayer(true, 0.003921569f, null);

        // At the first page going back, or the last page going forward, no page change happens.
        if (seq_ == PAGE_SEQ.BACK && m_pageNo == 0) {
            return;
        }

        if (seq_ == PAGE_SEQ.NEXT && m_pageNo == m_pageMax) {
            return;
        }

        int nextPage = seq_ == PAGE_SEQ.NEXT ? m_pageNo + 1 : m_pageNo - 1;
        // The buffer page is filled before m_pageNo advances and before the slide, so the incoming
        // page already shows the new icons as it moves in.
        SettingBufferPage(nextPage);

        m_pageNo = nextPage;
        PageMove(seq_);
    }

    //ページ移動
    private void PageMove(PAGE_SEQ seq_) {

        // Going back, the current page slides 780 units right while the buffer starts 780 to its
        // left and ends where the current page was. Going forward mirrors this: from x=0 the
        // current page goes to -780 while the buffer moves from 780 to 0.
        if (seq_ == PAGE_SEQ.BACK) {
            //現在のページ位置
            CurrentPage.tweener.from = CurrentPage.baseTr.localPosition;
            CurrentPage.tweener.to = CurrentPage.tweener.from + new Vector3(780, 0, 0);
            //バッファページ位置
            BufferPage.tweener.from = CurrentPage.tweener.from + new Vector3(-780, 0, 0);
            BufferPage.tweener.to = CurrentPage.tweener.from;

        }
        else {
            //現在のページ位置
            CurrentPage.tweener.from = CurrentPage.baseTr.localPosition;
            CurrentPage.tweener.to = CurrentPage.tweener.from + new Vector3(-780, 0, 0);
            //バッファページ位置
            BufferPage.tweener.from = CurrentPage.tweener.from + new Vector3(780, 0, 0);
            BufferPage.tweener.to = CurrentPage.tweener.from;
        }

        // Rewinds both tweens to their new start points before the buffer page is shown and both
        // are played.
        CurrentPage.tweener.ResetToBeginning();
        BufferPage.tweener.ResetToBeginning();
        BufferPage.baseTr.gameObject.SetActive(true);

        CurrentPage.tweener.PlayForward();
        BufferPage.tweener.PlayForward();

    }

    public void OnFinishedPageMove() {
        // After the flip, the page that slid out is the buffer and is hidden. Then the label, the
        // arrows and the mask are refreshed for the new page number.
        FlipPageCurrent();
        BufferPage.baseTr.gameObject.SetActive(false);
        RenewPageLabel();
        RenewAllowBtn();
        DispGuardMaskLayer(false, 0.5f, null);
    }

    private void ClearBufferTexAll() {
        for (int i = 0; i < BufferPage.thumbList.Count; i++) {
            BufferPage.thumbList[i].ClearTex();
        }
    }

    private void SettingBufferPage(int nextPage_) {
        // Every buffer slot is emptied first, so slots beyond the last frame stay blank and
        // unclickable. For example, with 12 frames page 2 starts at index 10 and refills only
        // slots 0 and 1.
        ClearBufferTexAll();

        int startIndex = nextPage_ * PAGE_ICON_MAX;

        //次ページ作成
        for (int i = 0; i < BufferPage.thumbList.Count; i++) {
            int itemIdx = startIndex + i;
            if (itemIdx >= m_frameInfoList.Count) {
                break;
            }

            FRAME_INFO info = m_frameInfoList[itemIdx];
            BufferPage.thumbList[i].ChangeInfo(info);
            // ClearTex has hidden every buffer cursor, so one is shown again only if this slot
            // object is the current selection.
            if (BufferPage.thumbList[i] == m_selectFrameCtrl) {
                BufferPage.thumbList[i].SetCursor();
            }
        }
    }

    public void OnClickFrameIcon() {
        // Slot names are page_<i>, so the part after the underscore is the slot index on the
        // current page.
        int idx = int.Parse(UIButtonCustom.current.name.Split('_')[1]);
        RenewSelectCursor(idx);
    }

    private void RenewSelectCursor(int idx_) {
        // Clears every cursor on the current page, then selects the given slot and shows its frame
        // name. idx_ must be below the slot count, and that slot must hold a frame.
        for (int i = 0; i < CurrentPage.thumbList.Count; i++) {
            CurrentPage.thumbList[i].ClearCursor();
        }

        CurrentPage.thumbList[idx_].SetCursor();
        m_selectFrameCtrl = CurrentPage.thumbList[idx_];
        m_frameNameLabel.text = m_selectFrameCtrl.GetFrameInfo().frameName;
    }
}
