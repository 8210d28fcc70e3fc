/*
 * Builds and runs a shop screen. On Awake it reads the current shop's items and ad entries from
 * the user status singleton, falling back to built-in sample arrays when no shop list is returned.
 * It clones a template frame per item into a vertical list and one ad frame per entry into a
 * looping horizontal scroll view. A buy tap checks free present-box slots, unlock text and owned
 * currency, then opens a present-box, unlock, confirmation or jewel-purchase dialog; confirming
 * sends a purchase request and switches to a wait mode that Update polls. Item index i is shared
 * by m_itemList, m_restNumTextList, m_itemBtnList and each frame's "i_" name prefix.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アイテムショップのベース
/// </summary>
public class ItemShopMainBaseMain : MonoBehaviour
{
	/// <summary>
	/// Only Setting reads this, to pick the header title. The item and ad data come from
	/// ItemShopController.LaunchShopType, not from this property, and Setting runs from Awake, so a
	/// value set later changes the title only if Setting runs again.
	/// </summary>
	public ItemShopData.ShopType ShopType { get; set; }

	/// <summary>
	/// Seconds the ad carousel must sit idle before Update moves it one page. It is compared
	/// against m_scrollCount, which sums Time.deltaTime.
	/// </summary>
	public float m_scrollTime = 5f;

	// ----------------------------------------------

	//
	// Private変数
	//
	private MenuCommonDisp m_menuCommonDisp;
	private UILabel m_jewelNumLabel;
	private UILabel m_premiereNumLabel;
	private UILabel m_infoLabel;
	private Transform m_listPanel;
	private GameObject m_listFrame;

	private Transform m_rimitedPanel;
	private GameObject m_rimitedFrame;
	private PagePositionFrameCtrl m_pagePosition;

	private ScrollViewLoopCtrl m_scrollView;
	/// <summary>
	/// Rest-count labels in m_itemList order; OnRequestBuyItemShopItem updates the entry at
	/// m_targetItemListIdx.
	/// </summary>
	private List<UILabel> m_restNumTextList;
	/// <summary>
	/// Buy buttons in m_itemList order; the same index is used to grey out a sold-out item.
	/// </summary>
	private List<UIButtonCustom> m_itemBtnList;
	/// <summary>
	/// Idle time of the carousel in seconds; Update resets it to zero whenever the scroll view is
	/// moving or has just auto-scrolled.
	/// </summary>
	private float m_scrollCount;

	private CommonDialogCtrl m_changeCheckDialog;
	private CommonDialogCtrl m_changeDecideDialog;
	private CommonDialogCtrl m_jewelBuyCheckDialog;
	private CommonDialogCtrl m_presentBoxMaxDialog;
	private CommonDialogCtrl m_unlockTextDialog;

	private CardDetailDisp m_cardDetail;
	private TweenAlpha m_cardDetailAlpha;
	/// <summary>
	/// True while a cloned card detail panel is shown; it blocks a second detail from opening and
	/// pauses auto-scrolling in Update.
	/// </summary>
	private bool m_isDetailDisp;

	private RequestCtrl m_requestCtrl;
	/// <summary>
	/// Index into m_itemList of the last item whose buy button passed the mode check;
	/// OnRequestBuyItemShopItem later reads it.
	/// </summary>
	private int m_targetItemListIdx;

	// ----------------------------------------------

	private Dictionary<ITEM_INFO, GameObject> m_infoFrameDictionary;

	/// <summary>
	/// SELECT accepts taps; CHANGE_REQUEST_WAIT makes Update poll RequestManager until the purchase
	/// request ends.
	/// </summary>
	private MODE m_mode;

	private List<ITEM_INFO> m_itemList;
	private RIMITED_AD_INFO m_rimitedAdInfo;

	enum MODE
	{
		SELECT,					// 操作待ち
		CHANGE_REQUEST_WAIT,	// 交換リクエスト中
		FINISH,					// 完了
	}

	/// <summary>
	/// アイテム情報
	/// </summary>
	class ITEM_INFO
	{
		public int mstId;
		public ItemShopData.BUY_TYPE buyType;
		public string name;
		public string detailText;
		public string assetName;
		public AssetData.Asset priceAsset;
		public string priceName;
		/// <summary>
		/// LIMITED_PREV shows the rest count as dashes, and that item's count is never decremented
		/// or used to disable its button.
		/// </summary>
		public ItemShopData.TRADE_TYPE restType;
		public int restNum;
		/// <summary>
		/// Setting slices this text at '-' and ':' to show the time limit, so a non-empty value
		/// needs that shape.
		/// </summary>
		public string endDate;
		public bool isSale;
		/// <summary>
		/// プレゼントボックスの必要アセット数
		/// </summary>
		public int presentBoxAssetNum;
		/// <summary>
		/// 解禁条件テキスト
		/// </summary>
		public string unlockText;

		public ITEM_INFO()
		{
		}

		/// <summary>
		/// Used by the sample list. It stores the name, icon name, price count and stock; the other
		/// fields keep their defaults.
		/// </summary>
		public ITEM_INFO(int mstId_, string name_, AssetData.TYPE type_, string assetName_, int price_, int restNum_)
		{
			name = name_;
			assetName = assetName_;
			priceAsset = new AssetData.Asset(0, 0, price_);
			restNum = restNum_;
		}
	}

	/// <summary>
	/// One carousel entry. A non-null cardData turns on the entry's detail button and supplies the
	/// card for OnClickCardDetail.
	/// </summary>
	class RIMITED_AD_ITEM_INFO
	{
		public string startTime;
		public string endTime;
		public string assetName;
		public CardData cardData;

		public RIMITED_AD_ITEM_INFO()
		{
		}

		public RIMITED_AD_ITEM_INFO (
			string startTime_, string endTime_,
			string assetName_, CardData cardData_
		)
		{
			startTime = startTime_;
			endTime = endTime_;
			assetName = assetName_;
			cardData = cardData_;
		}
	}

	class RIMITED_AD_INFO
	{
		public List<RIMITED_AD_ITEM_INFO> adList;

		public RIMITED_AD_INFO (
			List<RIMITED_AD_ITEM_INFO> adList_
		)
		{
			adList = adList_;
		}
	}

	/// <summary>
	/// Fallback items that DataSetting uses when the user status returns no shop list.
	/// </summary>
	private ITEM_INFO[] dummyItemList = new ITEM_INFO[] 
	{
		new ITEM_INFO(0, "水無瀬天音のポスター", AssetData.TYPE.AVATAR, "icon_dummy_a_5004", 1, 4),
		new ITEM_INFO(0, "【強化専用】N鈴木喪歩夫(M)", AssetData.TYPE.CARD, "card_s_19001", 3, 10),
		new ITEM_INFO(0, "【強化専用】N鈴木喪歩夫(D)", AssetData.TYPE.CARD, "card_s_19002", 3, 10),
		new ITEM_INFO(0, "【強化専用】N鈴木喪歩夫(S)", AssetData.TYPE.CARD, "card_s_19003", 3, 10),
		new ITEM_INFO(0, "【強化専用】R鈴木喪歩夫(M)", AssetData.TYPE.CARD, "card_s_29001", 10, 5),
		new ITEM_INFO(0, "【強化専用】R鈴木喪歩夫(D)", AssetData.TYPE.CARD, "card_s_29002", 10, 5),
		new ITEM_INFO(0, "【強化専用】R鈴木喪歩夫(S)", AssetData.TYPE.CARD, "card_s_29003", 10, 5),
		new ITEM_INFO(0, "【強化専用】SR鈴木喪歩夫(M)", AssetData.TYPE.CARD, "card_s_39001", 30, 3),
		new ITEM_INFO(0, "【強化専用】SR鈴木喪歩夫(D)", AssetData.TYPE.CARD, "card_s_39002", 30, 3),
		new ITEM_INFO(0, "【強化専用】SR鈴木喪歩夫(S)", AssetData.TYPE.CARD, "card_s_39003", 30, 3),
	};

	/// <summary>
	/// Fallback ads. Entries holding a placeholder CardData are marked to show a detail button, and
	/// DataSetting swaps that placeholder for test card data.
	/// </summary>
	private RIMITED_AD_ITEM_INFO[] dummyAdList = new RIMITED_AD_ITEM_INFO[]
	{
		new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_chara_eve1", new CardData()),
		new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_chara_eve2", new CardData()),
		new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_chara_eve3", new CardData()),
		new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_chara_eve4", new CardData()),
		new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_stage1", null),
		new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_wall_a1", null),
		new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_floor1", null),
		new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_chair1", null),
		new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_interior_a1", null),
		new RIMITED_AD_ITEM_INFO(string.Empty, string.Empty, "gacha_pickup_avatar_interior_b1", null),
	};

	// ----------------------------------------------

	//
	// MonoBehaviour
	//
	void Awake()
	{
		// Builds the whole screen once when the object loads.
		Setting();
	}
	// ----------------------------------------------

	/// <summary>
	/// データのセッティング
	/// </summary>
	private void DataSetting()
	{
		// Rebuilds both lists on every call, so repeated calls do not append to old data.
		m_itemList = new List<ITEM_INFO>();
		List<RIMITED_AD_ITEM_INFO> adList = new List<RIMITED_AD_ITEM_INFO>();
		List<ItemShopData> shopData = Singleton<UserStatus>.GetInstance().GetItemShopList(ItemShopController.LaunchShopType);
		// Only a null shop list selects the sample data. An empty list takes the normal path and
		// produces no item frames.
		if (shopData == null)
		{
			// The sample ITEM_INFO objects are added by reference, so purchases that decrement
			// restNum change the shared array entries.
			for (int i = 0; i < dummyItemList.Length; ++i)
			{
				m_itemList.Add(dummyItemList[i]);
			}

			for (int i = 0; i < dummyAdList.Length; ++i)
			{
				// The check is for non-null, so once an entry is replaced with test data it keeps
				// its detail button on later calls.
				if (dummyAdList[i].cardData != null)
				{
					dummyAdList[i].cardData = CardData.getTestData(0);
				}

				adList.Add(dummyAdList[i]);
			}

			m_rimitedAdInfo = new RIMITED_AD_INFO(adList);

			return;
		}

		for (int i = 0; i < shopData.Count; ++i)
		{
			ITEM_INFO info = new ITEM_INFO();
			ItemShopData cur = shopData[i];

			// More than one asset marks a bundle, which takes its name from lineup_text and its
			// icon from img. A single asset takes its name from the local master and its icon from
			// the asset's small icon file. Either way cur.asset must hold at least one entry,
			// because asset[0] is read.
			bool isFreeAsset = shopData[i].asset.Count > 1 ? true : false;
			if (!isFreeAsset)
			{
				AssetData.Asset asset = cur.asset[0];
				info.mstId = cur.id;
				info.buyType = (ItemShopData.BUY_TYPE)cur.buy_type;
				info.name = Singleton<ValreTo>.GetInstance().GetNameFromLocalMaster((AssetData.TYPE)asset.assetType, asset.assetId, false);
				info.detailText = cur.detail_text;
				info.assetName = asset.fileIconS;
				info.priceAsset = new AssetData.Asset(cur.priceAssetType, cur.priceAssetId, cur.priceAssetNum);

				// Only ASSET-priced items look up the price asset's master name. OnClickChangeItem
				// uses it in the dialog text, and a failed lookup just logs and leaves the name
				// unset.
				if(info.buyType == ItemShopData.BUY_TYPE.ASSET)
				{
					// アセットの場合は名前を取得する
					MasterData.AssetMst assetMst = Singleton<MasterStatus>.GetInstance().GetAssetMst( info.priceAsset.assetId);
					if( assetMst != null)
					{
						info.priceAsset.assetName = assetMst.name;
					}
					else
					{
						Debug.LogError("無効なAssetID[" + info.priceAsset.assetId + "]");
					}
				}

				info.restType = (ItemShopData.TRADE_TYPE)cur.trade_type;
				info.restNum = cur.tradeNum;
				info.endDate = cur.endDate;
				// A sale_type of 1 turns on the sale sprite in Setting; any other value leaves it
				// hidden.
				info.isSale = cur.sale_type == 1 ? true : false;
				info.unlockText = cur.unlock_text;
			}
			else
			{
				// 複数アセットを持つアイテム
				
				info.mstId = cur.id;
				info.buyType = (ItemShopData.BUY_TYPE)cur.buy_type;
				info.name = cur.lineup_text;
				info.detailText = cur.detail_text;
				info.assetName = cur.img;
				info.priceAsset = new AssetData.Asset(cur.priceAssetType, cur.priceAssetId, cur.priceAssetNum);

				info.restType = (ItemShopData.TRADE_TYPE)cur.trade_type;
				info.restNum = cur.tradeNum;
				info.endDate = cur.endDate;
				info.isSale = cur.sale_type == 1 ? true : false;
				info.unlockText = cur.unlock_text;
			}

			// プレゼントボックスの必要分を設定
			info.presentBoxAssetNum = 0;
			// Counts the card assets the item grants; for example, two cards and one other asset
			// give 2. OnClickChangeItem compares this with the free present-box slots.
			foreach (AssetData.Asset a in cur.asset)
			{
				if (a.assetType == (int)AssetData.TYPE.CARD)
				{
					info.presentBoxAssetNum++;
				}
			}

			m_itemList.Add(info);
		}

		// Each ad entry must have at least one asset, because its first asset decides whether the
		// entry links to a card.
		List<ItemShopData> adShopData = Singleton<UserStatus>.GetInstance().GetItemShopCMList(ItemShopController.LaunchShopType);
		for (int i = 0; i < adShopData.Count; ++i)
		{
			RIMITED_AD_ITEM_INFO info = new RIMITED_AD_ITEM_INFO();
			ItemShopData cur = adShopData[i];
			AssetData.Asset asset = cur.asset[0];

			info.startTime = cur.startDate;
			info.endTime = cur.endDate;
			info.assetName = cur.img;
			if (asset.assetType == (int)AssetData.TYPE.CARD)
			{
				// Card ads take their card from the pictorial table by asset id, and the stored
				// value is cast to CardData.
				info.cardData = (CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[asset.assetId];
			}
			else
			{
				info.cardData = null;
			}

			adList.Add(info);
		}

		m_rimitedAdInfo = new RIMITED_AD_INFO(adList);
	}

	/// <summary>
	/// 開始時の設定
	/// </summary>
	public void Setting()
	{
// ヘッダーの表記切り替え
		UILabel titleLabel = transform.Find("Header/TitleBase/BaseImage/TitleLabel").GetComponent<UILabel>();
		// BADGE shops get their own header title; every other type uses the general shop title.
		if(ShopType == ItemShopData.ShopType.BADGE)
		{
			titleLabel.text = "ドリームバッジ";
		}
		else
		{
			titleLabel.text = "アイテムショップ";
		}

		// **コンポーネント取得**
		if (m_jewelNumLabel == null)
		{
			// Component lookups run only while m_jewelNumLabel is still null, so later calls to
			// Setting reuse the cached references.
			m_menuCommonDisp = transform.parent.SafeFind("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
			Transform temp = transform.SafeFind("ListBase/BaseFrame");
			m_jewelNumLabel = temp.SafeFind("JewelNumBase/NumLabel").GetSafeComponent<UILabel>();
			m_premiereNumLabel = temp.SafeFind("JewelNumBase/PremiereLabel").GetSafeComponent<UILabel>();

			m_listPanel = temp.SafeFind("ClipPanel");
			m_listFrame = m_listPanel.SafeFind("ItemFrameBase").gameObject;

			temp = transform.SafeFind("RimitedBase/BaseFrame");
			m_rimitedPanel = temp.SafeFind("ItemBase/BgBase/ClipPanel");
			m_scrollView = m_rimitedPanel.transform.GetSafeComponent<ScrollViewLoopCtrl>();
			// Registers OnMoveScrollView so the page dots and the period label follow each page
			// change.
			m_scrollView.SetMoveCallback(OnMoveScrollView);
			m_rimitedFrame = m_rimitedPanel.SafeFind("ContainsBase").gameObject;

			m_pagePosition = temp.SafeFind("PagePositionFrame2").GetSafeComponent<PagePositionFrameCtrl>();

			m_infoLabel = temp.SafeFind("TitleBase/Bg/InfoLabel").GetSafeComponent<UILabel>();

			m_changeCheckDialog = transform.parent.SafeFind("ChangeCheckDialog").GetSafeComponent<CommonDialogCtrl>();
			m_changeDecideDialog = transform.parent.SafeFind("ChangeDecideDialog").GetSafeComponent<CommonDialogCtrl>();
			m_jewelBuyCheckDialog = transform.parent.SafeFind("JewelBuyCheckDialog").GetSafeComponent<CommonDialogCtrl>();
			m_presentBoxMaxDialog = transform.parent.SafeFind("PresentMaxDialog").GetSafeComponent<CommonDialogCtrl>();
			m_unlockTextDialog = transform.parent.SafeFind("UnlockTextDialog").GetSafeComponent<CommonDialogCtrl>();

			// The card detail template lives two levels up and is never shown itself;
			// OnClickCardDetail clones it.
			m_cardDetail = transform.parent.parent.SafeFind("CardDetailDisp").GetSafeComponent<CardDetailDisp>();

			m_requestCtrl = transform.SafeFind("RequestCtrl").GetSafeComponent<RequestCtrl>();
		}

		// ジュエルの表記
		m_jewelNumLabel.text = Singleton<UserStatus>.GetInstance().playerState.jewelFree.ToString();
		// Free and paid jewel counts are shown on separate labels; Update and
		// OnFinishedJewelShopDialog refresh them.
		m_premiereNumLabel.text = Singleton<UserStatus>.GetInstance().playerState.jewelBuy.ToString();

		// データのセッティング
		DataSetting();

		// 変更リストの設定
		m_itemBtnList = new List<UIButtonCustom>();
		m_restNumTextList = new List<UILabel>();
		m_infoFrameDictionary = new Dictionary<ITEM_INFO, GameObject>();
		for (int i = 0; i < m_itemList.Count; ++i)
		{
			GameObject frame = (GameObject)Instantiate(m_listFrame);

			ITEM_INFO curInfo = m_itemList[i];
			// Keyed by the ITEM_INFO instance, so SetAssetInfoFrame must be given the same object
			// taken from m_itemList.
			m_infoFrameDictionary.Add(curInfo, frame);

			frame.transform.parent = m_listPanel;
			frame.transform.localScale = Vector3.one;
			// Rows are stacked 150 units apart from y = 168, so i = 0 sits at 168 and i = 2 at
			// -132.
			frame.transform.localPosition = new Vector3(2f, 168f - (i * 150f), 0f);

			UIButtonCustom btn = frame.transform.SafeFind("BuyBtn").GetComponent<UIButtonCustom>();

			UITexture iconTexture = frame.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
			// Loads the item icon asynchronously; OnFinishedLoadTex hides the frame's loading
			// spinner when it finishes.
			new TextureAssetCallBack(ref iconTexture, curInfo.assetName, OnFinishedLoadTex);
			frame.transform.SafeFind("ItemLabel").GetSafeComponent<UILabel>().text = curInfo.name;

			// ASSET-priced items show their price icon and an owned/needed count, which
			// SetAssetInfoFrame reads through the dictionary entry added above.
			if (curInfo.buyType == ItemShopData.BUY_TYPE.ASSET)
			{
				this.SetAssetInfoFrame(curInfo);
			}
			else
			{
				// Jewel-priced items hide the price icon texture and its spinner and show only the
				// price number.
				frame.transform.SafeFind("ChangeIcon").GetSafeComponent<UITexture>().enabled = false;
				frame.transform.SafeFind("ChangeIcon/LoadingIcon").gameObject.SetActive(false);

				if (curInfo.buyType == ItemShopData.BUY_TYPE.PREMIERE)
				{
					frame.transform.SafeFind("ChangeIcon/ChangeBase/PremiereTitleLabel").gameObject.SetActive(true);
				}

				frame.transform.SafeFind("ChangeIcon/ChangeBase/ChangeLabel").GetSafeComponent<UILabel>().text = curInfo.priceAsset.assetNum.ToString();
			}

			// 残り数
			UILabel restNumLabel = frame.transform.SafeFind("RestNumBase/RestNumLabel").GetSafeComponent<UILabel>();
			if (curInfo.restType == ItemShopData.TRADE_TYPE.LIMITED_PREV)
			{
				restNumLabel.text = "－－";
			}
			else
			{
				restNumLabel.text = m_itemList[i].restNum.ToString();
			}

			// 期限
			if (!string.IsNullOrEmpty(curInfo.endDate))
			{
				// Drops the text before the first '-' and cuts off the text after the second ':'.
				// For "Y-M-D h:m:s", date becomes "M-D h:m:s" and time becomes "M-D h:m".
				string date = curInfo.endDate.Split('-')[1] + "-" + curInfo.endDate.Split('-')[2];
				string time = date.Split(':')[0] + ":" + date.Split(':')[1];
				frame.transform.SafeFind("TimeLimitBase/TimeLimitLabel").GetSafeComponent<UILabel>().text = time;
			}

			// サブインフォ
			UILabel subInfo = frame.transform.SafeFind("InfoPanel/InfoLabel").GetSafeComponent<UILabel>();
			subInfo.text = curInfo.detailText;
			subInfo.AssumeNaturalSize();
			// Text 340 wide or more becomes a marquee. The text is doubled with full-width spaces
			// and tweened left by half its new width, at 2 seconds per 340 units. A doubled width
			// of 680 gives to = -340 and a duration of 4 seconds.
			if (subInfo.width >= 340)
			{
				subInfo.text = subInfo.text + "　　" + subInfo.text + "　　";
				subInfo.AssumeNaturalSize();

				TweenPosition tPos = subInfo.transform.GetSafeComponent<TweenPosition>();
				// Moving by half the doubled width brings the second copy to where the first one
				// started.
				tPos.to = new Vector3(-(int)subInfo.width / 2, 0f, 0f);
				tPos.duration = (subInfo.width / 340f) * 2f;
				tPos.PlayForward();
			}

			// セール中なら
			frame.transform.SafeFind("SaleSpr").gameObject.SetActive(curInfo.isSale);

			// Sold-out items are greyed out while the list is built, not only after a purchase.
			if (curInfo.restType != ItemShopData.TRADE_TYPE.LIMITED_PREV && curInfo.restNum <= 0)
			{
				SetChangeButtonDisable(btn);
			}

			// OnClickChangeItem recovers the list index by parsing the text before the first '_'
			// of this name.
			frame.name = i.ToString() + "_" + frame.name;
			frame.SetActive(true);

			m_restNumTextList.Add(restNumLabel);
			m_itemBtnList.Add(btn);
		}

		// リミテッド広告リスト
		for (int i = 0; i < m_rimitedAdInfo.adList.Count; ++i)
		{
			GameObject frame = (GameObject)Instantiate(m_rimitedFrame);

			frame.transform.parent = m_rimitedPanel;
			frame.transform.localScale = Vector3.one;
			// Ad frames sit 546 units apart, one page each, so i = 3 is placed at x = 1638.
			frame.transform.localPosition = new Vector3(
				(float)((int)0f + (546/*+ベースの横幅*/ * i))
				, 0f, 0f
			);

			frame.transform.name = i.ToString() + "_" + frame.name;
			UITexture tex = frame.transform.SafeFind("AdFrameBase/AdTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref tex, m_rimitedAdInfo.adList[i].assetName, null);

			if (m_rimitedAdInfo.adList[i].cardData != null){
				frame.transform.SafeFind("AdFrameBase/DetailBtn").gameObject.SetActive(true);
			}
			else{
				frame.transform.SafeFind("AdFrameBase/DetailBtn").gameObject.SetActive(false);
			}

			frame.SetActive(true);
		}
		// With exactly two ads, two more frames copying entries 0 and 1 are placed at pages 2 and
		// 3, giving the looping scroll four frames. They are named with j so a detail tap resolves
		// to the real entry.
		if (m_rimitedAdInfo.adList.Count == 2)
		{
			for (int i = 2; i < 4; ++i)
			{
				int j = i % 2;
				GameObject frame = (GameObject)Instantiate(m_rimitedFrame);

				frame.transform.parent = m_rimitedPanel;
				frame.transform.localScale = Vector3.one;
				frame.transform.localPosition = new Vector3(
				(float)((int)0f + (546/*+ベースの横幅*/ * i))
				, 0f, 0f
			);
				frame.transform.name = j.ToString() + "_" + frame.name;
				UITexture tex = frame.transform.SafeFind("AdFrameBase/AdTex").GetSafeComponent<UITexture>();
				new TextureAssetCallBack(ref tex,m_rimitedAdInfo.adList[j].assetName, null);

				if (m_rimitedAdInfo.adList[j].cardData != null)
				{
					frame.transform.SafeFind("AdFrameBase/DetailBtn").gameObject.SetActive(true);
				}

				frame.SetActive(true);
			}
		}
		// ページング表示の切り替え
		m_pagePosition.Setting(m_rimitedAdInfo.adList.Count);

		// With fewer than two ads, the arrows are hidden and flicking is turned off; Update's
		// auto-scroll also requires at least two.
		if (m_rimitedAdInfo.adList.Count < 2)
		{
			Transform foreFront = transform.SafeFind("RimitedBase/BaseFrame/ItemBase/BgBase");
			foreFront.SafeFind("AllowBtnL").gameObject.SetActive(false);
			foreFront.SafeFind("AllowBtnR").gameObject.SetActive(false);
			m_scrollView.SetFlickFlag(false);
		}

		if (m_rimitedAdInfo.adList.Count > 0)
		{
			// Starts the period label on the first ad; OnMoveScrollView updates it on each page
			// change.
			m_infoLabel.text = m_rimitedAdInfo.adList[0].startTime + "\n～ " + m_rimitedAdInfo.adList[0].endTime + "まで";
		}

		// **モードの切り替え**
		m_mode = MODE.SELECT;
	}

	/// <summary>
	/// アセット交換のフレームを設定
	/// </summary>
	private void SetAssetInfoFrame(ITEM_INFO _info)
	{
		// The indexer throws if _info was never added in Setting. The null check covers only a
		// stored frame that is null or destroyed.
		GameObject frame = m_infoFrameDictionary[_info];
		if (frame == null)
		{
			Debug.LogError("オブジェクトが無効 ShopMstID[" + _info.mstId + "]");
			return;
		}

		UIButtonCustom btn = frame.transform.SafeFind("BuyBtn").GetComponent<UIButtonCustom>();

		// Hides the sprite on ChangeIcon and loads the price asset's icon into the texture on the
		// same object instead.
		frame.transform.SafeFind("ChangeIcon").GetSafeComponent<UISprite>().enabled = false;
		UITexture iconTexture = frame.transform.SafeFind("ChangeIcon").GetSafeComponent<UITexture>();
		new TextureAssetCallBack(ref iconTexture, _info.priceAsset.fileIconI, OnFinishedLoadTex);

		// 交換アイテムの持っている個数
		string numLabel = string.Empty;
		// For example, owning 3 of a price of 5 gives "[FF0000]3[-] / 5", red in NGUI markup, and
		// disables the button. Owning 5 gives "5 / 5".
		int itemNum = GetPriceItemNum(_info);
		if (_info.priceAsset.assetNum <= itemNum)
		{
			numLabel = (itemNum) + " / " + _info.priceAsset.assetNum;
		}
		else
		{
			numLabel = "[FF0000]" + (itemNum) + "[-] / " + _info.priceAsset.assetNum;
			// Nothing in this class re-enables a button, so a button greyed out here stays greyed
			// out for this screen instance.
			SetChangeButtonDisable(btn);
		}
		frame.transform.SafeFind("ChangeIcon/ChangeBase/ChangeLabel").GetSafeComponent<UILabel>().text = numLabel;
	}

	/// <summary>
	/// ボタンの機能を無効にする説明
	/// </summary>
	private void SetChangeButtonDisable(UIButtonCustom _btn)
	{
		// The disabled look is a black button sprite with a grey label. Turning off the collider
		// is what actually stops taps.
		UISprite changeBtn = _btn.transform.SafeFind("ButtonImage").GetSafeComponent<UISprite>();
		DorviTra.GetInstance().ChangeSpriteNGUINoFit(changeBtn, "layout_button_black");
		changeBtn.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>().color = DorviTra.GetInstance().Color(197, 197, 197, 255);
		_btn.collider.enabled = false;
	}

	public void OnFinishedLoadTex(UITexture tex_)
	{
		// Expects a child named LoadingIcon under the loaded texture's object.
		tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(false);
	}

	/// <summary>
	/// 全てのボタンの有効無効設定
	/// </summary>
	private void CheckAllBtnEnable()
	{
		for (int i = 0; i < m_itemList.Count; ++i)
		{
			ITEM_INFO curInfo = m_itemList[i];
			bool active = true;

			int jewel = Singleton<UserStatus>.GetInstance().playerState.jewel;
			if (curInfo.buyType == ItemShopData.BUY_TYPE.PREMIERE)
			{
				jewel = Singleton<UserStatus>.GetInstance().playerState.jewelBuy;
			}

			// Only sold-out items are greyed out here. The currency check for ASSET items is done
			// separately in SetAssetInfoFrame.
			if (curInfo.restType != ItemShopData.TRADE_TYPE.LIMITED_PREV && curInfo.restNum <= 0)
			{
				UISprite changeBtn = m_itemBtnList[i].transform.SafeFind("ButtonImage").GetSafeComponent<UISprite>();
				DorviTra.GetInstance().ChangeSpriteNGUINoFit(changeBtn, "layout_button_black");
				changeBtn.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>().color = DorviTra.GetInstance().Color(197, 197, 197, 255);
				m_itemBtnList[i].collider.enabled = false;
			}
		}
	}

	/// <summary>
	/// スクロール後のコールバック
	/// </summary>
	public void OnMoveScrollView()
	{
		// The modulo maps duplicated pages back to real entries; with two ads, page 3 gives entry
		// 1.
		int no = m_scrollView.GetPageNo() % m_rimitedAdInfo.adList.Count;
		m_pagePosition.SetActivePoint(no);
		if (m_rimitedAdInfo.adList.Count > 0)
		{
			m_infoLabel.text = m_rimitedAdInfo.adList[no].startTime + "\n～ " + m_rimitedAdInfo.adList[no].endTime + "まで";
		}
	}

	/// <summary>
	/// ショップのアイテム必要アセットの所持数を取得
	/// </summary>
	private int GetPriceItemNum(ITEM_INFO info_)
	{
		int num = 0;

		if(info_.buyType == ItemShopData.BUY_TYPE.ASSET)
		{
			num = Singleton<UserStatus>.GetInstance().GetItemStockNumByMstId(info_.priceAsset.assetId);
		}
		else if(info_.buyType == ItemShopData.BUY_TYPE.PREMIERE)
		{
			num = Singleton<UserStatus>.GetInstance().playerState.jewelBuy;
		}
		else
		{
			num = Singleton<UserStatus>.GetInstance().playerState.jewel;
		}

		return num;
	}

	/// <summary>
	/// 交換ボタンが押された
	/// </summary>
	public void OnClickChangeItem()
	{
		// Ignores taps while a purchase request is in flight.
		if (m_mode != MODE.SELECT)
		{
			return;
		}

		// UITweener.current is the tapped button's tween, and its grandparent is the item frame
		// whose "i_" name prefix holds the list index.
		string param = UITweener.current.transform.parent.parent.name;

		int index = int.Parse(param.Split('_')[0]);
		m_targetItemListIdx = index;
		ITEM_INFO info = m_itemList[m_targetItemListIdx];

		int freeSize = Singleton<UserStatus>.GetInstance().GetVacantPresentBox();
		// Checks run in a fixed order: present-box space, then unlock text, then funds. An item
		// granting 2 cards with 1 free slot opens the box-full dialog, even if it is also locked.
		if (info.presentBoxAssetNum > 0 && freeSize < info.presentBoxAssetNum)
		{
			// プレゼントボックスの空きが足りない
			m_presentBoxMaxDialog.Open();
		}
		else if (info.unlockText != null && info.unlockText.Length > 0)
		{
			// まだ解禁されていない
			m_unlockTextDialog.transform.SafeFind("DialogPanel/InfoDialogBase/MsgLabel").GetSafeComponent<UILabel>().text = info.unlockText;
			m_unlockTextDialog.Open();
		}
		else
		{
			// 交換アイテムの所持数
			int itemNum = GetPriceItemNum(info);

			// With enough funds the confirmation shows before and after counts; owning 10 at a
			// price of 3 shows "10→7".
			if (info.priceAsset.assetNum <= itemNum)
			{
				// ダイアログを開く
				Transform dialog = m_changeCheckDialog.transform.SafeFind("DialogPanel/InfoDialogBase");
				string beforeItemNum = itemNum.ToString();
				string afetrItemNum = (itemNum - info.priceAsset.assetNum).ToString();
				UITexture iconTex = dialog.SafeFind("ItemInfoBase/IconFrame/IconTex").GetSafeComponent<UITexture>();
				new TextureAssetCallBack(ref iconTex, info.assetName, null);
				dialog.SafeFind("ItemInfoBase/LabelBase/NameLabel").GetSafeComponent<UILabel>().text = info.name;

				// 交換アイテム情報
				string needNum = info.priceAsset.assetNum.ToString();
				if(info.buyType == ItemShopData.BUY_TYPE.ASSET)
				{
					// 無料入手アイテム
					needNum = "必要" + info.priceAsset.assetName + "数　" + needNum + info.priceAsset.unitString;
				}
				else
				{
					// 購入が必要なアイテム
					needNum = "必要夢石数　" + needNum + "個";
				}
				dialog.SafeFind("ItemInfoBase/LabelBase/PriceLabel").GetSafeComponent<UILabel>().text = needNum;

				// 価格
				string itemNumString = "[000000]" + beforeItemNum + "→[009cff]" + afetrItemNum + "[-]";
				switch(info.buyType)
				{
					// 無料入手アイテム
					case ItemShopData.BUY_TYPE.ASSET:
						itemNumString = "[000000]" + info.priceAsset.assetName + "：　" + itemNumString;		
						break;

					// 有償夢石で購入
					case ItemShopData.BUY_TYPE.PREMIERE:
						itemNumString = "[000000]有償夢石：　" + itemNumString;
						break;

					// 所持夢石で購入
					case ItemShopData.BUY_TYPE.FREE:
						itemNumString = "[000000]所持夢石：　" + itemNumString;
						break;
				}
				dialog.SafeFind("ChangeLabel").GetSafeComponent<UILabel>().text = itemNumString;

				// 決定回答
				m_changeCheckDialog.Open(OnCloseCallbackDecideChange);
			}
			else
			{
				// 夢石の購入確認
				if (info.buyType == ItemShopData.BUY_TYPE.FREE)
				{
					// Only FREE items get the general jewel-shortage text. Every other buy type,
					// ASSET included, gets the paid-jewel text.
					m_jewelBuyCheckDialog.transform.SafeFind("DialogPanel/InfoDialogBase/TitleLabel").GetSafeComponent<UILabel>().text = "夢石が足りません";
					m_jewelBuyCheckDialog.transform.SafeFind("DialogPanel/InfoDialogBase/MsgLabel").GetSafeComponent<UILabel>().text = "購入に必要な夢石が不足しています。" + "\n"
						+ "夢石を購入しますか？" + "\n\n"
						+ "所持夢石：" + "有償" + Singleton<UserStatus>.GetInstance().playerState.jewelBuy + "個　無償" + Singleton<UserStatus>.GetInstance().playerState.jewelFree + "個";
				}
				else
				{
					m_jewelBuyCheckDialog.transform.SafeFind("DialogPanel/InfoDialogBase/TitleLabel").GetSafeComponent<UILabel>().text = "このアイテムは有償夢石で購入できます";
					m_jewelBuyCheckDialog.transform.SafeFind("DialogPanel/InfoDialogBase/MsgLabel").GetSafeComponent<UILabel>().text = "購入に必要な有償夢石が不足しています。" + "\n"
						+ "夢石を購入しますか？" + "\n\n"
						+ "所持夢石：" + "有償" + Singleton<UserStatus>.GetInstance().playerState.jewelBuy + "個　無償" + Singleton<UserStatus>.GetInstance().playerState.jewelFree + "個";
				}

				// The dialog's close callback decides whether the jewel shop opens.
				m_jewelBuyCheckDialog.Open(OnCloseCallbackJewelBuyCheck);
			}
		}
	}

	/// <summary>
	/// ダイアログが閉じられたCallback(夢石購入ダイアログ開封?)
	/// </summary>
	private void OnCloseCallbackJewelBuyCheck()
	{
		// Only DecideBtn acts, by opening the jewel shop; cancel, close and any other name do
		// nothing.
		string btnName = m_jewelBuyCheckDialog.GetClickBtnName();

		switch (btnName)
		{
		case "DecideBtn":
			m_menuCommonDisp.OpenJewelShopDialog();
			break;
		case "CancelBtn":
		case "CloseBtn":
		default:
			break;
		}
	}

	/// <summary>
	/// 夢石ショップダイアログが終了した際の処理
	/// </summary>
	public void OnFinishedJewelShopDialog()
	{
		// Refreshes the jewel labels after the jewel shop closes, because buying jewels changes
		// both counts.
		m_jewelNumLabel.text = Singleton<UserStatus>.GetInstance().playerState.jewelFree.ToString();
		m_premiereNumLabel.text = Singleton<UserStatus>.GetInstance().playerState.jewelBuy.ToString();
	}

	/// <summary>
	/// カード詳細ボタンが押された
	/// </summary>
	public void OnClickCardDetail()
	{
		// Only one detail panel can be open at a time.
		if (m_isDetailDisp)
		{
			return;
		}
		string param = UITweener.current.transform.parent.parent.name;
		int index = int.Parse(param.Split('_')[0]);
        // Indexes at or past the ad count wrap with the modulo, so a duplicated carousel frame
        // maps back to its real entry.
        if (index >= m_rimitedAdInfo.adList.Count) {
            index %= m_rimitedAdInfo.adList.Count;
        }
		// Each opening clones the template at its position and scale, and m_cardDetailAlpha tracks
		// the clone for the fade out.
		GameObject obj = (GameObject)Instantiate(m_cardDetail.gameObject);
		m_cardDetailAlpha = obj.transform.GetSafeComponent<TweenAlpha>();
		obj.transform.parent = m_cardDetail.transform.parent;
		obj.transform.localPosition = m_cardDetail.transform.localPosition;
		obj.transform.localScale = m_cardDetail.transform.localScale;

		obj.SetActive(true);
		CardDetailDisp disp = obj.transform.GetSafeComponent<CardDetailDisp>();
		disp.Init(CardDetailDisp.DetailType.DEFAULT);
		disp.Setting(m_rimitedAdInfo.adList[index].cardData, null);
		m_cardDetailAlpha.PlayForward();
		m_isDetailDisp = true;
	}

	public void OnClickDecideCardDetail()
	{
		// Fades out; OnFinishedTweenCardDetail destroys the clone once the alpha reaches zero.
		m_cardDetailAlpha.PlayReverse();
	}

	public void OnFinishedTweenCardDetail()
	{
		// This runs when a fade finishes in either direction. Only a fully faded-out panel is
		// destroyed, so the end of the fade in leaves it shown.
		if (m_cardDetailAlpha.value == 0f)
		{
			Destroy(m_cardDetailAlpha.gameObject);
			m_isDetailDisp = false;
		}
	}

	/// <summary>
	/// 交換の確認ダイアログが閉じられたCallback
	/// </summary>
	public void OnCloseCallbackDecideChange()
	{
		string btnName = m_changeCheckDialog.GetClickBtnName();

		switch (btnName)
		{
		case "DecideBtn":	// アイテム交換
			// OrderRequest calls OnRequestBuyItemShopItem to issue the purchase and
			// OnFinishedRequestBuyItemShopItem when it ends.
			m_requestCtrl.OrderRequest(OnRequestBuyItemShopItem, OnFinishedRequestBuyItemShopItem, true);
			break;
		}
	}

	/// <summary>
	/// アイテム交換発注リクエストのCallback
	/// </summary>
	public void OnRequestBuyItemShopItem()
	{
		// Updates the stock label before the request is sent; Update reloads owned counts only
		// after the request finishes.
		ITEM_INFO info = m_itemList[m_targetItemListIdx];

		// 表示の更新
		if (info.restType != ItemShopData.TRADE_TYPE.LIMITED_PREV)
		{
			info.restNum--;
			m_restNumTextList[m_targetItemListIdx].text = info.restNum.ToString();
		}

		// 残りが無ければ交換ボタンを無効化
		if (info.restType != ItemShopData.TRADE_TYPE.LIMITED_PREV && info.restNum <= 0)
		{
			UIButtonCustom btn = m_itemBtnList[m_targetItemListIdx];
			UISprite changeBtn = btn.transform.SafeFind("ButtonImage").GetSafeComponent<UISprite>();
			DorviTra.GetInstance().ChangeSpriteNGUINoFit(changeBtn, "layout_button_black");
			changeBtn.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>().color = DorviTra.GetInstance().Color(197, 197, 197, 255);
			btn.collider.enabled = false;
		}

		// ショップ情報を再取得するための処理
		Singleton<UserStatus>.GetInstance().itemShopRequest = false;

		// リクエスト発行
		RequestManager requestManager = MonoSingleton<RequestManager>.GetInstance();
		requestManager.RequestOrderBuyItemShopItem(info.mstId, 1, false, true, true);
		// From here Update polls the request and returns the screen to SELECT.
		m_mode = MODE.CHANGE_REQUEST_WAIT;
	}

	/// <summary>
	///  アイテム交換発注リクエスト終了時のCallback
	/// </summary>
	public void OnFinishedRequestBuyItemShopItem()
	{
	}

	void Update()
	{
		switch (m_mode)
		{
		case MODE.SELECT:
			break;

		case MODE.CHANGE_REQUEST_WAIT:
			// Returning early also pauses the carousel's auto-scroll while the request runs.
			if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
			{
				return;
			}

			m_jewelNumLabel.text = Singleton<UserStatus>.GetInstance().playerState.jewelFree.ToString();
			m_premiereNumLabel.text = Singleton<UserStatus>.GetInstance().playerState.jewelBuy.ToString();

			// Only ASSET-priced rows are redrawn, because their labels show owned item counts that
			// the purchase may have changed.
			for (int i = 0; i < m_itemList.Count; ++i)
			{
				if (m_itemList[i].buyType == ItemShopData.BUY_TYPE.ASSET)
				{
					this.SetAssetInfoFrame(m_itemList[i]);
				}
			}

			CheckAllBtnEnable();

			if (Singleton<UserStatus>.GetInstance().itemShopRequest)
			{
				m_changeDecideDialog.Open();
			}

			m_mode = MODE.SELECT;
			break;
		}

		// サブダイアログ表示中なか
		if (m_isDetailDisp)
		{
			return;
		}

		// Auto-scroll advances one page after m_scrollTime idle seconds. Any user scroll resets
		// the timer, so the carousel moves only when left alone.
		if (m_rimitedAdInfo.adList.Count >= 2)
		{
			if (m_scrollView.IsWorking())
			{
				m_scrollCount = 0f;
			}
			else
			{
				m_scrollCount += Time.deltaTime;
				if (m_scrollCount >= m_scrollTime)
				{
					m_scrollView.PageScrollNext();
					m_scrollCount = 0f;
				}
			}
		}
	}
}
