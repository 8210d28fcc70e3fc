/*
 * Drives an episode selection screen: a tab picks an episode list, the list becomes a horizontal
 * row of instantiated icons, and picking an icon fills an info frame with that episode's title,
 * snapshot and play buttons. SetupTab lays out the tab buttons, and TabBtnMessageID sends the
 * chosen tab to SetupEpList or SetupCharaList. Those rebuild the icon row and select an icon
 * through EpIconOnClickID. The selection is held in select_ep_num, an index into both m_EpDataList
 * and m_EpIconObjectList, so those two lists must stay aligned. Textures load asynchronously, and
 * Update polls their callbacks to reveal the snapshot and character art, then sets arrows for
 * flagged episodes off to the right.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryEpSelect_old : MonoBehaviour
{
    /// <summary>
    /// Hidden in Awake and by SetupChara; OpenChara shows it again once Update sees the character
    /// texture is ready.
    /// </summary>
    public GameObject CharaBase = null;

    public GameObject EpSelectBase = null;

    /// <summary>
    /// The four play-button variants; the two SetStoryBtn overloads decide which of them are
    /// active.
    /// </summary>
    public GameObject SelBtn1A = null;
    public GameObject SelBtn1B = null;
    public GameObject SelBtn2A = null;
    public GameObject SelBtn2B = null;

    /// <summary>
    /// May be left unassigned; SetStoryBtn(EpisodeData) null-checks both this and lockedBtn before
    /// use.
    /// </summary>
    public GameObject purchaseBtn = null;
    public GameObject lockedBtn = null;

    /// <summary>
    /// Parallel to the array given to SetupTab: button i shows entry i, and TabBtnMessageID uses
    /// its argument as an index into that same array.
    /// </summary>
    public TabSwitchActionCmn[] TabBtnList = null;

    public GameObject m_InfoFrameBase = null;
    public GameObject m_IconListBase = null;
    public GameObject EpIconFramePrefab = null;
    public GameObject CharaIconFramePrefab = null;
    /// <summary>
    /// Arrow objects that Update shows when a new (or, for the second one, purchase-flagged)
    /// episode lies past the visible icons.
    /// </summary>
    public GameObject m_OutOfNewBase = null;
    public GameObject m_OutOfPurchaseBase = null;
    public ScrollViewSkip m_ScrollViewSkip = null;
    public ScrollPointView m_ScrollPointView = null;

    UIScrollView m_IconListScrollView = null;

    /// <summary>
    /// One entry per element of the shown data list in SetupEpList, with null for hidden episodes,
    /// so select_ep_num can index it directly.
    /// </summary>
    List<GameObject> m_EpIconObjectList = new List<GameObject>();
    /// <summary>
    /// Holds widgets only for icons that were created; CheckOutOfNewOrPurchase reads their
    /// visibility.
    /// </summary>
    List<UIWidget> m_EpIconWidgetList = new List<UIWidget>();

    /// <summary>
    /// Describes one tab: label text, whether it can be pressed, whether its episodes show as
    /// character icons (icon_mode) or episode frames, the story type, and the episode list.
    /// </summary>
    public class TabBtnData
    {
        public string name = null;
        public bool enable = false;
        public bool icon_mode = false;
        public DramaData.STORY_TYPE type = DramaData.STORY_TYPE.MAIN;
        public List<DramaData.EpisodeData> episode = null;
    }
    TabBtnData[] TabBtnDatas = null;

    /// <summary>
    /// Compared by reference in SetupEpList and SetupCharaList, so passing the same list instance
    /// again skips the rebuild even if its contents changed.
    /// </summary>
    List<DramaData.EpisodeData> m_EpDataList = null;
    DramaData.STORY_TYPE m_EpDataStoryType = DramaData.STORY_TYPE.MAIN;

    /// <summary>
    /// -1 means no icon is selected; EpIconOnClickID and UpdatePurchaseAfterEpIcon depend on this
    /// value.
    /// </summary>
    int select_ep_num = -1;

    /// <summary>
    /// Last file passed on by SetupChara; a request for the same file returns early without
    /// reloading.
    /// </summary>
    string m_set_chara_file = string.Empty;

    /// <summary>
    /// One loader and one texture per character icon, indexed like the data list and replaced on
    /// each SetupCharaList rebuild.
    /// </summary>
    TextureAssetCallBack[] m_charaIconListTexsCb = null;
    UITexture[] m_charaIconListTexs = null;

    TextureAssetCallBack m_infoFrameSnapTexCb = null;
    UITexture m_infoFrameSnapTex = null;
    /// <summary>
    /// Set when a snapshot load starts; Update clears it and calls OpenSnap once
    /// m_infoFrameSnapTexCb reports ready.
    /// </summary>
    bool m_bLoadSnap = false;

    TextureAssetCallBack m_epListCharaTexCb = null;
    UITexture m_epListCharaTex = null;
    /// <summary>
    /// Same handshake for the character art: set by SetupChara, cleared by Update before it calls
    /// OpenChara.
    /// </summary>
    bool m_bLoadChara = false;
    /// <summary>
    /// Fallback character file used by SetupChara(null); stays null until SetCharaDefault is
    /// called.
    /// </summary>
    string m_default_chara_file = null;

    void Start()
    {
    }

    void Awake()
    {
        // Caches the scroll view for the ResetPosition calls in the list builders and hides the
        // character art until a load completes.
        m_IconListScrollView = m_IconListBase.GetSafeComponent<UIScrollView>();
        CharaBase.SetActive(false);
    }

    /// <summary>
    /// Shows one button per non-null tab entry and hides the rest; disabled tabs stay visible but
    /// are set disabled. Only the first enabled tab is switched on, e.g. entries {disabled,
    /// enabled, enabled} switch on the second button only.
    /// </summary>
    public void SetupTab(TabBtnData[] _tabs)
    {
        TabBtnDatas = _tabs;
        int max = TabBtnList.Length;
        bool first = true;
        // The loop runs over the buttons, so tab entries beyond TabBtnList.Length are never shown.
        for (int cnt = 0; cnt < max; ++cnt)
        {
            if (_tabs == null || cnt >= _tabs.Length || _tabs[cnt] == null)
            {
                TabBtnList[cnt].gameObject.SetActive(false);
            }
            else
            {
                TabBtnList[cnt].gameObject.SetActive(true);
                TabBtnList[cnt].SetLabelText(_tabs[cnt].name);

                if (_tabs[cnt].enable)
                {
                    TabBtnList[cnt].DisableOff();
                    if (first)
                    {
                        first = false;
                        TabBtnList[cnt].SwitchOn();
                    }
                }
                else
                {
                    TabBtnList[cnt].DisableOn();
                }
            }
        }

        // With no tabs at all the episode area sits at y = 20; with tabs it sits at y = -10.
        if (_tabs == null)
        {
            EpSelectBase.transform.localPosition = new Vector3(EpSelectBase.transform.localPosition.x, 20, EpSelectBase.transform.localPosition.z);
        }
        else
        {
            EpSelectBase.transform.localPosition = new Vector3(EpSelectBase.transform.localPosition.x, -10, EpSelectBase.transform.localPosition.z);
        }
    }

    /// <summary>
    /// A tab with a null episode list does nothing; otherwise icon_mode decides between the
    /// character icon row and the episode frame row.
    /// </summary>
    public void TabBtnMessageID(int _id)
    {
        if (TabBtnDatas[_id].episode != null)
        {
            if (TabBtnDatas[_id].icon_mode)
            {
                SetupCharaList(TabBtnDatas[_id].episode, TabBtnDatas[_id].type);
            }
            else
            {
                SetupEpList(TabBtnDatas[_id].episode, TabBtnDatas[_id].type);
            }
        }
    }

    /// <summary>
    /// The general button shows only when the episode is neither purchase-flagged nor locked; the
    /// purchase and locked buttons follow their own flags independently. The other three variants
    /// are always hidden here.
    /// </summary>
    public void SetStoryBtn(DramaData.EpisodeData _ep)
    {
        bool purchase = _ep.IsPurchase;
        bool locked = _ep.IsLocked;
        bool general = !_ep.IsPurchase && !_ep.IsLocked;
        SelBtn1A.SetActive(general);
        if (purchaseBtn != null)
        {
            purchaseBtn.SetActive(purchase);
        }
        if (lockedBtn != null)
        {
            lockedBtn.SetActive(locked);
        }
        SelBtn1B.SetActive(false);
        SelBtn2A.SetActive(false);
        SelBtn2B.SetActive(false);
    }
    //----------------------------------------------------
    // ストーリー再生ボタン設定
    // _enc      : 敵が存在するか
    // _main     : メインストーリーかどうか
    //----------------------------------------------------
    public void SetStoryBtn(bool _enc, bool _main)
    {
        // Table: enemy and main shows 2A and 2B; enemy only shows 1B; main only shows 1A; neither
        // hides all four.
        if (_enc == true)
        {
            if (_main == true)
            {
                SelBtn1A.SetActive(false);
                SelBtn1B.SetActive(false);
                SelBtn2A.SetActive(true);
                SelBtn2B.SetActive(true);
            }
            else
            {
                SelBtn1A.SetActive(false);
                SelBtn1B.SetActive(true);
                SelBtn2A.SetActive(false);
                SelBtn2B.SetActive(false);
            }
        }
        else
        {
            if (_main == true)
            {
                SelBtn1A.SetActive(true);
                SelBtn1B.SetActive(false);
                SelBtn2A.SetActive(false);
                SelBtn2B.SetActive(false);
            }
            else
            {
                SelBtn1A.SetActive(false);
                SelBtn1B.SetActive(false);
                SelBtn2A.SetActive(false);
                SelBtn2B.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Rebuilds the row for an episode list: destroys the old icons, creates one frame per
    /// displayable episode with its New, Lock and stone markers, wires clicks, resizes the scroll
    /// paging, then selects the first displayable episode.
    /// </summary>
    public void SetupEpList(List<DramaData.EpisodeData> _list, DramaData.STORY_TYPE _type)
    {
        if (m_EpDataList == _list)
        {
            return;
        }
        m_EpDataList = _list;
        m_EpDataStoryType = _type;

        // setup icons
        foreach (GameObject garbage in m_EpIconObjectList)
        {
            if (garbage != null) Object.Destroy(garbage);
        }
        m_EpIconObjectList.Clear();
        m_EpIconWidgetList.Clear();
        // Cleared before EpIconOnClickID runs so it does not try to un-highlight an icon that was
        // just destroyed.
        select_ep_num = -1;
        int dispCnt = 0;
        int firstDisp = -1;
        int listCnt = m_EpDataList.Count;
        for (int cnt = 0; cnt < listCnt; ++cnt)
        {
            DramaData.EpisodeData item = m_EpDataList[cnt];
            if (!item.IsDisp)
            {
                m_EpIconObjectList.Add(null);
                continue;
            }
            // Hidden episodes are skipped but still keep their list index, so positions (140 *
            // cnt) leave gaps and the click ID stays a data index. m_EpIconObjectList holds a null
            // for each hidden episode, so its indices match the data list.
            ++dispCnt;
            if (firstDisp < 0) firstDisp = cnt;
            var obj = (GameObject)Object.Instantiate(EpIconFramePrefab);
            obj.transform.parent = m_IconListBase.transform;
            obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            // Slot x = 140 × data index, e.g. index 3 sits at x = 420.
            obj.transform.localPosition = new Vector3(140 * cnt, 0, 0);
            obj.name = "Ep" + cnt;

            // NEW
            if (item.IsNew)
            {
                obj.transform.FindChild("New").gameObject.SetActive(true);
            }
            else
            {
                obj.transform.FindChild("New").gameObject.SetActive(false);
            }

            // label
            obj.transform.FindChild("Select").gameObject.SetActive(false);
            obj.transform.FindChild("Label").GetSafeComponent<UILabel>().text = item.title;

            // LOCK
            if (item.IsLocked)
            {
                obj.transform.FindChild("Lock").gameObject.SetActive(true);
            }
            else
            {
                obj.transform.FindChild("Lock").gameObject.SetActive(false);
            }

            // 購入済みストーリーの場合は貯石数表示
            if (item.IsPurchase == true)
            {
                // The stone count label and its root are shown only for purchase-flagged episodes.
                obj.transform.FindChild("StoneRoot/StoneNum").GetSafeComponent<UILabel>().text = item.StoneNumText;
                obj.transform.FindChild("StoneRoot").gameObject.SetActive(true);
            }
            else
            {
                obj.transform.FindChild("StoneRoot").gameObject.SetActive(false);
            }

            // button action
            var contact = obj.GetComponent<BtnMessageOnClickID>();
            contact.OnClickNotify = gameObject;
            // Clicks are reported to this GameObject with the data index as ID.
            contact.ID = cnt;

            // catch
            m_EpIconObjectList.Add(obj);
            m_EpIconWidgetList.Add(obj.GetSafeComponent<UIWidget>());
        }

        // setup scroll
        m_ScrollPointView.FullSize = 140 * dispCnt;
        m_ScrollPointView.PageSize = 700;
        m_ScrollPointView.Init();
        m_ScrollViewSkip.SetupBounds();

        // finish
        if (firstDisp >= 0) EpIconOnClickID(firstDisp);
        // reset original scroll
        m_IconListScrollView.ResetPosition();
        // active page move
        m_ScrollPointView.SetFirstPosFromTarget();
        // hide arrow
        m_OutOfNewBase.SetActive(false);
        // Both arrows start hidden; Update recomputes them on the next frame.
        m_OutOfPurchaseBase.SetActive(false);
    }

    //----------------------------------------------------
    // ストーリー購入済みになった後にエピソードアイコンを更新する
    //----------------------------------------------------
    public void UpdatePurchaseAfterEpIcon(bool _isPurchase)
    {
        // Without a selection there is no icon to update.
        if (select_ep_num == -1)
        {
            return;
        }
        GameObject target = m_EpIconObjectList[select_ep_num];
        // After a purchase the icon shows its New marker and drops the stone count; a
        // hidden-episode slot (null) skips this.
        if ((target != null) && _isPurchase == true)
        {
            target.transform.FindChild("New").gameObject.SetActive(true);
            target.transform.FindChild("StoneRoot").gameObject.SetActive(false);
        }
        // Resetting select_ep_num first makes EpIconOnClickID treat the same index as a new pick,
        // so the info frame and play buttons refresh with the updated flags.
        int wkNum = select_ep_num;
        select_ep_num = -1;
        EpIconOnClickID(wkNum);
    }

    /// <summary>
    /// Load callback given to each character icon's TextureAssetCallBack: shows the texture and
    /// hides its sibling "TextureLd" placeholder.
    /// </summary>
    public void CharaTexLoaded(UITexture _tex)
    {
        _tex.gameObject.SetActive(true);
        _tex.gameObject.transform.parent.FindChild("TextureLd").gameObject.SetActive(false);
    }

    /// <summary>
    /// Character icon version of SetupEpList: every entry gets an icon (no IsDisp filter), each
    /// icon loads its cardIconS texture asynchronously, and index 0 is always selected afterwards.
    /// </summary>
    public void SetupCharaList(List<DramaData.EpisodeData> _list, DramaData.STORY_TYPE _type)
    {
        if (m_EpDataList == _list)
        {
            return;
        }
        m_EpDataList = _list;
        m_EpDataStoryType = _type;

        // setup icons
        foreach (GameObject garbage in m_EpIconObjectList)
        {
            if (garbage != null) Object.Destroy(garbage);
        }
        m_EpIconObjectList.Clear();
        m_EpIconWidgetList.Clear();
        select_ep_num = -1;
        int listCnt = m_EpDataList.Count;
        m_charaIconListTexs = new UITexture[listCnt];
        m_charaIconListTexsCb = new TextureAssetCallBack[listCnt];
        for (int cnt = 0; cnt < listCnt; ++cnt)
        {
            DramaData.EpisodeData item = m_EpDataList[cnt];
            var obj = (GameObject)Object.Instantiate(CharaIconFramePrefab);
            obj.transform.parent = m_IconListBase.transform;
            obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            obj.transform.localPosition = new Vector3(140 * cnt, 0, 0);
            obj.name = "Chara" + cnt;

            // NEW
            if (item.IsNew)
            {
                obj.transform.FindChild("New").gameObject.SetActive(true);
            }
            else
            {
                obj.transform.FindChild("New").gameObject.SetActive(false);
            }

            // texture
            obj.transform.FindChild("Select").gameObject.SetActive(false);
            GameObject texObj = obj.transform.FindChild("Texture").gameObject;
            m_charaIconListTexs[cnt] = texObj.GetSafeComponent<UITexture>();
            // The texture stays hidden and the placeholder shown until CharaTexLoaded swaps them.
            texObj.SetActive(false);
            texObj.transform.parent.FindChild("TextureLd").gameObject.SetActive(true);
            m_charaIconListTexsCb[cnt] = new TextureAssetCallBack(ref m_charaIconListTexs[cnt], item.cardIconS, CharaTexLoaded);

            // button action
            var contact = obj.GetComponent<BtnMessageOnClickID>();
            contact.OnClickNotify = gameObject;
            contact.ID = cnt;

            // catch
            m_EpIconObjectList.Add(obj);
            m_EpIconWidgetList.Add(obj.GetSafeComponent<UIWidget>());
        }

        // setup scroll
        m_ScrollPointView.FullSize = 140 * listCnt;
        m_ScrollPointView.PageSize = 700;
        m_ScrollPointView.Init();
        m_ScrollViewSkip.SetupBounds();

        // finish
        EpIconOnClickID(0);
        // reset original scroll
        m_IconListScrollView.ResetPosition();
        // active page move
        m_ScrollPointView.SetFirstPosFromTarget();
        // hide arrow
        m_OutOfNewBase.SetActive(false);
        m_OutOfPurchaseBase.SetActive(false);
    }

    //----------------------------------------------------
    // Info枠セットアップ
    // _id   : 今選択中のエピソードID
    //----------------------------------------------------
    void SetInfoFrame(int _id)
    {
        // Snap
        GameObject snapobj = m_InfoFrameBase.transform.FindChild("Snap").gameObject;
        // The snap object is turned on only to fetch its texture and start the load, then turned
        // off at the end of this block; OpenSnap shows it when Update sees the load is ready.
        snapobj.SetActive(true);
        DramaData.EpisodeData item = m_EpDataList[_id];
        m_infoFrameSnapTex = snapobj.GetSafeComponent<UITexture>();
        m_infoFrameSnapTexCb = new TextureAssetCallBack(ref m_infoFrameSnapTex, item.image, null);
        m_bLoadSnap = true;
        // Unread episodes get a dark grey tint (40, 40, 40); AddReadCount restores white.
        if (item.alRead)
        {
            m_infoFrameSnapTex.color = Color.white;
        }
        else
        {
            m_infoFrameSnapTex.color = new Color32(40, 40, 40, 255);
        }
        snapobj.gameObject.SetActive(false);

        // Label
        m_InfoFrameBase.transform.FindChild("LabelTitle").GetSafeComponent<UILabel>().text = item.title;
        m_InfoFrameBase.transform.FindChild("LabelSubTitle").GetSafeComponent<UILabel>().text = item.subtitle;

        //----------------------------
        // ストーリー再生ボタン表示
        //----------------------------
        SetStoryBtn(item);

        // anim
        UITweener comp = m_InfoFrameBase.GetSafeComponent<UITweener>();
        comp.ResetToBeginning();
        comp.PlayForward();
    }

    public void OpenSnap()
    {
        m_InfoFrameBase.transform.FindChild("Snap").gameObject.SetActive(true);
    }

    //----------------------------------------------------
    // 境界チェック
    // _type   : 種別
    //----------------------------------------------------
    private enum CheckOutOfType
    {
        IsNew,
        IsPurchase,
    }
    /// <summary>
    /// Finds the first icon that is invisible after a run of visible ones, i.e. the first icon past
    /// the right edge of the view, then reports whether any data entry from that index on has the
    /// requested flag. Example: visibility [no, yes, yes, yes, no, no] gives resChk = 4, so entries
    /// 4 to the end are checked. If no icon is visible, or none is invisible after the visible run,
    /// the result is false.
    /// </summary>
    bool CheckOutOfNewOrPurchase(CheckOutOfType _type)
    {
        int cnt = m_EpIconWidgetList.Count;
        int resChk = -1;
        int resOfs = -1;
        bool cntBtwn = false;
        // 表示範囲外が最初に現れる場所を探す
        for (int i = 0; i < cnt; ++i)
        {
            bool wk = m_EpIconWidgetList[i].isVisible;
            if (cntBtwn)
            {   // 内側が終わった
                if (wk == false)
                {
                    resChk = i;
                    break;
                }
            }
            else
            {   // 外側を計測している
                if (wk == true)
                {   // 範囲内に入った
                    cntBtwn = true;
                }
                else
                {   // まだ範囲外
                    resOfs = i;
                }
            }
        }
        // 範囲内から範囲外を見つけた時
        if (resChk >= 0)
        {
            int listCnt = m_EpDataList.Count;
            bool hit = false;
            for (int i = resChk; i < listCnt; ++i)
            {
                switch (_type)
                {
                    case CheckOutOfType.IsNew:
                        if (m_EpDataList[i].IsNew)
                        {
                            hit = true;
                        }
                        break;
                    case CheckOutOfType.IsPurchase:
                        if (m_EpDataList[i].IsPurchase)
                        {
                            hit = true;
                        }
                        break;
                }
                if (hit)
                {
                    return true;
                }
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// A null file falls back to the default, and with no default nothing changes. Requesting the
    /// file already set returns early, so episodes sharing art do not reload it. Otherwise the art
    /// is hidden and a load starts that Update finishes through OpenChara.
    /// </summary>
    public void SetupChara(string _file = null)
    {
        if (_file == null)
        {
            if (m_default_chara_file == null)
            {
                return;
            }
            _file = m_default_chara_file;
        }
        if (m_set_chara_file == _file)
        {
            return;
        }
        m_set_chara_file = _file;
        CharaBase.SetActive(false);
        m_epListCharaTex = CharaBase.transform.FindChild("CharaTex").GetSafeComponent<UITexture>();
        m_epListCharaTexCb = new TextureAssetCallBack(ref m_epListCharaTex, _file, null);
        m_bLoadChara = true;
    }

    public void SetCharaDefault(string _file)
    {
        // Only stores the file; it takes effect at the next SetupChara(null).
        m_default_chara_file = _file;
    }

    public void OpenChara()
    {
        // Shows the character art and replays its tween from the start.
        CharaBase.SetActive(true);
        UITweener comp = CharaBase.GetSafeComponent<UITweener>();
        comp.ResetToBeginning();
        comp.PlayForward();
    }

    /// <summary>
    /// Polls both texture loads, then updates the arrows. The New arrow takes priority: while it
    /// shows, the purchase arrow is hidden, and the purchase check runs only when no new episode
    /// lies off to the right. The activeSelf checks avoid calling SetActive when the state is
    /// unchanged.
    /// </summary>
    void Update()
    {
        if (m_bLoadChara && m_epListCharaTexCb.IsReady)
        {
            m_bLoadChara = false;
            OpenChara();
        }
        if (m_bLoadSnap && m_infoFrameSnapTexCb.IsReady)
        {
            m_bLoadSnap = false;
            OpenSnap();
        }
        if (CheckOutOfNewOrPurchase(CheckOutOfType.IsNew))
        {
            if (!m_OutOfNewBase.activeSelf)
            {
                m_OutOfNewBase.SetActive(true);
            }
            if (m_OutOfPurchaseBase.activeSelf)
            {
                m_OutOfPurchaseBase.SetActive(false);
            }
        }
        else
        {
            if (m_OutOfNewBase.activeSelf)
            {
                m_OutOfNewBase.SetActive(false);
            }
            if (CheckOutOfNewOrPurchase(CheckOutOfType.IsPurchase))
            {
                if (!m_OutOfPurchaseBase.activeSelf)
                {
                    m_OutOfPurchaseBase.SetActive(true);
                }
            }
            else if (m_OutOfPurchaseBase.activeSelf)
            {
                m_OutOfPurchaseBase.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Requires a current selection; select_ep_num must not be -1.
    /// </summary>
    public DramaData.EpisodeData GetSelectedEpisode()
    {
        return m_EpDataList[select_ep_num];
    }

    public DramaData.STORY_TYPE GetSelectedEpStoryType()
    {
        // A positive override_story_type on the episode replaces the list's story type; zero or
        // below keeps the list's type.
        if (m_EpDataList[select_ep_num].override_story_type > 0) {
            return (DramaData.STORY_TYPE)m_EpDataList[select_ep_num].override_story_type;
        }
        return m_EpDataStoryType;
    }

    /// <summary>
    /// Marks the selected episode as read: the snapshot tint returns to white, readCount goes up by
    /// one, and the icon's New marker is hidden.
    /// </summary>
    public void AddReadCount()
    {
        m_infoFrameSnapTex.color = Color.white;
        m_EpDataList[select_ep_num].readCount++;
        m_EpIconObjectList[select_ep_num].transform.FindChild("New").gameObject.SetActive(false);
    }

    /// <summary>
    /// Picking the already selected index does nothing. Otherwise the old highlight is removed, the
    /// new icon's "Select" child is shown with its tween replayed, and the info frame is refilled.
    /// The character art uses the episode's cardCutin when cardId is nonzero and the list is not
    /// EVENT type, and the default art in all other cases.
    /// </summary>
    public void EpIconOnClickID(int _id)
    {
        if (select_ep_num != _id)
        {
            if (select_ep_num != -1)
            {
                m_EpIconObjectList[select_ep_num].transform.FindChild("Select").gameObject.SetActive(false);
            }
            select_ep_num = _id;
            GameObject item = m_EpIconObjectList[select_ep_num].transform.FindChild("Select").gameObject;
            item.SetActive(true);
            UITweener comp = item.GetSafeComponent<UITweener>();
            comp.ResetToBeginning();
            comp.PlayForward();

            SetInfoFrame(select_ep_num);

            if (m_EpDataList[select_ep_num].cardId != 0 && m_EpDataStoryType != DramaData.STORY_TYPE.EVENT)
            {
                SetupChara(m_EpDataList[select_ep_num].cardCutin);
            }
            else
            {
                SetupChara(null);
            }
        }
    }
}
