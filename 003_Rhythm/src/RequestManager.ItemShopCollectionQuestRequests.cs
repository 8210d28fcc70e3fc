using System;   // DateTimeOffset
using System.Collections;
using System.Collections.Generic;	// List
using UnityEngine;

#if !UNITY_EMBEDDED_LINUX
using LitJson;
#endif

using Dorbetor;

public partial class RequestManager : MonoSingleton<RequestManager> {
#region Types
	public class ErrorResponse {
		public int code;
		public int type;
		public string title;
		public string msg;

		public enum TYPE {
			NONE,
			TO_HOME,
			RETRY,
			REBOOT,
			CANCEL,
			MAX
		}
	}

	public class OrderSpendByMusicalParam {
		public int musicalId;
		public int deckIndex;		// Deck indexはサーバ側では0オリジン
		public ulong friendId;
		public int friend_leader_card_mst_id;
		public int musical_stamina_rate;
		public int tension_id;
		public bool is_user_event_item;
		public PlayerData.TutorialMainID main_tutorial_id;
		public int notesMstId;

		public OrderSpendByMusicalParam(int _musicalId)
		{
			this.musicalId = _musicalId;
			this.deckIndex = 0;
			this.friendId = 0ul;
			this.friend_leader_card_mst_id = 0;
			this.musical_stamina_rate = 1;
			this.tension_id = 0;
			this.is_user_event_item = false;
			this.main_tutorial_id = PlayerData.TutorialMainID.NONE;
		}
	}
#endregion

#region Public Methods

	/// <summary>
	/// 記憶装置からアイテム購入
	/// </summary>
	public void RequestOrderBuyItemShopItem(int _id, int _num = 1, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
		if (!_isForce && isRequest("OrderBuyItemShopItem")) {
			return;
		}
		setRequest("OrderBuyItemShopItem", true);
		Log.i(name + ": Request OrderBuyItemShopItem");
		Hashtable reqHash = new Hashtable();
		reqHash.Add("id", _id);
		reqHash.Add("num", _num);
		string strMethod = "item_shop/buy_item";
		if (!isNoHost) {
			//ここから接続
			connectStd<int>(strMethod, reqHash, _isLogin, delegate(int _datas, ErrorResponse _err, int _httpcode, Reconnector _recon) {
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) {		//サーバ通信エラー以外のとき
					if (_datas > -1) {
						Singleton<UserStatus>.GetInstance().itemShopRequest = true;
						ItemShopData Data = Singleton<UserStatus>.GetInstance().GetItemShopItem(_id);
						int Payment = Data.priceAssetNum * _num;
						switch ((ItemShopData.BUY_TYPE)Data.buy_type) {
						case ItemShopData.BUY_TYPE.ASSET:
							AssetData.Asset Target = new AssetData.Asset(Data.priceAssetType, Data.priceAssetId, Payment);
							Singleton<UserStatus>.GetInstance().UsedPlayerAsset(Target);
							break;

						case ItemShopData.BUY_TYPE.PREMIERE:
							Singleton<UserStatus>.GetInstance().playerState.jewel -= Payment;
							Singleton<UserStatus>.GetInstance().playerState.jewelBuy -= Payment;
							break;

						case ItemShopData.BUY_TYPE.FREE:
							Singleton<UserStatus>.GetInstance().playerState.jewel -= Payment;
							if (Singleton<UserStatus>.GetInstance().playerState.jewelFree >= Payment) {
								Singleton<UserStatus>.GetInstance().playerState.jewelFree -= Payment;
							}
							else {
								int sub = Payment - Singleton<UserStatus>.GetInstance().playerState.jewelFree;
								Singleton<UserStatus>.GetInstance().playerState.jewelFree = 0;
								Singleton<UserStatus>.GetInstance().playerState.jewelBuy -= sub;
							}
							break;
						}

						ItemShopData buyItem = Singleton<UserStatus>.GetInstance().BuyItemShopItem(_id, _num);

						if (buyItem != null) {
							foreach (AssetData.Asset asset in buyItem.asset) {
								if (asset.assetType == 9999) {	// イベントアイテム（AssetData.fileIconS の 9999）
									continue;
								}

								Singleton<UserStatus>.GetInstance().AddPlayerAsset(asset);
							}
						}

						Singleton<UserStatus>.GetInstance().presentBoxListNum = _datas;
					}

					setRequest("OrderBuyItemShopItem", false);
				}
			}, 15);
		}
		else {
			//ここでエラー
			setRequest("OrderBuyItemShopItem", false);
		}
	}

	/// <summary>
	/// 記憶装置から記憶追加購入
	/// </summary>
	/// <param name="_isForce">強制フラグ（trueの時はリクエスト管理を無視して実行する）</param>
	/// <param name="_isUseCw">ディスプレイブロック管理フラグ</param>
	/// <param name="_isLogin">trueの時はLoginのレスポンスを待って開始</param>
	public void RequestOrderAddCardHavingShopItem(int buyNum, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
		if (!_isForce && isRequest("OrderAddCardHavingShopItem")) {
			return;
		}
		setRequest("OrderAddCardHavingShopItem", true);
		Log.i(name + ": Request OrderAddCardHavingShopItem");
		Hashtable reqHash = new Hashtable();
		reqHash.Add("buy_num", buyNum);
		string strMethod = "item_shop/add_card_having";
		if (!isNoHost) {
			//ここから接続
			connectStd<bool>(strMethod, reqHash, _isLogin, delegate(bool _isSuccess, ErrorResponse _err, int _httpcode, Reconnector _recon) {
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) {		//サーバ通信エラー以外のとき
					if (_isSuccess == true)
					{
						// 本来はレスポンスから金額を受け取るのが正解だが、時間がないため既存のマスターデータを元に購入
						MasterData.UserDataSystem userDataSystem = Singleton<MasterStatus>.GetInstance().GetUserDataSystem(Singleton<UserStatus>.GetInstance().playerBasic.now(), 0);
						int getJewel		 = userDataSystem.add_card_having_price * buyNum;
						int getCardStockMax	 = userDataSystem.add_card_having_num * buyNum;

						// ジュエリー消費
						Singleton<UserStatus>.GetInstance().playerState.jewel	 -= getJewel;
						Singleton<UserStatus>.GetInstance().playerState.cardAdd	 += getCardStockMax;
					}

					setRequest("OrderAddCardHavingShopItem", false);
				}
			}, 15);
		}
		else {
			//ここでエラー
			setRequest("OrderAddCardHavingShopItem", false);
		}
	}

	/// <summary>
	///  コレクションツリー_設定一覧取得リクエスト
	/// </summary>
	/// <param name="_isForce">強制フラグ（trueの時はリクエスト管理を無視して実行する）</param>
	/// <param name="_isUseCw">ディスプレイブロック管理フラグ</param>
	/// <param name="_isLogin">trueの時はLoginのレスポンスを待って開始</param>
	public void RequestCollectionTreeUnlockList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
		setRequest("RequestGetCollectionTreeUnlockList", true);
		Hashtable reqHash = new Hashtable();
		string strMethod = "/collectiontree/user";
		if (!isNoHost) {
			//ここから接続
			connectStd<CollectionTreeUnlockListClass>(strMethod, reqHash, _isLogin, delegate(CollectionTreeUnlockListClass _data, ErrorResponse _err, int _httpcode, Reconnector _recon) {
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) {		//サーバ通信エラー以外のとき
					if (_data != null) {
						List<long> tmp = _data.collection_asset_mst_id;
						List<CollectionTreeAssetUserData> assetUserDataList = new List<CollectionTreeAssetUserData>();
						foreach (long id in tmp) {
							CollectionTreeAssetUserData assetUserData = new CollectionTreeAssetUserData();
							assetUserData.collection_asset_mst_id = id;
							assetUserDataList.Add(assetUserData);
						}
						Singleton<UserStatus>.GetInstance().SetCollectionTreeAssetUserDataList(assetUserDataList);
					}
					setRequest("RequestGetCollectionTreeUnlockList", false);
				}
			}, 15);
		} else {
			//ここでエラー
			setRequest("RequestGetCollectionTreeUnlockList", false);
		}
	}

	/// <summary>
	///  コレクションツリー_カード解除リクエスト
	/// </summary>
	/// <param name="_isForce">強制フラグ（trueの時はリクエスト管理を無視して実行する）</param>
	/// <param name="_isUseCw">ディスプレイブロック管理フラグ</param>
	/// <param name="_isLogin">trueの時はLoginのレスポンスを待って開始</param>
	public void RequestCollectionTreeUnlock(int group_id, int group_id_index, int index, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
		setRequest("RequestCollectionTreeUnlock", true);
		Hashtable reqHash = new Hashtable();
		reqHash.Add("group_id", group_id);
		reqHash.Add("group_id_index", group_id_index);
		reqHash.Add("index", index);
		string strMethod = "/collectiontree/unlock";
		if (!isNoHost) {
			//ここから接続
			connectStd<List<int>>(strMethod, reqHash, _isLogin, delegate(List<int> _agree_mst_id_array, ErrorResponse _err, int _httpcode, Reconnector _recon) {
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) {		//サーバ通信エラー以外のとき
					List<FolderTreeCellState> stateGroup = CollectionTreeData.GetCollectionTreeDataList()[group_id].folderTreeCellStateGroupHash[group_id_index];
					FolderTreeCellState state = null;
					foreach (FolderTreeCellState s in stateGroup) {
						if (s.index == index) {
							state = s;
							break;
						}
					}

					if (state == null) {
						Debug.LogError("collection tree get state not found.");
						setRequest("RequestCollectionTreeUnlock", false);
						return;
					}
					int[] key_assets = new int[10];
					foreach (AssetData.Asset asset in state.lock_key_asset) {
						switch (asset.assetId) {
							case 7001:
								key_assets[0] = asset.assetNum;
								break;
							case 7002:
								key_assets[1] = asset.assetNum;
								break;
							case 7003:
								key_assets[2] = asset.assetNum;
								break;
							case 7004:
								key_assets[3] = asset.assetNum;
								break;
							case 7005:
								key_assets[4] = asset.assetNum;
								break;
							case 7006:
								key_assets[5] = asset.assetNum;
								break;
							case 7007:
								key_assets[6] = asset.assetNum;
								break;
							case 7101:
								key_assets[7] = asset.assetNum;
								break;
							case 7102:
								key_assets[8] = asset.assetNum;
								break;
							case 7103:
								key_assets[9] = asset.assetNum;
								break;
							default:
								break;
						}
					}
					//鍵を減らす
					foreach (ItemData data in Singleton<UserStatus>.GetInstance().itemStock) {

						if (data.type != ItemData.TYPE.TREE_KEY) {
							continue;
						}
						switch (data.mstId) {
							case 7001:
								data.num -= key_assets[0];
								break;
							case 7002:
								data.num -= key_assets[1];
								break;
							case 7003:
								data.num -= key_assets[2];
								break;
							case 7004:
								data.num -= key_assets[3];
								break;
							case 7005:
								data.num -= key_assets[4];
								break;
							case 7006:
								data.num -= key_assets[5];
								break;
							case 7007:
								data.num -= key_assets[6];
								break;
							case 7101:
								data.num -= key_assets[7];
								break;
							case 7102:
								data.num -= key_assets[8];
								break;
							case 7103:
								data.num -= key_assets[9];
								break;
							default:
								break;
						}
					}

					setRequest("RequestCollectionTreeUnlock", false);
				}
			}, 15);
		} else {
			//ここでエラー
			setRequest("RequestCollectionTreeUnlock", false);
		}
	}

	/// <summary>
	/// プレイヤー情報の注意喚起を受け取った後に呼ぶ
	/// </summary>
	/// <param name="_isForce">強制フラグ（trueの時はリクエスト管理を無視して実行する）</param>
	/// <param name="_isUseCw">ディスプレイブロック管理フラグ</param>
	/// <param name="_isLogin">trueの時はLoginのレスポンスを待って開始</param>
	public void RequestOrderInformWarnRecived(long id, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
		setRequest("RequestOrderInformWarnRecived", true);
		Hashtable reqHash = new Hashtable();
		reqHash.Add("id", id);
		string strMethod = "/user_data/set_inform_warn_received";
		if (!isNoHost) {
			//ここから接続
			connectStd<bool>(strMethod, reqHash, _isLogin, delegate(bool result, ErrorResponse _err, int _httpcode, Reconnector _recon) {
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) {		//サーバ通信エラー以外のとき
					if ((result) && Singleton<UserStatus>.GetInstance() != null && Singleton<UserStatus>.GetInstance().playerBasic != null) {
						Singleton<UserStatus>.GetInstance().playerBasic.warnData = null;
					}
					setRequest("RequestOrderInformWarnRecived", false);
				}
			}, 15);
		} else {
			//ここでエラー
			setRequest("RequestOrderInformWarnRecived", false);
		}
	}

	/// <summary>
	/// リボルカードの設定
	/// </summary>
	/// <param name="_isForce">強制フラグ（trueの時はリクエスト管理を無視して実行する）</param>
	/// <param name="_isUseCw">ディスプレイブロック管理フラグ</param>
	/// <param name="_isLogin">trueの時はLoginのレスポンスを待って開始</param>
	public void RequestOrderSetRevolCard(ulong _cardDataId, int _index = 1, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
		setRequest("RequestOrderSetRevolCard", true);
		Hashtable reqHash = new Hashtable();
		reqHash.Add("index", _index);
		reqHash.Add("card_data_id", _cardDataId);
		string strMethod = "user_data/set_revol_card";
		if (!isNoHost) {
			//ここから接続
			connectStd<bool>(strMethod, reqHash, _isLogin, delegate(bool _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) {		//サーバ通信エラー以外のとき
					setRequest("RequestOrderSetRevolCard", false);
				}
			}, 15);
		} else {
			//ここでエラー
			setRequest("RequestOrderSetRevolCard", false);
		}
	}

	/// <summary>
	/// プライベートチャットの確認通信
	/// </summary>
	/// <param name="_isForce">強制フラグ（trueの時はリクエスト管理を無視して実行する）</param>
	/// <param name="_isUseCw">ディスプレイブロック管理フラグ</param>
	/// <param name="_isLogin">trueの時はLoginのレスポンスを待って開始</param>
	public void RequestOrderChatConfrimAnswer(int _index, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
		setRequest("RequestOrderChatConfrimAnswer", true);

		//古いデータは消しておく
		if (Singleton<UserStatus>.GetInstance().privateChatData != null) {
			Singleton<UserStatus>.GetInstance().privateChatData = null;
		}

		Hashtable reqHash = new Hashtable();
		reqHash.Add("index", _index);
		string strMethod = "private_chat/confrim_answer";
		if (!isNoHost) {
			//ここから接続
			connectStd<PrivateChatData>(strMethod, reqHash, _isLogin, delegate(PrivateChatData _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) {		//サーバ通信エラー以外のとき
					Singleton<UserStatus>.GetInstance().privateChatData = _dat;
					setRequest("RequestOrderChatConfrimAnswer", false);
				}
			}, 15);
		} else {
			//ここでエラー
			setRequest("RequestOrderChatConfrimAnswer", false);
		}
	}

	/// <summary>
	/// リミテッドオファー内容取得
	/// </summary>
	public void RequestLimitedOfferData(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
		if (!_isForce && isRequest("RequestLimitedOfferData")) {
			return;
		}
		setRequest("RequestLimitedOfferData", true);
		Log.i(name + ": Request RequestLimitedOfferData");

		Singleton<UserStatus>.GetInstance().limitedOfferData = null;

		Hashtable reqHash = new Hashtable();
		string strMethod = "limit_offer";
		if (!isNoHost) {
			//ここから接続
			connectStd<LimitedOfferData>(strMethod, reqHash, _isLogin, delegate (LimitedOfferData _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) {        //サーバ通信エラー以外のとき
					_dat.MakeEndUnixTime();
					Singleton<UserStatus>.GetInstance().limitedOfferData = _dat;
					setRequest("RequestLimitedOfferData", false);
				}
			}, 60);
		} else {
			//ここでエラー
			var tmp = new LimitedOfferData();
			Singleton<UserStatus>.GetInstance().limitedOfferData = tmp;
			setRequest("RequestLimitedOfferData", false);
		}
	}

	/// <summary>
	/// データロードによる文章の解放申請（ジュエリー消費を伴う）
	/// </summary>
	public void RequestOrderStoryUnlockByJewel(DramaData.STORY_TYPE story_type, int story_mst_id, int unlock_asset_num, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
		if (!_isForce && isRequest("RequestOrderStoryUnlockByJewel")) {
			return;
		}
		setRequest("RequestOrderStoryUnlockByJewel", true);
		Log.i(name + ": Request RequestOrderStoryUnlockByJewel");

		Hashtable reqHash = new Hashtable();
		reqHash.Add("story_type", (int)story_type);
		reqHash.Add("story_id", story_mst_id);
		string strMethod = "story_data/unlock_jewel";
		if (!isNoHost) {
			//ここから接続
			connectStd<bool>(strMethod, reqHash, _isLogin, delegate(bool _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) {		//サーバ通信エラー以外のとき
					switch (story_type)
					{
						case DramaData.STORY_TYPE.EVENT:
							if (_dat == true)
							{
								foreach(var d in Singleton<UserStatus>.GetInstance().dramaList.EventDrama)
								{
									int count = (d.Episode != null) ? d.Episode.Count : 0;
									if (count > 0)
									{
										for (int i=0; i<count; i++)
										{
											var ep = d.Episode[i];
											if (ep.id == story_mst_id)
											{
												ep.is_unlock = 1;
												ep.unlock_asset_num = 0;
												d.Episode[i] = ep;
												break;
											}
										}
									}
								}
							}
							break;
					}

					// ジュエリー消費
					int getJewel = unlock_asset_num;
					Singleton<UserStatus>.GetInstance().playerState.jewel -= getJewel;
					if (Singleton<UserStatus>.GetInstance().playerState.jewelFree >= getJewel) {
						// ジュエリー(無償)から差し引く
						Singleton<UserStatus>.GetInstance().playerState.jewelFree -= getJewel;
					}
					// ジュエリー(無償)では全て消費できない時は
					else {
						int sub = getJewel - Singleton<UserStatus>.GetInstance().playerState.jewelFree;
						Singleton<UserStatus>.GetInstance().playerState.jewelFree = 0;
						// ジュエリー(購入)から差し引く
						Singleton<UserStatus>.GetInstance().playerState.jewelBuy -= sub;
					}

					setRequest("RequestOrderStoryUnlockByJewel", false);
				}
			}, 60);
		} else {
			//ここでエラー
			setRequest("RequestOrderStoryUnlockByJewel", false);
		}
	}

	/// <summary>
	/// ミッションリクエスト
	/// </summary>
	public void RequestGetMissionQuest(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
		setRequest("RequestGetMissionQuest", true);
		Singleton<UserStatus>.GetInstance().missionQuestDataList = null;
		Log.i(name + ": Request RequestGetMissionQuest");

		Hashtable reqHash = new Hashtable();
		string strMethod = "quest/get_mission_quest";
		if (!isNoHost) {
			//ここから接続
			connectStd<List<MissionQuestData>>(strMethod, reqHash, _isLogin, delegate (List<MissionQuestData> _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) {
					if (_dat != null) {
						int count = _dat.Count;
						if (count > 0) {
							for(int i=0; i<count; i++) {
								_dat[i].InitParam();
							}
						}
					}

					Singleton<UserStatus>.GetInstance().missionQuestDataList = _dat;

					setRequest("RequestGetMissionQuest", false);
				}
			}, 60);
		} else {
			//ここでエラー
			Singleton<UserStatus>.GetInstance().missionQuestDataList = null;
			setRequest("RequestGetMissionQuest", false);
		}
	}

	/// <summary>
	/// クエスト報酬受け取りリクエスト
	/// </summary>
	public void RequestOrderMissionQuestGet(int manager_mst_id_, int mst_id_, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
		setRequest("OrderMissionQuestGet", true);
		Log.i(name + ": Request OrderMissionQuestGet");

		Hashtable reqHash = new Hashtable();
		reqHash.Add("manager_mst_id", manager_mst_id_);
		reqHash.Add("mst_id", mst_id_);
		string strMethod = "quest/order_mission_quest_get";
		if (!isNoHost) {
			//ここから接続
			connectStd<bool>(strMethod, reqHash, _isLogin, delegate (bool _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) {		//サーバ通信エラー以外のとき
					List<MissionQuestData> quests = Singleton<UserStatus>.GetInstance().missionQuestDataList;
					foreach (MissionQuestData data in quests) {
						// 進行中のステータスから受け取る場合
						MissionQuestData.MissionQuestStatus status = data.status_list.Find(
							delegate (MissionQuestData.MissionQuestStatus item)
							{
								return (item.manager_mst_id == manager_mst_id_ && item.mst_id == mst_id_);
							}
						);
						if (status != null) {
							Singleton<UserStatus>.GetInstance().AddPlayerAsset(status.reward);
							break;
						}
						// 達成済みの報酬から受け取る場合
						else if (data.quest_clear_reward_list != null) {
							status = data.quest_clear_reward_list.Find(
								delegate (MissionQuestData.MissionQuestStatus item)
								{
									return (item.manager_mst_id == manager_mst_id_ && item.mst_id == mst_id_);
								}
							);
							if (status != null) {
								Singleton<UserStatus>.GetInstance().AddPlayerAsset(status.reward);
								break;
							}
						}
					}

					setRequest("OrderMissionQuestGet", false);
				}
			}, 15);
		} else {
			//ここでエラー
			setRequest("OrderMissionQuestGet", false);
		}
	}

	/// <summary>
	/// テスト用：memcacheのみを使用する通信
	/// </summary>
	/// <param name="_isLogin">trueの時はLoginのレスポンスを待って開始</param>
	public void RequestTestMemcache(bool _isForce = true, bool _isUseCw = true, bool _isLogin = true) {
		if (!_isForce && isRequest("TestMemcache")) {
			return;
		}
		setRequest("TestMemcache", true);
		Hashtable reqHash = new Hashtable();
		string strMethod = "test/test_memcache";
		if (!isNoHost) {
			//ここから接続
			connectStd<UserStatus>(strMethod, reqHash, _isLogin, delegate(UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) {		//サーバ通信エラー以外のとき
					//データ
					Singleton<UserStatus>.GetInstance().itemStock = _dat.itemStock;
					Singleton<UserStatus>.GetInstance().playerState = _dat.playerState;
					setRequest("TestMemcache", false);
				}
			}, 15);
		} else {
			//ここでエラー
			setRequest("TestMemcache", false);
		}
	}

	/// <summary>
	/// テスト用：APCuのみを使用する通信
	/// </summary>
	/// <param name="_isLogin">trueの時はLoginのレスポンスを待って開始</param>
	public void RequestTestApc(bool _isForce = true, bool _isUseCw = true, bool _isLogin = true) {
		if (!_isForce && isRequest("TestApc")) {
			return;
		}
		setRequest("TestApc", true);
		Hashtable reqHash = new Hashtable();
		string strMethod = "test/test_apc";
		if (!isNoHost) {
			//ここから接続
			connectStd<UserStatus>(strMethod, reqHash, _isLogin, delegate(UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) {		//サーバ通信エラー以外のとき
					//データ
					Singleton<UserStatus>.GetInstance().itemStock = _dat.itemStock;
					Singleton<UserStatus>.GetInstance().playerState = _dat.playerState;
					setRequest("TestApc", false);
				}
			}, 15);
		} else {
			//ここでエラー
			setRequest("TestApc", false);
		}
	}
#endregion

	/// <summary>
	/// デバッグ用のフレンドを作成
	/// </summary>
	private static PlayerData.Friend GetDummyFriend(int index) {
		var newFriend = new PlayerData.Friend();
		newFriend.id = (ulong)index;
		newFriend.name = "偽フレンド" + index;
		newFriend.leaderCardData = CardData.getTestData(0);		//カードマスタ0
		newFriend.message = "あいうえおかきくけこさしすせそたちつてと";
		newFriend.time = 600 * (index % 4);
		newFriend.level = index % 5 + 1;
		newFriend.isNew = (index % 2 == 0 ? true : false);
		newFriend.friend = true;
		//ランキングも取っておく
		newFriend.lovelyRanking = new List<CharacterData>();
		CharacterData  dummyCharacterData1 = new CharacterData(1, string.Empty, string.Empty, string.Empty, string.Empty, 10, 5, 0, null);
		CharacterData  dummyCharacterData2 = new CharacterData(2, string.Empty, string.Empty, string.Empty, string.Empty, 20, 3, 0, null);
		CharacterData  dummyCharacterData3 = new CharacterData(3, string.Empty, string.Empty, string.Empty, string.Empty, 30, 1, 0, null);
		newFriend.lovelyRanking.Add(dummyCharacterData1);
		newFriend.lovelyRanking.Add(dummyCharacterData2);
		newFriend.lovelyRanking.Add(dummyCharacterData3);
		return newFriend;
	}

	/// <summary>
	/// デバッグ用のフレンドを作成
	/// </summary>
	static public PlayerData.Friend GetOutSideDummyFriend(UserStatus us) {
		//ダミーフレンド
		var newFriend = new PlayerData.Friend();
		newFriend.id = 0;
		newFriend.name = "シャイニング";

		var cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(us.playerDecks[0].leaderDeckDetail.cardData.mstId);
		newFriend.leaderCardData = new CardData(cardMst, null, null);
		newFriend.message = "よろしくお願いします";
		newFriend.time = Singleton<UserStatus>.GetInstance().playerBasic.now()-600;
		newFriend.level = 1;

		//ランキングも取っておく
		newFriend.lovelyRanking = new List<CharacterData>();
		CharacterData  dummyCharacterData1 = new CharacterData(1, string.Empty, string.Empty, string.Empty, string.Empty, 10, 5, 0, null);
		CharacterData  dummyCharacterData2 = new CharacterData(2, string.Empty, string.Empty, string.Empty, string.Empty, 20, 3, 0, null);
		CharacterData  dummyCharacterData3 = new CharacterData(3, string.Empty, string.Empty, string.Empty, string.Empty, 30, 1, 0, null);
		newFriend.lovelyRanking.Add(dummyCharacterData1);
		newFriend.lovelyRanking.Add(dummyCharacterData2);
		newFriend.lovelyRanking.Add(dummyCharacterData3);

		return newFriend;
	}
}
