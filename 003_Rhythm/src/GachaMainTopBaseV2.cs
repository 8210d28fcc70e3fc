/*
 * Drives the gacha top screen: it sorts the user's gacha list into four tabs, builds a
 * horizontally looping banner carousel for the selected tab and passes thumbnail button presses to
 * the main gacha controller. Init and OnChangeTab share one pipeline: DeleteGachaBannerList
 * destroys the old cells, MakeGachaDataList rebuilds the per-tab data and picks the tab, and
 * MakeGachaBannerList creates the cells and a fresh ScrollViewLoopCtrl. kIndex and
 * kThumbnailLength are shared by the scroll callbacks and the thumbnail handlers. Update waits a
 * few frames after a rebuild before calling gachaTabRoot.ChangeTab, and it times drags so that
 * short ones become flicks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NoahUnity;

public class GachaMainTopBaseV2 : GachaBase, GachaThumbnailInterfaceV2
{
	public GachaMainController controller;
	// ScrollViewLoopContainsBase
	public GameObject ScrollViewLoopContainsBase;
	public GameObject GachaThumbnailPrefab;
	public GameObject PagerFramePrefab;
	public UIScrollBar ScrollBar;
	public Transform PagePositionParent;
	public Transform BannerListFrame;

	// ガチャサムネイルの送りになっています.
	private float ListWidth = 0;
	public int debugId = 0;

	private enum LABEL_LIST_ID{
		PAGE_INFO_LEFT_TEXT,
		PAGE_INFO_RIGHT_TEXT,

		MAX,
	}
	/// <summary>
	/// Two labels that show the page numbers of the neighbouring banners, indexed by LABEL_LIST_ID.
	/// </summary>
	public UILabel[] LabelList = new UILabel[(int)LABEL_LIST_ID.MAX];
	/// <summary>
	/// Current page, kept in 0..kThumbnailLength-1 by OnMoveScrollView. It is also the start page
	/// given to the loop control and the pager.
	/// </summary>
	private int kIndex;
	private int nextIndex;
	float fBetweenSize = 0.33f;
	private int kThumbnailLength;
	private UISprite[]	mPagePositionList;
	private TweenParam mScrollTween;
	private PagerFrame mPagerFrame;
	/// <summary>
	/// Set only at the end of MakeGachaBannerList and cleared on delete and in Init. Update's
	/// delayed ChangeTab runs only while it is true.
	/// </summary>
	private bool bFirstLoadComplete;
	private bool bReset;
	/// <summary>
	/// Frame countdown for the delayed ChangeTab in Update. A value of 2 means the call happens on
	/// the second Update after a rebuild.
	/// </summary>
	private int	nReset;

	// 操作説明
	public ScrollViewSkip	scrollViewSkip;

 	public GachaTabRoot gachaTabRoot;
	public GameObject noahButtonRoot;

	private GachaData.TabType currentGachaTabType;
	/// <summary>
	/// One entry per tab type 0..3. Tab values of 4 or more are skipped wherever this array is
	/// indexed.
	/// </summary>
	private GachaData.GachaTabInfoData[] gachaTabInfoDataArray;
	
	private const float DECK_FLICK_MOVE_TERMS_VALUE	= 0.004f;	// 少しでも動いたと判定する値(横幅は 1.00f)
	private const float DECK_DONOT_MOVE_TERMS_VALUE	= 0.002f;	// 動かさない値(横幅は 1.00f)
    private ScrollViewLoopCtrl mScrollViewLoopCtrl;

    [SerializeField]
    private UIScrollView mScrollView;

    /// <summary>
    /// Parallel lists of owned objects: the cell containers and their thumbnail children, in
    /// creation order. DeleteGachaBannerList destroys both.
    /// </summary>
    private List<GameObject> mContainBaseList = new List<GameObject>();
    private List<GameObject> mContainMatList = new List<GameObject>();

	// ドラッグしてるかのフラグ
	private bool isDragScrollView = false;
	// ドラッグしてる時間
	private float timeElapsedDragScrollView = 0;
	
	void Awake () {
		mScrollTween = this.transform.GetSafeComponent<TweenParam>();
		ScrollBar.value	= 0;
		currentGachaTabType = GachaData.TabType.Default;
		// The fixed size of 4 matches the "< 4" tab checks used throughout.
		gachaTabInfoDataArray = new GachaData.GachaTabInfoData[4];
		for(int i = 0; i < 4; i++)
		{
			gachaTabInfoDataArray[i] = new GachaData.GachaTabInfoData();
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		
	}

	void OnEnable()
	{
	}
	
	void OnDestroy()
	{
		DeleteGachaBannerList();
	}

	public void OnFinishedShopDialog()
	{
		gachaTabRoot.ResetItemInfo();
	}

	public void OnFinishedLinenapBase()
    {
	}
	// 初期化
    public void	Init()
	{
		BannerListFrame.localPosition = Vector3.zero;
		
		DeleteGachaBannerList();		 
		MakeGachaDataList(currentGachaTabType, true);
		controller.gachaMainClass.playGachaId = 0;
		controller.gachaMainClass.playGachaButtonID = 0;
		controller.gachaMainClass.playStepCharaSelectID = 0;
		controller.gachaMainClass.playStepCharaLevelMax = 0;
		if(IsExistBanner())
		{
			MakeGachaBannerList(currentGachaTabType);
		}
		else
		{
			// With no banners for the chosen tab, the whole top object is hidden.
			gameObject.SetActive(false);
		}
		bool dispNoah = CheckDispNoah();
		noahButtonRoot.SetActive(dispNoah);
		
		ScrollBar.value	= 0;
		// These resets run after MakeGachaBannerList has set bFirstLoadComplete, so Update's
		// delayed ChangeTab does not fire until a later rebuild sets it again.
		bFirstLoadComplete = false;
		kIndex = 0;
		nextIndex = 0;
		bReset	= true;
		nReset	= 0;

	}
	
	void Update ()
	{
		// During the countdown Update returns early each frame, so drag time does not build up
		// then.
		if(bReset && bFirstLoadComplete)
		{
			// Pre-decrement: from 2 the call fires on the second frame, and from 0 it fires on the
			// first frame.
			if((--nReset) <= 0)
			{
				if((int)currentGachaTabType < 4)
				{
					gachaTabRoot.ChangeTab(currentGachaTabType, true); //最初に呼ぶとテクスチャーバンクが上手く動作しないので何回か呼ぶようにしている
				}
				bReset = false;
				nReset = 0;
			}
			
			return;
		}

		if (isDragScrollView )
		{
			timeElapsedDragScrollView += Time.deltaTime;
		}

	}

	public void OnValueChangeScrollBar()
	{
		OnMoveScrollView();
	}

	public void OnFinishedScrollTween()
	{
		ScrollBar.value = 0;
	}

	public void PressArrowLeft()
	{
		Debug.Log("PressOpenDeckChangeLeft");
		// Arrow buttons page through the loop control; OnMoveScrollView then updates kIndex and
		// the labels through the move callback.
		mScrollViewLoopCtrl.OnClickPageScrollBack();
	}

	public void PressArrowRight()
	{
		Debug.Log("PressOpenDeckChangeRight");
		mScrollViewLoopCtrl.OnClickPageScrollNext();
	}

	// ガチャ詳細
	public void OnPressGachaThumbnailDetail(int _index)
    {
		Debug.Log("OnPressGachaThumbnailDetail: " + _index);

		// The modulo keeps the thumbnail index inside the current tab's list, for example 5 % 3 =
		// 2.
		int index = _index % kThumbnailLength;
		mGachaData = gachaTabInfoDataArray[(int)currentGachaTabType].gachaList[index];

		// ガチャ終了
		if(mGachaData.GachaKind == GachaData.Kind.Box &&
		   mGachaData.boxInfoData.remainNow == 0)
		{
			mGachaData = null;
			controller.gachaMainClass.DispWarningDialog("キャスト不足","\nガチャ内にキャストが残っていません\nリセットしてください");
			return;
		}
		
		controller.gachaMainClass.playGachaId = mGachaData.gachaID;

		// Only gachas with a non-empty commercialList open the lineup. Otherwise the selection and
		// playGachaId are cleared again.
		if(mGachaData.commercialList != null && mGachaData.commercialList.Count > 0)
		{
			controller.gachaMainClass.OnPressGachaLinenapButton(mGachaData);
		}
		else
		{
			mGachaData = null;
			controller.gachaMainClass.playGachaId = 0;
		}

	}
	
	// ガチャ確率
	public void OnPressGachaThumbnailRate(GachaData gachaData)
    {
		Debug.Log("OnPressGachaThumbnailRateRate");
		controller.gachaMainClass.OnPressGachaRateButton(gachaData);
	}
	
	// ガチャステップアップ情報
	public void OnPressGachaThumbnailStepupInfoWeb(GachaData gachaData)
    {
		Debug.Log("OnPressGachaThumbnailStepupInfoWeb");
		controller.OpenEventNotification(gachaData, null);
	}

	public void OnPressGachaThumbnailBoxCheck(int _index)
    {
		Debug.Log("OnPressGachaThumbnailBoxCheck: " + _index);

		int index = _index % kThumbnailLength;
		mGachaData = gachaTabInfoDataArray[(int)currentGachaTabType].gachaList[index];

		controller.gachaMainClass.playGachaId = mGachaData.gachaID;
		// Switching the controller mode opens the box lineup for the gacha stored in playGachaId.
		controller.Mode = GachaMainController.MODE.BOX_LINENAP;

	}

	public void OnPressGachaThumbnailBoxReset(int _index)
    {
		Debug.Log("OnPressGachaThumbnailBoxReset: " + _index);

		int index = _index % kThumbnailLength;
		mGachaData = gachaTabInfoDataArray[(int)currentGachaTabType].gachaList[index];

		if(mGachaData != null)
		{
			controller.gachaMainClass.playGachaId = mGachaData.gachaID;
			controller.gachaMainClass.OnPressBoxGachaReset(mGachaData);
		}
	}

	/// <summary>
	/// Returns false for a tab value of 4 or more, a null array, a null list or an empty list.
	/// </summary>
	private bool IsExistBanner()
	{
		bool exist = false;

		if((int)currentGachaTabType < 4)
		{
			if(gachaTabInfoDataArray == null)
			{
				return exist;
			}
			
			if(gachaTabInfoDataArray[(int)currentGachaTabType].gachaList == null)
			{
				return exist;
			}
			
			exist = gachaTabInfoDataArray[(int)currentGachaTabType].gachaList.Count > 0;
		}
		return exist;
	}

	public void OnPressGachaRate(GachaData _gachaData)
    {
		controller.gachaMainClass.OnPressGachaRateButton(_gachaData);
	}

	private void OnPressGachaButton(GachaData.GachaButtonData _gachaButtonData)
	{
		// GachaButtonData から GachaData を探して押されたと同様の処理を行う
		GachaData gachaData = Singleton<UserStatus>.GetInstance().gachaDataList.Find(item => item.gachaID == _gachaButtonData.gachaID);
		if( gachaData != null )
		{
			controller.gachaMainClass.OnPressGachaSelect(gachaData, _gachaButtonData);
		}
	}
	
	private void OnChangeTab(GachaData.TabType _tabType)
	{
		// Index and playGachaId are cleared only on a real tab switch, so MakeGachaDataList does
		// not jump back to the previously played gacha's tab. Re-selecting the same tab keeps the
		// page.
		if (_tabType != currentGachaTabType) {

			kIndex = 0;
			nextIndex = 0;
			controller.gachaMainClass.playGachaId = 0;
		}
		
		DeleteGachaBannerList();
		MakeGachaDataList(_tabType, false);
		if(IsExistBanner())
		{
			MakeGachaBannerList(currentGachaTabType);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Destroys every banner cell and thumbnail and arms the reset countdown. bFirstLoadComplete
	/// stays false until MakeGachaBannerList finishes, so Update waits for the rebuild.
	/// </summary>
	private void DeleteGachaBannerList()
	{
		if(mContainBaseList != null)
		{
			for (int i = 0; i < mContainBaseList.Count; ++i)
			{
				GameObject.Destroy(mContainBaseList[i]);
			}
			mContainBaseList.Clear();
		}
		if(mContainMatList != null)
		{
			for (int j = 0; j < mContainMatList.Count; ++j)
			{
				GameObject.Destroy(mContainMatList[j]);
			}
			mContainMatList.Clear();
		}
		
		ScrollBar.value= 0;
		bFirstLoadComplete = false;
		bReset = true;
		nReset = 2;
	}

	/// <summary>
	/// Sorts the user gachas into per-tab lists and picks the tab to show. The local array only
	/// counts entries per tab through its index field, and that count gives a gacha's position
	/// inside its tab.
	/// </summary>
	private void MakeGachaDataList(GachaData.TabType _tabType, bool _resetTabButton)
	{
		GachaData.GachaTabInfoData[] gachaTabLocalInfoDataArray= new GachaData.GachaTabInfoData[4];
		for(int i = 0; i < 4; i++)
		{
			gachaTabInfoDataArray[i].Init((GachaData.TabType)i);
			gachaTabLocalInfoDataArray[i] = new GachaData.GachaTabInfoData();
			gachaTabLocalInfoDataArray[i].Init((GachaData.TabType)i);
		}
		
		UserStatus userStatus		= Singleton<UserStatus>.GetInstance();
		int num = userStatus.gachaDataList.Count;

		currentGachaTabType = _tabType;
		
		for (int i = 0; i < num; ++i)
		{
			GachaData gachaData = userStatus.gachaDataList[i];

			if((int)gachaData.GachaTabType < 4)
			{
				int tabTypeInt = (int)gachaData.GachaTabType;
				gachaTabInfoDataArray[tabTypeInt].gachaList.Add(gachaData);
				// When this entry is the gacha being played, its tab becomes current and its
				// position becomes the page. Example: tabs [0,1,0] with the third entry playing
				// gives tab 0 and kIndex 1, since one tab-0 entry came before it.
				if(controller.gachaMainClass.playGachaId > 0 && gachaData.gachaID == controller.gachaMainClass.playGachaId)
				{
					currentGachaTabType = gachaData.GachaTabType;
					gachaTabInfoDataArray[tabTypeInt].gachaID = gachaData.gachaID;
					nextIndex = gachaTabLocalInfoDataArray[tabTypeInt].index;
					kIndex = nextIndex;
					gachaTabInfoDataArray[tabTypeInt].index = nextIndex;
				}
				else if(gachaTabInfoDataArray[tabTypeInt].gachaID == 0)
				{
					gachaTabInfoDataArray[tabTypeInt].gachaID = gachaData.gachaID;
					gachaTabInfoDataArray[tabTypeInt].index = 0;
				}
				gachaTabLocalInfoDataArray[tabTypeInt].index++;
			}
		}

		// With nothing playing and the requested tab empty, the first tab that has entries is
		// used. If every tab is empty, the requested tab stays.
		if(controller.gachaMainClass.playGachaId == 0)
		{
			if(gachaTabLocalInfoDataArray[(int)_tabType].index == 0)
			{
				for(int i = 0; i < 4; i++)
				{
					if(gachaTabLocalInfoDataArray[i].index > 0)
					{
						currentGachaTabType = (GachaData.TabType)i;
						break;
					}
				}
			}
		}
		// Passes the chosen tab's stored index, which is 0 unless the played gacha set it.
		gachaTabRoot.Initialize(userStatus.gachaDataList, gameObject, currentGachaTabType, _resetTabButton, gachaTabInfoDataArray[(int)currentGachaTabType].index);
	}
	
	private void MakeGachaBannerList(GachaData.TabType _tabType)
	{
        if (mScrollView != null)
        {
            // baseClipRegion is x, y, width, height, so z is the visible width of the panel.
            ListWidth = mScrollView.panel.baseClipRegion.z;
        }

		kThumbnailLength = gachaTabInfoDataArray[(int)_tabType].gachaList.Count;
        BannerListFrame.gameObject.SetActive(true);
        BannerListFrame.localPosition = Vector3.zero;

		mContainBaseList = new List<GameObject>();
		mContainMatList = new List<GameObject>();

		for (int i = 0; i < kThumbnailLength; i++)
		{
			// Compares the first four digits of each ID with the banner-selected ID, so gacha IDs
			// need at least four digits, because Substring(0,4) throws on shorter strings. A match
			// sets the start page and clears the global so it applies only once.
			if (gachaTabInfoDataArray[(int)_tabType].gachaList[i].gachaID.ToString().Substring(0,4) == MenuCommonDisp.GachaIdFromBanner.ToString())
			{
				kIndex = i;
				MenuCommonDisp.GachaIdFromBanner = 0;
			}
		}

		for (int i = 0; i < kThumbnailLength; i++)
		{
			GameObject container = Instantiate (ScrollViewLoopContainsBase) as GameObject;
			container.transform.parent = BannerListFrame;			
			container.transform.localScale = Vector3.one;
			// With two banners, item 0 goes at +ListWidth and item 1 at 0. Otherwise cell i goes
			// at ListWidth*i, for example 0, 640 and 1280 for three cells 640 wide.
			if (kThumbnailLength == 2){
				if (i == 0) {
					container.transform.localPosition= new  Vector3(0 + ListWidth, 0 , 0);
				} else {
					container.transform.localPosition = Vector3.zero;
				}
			}else{
				container.transform.localPosition= new  Vector3(0 + ListWidth * i , 0 , 0);
			}
			container.transform.name = i.ToString() + "_" + container.name;
			container.SetActive(true);

			GameObject GachaThumbnail = container.transform.FindChild("GachaThumbnailV2").gameObject;
			GachaThumbnailV2 thumbnail = GachaThumbnail.GetComponent<GachaThumbnailV2>();
			thumbnail.Init(gachaTabInfoDataArray[(int)_tabType].gachaList[i], gachaTabRoot);
			thumbnail.Setting(this, i);
			thumbnail.DispDetailButton(_tabType != GachaData.TabType.Friend);
			GachaThumbnail.transform.parent = container.transform;
			// Fixed offset of the thumbnail inside its container.
			GachaThumbnail.transform.localPosition = new Vector3(310f,-213f,0f);
			GachaThumbnail.transform.localScale = new Vector3(1f,1f,1f);
			GachaThumbnail.SetActive(true);

            mContainBaseList.Add(container);
            mContainMatList.Add(GachaThumbnail);
        }
        ///////////////
        // 2個の場合、3個に増やしてスクロールできるようにする.
        ///////////////
        if (kThumbnailLength == 2) {
			// Adds a second copy of both banners at negative positions, giving four cells for the
			// loop control.
			AddCanScrollDummy(_tabType);
		}
		
		// 回転停止させる.
		if (mScrollView != null)
		{
		// Clears leftover momentum so the rebuilt list does not keep moving.
		mScrollView.currentMomentum = new Vector3(0,0,0);
		}

		/////////////////////////
		// 新規にCompornentをAddしてUIScrollNumberの代わりに使います.
		// ScrollViewLoop　バナースクロールを無限スクロールさせます.
		/////////////////////////
		if (mScrollViewLoopCtrl != null) {
			// The old loop component is removed before a new one is added, so only one drives
			// BannerListFrame.
			Destroy (mScrollViewLoopCtrl);
		}
		mScrollViewLoopCtrl = BannerListFrame.gameObject.AddComponent<ScrollViewLoopCtrl>();
		mScrollViewLoopCtrl.Init(0);
		mScrollViewLoopCtrl.movement = ScrollViewLoopCtrl.MOVEMENT.HORIZONTAL;
		mScrollViewLoopCtrl.startPosition = new  Vector3(0 , 0 , 0);
		mScrollViewLoopCtrl.cellWidth = ListWidth;
		mScrollViewLoopCtrl.momentumCut = 2;
		mScrollViewLoopCtrl.isFlick = true;
		mScrollViewLoopCtrl.isDispObjectClip = false;
		mScrollViewLoopCtrl.SetMoveCallback(OnMoveScrollView);
		mScrollViewLoopCtrl.SetDragStartCallback(OnDragStartScrollView);
		mScrollViewLoopCtrl.SetDragFinishedCallback(OnDragFinishedScrollView);
		mScrollViewLoopCtrl.SetContains(mContainBaseList, mContainMatList);
		// ★スクロールビューを表示させる.
		BannerListFrame.gameObject.SetActive(true);
		
		/////////////////
		// callBack済みのインデックスを設定.
		/////////////////	
		mScrollViewLoopCtrl.SetPageNo(kIndex);
		if(null != scrollViewSkip)
		{
			// Arrows are forced off when there are fewer than two banners.
			scrollViewSkip.ForceArrowDispOff = (2 > kThumbnailLength);
		}
        if (null != mPagerFrame) mPagerFrame.Delete();

        // The pager component is taken from the prefab reference itself. The previous one is
        // deleted first so its page marks are rebuilt for the new count.
        mPagerFrame			= PagerFramePrefab.GetComponent<PagerFrame>();
		mPagerFrame.Init(PagePositionParent, kThumbnailLength);
		mPagerFrame.change(kIndex);
		if(1 >= kThumbnailLength)
		{
			mPagerFrame.gameObject.SetActive(false);
		}else{
			mPagerFrame.gameObject.SetActive(true);
		}
		
		// Initial labels describe the neighbours of page 0: the left one is the last banner (n/n)
		// and the right one is the second (2/n).
		LabelList[(int)LABEL_LIST_ID.PAGE_INFO_LEFT_TEXT].text = string.Format("{0}/{1}", kThumbnailLength, kThumbnailLength);
    	LabelList[(int)LABEL_LIST_ID.PAGE_INFO_RIGHT_TEXT].text = string.Format("{0}/{1}", 2, kThumbnailLength);
    	
		bFirstLoadComplete = true;
		// Arms Update so that gachaTabRoot.ChangeTab runs two frames after the list is ready.
		bReset = true;
		nReset = 2;
	}

    /// <summary>
	/// 2個の場合、3個に増やしてスクロールできるようにする.
	/// </summary>
	void AddCanScrollDummy(GachaData.TabType _tabType) {
		// Takes the cell width again so the copies line up with the first set.
		if (mScrollView != null)
		{
			ListWidth = mScrollView.panel.baseClipRegion.z;
		}
		for (int i = 0; i < kThumbnailLength; i++)
		{
			GameObject container = Instantiate (ScrollViewLoopContainsBase) as GameObject;
			container.transform.parent = BannerListFrame;
			container.transform.localScale = Vector3.one;
			// なにも無いところからスタートするとスクロールバーの仕様上、正しく表示してくれない.
			container.transform.localPosition= new  Vector3(0 + ListWidth * (-1 * (i + 1)), 0 , 0);
			container.transform.name = (i + 2).ToString() + "_" + container.name;
			container.SetActive(true);
			
			
			GameObject GachaThumbnail = container.transform.FindChild("GachaThumbnailV2").gameObject;
			GachaThumbnailV2 thumbnail = GachaThumbnail.GetComponent<GachaThumbnailV2>();
			thumbnail.Init(gachaTabInfoDataArray[(int)_tabType].gachaList[i], gachaTabRoot);
			// Copies keep the original list index, so presses on them select the same gacha.
			thumbnail.Setting(this, i);
			thumbnail.DispDetailButton(_tabType != GachaData.TabType.Friend);
			GachaThumbnail.transform.parent = container.transform;
			GachaThumbnail.transform.localPosition = new Vector3(310f,-213f,0f);
			GachaThumbnail.transform.localScale = new Vector3(1f,1f,1f);
			GachaThumbnail.SetActive(true);
			
            mContainBaseList.Add(container);
            mContainMatList.Add(GachaThumbnail);
        }
    }

    /// <summary>
    /// Called by the loop control on every move and by the scroll bar. The page number is taken
    /// modulo the banner count, so with two banners pages 2 and 3 fold back to 0 and 1.
    /// </summary>
    public void OnMoveScrollView() {
        if (mScrollViewLoopCtrl == null) return;

        int old_index	= kIndex;
        kIndex	= mScrollViewLoopCtrl.GetPageNo() % kThumbnailLength;
        mPagerFrame.change(kIndex);
        if(old_index != kIndex)
        {
            // The left label shows the previous banner's 1-based number, which equals kIndex, and
            // wraps to n at page 0. For n=3 and kIndex=2 the left label is "2/3" and the right
            // label "1/3".
            if(kIndex > 0) {
                LabelList[(int)LABEL_LIST_ID.PAGE_INFO_LEFT_TEXT].text = string.Format("{0}/{1}", kIndex, kThumbnailLength);
            }
            else {
                LabelList[(int)LABEL_LIST_ID.PAGE_INFO_LEFT_TEXT].text = string.Format("{0}/{1}", kThumbnailLength, kThumbnailLength);
            }
            if((kIndex + 1 )< kThumbnailLength) {
            	LabelList[(int)LABEL_LIST_ID.PAGE_INFO_RIGHT_TEXT].text = string.Format("{0}/{1}", (kIndex + 2), kThumbnailLength);
			}else {
            	LabelList[(int)LABEL_LIST_ID.PAGE_INFO_RIGHT_TEXT].text = string.Format("{0}/{1}", 1, kThumbnailLength);
			}
			// The tab root is told only when the index is inside the current tab's list.
			if((int)currentGachaTabType < 4 && kIndex < gachaTabInfoDataArray[(int)currentGachaTabType].gachaList.Count)
			{
 				gachaTabRoot.ChangeIndex(currentGachaTabType, kIndex);
			}
		}
	}

	public void OnDragStartScrollView()
	{
		if(mScrollViewLoopCtrl == null) return;

		isDragScrollView = true;
		// Drag duration is added up in Update while isDragScrollView is set.
		timeElapsedDragScrollView = 0.0f;
	}

	public void OnDragFinishedScrollView()
	{
		if(mScrollViewLoopCtrl == null) return;

		isDragScrollView = false;	
		// A release within 0.35 seconds of the drag start counts as a flick and pages the
		// carousel.
		if(timeElapsedDragScrollView < 0.35f)
		{
			mScrollViewLoopCtrl.FlickScroll();
		}
	}
	
	/// <summary>
	/// The offer button is shown only when the Noah connection finished with RESULT_INIT_OK and the
	/// offer flag is set.
	/// </summary>
	private bool CheckDispNoah()
	{
		bool dispNoah = false;
		
		if(GaiaNoahHandler.instance.mConnectResult != Noah.ResultState.RESULT_INIT_OK) return dispNoah;
		if(!Noah.Instance.GetOfferFlag()) return dispNoah;
		
		dispNoah = true;
		
		return dispNoah;
	}

	public void OnClickNoah()
	{
		// Repeats the display checks at click time before opening the offer with the player's
		// public ID in portrait orientation.
		if(GaiaNoahHandler.instance.mConnectResult != Noah.ResultState.RESULT_INIT_OK) return;
		if(!Noah.Instance.GetOfferFlag()) return;
		
		var publicId = Singleton<UserStatus>.GetInstance().playerBasic.publicId.ToString();
		
		GaiaNoahHandler.instance.Offer(publicId, Noah.Orientation.PORTRAIT);
	}
}
