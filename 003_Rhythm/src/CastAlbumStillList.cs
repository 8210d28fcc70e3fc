/*
 * Builds a horizontally scrolling card album from a card list. The list is sorted by the current
 * key and order, optionally narrowed to owned cards, split into pages and laid out on pooled page
 * objects one frame per page. The sort-key, sort-order and filter buttons all rebuild through
 * PerformReordering, which restarts ChangPageByCardList with the stored sorted list and cancels
 * any rebuild still running. The arrow buttons and the scroll callbacks share
 * UpdateScrollViewPosition to refresh the page label and the arrows. Clicking a card opens a
 * release-condition dialog for unowned cards, or a detail view created on first use whose
 * story-play clicks are re-published through OnClickStoryPlay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using DevTools.ExtensionMethod;

public class CastAlbumStillList : MonoBehaviour
{
    /// <summary> スクロールバーの誤差値です </summary>
    private const float ScrollBarValueAccuracy = 0.00001f;

    [SerializeField]
    private UIScrollView _scrollView = null;

    [SerializeField]
    private UIProgressBar _progressBar = null;

    // CastAlbumのページをくくるpanelをprefabにしておいて、Generatorに持たせる
    [SerializeField]
    private GameObject _castAlbumPagePrefab = null;

    [SerializeField]
    private UILabel _pageIndexLabel = null;

    [SerializeField]
    private GameObject _arrowBtnLeft = null;

    [SerializeField]
    private GameObject _arrowBtnRight = null;

    [SerializeField]
    private GameObject _btnSortKey = null;

    [SerializeField]
    private GameObject _btnSortOrder = null;

    [SerializeField]
    private GameObject _btnViewCastCheckBox = null;

    [SerializeField]
    private CommonDialogCtrl _releaseConditionDialogCtrl = null;

    /// <summary> カード詳細 </summary>
    [SerializeField]
    private CardDetailDisp _cardDetailDispPrefab = null;

    /// <summary>
    /// Filled by GeneratePage. Entries are hidden rather than destroyed between rebuilds, and
    /// because pages are requested as 0, 1, 2 in order, the entry at position i is the page for
    /// index i.
    /// </summary>
    private readonly List<GameObject> _pagePool = new List<GameObject>();

    /// <summary> ページの数(カードの枚数から算出) </summary>
    private int _maxPageCount = 0;

    /// <summary>
    /// The full card list in the current sort order. The owned-only filter is applied only when
    /// pages are built, so the full list survives filter toggles.
    /// </summary>
    private List<CardData> _cardDataList = null;

    /// <summary> 実行中のアルバム再構築 </summary>
    private readonly SerialDisposable _reorderingDisposable = new SerialDisposable();

    /// <summary> スクロールビューの横幅 </summary>
    private float _scrollViewWitdh;

    /// <summary> カード詳細 </summary>
    private CardDetailDisp _cardDetailDisp;

    /// <summary>
    /// SortApply looks up the current key here, so any new SortKey value needs an entry in this
    /// map.
    /// </summary>
    private readonly Dictionary<SortKey, SortDelegate> _sortConditionMap = new Dictionary<SortKey, SortDelegate> {
         { SortKey.RARITY, SortByRarity },
         { SortKey.SERIES, SortBySeries },
         { SortKey.ATTRIBUTE, SortByAttributes },
    };

    private SortKey _currentSortKey = SortKey.RARITY;
    private SortOrder _currentSortOrder = SortOrder.ASC;

    /// <summary>
    /// Each implementation builds and returns a new list; the input list keeps its order.
    /// </summary>
    private delegate List<CardData> SortDelegate(List<CardData> list, SortOrder order);

    /// <summary>
    /// ストーリープレイボタンを押した時のイベント
    /// </summary>
    private readonly Subject<string> _onClickStoryPlay = new Subject<string>();

    /// <summary>
    /// ストーリープレイボタンを押した時のイベント
    /// </summary>
    public IObservable<string> OnClickStoryPlay
    {
        get { return _onClickStoryPlay; }
    }

    /// <summary> 並び替えキー </summary>
    private enum SortKey
    {
        /// <summary> レア順 </summary>
        [AliasName("レア順")]
        RARITY,

        /// <summary> 演目順 </summary>
        [AliasName("演目順")]
        SERIES,

        /// <summary> 属性順 </summary>
        [AliasName("属性順")]
        ATTRIBUTE,
    }

    /// <summary> 並び替え </summary>
    private enum SortOrder
    {
        /// <summary> 昇順 </summary>
        [AliasName("昇順")]
        ASC,

        /// <summary> 降順 </summary>
        [AliasName("降順")]
        DESC,
    }

    /// <summary>
    /// Reads the page width from the grid and subscribes each button's click to its handler, with
    /// lifetimes bound to this component. Both the scroll-stop and momentum callbacks go to
    /// UpdateScrollViewPosition, and the initial key and order names are shown on the buttons.
    /// </summary>
    private void Awake()
    {
        // prefabのwidthに設定
        _scrollViewWitdh = _scrollView.GetComponent<UIGrid>().cellWidth;

        _btnSortKey.AddComponent<ObservableNGUITrigger>()
           .OnClickAsObservable()
           .Subscribe(_ => { OnClickSortKey(); })
           .AddTo(this);

        _btnSortOrder.AddComponent<ObservableNGUITrigger>()
           .OnClickAsObservable()
           .Subscribe(_ => { OnClickSortOrder(); })
           .AddTo(this);

        ObservableNGUITrigger buttonLeft = _arrowBtnLeft.AddComponent<ObservableNGUITrigger>();
        buttonLeft.OnClickAsObservable()
           .Subscribe(_ => { OnClickLeft(); })
           .AddTo(this);

        _btnViewCastCheckBox.AddComponent<ObservableNGUITrigger>()
            .OnClickAsObservable()
            .Subscribe(_ => { OnClickCastFilter(); })
            .AddTo(this);

        ObservableNGUITrigger buttonRight = _arrowBtnRight.AddComponent<ObservableNGUITrigger>();
        buttonRight.OnClickAsObservable()
           .Subscribe(_ => { OnClickRight(); })
           .AddTo(this);

        _scrollView.onStoppedMoving = UpdateScrollViewPosition;
        _scrollView.onMomentumMove = UpdateScrollViewPosition;

        UILabel labelSortKey = _btnSortKey.transform.Find("Label").GetComponent<UILabel>();
        labelSortKey.text = _currentSortKey.ToAliasName();

        UILabel labelSortOrder = _btnSortOrder.transform.Find("Label").GetComponent<UILabel>();
        labelSortOrder.text = _currentSortOrder.ToAliasName();

        // The dialog starts hidden and is opened only by ShowReleaseCondition.
        _releaseConditionDialogCtrl.gameObject.SetActive(false);
    }

    /// <summary>
    /// 渡されたカードリストでアルバムを作成する
    /// </summary>
    public IEnumerator ChangPageByCardList(List<CardData> cardList)
    {
        // The sorted result replaces _cardDataList; the filter and the page split below work on
        // this sorted list.
        _cardDataList = SortApply(cardList);

        // All pooled pages are hidden first. Pages reused below are reactivated, and any beyond
        // the new page count stay hidden.
        ResetPage();

        //　スクロール中カードがクリック出来ないように制御
        SetPageColliderEnabled(false);
        
        // The filter state comes from which of the checkbox's CheckOn and CheckOff children is
        // active.
        bool castFilterCheckBoxStatus = GetCastFilterCheckBoxStatus();

        List<CardData> displayCardDataList = _cardDataList;
        if (castFilterCheckBoxStatus) // キャスト図鑑のチェックボックスが入っていたら所持しているカードのみにする
        {
            displayCardDataList = _cardDataList.Where(a => (a.totalNum > 0)).ToList();
        }

        GameObject parent = _scrollView.gameObject;
        int index = 0;
        foreach (System.Collections.Generic.IEnumerable<CardData> chunk in displayCardDataList.Chunks(CastAlbumPage.PAGE_PER_CONTENTS_COUNT))
        {
            List<CardData> chunkCardDataList = chunk.ToList();
            // Reuses the pooled page at this index or creates a new one. Its parent, layer and
            // transform are set on every bind, and Reposition after the loop gives it its real
            // place on the grid.
            GameObject page = this.GeneratePage(index);
            page.SetActive(true);
            page.name = "page_" + index;

            Transform t = page.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.one;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            page.layer = parent.layer;
            CastAlbumPage pageContent = page.GetComponent<CastAlbumPage>();
            // Binds this chunk to the page together with its zero-based page number.
            pageContent.BindCardDataList(index, chunkCardDataList);
            index++;
            // Waits one frame per page, so a long list is spread across frames. When run through
            // PerformReordering, disposing the subscription stops the loop between pages.
            yield return null;
        }

        // Runs only after every page is parented, so the grid lays out the full set at once before
        // the scroll view is moved back to its start.
        Reposition();

        // スクロールしきったあとにColliderをenabled＝true
        SetPageColliderEnabled(true);

        // Example: with a page size of 10, 25 displayed cards give ceil(2.5) = 3 pages and 20 give
        // 2. Zero cards give 0, which is raised to 1 below.
        _maxPageCount = Mathf.CeilToInt((float)displayCardDataList.Count / (float)CastAlbumPage.PAGE_PER_CONTENTS_COUNT);

        if (_maxPageCount == 0)
        {
            _maxPageCount = 1;
        }
        // Refreshes the page label and the arrows for the new layout.
        UpdateScrollViewPosition();
    }

    /// <summary>
    /// 視覚の更新
    /// </summary>
    public void Reposition()
    {
        // Lays the pages out by the grid's cell width, then resets the scroll view position.
        _scrollView.GetComponent<UIGrid>().Reposition();
        _scrollView.ResetPosition();
    }

    /// <summary>
    /// ページのColliderの切り替え
    /// </summary>
    private void SetPageColliderEnabled(bool value)
    {
        // Every pooled page is set, including hidden ones, so reused pages end in the same
        // collider state as new ones.
        foreach (GameObject n in _pagePool)
        {
            n.GetComponent<Collider>().enabled = value;
        }
    }

    /// <summary>
    /// ページに生成する
    /// </summary>
    private GameObject GeneratePage(int index)
    {
        // Example: a request for index 2 returns the third pooled page when it exists. Otherwise a
        // new page is appended, which lands at index 2 because earlier indices were requested
        // first.
        if (_pagePool.Count > index)
        {
            return _pagePool[index];
        }

        GameObject newPage = Instantiate(_castAlbumPagePrefab) as GameObject;
        // A new page starts with its collider off, matching the disabled state during a rebuild,
        // until SetPageColliderEnabled(true) runs at the end of it.
        newPage.GetComponent<Collider>().enabled = false;

        _pagePool.Add(newPage);
        CastAlbumPage comp = newPage.GetComponent<CastAlbumPage>();
        // Subscribed once per created page and tied to that page's lifetime. Reused pages keep
        // this single subscription, so clicks are not doubled across rebuilds.
        comp.OnClickCard.Subscribe(OnClickCard).AddTo(comp);
        return newPage;
    }

    private void OnClickCard(CardData cardData)
    {
        // A totalNum of 0 means the card is not owned and gets the release condition; any other
        // count opens the detail view.
        if (cardData.totalNum == 0)
        {
            ShowReleaseCondition(cardData);
        }
        else
        {
            ShowCardDetail(cardData);
        }
    }

    /// <summary>
    /// 解放条件
    /// </summary>
    /// <param name="cardData"></param>
    private void ShowReleaseCondition(CardData cardData)
    {
        Transform baseTransform = _releaseConditionDialogCtrl.transform.Find("DialogPanel/InfoDialogBase");
        UILabel labelConditionText = baseTransform.Find("ConditionLabel").GetComponent<UILabel>();

        // The text depends on awake: values 1 and 2 name an awakening step, and any other value
        // asks for the card itself.
        if (cardData.awake == 1)
        {
            labelConditionText.text = cardData.nameMain + "を覚醒";
        }
        else if (cardData.awake == 2)
        {
            labelConditionText.text = cardData.nameMain + "をスター覚醒";
        }
        else
        {
            labelConditionText.text = cardData.nameMain + "を獲得";
        }

        UITexture iconS = baseTransform.Find("CharacterTexture").GetComponent<UITexture>();
        // The icon stays hidden until its texture arrives. The callback then shows it and copies
        // the same texture to its mask child.
        iconS.gameObject.SetActive(false);

        new TextureAssetCallBack(
            ref iconS, 
            cardData.fileIconS, 
            tex =>
            {
                iconS.gameObject.SetActive(true);
                var maskTex = iconS.transform.Find("CharacterTextureMask").GetComponent<UITexture>();
                maskTex.mainTexture = iconS.mainTexture;
            });

        _releaseConditionDialogCtrl.OnClose.Where(a => (a == "DecideBtn")).Subscribe(_ => {}).AddTo(this);

        _releaseConditionDialogCtrl.Open(null);
    }

    /// <summary>
    /// カード詳細
    /// </summary>
    /// <param name="cardData">カードデータ</param>
    private void ShowCardDetail(CardData cardData)
    {
        // The detail view pages through the owned cards of the full sorted list, whether or not
        // the owned-only filter is on. The clicked card has a totalNum above zero, so it belongs
        // to this list.
        List<CardData> viewCardDataList = _cardDataList.Where(a => (a.totalNum > 0)).ToList();
        int viewIndex = viewCardDataList.IndexOf(cardData);

        // The detail view is created and initialised only on first use, with story-play clicks
        // forwarded to OnClickStoryPlay. Later calls only change its list and position.
        if(_cardDetailDisp == null)
        {
            _cardDetailDisp = Instantiate( _cardDetailDispPrefab) as CardDetailDisp;
            _cardDetailDisp.Init(CardDetailDisp.DetailType.ALBUM);
            _cardDetailDisp.OnClickPlayStroy.Subscribe(_onClickStoryPlay.OnNext);
        }
	    _cardDetailDisp.Setting(viewCardDataList, viewIndex);
    }

    /// <summary>
    /// カード詳細の表示切り替え
    /// </summary>
    public void SetCardDetailActive(bool isActive)
    {
        // Does nothing before the first card detail has been opened.
        if (_cardDetailDisp != null)
        {
            _cardDetailDisp.gameObject.SetActive(isActive);
        }
    }
    /// <summary>
    /// ページの初期化
    /// </summary>
    private void ResetPage()
    {
        // Pages are deactivated rather than destroyed, so GeneratePage can reuse them in the next
        // rebuild.
        foreach (GameObject n in _pagePool)
        {
            n.SetActive(false);
        }
    }

    // =======================================================
    // スクロール
    // =======================================================
    /// <summary> スクロール位置の更新 </summary>
    private void UpdateScrollViewPosition()
    {
        UpdatePageIndex();
        if (_progressBar.value < ScrollBarValueAccuracy) //スクロール終了位置が保管値を下回った場合にはゼロにする
        {
            _progressBar.value = 0f;
        }
        // The progress value runs from 0 at the first page to 1 at the last and decides which
        // arrows show.
        UpdateArrowActive(_progressBar.value);
    }

    /// <summary>
    /// ページ番号の更新
    /// </summary>
    private void UpdatePageIndex()
    {
        // Stays 0 when no visible, active page qualifies.
        int currentPageIndex = 0;
        float nowClipOffsetX = _scrollView.panel.clipOffset.x;
        float halfScrollViewWitdh = _scrollViewWitdh / 2;
        // Example: a cell width of 1000 gives a half width of 500. At clip offset x 1200, a page
        // at x 0 fails (500 is not above 1200) and a page at x 1000 passes (1500 > 1200). The
        // first passing page in pool order supplies the index.
        foreach (GameObject n in _pagePool)
        {
            //正面にあるか、アクティブかをチェックする
            bool visible = _scrollView.panel.IsVisible(n.GetComponent<UIWidget>());
            if (!visible || !n.activeSelf)
            {
                continue;
            }
            CastAlbumPage displayPage = n.GetComponent<CastAlbumPage>();
            float localX = n.transform.localPosition.x;
            if (localX + halfScrollViewWitdh > nowClipOffsetX) //xの移動距離がscrollViewWithdの半分より大きければ
            {
                currentPageIndex = displayPage.PageIndex;
                break;
            }
        }
        // Shows a one-based page number.
        _pageIndexLabel.text = string.Format("Page {0}/{1}", currentPageIndex + 1, _maxPageCount);
    }

    /// <summary>
    /// 矢印の描画物を更新する
    /// </summary>
    /// <param name="value"></param>
    private void UpdateArrowActive(float value)
    {
        // With a single page both arrows are hidden. Otherwise the left arrow hides at value 0 and
        // the right arrow hides at 1.
        if (_maxPageCount > 1)
        {
            _arrowBtnLeft.SetActive(value > 0f);
            _arrowBtnRight.SetActive(value < 1f);
        }
        else
        {
            _arrowBtnLeft.SetActive(false);
            _arrowBtnRight.SetActive(false);
        }
    }

    /// <summary>
    /// 右ボタン
    /// </summary>
    private void OnClickRight()
    {
        Singleton<ValreTo>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);
        // Targets a position one cell width further left, which brings the next page into view.
        // CalcScrollOffset clamps the target at the end of the content.
        Vector2 offset = CalcScrollOffset(_scrollViewWitdh);
        // SpringPanel animates toward the target with strength 13. The label and arrows are
        // refreshed at once and again when the spring finishes.
        SpringPanel pannel = SpringPanel.Begin(_scrollView.gameObject, offset, 13f);
        pannel.onFinished = UpdateScrollViewPosition;
        UpdateScrollViewPosition();
    }

    /// <summary>
    /// 左ボタン
    /// </summary>
    private void OnClickLeft()
    {
        Singleton<ValreTo>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);
        //クリックされた方向に向かわせる
        Vector2 offset = CalcScrollOffset(-_scrollViewWitdh);
        SpringPanel pannel = SpringPanel.Begin(_scrollView.gameObject, offset, 13f);
        pannel.onFinished = UpdateScrollViewPosition;
        UpdateScrollViewPosition();
    }

    private void OnClickCastFilter()
    {
        bool checkBoxStatus = GetCastFilterCheckBoxStatus();

        Transform checkBoxBaseTransform = _btnViewCastCheckBox.transform;
        // Flips the checkbox by swapping which child is active: when it was on, CheckOff is shown
        // and CheckOn hidden, and the reverse when it was off. The rebuild then reads the new
        // state.
        checkBoxBaseTransform.Find("CheckOff").gameObject.SetActive(checkBoxStatus);
        checkBoxBaseTransform.Find("CheckOn").gameObject.SetActive(!checkBoxStatus);

        PerformReordering();
    }

    private bool GetCastFilterCheckBoxStatus()
    {
        bool checkBoxOffStatus = _btnViewCastCheckBox.transform.Find("CheckOff").gameObject.activeSelf;
        bool checkBoxOnStatus = _btnViewCastCheckBox.transform.Find("CheckOn").gameObject.activeSelf;

        bool status = false;

        // Only the combination of CheckOn visible and CheckOff hidden counts as on; every other
        // combination, including both active, counts as off.
        if (checkBoxOnStatus && !checkBoxOffStatus)
        {
            status = true;
        }

        return status;
    }

    /// <summary>
    /// スクロールビューの直接計算
    /// </summary>
    /// <param name="delta"></param>
    private Vector2 CalcScrollOffset(float delta)
    {
        //移動量
        Vector2 offset = _scrollView.transform.localPosition;
        //ScrollViewの範囲
        Bounds scrollViewBounds = _scrollView.bounds;
        //偏りを打ち消すためにメモる
        offset -= new Vector2(delta, 0);
        // diff equals -delta, the amount the content would move.
        float diff = offset.x - _scrollView.transform.localPosition.x;
        //制約
        Vector2 min = new Vector2(scrollViewBounds.min.x + diff, scrollViewBounds.min.y);
        // The content bounds are shifted by that same amount, so the panel measures how far the
        // moved content would overrun its clip area.
        Vector2 max = new Vector2(scrollViewBounds.max.x + diff, scrollViewBounds.max.y);
        //Constrainされない場合には0が返ってきます
        Vector2 offsetConstrain = _scrollView.panel.CalculateConstrainOffset(min, max);
        //最終的な座標をだす
        offset += offsetConstrain;

        // Adding the constraint pulls a move past either end back to the edge. The result is an
        // absolute local position for SpringPanel, not a delta.
        return offset;
    }

    /// <summary>
    /// 並び替えキーの処理
    /// </summary>
    private void OnClickSortKey()
    {
        // Advances the key with the Next extension; the label and the rebuild both use the new
        // key.
        _currentSortKey = _currentSortKey.Next(true);

        UILabel label = _btnSortKey.transform.Find("Label").GetComponent<UILabel>();
        label.text = _currentSortKey.ToAliasName();

        PerformReordering();
    }

    /// <summary>
    /// 並び替え順序の処理
    /// </summary>
    private void OnClickSortOrder()
    {
        // Advances the order with the Next extension, then updates the label and rebuilds.
        _currentSortOrder = _currentSortOrder.Next(true);

        UILabel label = _btnSortOrder.transform.Find("Label").GetComponent<UILabel>();
        label.text = _currentSortOrder.ToAliasName();

        PerformReordering();
    }

    /// <summary>
    /// カードの並び替えの実行
    /// </summary>
    private void PerformReordering()
    {
        // Replacing the Disposable stops a rebuild still in progress before the new one starts.
        // The rebuild re-sorts the stored full list with the current key and order on UniRx's
        // micro-coroutine runner.
        _reorderingDisposable.Disposable = Observable.FromMicroCoroutine(_ => ChangPageByCardList(_cardDataList))
            .Subscribe(_ =>
            {
            })
            .AddTo(this);
    }

    /// <summary>
    /// カードのリストの並び替え
    /// </summary>
    /// <param name="list">カードリスト</param>
    /// <returns>並び替え後の {@code list}</returns>
    private List<CardData> SortApply(List<CardData> list)
    {
        // The key is looked up in _sortConditionMap and the matching sort gets the current order.
        SortDelegate sortAction = _sortConditionMap[_currentSortKey];
        DevTools.Assertion.IsNotNull(sortAction, "Sort Condition Undefined." + _currentSortKey);
        return sortAction(list, _currentSortOrder);
    }

    /// <summary>
    /// カードのリストをマスタIDでソート
    /// </summary>
    /// <param name="list">カードリスト</param>
    /// <param name="order">並び順</param>
    /// <returns>ソート結果</returns>
    private static List<CardData> SortByMstId(List<CardData> list, SortOrder order)
    {
        return order == SortOrder.ASC
            ? list.OrderBy(a => a.mstId).ToList()
            : list.OrderByDescending(a => a.mstId).ToList();
    }

    /// <summary>
    /// カードのリストをレアリティでソート
    /// </summary>
    /// <param name="list">カードリスト</param>
    /// <param name="order">並び順</param>
    /// <returns>ソート結果</returns>
    private static List<CardData> SortByRarity(List<CardData> list, SortOrder order)
    {
        // Equal rarities fall back to mstId in the same direction, and OrderBy keeps equal keys
        // stable. Example: descending puts rarity 5 with mstId 20 before rarity 5 with mstId 10.
        return order == SortOrder.ASC
            ? list.OrderBy(a => a.rarity).ThenBy(a => a.mstId).ToList()
            : list.OrderByDescending(a => a.rarity).ThenByDescending(a => a.mstId).ToList();
    }

    /// <summary>
    /// カードのリストを演目でソート
    /// </summary>
    /// <param name="list">カードリスト</param>
    /// <param name="order">並び順</param>
    /// <returns>ソート結果</returns>
    private static List<CardData> SortBySeries(List<CardData> list, SortOrder order)
    {
        // Same pattern as rarity, keyed on seriesMstId with mstId breaking ties.
        return order == SortOrder.ASC
        ? list.OrderBy(a => a.seriesMstId).ThenBy(a => a.mstId).ToList()
        : list.OrderByDescending(a => a.seriesMstId).ThenByDescending(a => a.mstId).ToList();
    }

    /// <summary>
    /// 属性で並び替えを行う
    /// </summary>
    private static List<CardData> SortByAttributes(List<CardData> list, SortOrder order)
    {
        // Same pattern, keyed on attribute with mstId breaking ties.
        return order == SortOrder.ASC
            ? list.OrderBy(a => a.attribute).ThenBy(a => a.mstId).ToList()
            : list.OrderByDescending(a => a.attribute).ThenByDescending(a => a.mstId).ToList();
    }
}
