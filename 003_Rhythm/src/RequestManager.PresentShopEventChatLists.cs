/*
 * Loads game data for gifts, decks, the present box, the goods shop, the take-over password, event
 * rankings, event stories, chat lists and home frames, and stores each result on the shared
 * UserStatus singleton. Present box accept also sends data, and then triggers more reloads. Each
 * method follows one sequence. It marks its request key busy with setRequest and clears or resets
 * the target UserStatus field. Then it builds a Hashtable of parameters and either calls
 * connectStd with a callback or, when isNoHost is set, fills the field with local data. The
 * callback stops at GetErrorResponce on error; otherwise it stores the result and clears the key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class RequestManager : MonoSingleton<RequestManager> {

	/// <summary>
	///   プレゼントアイテムのリストをサーバーから取得
	/// </summary> 
	public void RequestGiftItemList(bool _isForce=false, bool _isUseCw=true, bool _isLogin=true)
	{
		// Cache guard: a non-null giftItemList counts as already fetched, so without _isForce the
		// call returns without touching the request key or the list.
		if (!_isForce && Singleton<UserStatus>.GetInstance().giftItemList != null)
			return; // 既に取得済み

		// Marks the GiftItemList key busy; it is cleared only after a result is stored, either in
		// the callback or in the no-host branch.
		setRequest("GiftItemList", true);

		// Clearing first keeps the list null until a response is stored, so readers see null while
		// loading and the guard above lets the next call through if no list is ever stored.
		Singleton<UserStatus>.GetInstance().giftItemList = null;	
		Dorbetor.Log.i(name + ": Request GiftItemList");
		
		Hashtable param = new Hashtable();
		string method = "backstage/get_present_list";

		// isNoHost chooses between the server call and local data; the local branch finishes
		// before the method returns.
		if (!isNoHost) {
			// connectStd is given the response type List<GiftData.GiftItem>, and its lambda
			// receives the data, the error, the HTTP code and _recon, which are passed on to
			// GetErrorResponce with _isUseCw and the method name.
			connectStd<List<GiftData.GiftItem>>( 
				method, param, _isLogin,
				(_datas, _err, _httpcode, _recon) =>
				{
					// When GetErrorResponce returns true the lambda returns before storing
					// anything, so giftItemList stays null.
					if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method)) return;
					
					Singleton<UserStatus>.GetInstance().giftItemList = _datas;
					setRequest("GiftItemList", false);	// リクエストロック終了
				}, 15
			);
		}
		else {
			// No Host通信
			List<GiftData.GiftItem> datas = new List<GiftData.GiftItem>();

			// No-host mode builds 30 local items, i from 0 to 29, whose fields vary by index
			// range; for example, i = 5 gives price 50, newbie false and isopen true.
			for(int i = 0; i < 30; i++) {
				GiftData.GiftItem data = new GiftData.GiftItem();
				data.uid = 0;
				data.salable = true;
				data.name = "素敵な贈り物" + i.ToString();
				data.isYumeiro = true;
				data.isGenesis = true;
				// Price is 10*i below 10 and 300*i from 10 on, so i = 12 gives 3600 and i = 27
				// gives 8100; items 25 to 29 are closed and carry unlockText.
				if(i < 10) {
					data.price = 10 * i;
					data.newbie = false;
					data.isopen = true;
				} else if(i < 25) {
					data.price = 300 * i;
					data.newbie = true;
					data.isopen = true;
				}
				else {
					data.price = 300 * i;
					data.newbie = true;
					data.isopen = false;
					data.unlockText = "なにがしらの条件により開放されるのだ！";
				}
				// Only the last item, i = 29, is not salable.
				if(i == 29) {
					data.salable = false;
				}
				// i % 3 picks one of three stdId/iconType pairs and the count: i = 7 (remainder 1)
				// gets num 7 and 2001, i = 8 (remainder 2) gets num 16 and 3001, and multiples of
				// 3 get num 0 and 1001.
				if(i % 3 == 0) {
					data.num = 0;
					data.stdId = 1001;
					data.iconType = 1001;
				}
				else if(i % 3 == 1) {
					data.num = i;
					data.stdId = 2001;
					data.iconType = 2001;
				}
				else {
					data.num = 2 * i;
					data.stdId = 3001;
					data.iconType = 3001;
				}
				// tension runs 10, 20, ... 300 for i = 0 to 29.
				data.tension = (i + 1) * 10;
				data.favList = new List<GiftData.GiftItem.favData>();

				GiftData.GiftItem.favData fav0 = new GiftData.GiftItem.favData();
				GiftData.GiftItem.favData fav1 = new GiftData.GiftItem.favData();

				// Each item gets exactly two favData entries; index 0 keeps both at charaID 0 and
				// _NORMAL.
				if(i < 1) {
					fav0.charaID = 0;
					fav0.type = GiftData.GiftItem.FAVTYPE._NORMAL;
					fav1.charaID = 0;
					fav1.type = GiftData.GiftItem.FAVTYPE._NORMAL;
				}
				else if(i < 10) {
					// i % 2 + 1 alternates charaID between 1 and 2: i = 3 gives 2 and i = 4 gives
					// 1.
					fav0.charaID = i % 2 + 1;
					fav0.type = GiftData.GiftItem.FAVTYPE._GOOD;
					fav1.charaID = 0;
					fav1.type = GiftData.GiftItem.FAVTYPE._NORMAL;
				}
				else if(i < 20) {
					fav0.charaID = i % 2 + 1;
					fav0.type = GiftData.GiftItem.FAVTYPE._GOOD;
					// (i + 1) % 2 + 1 yields the other ID of the pair, so for i = 12 fav0 is chara
					// 1 and fav1 is chara 2.
					fav1.charaID = (i + 1) % 2 + 1;
					fav1.type = GiftData.GiftItem.FAVTYPE._NORMAL;
				}
				else if(i < 25) {
					// From i = 20, fav0 uses the fixed charaID 9999, with _GOOD up to 24 and
					// _GREAT from 25.
					fav0.charaID = 9999;
					fav0.type = GiftData.GiftItem.FAVTYPE._GOOD;
					fav1.charaID = 0;
					fav1.type = GiftData.GiftItem.FAVTYPE._NORMAL;
				}
				else {
					fav0.charaID = 9999;
					fav0.type = GiftData.GiftItem.FAVTYPE._GREAT;
					fav1.charaID = 0;
					fav1.type = GiftData.GiftItem.FAVTYPE._NORMAL;
				}

				data.favList.Add(fav0);
				data.favList.Add(fav1);
				data.sendCharaIDs = new List<int>();
				// UnityEngine.Random.Range with int arguments excludes the maximum, so rand0 is
				// -1, 0, 1 or 2, and only 1 or 2 are added.
				int rand0 = UnityEngine.Random.Range(-1, 3);

				if(rand0 > 0) {
					data.sendCharaIDs.Add(rand0);
				}

				int rand1 = UnityEngine.Random.Range(-1, 3);
				// The second draw is added only when it is positive and differs from the first, so
				// sendCharaIDs holds zero, one or two distinct IDs from {1, 2}.
				if(rand1 > 0 && rand0 != rand1) {
					data.sendCharaIDs.Add(rand1);
				}

				datas.Add(data);
			}

			// Stores the local list and releases the key at once, as the server path does in its
			// callback.
			Singleton<UserStatus>.GetInstance().giftItemList = datas;
			setRequest("GiftItemList", false);	// リクエストロック終了
		}
	}

	/// <summary>
	///   新規プレゼントの有無を問い合わせ
	/// </summary> 
	public void RequestIsNewItem(bool _isForce=true, bool _isUseCw=true, bool _isLogin=true)
	{
		// _isForce defaults to true here; passing false makes the call a no-op that leaves
		// isNewGiftItem and the key untouched.
		if (!_isForce)
			return; // リクエストしていない

		setRequest("IsNewGiftItem", true);

		// The flag reads false until a successful response overwrites it, and it stays false if
		// GetErrorResponce reports an error.
		Singleton<UserStatus>.GetInstance().isNewGiftItem = false;	
		Dorbetor.Log.i(name + ": Request IsNewGiftItem");
		
		Hashtable param = new Hashtable();
		string method = "backstage/is_new_present";
 
		if (!isNoHost) {
			connectStd<bool>(
				method, param, _isLogin,
				(_datas, _err, _httpcode, _recon) =>
				{
					if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method)) return;
					
					Singleton<UserStatus>.GetInstance().isNewGiftItem = _datas;
					setRequest("IsNewGiftItem", false);
				}, 15
			);
		}
		else {
			// No Host通信
			Singleton<UserStatus>.GetInstance().isNewGiftItem = false;
			setRequest("IsNewGiftItem", false);
		}
	}

	/// <summary>
	///   デッキリストをサーバーから取得
	/// </summary> 
	public void RequestGetDeckList(bool _isForce=false, bool _isUseCw=true, bool _isLogin=true)
	{
		// Same cache guard as the gift list, applied to playerDecks.
		if (!_isForce && Singleton<UserStatus>.GetInstance().playerDecks != null)
			return; // 既に取得済み

		setRequest("CardDeckList", true);

		Singleton<UserStatus>.GetInstance().playerDecks = null;	

		Dorbetor.Log.i(name + ": Request CardDeckList");
		
		Hashtable param = new Hashtable();
		string method = "card_deck/get_deck_list";

		if (!isNoHost) {
			connectStd<List<DeckData>>(
				method, param, _isLogin,
				(_dat, _err, _httpcode, _recon) =>
				{
					if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method)) return;

					Singleton<UserStatus>.GetInstance().playerDecks = _dat;
					setRequest("CardDeckList", false);	// リクエストロック終了
				}, 15
			);
		}
		else {
			// No Host通信
			List<DeckData> decks = new List<DeckData>();

			// No-host mode builds seven test decks from DeckData.getTestData; index 3 is marked
			// MAIN and every card of index 4 gets cardDataId 0.
			for(int i = 0; i < 7; i++) {
				decks.Add(DeckData.getTestData(i));

				if(i == 3)
					decks[i].mainFlg = DeckData.TYPE.MAIN;

				if(i == 4) {
					foreach (var card in decks[i].cardList) {
						card.cardDataId = 0;
					}
				}
			}

			Singleton<UserStatus>.GetInstance().playerDecks = decks;
			setRequest("CardDeckList", false);	// リクエストロック終了
		}
	}

	/// <summary>
	///   プレゼント箱のリストをサーバーから取得
	/// </summary> 
	public void RequestGetPresentBoxList(int _offset=0, int _limit=300, bool _isForce=false, bool _isUseCw=true, bool _isLogin=true)
	{
		// Cache guard on presentBoxList; a forced call refetches even when a list is held.
		if ((_isForce == false) && Singleton<UserStatus>.GetInstance().presentBoxList != null)
			return; // 既に取得済み

		setRequest("PresentBoxList", true);

		// Nulled first, as with the gift list, so the guard and readers see it as not loaded until
		// a response is stored.
		Singleton<UserStatus>.GetInstance().presentBoxList = null;
		Dorbetor.Log.i(name + ": Request PresentBoxList");
		
		Hashtable param = new Hashtable();
		// offset and limit are sent unchanged, 0 and 300 by default; the method does no range
		// checking.
		param.Add("offset", _offset);
		param.Add("limit",  _limit);
		string method = "present_box/get_list";
		if (!isNoHost) {
			connectStd<List<PresentBoxData>>( 
			method, param, _isLogin,
				(_dat, _err, _httpcode, _recon) =>
				{
					if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method)) return;

					Singleton<UserStatus>.GetInstance().presentBoxList = _dat;
					setRequest("PresentBoxList", false);	// リクエストロック終了
				}, 15
			);
		}
		else {
			// No Host通信
			List<PresentBoxData> dats = new List<PresentBoxData>();
			// An empty but non-null list, so in no-host mode the cache guard treats the box as
			// loaded.
			Singleton<UserStatus>.GetInstance().presentBoxList = dats;
			setRequest("PresentBoxList", false);	// リクエストロック終了
		}
	}

	/// <summary>
	///   プレゼント箱のアイテム数をサーバーから取得
	/// </summary> 
	public void RequestGetPresentBoxListNum(bool _isForce=false, bool _isUseCw=true, bool _isLogin=true)
	{
		// The count is an int with no null state, so instead of checking a stored value the guard
		// skips the call while the PresentBoxListNum key is set, unless forced.
		if (!_isForce && isRequest("PresentBoxListNum")) return; 

		setRequest("PresentBoxListNum", true);

		// Reset to 0 so the count reads empty until a response is stored.
		Singleton<UserStatus>.GetInstance().presentBoxListNum = 0;	
		Dorbetor.Log.i(name + ": Request PresentBoxListNum");
		
		Hashtable param = new Hashtable();
		string method = "present_box/get_list_num";

		if (!isNoHost) {
			connectStd<int>(
				method, param, _isLogin,
				(_dat, _err, _httpcode, _recon) =>
				{
					if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method)) return;

					Singleton<UserStatus>.GetInstance().presentBoxListNum = _dat;
					setRequest("PresentBoxListNum", false);	// リクエストロック終了
				}, 15
			);
		}
		else {
			// No Host通信
			Singleton<UserStatus>.GetInstance().presentBoxListNum = 0;
			setRequest("PresentBoxListNum", false);	// リクエストロック終了
		}
	}

	/// <summary>
	///   プレゼント箱のログをサーバーから取得
	/// </summary> 
	public void RequestGetPresentBoxLog(int _offset=0, int _limit=300, bool _isForce=false, bool _isUseCw=true, bool _isLogin=true)
	{
		// Cache guard on presentBoxLog, paged by the same offset and limit parameters as the box
		// list.
		if ((_isForce == false) && Singleton<UserStatus>.GetInstance().presentBoxLog != null) return; // 既に取得済み

		setRequest("PresentBoxLog", true);

		Singleton<UserStatus>.GetInstance().presentBoxLog = null;	
		Dorbetor.Log.i(name + ": Request PresentBoxLog");
		
		Hashtable param = new Hashtable();
		param.Add("offset", _offset);
		param.Add("limit",  _limit);
		string method = "present_box/get_log";
		if (!isNoHost) {
			connectStd<List<PresentBoxData>>( 
				method, param, _isLogin,
				(_dat, _err, _httpcode, _recon) =>
				{
					if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method)) return;

					Singleton<UserStatus>.GetInstance().presentBoxLog = _dat;
					setRequest("PresentBoxLog", false);	// リクエストロック終了
				}, 15
			);
		}
		else {
			// No Host通信
			List<PresentBoxData> dats = new List<PresentBoxData>();
			// Empty but non-null, so later unforced calls return at the guard.
			Singleton<UserStatus>.GetInstance().presentBoxLog = dats;
			setRequest("PresentBoxLog", false);	// リクエストロック終了
		}
	}

	/// <summary>
	///   プレゼント箱のプレゼントを受取
	/// </summary> 
	public void RequestOrderPresentBoxAccept(List<ulong> _ids, bool _isForce=false, bool _isUseCw=true, bool _isLogin=true)
	{
		// A second accept call is dropped while one is in flight, unless forced.
		if (!_isForce && isRequest("OrderPresentBoxAccept")) return;

		setRequest("OrderPresentBoxAccept", true);

		Dorbetor.Log.i(name + ": Request OrderPresentBoxAccept");

		Hashtable param = new Hashtable();
		// The id list is placed in the parameters as the List<ulong> object itself.
		param.Add("ids", _ids);
		string method = "present_box/accept_present";
		if (!isNoHost) {
			connectStd<List<ulong>>(
				method, param, _isLogin,
				(_datas, _err, _httpcode, _recon) =>
				{
					if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method)) return;

					// Caches are cleared only when at least one id comes back; a null or empty
					// reply only releases the key.
					if (_datas != null && _datas.Count > 0) {
						// RemovePresentBox receives the ids the server returned, not the ids that
						// were sent, so local entries are dropped according to the reply.
						Singleton<UserStatus>.GetInstance().RemovePresentBox(_datas);

						// 取ってきたプレゼントがどんなものかわからないので、
						// 一律でリロードする方が簡単

						Singleton<UserStatus>.GetInstance().cardStock = null;		// ユーザーカード

						// Nulling giftItemList lets the cache guard in RequestGiftItemList pass on
						// its next unforced call; the other nulled fields wait for their own
						// loaders.
						Singleton<UserStatus>.GetInstance().giftItemList = null;	// プレゼントアイテム

						Singleton<UserStatus>.GetInstance().stageList = null;		// アイテム所持（ステージ）
						Singleton<UserStatus>.GetInstance().floorList = null;		// アイテム所持（床）
						Singleton<UserStatus>.GetInstance().wallList = null;		// アイテム所持（壁）
						Singleton<UserStatus>.GetInstance().chairList = null;		// アイテム所持（椅子）
						Singleton<UserStatus>.GetInstance().interiorList = null;	// アイテム所持（インテリア）

						// Three follow-up requests start at once, each with its first three
						// arguments true, before this key is released.
						MonoSingleton<RequestManager>.GetInstance().RequestItemList(true, true, true);	// ユーザーデータ再取得
						MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList(true, true, true);	// エピソードデータ再取得
						MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(true, true, true);	// 図鑑データ再取得
					}
					// Released whether or not anything was accepted, but only after
					// GetErrorResponce passes.
					setRequest("OrderPresentBoxAccept", false);	// リクエストロック終了
				}, 15
			);
		}
		else {
			// No Host通信
			setRequest("OrderPresentBoxAccept", false);	// リクエストロック終了
		}
	}

	/// <summary>
	///   ゲーム内通信販売面の表示をサーバーから取得
	/// </summary> 
	public void RequestGetGoodsShopList(bool _isForce=false, bool _isUseCw=true, bool _isLogin=true)
	{
		// Cache guard on goodsShopItemList.
		if (!_isForce && Singleton<UserStatus>.GetInstance().goodsShopItemList != null) return; // 既に取得済み

		setRequest("GetGoodsShopList", true);

		Singleton<UserStatus>.GetInstance().goodsShopItemList = null;	
		Dorbetor.Log.i(name + ": Request GetGoodsShopList");
		
		Hashtable param = new Hashtable();
		string method = "goods_shop/get_goods_list";
		// The no-host branch sets the list to null, so the cache guard never counts it as loaded
		// and every unforced call repeats the request.
		if (!isNoHost) {
			connectStd<List<GoodsShopData>>(
				method, param, _isLogin,
				(_dat, _err, _httpcode, _recon) =>
				{
					if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method)) return;

					Singleton<UserStatus>.GetInstance().goodsShopItemList = _dat;
					setRequest("GetGoodsShopList", false);	// リクエストロック終了
				}, 15
			);
		}
		else {
			// No Host通信
			Singleton<UserStatus>.GetInstance().goodsShopItemList = null;
			setRequest("GetGoodsShopList", false);	// リクエストロック終了
		}
	}

	/// <summary>
	//    ゲーム内通信販売面の内容物一覧表示をサーバーから取得
	/// </summary> 
	public void RequestGetGoodsCommercialList(bool _isForce=false, bool _isUseCw=true, bool _isLogin=true)
	{
		// Cache guard on goodsShopCMList; the response uses the same GoodsShopData record type as
		// the shop list.
		if (!_isForce && Singleton<UserStatus>.GetInstance().goodsShopCMList != null) return; // 既に取得済み

		setRequest("GetGoodsCommercialList", true);

		Singleton<UserStatus>.GetInstance().goodsShopCMList = null;	
		Dorbetor.Log.i(name + ": Request GetGoodsCommercialList");
		
		Hashtable param = new Hashtable();
		string method = "goods_shop/get_commercial_list";
		// As with the shop list, no-host mode leaves goodsShopCMList null, so unforced calls are
		// not short-circuited.
		if (!isNoHost) {
			connectStd<List<GoodsShopData>>(
				method, param, _isLogin,
				(_dat, _err, _httpcode, _recon) =>
				{
					if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method)) return;

					Singleton<UserStatus>.GetInstance().goodsShopCMList = _dat;
					setRequest("GetGoodsCommercialList", false);	// リクエストロック終了
				}, 15
			);
		}
		else {
			// No Host通信
			Singleton<UserStatus>.GetInstance().goodsShopCMList = null;
			setRequest("GetGoodsCommercialList", false);	// リクエストロック終了
		}
	}

	/// <summary>
	//    ゲームデータ引き継ぎ用パスワードをサーバーから取得
	/// </summary> 
	public void RequestGetTakeOverData(bool _isForce=false, bool _isUseCw=true, bool _isLogin=true)
	{
		// There is no cache check, so each call clears playerTakeOver and requests a new password
		// record.
		setRequest("GetTakeOverData", true);

		Singleton<UserStatus>.GetInstance().playerTakeOver = null;	
		Dorbetor.Log.i(name + ": Request GetTakeOverData");
		
		Hashtable param = new Hashtable();
		string method = "user_data/get_take_over_data";
		
		// No-host mode stores an empty TakeOverPassword, so readers get a non-null object.
		if (!isNoHost) {
			connectStd<OrderData.TakeOverPassword>( 
				method, param, _isLogin,
				(_dat, _err, _httpcode, _recon) =>
				{
					if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method)) return;

					Singleton<UserStatus>.GetInstance().playerTakeOver = _dat;
					setRequest("GetTakeOverData", false);	// リクエストロック終了
				}, 15
			);
		}
		else {
			// No Host通信
			Singleton<UserStatus>.GetInstance().playerTakeOver = new OrderData.TakeOverPassword();
			setRequest("GetTakeOverData", false);	// リクエストロック終了
		}
	}

	/// <summary>
	///   イベントポイント個人ランキングトップ画面用をサーバーから取得
	/// </summary> 
	public void RequestGetEventPointUserRankingForTop(int _eventId, int _index = 0, int _offset = 0, int _limit = 100, bool _isForce=false, bool _isUseCw=true, bool _isLogin=true)
	{
		// The event ranking requests have no cache check, so each call clears its field where it
		// has one and sends again.
		setRequest("GetEventPointUserRankingForTop", true);

		// ForTop and ForUser both write eventRankingUserUserList, so if both run, readers see
		// whichever response is stored last.
		Singleton<UserStatus>.GetInstance().eventRankingUserUserList = null;
		Dorbetor.Log.i(name + ": Request GetEventPointUserRankingForTop");
		
		Hashtable param = new Hashtable();
		param.Add("event_id", _eventId);	// イベントID
		param.Add("char_id",  0);			// イベント期間内の総合ポイントランキング取得なので0固定
		param.Add("index",    _index);		// 何番目のlistから取得
		param.Add("offset",   _offset);		// 何番目のユーザデータから取得
		param.Add("limit",    _limit);		// 何件分のデータを取得するか

		string method = "event_common/get_user_ranking_top";
		
		if (!isNoHost) {
			connectStd<List<EventAllRankingBase.SCORE_PT_RANKING_DATA>>(
				method, param, _isLogin,
				(_dat, _err, _httpcode, _recon) =>
				{
					if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method)) return;

					Singleton<UserStatus>.GetInstance().eventRankingUserUserList = _dat;
					setRequest("GetEventPointUserRankingForTop", false);	// リクエストロック終了
				}, 30
			);
		}
		else {
			// No Host通信
			Singleton<UserStatus>.GetInstance().eventRankingUserUserList = null;
			setRequest("GetEventPointUserRankingForTop", false);	// リクエストロック終了
		}
	}

	/// <summary>
	///   イベントポイント個人ランキング画面用をサーバーから取得
	/// </summary> 
	public void RequestGetEventPointUserRankingForUser(int _eventId, int _index = 0, int _limit = 100, bool _isForce=false, bool _isUseCw=true, bool _isLogin=true)
	{
		setRequest("GetEventPointUserRankingForUser", true);

		Singleton<UserStatus>.GetInstance().eventRankingUserUserList = null;
		Dorbetor.Log.i(name + ": Request GetEventPointUserRankingForUser");
		
		Hashtable param = new Hashtable();
		param.Add("event_id", _eventId);	// イベントID
		param.Add("char_id",  0);			// イベント期間内の総合ポイントランキング取得なので0固定
		param.Add("index",    _index);		// 何番目のlistから取得
		param.Add("limit",    _limit);		// 何件分

		string method = "event_common/get_user_ranking_user";
		
		if (!isNoHost) {
			connectStd<List<EventAllRankingBase.SCORE_PT_RANKING_DATA>>(
				method, param, _isLogin,
				(_dat, _err, _httpcode, _recon) =>
				{
					if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method)) return;

					Singleton<UserStatus>.GetInstance().eventRankingUserUserList = _dat;
					setRequest("GetEventPointUserRankingForUser", false);	// リクエストロック終了
				}, 30
			);
		}
		else {
			// No Host通信
			Singleton<UserStatus>.GetInstance().eventRankingUserUserList = null;
			setRequest("GetEventPointUserRankingForUser", false);	// リクエストロック終了
		}
	}

	/// <summary>
	///   イベントポイントキャラランキングトップ画面用をサーバーから取得
	/// </summary> 
	public void RequestGetEventPointCharRankingForTop(
		int _eventId, 
		CharacterData.ID _charaId = CharacterData.ID.NONE,
		int _index = 0, 
		int _offset = 0, 
		int _limit = 100, 
		bool _isForce=false, 
		bool _isUseCw=true, 
		bool _isLogin=true
	)
	{
		// Unlike the user rankings, nothing is cleared first, and no-host mode stores nothing.
		setRequest("GetEventPointCharRankingForTop", true);

		Dorbetor.Log.i(name + ": Request GetEventPointCharRankingForTop");
		
		Hashtable param = new Hashtable();
		param.Add("event_id", _eventId);	// イベントID
		// _charaId is added as the CharacterData.ID enum value itself, NONE by default.
		param.Add("char_id",  _charaId);	// キャラID
		param.Add("index",    _index);		// 何番目のlistから取得
		param.Add("offset",   _offset);		// 何番目のユーザーデータから取得
		param.Add("limit",    _limit);		// 何件分

		string method = "event_common/get_char_ranking_top";
		
		if (!isNoHost) {
			connectStd<List<EventAllRankingBase.SCORE_PT_RANKING_DATA>>(
				method, param, _isLogin,
				(_dat, _err, _httpcode, _recon) =>
				{
					if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method)) return;

					// The result is stored per character through SetEventRankingCharUserList,
					// keyed by the _charaId captured by the lambda when the request was made.
					Singleton<UserStatus>.GetInstance().SetEventRankingCharUserList(_charaId, _dat);
					setRequest("GetEventPointCharRankingForTop", false);	// リクエストロック終了
				}, 30
			);
		}
		else {
			// No Host通信
			setRequest("GetEventPointCharRankingForTop", false);	// リクエストロック終了
		}
	}

	/// <summary>
	///   イベントポイントキャラランキング画面用をサーバーから取得
	/// </summary> 
	public void RequestGetEventPointCharRankingForUser(
		int _eventId, 
		CharacterData.ID _charaId = CharacterData.ID.NONE,
		int _index = 0, 
		int _limit = 100, 
		bool _isForce=false, 
		bool _isUseCw=true, 
		bool _isLogin=true
	)
	{
		// Same flow as RequestGetEventPointCharRankingForTop without an offset; both write through
		// SetEventRankingCharUserList, so for the same _charaId the response stored last wins.
		setRequest("GetEventPointCharRankingForUser", true);

		Dorbetor.Log.i(name + ": Request GetEventPointCharRankingForUser");
		
		Hashtable param = new Hashtable();
		param.Add("event_id", _eventId);	// イベントID
		param.Add("char_id",  _charaId);	// キャラID
		param.Add("index",    _index);		// 何番目のlistから取得
		param.Add("limit",    _limit);		// 何件分

		string method = "event_common/get_char_ranking_user";
		
		if (!isNoHost) {
			connectStd<List<EventAllRankingBase.SCORE_PT_RANKING_DATA>>(
				method, param, _isLogin,
				(_dat, _err, _httpcode, _recon) =>
				{
					if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method)) return;

					Singleton<UserStatus>.GetInstance().SetEventRankingCharUserList(_charaId, _dat);
					setRequest("GetEventPointCharRankingForUser", false);	// リクエストロック終了
				}, 30
			);
		}
		else {
			// No Host通信
			setRequest("GetEventPointCharRankingForUser", false);	// リクエストロック終了
		}
	}
	/// <summary>
	///   イベントポイントキャラランキング画面用をサーバーから取得
	/// </summary> 
	public void RequestGetEventPointCharRankingForChar(
		int _eventId, 
		int _index = 0, 
		bool _isForce=false, 
		bool _isUseCw=true, 
		bool _isLogin=true
	)
	{
		// Per-event character totals come back as FAVORITE_PT_RANKING_DATA, a different record
		// type from the score rankings above, and replace eventRankingCharCharList whole.
		setRequest("GetEventPointCharRankingForChar", true);

		Singleton<UserStatus>.GetInstance().eventRankingCharCharList = null;
		Dorbetor.Log.i(name + ": Request GetEventPointCharRankingForChar");
		
		Hashtable param = new Hashtable();
		param.Add("event_id", _eventId);	// イベントID
		param.Add("index",    _index);		// 何番目のlistから取得

		string method = "event_common/get_char_ranking_char";
		
		// No-host mode stores an empty list rather than null.
		if (!isNoHost) {
			connectStd<List<EventAllRankingBase.FAVORITE_PT_RANKING_DATA>>(
				method, param, _isLogin,
				(_dat, _err, _httpcode, _recon) =>
				{
					if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method)) return;

					Singleton<UserStatus>.GetInstance().eventRankingCharCharList = _dat;
					setRequest("GetEventPointCharRankingForChar", false);	// リクエストロック終了
				}, 30
			);
		}
		else {
			// No Host通信
			Singleton<UserStatus>.GetInstance().eventRankingCharCharList = new List<EventAllRankingBase.FAVORITE_PT_RANKING_DATA>();
			setRequest("GetEventPointCharRankingForChar", false);	// リクエストロック終了
		}
	}

	/// <summary>
	///  イベントシナリオ解禁状態取得
	/// </summary>
	public void RequestGetEventStoryContentsList(
		int _eventId, 
		bool _isForce=false, 
		bool _isUseCw=true, 
		bool _isLogin=true
	)
	{
		// eventStoryContents is nulled first and then filled from the DramaData.EventStory
		// response for _eventId; no-host mode stores an empty EventStory.
		setRequest("GetEventStoryContentsList", true);

		Singleton<UserStatus>.GetInstance().eventStoryContents = null;
		Dorbetor.Log.i(name + ": Request GetEventStoryContentsList");
		
		Hashtable param = new Hashtable();
		param.Add("event_id", _eventId);	// イベントID

		string method = "event_story/get_contents_list";
		
		if (!isNoHost) {
			connectStd<DramaData.EventStory>(
				method, param, _isLogin,
				(_dat, _err, _httpcode, _recon) =>
				{
					if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method)) return;

					Singleton<UserStatus>.GetInstance().eventStoryContents = _dat;
					
					setRequest("GetEventStoryContentsList", false);	// リクエストロック終了
				}, 30
			);
		}
		else {
			// No Host通信
			Singleton<UserStatus>.GetInstance().eventStoryContents = new DramaData.EventStory();
			setRequest("GetEventStoryContentsList", false);	// リクエストロック終了
		}
	}

	/// <summary>
	///  スマートフォン内チャットリスト取得
	/// </summary>
	public void RequestUpdateChatList(
		bool _isForce=false, 
		bool _isUseCw=true, 
		bool _isLogin=true
	)
	{
		// There is no cache check; privateChatData is dropped before the request and refilled from
		// the response.
		setRequest("UpdateChatList", true);

		if(Singleton<UserStatus>.GetInstance().privateChatData != null) {
			Singleton<UserStatus>.GetInstance().privateChatData = null;
		}

		Dorbetor.Log.i(name + ": Request UpdateChatList");
		
		Hashtable param = new Hashtable();

		string method = "private_chat/update_chat_list";
		
		if (!isNoHost) {
			connectStd<PrivateChatData>(
				method, param, _isLogin,
				(_dat, _err, _httpcode, _recon) =>
				{
					if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method)) return;

					Singleton<UserStatus>.GetInstance().privateChatData = _dat;

					setRequest("UpdateChatList", false);	// リクエストロック終了
				}, 30
			);
		}
		else {
			// No Host通信
			Singleton<UserStatus>.GetInstance().eventStoryContents = new DramaData.EventStory();
			setRequest("UpdateChatList", false);	// リクエストロック終了
		}
	}

	/// <summary>
	///  スマートフォン内チャットリスト追加
	/// </summary>
	public void RequestAddChatList(
		bool _isForce=false, 
		bool _isUseCw=true, 
		bool _isLogin=true
	)
	{
		// Same flow as RequestUpdateChatList against add_chat_list; both methods write
		// privateChatData and send no parameters.
		setRequest("AddChatList", true);

		if(Singleton<UserStatus>.GetInstance().privateChatData != null) {
			Singleton<UserStatus>.GetInstance().privateChatData = null;
		}

		Dorbetor.Log.i(name + ": Request AddChatList");
		
		Hashtable param = new Hashtable();

		string method = "private_chat/add_chat_list";
		
		if (!isNoHost) {
			connectStd<PrivateChatData>(
				method, param, _isLogin,
				(_dat, _err, _httpcode, _recon) =>
				{
					if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method)) return;

					Singleton<UserStatus>.GetInstance().privateChatData = _dat;

					setRequest("AddChatList", false);	// リクエストロック終了
				}, 30
			);
		}
		else {
			// No Host通信
			Singleton<UserStatus>.GetInstance().eventStoryContents = new DramaData.EventStory();
			setRequest("AddChatList", false);	// リクエストロック終了
		}
	}

	/// <summary>
	/// Unlike the loaders above, this reads the response as a whole UserStatus object and copies
	/// only its homeFrameIdList into the singleton.
	/// </summary>
	public void RequestGetHomeFrameList(bool _isForce = false, bool _isUseCw=true, bool _isLogin=true) {
		// Skips while the OrderGetHomeFrameList key is set, unless forced; no-host mode leaves
		// homeFrameIdList unchanged.
		if (!_isForce && isRequest("OrderGetHomeFrameList")) return;

		setRequest("OrderGetHomeFrameList", true);

		Dorbetor.Log.i(name + ": Request OrderGetHomeFrameList");

		Hashtable param = new Hashtable();

		string method = "user_data/get_home_frame_list";
		if (!isNoHost) {
			connectStd<UserStatus>(
				method, param, _isLogin,
				(_dat, _err, _httpcode, _recon) =>
				{
					if (GetErrorResponce(_err, _httpcode, _recon, _isUseCw, method)) return;

					Singleton<UserStatus>.GetInstance().homeFrameIdList = _dat.homeFrameIdList;

					setRequest("OrderGetHomeFrameList", false);	// リクエストロック終了
				}, 15
			);
		}
		else {
			// No Host通信
			setRequest("OrderGetHomeFrameList", false);	// リクエストロック終了
		}
	}
}
