/*
 * Shows a gacha's lineup banners as a looping horizontal carousel, with auto-advance, a page
 * indicator and a card-detail popup. Init removes the previous banners and builds one banner per
 * commercial entry, plus a copy of each when there are exactly two. It then replaces the
 * ScrollViewLoopCtrl with a freshly configured one and resets the pager. Update shows the tab info
 * on the frame after Init, turns one page every ScrollTime idle seconds when there are two or more
 * banners, and pauses while a detail popup exists. Each banner's index is stored as a prefix of
 * its object name, and page numbers are taken modulo the entry count, so copies map back to real
 * entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GachaLinenapBaseV2 : GachaBase
{
	/// <summary>
	/// Receives the rate, select and close actions through its gachaMainClass.
	/// </summary>
	public GachaMainController controller;

	public GameObject CardDetailPanelPrefab;
	public GameObject GachaCardDetailPrefab;
	public GameObject PagerFramePrefab;

	/// <summary>
	/// Its local position is saved once in mClipPanelPos and restored on each Init.
	/// </summary>
	public Transform CardDetailPanelParent;

	public UIScrollBar ScrollBar;

	public Transform PagePositionParent;
	public GameObject frameArrows;
	public GameObject NewBieSprite;

	public Transform BannerListFrame;

	public int debugId = 0;

	public UILabel labelTitle;

	/// <summary>
	/// Vector3.zero here means the position has not been saved yet.
	/// </summary>
	private Vector3 mClipPanelPos;

	/// <summary>
	/// kIndex is exposed as DeckSelectIndex and is set only in OnValueChangeScrollBar, which runs
	/// only when kThumbnailLength is above 1.
	/// </summary>
	private int kThumbnailLength;
	private int kIndex;

	private List<string> mGachaBannerTitleList;

	/// <summary>
	/// Seconds of idle time since the last scroll activity or the last auto page.
	/// </summary>
	private float fScrollCount;
	public float ScrollTime = 5f;

	private const int DECK_FRAME_SIZE_WIDTH = 496;
	private const float DECK_FLICK_MOVE_TERMS_VALUE = 0.004f;
	private const float DECK_DONOT_MOVE_TERMS_VALUE = 0.002f;

	/// <summary>
	/// True from opening a card detail until Update sees that the popup has been destroyed.
	/// </summary>
	private bool bDetailDisp = false;

	/// <summary>
	/// The banner roots and their AdFrameBase children, kept in the same order and passed to the
	/// scroll view as its cells.
	/// </summary>
	private List<GameObject> mContainBaseList = new List<GameObject> ();
	private List<GameObject> mContainMatList = new List<GameObject> ();
	private UISprite[] mPagePositionList;
	private PagerFrame mPagerFrame;
	private List<GameObject> mThumbnailFrameList;
	/// <summary>
	/// The share of the scrollbar given to each page in OnValueChangeScrollBar.
	/// </summary>
	private float fBetweenSize = 0.33f;

	private ScrollViewLoopCtrl mScrollView;
	/// <summary>
	/// Set at the end of Init and consumed by the next Update.
	/// </summary>
	private bool bFirstLoadComplete = false;
	private CardDetailDisp mCardDetailDisp;

	public GachaTabInfo gachaTabInfo;

	/// <summary>
	/// デッキの選択番号
	/// </summary>
	/// <value>The index of the deck select.</value>
	public int DeckSelectIndex {
		get {
			return kIndex;
		}
	}

	// Use this for initialization
	void Awake ()
	{
	}

	// Use this for initialization
	void Start ()
	{
	}

	void OnEnable ()
	{
	}

	public void Init ( GachaData _gachaData )
	{

		mGachaData = _gachaData;

		//初回ロード完了フラグ
		bFirstLoadComplete = false;

		//前回のバナーを破棄
		if ( mContainBaseList != null ) {
			// Banners from the previous gacha are destroyed before the lists are replaced.
			for ( int i = 0; i < mContainBaseList.Count; i++ ) {
				Destroy ( mContainBaseList [ i ] );
			}
		}

		//クリップパネルを動かして非表示
		if ( mClipPanelPos == Vector3.zero ) {
			mClipPanelPos = new Vector3 ( CardDetailPanelParent.localPosition.x, CardDetailPanelParent.localPosition.y, CardDetailPanelParent.localPosition.z );
		}
		CardDetailPanelParent.localPosition = new Vector3 ( mClipPanelPos.x, mClipPanelPos.y, mClipPanelPos.z );


		if ( gachaTabInfo != null ) {
			gachaTabInfo.Initialize ( _gachaData, gameObject );
		}


		//バナー枚数分、カード詳細のボタンを作る
		if ( mGachaData.commercialList != null && mGachaData.commercialList.Count != 0 ) {
			//Ｒ、ＳＲ、ＵＲの文字を作る
			mGachaBannerTitleList = new List<string> ();
			// Builds one rarity label per entry, in list order. A rarity other than R, SR or UR
			// gets an empty string.
			foreach ( GachaData.CommercialData data in mGachaData.commercialList ) {
				MasterData.CardMst cardMst = MasterStatus.GetInstance ().GetCardMst ( data.card_mst_id );
				switch ( (CardData.RARITY)cardMst.rarity ) {
				case CardData.RARITY.R:
					mGachaBannerTitleList.Add ( "Ｒ" );
					break;

				case CardData.RARITY.SR:
					mGachaBannerTitleList.Add ( "ＳＲ" );
					break;

				case CardData.RARITY.UR:
					mGachaBannerTitleList.Add ( "ＵＲ" );
					break;

				default:
					mGachaBannerTitleList.Add ( string.Empty );
					break;
				}
			}

			mContainBaseList = new List<GameObject> ();
			mContainMatList = new List<GameObject> ();

			//ガチャバナーでループする
			for ( int i = 0; i < mGachaData.commercialList.Count; i++ ) {
				GameObject obj = ( GameObject )Instantiate ( GachaCardDetailPrefab );
				obj.transform.parent = BannerListFrame;
				obj.transform.localScale = Vector3.one;

				// Banners are spaced 546 apart to match cellWidth. With exactly two, the first
				// goes at 546 and the second at 0. The copies at -546 ("2_") and -1092 ("3_") then
				// give, left to right, entries 1, 0, 1, 0.
				if ( mGachaData.commercialList.Count == 2 ) {
					if ( i == 0 ) {
						obj.transform.localPosition = new Vector3 ( 0f + 546f, 0f, 0f );
					} else {
						obj.transform.localPosition = new Vector3 ( 0f, 0f, 0f );
					}
				} else {
					obj.transform.localPosition = new Vector3 ( 0f + 546f * i, 0f, 0f );
				}

				// The "i_" prefix is what OnClickCardDetail parses to find the entry.
				obj.name = i + "_" + obj.name;

				//バナー本体
				Transform adFrameBase = obj.transform.FindChild ( "AdFrameBase" );
				UITexture ad_Tex = adFrameBase.FindChild ( "AdTex" ).GetSafeComponent <UITexture> ();
				new TextureAssetCallBack ( ref ad_Tex, mGachaData.commercialList [ i ].img );

				//カード詳細ボタン/リンクボタン
				if ( mGachaData.commercialList [ i ].card_mst_id > 0 ) {
					adFrameBase.FindChild ( "DetailBtn" ).gameObject.SetActive ( true );
				} else {
					adFrameBase.FindChild ( "DetailBtn" ).gameObject.SetActive ( false );
				}

				obj.SetActive ( true );
				mContainBaseList.Add ( obj );
				mContainMatList.Add ( adFrameBase.gameObject );
			}

			//バナーの枚数が２枚の場合、ダミーのバナーを作る
			if ( mGachaData.commercialList.Count == 2 ) {
				AddCanScrollDummy ();
			}

			//もし既にスクロール入ってたら止める
			fScrollCount = 0f;

			//再起動/新規生成するためにスクロール機能止める
			Destroy ( BannerListFrame.GetSafeComponent <ScrollViewLoopCtrl> () );
			mScrollView = BannerListFrame.gameObject.AddComponent <ScrollViewLoopCtrl> ();
			mScrollView.Init ();

			//横方向のスクロールビュー
			mScrollView.movement = ScrollViewLoopCtrl.MOVEMENT.HORIZONTAL;

			//始める場所
			mScrollView.startPosition = new Vector3 ( 0f, 0f, 0f );

			//横の幅
			mScrollView.cellWidth = 546f;

			//減速率
			mScrollView.momentumCut = 2.0f;

			//フリック有効
			mScrollView.isFlick = true;

			//クリップほっとく
			mScrollView.isDispObjectClip = false;

			//切り替えイベント紐づけ
			mScrollView.SetMoveCallback ( OnMoveScrollView );

			//パネルの設定
			mScrollView.SetContains ( mContainBaseList, mContainMatList );
			mScrollView.gameObject.SetActive ( true );

			//ページインジゲーター機能作る
			if ( mPagerFrame != null ) {
				mPagerFrame.Delete ();
			}

			// Uses the PagerFrame component on PagerFramePrefab itself. Init receives the parent
			// and the entry count, and change(kIndex) marks the current page.
			mPagerFrame = PagerFramePrefab.GetComponent<PagerFrame> ();
			mPagerFrame.Init ( PagePositionParent, mGachaData.commercialList.Count );
			mPagerFrame.change ( kIndex );

			labelTitle.text = string.Empty;

			NewBieSprite.SetActive ( false );
		}


		//ガチャバナーが1つの場合
		if ( mGachaData.commercialList != null && mGachaData.commercialList.ToArray ().Length == 1 ) {
			//スクロールバー
			BannerListFrame.transform.GetComponent <UIScrollView> ().enabled = false;
			//スクロールタブ表記
			frameArrows.SetActive ( false );
		} else {
			//スクロール入ってます
			BannerListFrame.transform.GetComponent <UIScrollView> ().enabled = true;
			//スクロールタブ表記
			frameArrows.SetActive ( true );
		}

		// Tells the next Update to show the tab info once.
		bFirstLoadComplete = true;
	}

	void Update ()
	{
		// Consumed on the first Update after Init, so ChangeDisp runs once per Init.
		if ( bFirstLoadComplete ) {
			bFirstLoadComplete = false;
			if ( gachaTabInfo != null ) {
				gachaTabInfo.ChangeDisp ( true );
			}
		}

		//カード詳細出現中、スクロールと自動で進むのやめて
		if ( bDetailDisp ) {

			//閉じたらフラグ直す
			if ( mCardDetailDisp == null ) {
				// Once the popup is destroyed, Unity's null comparison is true, so scrolling
				// resumes on the following frame.
				bDetailDisp = false;
			}

			return;
		}

		//バナー枚数が２以上であれば
		if ( mGachaData.commercialList != null && mGachaData.commercialList.Count >= 2 ) {

			// While the scroll view reports it is working, the timer starts again from zero.
			// Auto-advance therefore needs ScrollTime seconds of idle time.
			if ( mScrollView.IsWorking () ) {
				fScrollCount = 0f;
				//スクロール中は終了
				return;
			}

			//時間を進めて規定値に達していたら
			fScrollCount += Time.deltaTime;
			// Example: with ScrollTime 5 at 60 fps, a page turns after about 300 idle frames.
			if ( fScrollCount >= ScrollTime ) {
				mScrollView.PageScrollNext ();
				fScrollCount = 0f;
			}
		}
	}

	/// <summary>
	/// ガチャのダミーバナーを作る
	/// </summary>
	private void AddCanScrollDummy ()
	{
		// Adds one copy of each entry to the left, at -546 and -1092. The copies are named from
		// "2_" upward, so their index modulo the count maps back to the source entry.
		for ( int i = 0; i < mGachaData.commercialList.Count; i++ ) {
			GameObject obj = ( GameObject )Instantiate ( GachaCardDetailPrefab );
			obj.transform.parent = BannerListFrame;
			obj.transform.localScale = Vector3.one;

			obj.transform.localPosition = new Vector3 ( 0f + 546f * ( -1*( i + 1 ) ), 0f, 0f );

			obj.name = ( i + 2 ).ToString () + "_" + obj.name;

			Transform adFrameBase = obj.transform.SafeFind ( "AdFrameBase" );

			UITexture ad_Tex = adFrameBase.SafeFind ( "AdTex" ).GetSafeComponent <UITexture> ();
			new TextureAssetCallBack ( ref ad_Tex, mGachaData.commercialList [ i ].img );

			if ( mGachaData.commercialList [ i ].card_mst_id > 0 ) {
				adFrameBase.SafeFind ( "DetailBtn" ).gameObject.SetActive ( true );
			} else {
				adFrameBase.SafeFind ( "DetailBtn" ).gameObject.SetActive ( false );
			}

			obj.SetActive ( true );
			mContainBaseList.Add ( obj );
			mContainMatList.Add ( adFrameBase.gameObject );
		}
	}

	/*
	 * スクロールバーをドラッグしたら発生するイベント
	 */

	/// <summary>
	/// スクロールバーの値の変更
	/// </summary>
	public void OnValueChangeScrollBar ()
	{


		// Example: with fBetweenSize 0.33, a value of 0.5 gives (0.5 + 0.165) / 0.33 ≈ 2.02. The
		// result is clamped to the last thumbnail, and the cast truncates it to index 2.
		if ( kThumbnailLength > 1 ) {

			int prevIndex = kIndex;

			float num = fBetweenSize / 2f;
			kIndex = ( int )Mathf.Clamp ( ( ScrollBar.value + num ) / fBetweenSize, 0, kThumbnailLength - 1 );

			if ( prevIndex != kIndex ) {
				mPagerFrame.change ( kIndex );

				labelTitle.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// スクロールビュー
	/// </summary>
	public void OnFinishedScrollTween ()
	{
		// Returns the scrollbar to its start once the scroll tween ends.
		ScrollBar.value = 0f;
	}


/*
	 * 矢印を押したときのイベント
	 */

	/// <summary>
	/// 矢印を押したときのイベント（左）
	/// </summary>
	public void PressArrowLeft ()
	{
		Debug.Log ( "PressOpenDeckChangeLeft" );
		// Both arrows pass the page turn to the loop scroll view, which then calls
		// OnMoveScrollView.
		mScrollView.OnClickPageScrollBack ();
	}

	/// <summary>
	/// 矢印を押したときのイベント（右）
	/// </summary>
	public void PressArrowRight ()
	{
		Debug.Log ( "PressOpenDeckChangeRight" );
		mScrollView.OnClickPageScrollNext ();
	}

	/*
	 * イベント設定
	 * 
	 */

	/// <summary>
	/// ガチャのバナー切り替えた時イベントに登録されたVoidの設定
	/// </summary>
	public void OnMoveScrollView ()
	{
		//ページャーフレームのチェンジ呼び出したら、PagerFrameで紐づけしてあるからそっちのイベント呼ばれる
		int num = mScrollView.GetPageNo () % mGachaData.commercialList.Count;
		// The page number is taken modulo the entry count, so with two entries page 3 (the copy
		// "3_") marks indicator 1.
		mPagerFrame.change ( num );
		labelTitle.text = string.Empty;
		NewBieSprite.SetActive ( false );
	}

	/*
	 * カード詳細
	 * 
	 */

	/// <summary>
	/// カード詳細押下しとるイベント
	/// </summary>
	public void OnClickCardDetail ()
	{
		// Ignores the click while a popup is already open, so only one detail panel exists at a
		// time.
		if ( bDetailDisp ) {
			return;
		}

		// The banner root sits two parents above the tweener that raised the click. Its name
		// prefix before '_', taken modulo the count, gives the entry: "3_…" with two entries gives
		// 1.
		string path = UITweener.current.transform.parent.parent.name;
		int num = int.Parse ( path.Split ( "_" [ 0 ] ) [ 0 ] ) % mGachaData.commercialList.Count;

		GachaData.CommercialData cdata = mGachaData.commercialList [ num ];

		// Uses a cloned pictorial card, and applies SetLevelMaxCast to it when the entry's
		// is_level_max is nonzero.
		CardData cardData = Singleton<UserStatus>.GetInstance ().GetCloneCardPictorial ( cdata.card_mst_id );

		//限界突破カード情報なしだった時の対応
		if ( cdata.is_level_max != 0 ) {
			cardData.SetLevelMaxCast ();
		}

		GameObject panelSelectDeck = ( GameObject )Instantiate ( CardDetailPanelPrefab );
		// The panel is parented to this object, so destroying it is what Update waits for.
		panelSelectDeck.transform.parent = this.transform;

		mCardDetailDisp = panelSelectDeck.GetComponent <CardDetailDisp>();
		mCardDetailDisp.Init ( CardDetailDisp.DetailType.GACHA_LINEUP );
		mCardDetailDisp.Setting ( cardData );

		UIButtonCustom cardButton = mCardDetailDisp.GetCardFrameButton ();
		if ( cardButton != null ) {
			// The popup's card-frame button loses its click and long-press handlers, so tapping
			// the card inside the popup does nothing.
			cardButton.onClick.Clear ();
			cardButton.onLongPress.Clear ();
		}

		// Pauses auto-advance and blocks further detail clicks until the popup is gone.
		bDetailDisp = true;
	}

/*
	 * ガチャ選択時のイベント
	 * 
	 */

	/// <summary>
	/// ガチャ排出率ボタン押下
	/// </summary>
	private void OnPressGachaRateButton ( GachaData _gachaData )
	{
		controller.gachaMainClass.OnPressGachaRateButton ( _gachaData );
	}

	/// <summary>
	/// ガチャ選択ボタン押下
	/// </summary>
	private void OnPressGachaButton ( GachaData.GachaButtonData _gachaButtonData )
	{
		// Finds the full gacha data by ID in the user's list. If the ID is not found, the press is
		// ignored.
		GachaData gachaData = Singleton<UserStatus>.GetInstance ().gachaDataList.Find ( ( GachaData item ) => {
			return item.gachaID == _gachaButtonData.gachaID;
		} );
		if ( gachaData != null ) {
			controller.gachaMainClass.OnPressGachaSelect ( gachaData, _gachaButtonData );
		}
	}

	/// <summary>
	/// ガチャのラインエナップを閉じるボタン
	/// </summary>
	public void OnClickButtonClose()
    {
        // Passes this lineup's gacha data to the main controller so it can close the view.
        controller.gachaMainClass.OnPressGachaLinenapCloseButton(mGachaData);
	}
}
