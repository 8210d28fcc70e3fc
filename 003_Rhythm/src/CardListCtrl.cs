/*
 * Drives the card-grid screen used for team building, lesson base and partner picking, selling and
 * browsing. Setting builds one ThumbnailInfo per tile from the player's card stock, flags each
 * tile for the current MODE, sorts the list and repaints the seven wrapping column containers.
 * Taps go through onPressCardThumbnail, which edits the shared SelectCardInfo slot list, repaints
 * only the touched tiles and refreshes the footer labels for the mode. Update clamps the
 * horizontal scroll, derives the page number and arrow visibility, and keeps the scroll bar in
 * step with the spring panel, while the scroll-bar handlers drive the table the other way. Init
 * must run before Setting, because Setting relies on the frames, labels and containers that Init
 * looks up, and decisions end by setting m_Controller.Mode, sometimes after dialogs awaited
 * through callbackMassage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class CardListCtrl : MonoBehaviour
	, CardThumbnailInterface
{
	private const int TILE_SIZE_WIDTH = 7;
	private const int TILE_SIZE_HEIGHT = 2;
	/// <summary>
	/// The grid is seven columns of two cards, so one screen holds 14 cards and one page is 7 × 137
	/// = 959 pixels wide in the scroll math below.
	/// </summary>
	private const int PAGE_TILE_NUM = (TILE_SIZE_WIDTH * TILE_SIZE_HEIGHT);
	private const int DRAW_START_POS_X = -411;
	private const int DRAW_START_POS_Y = 66;
	/// <summary>
	/// Width of one column in pixels; every scroll limit, page number and arrow check multiplies a
	/// column count by it.
	/// </summary>
	private const int DRAW_SIZE_WIDTH = 137;
	private const int DRAW_SIZE_HEIGHT = 232;
	private const int DRAW_CARD_SIZE_WIDTH = 120;
	private const int DECK_FRAME_SIZE_WIDTH = 1136;

	private const string TABLE_STATUS_FRAME_LABEL				= "Label";
	private const string TABLE_STATUS_FRAME_LABEL_VALUE_NUM		= "LabelValue";
	private const string TABLE_STATUS_FRAME_LABEL_VALUE_MAX		= "LabelMax";
	private const string TABLE_STATUS_FRAME_LABEL_PROGRESS		= "LabelProgress";

    /// <summary>
    /// Selection limit per MODE, indexed by the enum's integer value, so its order must match MODE
    /// from NONE to PICTORIAL. IsCardDecide needs exactly this many in the deck and single-pick
    /// modes and treats it as a cap in the multi-pick modes.
    /// </summary>
    private static int [] MAX_SELECT_NUM= new int[]{
        0, 	//NONE,
        7,	//DECK_SINGLE
        7,	//DECK_MULTIPLE,
        1,	//MERG_BASE,
        10,  //MERG_MATERIAL,
        1,	//AWAKE_BASE,
        1,	//AWAKE_MATERIAL,
        10,  //BUY_MULTIPLE,
		1,	//CARD_LIST,
		1,	//PICTORIAL,
    };

    /// <summary>
    /// Slot count of every SelectCardInfo list, read through LIST_LENGTH; it only ever grows,
    /// through SetMaxBuyMultipleNum, and a new value applies at the next Reset.
    /// </summary>
    private static int MAX_SELECT_NUM_ALL = 10;

	public CardMainController m_Controller;

	public GameObject CardThumbnailPrefab;
	public GameObject DummyThumbnailPrefab;
	public GameObject CardDetailDispPrefab;

	public GameObject CardListTable;
	public UIPanel BasePanel;
	public UIScrollView BaseScrollView;
	public UICenterOnChild BaseCenterOnChild;
	public UIWrapContent BaseWrapContent;

	public GameObject TitleLabelFrame;
	public GameObject InfoLabelFrame;
	public GameObject SortStatusFrame;
	public GameObject SortModeFrame;
	public GameObject EnterFrame;
	public GameObject TotalCardFrame;
	public GameObject CardTableStatusFrame;
	public GameObject HeaderFrame;
	public GameObject FooterFrame;

	public Transform PagePositionParent;
	public GameObject PagerFramePrefab;


	public UIScrollBar ScrollBar;
	public BoxCollider ScrollBarCollider;
	private Transform mCardDetailDispParent;

	public GameObject BtnArrowLeft;
	public GameObject BtnArrowRight;
    /// <summary>
    /// Indexed by MODE; a null entry means that mode has no decide button, and SetDecideBtn skips
    /// it.
    /// </summary>
    public CardListBtn[] DecideBtnList = new CardListBtn[(int)MODE.MAX];

	/// <summary>
	/// Each footer label array is indexed by LABEL_LIST_ID, hence TICKET_UP + 1 = 15 entries;
	/// unused entries stay null and the Renew methods check each one before writing.
	/// </summary>
	public UILabel[]	DeckChgLabelList = new UILabel[(int)LABEL_LIST_ID.TICKET_UP + 1];
	public UILabel[]	AwakeChgBaseLabelList = new UILabel[(int)LABEL_LIST_ID.TICKET_UP + 1];
	public UILabel[]	MergChgBaseLabelList = new UILabel[(int)LABEL_LIST_ID.TICKET_UP + 1];
	public UILabel[]	MergChgTgtLabelList = new UILabel[(int)LABEL_LIST_ID.TICKET_UP + 1];
	public UILabel[]	TableShowLabelList = new UILabel[(int)LABEL_LIST_ID.TICKET_UP + 1];
	public UILabel[]	BuyMultipleLabelList = new UILabel[(int)LABEL_LIST_ID.TICKET_UP + 1];

	/// <summary>
	/// Indexed by GAUGE_EXP: the current-experience bar and the preview bar that
	/// RenewMergMaterialEx scales.
	/// </summary>
	public Transform[]	GaugeExpList = new Transform[2];
	public GameObject	LvUpFrame;
	/// <summary>
	/// Ones, tens and hundreds digit sprites for the level-up preview.
	/// </summary>
	public UISprite[]	LvUpNumber = new UISprite[3];
    public GameObject   SkillLvUpFrame;

	private SimpleDialogCtrl		mDialogCtrl;
	public void SetDialogCtrl( SimpleDialogCtrl _dialog ) { mDialogCtrl = _dialog; }

	private GameObject mCardDetailDisp;
	/// <summary>
	/// Only valid after onHoldCardThumbnail has created the detail view; reads the card that view
	/// currently shows.
	/// </summary>
	public UInt64 DetailDispCardDataId{
		get{ return mCardDetailDisp.GetComponent<CardDetailDisp>().DispCardData.dataId; }
	}
	private GameObject				mCardTableStatus_PictStatusFrame;
	// コンポーネントの切り替え
	private GameObject				mDeckStatus_TotalPerformance;
    private GameObject              mDeckStatus_TotalToughness;
	private GameObject				mMergStatus_ExpProgress;
	private GameObject				mMergStatus_ExpProgressBar;
	private GameObject				mMergStatus_SkillLvUp;
	private GameObject				mMergStatus_CardSelect;
	private GameObject				mAwakeStatus_Level;
	private GameObject				mAwakeStatus_Params;
	private GameObject				mAwakeStatus_Skill;
	private GameObject				mBuyStatus_Point;
	private GameObject				mBuyStatus_Ticket;
	private GameObject				mBuyStatus_CardSelect;
	private GameObject				mListStatus_Level;
	private GameObject				mListStatus_Params;
	private GameObject				mListStatus_Skill;
	private GameObject				mPictStatus_Level;
	private GameObject				mPictStatus_Params;
	private GameObject				mPictStatus_Skill;
	private GameObject				mSettingDeckChgFrame;
	private GameObject				mSettingAwakeChgBaseFrame;
	private GameObject				mSettingMergChgBaseFrame;
	private GameObject				mSettingMergChgTgtFrame;
	private GameObject				mSettingTableShowFrame;
	private GameObject				mSettingBuyChgBaseFrame;
	// NGUIコンポーネント
	private UILabel					mSceneTitleLabel;
	private UILabel					mSceneInfoLabel;
	private UISprite[]				mPagePositionList;
	private UILabel					mSortModeLabel;

	// 共通変数
	private int				mPageNo;
	private int				mNextPageNo;
	private int				mMaxPageNo;
	/// <summary>
	/// One of the footer label arrays, chosen by Setting for the current mode; null means the
	/// footer is left alone.
	/// </summary>
	private UILabel[]		mTgtLabelList;
	private MODE			kMode;
	private SORT_STATUS		kSortStatus;
	private SORT_MODE		kSortMode;
	private Hashtable		mCardHash;
	private bool			isset;
	// ソート変数
	private SortPanelController 			mSortPanelCtrl;
	private int				kTotalPerformance;
	private int				kTotalToughness;

	// 強化変数
	private int				kAddLevelUp;
	/// <summary>
	/// Filled only when Setting runs in MERG_MATERIAL: [0] pulses the level-up count and [1] pulses
	/// the skill percentage.
	/// </summary>
	private TweenScale[]	mScaleTween;

#region enums
	// カード一覧モード状態
	public enum MODE
	{
		NONE = 0,
		DECK_SINGLE,
		DECK_MULTIPLE,
		MERG_BASE,
		MERG_MATERIAL,
		AWAKE_BASE,
		AWAKE_MATERIAL,
		BUY_MULTIPLE,
		CARD_LIST,
		PICTORIAL,

		MAX,
	}

	// フッター情報ラベル状態
	enum LABEL_LIST_ID
	{
		HAVE_NOW,							// 所持数(現在値)ラベル
		HAVE_MAX,							// 所持数(MAX値)ラベル
		LV_NOW,								// レベル(現在値)ラベル
		LV_MAX,								// レベル(MAX値)ラベル
		PERFORM,							// パフォーマンスラベル
		STAMINA,							// タフネスラベル
		SKL_NAME,							// スキル名ラベル
		SKL_LV,								// スキルレベルラベル
		SELECT_NUM,							// 選択中の素材数ラベル
		SELECT_MAX,							// 選択できる素材数ラベル
		SKL_PERCENT,						// スキルレベル%ラベル

		PERFORM_UP,							// パフォーマンス上昇値ラベル
		STAMINA_UP,							// タフネス上昇値ラベル

		GACHA_UP,							// ガチャポイント上昇値ラベル
		TICKET_UP,							// チケット上昇値ラベル


	}

	// カード一覧ソートモード
	enum SORT_MODE
	{
		NONE = 0,
		DESC,
		ASC,
		MAX
	}

	// カード一覧ソート状態
	enum SORT_STATUS
	{
		NONE = 0,
		PERFORMANCE,
		TOUGHNESS,
		TEAM,
		MUSIC,
		DANCE,
		STORY,
		SKILL_LV,
		RARITY,
		CARD_LV,
        CREATE_DATE,
		AWAKED,
        SERIES,
		POINT_BONUS,
		TICKET_BONUS,
		MAX
	}
	/// <summary>
	/// Sort-panel entries in SORT_STATUS order starting at PERFORMANCE, so list index i maps to
	/// enum value i + 1 in OnClickSortPanel.
	/// </summary>
	static string[] SORT_STATUS_OPTIONS = new string[] {
		 "パフォーマンス",                       // SORT_STATUS.PERFORMANCE
	     "タフネス",                             // SORT_STATUS.TOUGHNESS
	     "チーム順",                             // SORT_STATUS.TEAM
	     "MUSIC属性順",                          // SORT_STATUS.MUSIC
	     "DANCE属性順",                          // SORT_STATUS.DANCE
	     "STORY属性順",                          // SORT_STATUS.STORY
	     "スキルLv",                          // SORT_STATUS.SKILL_LV
	     "レアリティ",                           // SORT_STATUS.RARITY
	     "キャストLv",                          // SORT_STATUS.CARD_LV
	     "最近入手した順",                       // SORT_STATUS.CREATE_DATE
	     "覚醒経験あり",                         // SORT_STATUS.AWAKED
	     "衣装シリーズ",                         // SORT_STATUS.SERIES
		 "ポイントボーナス",
		 "チケットボーナス"
	};

	// カード一覧ゲージ
	enum GAUGE_EXP
	{
		NOW_GAUGE,
		ADD_GAUGE
	}

	// カード一覧ソート昇順降順
	static string[] SORT_MODE_OPTIONS = new string[] {
		"降順",                                 // SORT_MODE.DESC
	    "昇順",                                 // SORT_MODE.ASC
	};

#endregion

	/// <summary>
	/// Divisor for scroll-bar jumps: one WrapContent pass runs per ten item widths of movement.
	/// </summary>
	static readonly int WARP_CONTENT_NUM = 10;

	// 一覧表示用変数
	private List<ThumbnailInfo> mThumbnailInfoList = new List<ThumbnailInfo>();

	// 選択情報用変数
	private SelectCardInfo mSelectCardInfo = new SelectCardInfo();


	/// <summary>
	/// The seven column containers found in Init; UIWrapContent moves them along the strip and
	/// reports which column each one now shows.
	/// </summary>
	private ThumbnailContainer[] mThumbnailObjList;

	/// <summary>
	/// False only during scroll-bar jumps, so that intermediate wraps skip repainting.
	/// </summary>
	private bool m_IsInitializeItem = true;

	public void SetCardDetailDispParent(Transform _parent)
	{
		mCardDetailDispParent = _parent;
	}
	/// <summary>
	/// Rebuilds every slot as empty, using the current LIST_LENGTH.
	/// </summary>
	public void ResetSelect()
	{
		mSelectCardInfo.Reset();
	}
	public MODE CurrentMode
	{
		get { return kMode;}
	}

	/****************************************************/
	/* MonoBehaviour関数
	/****************************************************/
	void Awake()
	{
	}

    /// <summary>
    /// Sets the sell-mode cap and raises MAX_SELECT_NUM_ALL to match when the new cap exceeds it,
    /// never lowering it, so slot lists stay large enough. Example: num 20 raises the total from 10
    /// to 20, while num 5 leaves it at 10 and only lowers the BUY_MULTIPLE cap.
    /// </summary>
    public static void SetMaxBuyMultipleNum( int num )
    {
        if ( num > MAX_SELECT_NUM_ALL ) {
            MAX_SELECT_NUM_ALL = num;
        }
        MAX_SELECT_NUM [(int)MODE.BUY_MULTIPLE] = num;
    }

   /// <summary>
   /// When the list fits on exactly one page, each enable snaps the panel back to its origin and
   /// stops any leftover drift.
   /// </summary>
   void OnEnable()
    {
		if (mMaxPageNo == 1)
		{
			BasePanel.transform.localPosition = Vector3.zero;
			BasePanel.clipOffset = Vector2.zero;
			BaseScrollView.currentMomentum = Vector3.zero;
		}
    }

    void Start()
   {

   }

	/****************************************************/
	/* ゲームシーン初期化関数
	/****************************************************/
	public void Init()
	{
		// Initは Enabled = false で実行されることがあるので、
		bool bkActive = gameObject.activeInHierarchy;
		// Turned on for the setup and restored to the saved state further down, after the
		// containers are initialised and the wrap callback is hooked.
		gameObject.SetActive( true );
		// コンポーネント取得
		mSceneTitleLabel				= HeaderFrame.transform.SafeFind( "TitleLabelFrame/Label" ).GetSafeComponent<UILabel>();
        mSceneInfoLabel = HeaderFrame.transform.SafeFind( "InfoLabel" ).GetSafeComponent<UILabel>();

		// One footer frame per mode; Setting turns all of them off and then enables the one for
		// the chosen mode.
		mSettingDeckChgFrame			= FooterFrame.transform.SafeFind( "SettingDeckChgFrame" ).gameObject;
		mSettingAwakeChgBaseFrame		= FooterFrame.transform.SafeFind( "SettingAwakeChgBaseFrame" ).gameObject;
		mSettingMergChgBaseFrame		= FooterFrame.transform.SafeFind( "SettingMergChgBaseFrame" ).gameObject;
		mSettingMergChgTgtFrame			= FooterFrame.transform.SafeFind( "SettingMergChgTgtFrame" ).gameObject;
		mSettingTableShowFrame			= FooterFrame.transform.SafeFind( "SettingTableShowFrame" ).gameObject;
		mSettingBuyChgBaseFrame			= FooterFrame.transform.SafeFind( "SettingBuyChgBaseFrame" ).gameObject;
		mSortModeLabel					= SortModeFrame.transform.SafeFind( "Container/_Label" ).GetComponent<UILabel>();
		
		{
			// On the first Init kSortMode is still its default NONE, so the descending label
			// shows, which matches the DESC set further down.
			if( kSortMode == SORT_MODE.ASC ){
				mSortModeLabel.text	= "昇順";
			}
			else{
				mSortModeLabel.text	= "降順";
			}
		}

		// 値初期化
		mPageNo = 0;



		// サムネイルオブジェクト生成
		mThumbnailObjList = Enumerable.Range( 0, TILE_SIZE_WIDTH ).Select( i => CardListTable.transform.Find( "Container/" + i ).GetComponent<ThumbnailContainer>() ).ToArray();
        // Containers are fetched by the names 0 to 6 under Container. Each one builds its
        // thumbnails from the prefab, and every thumbnail reports taps back to this object through
        // CardThumbnailInterface.
        for ( int _cnt = 0; _cnt < mThumbnailObjList.Length; _cnt++ ) {
            mThumbnailObjList[_cnt].Init( CardThumbnailPrefab );
        	for ( int _index = 0; _index < mThumbnailObjList[_cnt].mCardThumbnail.Length; _index++ ) {
            	mThumbnailObjList[_cnt].mCardThumbnail[_index].SetInterface( this, null );
        	}
        }
		// UIWrapContent calls this whenever a container is moved to a new column, which is how
		// off-screen tiles get refilled.
		BaseWrapContent.onInitializeItem = this.WpOnInitializeItem;

		 // The default sort is highest performance first.
		 kSortStatus		= SORT_STATUS.PERFORMANCE;
		 kSortMode			= SORT_MODE.DESC;

		gameObject.SetActive( bkActive );

		// ソートオプションパネル
		mSortPanelCtrl = HeaderFrame.transform.SafeFind( "SortPanel" ).GetSafeComponent<SortPanelController>();

		// Copies the option names into a list for the sort panel, whose selection callback is
		// OnClickSortPanel.
		var sortList = new List<string>();
		for( int i = 0; i < SORT_STATUS_OPTIONS.Length; ++i )
		{
			sortList.Add ( SORT_STATUS_OPTIONS [i] );
		}




		mSortPanelCtrl.Setting( sortList, OnClickSortPanel );

		// スクロールバーイベント
		//---------------------
		var eve = UIEventListener.Get(ScrollBar.transform.Find("Foreground").gameObject);
		eve.onPress += OnPressScrollBar;
		//----------------------
	}


	/****************************************************/
	/* FooterPanelのラベル初期化 [SortButton]
	/****************************************************/
	public bool OnClickSortPanel( int selectIdx_)
	{
		// Panel index 0 is PERFORMANCE, enum value 1, so choosing index 1, the toughness entry,
		// yields TOUGHNESS. The list is resorted and every visible tile repainted, while the
		// footer and the selection stay untouched.
		kSortStatus	= (SORT_STATUS)(selectIdx_ + 1);
		SortCardList( ref mThumbnailInfoList, kSortStatus, kSortMode );	// 表示用リスト更新

		// テーブル表示更新 [SortButton]
		UpdateThumbnailAll();
		return true;
	}

	/// <summary>
	/// Toggles between ascending and descending, updates the label and resorts with the current
	/// key; any mode other than ASC, including NONE, becomes ASC.
	/// </summary>
	public void PressSortModeChange()
	{
		if( kSortMode == SORT_MODE.ASC ){
			kSortMode			= SORT_MODE.DESC;
			mSortModeLabel.text	= "降順";
		}
		else{
			kSortMode			= SORT_MODE.ASC;
			mSortModeLabel.text	= "昇順";
		}
		SortCardList( ref mThumbnailInfoList, kSortStatus, kSortMode );	// 表示用リスト更新

		// テーブル表示更新 [SortButton]
		UpdateThumbnailAll();
	}
	/// <summary>
	/// Fixed notice for when no card can be awakened; the caller decides when to show it.
	/// </summary>
	public void DispAwakeInfo()
	{
		mDialogCtrl.Open( "覚醒キャスト不在", "覚醒できるキャストを所持していません。",
			SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK),
			false, null,
			null, new Vector2(680.0f, 300.0f));
	}


	/****************************************************/
	/* テーブル項目設定関数
	/****************************************************/
	// カード一覧用
	public void Setting( MODE _mode, SettingData _settingData)
	{
		// Builds the whole screen for one mode: selection from the setting data, a fresh tile
		// list, per-mode markers and labels, then sorting and repainting. Each call starts from
		// new ThumbnailInfo objects, so markers from a previous mode never carry over.
		kMode = _mode;
		// A null argument behaves like empty setting data: no base card, no preselection and
		// nothing blocked.
		if( _settingData == null )
		{
			_settingData = new SettingData();
		}

		// Restores the preselected ids and the base card id, so the tiles can show cursors for
		// them.
		mSelectCardInfo.SetByList( _settingData );	// 選択覚えておくよう

		// 表示項目初期化 [Setting]
		mSettingDeckChgFrame.SetActive( false );
		mSettingAwakeChgBaseFrame.SetActive( false );
		mSettingMergChgBaseFrame.SetActive( false );
		mSettingMergChgTgtFrame.SetActive( false );
		mSettingTableShowFrame.SetActive( false );
		mSettingBuyChgBaseFrame.SetActive( false );

        // カードリストを作成 [Setting]
        // 一括表示用フラグ
        bool bLump = !(_mode == MODE.MERG_MATERIAL ||	// 強化
                        _mode == MODE.BUY_MULTIPLE );	// 売却
		// Selling and material picking need every copy as its own tile; the other modes stack
		// copies.
		CreateThumnailInfoList( bLump );

		// Set of dataIds placed in any of the player's teams. It drives the in-team marker and,
		// when selling, blocks the card.
		Hashtable deckCardHash = new Hashtable ();

        // カード所持情報は、デッキに編成しているかフラグ用に利用
		List<DeckData>	dataList = Singleton<UserStatus>.GetInstance().playerDecks;

		foreach (DeckData deckData in dataList) 
		{
			List<DeckData.DeckDetail> detailData = deckData.cardList;
			foreach (var sdata in detailData) {
				var cd = sdata.cardData;
				if( cd == null )continue;

				if (!deckCardHash.ContainsKey (cd.dataId)) {
					deckCardHash.Add (sdata.cardData.dataId, true);
				}
			}
		}

		// 選択数表示変更
		mTgtLabelList = null;
		// 覚醒済みカードID(進化カードチェック用)
		UInt64 revolCardId = 0;
		// Only the first entry of revolCardIdList is checked. A zero id counts as none, and that
		// one card gets the evolution marker in every mode that looks for it.
		bool isExistRevolCardId = false;
		if( Singleton<UserStatus>.GetInstance().playerState.revolCardIdList != null )
		{
			revolCardId = Singleton<UserStatus>.GetInstance().playerState.revolCardIdList[0];

			if( 0 < revolCardId )
			{
				isExistRevolCardId = true;
			}
		}

		switch(kMode)
		{
			case MODE.DECK_SINGLE:
			case MODE.DECK_MULTIPLE:
        		mSceneTitleLabel.text	= "チーム編成";
				mSceneInfoLabel.text	= "キャストを選択してください";
				mTgtLabelList			= DeckChgLabelList;
				mSettingDeckChgFrame.SetActive( true );

				for( int i = 0; i < mThumbnailInfoList.Count; i++ )
				{
					ThumbnailInfo data = mThumbnailInfoList[i];
					UInt64 cardDataId = data.m_cardData.dataId;

					// 選択不可フラグ
					if( _settingData.mUnSelectCardIdList.Contains(cardDataId) )
					{
						data.m_isUnSelect = true;
					}
					if(isExistRevolCardId && cardDataId == revolCardId )
					{
						data.m_dispEvolution = true;
					}
				}

				if( kMode == MODE.DECK_SINGLE )
				{
					// Remembers the first empty slot; every tap in DECK_SINGLE writes into this
					// one slot and replaces whatever was there.
					mSelectCardInfo.mFirstSpaceIndex = mSelectCardInfo.GetSpece();	
				}
				
				break;
			case MODE.MERG_BASE:
				{
					mSceneTitleLabel.text = "強化レッスン";
					mSceneInfoLabel.text = "強化レッスンするキャストを選択してください";
					mSettingMergChgBaseFrame.SetActive(true);
				}
				// Base picking blocks only the listed ids and shows cursors for the current
				// selection.
				for (int i = 0; i < mThumbnailInfoList.Count; i++)
				{
					ThumbnailInfo data = mThumbnailInfoList[i];
					UInt64 cardDataId = mThumbnailInfoList[i].m_cardData.dataId;
					
					// 選択不可フラグ
					if (_settingData.mUnSelectCardIdList.Contains(cardDataId))
					{
						data.m_isUnSelect = true;
					}

					if (deckCardHash.ContainsKey(cardDataId))
					{
						// 重複フラグ
						data.m_dispJoin = false;	// ベースはOK
					}


					if(isExistRevolCardId && cardDataId == revolCardId )
					{
						data.m_dispEvolution = true;
					}

					// カーソルを表示するカードかどうか
					if( mSelectCardInfo.Contains(cardDataId) )
					{
						data.m_dispCursor = true;
					}
				}

				mTgtLabelList			= MergChgBaseLabelList;

				break;
			case MODE.MERG_MATERIAL:
				{
					mSceneTitleLabel.text = "強化レッスン";
					mSceneInfoLabel.text = "強化レッスン相手を選択してください";
					mSettingMergChgTgtFrame.SetActive(true);
					// The tweens are fetched only here; RenewMergMaterialEx uses them, so it
					// relies on this mode having been set up first.
					mScaleTween = new TweenScale[2];
					mScaleTween[0] = LvUpFrame.GetComponent<TweenScale>();
					mScaleTween[1] = SkillLvUpFrame.GetComponent<TweenScale>();
				}
				// A material tile is blocked when it is in mUnSelectCardIdList, locked, of an
				// awake- or limit-only card type, in the REVOL awake state, or a private-mode
				// cast. Any one reason is enough, and team members are only marked, not blocked.
				for (int i = 0; i < mThumbnailInfoList.Count; i++)
				{
					ThumbnailInfo data = mThumbnailInfoList[i];
					UInt64 cardDataId = data.m_cardData.dataId;

					// 選択不可フラグ
					if (_settingData.mUnSelectCardIdList.Contains(cardDataId))
					{
						data.m_isUnSelect = true;
						// ベースに設定するカードのみ ベースデータIdフラグを表示する（重複して表示しない）
						if( _settingData.mBaseCardDataId == cardDataId )
						{
							data.m_dispBaseFrame = true;
						}
					}
					if (deckCardHash.ContainsKey(cardDataId))
					{
						// 重複フラグ
						data.m_dispJoin = true;
					}

					// ロックされているカードかどうか
					if( data.m_cardData.isLock == (int)CardData.LOCK.LOCK )
					{
						data.m_isUnSelect = true;
					}

					if( data.m_cardData.cardType == CardData.CARD_TYPE.AWAKE_ONLY ||
						data.m_cardData.cardType == CardData.CARD_TYPE.LIMIT_ONLY ||
					    data.m_cardData.cardType == CardData.CARD_TYPE.AWAKE_LIMIT)
					{
						data.m_isUnSelect = true;
					}


					if(isExistRevolCardId && cardDataId == revolCardId )
					{
						data.m_dispEvolution = true;
					}

					if( data.m_cardData.AwakeState == CardData.AWAKE_STATE.REVOL )
					{
						data.m_isUnSelect = true;
					}

					// プラベモードキャストは素材にできない
					if( data.m_cardData.IsPrivateModeCast() )
					{
						data.m_isUnSelect = true;
					}

					// カーソルを表示するカードかどうか
					if( mSelectCardInfo.Contains(cardDataId) )
					{
						data.m_dispCursor = true;
					}
				}

				mTgtLabelList			= MergChgTgtLabelList;

				break;
			case MODE.AWAKE_BASE:
				{
					mSceneTitleLabel.text = "特別レッスン";
					mSceneInfoLabel.text = "特別レッスンするキャストを選択してください";
					mSettingAwakeChgBaseFrame.SetActive(true);
				}
				// Base selection for awakening marks team members and the current pick. The
				// ContainerBg child of the shared footer frame is hidden for this step and shown
				// again in AWAKE_MATERIAL.
				for (int i = 0; i < mThumbnailInfoList.Count; i++)
				{
					ThumbnailInfo data = mThumbnailInfoList[i];
					UInt64 cardDataId = data.m_cardData.dataId;

					// 選択不可フラグ
					if (_settingData.mUnSelectCardIdList.Contains(cardDataId))
					{
						data.m_isUnSelect = true;
					}

					if (deckCardHash.ContainsKey(cardDataId))
					{
						// 重複フラグ
						data.m_dispJoin = true;
					}

					// カーソルを表示するカードかどうか
					if( mSelectCardInfo.Contains(cardDataId) )
					{
						data.m_dispCursor = true;
					}

					if(isExistRevolCardId && cardDataId == revolCardId )
					{
						data.m_dispEvolution = true;
					}
				}
				((mSettingAwakeChgBaseFrame.transform.Find("ContainerBg").gameObject)).SetActive(false);
				mTgtLabelList			= AwakeChgBaseLabelList;

				break;
			case MODE.AWAKE_MATERIAL:
				{
					mSceneTitleLabel.text = "特別レッスン";
					mSceneInfoLabel.text = "特別レッスン相手を選択してください";
					mSettingAwakeChgBaseFrame.SetActive(true);
				}

				// The base card is looked up once here for the limit-break check below.
				CardData baseData = Singleton<UserStatus>.GetInstance().GetCardData(_settingData.mBaseCardDataId); // 一応避けとく
				for (int i = 0; i < mThumbnailInfoList.Count; i++)
				{
					ThumbnailInfo data = mThumbnailInfoList[i];
					UInt64 cardDataId = mThumbnailInfoList[i].m_cardData.dataId;

					// 選択不可フラグ
					if (_settingData.mUnSelectCardIdList.Contains(cardDataId))
					{
						data.m_isUnSelect = true;
						// ベースに設定するカードのみ ベースデータIdフラグを表示する（重複して表示しない）
						if( _settingData.mBaseCardDataId == cardDataId )
						{
							data.m_dispBaseFrame = true;
						}
					}

					if(isExistRevolCardId && cardDataId == revolCardId )
					{
						data.m_dispEvolution = true;
					}

					// A partner gets the limit-break marker only when IsAwakeEnableCard accepts
					// the pair and at least one of the two already has an awake count above zero.
					// For example, base 0 with partner 1 is marked, but 0 with 0 is not.
					if( CardMain.IsAwakeEnableCard( baseData, data.m_cardData, null ) )
					{
						// 限界突破フラグ
						if( baseData.awake > 0 || data.m_cardData.awake > 0 )
						{
							data.m_dispLimitBreak = true;
						}
					}

					// 所持デッキに入力してるカードは重覆フラグ表示
					if( deckCardHash.ContainsKey(cardDataId) )
					{
						// 重複フラグ
						data.m_dispJoin = true;
					}
					
					// ロックされているカードかどうか
					if( data.m_cardData.isLock == (int)CardData.LOCK.LOCK )
					{
						data.m_isUnSelect = true;
					}

					// カーソルを表示するカードかどうか
					if( mSelectCardInfo.Contains(cardDataId) )
					{
						data.m_dispCursor = true;
					}
				}
				((mSettingAwakeChgBaseFrame.transform.Find("ContainerBg").gameObject)).SetActive(true);
				mTgtLabelList			= AwakeChgBaseLabelList;

				break;
			case MODE.BUY_MULTIPLE:
				{
					mSceneTitleLabel.text	= "キャスト退団";
					mSceneInfoLabel.text	= "退団させたいキャストを選択してください";
					mSettingBuyChgBaseFrame.SetActive(true);
				}
				// カード退団
				for (int i = 0; i < mThumbnailInfoList.Count; i++)
				{
					ThumbnailInfo data = mThumbnailInfoList[i];
					UInt64 cardDataId = mThumbnailInfoList[i].m_cardData.dataId;

					// 重複フラグは、所持デッキからデータを参照する
					if( deckCardHash.ContainsKey(cardDataId) )
					{
						// 重複フラグ
						data.m_dispJoin = true;
						data.m_isUnSelect = true;
					}

					// ロックされているカードかどうか
					if( data.m_cardData.isLock == (int)CardData.LOCK.LOCK )
					{
						data.m_isUnSelect = true;
					}

					// カーソルを表示するカードかどうか
					if( mSelectCardInfo.Contains(cardDataId) )
					{
						data.m_dispCursor = true;
					}

					if(isExistRevolCardId && cardDataId == revolCardId )
					{
						data.m_dispEvolution = true;
					}

					// プラベモードキャストは売却できない
					if( data.m_cardData.IsPrivateModeCast() )
					{
						data.m_isUnSelect = true;
					}
				}
				mTgtLabelList			= BuyMultipleLabelList;

				break;
			case MODE.CARD_LIST:
				{
					mSceneTitleLabel.text	= "キャスト一覧";
					mSceneInfoLabel.text	= "キャストをタップすると詳細が確認できます";
					mSettingTableShowFrame.SetActive( true );
				}

				// The browse list only shows markers; nothing is blocked because taps open the
				// detail view.
				for( int i = 0; i < mThumbnailInfoList.Count; i++ )
				{
					ThumbnailInfo data = mThumbnailInfoList[i];
					UInt64 cardDataId = mThumbnailInfoList[i].m_cardData.dataId;

                    if ( deckCardHash.ContainsKey( cardDataId ) )
                    {
						// 重複フラグ
						data.m_dispJoin = true;
					}
					if(isExistRevolCardId && cardDataId == revolCardId )
					{
						data.m_dispEvolution = true;
					}
				}
				mTgtLabelList			= TableShowLabelList;
				break;
			// Picture-book mode sets no labels, so mTgtLabelList stays null and the footer update
			// below is skipped.
			case MODE.PICTORIAL:

				break;
		}


		// テーブル下情報を初期化 [Setting]
		if( mTgtLabelList != null )
		{
			// Footer values come from the restored selection, so this must follow SetByList.
			RenewFooterInfo ();
		}

		// ソート [Setting]
		SortCardList( ref mThumbnailInfoList, kSortStatus, kSortMode );

		// 表示を更新 [Setting]
		UpdateThumbnailInfoByNumberIcon();
		// Sorting runs before the repaint so that tile n shows the nth sorted entry, and the
		// numbering badges are set first so they appear on the first draw.
		UpdateThumbnailAll();
		// Recomputes the page count and scroll extent for the new list size.
		UpdateScrollView();
		SetDecideBtn( kMode, IsCardDecide() );
	}

	/// <summary>
	/// Rebuilds mThumbnailInfoList from the player's stock. With isLump true, cards whose master
	/// entry has stock_flg set are grouped by mstId into one tile, represented by the group's first
	/// card, whose stockDataIdList holds every copy's dataId. Each other card gets a one-element
	/// list of its own id. Example: three copies of one stocked mstId become one tile with three
	/// ids. These lists are written onto the CardData objects themselves.
	/// </summary>
	void CreateThumnailInfoList( bool isLump )
	{
		mThumbnailInfoList.Clear();
		// ★カードリストを作成
		MasterStatus masterStatus = Singleton<MasterStatus>.GetInstance();
		//　一括表示の有無によって分別したリストを作成、表示系に使うリストは「Table」系に名称変更
		var groups = Singleton<UserStatus>.GetInstance().cardStock
			.ToLookup( (data) => { return (isLump && masterStatus.GetCardMst(data.mstId).stock_flg); } );


		// 個別表示
		List<CardData> nonLump = groups[false].ToList();
		// With isLump false the lookup key is always false, so every card lands in this group.
		foreach (CardData data in nonLump)
		{
			ThumbnailInfo info = new ThumbnailInfo();
			info.m_cardData = data;
			data.stockDataIdList = new List<UInt64> { data.dataId };
			mThumbnailInfoList.Add(info);
		}
		
		// 一括表示
		var lump = groups[true]
			.GroupBy( x => x.mstId );
		
		foreach (var group in lump)
		{
			CardData data = group.First ();
			data.stockDataIdList = group.Select (cd => cd.dataId).ToList ();
			ThumbnailInfo info = new ThumbnailInfo();
			info.m_cardData = data;
			mThumbnailInfoList.Add(info);
		}

	}

	/// <summary>
	/// Stores the team's current totals; RenewDeckInfo shows the selection's totals as a difference
	/// from these, so call this before Setting in the deck modes.
	/// </summary>
	public void SettingDeckParam( int _performance, int _toughness )
	{
		kHoldPerformance	= _performance;
		kHoldToughness		= _toughness;
	}

	/****************************************************/
	/* ラベル更新
	/****************************************************/

	// [RenewFooterInfo ]
	void RenewCardInfo()
	{
		// Shows the card in the first selection slot. When that slot is empty or its id has no
		// tile, only the owned count and the cap get real values, and the level, stat and skill
		// labels show placeholders.
		UInt64 _cardDataId = mSelectCardInfo.GetByOnce();
		ThumbnailInfo info = mThumbnailInfoList.Find( item => { return _cardDataId == item.m_cardData.dataId; } );
		String _stockPlayerCnt = Singleton<UserStatus>.GetInstance().GetCardStockCount().ToString();
		
		if( info == null )
		{
			// The placeholder branch walks the label array by index and casts each index to
			// LABEL_LIST_ID; labels past SKL_LV keep their text.
			for( int i = 0; i < mTgtLabelList.Length; i++ ){
				if( mTgtLabelList[i] == null ){continue;}

				switch( (LABEL_LIST_ID)i ){
				case LABEL_LIST_ID.HAVE_NOW:
					mTgtLabelList[i].text	= _stockPlayerCnt;
					break;
				case LABEL_LIST_ID.HAVE_MAX:
					mTgtLabelList[i].text	= Singleton<UserStatus>.GetInstance().playerState.getCardMax().ToString();
					break;
				case LABEL_LIST_ID.LV_NOW:
					mTgtLabelList[i].text	= "---";
					break;
				case LABEL_LIST_ID.LV_MAX:
					mTgtLabelList[i].text	= "---";
					break;
				case LABEL_LIST_ID.PERFORM:
					mTgtLabelList[i].text	= "-------";
					break;
				case LABEL_LIST_ID.STAMINA:
					mTgtLabelList[i].text	= "-------";
					break;
				case LABEL_LIST_ID.SKL_NAME:
					mTgtLabelList[i].text	= "なし";
					break;
				case LABEL_LIST_ID.SKL_LV:
					mTgtLabelList[i].text	= "(Lv.--)";
					break;
				}

			}
		}
		else
		{
			CardData tgtData = info.m_cardData;
			CardData.Skill skillData = null;
			// Only the first skill is shown, and a card without skills shows the no-skill
			// placeholder.
			if( tgtData.skill != null && tgtData.skill.Count > 0 )
			{
				skillData = tgtData.skill[0];	// 初期スキル
			}
			
			if( mTgtLabelList[(int)LABEL_LIST_ID.HAVE_NOW] != null )
			{
				mTgtLabelList[(int)LABEL_LIST_ID.HAVE_NOW].text		= _stockPlayerCnt;
			}
			if( mTgtLabelList[(int)LABEL_LIST_ID.HAVE_MAX] != null )
			{
				mTgtLabelList[(int)LABEL_LIST_ID.HAVE_MAX].text		= Singleton<UserStatus>.GetInstance().playerState.getCardMax().ToString();
			}
			if( mTgtLabelList[(int)LABEL_LIST_ID.LV_NOW] != null )
			{
				mTgtLabelList[(int)LABEL_LIST_ID.LV_NOW].text		= tgtData.levelNum.ToString();
			}
			if( mTgtLabelList[(int)LABEL_LIST_ID.LV_MAX] != null )
			{
				mTgtLabelList[(int)LABEL_LIST_ID.LV_MAX].text		= tgtData.levelMax.ToString();
			}
			if( mTgtLabelList[(int)LABEL_LIST_ID.PERFORM] != null )
			{
				mTgtLabelList[(int)LABEL_LIST_ID.PERFORM].text		= tgtData.performance.ToString();
			}
			if( mTgtLabelList[(int)LABEL_LIST_ID.STAMINA] != null )
			{
				mTgtLabelList[(int)LABEL_LIST_ID.STAMINA].text		= tgtData.toughness.ToString();
			}
			if( mTgtLabelList[(int)LABEL_LIST_ID.SKL_NAME] != null )
			{
				if( skillData != null ){
					mTgtLabelList[(int)LABEL_LIST_ID.SKL_NAME].text		= skillData.name;
					mTgtLabelList[(int)LABEL_LIST_ID.SKL_LV].text		= "(Lv." + skillData.level.ToString() + ")";
				}
				else {
					mTgtLabelList[(int)LABEL_LIST_ID.SKL_NAME].text		= "なし";
					mTgtLabelList[(int)LABEL_LIST_ID.SKL_LV].text		= "(Lv.--)";
				}
			}
		}
	}

	// [RenewFooterInfo ]
	int		kHoldPerformance;
	int		kHoldToughness;
	/// <summary>
	/// Sums performance and toughness over every selection slot that maps to a tile, with empty
	/// slots contributing nothing. It then shows each total and its difference from the held team
	/// values set by SettingDeckParam.
	/// </summary>
	void RenewDeckInfo()
	{
		//----------------------
		// パフォーマンス
		// タフネス
		//----------------------
		int _totalPerformance	= 0;
		int _totalToughness		= 0;
		for( int i = 0; i < (int)SelectCardInfo.LIST_LENGTH; i++ )
		{
			UInt64 _dataId = mSelectCardInfo.GetByIndex( i );
			ThumbnailInfo info = mThumbnailInfoList.Find( item => { return (item.m_cardData.dataId == _dataId); } );
			if( info != null )
			{
				_totalPerformance	+= info.m_cardData.performance;
				_totalToughness		+= info.m_cardData.toughness;
			}
		}
		if( mTgtLabelList[(int)LABEL_LIST_ID.PERFORM] != null )
		{
			mTgtLabelList[(int)LABEL_LIST_ID.PERFORM].text	= "" + _totalPerformance;
		}
		if( mTgtLabelList[(int)LABEL_LIST_ID.STAMINA] != null )	
		{
			mTgtLabelList[(int)LABEL_LIST_ID.STAMINA].text	= "" + _totalToughness;
		}

		//----------------------
		// 総合パフォーマンスUP
		// 総合タフネスUP	
		//----------------------
		if( mTgtLabelList[(int)LABEL_LIST_ID.PERFORM_UP] != null )
		{
			UILabel label = mTgtLabelList[(int)LABEL_LIST_ID.PERFORM_UP];
			// A positive difference gets an up arrow and orange text, a negative one a down arrow
			// and blue text; zero keeps the zeroed array, giving black text with no arrow.
			// Example: a total of 12000 against a held 11500 shows ↑ 500.
			int _calcValue			= _totalPerformance	- kHoldPerformance;
			float[] colorValues		= new float[3];
			string prefex = string.Empty;
			if( _calcValue > 0 )
			{
				colorValues			= new float[]{255f,153f,0f};
				prefex = "↑ ";
			}
			if( _calcValue < 0 )
			{
				colorValues			= new float[]{0f,160f,255f};
				prefex = "↓ ";
			}
			label.text			= prefex + _calcValue;
			label.color			= new Color ( colorValues[0]/255.0f, colorValues[1]/255.0f, colorValues[2]/255.0f );
		}
		if( mTgtLabelList[(int)LABEL_LIST_ID.STAMINA_UP] != null )
		{
			UILabel label = mTgtLabelList[(int)LABEL_LIST_ID.STAMINA_UP];
			int _calcValue			= _totalToughness	- kHoldToughness;
			float[] colorValues		= new float[3];
			string prefex = string.Empty;
			if( _calcValue > 0 )
			{
				colorValues			= new float[]{255f,153f,0f};
				prefex = "↑ ";
			}
			if( _calcValue < 0 )
			{
				colorValues			= new float[]{0f,160f,255f};
				prefex = "↓ ";
			}
			label.text			= prefex + _calcValue;
			label.color			= new Color ( colorValues[0]/255.0f, colorValues[1]/255.0f, colorValues[2]/255.0f );
		}
	}

	// [RenewFooterInfo ]
	void RenewMergMaterial() // 素材数
	{
		// 選択数所持数
		if( mTgtLabelList[(int)LABEL_LIST_ID.SELECT_NUM] != null ){
			// Shows how many material slots are filled, against the MERG_MATERIAL cap of 10.
			mTgtLabelList[(int)LABEL_LIST_ID.SELECT_NUM].text	= "" + mSelectCardInfo.GetEnableSelectNum();
		}
		if( mTgtLabelList[(int)LABEL_LIST_ID.SELECT_MAX] != null ){
			mTgtLabelList[(int)LABEL_LIST_ID.SELECT_MAX].text	= "" + MAX_SELECT_NUM[(int)MODE.MERG_MATERIAL];
		}
	}

	// [RenewFooterInfo ]
	void RenewMergMaterialEx() // 素材数
	{
		// Previews the lesson result for the base chosen earlier. The base comes from
		// mBaseCardDataId and must be present in the tile list; every filled slot's card becomes a
		// material.
		CardData bData = mThumbnailInfoList.Find( item=>{ return item.m_cardData.dataId == mSelectCardInfo.mBaseCardDataId; } ).m_cardData;
		List<CardData>	materialCardList = new List<CardData>();
		for( int i = 0; i < (int)SelectCardInfo.LIST_LENGTH; i++ )
		{
			UInt64 _dataId = mSelectCardInfo.GetByIndex( i );
			ThumbnailInfo info = mThumbnailInfoList.Find( item => { return (item.m_cardData.dataId == _dataId); } );
			if( info != null )
			{
				materialCardList.Add( info.m_cardData );
			}
		}
		
		// The loop below reads the whole part of this value as levels gained and the fraction as
		// gauge progress.
		float _percent = CardMainCalcUtil.GetMergLevelAndPercent( bData, materialCardList );
		//------------------------
		// 強化計算
		//------------------------
		int _addLevelUp		= 0;
		// Peels off one level per whole unit and stops once base level plus gain reaches the cap.
		// Example: 2.4 at level 10 of 40 gives 2 levels with 0.4 left, while 1.7 at level 39 of 40
		// stops after one level with 0.7 left.
		if( _percent >= 1 ){
			while( _percent >= 1 ){
				_percent--;
				_addLevelUp++;
				if( _addLevelUp + bData.levelNum >= bData.levelMax ){
					break;
				}
			}	
		}
		else{
			// Without a level-up, the value is rescaled to the part of the bar after current
			// experience. Example: 30 of 100 experience gives a base of 0.3, so 0.65 becomes (0.65
			// − 0.3) / 0.7 = 0.5. At max level the preview is 0.
			if( bData.levelNum < bData.levelMax  ){
				float _basePer = bData.expMax > 0 ? (float)bData.expNum / (float)bData.expMax : 0f;
				_percent		= (_percent - _basePer)/(1 - _basePer);
			}
			else{
				_percent = 0f;
			}
		}
		// ゲージの計算
		Transform _barBefore= GaugeExpList[(int)GAUGE_EXP.NOW_GAUGE];
		Transform _barAfter	= GaugeExpList[(int)GAUGE_EXP.ADD_GAUGE];
		// The current-experience bar is hidden and only the preview bar is scaled, clamped to full
		// width at 1.
		_barBefore.gameObject.SetActive( false );
		_barAfter.gameObject.SetActive( true );
		float _nowBar		= bData.expMax > 0 ? (float)bData.expNum / (float)bData.expMax : 0;
		float _addBar		= _percent;
		_barAfter.localScale	= new Vector3( _addBar < 1.0f ? _addBar : 1.0f, _barAfter.localScale.y, _barAfter.localScale.z );

		// Lvアップ表示
		if( _addLevelUp > 0 ){
			LvUpFrame.SetActive( true );
			LvUpNumber[0].gameObject.SetActive( true );
			ChangeSprite( LvUpNumber[0], "cast_num_"+(_addLevelUp%10) );
			if ( _addLevelUp>= 10 ) {
				LvUpNumber[1].gameObject.SetActive( true );
				ChangeSprite( LvUpNumber[1], "cast_num_"+(_addLevelUp/10%10) );
				if( _addLevelUp >= 100 ){
					LvUpNumber[2].gameObject.SetActive( true );
					ChangeSprite( LvUpNumber[2], "cast_num_"+(_addLevelUp/100%10));
				}	
				else{
					LvUpNumber[2].gameObject.SetActive( false );
				}	
			}
			else{
				LvUpNumber[1].gameObject.SetActive( false );
				LvUpNumber[2].gameObject.SetActive( false );
			}
			// Replays the pop only when the count differs from the last preview.
			if( kAddLevelUp != _addLevelUp )
			{
				mScaleTween[0].ResetToBeginning();
				mScaleTween[0].PlayForward();
			}
		}
		else{
			LvUpFrame.SetActive( false );
		}
		kAddLevelUp = _addLevelUp;

		//------------------------
		// スキル計算
		//------------------------
		float skillUpAfterValue			= CardMainCalcUtil.GetMergSkill( bData, materialCardList );

		// Skill percentages above 100 are shown as 100 in red; all others are shown in black.
		Color colorCt = Color.black;
		if (skillUpAfterValue > 100f) {
			colorCt = Color.red;
			skillUpAfterValue = 100f;
		}
		SkillLvUpFrame.transform.FindChild("LabelSklLv").GetComponent<UILabel>().color = colorCt;
		SkillLvUpFrame.transform.FindChild("LabelSklPercent").GetComponent<UILabel>().color = colorCt;
		UILabel skillPercentLabel = MergChgTgtLabelList [(int)LABEL_LIST_ID.SKL_PERCENT];
		string num_string = skillUpAfterValue.ToString();
		// Comparing the new text with the label avoids replaying the tween when the value is
		// unchanged. This label comes from MergChgTgtLabelList directly, not from mTgtLabelList.
		if (!num_string.Equals (skillPercentLabel.text)) {
			skillPercentLabel.text = num_string;
			mScaleTween[1].ResetToBeginning();
			mScaleTween[1].PlayForward();
		}
		
	}
	/// <summary>
	/// Shows the gacha points and tickets the selected cards would give, plus the selected count
	/// against the sell cap.
	/// </summary>
	void RenewBuyMultiple() // 売却ポイント、売却チケット、素材数
	{
		int _addGacha		= 0;
		int _addTicket		= 0;
		bool _isHaveRare	= false;	// レア度(★3以上)のカードが含まれているか（確認用）
		CalcBuyInfo( ref _addGacha, ref _addTicket, ref _isHaveRare, false );	// 売却処理（加算）
		
		// タグ付け変更
		if( mTgtLabelList[(int)LABEL_LIST_ID.GACHA_UP] != null ){
			mTgtLabelList[(int)LABEL_LIST_ID.GACHA_UP].text=	"" + _addGacha;
		}
		if( mTgtLabelList[(int)LABEL_LIST_ID.TICKET_UP] != null ){
			mTgtLabelList[(int)LABEL_LIST_ID.TICKET_UP].text=	"" + _addTicket;
		}
		
		// 選択数、所持数
		if( mTgtLabelList[(int)LABEL_LIST_ID.SELECT_NUM] != null ){
			mTgtLabelList[(int)LABEL_LIST_ID.SELECT_NUM].text	= "" + mSelectCardInfo.GetEnableSelectNum();
		}
		if( mTgtLabelList[(int)LABEL_LIST_ID.SELECT_MAX] != null ){
			mTgtLabelList[(int)LABEL_LIST_ID.SELECT_MAX].text	= "" + MAX_SELECT_NUM[(int)MODE.BUY_MULTIPLE];
		}
	}
	// [RenewFooterInfo ]
	void RenewFooterInfo()
	{
		// Nothing is refreshed when Setting chose no label array. Otherwise every mode shows the
		// single-card info first, and only the deck, material and sell modes add their totals.
		if( mTgtLabelList == null )
		{
			return;
		}
		switch( kMode )
		{
		case MODE.DECK_SINGLE:
		case MODE.DECK_MULTIPLE:
			RenewCardInfo();
			RenewDeckInfo();
			break;
		case MODE.MERG_MATERIAL:
			RenewCardInfo();
			RenewMergMaterial();
			RenewMergMaterialEx();
			break;
		case MODE.BUY_MULTIPLE:
			RenewCardInfo();
			RenewBuyMultiple();
			break;
		default:
			RenewCardInfo();
			break;
		}
	}

	/// <summary>
	/// Returns the UILabel on the named child, or null when either the object or the child is
	/// missing.
	/// </summary>
	UILabel GetUILabelComponet( GameObject _obj, string _name )
	{
		UILabel returnLabel = null;
		if( _obj != null )
		{
			Transform _trans = _obj.transform.Find( _name );

			if( _trans != null )
			{
				returnLabel = _trans.gameObject.GetComponent<UILabel>();
			}
		}
		return returnLabel;
	}


	/****************************************************/
	/* カード選択管理
	/****************************************************/
	public List<UInt64> GetCardDataIdList()
	{
		// Collects filled slots in slot order and skips empty ones. With DECK_MULTIPLE's fixed
		// slots, a gap shifts later ids down in the result, so a list index need not equal the
		// slot number.
		List<UInt64> cardDataIdList = new List<UInt64>();
		for( int i = 0; i < (int)SelectCardInfo.LIST_LENGTH; i++ ){
			UInt64 _data = mSelectCardInfo.GetByIndex( i );
			if( _data != SelectCardInfo.INVALID_ID){
				cardDataIdList.Add( _data );
			}
		}
		return cardDataIdList;
	}

	public UInt64 GetCardDataIdBySelect()
	{
		// Reads the first slot, as used by the single-pick modes; it returns 0 when nothing is
		// chosen.
		return mSelectCardInfo.GetByOnce();
	}

/************************************************/
	private void UpdateScrollView()
	{
		UIScrollView _scrollView = CardListTable.GetComponent<UIScrollView>();
		// The page count is Count / 14 rounded up: 30 cards give (2 + 1) × 14 = 42, hence 3 pages,
		// while 28 cards give 3 minus one, so 2 pages. The current page is then pulled back inside
		// the new range.
		int _pageTotal = (mThumbnailInfoList.Count / PAGE_TILE_NUM + 1) * PAGE_TILE_NUM;
		mMaxPageNo = _pageTotal / PAGE_TILE_NUM;
		if (mThumbnailInfoList.Count % PAGE_TILE_NUM == 0)
		{
			mMaxPageNo--;
		}
		if( mPageNo >= mMaxPageNo )
		{
			mPageNo = mMaxPageNo - 1;
		}
		// Toggling the table off and on reruns the disable and enable handlers of its components.
		CardListTable.SetActive( false );
		CardListTable.SetActive( true );
		// With a single page the view is reset and disabled here; otherwise scrolling follows
		// Update's check for more than 14 cards.
		if (mMaxPageNo <= 1)
		{
			_scrollView.ResetPosition();
			_scrollView.enabled = false;
		}

		// Bar size is one page's 14 cards as a share of the list, so 30 cards give about 0.47. The
		// scroll extent is the column count beyond the seven visible ones times the column width:
		// 30 cards make 15 columns, 8 extra, so 1096 pixels.
		ScrollBar.barSize	= 14.0f / mThumbnailInfoList.Count;
		mPanelSizeWidth		= DRAW_SIZE_WIDTH * (((mThumbnailInfoList.Count+1) / (TILE_SIZE_HEIGHT)) - TILE_SIZE_WIDTH);

	}

	/// <summary>
	/// Fills the small value line under each thumbnail to match the current sort key; performance
	/// is also shown for the team, attribute and date sorts.
	/// </summary>
	private void SettingValueStatus(CardThumbnail cardThumb, CardData data)
	{
		// コラム情報更新
		switch( kSortStatus )
		{
		case SORT_STATUS.PERFORMANCE:
		case SORT_STATUS.TEAM:
		case SORT_STATUS.MUSIC:
		case SORT_STATUS.DANCE:
		case SORT_STATUS.STORY:
        case SORT_STATUS.CREATE_DATE:
			cardThumb.SetValueStatus( data.performance.ToString(), true );
			break;
		case SORT_STATUS.TOUGHNESS:
			cardThumb.SetValueStatus( data.toughness.ToString(), true );
			break;
		case SORT_STATUS.SKILL_LV:
			{
				// Cards without skills show a text placeholder instead of a level.
				string skl = "スキルなし";
				if( data.skill != null && data.skill.Count > 0 )
				{
					skl	= data.skill[0].level.ToString();
				}
				cardThumb.SetValueStatus( skl , true );
			}
			break;
		case SORT_STATUS.RARITY:
			cardThumb.SetValueStatus( data.rarity.ToString(), true );
			break;
		case SORT_STATUS.CARD_LV:
			cardThumb.SetValueStatus( data.levelNum.ToString(), true );
			break;
		case SORT_STATUS.AWAKED:
			// Only NORMAL cards show ○ or × for whether they were ever awakened; every other type
			// shows a dash.
			if( data.cardType == CardData.CARD_TYPE.NORMAL ) {
				cardThumb.SetValueStatus( data.isAlreadyAwake ? "○" : "×", true );
			} else {
				cardThumb.SetValueStatus( "－", true );
			}
			break;
	    case SORT_STATUS.SERIES:		
			// Starts with a dash and replaces it only when the series id is set and found. Names
			// longer than five characters keep five plus an ellipsis, so a seven-character name
			// shows its first five followed by …
			cardThumb.SetValueStatus( "－", true);
			if ( data.seriesMstId != 0 )
			{
    			MasterData.SeriesMst _ss = Singleton<MasterStatus>.GetInstance().GetSeriesMst(data.seriesMstId);
    			if ( _ss != null )
    			{
    				string setString = _ss.name;
    				if( setString.Length > 5 )
    				{
    					setString = setString.Substring( 0, 5 );
    					setString += "…";
    				}
					cardThumb.SetValueStatus( setString,  true );
    			}
			}
            break;
		case SORT_STATUS.POINT_BONUS:
			cardThumb.SetValueStatus( "－", true );
			// A multiplier of 0 means no event bonus and keeps the dash. Otherwise the bonus above
			// 1 is shown to two decimals, so 1.25 becomes +0.25.
			var pb = EventDataAccessor.Common.GetEventSpecialEffectCardPointMagni( data.mstId );
			if ( pb != 0f ) {
				cardThumb.SetValueStatus( "+" + ( pb - 1f).ToString( "f2"), true );
			}
			break;
		case SORT_STATUS.TICKET_BONUS:
			cardThumb.SetValueStatus( "－", true );
			var tb = EventDataAccessor.Common.GetEventSpecialEffectCardTicketMagni( data.mstId );
			if ( tb != 0f ) {
				cardThumb.SetValueStatus( "+" + ( tb - 1f).ToString( "f2"), true );
			}
			break;
		}
	}
	// 表示用ソート情報を整理する
	private class ThumbnailInfo
	{
		/// <summary>
		/// Per-tile display state: the card and its marker flags. Containers are repainted from
		/// here, so the flags survive scrolling.
		/// </summary>
		public CardData m_cardData;
		public bool m_isUnSelect;
		public bool m_dispCursor;
		public bool m_dispJoin;
		public bool m_dispEvolution;
		public bool m_dispBaseFrame;
		public bool m_dispAttributeEffect;
		public bool m_dispDecideIndex;
		/// <summary>
		/// Team slot number badge, 1-based; -1 means no badge.
		/// </summary>
		public int m_decideIndex = -1;
		public bool m_dispLimitBreak;
		public bool m_deckSet;

		/// <summary>
		/// Pushes every flag onto a thumbnail; UpdateThumbnail calls it right after the thumbnail's
		/// Init.
		/// </summary>
		public void DecorateThumbnail(CardThumbnail _ct)
		{
			_ct.ShowCursor(m_dispCursor);
			_ct.ShowJoin(m_dispJoin);
			_ct.ShowEvolution( m_dispEvolution );
			_ct.SetUnSelect(m_isUnSelect);
			_ct.ShowBaseFrame(m_dispBaseFrame);
			_ct.ShowAttributeEffect(m_dispAttributeEffect);
			_ct.ShowLimitBreak( m_dispLimitBreak );
			_ct.SetDecideIndex( m_dispDecideIndex, m_decideIndex, m_deckSet );
		}

		public void ClearDecorate()
		{
			m_dispCursor = false;
			m_dispJoin = false;
			m_dispEvolution = false;
			m_isUnSelect = false;
			m_dispBaseFrame = false;
			m_dispAttributeEffect = false;
			m_dispDecideIndex = false;
			m_dispLimitBreak = false;
			m_deckSet = false;
			m_decideIndex = -1;
		}
		/// <summary>
		/// Clears only the numbering and leaves cursors and block flags;
		/// UpdateThumbnailInfoByNumberIcon calls it before renumbering.
		/// </summary>
		public void ClearDecideIndex()
		{
			m_dispDecideIndex = false;
			m_deckSet = false;
			m_decideIndex = -1;
		}
	}

	// リストデータのソート
	private static void SortCardList( ref List<ThumbnailInfo> _baseList, SORT_STATUS _kSortStatus, SORT_MODE _kSortMode )
	{
		// LINQ's OrderBy is a stable sort, so in each chain the last OrderBy is the main key and
		// the earlier ones only order ties, the first one last. For PERFORMANCE the order is
		// performance ascending, then rarity, attribute descending, level and mstId descending.
		// DESC reverses the finished list, which flips every key at once.
		switch( _kSortStatus )
		{
		case SORT_STATUS.PERFORMANCE:
		case SORT_STATUS.TOUGHNESS:
			// TOUGHNESS uses the same chain, with toughness as the main key.
			var sortedList = _baseList.OrderByDescending(data => data.m_cardData.mstId)
				.OrderBy(data=> data.m_cardData.levelNum) //Lv
					.OrderByDescending(data=> data.m_cardData.attribute)	//AT
					.OrderBy(data=> data.m_cardData.rarity)		// レア度
					.OrderBy(data=> ( _kSortStatus == SORT_STATUS.PERFORMANCE)		// パフォーマンス
						? (data.m_cardData.performance)
						: (data.m_cardData.toughness));	// タフネス
			
			_baseList = sortedList.ToList();
			if( _kSortMode == SORT_MODE.DESC )	// 降順なので反転
			{
				_baseList.Reverse();
			}
			break;
		// Team order puts main-deck cards first in slot order, then each other deck's cards, then
		// everything else in its previous order; a card already taken by an earlier deck is not
		// repeated. Here ASC is the one that reverses, so the default DESC keeps teams first.
		case SORT_STATUS.TEAM:
			{
				// チーム順
				var deckDataList = Singleton<UserStatus>.GetInstance().playerDecks;
				List<ThumbnailInfo> sortList = new List<ThumbnailInfo>();
				DeckData mainDeck = deckDataList.Find( item => { return item.mainFlg == DeckData.TYPE.MAIN; } );
				ConvertCardList( mainDeck, ref sortList, ref _baseList );
				foreach ( DeckData itr_deck in deckDataList )
				{
					if( itr_deck.mainFlg == DeckData.TYPE.MAIN ) {
						continue;
					}
					ConvertCardList( itr_deck, ref sortList, ref _baseList );
				}

				foreach( var item in _baseList ){
					sortList.Add (item);
				}
				_baseList = sortList;

				//昇順（チームがない順番になるので、＋ソートと同様になる）
				if( _kSortMode == SORT_MODE.ASC )	// 昇順なので反転
				{
					_baseList.Reverse();
				}
			}
			break;
		case SORT_STATUS.MUSIC:
		case SORT_STATUS.DANCE:
		case SORT_STATUS.STORY:
			// Maps the card's attribute value to a rank by indexing this five-entry table. For
			// MUSIC, attribute 1 ranks 2 and attribute 3 ranks 0. After the DESC reversal higher
			// ranks come first, with rarity and then performance ordering ties.
			var attrCostTable = (_kSortStatus == SORT_STATUS.MUSIC)
				? new[] {9,2,1,0,-1}
				: (_kSortStatus == SORT_STATUS.DANCE)
					? new[] {9,0,2,1,-1}
					: (_kSortStatus == SORT_STATUS.STORY)
						? new[] {9,1,0,2,-1}
						: new[] {9,0,1,2,9};

			            var sortedList3 = _baseList.OrderByDescending(data => data.m_cardData.mstId)
				.OrderBy(data=> data.m_cardData.performance)

					.OrderBy(data=> data.m_cardData.rarity)		// レア度
					.OrderBy(data=> attrCostTable[(int)data.m_cardData.attribute]);
			
			_baseList = sortedList3.ToList();
			
			if( _kSortMode == SORT_MODE.DESC )	// 降順なので反転
			{
				_baseList.Reverse();
			}
			break;
		case SORT_STATUS.SKILL_LV:
			// Cards without a usable skill are keyed as level 0 and type 999. Skill level is the
			// main key, then rarity, attribute descending and skill type descending.
			var skillSortedList = _baseList.OrderByDescending(data => data.m_cardData.mstId)
				.OrderByDescending(data=> data.m_cardData.isSkillEnable ? (int)data.m_cardData.skill[0].type : 999)	//スキル順
				.OrderByDescending(data=> data.m_cardData.attribute)	// AT
				.OrderBy(data=> data.m_cardData.rarity)		// R
				.OrderBy(data => data.m_cardData.isSkillEnable ? data.m_cardData.skill[0].level : 0);
			_baseList = skillSortedList.ToList();
			if( _kSortMode == SORT_MODE.DESC )	// 降順なので反転
			{
				_baseList.Reverse();
			}
			break;
		case SORT_STATUS.RARITY:
			// Rarity first, then limit-break count, attribute descending, level, and mstId
			// descending.
			var raritySortedList = _baseList.OrderByDescending(data => data.m_cardData.mstId)
				.OrderBy(data=> data.m_cardData.levelNum)
				.OrderByDescending(data=> data.m_cardData.attribute)
				.OrderBy(data=> data.m_cardData.awake)	// 限界突破数
				.OrderBy(data=> data.m_cardData.rarity);		// R
			_baseList = raritySortedList.ToList();
			if( _kSortMode == SORT_MODE.DESC )	// 降順なので反転
			{
				_baseList.Reverse();
			}
			break;
		case SORT_STATUS.CARD_LV:
			// Level first, then rarity, attribute descending, performance, and mstId descending.
			var levelSortedList = _baseList.OrderByDescending(data => data.m_cardData.mstId)
				.OrderBy(data=> data.m_cardData.performance)
				.OrderByDescending(data=> data.m_cardData.attribute)
				.OrderBy(data=> data.m_cardData.rarity)		// R
				.OrderBy(data=> data.m_cardData.levelNum);
			_baseList = levelSortedList.ToList();
			if( _kSortMode == SORT_MODE.DESC )	// 降順なので反転
			{
				_baseList.Reverse();
			}
			break;
        case SORT_STATUS.CREATE_DATE:
            // Ordered by dataId, with mstId descending on ties; DESC puts the largest dataId
            // first.
            var createDateSortedList = _baseList.OrderByDescending(data => data.m_cardData.mstId)
                .OrderBy(data => data.m_cardData.dataId);

            _baseList = createDateSortedList.ToList();
            if (_kSortMode == SORT_MODE.DESC)	// 降順なので反転
            {
                _baseList.Reverse();
            }
            break;
		case SORT_STATUS.AWAKED:
			{
				// Runs the performance sort ascending first, so it becomes the final tie-breaker.
				// Cards are then ordered by whether they were already awakened, with card type
				// descending as the main key.
				SortCardList( ref _baseList, SORT_STATUS.PERFORMANCE, SORT_MODE.ASC	);	// パフォーマンス低い方から
				var awakedSortedList = _baseList.OrderBy( data => data.m_cardData.isAlreadyAwake )		// 覚醒経験あり
					.OrderByDescending( data => data.m_cardData.cardType );	// カード種別
				_baseList = awakedSortedList.ToList();
				if( _kSortMode == SORT_MODE.DESC )		// 降順だったら反転
				{
					_baseList.Reverse();
				}

			}
			break;
		case SORT_STATUS.SERIES:
			{
				// Same pattern: ascending performance is the tie-breaker under seriesMstIdIndex
				// descending.
				SortCardList( ref _baseList, SORT_STATUS.PERFORMANCE, SORT_MODE.ASC );
				var seriesSortedList = _baseList.OrderByDescending( data => data.m_cardData.seriesMstIdIndex );	// 衣装シリーズ
				_baseList = seriesSortedList.ToList();
				if (_kSortMode == SORT_MODE.DESC)	// 降順なので反転
				{
					_baseList.Reverse();
				}
			}
            break;
		case SORT_STATUS.POINT_BONUS:
			// The event point multiplier is the main key, then rarity, attribute descending,
			// level, and mstId descending; the ticket sort below is identical but uses the ticket
			// multiplier.
			var pointBonusSortedList = _baseList.OrderByDescending(data => data.m_cardData.mstId)
				.OrderBy(data=> data.m_cardData.levelNum)
				.OrderByDescending(data=> data.m_cardData.attribute)
				.OrderBy(data=> data.m_cardData.rarity)		// R
				.OrderBy(data => EventDataAccessor.Common.GetEventSpecialEffectCardPointMagni(data.m_cardData.mstId));

			_baseList = pointBonusSortedList.ToList();
			if( _kSortMode == SORT_MODE.DESC )	// 降順なので反転
			{
				_baseList.Reverse();
			}
			break;
		case SORT_STATUS.TICKET_BONUS:
			var ticketBonusSortedList = _baseList.OrderByDescending(data => data.m_cardData.mstId)
				.OrderBy(data=> data.m_cardData.levelNum)
				.OrderByDescending(data=> data.m_cardData.attribute)
				.OrderBy(data=> data.m_cardData.rarity)		// R
				.OrderBy(data => EventDataAccessor.Common.GetEventSpecialEffectCardTicketMagni(data.m_cardData.mstId));
			

			_baseList = ticketBonusSortedList.ToList();
			if( _kSortMode == SORT_MODE.DESC )	// 降順なので反転
			{
				_baseList.Reverse();
			}
			break;
		}
	}




	/// <summary>
	/// Moves one deck's cards from the old list to the new one in slot order 1 to 7, using
	/// TILE_SIZE_WIDTH as the slot count. Empty slots and cards without a tile, such as copies
	/// merged into a stack, are skipped.
	/// </summary>
	private static void ConvertCardList( DeckData _deckData, ref List<ThumbnailInfo> _newCardList, ref List<ThumbnailInfo> _oldCardList )
	{
		for( int i = 1; i <= TILE_SIZE_WIDTH; i++ )
		{
			DeckData.DeckDetail dd = _deckData.cardList.Find( item => { return item.index == i; } );
			if( dd != null )
			{
				ThumbnailInfo info = _oldCardList.Find( item =>  { return item.m_cardData.dataId == dd.cardDataId; } );
				if( info != null )
				{
					_newCardList.Add( info );
					_oldCardList.Remove( info );
				}
			}
		}
	}



	/************************************/
	/* 演出
	/************************************/
	// 強化：数バー演出
    /******************************************/
    void ChangeSprite( UISprite spr_, string name_){
        //sprite変更
        spr_.spriteName = name_;

        //変更後の画像サイズピッタリになるように設定
        UISpriteData data = spr_.GetAtlasSprite();
        // Resizes the widget to the new sprite's atlas size, so digits of different widths are not
        // stretched.
        spr_.width = data.width;
        spr_.height = data.height;
    }
    /******************************************/




	/************************************/
	/* UIオブジェクト、スクロール可否切り替え
	/************************************/
	SpringPanel		mSpringPanel;
	/// <summary>
	/// Looks up the SpringPanel on the table and caches it; while none is attached, the lookup
	/// simply repeats on the next call.
	/// </summary>
	private SpringPanel GetSpringPanel()
	{
		if( mSpringPanel == null )
		{
			mSpringPanel = CardListTable.transform.GetComponent<SpringPanel>();
		}
		return mSpringPanel;
	}

	/************************************/
	/* 毎フレーム
	/************************************/
	void Update()
	{
		// スクロールビューとスクロールバーの有効判定
		if( mThumbnailInfoList != null && mThumbnailInfoList.Count > PAGE_TILE_NUM )
		{
			// 表示系を有効化
			ScrollBar.gameObject.SetActive( true );
			// Scrolling is active only with more than 14 cards, one full page. The first time,
			// auto-sizing of the handle's collider is switched off, and the collider gets the
			// handle's width and a height of 50, centred on the handle.
			if( ScrollBar.foregroundWidget.autoResizeBoxCollider){
				ScrollBar.foregroundWidget.autoResizeBoxCollider = false;
				BoxCollider _col = ScrollBar.foregroundWidget.GetComponent<BoxCollider>();
				_col.center	= Vector3.zero;
				_col.size	= new Vector3 ( ScrollBar.foregroundWidget.localSize.x, 50, 0f);
			}

			BaseScrollView.enabled = true;


			// Keeps the panel from moving right of the first column by snapping position, clip
			// offset and momentum back to zero.
			if( BasePanel.transform.localPosition.x > 0 ||
				BasePanel.clipOffset.x < 0 )
			{ // 下限
				BasePanel.transform.localPosition	= Vector3.zero;
				BasePanel.clipOffset	= Vector2.zero;
				BaseScrollView.currentMomentum = Vector3.zero;
			}

			// 上限チェック
			int _panelLimit;
			// The upper limit matches mPanelSizeWidth: 30 cards give 137 × (15 − 7) = 1096 pixels
			// of travel.
			if( mThumbnailInfoList != null ){
				_panelLimit	= DRAW_SIZE_WIDTH * ((mThumbnailInfoList.Count+1) / (TILE_SIZE_HEIGHT) - 7);
			}
			else{
				_panelLimit = 0;
			}
			// Past the far end, position and clip offset are pinned at the limit with opposite
			// signs, and momentum is cleared.
			if( BasePanel.transform.localPosition.x < -_panelLimit ||
				BasePanel.clipOffset.x > _panelLimit )
			{
				BasePanel.transform.localPosition	= new Vector3( -_panelLimit, 0, 0f );
				BasePanel.clipOffset	= new Vector2( _panelLimit, 0 );
				BaseScrollView.currentMomentum = Vector3.zero;
			}


			// GetSpringPanelする前にチェックしないとダメ（１フレームだけ参照してしまう時があり、上限チェックが機能しない時がある。）
			SpringPanel _springPanel = GetSpringPanel();

			// The spring target is clamped as well; otherwise a spring in flight would carry the
			// panel back out of range.
			if( _springPanel != null && _springPanel.enabled )
			{
				if( _springPanel.target.x > 0f )
				{
					_springPanel.target	= Vector3.zero;
				}
				else if( _springPanel.target.x < -_panelLimit )
				{
					_springPanel.target = new Vector3( -_panelLimit, 0, 0f );
				}
			}

		}
		else
		{
			// スクロールバーを無効化
			ScrollBar.gameObject.SetActive( false );

			// スクロールビューを無効化
			BaseScrollView.enabled = false;
		}

		//-----------------------------
		// ページの位置を確認する
		//-----------------------------
		int _beforePage 	= mPageNo;
		// The page number comes from the spring target while it animates, and otherwise from the
		// table position, divided by the 959-pixel page width; the 0.01 bias puts an exact
		// boundary on the later page. Example: x = −959 gives (int)(−959.01) = −959, which is page
		// 1, and x = 0 gives page 0.
		SpringPanel _panel = GetSpringPanel();

		if( _panel != null && _panel.enabled )
		{
			mPageNo = ((int)(_panel.target.x - 0.01f) / -(DRAW_SIZE_WIDTH * TILE_SIZE_WIDTH));
		}
		else
		{
			mPageNo = ((int)(CardListTable.transform.localPosition.x - 0.01f) / -(DRAW_SIZE_WIDTH * TILE_SIZE_WIDTH));
		}

		// リボン表示
		bool _leftChk = mMaxPageNo > 1 && -CardListTable.transform.localPosition.x >= DRAW_SIZE_WIDTH/2;
		// Arrows are moved 2000 pixels aside instead of being deactivated. The left arrow shows
		// once the table is more than half a column, 68 pixels, from the start.
		BtnArrowLeft.transform.localPosition = _leftChk ? Vector3.zero : new Vector3( 2000f, 0, 0 );
		// The right arrow shows until the last half column: 30 cards give (30 − 14 + 1) / 2 × 137
		// = 1096, less 68, so it hides once scrolled 1028 pixels. While it is hidden the page is
		// forced to the last one.
		int _pageMax = (mThumbnailInfoList.Count - (TILE_SIZE_WIDTH * TILE_SIZE_HEIGHT) + 1) / (TILE_SIZE_HEIGHT) * DRAW_SIZE_WIDTH;
		_pageMax -= (DRAW_SIZE_WIDTH) / 2;	// 調整
		bool _rightChk = mMaxPageNo > 1 && -CardListTable.transform.localPosition.x < _pageMax;		// 調整
		BtnArrowRight.transform.localPosition = _rightChk ? Vector3.zero : new Vector3( 2000f, 0, 0 );
		if( !_rightChk )
		{
			mPageNo = mMaxPageNo - 1;
		}
		
		// スクロールバーの更新
		//---------------------------------------------
		if( !mIsDraggingScrollBar) // スクロールバードラッグ時はドラッグに移動
		{
			// Unless the user is dragging the bar, the bar value follows the table: the spring
			// target or position divided by the negative scroll extent, so −1096 out of 1096 reads
			// as 1.
			SpringPanel sbPanel = GetSpringPanel();
			if (sbPanel.enabled)
			{
				ScrollBar.value = ((sbPanel.target.x - 0.01f) / -(mPanelSizeWidth));
			}
			else
			{
				ScrollBar.value = ((CardListTable.transform.localPosition.x - 0.01f) / -(mPanelSizeWidth));
			}
		}
		//---------------------------------------------
	}



	//--------------------------
	// スクロールバードラッグ
	//--------------------------
	bool mIsDraggingScrollBar = false;
	/// <summary>
	/// Scroll extent in pixels, set by UpdateScrollView; maps bar values 0 to 1 onto table
	/// positions 0 down to its negative.
	/// </summary>
	float mPanelSizeWidth;
	/// <summary>
	/// Table position after the previous drag step, used to measure how far the latest bar move
	/// jumped.
	/// </summary>
	float mOldOffsetValue = 0;
	/// <summary>
	/// Pressing disables the spring, so Update stops overriding the table. Releasing converts the
	/// bar value back to a position, sends the spring there and lets UICenterOnChild snap to the
	/// nearest column.
	/// </summary>
	public void OnPressScrollBar(GameObject go, bool isPressed )
	{
		mIsDraggingScrollBar = isPressed;
		if (isPressed )
		{
			SpringPanel sbPanel = GetSpringPanel();
			sbPanel.enabled	= false;
		}
		else
		{
			SpringPanel sbPanel = GetSpringPanel();
			float value = (ScrollBar.value * -(mPanelSizeWidth) + 0.01f);
			sbPanel.target.x = value;
			sbPanel.enabled	= true;
			BaseCenterOnChild.Recenter();
		}
	}
	public void OnValueChangeScrollBar()
	{
		if (mIsDraggingScrollBar)
		{
			// While dragging, the bar drives table position and clip offset directly. Example:
			// value 0.5 with a 1096 extent places the table at −547.99.
			float value = (ScrollBar.value* -(mPanelSizeWidth)+ 0.01f);

			SpringPanel sbPanel = GetSpringPanel();
			
			CardListTable.transform.localPosition = new Vector3(value, 0, 0);
			BasePanel.clipOffset = new Vector3(-value, 0, 0);
			
			// A large jump can move containers farther than one wrap pass handles, so WrapContent
			// runs once per ten item widths moved and only the last two passes repaint. Example: a
			// jump of 25 item widths runs two passes, and both repaint.
			int roopCnt = (int)(Math.Abs(mOldOffsetValue - value) / (BaseWrapContent.itemSize * WARP_CONTENT_NUM));
			for (int i = 0; i < roopCnt; i++)
			{
				m_IsInitializeItem = ( i >= roopCnt - 2 );
				BaseWrapContent.WrapContent();
			}
			// Repainting is switched back on so ordinary wraps fill tiles again.
			m_IsInitializeItem = true;
			mOldOffsetValue = value;
		}
	}

	/// <summary>
	/// Moves one page in the pressed arrow's direction: the left arrow goes back one page and the
	/// right arrow forward one, clamped to the existing pages.
	/// </summary>
	public void PressPageChange()
	{
		Debug.Log( "PressPageChange" );
		int _dir = (UIButtonCustom.current.name == "BtnArrowLeft" ) ? 1 : -1;
		int pageNum = Mathf.Clamp( mPageNo - (1 * _dir), 0, mMaxPageNo - 1);

		// 一番右のページは調整必要
		SpringPanel _tgt = GetSpringPanel();
		// The last partial page is aligned so its final column sits at the right edge. Example:
		// with 30 cards and 3 pages, going to page 2 starts from −959; the two leftover cards fill
		// one column, so the target is −959 − 137 = −1096, the full scroll extent.
		if( pageNum == mMaxPageNo - 1 && mThumbnailInfoList.Count % PAGE_TILE_NUM != 0 )
		{
			float _pos = ( pageNum - 1 ) * -( TILE_SIZE_WIDTH * DRAW_SIZE_WIDTH );
			int _remainder	= mThumbnailInfoList.Count % PAGE_TILE_NUM;
			_remainder		= ((_remainder) / TILE_SIZE_HEIGHT) + ((_remainder) % TILE_SIZE_HEIGHT);
			_pos -= ( DRAW_SIZE_WIDTH * _remainder);
			_tgt.target.x		= _pos;

		}
		else
		{
			// Full pages start at a multiple of −959.
			float _pos = ((pageNum) * -(TILE_SIZE_WIDTH * DRAW_SIZE_WIDTH));
			_tgt.target.x		= _pos;
		}

		// Enabling the spring starts the move toward the new target.
		_tgt.enabled	= true;
	}



	/*****************************************
	// ボタンを押した時(選択時)の挙動
	*****************************************/
	public bool onPressCardThumbnail( int _idx, CardData _data )
	{
		// Handles a tap on tile _idx by mode. It collects the dataIds whose tiles change so only
		// those are repainted, then refreshes badges, the decide button and the footer; it always
		// returns true.
		Debug.Log ("onPressCardThumnail : Idx = "+_idx +":" + kMode);
		List<UInt64> updateCardDataIdList = new List<ulong> (); // update用cardDataIdリスト
		switch(kMode)
		{
		case MODE.CARD_LIST:
				// The browse list opens the detail view instead of selecting.
				return onHoldCardThumbnail(_idx, _data);
		case MODE.DECK_SINGLE:
			// Writes into the slot remembered in Setting and clears the cursor of whatever card
			// held it before.
			int targetIndex = mSelectCardInfo.mFirstSpaceIndex;
			ThumbnailInfo oldInfo = mThumbnailInfoList.Find( item => { return item.m_cardData.dataId == mSelectCardInfo.GetByIndex(targetIndex); } );
			if (oldInfo != null)
			{
				oldInfo.m_dispCursor = false;
				updateCardDataIdList.Add( oldInfo.m_cardData.dataId );
			}
			ThumbnailInfo newInfo = mThumbnailInfoList[_idx];
			newInfo.m_dispCursor = true;
			updateCardDataIdList.Add( newInfo.m_cardData.dataId );
			mSelectCardInfo.SetByIndex( newInfo.m_cardData.dataId, targetIndex );
			break;
		case MODE.MERG_BASE:
		case MODE.AWAKE_BASE:
		case MODE.AWAKE_MATERIAL:
			// Single picks always use slot 0, and the previous pick loses its cursor.
			if( kMode == MODE.AWAKE_BASE ){
				m_Controller.PressAwakeBaseSelect();
			}
			// 単体選択
			ThumbnailInfo _oldInfo = mThumbnailInfoList.Find( item => { return item.m_cardData.dataId == mSelectCardInfo.GetByOnce(); } );
			if( _oldInfo != null )
			{
				_oldInfo.m_dispCursor = false;
				updateCardDataIdList.Add( _oldInfo.m_cardData.dataId );
			}
			ThumbnailInfo _newInfo = mThumbnailInfoList[_idx];
			_newInfo.m_dispCursor = true;
			updateCardDataIdList.Add( _newInfo.m_cardData.dataId );
			mSelectCardInfo.SetByOnce( _newInfo.m_cardData.dataId );
			break;
		default:
			// カーソル表示するかどうか
			bool	_isSpaceAligned	= !(	kMode == MODE.DECK_MULTIPLE	);
			ThumbnailInfo info = mThumbnailInfoList[_idx];
			if( mSelectCardInfo.Contains( _data.dataId ) )
			{
				info.m_dispCursor = false;
				updateCardDataIdList.Add( info.m_cardData.dataId );
				mSelectCardInfo.RemoveByDataId( _data.dataId, _isSpaceAligned );	// forward shift 
			}
			else if( mSelectCardInfo.GetEnableSelectNum() < MAX_SELECT_NUM[(int)kMode] )
			{
				info.m_dispCursor = true;
				updateCardDataIdList.Add( info.m_cardData.dataId );
				mSelectCardInfo.SetBySpace( _data.dataId );
			}
			else
			{
                // At the cap the tap is ignored with no repaint, for example an eleventh material
                // when 10 are already chosen.
                return true;
			}
			break;
		}

		UpdateThumbnailInfoByNumberIcon( updateCardDataIdList );
		// テーブル部 [onPressCardThumnail]
		UpdateThumbnailList( updateCardDataIdList );

		RenewFooterInfo();	// 更新　

		return true;
	}


	/// <summary>
	/// Clears all slot badges, then in the deck modes gives each selected card its slot number plus
	/// one, so slot 0 shows badge 1. Badges are only set on the info, so a repaint must follow; the
	/// decide button is refreshed as well.
	/// </summary>
	void UpdateThumbnailInfoByNumberIcon( List<UInt64> _updateCardDataIdList = null )
	{
		for( int i = 0; i < mThumbnailInfoList.Count; i++ )
		{
			mThumbnailInfoList[i].ClearDecideIndex();
		}

		switch( kMode )
		{
		case MODE.DECK_SINGLE:
		case MODE.DECK_MULTIPLE:
			for( int i = 0; i < SelectCardInfo.LIST_LENGTH; i++ )
			{
				UInt64 _dataId = mSelectCardInfo.GetByIndex( i );
				ThumbnailInfo info = mThumbnailInfoList.Find(item => { return item.m_cardData.dataId == _dataId; } );
				if( info != null )
				{
					info.m_dispDecideIndex	= true;
					info.m_decideIndex		= i+1;
					info.m_deckSet			= ( kMode == MODE.DECK_SINGLE  || kMode == MODE.DECK_MULTIPLE	);
				}
			}
			break;
		}
        SetDecideBtn( kMode, IsCardDecide() );
	}

	// 決定ボタンアクティブ制御メソッド
	void SetDecideBtn( MODE _mode, bool _active )
	{
	    // Modes without a button are skipped.
	    if ( DecideBtnList[(int)_mode] == null ) {
			return;
		}

		DecideBtnList[(int)_mode].SetMode( _active
			? CardListBtn.MODE.ACTIVE
			: CardListBtn.MODE.INACTIVE        
		);
	}
	/*****************************************/
	// ボタンを押した時(保持時)の挙動
	/*****************************************/
	public bool onHoldCardThumbnail( int _idx, CardData _data )
	{
		// On the first hold, creates the detail view and hands it the whole sorted card list with
		// the held card's position, so paging follows display order. Later holds only reactivate
		// the existing view without changing its card.
		if( mCardDetailDisp == null ) // 詳細が表示されてない
		{
			mCardDetailDisp = (GameObject)GameObject.Instantiate ( CardDetailDispPrefab );

			CardDetailDisp cardDetailDisp = mCardDetailDisp.GetComponent<CardDetailDisp>();
			if( m_Controller != null && m_Controller.cardMainClass != null )
			{
				m_Controller.cardMainClass.SetDetailDisp( cardDetailDisp );
			}
            List<CardData>	tempDataList = mThumbnailInfoList.ConvertAll( (item)=> { return item.m_cardData; } );

    		switch( kMode ){
			case MODE.CARD_LIST:



				// In the browse list the held card becomes the only selection; the sell dialog
				// later reads its count from there.
				cardDetailDisp.Init( CardDetailDisp.DetailType.CAST );
				// tableshow
				mSelectCardInfo.Reset();
				mSelectCardInfo.SetBySpace( _data.dataId );
				// Only the browse list passes the request handler; the other modes pass null.
				cardDetailDisp.Setting( tempDataList, tempDataList.IndexOf(_data), this.m_onRequestCoroutineByCardDetailDisp );
				break;
			default:
				cardDetailDisp.Init( CardDetailDisp.DetailType.DEFAULT );
				cardDetailDisp.Setting( tempDataList, tempDataList.IndexOf(_data), null );
				break;
			}
		}

		mCardDetailDisp.SetActive( true );

		return true;
	}

	// CardCastingPanel
	IEnumerator m_onRequestCoroutineByCardDetailDisp( CardDetailDisp.RequestCallbackType rct )
	{
		// Runs a request from the detail view. Lock, unlock, sell and show-off change the
		// controller mode, after which the coroutine waits until it returns to TABLE_SHOW. The
		// refusal cases show a notice, wait for its OK through callbackMassage and end without
		// waiting for the mode.
		switch (rct)
		{
		case CardDetailDisp.RequestCallbackType.LOCK:
		case CardDetailDisp.RequestCallbackType.UNLOCK:
			m_Controller.Mode = (rct == CardDetailDisp.RequestCallbackType.LOCK) ?
									CardMainController.MODE.CARD_LOCK_DECIDE :
									CardMainController.MODE.CARD_UNLOCK_DECIDE;
			break;

		case CardDetailDisp.RequestCallbackType.BUY:
			yield return StartCoroutine( OpenDialogBuyMultiple( CardMainController.MODE.CARD_BUY_DECIDE ) );
			break;

		case CardDetailDisp.RequestCallbackType.BUY_NG:
        case CardDetailDisp.RequestCallbackType.BUY_NG2:
			// Cleared before the dialog opens, so the loop waits until PositiveCallback fills it.
			callbackMassage = string.Empty;
			mDialogCtrl.Open( "退団確認", rct == CardDetailDisp.RequestCallbackType.BUY_NG ? "お気に入りのキャストは退団できません" : "チームに入れているキャストは退団できません",
				SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK),
				false, PositiveCallback,
				null, new Vector2(680.0f, 300.0f) );

			while( callbackMassage == string.Empty )
			{
				yield return null;
			}
			yield break;
		case CardDetailDisp.RequestCallbackType.BUY_NG3:
			callbackMassage = string.Empty;
			mDialogCtrl.Open( "退団確認", "プライベートモードキャストは退団できません",
				SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK),
				false, PositiveCallback,
				null, new Vector2(680.0f, 300.0f) );
			
			while( callbackMassage == string.Empty )
			{
				yield return null;
			}
			yield break;

		// 公演設定：詳細
		case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_ON:
			yield return StartCoroutine( OpenDialogShowTypeON() );
			break;
		case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_OFF:
			m_Controller.Mode = CardMainController.MODE.SPECIAL_SHOW_OFF;
			break;
		case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_NG:
        case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_NG2:
        case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_NG3:
			string mass = string.Empty;
			switch (rct)
			{
			case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_NG:
				mass = "チームに入れることが出来ないキャストは設定できません。";
				break;
			case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_NG2:
				mass = "覚醒していないキャストは設定できません。";
				break;
			case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_NG3:
				mass = "このキャストは条件を満たしていないので設定できません。\n条件はスキルツリー（仮）から解放できます";
				break;
			}

			callbackMassage = string.Empty;
			mDialogCtrl.Open( "公演設定", mass,
				SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK),
				false, PositiveCallback,
				null, new Vector2(680.0f, 300.0f) );
			
			while( callbackMassage == string.Empty )
			{
				yield return null;
			}
			yield break;

		}

		// Keeps the caller's wait going until the controller is back on the table.
		while( m_Controller.Mode != CardMainController.MODE.TABLE_SHOW )
		{
			yield return null;
		}
	}

	/// <summary>
	/// Refreshes the open detail view's image after a casting change; does nothing when no view
	/// exists.
	/// </summary>
	public void UpdateCardDetail()
	{
		if( mCardDetailDisp != null )
		{
			CardDetailDisp cdd = mCardDetailDisp.GetComponent<CardDetailDisp>();
			cdd.UpdateCardImageByCasting();
		}
	}


	/// <summary>
	/// Deck, base and awake modes need exactly the mode's limit: 7 cards for a team, or 1 for a
	/// base or partner. Material and sell modes need at least one card. Every other mode never
	/// counts as decided.
	/// </summary>
	private bool IsCardDecide()
	{
		int selectNum = MAX_SELECT_NUM[(int)kMode];
		switch(kMode)
		{
		case MODE.DECK_SINGLE:
		case MODE.DECK_MULTIPLE:
		case MODE.MERG_BASE:
		case MODE.AWAKE_BASE:
		case MODE.AWAKE_MATERIAL:
			return mSelectCardInfo.GetEnableSelectNum() == selectNum;
		case MODE.MERG_MATERIAL:
		case MODE.BUY_MULTIPLE:
			return mSelectCardInfo.IsEnableSelectCard();
		}

		return false;
	}

	/// <summary>
	/// Confirms the selection by advancing the controller mode, or shows a notice when the
	/// selection is incomplete. The browse list instead clears the selection and switches to sell
	/// selection, and selling first runs the confirmation dialogs.
	/// </summary>
	public void PressCardDecide()
	{
		Debug.Log ("PressCardDecide");
		bool IsDecided = IsCardDecide();
		switch( kMode )
		{
		case MODE.DECK_SINGLE:
			if( IsDecided ) {
				m_Controller.Mode = CardMainController.MODE.DECK_CASTING_DECIDE;
			} else {
				if( mDialogCtrl != null ){
					mDialogCtrl.Open( "キャスト未選択", "キャストを選択してください。",
						SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK),
						false, null,
						null, new Vector2(680.0f, 300.0f));
				}			
			}
			break;
		case MODE.DECK_MULTIPLE:
			if( IsDecided ) {
				m_Controller.Mode = CardMainController.MODE.DECK_CASTING_DECIDE;
			} else {
				if( mDialogCtrl != null ){
					mDialogCtrl.Open( "キャストの枚数不足", "キャストの選択枚数が足りないため、\n完了できません。\n\nチーム内のキャストが\n7枚になるように選択してください。",
						SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK),
						false, null,
						null, null );
				}
			}
			break;
		case MODE.MERG_BASE:
			if( IsDecided ) {
				m_Controller.Mode = CardMainController.MODE.MERG_MAIN;
			} else {
				if( mDialogCtrl != null ){
					mDialogCtrl.Open( "キャスト未選択", "キャストを選択してください。",
						SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK),
						false, null,
						null, new Vector2(680.0f, 300.0f));
				}
			}
			break;
		case MODE.MERG_MATERIAL:
			if( IsDecided ) {
				m_Controller.Mode = CardMainController.MODE.MERG_MAIN;
			} else {
				if( mDialogCtrl != null ){
					mDialogCtrl.Open( "キャスト未選択", "キャストを選択してください。",
						SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK),
						false, null,
						null, new Vector2(680.0f, 300.0f));
				}
			}
			break;
		case MODE.AWAKE_BASE:
		case MODE.AWAKE_MATERIAL:
			if( IsDecided ) {
				if( kMode == MODE.AWAKE_BASE ) {
					// For the awake base the controller is notified before its mode changes.
					m_Controller.PressAwakeBaseDicide();
				}
				m_Controller.Mode = CardMainController.MODE.AWAKE_MAIN;
			} else {
				if( mDialogCtrl != null ){
					mDialogCtrl.Open( "キャスト未選択", "キャストを選択してください。",
						SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK),
						false, null,
						null, new Vector2(680.0f, 300.0f));
				}			
			}
			break;
		case MODE.CARD_LIST:
			{
				mSelectCardInfo.Reset();
				m_Controller.Mode = CardMainController.MODE.BUY_MULTIPLE_SELECT;
			}
			break;
		case MODE.BUY_MULTIPLE:
			if( IsDecided ) {
				StartCoroutine( OpenDialogBuyMultiple( CardMainController.MODE.BUY_MULTIPLE_DECIDE ) );
			} else {
				if( mDialogCtrl != null ){
					mDialogCtrl.Open( "キャスト未選択", "キャストを選択してください。",
						SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK),
						false, null,
						null, new Vector2(680.0f, 300.0f));
				}
			}
			break;
		default:
			Debug.LogError( "PressCardDecide: Unknown kMode" );
			Debug.Break();
			break;
		}
	}

	/// <summary>
	/// Empty means a dialog is still waiting; the callbacks write positive or negative. Only one
	/// wait can use it at a time.
	/// </summary>
	string callbackMassage = string.Empty;

	private void PositiveCallback(int idx)
	{
		callbackMassage = "positive";
	}
	private void NegativeCallback(int idx)
	{
		callbackMassage = "negative";
	}
	private void YesNoCallback(int idx)
	{
		// Button index 1 counts as yes, and any other index as no.
		callbackMassage = (idx == 1) ? "positive" : "negative";
	}

	/// <summary>
	/// Opens the show-type dialog for the card in the detail view, or logs and stops when the
	/// dialog controller or the card is missing. It does not wait for the dialog.
	/// </summary>
	private IEnumerator OpenDialogShowTypeON()
	{
		if( m_Controller.showTypeDialogCtrl == null )
		{
			Debug.LogError("showTypeDialogCtrl is Null");
			yield break;
		}
		CardData data = Singleton<UserStatus>.GetInstance().GetCardData( DetailDispCardDataId );
		if( data == null )
		{
			Debug.LogError("CardData is Null. ID:" + DetailDispCardDataId );
			yield break;
		}
		m_Controller.showTypeDialogCtrl.OpenDialog( m_Controller, data );
	}
	/// <summary>
	/// Builds the messages, then shows the confirmation followed by each warning, one dialog at a
	/// time. Any cancel stops the coroutine with no mode change, and nextMode is set only after
	/// every OK. Example: selling a rare card shows two dialogs.
	/// </summary>
	private IEnumerator OpenDialogBuyMultiple( CardMainController.MODE nextMode )
	{
		List<string> resultList			= new List<string> ();
		string buyInfo					= string.Empty;
		// Selling from the detail view prices only the shown card; otherwise every selected card
		// is priced.
		MakeBuyDialogMessage( ref resultList, ref buyInfo, (nextMode == CardMainController.MODE.CARD_BUY_DECIDE ) );	// 退団処理

		callbackMassage = string.Empty;
		mDialogCtrl.Open( "退団確認", resultList[0] + "\n\n" + buyInfo,
			SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.CANCEL_OK),
			true, YesNoCallback,
			Color.white, null);
		
		while( callbackMassage == string.Empty )
		{
			yield return null;
		}
		if( callbackMassage == "negative" )
		{
			yield break;
		}
		
		for( int i = 1; i < resultList.Count; i++ )
		{
			callbackMassage = string.Empty;
			mDialogCtrl.Open( "注意", resultList[i] + "\n\n" + buyInfo,
				SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.CANCEL_OK),
				true, YesNoCallback,
				Color.white, null );
			
			while( callbackMassage == string.Empty )
			{
				yield return null;
			}
			if( callbackMassage == "negative" )
			{
				yield break;
			}
		}

		m_Controller.Mode = nextMode;
	}

	/// <summary>
	/// Fills resultList with the main confirmation and, when a card of rarity R or higher is
	/// included, a warning. buyInfo lists the point and ticket totals before and after, each line
	/// only when the gain is positive; for example, 100 points with 30 gained reads 100 → 130.
	/// </summary>
	void MakeBuyDialogMessage( ref List<string> resultList, ref string buyInfo, bool fromDetail )
	{
		var userStatus	= Singleton<UserStatus>.GetInstance();

		int addGacha		= 0;
		int addTicket		= 0;
		int nowGacha		= userStatus.playerState.gacha;
		int nowTicket		= userStatus.playerState.ticket;
		bool isHaveRare	= false;	// レア度(★3以上)のカードが含まれているか（確認用）
		CalcBuyInfo( ref addGacha, ref addTicket, ref isHaveRare, fromDetail );	// 退団処理（加算）

		// エラーリプライ
		string tempText	= string.Empty;
		
		// 退団
		tempText		+= Utility.ColorDefaultTextStr
			+ "キャスト " + mSelectCardInfo.GetEnableSelectNum().ToString() + "枚 とお別れします。"
				+ "\nよろしいですか？";
		resultList.Add( tempText );
		
		// レア注意
		if( isHaveRare ){
			tempText = string.Empty;
			tempText	+= Utility.ColorDefaultTextStr
				+ "Ｒ(★２)以上のキャストが含まれています。"
					+ "\nお別れしてよろしいですか？";
			resultList.Add( tempText );
		}
		
		// 購入後所持数を表示する
		buyInfo = string.Empty;
		if( addGacha > 0 )
		{
			buyInfo		+= Utility.ColorDefaultTextStr
				+ "ガチャpt: " + nowGacha.ToString() + " → " + Utility.ColorParameterUpStr + ( nowGacha + addGacha).ToString() + "\n" ;
		}
		if( addTicket > 0 )
		{
			buyInfo		+=  Utility.ColorDefaultTextStr
				+ "引換券: " + nowTicket.ToString() + " → " + Utility.ColorParameterUpStr + ( nowTicket + addTicket).ToString() + string.Empty;
		}
	}
	/// <summary>
	/// Adds to the ref totals rather than resetting them, so callers start from zero. From the
	/// detail view only the shown card counts; otherwise every selected slot with a tile adds its
	/// price and ticket, and rarity R or above sets the flag.
	/// </summary>
	void CalcBuyInfo( ref int addGacha, ref int addTicket, ref bool isHaveRare, bool fromDetail )
	{
		if( fromDetail )
		{
			CardData bData = mCardDetailDisp.GetComponent<CardDetailDisp>().DispCardData;
			addGacha			+= bData.price;													// ガチャチケット獲得
			addTicket			+= bData.ticket;												// チケット獲得
			if( bData.rarity >= CardData.RARITY.R ){ isHaveRare = true; }					// レア度チェック
		}
		else
		{
			for( int i = 0; i < (int)SelectCardInfo.LIST_LENGTH; i++ )
			{
				UInt64 _dataId = mSelectCardInfo.GetByIndex( i );
				ThumbnailInfo info = mThumbnailInfoList.Find( item => { return item.m_cardData.dataId == _dataId; } );
				if( info != null )
				{
					CardData bData = info.m_cardData;
					addGacha			+= bData.price;											// ガチャチケット獲得
					addTicket			+= bData.ticket;										// チケット獲得
					if( bData.rarity >= CardData.RARITY.R ){ isHaveRare = true; }			// レア度チェック
				}
			}
		}
	}

	/************************************/
	/* サムネイル表示更新
	/************************************/
	private void WpOnInitializeItem( GameObject go, int wrapIndex, int realIndex )
	{
		// Called by UIWrapContent with a container and the column it now shows; skipped while a
		// scroll-bar jump suppresses repainting.
		if( m_IsInitializeItem )
		{
			ThumbnailContainer tc = go.GetComponent<ThumbnailContainer>();
			if( tc != null )
			{
				UpdateThumbnail( tc, realIndex, null );
			}
		}
	}

	/// <summary>
	/// Each container is one column of TILE_SIZE_HEIGHT cards, so thumbnail i shows entry realIndex
	/// × 2 + i, and column 3 shows entries 6 and 7. Thumbnails past the end of the list are hidden.
	/// With a filter list, only thumbnails whose card id is listed are rebuilt; null rebuilds all
	/// of them.
	/// </summary>
	private void UpdateThumbnail( ThumbnailContainer _tc, int realIndex, List<UInt64> _updateCardDataIdList = null )
	{
		for( int i = 0; i < _tc.mCardThumbnail.Length; i++ )
		{
			CardThumbnail thumb = _tc.mCardThumbnail[i];
			int infoIndex = realIndex * TILE_SIZE_HEIGHT + i;
			if( infoIndex >= 0 && infoIndex < mThumbnailInfoList.Count )
			{
				// Each thumbnail is renamed to its entry index.
				thumb.gameObject.name = infoIndex.ToString();
				thumb.gameObject.SetActive( true );
				ThumbnailInfo info = mThumbnailInfoList[infoIndex];
				if( _updateCardDataIdList == null || _updateCardDataIdList.IndexOf( info.m_cardData.dataId ) >= 0 )
				{
					// Init resets the thumbnail, then the flags and the value line are applied on
					// top of it.
					CardThumbnail.CardThumbnailInitParam initParam = new CardThumbnail.CardThumbnailInitParam( 0, info.m_cardData );
					thumb.Init( initParam );
					info.DecorateThumbnail( thumb );
					SettingValueStatus( thumb, info.m_cardData );
				}
			}
			else
			{
				thumb.gameObject.SetActive( false );
			}
		}
	}

	/// <summary>
	/// Repaints each container at its current column, read back by parsing the container's name, so
	/// those names must stay integers; Init finds them as 0 to 6.
	/// </summary>
	private void UpdateThumbnailList( List<UInt64> _updateCardDataIdList )
	{
		for( int i = 0; i < mThumbnailObjList.Length; i++ )
		{
			UpdateThumbnail( mThumbnailObjList[i], int.Parse( mThumbnailObjList[i].gameObject.name ), _updateCardDataIdList );
		}
	}

	/// <summary>
	/// Same as UpdateThumbnailList but without a filter, so every visible thumbnail is rebuilt;
	/// used after sorting and by Setting.
	/// </summary>
	private void UpdateThumbnailAll()
	{
		for( int i = 0; i < mThumbnailObjList.Length; i++ )
		{
			UpdateThumbnail( mThumbnailObjList[i], int.Parse( mThumbnailObjList[i].gameObject.name ), null );
		}
	}

	/// <summary>
	/// Fixed-length list of LIST_LENGTH selection slots, where 0 (INVALID_ID) marks an empty slot.
	/// Slot positions carry meaning in the deck modes, while the single-pick modes use only slot 0.
	/// </summary>
	private class SelectCardInfo
	{
		private List<UInt64>	mSelectCardDataIdList;

		public static readonly UInt64 INVALID_ID = 0;

		// 選択リスト初期化
		public SelectCardInfo()
		{
			// Sized from MAX_SELECT_NUM_ALL at construction; a later increase applies only after
			// Reset.
			mSelectCardDataIdList	= new List<UInt64>( new UInt64[LIST_LENGTH] );
		}

		public static int LIST_LENGTH{
			get{
				return CardListCtrl.MAX_SELECT_NUM_ALL;
			}
		}

		public void Reset()
		{
			mSelectCardDataIdList	= new List<UInt64>( new UInt64[LIST_LENGTH] );
		}
		
		/// <summary>
		/// Does nothing for an id that is not selected. Aligned removal takes the id out and
		/// appends an empty slot so the length stays fixed, turning slots 5,7,9,0 into 5,9,0,0 when
		/// 7 is removed; unaligned removal just empties the slot, giving 5,0,9,0.
		/// </summary>
		public void RemoveByDataId( UInt64 cardDataId, bool isSpaceAligned )
		{
			int index = mSelectCardDataIdList.IndexOf( cardDataId );
			if( index >= 0 )
			{
				if( isSpaceAligned )
				{
					mSelectCardDataIdList.Remove	( cardDataId );			// リストの要素を削除
					mSelectCardDataIdList.Add(INVALID_ID);					// リストの最後に余りを設置
				}
				else
				{
					mSelectCardDataIdList[index] = INVALID_ID;				// 引数の番号のみを削除
				}
			}
		}
		
		/// <summary>
		/// Resets first, then copies the preselected ids into slots in order and drops any beyond
		/// the slot count; the base id is copied too. Ids are copied as given, so a 0 in the list
		/// leaves a gap.
		/// </summary>
		public void SetByList( SettingData sd )
		{
			Reset();
			if( sd != null )
			{
				mBaseCardDataId = sd.mBaseCardDataId;
				if( sd.mSelectCardIdList != null )
				{
					for( int i = 0; i < sd.mSelectCardIdList.Count && i < mSelectCardDataIdList.Count; i++ ) {
						mSelectCardDataIdList[i]	= sd.mSelectCardIdList[i];
					}
				}
			}
		}
		
		public void SetByIndex( UInt64 cardDataId, int index )		// 選択設定
		{
			mSelectCardDataIdList[index] = cardDataId;
		}
		
		/// <summary>
		/// Fills the first empty slot and returns its index, or -1 when every slot is taken.
		/// </summary>
		public int SetBySpace( UInt64 cardDataId )	// 選択設定（空く）
		{
			int _index	= mSelectCardDataIdList.IndexOf( INVALID_ID );
			if( _index >= 0 )
			{
				mSelectCardDataIdList[_index] = cardDataId;
				return _index;
			}
			return -1;
		}
		
		public void SetByOnce( UInt64 cardDataId )	// 選択設定(一つだけ)
		{
			mSelectCardDataIdList[0] = cardDataId;
		}
		
		public UInt64 GetByIndex( int index )		// 選択取得
		{
			return mSelectCardDataIdList[index];
		}
		public UInt64 GetByOnce()					// 選択取得(一つだけ)
		{
			return mSelectCardDataIdList[0]; 
		}
		
		/// <summary>
		/// Index of the first empty slot, or -1 when all are full.
		/// </summary>
		public int GetSpece()						// 選択取得(空欄)
		{
			return mSelectCardDataIdList.IndexOf( INVALID_ID );
		}
		
		public bool Contains( UInt64 cardDataId )	// 選択している情報かどうか
		{
			return mSelectCardDataIdList.Contains(cardDataId);
		}
		
		public int IndexOf( UInt64 cardDataId )     // 選択している情報の配列番号
		{
			return mSelectCardDataIdList.IndexOf(cardDataId);
		}
		
		/// <summary>
		/// True when any slot holds a card.
		/// </summary>
		public bool IsEnableSelectCard()			// カードを１枚以上選択しているか
		{
			return mSelectCardDataIdList.FindIndex( item => { return item != INVALID_ID; } ) != -1;
		}
		
		/// <summary>
		/// Counts filled slots anywhere in the list, gaps included.
		/// </summary>
		public int GetEnableSelectNum()				// 有効な選択枚数
		{
			return mSelectCardDataIdList.FindAll( item => { return item != INVALID_ID; } ).Count;
		}

		/// <summary>
		/// Deck slot chosen in Setting for DECK_SINGLE; -1 until then.
		/// </summary>
		public int mFirstSpaceIndex = -1;

		// 強化用
		public UInt64 mBaseCardDataId = INVALID_ID;

	} // end class Selectinfo

	/// <summary>
	/// Input that callers pass to Setting: the base card, the cards to preselect in slot order, and
	/// the cards to show as unselectable.
	/// </summary>
	public class SettingData{
		public UInt64 mBaseCardDataId = SelectCardInfo.INVALID_ID; // base_dataId
		public List<UInt64> mSelectCardIdList   = new List<UInt64>(); // 選択済みのカード list
		public List<UInt64> mUnSelectCardIdList = new List<UInt64>(); // 選択不可能なカードのList
	} // end class SettingData
} // end class CardListCtrl
