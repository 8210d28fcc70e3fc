/*
 * Holds the client-side copy of the player's game state: profile, decks, card stock, items, gifts,
 * present box, gacha, shop, musical, avatar and event data. The methods read and change these
 * lists and tables in place. A few of them, through RequestManager, ask for a fresh download when
 * a local entry is missing. Item changes set a private flag that ItemListHasChanged hands out once
 * and then clears. Card stock counting asks MasterStatus for each card's stock_flg, and the static
 * helpers at the end build sound and note CPK names and prefixes from master group data. Most
 * helpers expect their list to be filled already; only some check for null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Ralnezo;

/// <summary>
/// One shared instance is reached through Singleton&lt;UserStatus&gt;.GetInstance(), as this
/// class's own methods do, so every screen reads and writes the same lists.
/// </summary>
public class UserStatus : Singleton<UserStatus> {

	/// <summary>
	/// Starts as an empty list, so the bingo helpers can call Find without a null check.
	/// AddBingoCardData keeps at most one entry per manager_mst_id.
	/// </summary>
	public System.Collections.Generic.List<BingoCardData> bingoCardDataList = new List<BingoCardData>();

	public BingoCardManager BingoCardManager = new BingoCardManager();

	public Ralnezo.CmnAccount.LoginKey lKey;									// 暗号、Maintenance
	public Ralnezo.CmnAccount.SessionKey sKey;									// 認証

	public bool isApiFinish;											// API失敗時のResponseWait解除処理で使用

	public PlayerData.State			playerState;							// ユーザー情報(status)
	public PlayerData.BadgeInfo			badgeInfo;							// バッジ情報(update
	public PlayerData.Basic	playerBasic;								// ユーザー情報(basic)
	public PlayerData.LoginBonusData loginBonus;								// ユーザー情報(loginBonus)
	public PlayerData.Avatar playerAvatar;							// ユーザー情報(avatar)
	public List<PlayerData.Friend>	playerFriends;						// 全友人リスト
	public List<PlayerData.Friend>	playerGhosts;						// Ghostリスト
	public List<PlayerData.Friend>	findFriends;						// 検索友人リスト
	public List<PlayerData.Friend>	playerRequestFriends;				// 申請した人のリスト
	public List<PlayerData.Friend>	playerAcceptFriends;				// 申請された人のリスト
	public PlayerData.Detail	playerDetail;								// ユーザー情報(detail)
	public List<PlayerData.BannerInfo>	bannerList;						// Banner Link情報(hometab表示)
	public OrderData.TakeOverPassword			playerTakeOver;

	public List<int>					agreeDataList;

	public HomeSceneConnection			homeSceneConnection = null;
	public TheatreSceneConnection		theatreSceneConnection = null;

	public List<PlayerData.Friend> playerTheatreVisitor;			// 訪問できるシアター来場者
	public List<PlayerData.Friend> otherTheatreVisitor;			// 訪問できないシアター来場者

	public List<CheerStampData>			cheerStampList;
	public List<CheerStampAssetData>	cheerStampAssetList;			// クマさん情報(Heartの数と小道具の情報持っている人はStampDataじゃなくてこっちにいれて)

	public List<ScheduleData>		scheduleList;						// スケジュール一覧

	public List<CardData>			cardStock;								// ストックされたカード（Stock済
	public ArrayList				purchaseCommercialList;				// 現在購入中のCommercialList

	public List<PlayerData.CampaignBoostData>	campaignBoostData;		// キャンペーンBoostのデータ

	/** アイテムストック仮置き */
	public List<ItemData>			itemStock;

	public List<DeckData>			playerDecks;			// ユーザー情報(deck)


	/** デッキ編成演出後のデッキのパラメータをこっちに更新 */
	public Rhythm.RhythmGameData.DeckParameter deckParaAfterCalc;

	/** カードデータ仮置き */

	public List<CardData> cardPictorialList;						// カード一覧（一覧取ってくる用。図鑑はキャラと画像情報のみ提供も別の場所で取得する
	/// <summary>
	/// Keyed by the boxed int card master id, with CardData values whose totalNum counts how often
	/// the card was registered. Lookups must use an int key to match.
	/// </summary>
	public Hashtable cardPictorialTable;							// 図鑑IDからカードデータを引ける　カード画像チェック用

	public List<GiftData.GiftChar> giftCharList;					// プレゼント一覧(キャラクター
	public List<GiftData.GiftItem> giftItemList;					// プレゼント一覧(アイテム
	public GiftData.GiftResult giftResult;							// プレゼント受取結果

	public int presentBoxListNum;									// プレゼントBOXの件数
	public List<PresentBoxData> presentBoxList;						// プレゼントBOX
	public List<PresentBoxData> presentBoxLog;						// プレゼントBOXログ

	/// <summary>
	/// Returns the flag and clears it in the same read, so a second read gives false until
	/// UpdateItemList, UpdateGiftItemList or RemoveItem set it again.
	/// </summary>
	public bool ItemListHasChanged {										// この値がtrueかどうかで、キャラ変更時にUserStatus.itemを取得するのでtrueになってからUserStatusReloadを呼ぶようにしてください。
		get {
			bool ret = mItemListHasChanged;
			mItemListHasChanged = false;   //リセットしておいて取得してくる奴に渡す
			return ret;
		}
	}
	/// <summary>
	/// Set only when an existing item or gift entry changes its count; appending a brand-new entry
	/// leaves it untouched.
	/// </summary>
	private bool mItemListHasChanged;

	public List<MusicalGameData> musicalGameDataList;				// 楽曲の一覧
	public List<MusicalGameData> musicalGameRewardList;				// 楽曲の報酬一覧

	public List<MusicalRankingData> musicalRankingDataList;			// ミュージカルのランキング(仕様書記載の10名分
	public List<MusicalRankingData> friendRankingDataList;			// ミュージカルランキング(友人のみ）
	public MusicalRankingClassData rankingData;						// ミュージカルランキング（仕様書記載の10名分 + キャスト情報。

	/* ミュージカルBoost　→　スポ根 */
	public List<MusicalStaminaBoostData> staminaBoostDataList;		// 現在Boost中のミュージカルリスト 一覧
	/// <summary>
	/// Keyed by the boxed int musical group id. GetStaminaBoostData reads it with an `as` cast, so
	/// a value of another type comes back as null.
	/// </summary>
	public Hashtable						staminaBoostDataTable;		// 現在Boost中のミュージカルリスト table

	public List<PlayerData.Friend>	musicalFriendActorList;			// 楽曲相性で検知される表示されるキャスト一覧

	public MusicalFinishResult musicalFinishResult;					// ミュージカル終了後の結果

	public List<PlayerData.MainQuestInfo>	mainQuestClearInfoList;	// メインクエストのクリアフラグ一覧

	/* int マッチングで使用されるミュージカルMst */
	public int musicalMatchingMusicalMstId;
	public List<Rhythm.RhythmEventMatchingUserInfo>		musicalMatchingUserInfoList = null;			// ミュージカル（ひまつぶし）マッチングユーザ

	/* 結果送信時に、GROWするキャラのカードデータID */
	public ulong castingMergBaseCardDataId;

	/* 木箱 */
	/* スタータープレイ */
	public OrderData.Merg orderMerg;
	public OrderData.Awake orderAwake;

	/* ガチャ */
	public List<GachaData> gachaDataList;							// ガチャ一覧
	public OrderData.GachaResultData orderGachaResult;				// ガチャ結果

	public OrderData.BoxGachaResetData orderBoxGachaReset;			// ボックス限定カウントリセット
	public List<ulong> gachaResultMergList;							// ガチャ結果（From カード一覧アニメーションへ渡す
	public List<ulong> gachaResultBuyList;							// ガチャ結果（カード交換アニメーションへ渡す）

	public List<GachaTabName> gachaTabNameList;			// ガチャの各タブ名前
	public GachaRateData gachaRateData;								// ガチャの現在排出率データ

	/* Friend リクエスト　レスポンス受け取り領域 */
	public List<OrderData.FRIEND_RESULT> orderFriendReq;
	public List<OrderData.FRIEND_RESULT> orderFriendCancel;
	public List<OrderData.FRIEND_RESULT> orderFriendDel;
	public List<OrderData.FRIEND_RESULT> orderFriendAdmit;
	public List<OrderData.FRIEND_RESULT> orderFriendReject;

	/** キャラ一覧・演目データ (再取得になった時にHomeのInfoTalkも再取得)*/
	public List<CharacterData.TheatreTalkInfo>	characterTalk;

	/** キャラ一覧 */
	public List<CharacterData> characterList;						// キャラ一覧
	/// <summary>
	/// Keyed by the decimal string of characterId, not the int, so GetCharaData and SetCharaData
	/// both turn the id into a string before touching the table.
	/// </summary>
	public Hashtable characterTable;								// キャラ一覧はハッシュテーブルにもいれとく。

	/* アバター関連 */
	public List<AvatarData> stageList;								// ステージ一覧　List
	public List<AvatarData> floorList;								// フロア一覧　List
	public List<AvatarData> wallList;								// 壁紙一覧　List
	public List<AvatarData> chairList;								// イス一覧　List
	public List<AvatarData> interiorList;							// 置物一覧　List
	public List<AvatarSeriesData> seriesDataList;					// アバターシリーズ-List

	/// <summary>
	/// Builds a new list on every read by concatenating stage, floor, wall, chair and interior in
	/// that order and skipping null lists. Edits to the result do not reach the source lists.
	/// </summary>
	public List<AvatarData> allAvatarList{							// 全アバターリスト
		get {
			List<AvatarData> retList = new List<AvatarData> ();
			if( stageList != null )		retList.AddRange ( stageList );
			if( floorList != null )		retList.AddRange ( floorList );
			if( wallList != null )		retList.AddRange ( wallList );
			if( chairList != null )		retList.AddRange ( chairList );
			if( interiorList != null )	retList.AddRange ( interiorList );

			return retList;
		}
	}

	public bool isNewAvatar;										// アバター演出の必要があるかどうか(ないとgorowを通した瞬間null参照

	public bool isNewGiftItem;										// プレゼントアイテム演出の必要があるかどうか(ないとgorowを通した瞬間null参照

	/** cheer実行直後に実行する */
	public OrderData.TheatreCheerRewardData orderCheer;

	/* 友人のアバターデータ	*/
	public List<AvatarData> friendStageList;						// ステージ一覧　List
	public List<AvatarData> friendFloorList;						// フロア一覧　List
	public List<AvatarData> friendWallList;							// 壁紙一覧　List
	public List<AvatarData> friendChairList;						// イス一覧　List
	public List<AvatarData> friendInteriorList;						// 置物一覧　List
	public List<AvatarSeriesData> friendSeriesDataList;					// アバターシリーズ-List

	/* シアター用デック	*/
	public TheatreDeckData theatreDeck;								// シアターデック情報

	/* ルーム来場者情報	*/
	public List<VisitorData> visitorList;							// 来場者リスト
	public VisitorData.VisitFriend visitFriend;						// ルーム訪問時情報

	/** 遊び（仮	*/
	public List<TestFriendData.FriendData> friendList;
	public List<TestFriendData.FriendData> otherList;
	public List<TestTheaterData.Data>	friendTheatreList;

	/* DramaData	演目一覧 */
	public DramaData dramaList;
	public OrderData.DramaStartData orderDramaStart;				// 楽曲演出開始要求時の保存領域
	public OrderData.DramaFinishData orderDramaFinish;				// 楽曲演出終了要求時の保存領域

	/* CMストーリー */
	public DramaData.CommercialStory commercialStroryData;			// CMストーリー保存領域

	/* ミッションクエスト */
	public List<MissionQuestData> missionQuestDataList;				// ミッションクエスト一覧
	public MissionQuestData.TabType missionQuestTabType;

	/* Shop Goods data  */
	public List<GoodsShopData> goodsShopItemList;						// Shopアイテム一覧
	public List<GoodsShopData> goodsShopCMList;						// ShopCM一覧
	/// <summary>
	/// Read and written only through the GoodsShopRequest property; covers both goods items and
	/// CMs, unlike itemShopRequestFlag.
	/// </summary>
	private bool goodsShopRequestFlag;								// Shopをリクエストしてるかどうかを確認するフラグ:アイテムかCM両方を含む:Requestする時true:レスポンス受け取った時にfalse

	/* EventStory Content data  */
	public DramaData.EventStory eventStoryContents;

	// イベントランキング
	private Hashtable eventRankingCharUserList;
	public List<EventAllRankingBase.SCORE_PT_RANKING_DATA> eventRankingUserUserList;
	public List<EventAllRankingBase.FAVORITE_PT_RANKING_DATA> eventRankingCharCharList;

	// SDコマーシャル
	public List<SdCommercialData> sdCommercialDataList;

	// 巡業劇場シナリオ
	private List<TouringTheaterUserData> touringTheaterUserDataList;

	// コレクションシリーズ・マイルストーン
	private List<CollectionTreeAssetUserData> collectionTreeAssetUserDataList;


	// ビンゴカード一覧
	public List<BingoCardInfo> bingoCardInfoList; // ホーム画面用

	public OrderData.BingoCardRewardData bingoCardRewardData;

	// Shop Item data

	private Dictionary<int, List<ItemShopData>> _itemShopCMList = new Dictionary<int, List<ItemShopData>>(); // Shop一覧 - CM(Key : ItemShopData.ShopType)
	/// <summary>
	/// Both dictionaries are keyed by the int value of ItemShopData.ShopType. Each setter
	/// overwrites the whole list stored for that type.
	/// </summary>
	private Dictionary<int, List<ItemShopData>> _itemShopListByType = new Dictionary<int, List<ItemShopData>>(); // Shop一覧 - アイテム(Key : ItemShopData.ShopType)

	private bool itemShopRequestFlag;   // Shopをリクエストしてるかどうかを確認するフラグ:アイテム用:グッズとは別

	// Private Chat data
	public PrivateChatData privateChatData;

	// Limited Offer Data
	public LimitedOfferData limitedOfferData;

	// Home Infomation data
	public List<HomeInfomationData> homeInfomationData;

	// HomeInfomation - アバター報酬演出 - 再生フラグ
	public bool isDispHomeInfomation;

	// Tap Game data
	public TapGameData tapGameData;

	// Membership Bonus
	public List<MembershipBonusData> membershipBonusData;

	/* 顔広場を表示できる範囲があるホーム画面 */
	public HomeSceneData homeSceneData = null;
	public List<int> homeFrameIdList;

	/** 各メニュー画面に出る男神SDの出現ステータスを表すリスト */
	public Dictionary<long, MenuSdInfoCtrl.MenuSdInfo> menuSdInfoList = new Dictionary<long, MenuSdInfoCtrl.MenuSdInfo>();


	/// <summary>
	/// Computed on every read through GetCardStockCount, so it costs a master lookup per stocked
	/// card.
	/// </summary>
	public int CardStockNum {
		get { return GetCardStockCount(); }
	}

	/**
	 * [ここから下は間借り中]
	 */
    public int GetItemStockNumByMstId(int mstId) {
        // Sums num over every itemStock entry with this master id, so split entries with the same
        // id add up. Returns 0 when the stock is not loaded.
        if (itemStock == null) return 0;
        int ret = 0;
        foreach (ItemData data in itemStock) {
            if (data.mstId == mstId) {
                ret += data.num;
            }
        }
        return ret;
    }

    public int GetItemStockNumByType(ItemData.TYPE type) {
        // Same summing as the master-id version, but over every entry of the given ItemData.TYPE.
        if (itemStock == null) return 0;
        int ret = 0;
        foreach (ItemData data in itemStock) {
            if (data.type == type) {
                ret += data.num;
            }
        }
        return ret;
    }


	/** DeckデータのCard削除処理
	 */
	public void RemoveDeckDetailCards( List<ulong> _cardIdList )
	{
		// Clears every deck slot that holds any of the given card ids by setting cardDataId to 0.
		// The slot itself stays in the deck's cardList.
		if( playerDecks == null || _cardIdList == null )
			return;

		for(int j=0;j<playerDecks.Count;j++) {
			DeckData deckData = playerDecks [j];
			if( deckData == null || deckData.cardList == null )
				continue;

			for(int i=0;i<deckData.cardList.Count;i++) {
				ulong _id = deckData.cardList[i].cardDataId;
				// A cardDataId of 0 marks an empty slot and is never compared against the list.
				if( _id == 0 )
					continue;

				for(int k=0; k<_cardIdList.Count;k++){
					if( _id == _cardIdList[k] )
						playerDecks[j].cardList[i].cardDataId = 0;	// 初期化
				}
			}
		}
	}

	/// <summary>
	/// Returns a Hashtable whose keys are the distinct cardDataIds found in any deck, each with a
	/// value of 0. Empty slots add a key of 0. Keys are boxed ulong, so callers must look them up
	/// with a ulong value.
	/// </summary>
	public Hashtable	GetCardDataIdListByDeckIn(){
		Hashtable _resultList = new Hashtable ();
		if( playerDecks != null ){
			for(int j=0;j<playerDecks.Count;j++) {
				DeckData deckData = playerDecks [j];
				for(int i=0;i<deckData.cardList.Count;i++) {

					DeckData.DeckDetail _data = deckData.cardList [i];
					if ( _resultList.ContainsKey ( _data.cardDataId ) ) 
						continue;

					_resultList.Add ( _data.cardDataId, 0 );
				}
			}
		}

		return _resultList;
	}


	/** USERDATA.Decksのカード編成情報を置き換える
	 */
	public void ChangeDeckDetailCard(ulong _beforeCardId, ulong _afterCardId){

		// Does nothing when either id is 0, so this method can neither empty a slot nor fill an
		// empty one.
		if (playerDecks == null || _beforeCardId == 0 || _afterCardId == 0)
			return;

		for (int j = 0; j < playerDecks.Count; j++) {
			DeckData deckData = playerDecks [j];
			if (deckData == null || deckData.cardList == null)
				continue;

			for (int i = 0; i < deckData.cardList.Count; i++) {
				ulong _id = deckData.cardList [i].cardDataId;
				if (_id == 0)
					continue;

				if( _id == _beforeCardId ){
					playerDecks[j].cardList[i].cardDataId = _afterCardId;
					break;	// 差し込める箇所は1か所のみ
				}
			}	// for
		}	// for
	}


	/** 図鑑に取得済みかどうか */
	public bool IsAlreadyObtainedCard(int _cardMstId)
	{
		// True only when the card is registered and its totalNum is above zero. Throws if
		// cardPictorialTable has not been assigned.
		if( !cardPictorialTable.ContainsKey(_cardMstId) ) return false;
		CardData _cardData = (CardData)cardPictorialTable [_cardMstId];
		return _cardData.totalNum > 0;
	}

	/** 図鑑から指定IDのカードを抽出する(実体を返す
	 */
	public CardData GetCardPictorial(int _cardMstId)
	{
		if( !cardPictorialTable.ContainsKey(_cardMstId) ) return null;
		// Returns the stored instance itself, so changes by the caller show up in every later
		// lookup. GetCloneCardPictorial is the variant that hands out a Clone.
		return (CardData)cardPictorialTable [_cardMstId];
	}

	/** 図鑑から指定IDのカードを抽出する(クローンを返す
	 */
	public CardData GetCloneCardPictorial(int _cardMstId)
	{
		if( !cardPictorialTable.ContainsKey(_cardMstId) ) return null;
		CardData _cardData = (CardData)cardPictorialTable [_cardMstId];
		return _cardData.Clone ();
	}

	/** 図鑑に登録する */
	public void AddCardPictorial(CardData _data)
	{
		if (cardPictorialTable == null) Debug.LogError ("Error:cardPictorialTable is null @ AddCardPictorial");
		int _id = _data.mstId;

		// An existing entry is taken out, has its totalNum raised by one and goes back under the
		// same key. A new card is stored as the passed object with totalNum forced to 1. Example:
		// registering mstId 40 twice gives totalNum 2.
		if (cardPictorialTable.ContainsKey (_id)) {
			CardData _cardData = (CardData)cardPictorialTable [_id];
			cardPictorialTable.Remove (_id);
			_cardData.totalNum++;
			cardPictorialTable.Add (_id, _cardData);
		} else {
			_data.totalNum = 1;
			cardPictorialTable.Add (_id, _data);
		}
	}

	/**
	 * [ここから下は間借り中]	--- End
	 */

	/** プレゼントアイテムの出現フラグを立てる */
	public void UpdateGiftItemList(GiftData.GiftItem _giftData, int quantity) {
		// A null gift or a quantity of 0 or below is ignored. Gift entries match on stdId.
		if (_giftData == null || quantity <= 0) {
			return;
		}

		Debug.Log ("UpdateGiftItemList " + _giftData.stdId + " quantity(" + quantity + ")");

		int listLength = giftItemList.Count;
		for (int i = 0; i < listLength; i++) {
			if (_giftData.stdId == giftItemList [i].stdId) {
				//すでにItemListにいるなら、quantity分個数足して終了
				Debug.Log ("already in the list, do nothing");

				// Adds quantity to the existing entry and raises the change flag read by
				// ItemListHasChanged.
				giftItemList [i].num += quantity;
				mItemListHasChanged = true;
				return;
			}
		}

		//itemListに新規追加
		Debug.Log (_giftData.name + " added to the list, iniNum is " + _giftData.num);
		// The passed object is appended with its own num, and quantity is not applied to it. This
		// branch does not set mItemListHasChanged.
		giftItemList.Add (_giftData);
		Debug.Log ("item List count: " + giftItemList.Count);
	}

    /* カード　保持 */

    /** カードストックエリアの枚数を求める該当ストックカードから種類が同じものは全て数えるのではなく、最もストック上限を圧迫する物のストック数を1とする。 */
	public int GetCardStockCount() {
        // Returns 0 when the stock is not loaded.
        if(cardStock == null){
            return 0;
        }

        // カードストックの種類によるカウント対象分け
        MasterStatus masterStatus = Singleton<MasterStatus>.GetInstance();
        // Splits the stock by each card's master stock_flg. Cards with false count one each; cards
        // with true count once per distinct mstId. Example: stock-flagged mstIds 5, 5, 7 plus two
        // unflagged cards give 2 + 2 = 4.
        var cardGroup = cardStock.ToLookup( card => masterStatus.GetCardMst(card.mstId).stock_flg );

        // ストック対象外のカードのカウント
        int count1 = cardGroup[false].Count();

        // ストック対象カードで同種類のカードを1枚としてカウント
        int count2 = cardGroup[true].GroupBy( card => card.mstId).Count();

        int count = count1 + count2;

        return count;
    }

    /** 指定カードが入る空きがあるか */
    public bool IsVacancyStockCardById(int mstId) {
		// Only stock-flagged cards are limited: their copy count must stay below
		// playerBasic.stockLimitCount. Example: a limit of 3 with 3 copies already held returns
		// false.
		MasterStatus masterStatus = Singleton<MasterStatus>.GetInstance();
		if( masterStatus.GetCardMst(mstId).stock_flg ){
			int stockCount = GetStockCountById ( mstId );
			return playerBasic.stockLimitCount > stockCount;
		}

		return true; // ストック対象外カードは、重複しても問題ないので。
    }

    public int GetStockCountById(int mstId) {
        MasterStatus masterStatus = Singleton<MasterStatus>.GetInstance();

        if( masterStatus.GetCardMst(mstId).stock_flg ){	// ストック対象の場合は、ストック数分返す。
            // For stock-flagged cards this is the number of copies held, found with LINQ Count
            // over cardStock.
            return cardStock.Count(card => card.mstId == mstId );   // linq
		}

    	// Unflagged cards report presence only, as 1 or 0, however many copies are held.
    	return cardStock.Any( card => card.mstId == mstId )? 1 : 0;		// 1 きるのであれば1。そうでない場合は0
    }

    public int GetVacantCardStock(){
        if ( cardStock == null ) return 0;
        // Card max from playerState minus the weighted count from GetCardStockCount. The result
        // goes negative when the count exceeds the max.
        return playerState.getCardMax() - GetCardStockCount();
    }

    public CardData GetCardData(ulong _card_data_id) {
        if ( cardStock == null ) return null;

        // Linear search on dataId that returns the first match, or null when none is found or the
        // stock is not loaded.
        for (int i = 0, l = cardStock.Count; i < l; i++) {
            if (cardStock[i].dataId == _card_data_id) {
                return cardStock[i];
            }
        }
        return null;
    }

	public void RemoveCards( List<CardData> cardDatas )
	{
		// For each requested card, removes only the first stock entry with the same uid. A uid
		// listed twice removes two matching entries if both exist.
		if (cardStock == null || cardDatas == null) return;

		for (int i = 0; i < cardDatas.Count; i++) {
			for (int j = 0; j < cardStock.Count; j++) {
				if (cardDatas[i].uid == cardStock[j].uid) {
					cardStock.RemoveAt (j);
					break;
				}
			}
		}
	}


	public void RemoveCards( List<ulong> cardDataIds )
	{
		// Same as the uid overload but matches on dataId. The break after RemoveAt keeps the inner
		// loop from reading a shifted index.
		if (cardStock == null || cardDataIds == null) return;

		for (int i = 0; i < cardDataIds.Count; i++) {
			for (int j = 0; j < cardStock.Count; j++) {
				if (cardDataIds[i] == cardStock[j].dataId ) {
					cardStock.RemoveAt (j);
					break;
				}
			}
		}
	}


	public void AddCardData(CardData _newCardData){

		if (cardStock == null)
			cardStock = new List<CardData> ();

		// The card master must exist; when it is missing the card is logged through Dorbetor.Log.e
		// and left out of the stock.
		MasterData.CardMst _cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst (_newCardData.mstId);

		if (_cardMst == null) {
			Dorbetor.Log.e("Error:RequestCardListOffset:存在しないカードマスタがあります:id:" + _newCardData.mstId);
			return;
		}

		// The stored object is a new CardData built from the master and the passed data, not the
		// passed instance.
		CardData _cardData = new CardData (_cardMst, null, _newCardData);

		// An entry with the same dataId is overwritten in place, keeping its position; otherwise
		// the card is appended at the end.
		for (int i = 0; i < cardStock.Count; i++) {
			if (cardStock [i].dataId == _cardData.dataId) {
				cardStock[i] = _cardData;
				return;
			}
		}

		cardStock.Add (_cardData);
	}


	/** プレゼントBOXからの削除処理 */
	public void RemovePresentBox( List<ulong> _presentIds )
	{
		// Removes the first present with each given id. presentBoxListNum is not changed here, so
		// the count used by the other present-box helpers stays as it was.
		if (presentBoxList == null || _presentIds==null) return;

		for(int i=0,l=_presentIds.Count;i<l;i++){
			for(int j=0,k=presentBoxList.Count;j<k;j++){
				if( _presentIds[i] == presentBoxList[j].id){
					presentBoxList.RemoveAt(j);
					break;
				}
			}
		}
	}


	/** プレゼントBOXの未開封件数を取得 */
	public int GetPresentBoxNotOpenNum()
	{
		int notOpen_cnt = 0;

		// presentBoxListNum gates the scan: with 0 the list is not read at all and the result is
		// 0. Only entries in STATUS.DEFAULT count.
		if( presentBoxListNum > 0 ){
			foreach( PresentBoxData d in presentBoxList) {
				if( d.status == PresentBoxData.STATUS.DEFAULT )
					notOpen_cnt++;
			}
		}
		return notOpen_cnt;
	}

	/** プレゼントBOXの空き数を取得 */
	public int GetVacantPresentBox()
	{
		// Reads present_limit from the UserDataSystem master that is valid at playerBasic's
		// current time and subtracts presentBoxListNum. Example: a limit of 500 with 480 presents
		// gives 20.
		var ct = playerBasic.now();
		int _sysID = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId ( MasterManager.MASTER_TYPE.USER_DATA_SYSTEM ) ;
		MasterData.UserDataSystem system = Singleton<MasterStatus>.GetInstance().GetUserDataSystem ( ct, _sysID );

		return system.present_limit - presentBoxListNum;
	}



    /** アイテムリストにあるアイテムをアイテムIDで検索して見つかったらその数量を増やす。初して追加する時は渡された引数の値を登録する */
	public void UpdateItemList(ItemData itemData, int quantity) {
		// A null item or a quantity of 0 or below is ignored. Entries match on mstId.
		if (itemData == null || quantity <= 0 ) {
			return;
		}
		Debug.Log ("UpdateItemList " + itemData.mstId + " quantity(" + quantity + ")");

		int listLength = itemStock.Count;
		for (int i = 0; i < listLength; i++) {
			if (itemData.mstId == itemStock [i].mstId) {
				//すでにItemListにいるなら、quantity分個数足して終了
				Debug.Log ("already in the list, do nothing");

				// Increases the existing entry and sets the change flag read by
				// ItemListHasChanged.
				itemStock [i].num += quantity;
				mItemListHasChanged = true;
				return;
			}
		}

		//itemListに新規追加
		Debug.Log (itemData.name + " added to the list, iniNum is " + itemData.num);
		// New entries are appended as the passed object with their own num, without adding
		// quantity and without setting the change flag.
		itemStock.Add (itemData);
		Debug.Log ("item List count: " + itemStock.Count);
	}

	// 見つかったアイテムをリストから減らす
	public void RemoveItem(int quantity, ItemData itemData) {
		// Only the first entry with the item's mstId is reduced, and the change flag is set as
		// soon as a match is found.
		if (quantity < 1 || itemData == null ) {
			return;
		}

		Debug.Log ("item List count: " + itemStock.Count);
		int nListLength = itemStock.Count;
		for (int i = 0; i < nListLength; i++) {
			if (itemData.mstId == itemStock [i].mstId) {
				mItemListHasChanged = true;
				Debug.Log ("removing " + quantity + " off from " + itemData.mstId + " which now has " + itemData.num);
				itemStock [i].num -= quantity;
				// An entry that reaches 0 or below is dropped from itemStock. Example: num 2 minus
				// 3 removes it.
				if (itemStock [i].num <= 0) {
					Debug.Log ("less than 0, remove " + itemData.mstId + " from list");
					itemStock.RemoveAt (i);
				}
				return;
			}
		}
	}

	/* ガチャ　新規 */

	// アイテム所持確認
	public bool HaveItemType(ItemData.TYPE _type) {
		int listLength = itemStock.Count;
		for( int i=0; i<listLength; i++ ){
			ItemData id = itemStock[ i ];
			// Ownership needs num above zero, so an entry kept at 0 does not count.
			if ( id.type == _type && id.num > 0 ) {
				return true;
			}
		}
		return false;
	}

	// アイテム 保持確率一覧返却
	public List<ItemData> GetItemType( ItemData.TYPE _type ) {
		List< ItemData > ot = new List< ItemData >();
		int listLength = itemStock.Count;
		for( int i=0; i<listLength; i++ ){
			ItemData id = itemStock[ i ];
			// Collects every entry of the type, including entries whose num is 0, and returns an
			// empty list when none match.
			if ( id.type == _type ) {
				ot.Add( id );
			}
		}
		return ot;
	}


	/* ミュージカル　新規 */
	public MusicalStaminaBoostData GetStaminaBoostData(int _musical_group_id){
		MusicalStaminaBoostData _data = null;

		// Returns null when the table is unset or has no entry for the group.
		if (staminaBoostDataTable != null && staminaBoostDataTable.ContainsKey (_musical_group_id)) {
			_data = staminaBoostDataTable[_musical_group_id] as MusicalStaminaBoostData;
		}
		return _data;
	}

	// gameID指定で該当ミュージカルを取得する
	public MusicalGameData GetMusicalGameData(int _musical_id){
		if (musicalGameDataList == null) return null;

		// Matches on mm_mstID and returns the first hit, or null when nothing matches or the list
		// is not loaded.
		for (int i=0, l = musicalGameDataList.Count; i<l; i++){
			if( musicalGameDataList[i].mm_mstID == _musical_id )
				return musicalGameDataList[i];
		}

		return null;
	}
		
	/* ガチャ */

	// IDから保持しているGachaDataを取得
	public GachaData GetGachaDataByMstId ( int _gachaMstId ) {

		// Returns the first gacha whose gachaID matches, or null.
		if ( gachaDataList == null ) return null;

		foreach ( GachaData data in gachaDataList ) {

			if ( data.gachaID == _gachaMstId ) {
				return data;
			}
		}

		return null;
	}



	// 指定ガチャIDのFreeでのプレイ可能数の計算　(購入可能数超えていたらMax変換して比較して　Max以下だったら課金通貨で残りを使える)
	public int CalcGachaPlayNumByFree( GachaData data ) {

		int n = 0;

		// Only V2Type.Friend gachas can be played with the free currency; every other type, and a
		// null gacha, yields 0.
		if ( data == null || data.GachaV2Type != GachaData.V2Type.Friend ) return n;
		if ( data.buttonList != null && data.buttonList.Count > 0 && data.buttonList[ 0 ] != null && data.buttonList[ 0 ].cost > 0 ) {
            // The number of pulls affordable with playerState.gacha at the first button's cost. A
            // missing button or a cost of 0 leaves n at 0.
            n = playerState.gacha / data.buttonList[ 0 ].cost;
		}	

		// 所持最大数を取得　
		n = Mathf.Min ( GetVacantCardStock(), n );
		// 最大10連
		n = Mathf.Min ( 10, n );
		return n;
	}



	// オフィシャル対応ガチャ タブ名前データ置きリセット
	public void ClearGachaTabName() {
		if ( gachaTabNameList != null ) {
			gachaTabNameList.Clear();
		}
	}


	// オフィシャル対応ガチャ　タブ名 セット
	public void SetGachaTabName ( GachaData.TabType _tabType, string _name ) {

		if ( gachaTabNameList == null ) gachaTabNameList = new List<GachaTabName>();
		
		var nCount = gachaTabNameList.Count;	// EventタブTypeが重複してしまうので、同じTabTypeが来た場合は上書きしてあげる.
		var bSameFound = false;
		for ( int i = 0; i < nCount; i++ ) {
			GachaTabName gtn = gachaTabNameList[ i ];
			if ( gtn.tabType == _tabType ) {
				// Entries are updated in place by tab type, so each tab type keeps one name.
				gtn.name = string.Copy ( _name );
				gachaTabNameList[ i ] = gtn;
				bSameFound = true;
				break;
			}
		}

		if ( !bSameFound ) {
			GachaTabName gtn = new GachaTabName();
			gtn.tabType = _tabType;
			gtn.name = string.Copy ( _name );
			gachaTabNameList.Add ( gtn );
		}
	}


	// オフィシャル対応ガチャ　タブ名 取得
	public bool GetGachaTabName ( GachaData.TabType _tabType, ref string _tabName ) {

		// On a miss the ref argument is set to "???" and false is returned, so callers always
		// receive a printable name.
		if ( gachaTabNameList != null ) {
			foreach( GachaTabName gtn in gachaTabNameList ) {
				if ( gtn.tabType == _tabType ) {
					_tabName = string.Copy ( gtn.name );
					return true;
				}
			}
		}
		_tabName = "???";
		return false;
	}


	// オフィシャル対応ガチャ 保存データとして保持
	public GachaRateData GetGachaRateData() {
		return gachaRateData;
	}


	/** GachaV2TypeのみでV1に香るTypeを取得できない...Stock FesNorm Friendが対象Tabに渡るらしい...うっかり
	 *  オフィシャルTab自体１ガチャしか設定できないのでCardChangeSelectモーダルで使用
	 *  カード仕様猶予延長中にガチャを凄く後追加して厄落としに直しておいた優しい関数
	 *  V2Typeのオフィシャルはゴミなのでウェイトタイプなのでそれぞれタブと同じTypeにしてもらう手間が必要。
	 */
	public void GachaTypeSetException() {
		if ( gachaDataList != null ) {
			foreach( GachaData gachaData in gachaDataList ) {
				// Only entries whose GachaV2Type is at or above V2Type.Max are rewritten. A
				// tab_type from 1 to 4 is copied into type_v2; anything else becomes 1.
				if ( gachaData == null || gachaData.GachaV2Type < GachaData.V2Type.Max ) continue;
				if ( gachaData.tab_type > 0 && gachaData.tab_type <= 4 ) {		// イベント以外はtab_typeは意味あるよ.
					gachaData.type_v2 = gachaData.tab_type;
				}
				else {
					gachaData.type_v2 = 1;
				}
			}
		}
	}

	/* キャラ一覧 */
	public CharacterData GetCharaData ( int _idx ) {

		// Builds the same decimal string key that SetCharaData stores, e.g. 12 becomes "12".
		var idx_str = string.Empty + _idx;

		if ( characterTable != null && characterTable.ContainsKey( idx_str ) ) {
			return (CharacterData)characterTable [ idx_str ];
		}

		return null;
	}


	public void SetCharaData ( CharacterData _data ) {

		if ( _data == null )
			return;

		int _id = _data.characterId;

		if ( characterList == null ) characterList = new List<CharacterData> ();
		// Any entry with the same characterId is removed before the new one is added, so the list
		// holds one entry per id.
		CharacterData _table_data = characterList.Find ( delegate ( CharacterData item ) {
			return item.characterId == _id;
		} );
		
		if ( _table_data != null ) {
			characterList.Remove ( _table_data );
		}
		characterList.Add ( _data );
		// Re-sorted on every call so the list stays in ascending characterId order.
		characterList.Sort ( delegate ( CharacterData mca1, CharacterData mca2 ) {
			return mca1.characterId - mca2.characterId;
		} );

		if ( characterTable == null ) characterTable = new Hashtable ();

		// The table is kept in step with the list under the string form of the id, replacing any
		// older entry.
		var key_str = string.Empty + _id;
		if ( characterTable.ContainsKey( key_str ) ) {
			characterTable.Remove ( key_str );
		}
		characterTable.Add ( key_str, _data );
	}


	/* ミッションクエスト　バッジ */
	public int GetRewardQuestBadge() {
		int badgeNum = 0;
		PlayerData.BadgeInfo info = Singleton<UserStatus>.GetInstance().badgeInfo;
		// Reads the shared instance rather than this. Returns -1 when the beginner mission flag is
		// set and 0 otherwise.
		if ( info != null && info.mission_quest_beginner ) {
			badgeNum = -1;
		}
		return badgeNum;
	}


	/* Shop Goods data */
	public GoodsShopData GetGoodsShopItem( int _mstId ) {

		if ( _mstId == 0 ) return null;

		// A master id of 0 is treated as no item and returns null at once.
		for ( int i = 0; i < goodsShopItemList.Count; i++ ) {
			if ( _mstId == goodsShopItemList[ i ].id ) {
				return goodsShopItemList[ i ];
			}
		}
		return null;
	}

	public GoodsShopData BuyGoodsShopItem( int _mstId, int _num ) {

		if ( _mstId == 0 ) return null;

		for ( int i = 0; i < goodsShopItemList.Count; i++ ) {
			if ( _mstId == goodsShopItemList[ i ].id ) {
				// Lowers the cached tradeNum by the bought amount and returns the updated entry;
				// this changes only the local copy.
				goodsShopItemList[ i ].tradeNum -= _num;
				return goodsShopItemList[ i ];
			}
		}
		return null;
	}

	/** GoodsShopリクエスト済みかどうかを確認する用 */
	public bool GoodsShopRequest {
		get {
			return goodsShopRequestFlag;
		}
		set {
			goodsShopRequestFlag = value;
		}
	}


	/* チュートリアル */
	public PlayerData.TutorialMainID GetNowTutorialMain() {
		// Casts the raw counter to the enum and returns NONE when the basic profile is not loaded.
		if ( playerBasic == null ) return PlayerData.TutorialMainID.NONE;
		return (PlayerData.TutorialMainID)playerBasic.tutorialMainCounter;
	}

	public bool IsCompleteTutorialMain( PlayerData.TutorialMainID id ) {
		if ( playerBasic == null ) return false;
		// Completion means the id's numeric value is at or below the counter. Example: with a
		// counter of 5, every id valued 5 or less counts as complete.
		return (int)id <= playerBasic.tutorialMainCounter;
	}

	public bool IsCompleteAwakeTutorial() {
		bool isComplete = false;
		// Complete once MAIN007 is passed, or once MAIN006 is passed and the awake-fix mini
		// tutorial is no longer set to display.
		if ( IsCompleteTutorialMain( PlayerData.TutorialMainID.MAIN007 ) ) {
			isComplete = true;
		}
		else if ( IsCompleteTutorialMain( PlayerData.TutorialMainID.MAIN006 ) && !MiniTutorialCtrl.IsDispTutorial( MiniTutorialCtrl.TYPE.CAST_AWAKE_TUTORIAL_FIX ) ) {
			isComplete = true;
		}
		return isComplete;
	}

	public bool IsCompleteTutorialMini( PlayerData.TutorialMiniID id ) {
		if ( playerBasic == null ) return true;
		// Each mini tutorial is one bit of tutorialMiniFlag. Example: id 3 tests mask 8. With no
		// basic profile loaded every mini tutorial reports complete.
		return ( ( 1 << (int)id ) & playerBasic.tutorialMiniFlag ) != 0;
	}


	/* イベントランキング */
	public void SetEventRankingCharUserList( CharacterData.ID _charId, List<EventAllRankingBase.SCORE_PT_RANKING_DATA> _list ) {
		// The table is created on first use, and an existing list for the character is replaced.
		if ( eventRankingCharUserList == null ) eventRankingCharUserList = new Hashtable();

		int key = (int)_charId;
		if ( eventRankingCharUserList.ContainsKey( key ) ) {
			eventRankingCharUserList.Remove( key );
		}
		eventRankingCharUserList.Add( key, _list );
	}

	public List<EventAllRankingBase.SCORE_PT_RANKING_DATA> GetEventRankingCharUserList( CharacterData.ID _charId ) {
		if ( eventRankingCharUserList == null ) return null;

		int key = (int)_charId;
		if ( !eventRankingCharUserList.ContainsKey( key ) ) return null;

		// Returns null for an unset table or an unknown character.
		return (List<EventAllRankingBase.SCORE_PT_RANKING_DATA>)eventRankingCharUserList[ key ];
	}


	/* SDコマーシャル */
	public List<SdCommercialData> GetSdCommercialDataList() {
		return sdCommercialDataList;
	}

	public void SetSdCommercialDataList( List<SdCommercialData> _data ) {
		sdCommercialDataList = _data;
	}


	/* 巡業劇場シナリオ */
	public List<TouringTheaterUserData> GetTouringTheaterUserDataList() {
		// Returns a new list of new TouringTheaterUserData objects, each built from a stored
		// entry. Throws if the list has never been set.
		List<TouringTheaterUserData> retList = new List<TouringTheaterUserData>();
		for ( int i = 0; i < touringTheaterUserDataList.Count; i++ ) {
			TouringTheaterUserData data = new TouringTheaterUserData( touringTheaterUserDataList[ i ] );
			retList.Add( data );
		}
		return retList;
	}

	public void SetTouringTheaterUserDataList( List<TouringTheaterUserData> _data ) {
		touringTheaterUserDataList = _data;
	}

	public void UpdateTouringTheaterUserDataList( TouringTheaterUserData _data ) {
		if ( touringTheaterUserDataList == null ) Debug.LogError( "遠征終了データがありません！" );

		// Matches are gathered first and removed afterwards, so the list is never changed while it
		// is being indexed. An entry matches when both terms_id and deck_index are equal.
		List<TouringTheaterUserData> removeList = new List<TouringTheaterUserData>();
		for ( int i = 0; i < touringTheaterUserDataList.Count; i++ ) {
			if ( touringTheaterUserDataList[ i ].terms_id == _data.terms_id && touringTheaterUserDataList[ i ].deck_index == _data.deck_index ) {
				removeList.Add( touringTheaterUserDataList[ i ] );
			}
		}
		foreach ( TouringTheaterUserData data in removeList ) {
			touringTheaterUserDataList.Remove( data );
		}
	}


	/* コレクションシリーズ・マイルストーン */
	public void SetCollectionTreeAssetUserDataList( List<CollectionTreeAssetUserData> _list ) {
		collectionTreeAssetUserDataList = _list;
	}

	public Dictionary<long, CollectionTreeAssetUserData> GetCollectionTreeAssetUserDataList() {
		if ( collectionTreeAssetUserDataList == null ) return null;

		// Builds a new dictionary on each call, keyed by collection_asset_mst_id. Dictionary.Add
		// throws if two entries share that id.
		Dictionary<long, CollectionTreeAssetUserData> retTable = new Dictionary<long, CollectionTreeAssetUserData>();
		foreach ( CollectionTreeAssetUserData data in collectionTreeAssetUserDataList ) {
			retTable.Add( data.collection_asset_mst_id, data );
		}
		return retTable;
	}


	/* キャラクエスト */
	public class MusicalFinishResult{

		/// <summary>
		/// Holds one musical's result data for the result screen. The three story fields are
		/// checked for content to decide whether story scenes play right away.
		/// </summary>
		public List<string> loveStoryList;								// この値が空じゃない場合はストーリー演出をリアルタイムで流す
		public List<string> memberStoryList;							// この値が空じゃない場合はストーリー演出をリアルタイムで流す
		public PlayerData.RevolTalkPointUpParam cardRevolData;			// この値が空じゃない場合はストーリー演出をリアルタイムで流す

		public bool isGotoPresentBox;									// プレゼントボックスチェック演出リアルタイムを明示

		public List<MusicalData.StoryKeyData> mainStoryOldData;			// MainStoryManager で使用	// 交流実施前のMainQuestデータ、**交流実施前をどこで引くか？

		/// <summary>
		/// Stored as reported for the result screen; nothing in this class reads it.
		/// </summary>
		public int	battleOrder;			// バトル順位

		/* リザルト画面初期化用	*/
		public int		addEventTicket;
		public int		addEventTicketBonus;
		public int		addEventPoint;											// Result ContentのAdded EP
		public float	addRankBonusRatio;										// Result ContentのRank pt
		public int		addRankBonusPoint;										// Result ContentのRank pt
		public decimal 	addItemBonusRatio;										// Result ContentのItem pt
		public int		addItemBonusPoint;										// Result ContentのItem pt
		public decimal	addCardBonusRatio;										// Result ContentのCard pt
		public int		addCardBonusPoint;										// Result ContentのCard pt

		public int		addEventBoostStartTime;
		public float	addEventBoostStartPoint;
		public float	addEventBoostStartTicket;

		public decimal	addEventBoostActiveRatio;
		public int		addEventBoostActivePoint;
		public float	addEventBoostActiveTicket;

		public int		addBaseEventPoint;										// 交流ボーナス前のポイント

		public decimal	addRankBreakBonusRatio;									// Boosterボーナス
		public int		addRankBreakBonusPoint;									// Boosterボーナス
		public int		addScoreOrderBonusPoint;								// 順位ボーナス
		public int		addDramaMusicalBonusPoint;								// ミュージカル楽曲相性ボーナス

		public bool isMissionClear;												// true:ミッションクリア済み

		/* earned exp & progress bar param */
		public int addExpTotalPoint;
		public int addExpSumPoint;
		public int addLovelySumPoint;
		public int addLovelyPoint;
		public int addGachaSumPoint;
		public int addGachaPoint;

		public int TapGameResultMemberLovePt;								// リズムタッピングゲーム：恋愛ストーリー解放：メンバーラブポイント：上昇分
		public bool TapGameResultMemberLoveStoryOpenFlg;					// リズムタッピングゲーム：恋愛ストーリー解放：演出開始フラグ
		public int TapGameResultScore;										// タップゲーム結果：アピールスコア
		public int TapGameResultRank;										// タップゲーム結果：アピールで獲得した順位

		public MusicalFinishEventResult MusicalFinishEventResult;			// イベント報酬の情報
	}


	/* イベント報酬の情報 */
	public class MusicalFinishEventResult{

		/// <summary>
		/// Event reward details, held in MusicalFinishResult.MusicalFinishEventResult. Unlike the
		/// outer class, its card bonus ratio is an int.
		/// </summary>
		public int		EventReceiveId;
		public int		EventReceiveType;
		public List<AssetData.Asset> EventRewardList;
		public int		EventRewardPoint;
		public string	EventUsedSpecialNum;
		public int		addBaseEventPoint;
		public int		addCardBonusPoint;
		public int		addCardBonusRatio;
		public int		addDramaMusicalBonusPoint;
		public int		addItemBonusPoint;
		public int		addRankBonusPoint;
		public int		addRankBreakBonusPoint;
		public string	event_item_magni;
		public float	event_point_magni;
	}


	/* GACHA 選択用 */
	public class GachaTabName{

		/// <summary>
		/// One tab name per tab type, kept in that shape by SetGachaTabName.
		/// </summary>
		public GachaData.TabType	tabType;
		public string				name;
	}


	/* ホーム画面の通信取得状況 */
	public class HomeSceneConnection{

		/// <summary>
		/// One flag per piece of home-screen data, matching the names of the fields they track.
		/// </summary>
		public bool playerBasic;
		public bool playerState;
		public bool characterList;
		public bool loginBonus;
		public bool campaignBoostData;
		public bool sdCommercialDataList;
		public bool commercialStroryData;
		public bool playerAcceptFriends;
		public bool bingoCardInfoList;
		public bool rewardQuestData;
		public bool characterTalk;
		public bool limitedOfferData;
		public bool homeInfomationData;
		public bool membershipBonusData;
		public bool homeSceneData;
		public bool badgeInfo;
	}


	/* シアター画面の通信取得状況 */
	public class TheatreSceneConnection{

		/// <summary>
		/// Same scheme as HomeSceneConnection, with flags for the theatre screen's data.
		/// </summary>
		public bool playerBasic;
		public bool playerState;
		public bool characterList;
		public bool badgeInfo;
		public bool stageList;
		public bool floorList;
		public bool wallList;
		public bool chairList;
		public bool interiorList;
		public bool theatreDeck;
		public bool visitorList;
		public bool characterTalk;
		public bool playerFriends;
		public bool isNewAvatar;
		public bool cheerStampAssetList;
		public bool cheerStampList;
		public bool giftCharList;
	}


	public bool GetBingoCardData(int _id, ref BingoCardData _bingoCardData) {
		bool ret = false;
		// The ref argument is always assigned, with null on a miss. The return value reports
		// whether a card with this manager_mst_id exists.
		_bingoCardData = bingoCardDataList.Find (delegate(BingoCardData data) {
			return data.manager_mst_id == _id;
		});
		if (_bingoCardData != null) {
			ret = true;
		}
		return ret;
	}

	public bool AddBingoCardData(BingoCardData _bingoCardData) {
		bool ret = false;
		// Adds only when no card shares the manager_mst_id; a duplicate is left out and false is
		// returned.
		BingoCardData bingoCardData = bingoCardDataList.Find (delegate(BingoCardData data) {
			return data.manager_mst_id == _bingoCardData.manager_mst_id;
		});
		if (bingoCardData == null) {
			bingoCardDataList.Add (_bingoCardData);
			ret = true;
		}
		return ret;
	}

	public bool UpdateBingoCardData(BingoCardData _bingoCardData) {
		int listNum = bingoCardDataList.Count;
		for (int i = 0; i < listNum; i++) {
			BingoCardData bingoCardData = bingoCardDataList [i];
			if (bingoCardData.manager_mst_id == _bingoCardData.manager_mst_id) {
				// Returns true at the first matching card whose UpdateAllData reports success. If
				// it reports false, the scan goes on and the method may end with false.
				if (bingoCardData.UpdateAllData(_bingoCardData)) {
					bingoCardDataList [i] = bingoCardData;
					return true;
				}
			}
		}
		return false;
	}


	public bool UpdateGachaData ( int _gachaId, GachaData _gachaData ) {

		var ret = false;
		if ( gachaDataList != null ) {
			var listLength = gachaDataList.Count;
			for (int i = 0; i < listLength; i++ ) {
				GachaData gachaData = gachaDataList [i];
				if ( gachaData.gachaID == _gachaId ) {
					if ( _gachaData != null ) {
						// Replaces only the button list, with a new list holding the new data's
						// buttons. A null argument removes the gacha instead, and the break right
						// after keeps the loop from running on the shortened list.
						gachaData.buttonList = new List<GachaData.GachaButtonData>( _gachaData.buttonList );
						gachaDataList[ i ] = gachaData;
					}
					else {
						gachaDataList.Remove ( gachaDataList [ i ] );
					}
					ret = true;
					break;
				}
			}
		}
		return ret;
	}

	/* 一括GachaRequest でボタンデータ返却用 */
	public GachaData.GachaButtonData GetGachaButtonData( int _gachaId, int _buttonID ) {
		
		GachaData.GachaButtonData ret = null;

		// Stops at the first gacha with the given id and returns null if that gacha has no such
		// button, without looking at later entries.
		foreach ( GachaData data in gachaDataList ) {

			if ( data.gachaID == _gachaId ) {
				foreach ( GachaData.GachaButtonData buttonData in data.buttonList ) {

					if ( buttonData.buttonID == _buttonID ) {
						return buttonData;
					}
				}

				return ret;
			}
		}

		return ret;
	}



	//**------------------------------------------------------------------------------------
	/* ShopItem　 API用　*/
	public void SetItemShopCMList ( ItemShopData.ShopType shopType, List<ItemShopData> value ) {
		// Indexer assignment, so a later call for the same shop type replaces the earlier list.
		_itemShopCMList[ (int)shopType ] = value;
	}

	public List<ItemShopData> GetItemShopCMList ( ItemShopData.ShopType shopType ) {

		if ( _itemShopCMList.ContainsKey( (int)shopType ) ) {
			return _itemShopCMList[ (int)shopType ];
		}

		return null;
	}

	public void SetItemShopList ( ItemShopData.ShopType shopType, List<ItemShopData> value ) {
		_itemShopListByType[ (int)shopType ] = value;
	}

	public List<ItemShopData> GetItemShopList ( ItemShopData.ShopType shopType ) {

		if ( _itemShopListByType.ContainsKey( (int)shopType ) ) {
			return _itemShopListByType[ (int)shopType ];
		}

		return null;
	}

	private List<ItemShopData> GetItemShopListAll ( ){

		List<ItemShopData> shopItemList = new List<ItemShopData>();
		// Concatenates every type's list in dictionary enumeration order into a new list on each
		// call.
		foreach( var shopList in _itemShopListByType.Values ) {
			shopItemList.AddRange( shopList );
		}
		return shopItemList;
	}

	/* Shop Item data */
	public ItemShopData GetItemShopItem( int mstId ) {

		if ( mstId == 0 ) return null;

		// Searches all shop types at once and returns the first entry with the id. A master id of
		// 0 returns null.
		List<ItemShopData> shopItemList = GetItemShopListAll();
		for ( int i = 0; i < shopItemList.Count; i++ ) {
			if ( mstId == shopItemList[ i ].id ) {
				return shopItemList[i];
			}
		}
		return null;
	}

	public ItemShopData BuyItemShopItem( int mstId, int num ) {

		if ( mstId == 0 ) return null;

		List<ItemShopData> shopItemList = GetItemShopListAll();
		for ( int i = 0; i < shopItemList.Count; i++ ) {
			if ( mstId == shopItemList[ i ].id ) {
				// Lowers tradeNum on the shared entry, so the change shows up in the per-type list
				// as well.
				shopItemList[i].tradeNum -= num;
				return shopItemList[i];
			}
		}
		return null;
	}

	/** ItemShopリクエスト済みかどうかを確認する用 */
	public bool itemShopRequest {
		get {
			return itemShopRequestFlag;
		}
		set {
			itemShopRequestFlag = value;
		}
	}
	//**------------------------------------------------------------------------------------

	/** SDキャラ出現情報リストに引数の値を代入する */
	public void SetMenuSdInfo(MenuSdInfoCtrl.MenuSdInfo _info)
	{
		// A new id is added. An existing entry is replaced only while its endMessage is false, so
		// after it turns true that id is never updated again.
		if (!menuSdInfoList.ContainsKey(_info.id))
		{
			menuSdInfoList.Add(_info.id, _info);
		}
		else if (!menuSdInfoList[_info.id].endMessage)
		{
			menuSdInfoList[_info.id] = _info;
		}
	}

	/** _usedDataを使用した後のUserStatusを整理する */
	public void AddPlayerAsset(AssetData.Asset _usedData)
	{
		if (_usedData == null)
		{
			return;
		}

		// Adds a received asset to the cached state. Cases it cannot apply locally ask
		// RequestManager for a fresh download instead.
		switch (_usedData.assetType)
		{
		case StaticDefines.EItemType.TYPE_ITEM:
			if (itemStock == null)
				return;
			{
				ItemData item = itemStock.Find(delegate (ItemData data)
				{
					return data.mstId == _usedData.assetId;
				});

				if (item != null)
				{
					// Passes the stock entry itself, so UpdateItemList always finds it and adds
					// assetNum to it.
					UpdateItemList(item, _usedData.assetNum);
				}
				else
				{
					// An item not yet in stock cannot be added locally, so the item list and the
					// player state are requested again and the method returns.
					MonoSingleton<RequestManager>.GetInstance().RequestItemList(true, true, true);
					MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
					return;
				}

				switch (item.type)
				{
				case ItemData.TYPE.JEWEL:
					if (playerState != null)
					{
						playerState.jewel += _usedData.assetNum;
						// Jewels raise the total and, for two item master ids, also the matching
						// buy or free counter. Any other jewel id raises only the total.
						if (item.mstId == 1001)
						{
							playerState.jewelBuy += _usedData.assetNum;
						}
						else if (item.mstId == 1002)
						{
							playerState.jewelFree += _usedData.assetNum;
						}
					}
					break;
				case ItemData.TYPE.HEAL:
				case ItemData.TYPE.GACHA_TICKET:
				case ItemData.TYPE.POINT_UP:
				case ItemData.TYPE.STAFF:
				case ItemData.TYPE.CARD_HAVE:
					//特に処理なし
					break;
				default:
					break;
				}
			}
			break;
		case StaticDefines.EItemType.TYPE_POINT:
			// Adds the amount to the free gacha currency that CalcGachaPlayNumByFree divides.
			playerState.gacha += _usedData.assetNum;
			break;
		case StaticDefines.EItemType.TYPE_CARD:
			// Cards are not built locally; the whole card list is requested again.
			MonoSingleton<RequestManager>.GetInstance().RequestCardList(true, true, true);
			break;
		case StaticDefines.EItemType.TYPE_GIFT_ITEM:
			if (giftItemList == null)
				return;
			{
				GiftData.GiftItem give = giftItemList.Find(delegate (GiftData.GiftItem gift)
				{
					return gift.stdId == _usedData.assetId;
				});

				if (give != null)
				{
					UpdateGiftItemList(give, _usedData.assetNum);
				}
				else
				{
					MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList(true, true, true);
				}
			}
			break;
		case StaticDefines.EItemType.TYPE_THEATRE_AVATAR:
			{
				// The avatar refresh is sent only when some avatar list already holds entries;
				// otherwise nothing is requested.
				if (allAvatarList.Count == 0)
					return;

				MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(true, true, true);

			}
			break;
		case StaticDefines.EItemType.TYPE_PRESENT_BOX:

		case StaticDefines.EItemType.TYPE_TICKET:

		case StaticDefines.EItemType.TYPE_GUEST_CHARACTER:
		case StaticDefines.EItemType.TYPE_FRIEND_APPEARANCE:
		case StaticDefines.EItemType.TYPE_EXTERNAL_COMMERCIAL_APPEARANCE:

		default:
			break;
		}
	}

	public void UsedPlayerAsset(AssetData.Asset _usedData)
	{
		if (_usedData == null)
		{
			return;
		}

		switch (_usedData.assetType)
		{
		case StaticDefines.EItemType.TYPE_ITEM:
			// Reverses AddPlayerAsset for items, so jewel counters drop by the same split. An item
			// not in stock leaves everything unchanged.
			ItemData item = itemStock.Find(delegate(ItemData data) {
				return data.mstId == _usedData.assetId;
			});

			if (item == null)
				return;

			// Runs before the type switch; the item reference stays usable even if RemoveItem
			// drops it from the list.
			RemoveItem(_usedData.assetNum, item);

			switch (item.type)
			{
			case ItemData.TYPE.JEWEL:
				if (playerState != null)
				{
					playerState.jewel -= _usedData.assetNum;
					if (item.mstId == 1001)
					{
						playerState.jewelBuy -= _usedData.assetNum;
					}
					else if (item.mstId == 1002)
					{
						playerState.jewelFree -= _usedData.assetNum;
					}
				}
				break;
			case ItemData.TYPE.HEAL:
			case ItemData.TYPE.GACHA_TICKET:
			case ItemData.TYPE.POINT_UP:
			case ItemData.TYPE.STAFF:
			case ItemData.TYPE.CARD_HAVE:
				//特に処理なし
				break;
			default:
				break;
			}
			break;
		case StaticDefines.EItemType.TYPE_POINT:
			// Only items and the gacha point are deducted locally. Cards, gifts, avatars and the
			// remaining types fall through to do nothing.
			playerState.gacha -= _usedData.assetNum;
			break;
		case StaticDefines.EItemType.TYPE_CARD:

		case StaticDefines.EItemType.TYPE_GIFT_ITEM:
		case StaticDefines.EItemType.TYPE_PRESENT_BOX:
			
		case StaticDefines.EItemType.TYPE_TICKET:

		case StaticDefines.EItemType.TYPE_GUEST_CHARACTER:
		case StaticDefines.EItemType.TYPE_FRIEND_APPEARANCE:
		case StaticDefines.EItemType.TYPE_EXTERNAL_COMMERCIAL_APPEARANCE:

		case StaticDefines.EItemType.TYPE_THEATRE_AVATAR:

		default:
			break;
		}
	}

	// プレミアム会員へ誘導するべきかの判断　true:誘導する false:誘導しない
	public bool isPremiumPromoBadge(){

		// Once the confirmed key is stored in PlayerPrefs, the promotion never shows again.
		if (PlayerPrefs.HasKey ("PremiumConfirmed")) {
			return false;
		}

		if (playerState.premiumData.premiumStatus == 0) {	// 未課金
			if (PlayerPrefs.HasKey ("PremiumLastDay")) {

				DateTime cTime = playerBasic.Now;
				// Only non-members are prompted. Without a stored last day the answer is true.
				// With one, it is true only 1 to 7 whole days later: 0 days gives false, 3 gives
				// true, 8 gives false.
				DateTime lastTime = DateTime.Parse (PlayerPrefs.GetString ("PremiumLastDay"));

				if (cTime.Subtract (lastTime).Days > 0) {
					if (cTime.Subtract (lastTime).Days <= 7) {
						return true;
					}
				}
			}
			else {
				return true;
			}
		}

		return false;
	}





	/* ミュージカル */
	#region musical
	/* ミュージカル　Group ID List取得　（指定typeでの群チェック */
	public List <int> GetMusicalGroupIdList(MusicalData.Type _type = MusicalData.Type.NO, List<int> _exclusionGroupIdList = null) {
		List<int> ret = new List<int> ();
		List < MasterData.PerformMusicalGroup > retList = new List < MasterData.PerformMusicalGroup >();

		// Returns null when musical data is not loaded and an empty list when nothing qualifies.
		// MusicalData.Type.NO means no type filter.
		if (musicalGameDataList == null) return null;
		for ( int i = 0, l = musicalGameDataList.Count; i < l; i++ ) {

			if ( _type != MusicalData.Type.NO && musicalGameDataList[ i ].mm_type != _type ) continue;   // 指定TYPE以外のMusicalを省く

			// Skips a group already collected, so each group id appears once. A group whose master
			// is missing is never collected and is looked up again for each of its musicals.
			if (retList.Find (delegate (MasterData.PerformMusicalGroup item) {
				return item.group_mst_id == musicalGameDataList [i].mm_groupID;  }
				) != null) continue;    // 再チェック

			// 除外リストチェック
			if ( _exclusionGroupIdList != null && _exclusionGroupIdList.IndexOf( musicalGameDataList [i].mm_groupID ) != -1 ) continue;

			MasterData.PerformMusicalGroup t = Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroup(musicalGameDataList [i].mm_groupID);
			if (t != null)
				retList.Add (t);
		}

		// Groups are returned in ascending index_priority of their master, not in the order of the
		// musical list.
		var orderList = retList.OrderBy ( data => data.index_priority );
		retList = orderList.ToList ();
		for (int i=0;i < retList.Count; i++) {
			ret.Add (retList [i].group_mst_id);
		}

		return ret;
	}

	/* ミュージカル　Group ID + Rank から曲リスト取得　*/
	public List < MusicalGameData > GetMusicalGameDataByGrpRank(	int _group_id, MusicalData.Rank _rank ) {

		List<MusicalGameData> retList = new List<MusicalGameData>();
		// Keeps every musical matching both group and rank. Returns null, not an empty list, when
		// musical data is not loaded.
		if ( musicalGameDataList == null ) return null;
		for ( int i = 0, l = musicalGameDataList.Count; i < l; i++ ) {

			if ( musicalGameDataList[ i ].mm_groupID == _group_id && musicalGameDataList[ i ].mm_rank == _rank ) {
				retList.Add ( musicalGameDataList[ i ] );
			}
		}

		return retList;
	}



	/* ミュージカル　Group ID から曲リスト取得　*/
	public List < MusicalGameData > GetMusicalGameDataByGroup(	int _group_id ) {

		List<MusicalGameData> retList = new List<MusicalGameData>();
		if ( musicalGameDataList == null ) return null;
		for ( int i = 0, l = musicalGameDataList.Count; i < l; i++ ) {

			if ( musicalGameDataList[ i ].mm_groupID == _group_id ) {
				retList.Add ( musicalGameDataList[ i ] );
			}
		}

		return retList;
	}


	/* ミュージカル　Mode　から曲リスト取得 */
	public List < MusicalGameData > GetMusicalGameDataByMode( MusicalData.Type type ) {

		List<MusicalGameData> retList = new List<MusicalGameData>();
		if ( musicalGameDataList == null ) return null;
		for ( int i = 0, l = musicalGameDataList.Count; i < l; i++ ) {

			if ( musicalGameDataList[ i ].mm_type == type ) {
				retList.Add ( musicalGameDataList[ i ] );
			}
		}

		return retList;
	}


	public static MasterData.PerformMst GetMusicalMstByGroupID(int groupId)
	{
		// Scans the perform master collection as DictionaryEntry pairs and returns the first
		// master whose group id matches, or null.
		var mstList = Singleton<MasterStatus>.GetInstance().GetPerformMstList();
		if ( mstList != null ) {
			foreach ( DictionaryEntry entry in mstList ) {
				var mst = (MasterData.PerformMst)entry.Value;
				if ( mst.perform_publicly_musical_group_mst_id == groupId ) {
					return mst;
				}
			}
		}
		return null;
	}


	static public string GroupID2CpkName (int _groupId){

		MasterData.PerformMst _findMst = GetMusicalMstByGroupID (_groupId);

		if (_findMst != null) {
			string _cpkName = string.Empty;
			// The name is "RhythmDL_" plus the first four characters of the master's unityasset,
			// so an asset name shorter than four characters throws.
			_cpkName = "RhythmDL_" + _findMst.unityasset.Substring ( 0, "1001".Length );
			return _cpkName;
		}

		return string.Empty;
	}


	#region CPK名解析

	static public int GetSoundCpkIdByGroupId(int groupId_) {
		string sound_cpk_name = string.Empty;
		string note_cpk_name = string.Empty;
		// When the group master is missing, the name stays empty and GetCpkIdByCpkName throws.
		GetMusicalCpkNameByGroupID ( groupId_, ref sound_cpk_name, ref note_cpk_name );

		return GetCpkIdByCpkName (sound_cpk_name);
	}

	static public int GetNoteCpkIdByGroupId(int groupId_) {
		string sound_cpk_name = string.Empty;
		string note_cpk_name = string.Empty;
		GetMusicalCpkNameByGroupID ( groupId_, ref sound_cpk_name, ref note_cpk_name );

		return GetCpkIdByCpkName (note_cpk_name);
	}

	static public int GetCpkIdByCpkName(string cpkName_) {
		// Takes the third underscore-separated part as the id. Example: "RhythmDL_sound_2005"
		// gives 2005. Fewer parts or a non-numeric part throw.
		return int.Parse (cpkName_.Split ('_')[ 2 ]);
	}


	static public string GetSoundCpkNameBySoundPrefix(string soundPrefix_) {
		// Turns a prefix back into its CPK name by skipping "m_" and taking four characters.
		// Example: "m_200523" gives "RhythmDL_sound_2005".
		return "RhythmDL_sound_" + soundPrefix_.Substring( "m_".Length, "1001".Length );
	}
	static public string GetNoteCpkNameByNotePrefix(string notePrefix_) {
		return "RhythmDL_note_" + notePrefix_.Substring("m_".Length, "1001".Length);
	}

	static public string GetSoundCpkNameBySoundId(int soundId_) {
		return "RhythmDL_sound_" + soundId_;
	}
	static public string GetNoteCpkNameByNoteId(int noteId_) {
		return "RhythmDL_note_" + noteId_;
	}

	#endregion //CPK名解析

	#region Prefix名解析

	static public string GetSoundPrefixByGroupID(int groupId_, int rank_, int segment_) {
		string sound_cpk_name = string.Empty;
		string note_cpk_name = string.Empty;
		GetMusicalCpkNameByGroupID ( groupId_, ref sound_cpk_name, ref note_cpk_name );
		// Joins the CPK id, rank and segment. Example: "RhythmDL_sound_2005", rank 2, segment 3
		// gives "m_200523". GetSoundCpkNameBySoundPrefix reverses this.
		return "m_" + sound_cpk_name.Split('_')[ 2 ] + rank_ + segment_;
	}

	static public string GetNotePrefixByGroupID(int groupId_, int rank_, int segment_) {
		string sound_cpk_name = string.Empty;
		string note_cpk_name = string.Empty;
		GetMusicalCpkNameByGroupID ( groupId_, ref sound_cpk_name, ref note_cpk_name );
		return "m_" + note_cpk_name.Split('_')[ 2 ] + rank_ + segment_;
	}

	#endregion //Prefix名解析


	#region リズムゲーム用メッセージ取得

	static public string GetMessageNameByNoteCpkID(int noteCpkId_, int rank_, int segment_) {
		// Example: note CPK id 2005, rank 2, segment 3 gives "200523_massage".
		return noteCpkId_.ToString() + rank_.ToString() + segment_.ToString() + "_massage";
	}

	#endregion //リズムゲーム用メッセージ取得 

	/** グループIDからサウンドCPK名リストを取得する */
	static public void GetMusicalCpkNameByGroupID( int groupId_, ref string sound_name_, ref string note_name_  ) {
		// Leaves both ref arguments untouched when the group master is missing, so callers see
		// their own starting values.
		MasterData.PerformMusicalGroup pm_group = Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroup(groupId_);

		if (pm_group != null) {
			sound_name_ = pm_group.sound_cpk;
			note_name_ = pm_group.note_cpk;
		}
	}

	/** グループIDからCPKバージョンリストを取得する */
	static public List < MasterData.CpkVersion > GetMusicalCpkVersionListByGroupID( int groupId_, int nowTime_ ) {

		string sound_cpk_name = string.Empty;
		string note_cpk_name = string.Empty;

		GetMusicalCpkNameByGroupID ( groupId_, ref sound_cpk_name, ref note_cpk_name );
		return GetMusicalCpkVersionList ( sound_cpk_name, note_cpk_name, nowTime_ );
	}

	/** CPK名からCPKバージョンリストを取得する */
	static public List < MasterData.CpkVersion > GetMusicalCpkVersionList( string cpkFileNameSound_, string cpkFileNameNote_, int nowTime_ ) {

		List < MasterData.CpkVersion > versionSound = new List < MasterData.CpkVersion >();
		// A null or empty name skips its master lookup and leaves an empty list for that half.
		if ( cpkFileNameSound_ != null && cpkFileNameSound_ != string.Empty  ) {
			versionSound = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixNameFast( cpkFileNameSound_, nowTime_ );
		}

		List < MasterData.CpkVersion > versionNote = new List < MasterData.CpkVersion > ();
		if ( cpkFileNameNote_ != null && cpkFileNameNote_ != string.Empty  ) { 
			versionNote = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixNameFast( cpkFileNameNote_, nowTime_ );
		}


		// The result is the sound list object with the note versions appended, so sound entries
		// come first.
		List < MasterData.CpkVersion > version = versionSound;
		version.AddRange ( versionNote );
		return version;
	}
    #endregion //ミュージカル
}
