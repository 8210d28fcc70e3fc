/*
 * Sends musical play, deck, player, tutorial, story, shop and account-transfer requests to the
 * game server and writes each response into the shared UserStatus singleton. Each method marks a
 * request key busy with setRequest(key, true), fills a Hashtable of form fields, and calls
 * connectStd with a callback. When GetErrorResponce reports no error, that callback copies the
 * response into UserStatus and then clears the key. Most methods first return early when not
 * forced and isRequest shows the same key already in flight. When isNoHost is set, no connection
 * is made and the method edits local UserStatus with fixed values instead. Some pairs depend on
 * call order: RequestOrderStartStory stores orderDramaStart, which RequestOrderFinishStory later
 * reads to grant rewards.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Dorbetor;
using Ralnezo;

using Ionic.Zlib;

/// <summary>
/// ゲームサーバーリクエスト管理クラス
/// </summary>
public partial class RequestManager : MonoSingleton<RequestManager>
{


	//-------------------------------------------------------
	// ミュージカルゲーム
	//-------------------------------------------------------
	public void RequestOrderSpendByMusical(OrderSpendByMusicalParam _param, bool _isForce = true, bool _isUseCw = true, bool _isLogin = true) {
		// The busy check applies only when _isForce is false. Its default here is true, so by
		// default a second call sends again even while the first is still pending.
		if (!_isForce && this.isRequest("OrderSpendByMusical")) return;
		Dorbetor.Log.i(this.name + ": Request OrderSpendByMusical");
		// The key is set before the request goes out and cleared only inside the success branch or
		// the offline branch, so isRequest stays true for the whole round trip.
		this.setRequest("OrderSpendByMusical", true);
		Hashtable postData = new Hashtable();
		postData.Add("musical_id", _param.musicalId);
		postData.Add("deck_index", _param.deckIndex);
		postData.Add("friend_id", _param.friendId);
		postData.Add("friend_leader_card_mst_id", _param.friend_leader_card_mst_id);
		postData.Add("tension_id", _param.tension_id);
		postData.Add("is_use_event_item", _param.is_user_event_item);
		postData.Add("main_tutorial_id", _param.main_tutorial_id);
		postData.Add("musical_stamina_rate", _param.musical_stamina_rate);
		postData.Add("notes_mst_id", _param.notesMstId);

		// The same endpoint string goes to connectStd and to GetErrorResponce, so error handling
		// can report which call failed.
		string strMethod = "musical/spend_by_musical";
		if (this.isNoHost == false) {
			//3 入場
			MusicalGameData nMusicalDataGame = Singleton<UserStatus>.GetInstance().GetMusicalGameData(_param.musicalId);
			// The stored playing log id is cleared before sending. It gets a value again only in
			// the success callback, so after a failed spend this musical has no playing log id.
			nMusicalDataGame.md_playingLogId = null;
			this.connectStd<UserStatus>(strMethod, postData, _isLogin, (_datas, err, httpcode, recon) => {
				// GetErrorResponce returns false when the call succeeded. Only then is any
				// UserStatus field overwritten.
				if (this.GetErrorResponce(err, httpcode, recon, _isUseCw, strMethod) == false) {
					// Music成功(パラメーター消費)
					Singleton<UserStatus>.GetInstance().playerState = _datas.playerState;

					// The musical entry is looked up again inside the callback instead of reusing
					// the earlier reference, so it reflects whatever UserStatus holds when the
					// response arrives.
					MusicalGameData nMusicalData = Singleton<UserStatus>.GetInstance().GetMusicalGameData(_param.musicalId);
					// Only the first element of musicalGameDataList is read. The response is
					// expected to carry at least one entry, the played musical, and an empty list
					// would throw here.
					nMusicalData.mm_comboBorderList = _datas.musicalGameDataList[0].mm_comboBorderList;
					nMusicalData.mm_comboRewardList = _datas.musicalGameDataList[0].mm_comboRewardList;
					nMusicalData.mm_mcReward = _datas.musicalGameDataList[0].mm_mcReward;
					nMusicalData.md_playingLogId = _datas.musicalGameDataList[0].md_playingLogId;
					nMusicalData.md_tensionBonusResult = _datas.musicalGameDataList[0].md_tensionBonusResult;


					// The flag is cleared after the musical data is updated, so code that waits
					// for isRequest to turn false sees the new combo lists and playing log id.
					this.setRequest("OrderSpendByMusical", false);

					// A server-time refresh is started from inside this callback, after this
					// request's own key has been cleared.
					RequestPlayerBasicServerTime(false, true, false);

					// The stored option defaults to 1 when it has never been saved. So the
					// AP-recovery local notice is scheduled unless the option was explicitly set
					// to another value.
					if (PlayerPrefs.GetInt("OptionPnoteByApRecover", 1) == 1) {
						pNoteSupport.localSetMessageTheatreAP(Singleton<UserStatus>.GetInstance().playerState.SpTime);	
					}
					
				}
			}, 15);
		} else {
			//Debug
			if (Singleton<UserStatus>.GetInstance().playerState != null) {
				// Offline the spend is simulated as a flat 10 Sp deduction, made only when a
				// playerState exists. For example, Sp 50 becomes 40.
				Singleton<UserStatus>.GetInstance().playerState.Sp -= 10;	
			}
			
			this.setRequest("OrderSpendByMusical", false);
		}
	}

	/// <summary>
	/// Only the musical id is posted. The response replaces both item stock and player state.
	/// </summary>
	public void RequestOrderRetryByMusical(int _musicalId, bool _isForce = true, bool _isUseCw = true, bool _isLogin = false) {
		// This method shares the "OrderSpendByMusical" key with the spend request, so a pending
		// spend blocks a non-forced retry and a pending retry blocks a non-forced spend.
		if (!_isForce && this.isRequest("OrderSpendByMusical")) return;
		this.setRequest("OrderSpendByMusical", true);
		Hashtable postData = new Hashtable();
		postData.Add("musical_id", _musicalId);

		string strMethod = "musical/retry_by_musical";
		if (this.isNoHost == false) {
			//「もう一度プレイ」
			this.connectStd<UserStatus>(strMethod, postData, _isLogin, (_datas, err, httpcode, recon) => {
				if (this.GetErrorResponce(err, httpcode, recon, _isUseCw, strMethod) == false) {
					// Music成功(もう一度プレイ消費)
					Singleton<UserStatus>.GetInstance().itemStock = _datas.itemStock;
					Singleton<UserStatus>.GetInstance().playerState = _datas.playerState;

					this.setRequest("OrderSpendByMusical", false);
				}
			}, 15);
		} else {
			this.setRequest("OrderSpendByMusical", false);
		}
	}

	/// <summary>
	/// Posts the result of one play: score, rank, combo, per-judgement note list, retry count,
	/// combo status, MC clear, special flag, friend ids and an error code. The response feeds
	/// musicalFinishResult and mainQuestClearInfoList.
	/// </summary>
	public void RequestOrderFinishByMusical(int _musicalId, string _playingLogId, int _score, int _rank, int _combo, List<int> _note, int _retry, MusicalData.ComboStatus _comboStatu, bool _isMcClear, int _spFlag, UInt64 _friend_id, UInt64 _friend_card_data_id, long _criErrorCode, bool _isForce = true, bool _isUseCw = true, bool _isLogin = false) {
		if (!_isForce && this.isRequest("OrderFinishByMusical")) return;
		this.setRequest("OrderFinishByMusical", true);
		Hashtable postData = new Hashtable();
		postData.Add("musical_id", _musicalId);
		postData.Add("playing_log_id", _playingLogId);
		postData.Add("score", _score);
		postData.Add("rank", _rank);
		postData.Add("combo", _combo);
		// The List<int> is added as a single form value. How it is encoded is left to connectStd.
		postData.Add("note_list", _note);
		postData.Add("retry", _retry);
		postData.Add("combo_status", _comboStatu);
		postData.Add("is_mc_clear", _isMcClear);
		postData.Add("special_flag", _spFlag);		 
		postData.Add("friend_id", _friend_id);
		postData.Add("friend_card_data_id", _friend_card_data_id);
		postData.Add("cri_error_code", _criErrorCode);

		string strMethod = "musical/finish_by_musical";
		if (this.isNoHost == false) {
			this.connectStd<UserStatus>(strMethod, postData, _isLogin, (_datas, err, httpcode, recon) => {
				if (this.GetErrorResponce(err, httpcode, recon, _isUseCw, strMethod) == false) {
					//ミュージカルクリア
					Singleton<UserStatus>.GetInstance().musicalFinishResult = _datas.musicalFinishResult;
					Singleton<UserStatus>.GetInstance().mainQuestClearInfoList = _datas.mainQuestClearInfoList;
					this.setRequest("OrderFinishByMusical", false);
					// The count is logged only when both the result and its loveStoryList are
					// present, so a null list does not throw here.
					if (Singleton<UserStatus>.GetInstance().musicalFinishResult != null && Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList!=null) {
						Debug.LogWarning("loveStoryList:"+Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList.Count);
					}

					// The server-time refresh is requested after the finish flag is cleared, as in
					// the spend request.
					RequestPlayerBasicServerTime(false, true, false);					
				}
			}, 15);
		} else {
			// メンバー・好感度ストーリー・AP&チケットBP・次ランクポイントダミーデータ

			Singleton<UserStatus>.GetInstance().mainQuestClearInfoList = MainQuestClearDialogController.GetDummy();

			Singleton<UserStatus>.GetInstance().musicalFinishResult = new UserStatus.MusicalFinishResult();
			Singleton<UserStatus>.GetInstance().musicalFinishResult.memberStoryList = new List<string>();
			Singleton<UserStatus>.GetInstance().musicalFinishResult.memberStoryList.Add("ストーリーダミーあいう");
			Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList = new List<string>();
			Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList.Add("ストーリーダミーあいう");
			Singleton<UserStatus>.GetInstance().musicalFinishResult.isGotoPresentBox = true;
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventPoint = 1000;
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addRankBonusRatio = 1.5f;
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addRankBonusPoint = 73;
			// Some bonus ratios are assigned decimal literals (m suffix) and others float literals
			// (f suffix), matching the field types of MusicalFinishResult.
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addRankBreakBonusRatio = 1.5m;
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addRankBreakBonusPoint = 73;
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addCardBonusRatio = 2.0m;
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addCardBonusPoint = 200;
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addItemBonusRatio = 1.3m;
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addItemBonusPoint = 53;
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartTime = 10;
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartPoint = 1.50f;
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartTicket = 1.50f;
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostActiveRatio = 1.5m;
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostActivePoint = 100;
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostActiveTicket = 1.50f;
			this.setRequest("OrderFinishByMusical", false);
		}
	}
#region OrderCard
	/// <summary>
	/// デッキ名変更
	/// </summary>
	/// <param name="_index">変更するデッキ</param>
	/// <param name="_name">デッキ名</param>
	public void RequestOrderChangeDeckName(int _index, string _name, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
		if (!_isForce && this.isRequest("OrderChangeDeckName")) return;
		this.setRequest("OrderChangeDeckName", true);
		Dorbetor.Log.i(this.name + ": Request OrderChangeDeckName");
		Hashtable postData = new Hashtable();
		postData.Add("index", _index);
		postData.Add("name", _name);

		string strMethod = "card_deck/change_deck_name";
		if (this.isNoHost == false){
			this.connectStd<DeckData>(strMethod, postData, _isLogin, (_datas, err, httpcode, recon) => {
				if (this.GetErrorResponce(err, httpcode, recon, _isUseCw, strMethod) == false) {
					// 変更成功(それぞれ)
					int deckIndex = _index - 1;
					// The whole DeckData entry is replaced by the server's copy, not only its
					// name.
					Singleton<UserStatus>.GetInstance().playerDecks[deckIndex] = _datas;
					this.setRequest("OrderChangeDeckName", false);		
				}
			}, 15);
		} else {
			int deckIndex = _index - 1;
			// Offline, only the name of the existing deck is changed in place.
			Singleton<UserStatus>.GetInstance().playerDecks[deckIndex].name = _name;
			this.setRequest("OrderChangeDeckName", false);
		}
	}

	/// <summary>
	/// デッキ入れ替え時
	/// </summary>
	/// <param name="_index">変更するデッキ</param>
	/// <param name="_cardIds">設定する7枚のカードID</param>
	public void RequestOrderChangeDeckCard(int _index, List<UInt64> _cardIds, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
		if (!_isForce && this.isRequest("OrderChangeDeckCard")) return;
		this.setRequest("OrderChangeDeckCard", true);
		Dorbetor.Log.i(this.name + ": Request OrderChangeDeckCard");
		Hashtable postData = new Hashtable();
		postData.Add("index", _index);
		// The card id list is posted as a single form value.
		postData.Add("ids", _cardIds);

		string strMethod = "card_deck/change_deck_card";
		if (this.isNoHost == false) {
			this.connectStd<DeckData>(strMethod, postData, _isLogin, (_datas, err, httpcode, recon) => {
				if (this.GetErrorResponce(err, httpcode, recon, _isUseCw, strMethod) == false) {
					// 変更成功(それぞれ)
					int deckIndex = _index - 1;
					Singleton<UserStatus>.GetInstance().playerDecks[deckIndex] = _datas;
					this.setRequest("OrderChangeDeckCard", false);
				}
			}, 15);
		} else {
			int deckIndex = _index - 1;
			// The offline branch copies exactly 7 ids. Both _cardIds and the deck's cardList must
			// hold at least 7 entries, or indexing throws.
			for (var id = 0; id < 7; id++) {
				Singleton<UserStatus>.GetInstance().playerDecks[deckIndex].cardList[id].cardDataId = _cardIds[id];
			}
			this.setRequest("OrderChangeDeckCard", false);
		}
	}

	/// <summary>
	/// メインデッキ設定
	/// </summary>
	/// <param name="_index">変更するデッキ</param>
	public void RequestOrderSetMainDeck(int _index, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
		if (!_isForce && this.isRequest("OrderSetMainDeck")) return;
		this.setRequest("OrderSetMainDeck", true);
		Dorbetor.Log.i(this.name + ": Request OrderSetMainDeck");
		Hashtable postData = new Hashtable();
		postData.Add("index", _index);

		string strMethod = "card_deck/set_main_deck";
		if (this.isNoHost == false) {
			// The response is the full deck list, since changing the main deck changes the flag on
			// other decks as well.
			this.connectStd<List<DeckData>>(strMethod, postData, _isLogin, (_datas, err, httpcode, recon) => {
				if (this.GetErrorResponce(err, httpcode, recon, _isUseCw, strMethod) == false) {
					// 変更成功
					Singleton<UserStatus>.GetInstance().playerDecks = _datas;
					this.setRequest("OrderSetMainDeck", false);
				}
			}, 15);
		} else {
			int deckIndex = _index - 1;
			// Offline, 5 decks are assumed. For _index 3, deckIndex is 2, so playerDecks[2]
			// becomes MAIN and decks 0, 1, 3 and 4 become NONE, leaving exactly one main deck.
			for (var id = 0; id < 5; id++) {
				if (deckIndex == id) {
					Singleton<UserStatus>.GetInstance().playerDecks[id].mainFlg = DeckData.TYPE.MAIN;
				} else {
					Singleton<UserStatus>.GetInstance().playerDecks[id].mainFlg = DeckData.TYPE.NONE;
				}
			}
			this.setRequest("OrderSetMainDeck", false);
		}
	}

	/// <summary>
	/// デッキリセット
	/// </summary>
	/// <param name="_index">リセットするデッキ</param>
	public void RequestOrderResetDeck(int _index, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
		if (!_isForce && this.isRequest("OrderResetDeck")) return;
		this.setRequest("OrderResetDeck", true);
		Dorbetor.Log.i(this.name + ": Request OrderResetDeck");
		Hashtable postData = new Hashtable();
		postData.Add("index", _index);

		string strMethod = "card_deck/reset_deck";
		if (this.isNoHost == false) {
			this.connectStd<DeckData>(strMethod, postData, _isLogin, (_datas, err, httpcode, recon) => {
				if (this.GetErrorResponce(err, httpcode, recon, _isUseCw, strMethod) == false) {
					// 変更成功(それぞれ)
					int deckIndex = _index - 1;
					Singleton<UserStatus>.GetInstance().playerDecks[deckIndex] = _datas;
					this.setRequest("OrderResetDeck", false);
				}
			}, 15);
		} else {
			int deckIndex = _index - 1;
			// The offline name uses the 0-based index. For example, _index 1 yields "デッキ0".
			Singleton<UserStatus>.GetInstance().playerDecks[deckIndex].name = "デッキ" + (deckIndex);
			Singleton<UserStatus>.GetInstance().playerDecks[deckIndex].nickname = string.Empty;
			Singleton<UserStatus>.GetInstance().playerDecks[deckIndex].toughnessRank = 0;
			Singleton<UserStatus>.GetInstance().playerDecks[deckIndex].performanceRank = 0;
			// Every one of the 7 card slots is cleared to card data id 0.
			for (var id = 0; id < 7; id++) {
				Singleton<UserStatus>.GetInstance().playerDecks[deckIndex].cardList[id].cardDataId = 0;
			}
			this.setRequest("OrderResetDeck", false);
		}
	}

	/// <summary>
	/// カード自動配置
	/// </summary>
	/// <param name="_index">リセットするデッキ</param>
	/// <param name="_auto">リセットタイプ</param>
	public void RequestOrderAutoDeck(int _index, DeckData.AUTO _auto, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
		if (!_isForce && this.isRequest("OrderAutoDeck")) return;
		this.setRequest("OrderAutoDeck", true);
		Dorbetor.Log.i(this.name + ": Request OrderAutoDeck");
		Hashtable postData = new Hashtable();
		postData.Add("index", _index);
		// The AUTO enum value is posted as is, without the int cast the tutorial requests use.
		postData.Add("type", _auto);

		string strMethod = "card_deck/auto_deck";
		if (this.isNoHost == false) {
			this.connectStd<DeckData>(strMethod, postData, _isLogin, (_datas, err, httpcode, recon) => {
				if (this.GetErrorResponce(err, httpcode, recon, _isUseCw, strMethod) == false) {
					// 変更成功(それぞれ)
					int deckIndex = _index - 1;
					Singleton<UserStatus>.GetInstance().playerDecks[deckIndex] = _datas;
					this.setRequest("OrderAutoDeck", false);
				}
			}, 15);
		} else {
			int deckIndex = _index - 1;
			Singleton<UserStatus>.GetInstance().playerDecks[deckIndex].name = "デッキ" + (deckIndex);
			Singleton<UserStatus>.GetInstance().playerDecks[deckIndex].nickname = string.Empty;
			// Offline, the deck gets fixed ranks of 1 and 2 instead of computed ones.
			Singleton<UserStatus>.GetInstance().playerDecks[deckIndex].toughnessRank = 1;
			Singleton<UserStatus>.GetInstance().playerDecks[deckIndex].performanceRank = 2;
			for (var id = 0; id < 7; id++) {
				// Offline auto placement fills the 7 slots with the first 7 entries of cardStock
				// in order, so cardStock must hold at least 7 cards. Slot indexes are 1-based:
				// slot 0 gets index 1.
				Singleton<UserStatus>.GetInstance().playerDecks[deckIndex].cardList[id].cardDataId = Singleton<UserStatus>.GetInstance().cardStock[id].dataId;
				Singleton<UserStatus>.GetInstance().playerDecks[deckIndex].cardList[id].index = id + 1;
			}
			this.setRequest("OrderAutoDeck", false);
		}
	}
#endregion
#region Player
	/// <summary>
	/// ユーザー情報更新(スタミナ全回復)
	/// </summary>
	public void RequestOrderHealStamina(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
		if (!_isForce && this.isRequest("OrderHealStamina")) return;
		this.setRequest("OrderHealStamina", true);
		Dorbetor.Log.i(this.name + ": Request OrderHealStamina");
		// No fields are posted. The endpoint itself identifies the action.
		Hashtable postData = new Hashtable();

		string strMethod = "user_data/heal_stamina";
		if (this.isNoHost == false) {
			//2 体力全回復
			this.connectStd<PlayerData.State>(strMethod, postData, _isLogin, (_datas, err, httpcode, recon) => {
				if (this.GetErrorResponce(err, httpcode, recon, _isUseCw, strMethod) == false) {
					// 変更成功(それぞれ)
					Singleton<UserStatus>.GetInstance().playerState = _datas;
					this.setRequest("OrderHealStamina", false);

					RequestPlayerBasicServerTime(false, true, false);					

					// When the refreshed Sp is at or above SpMax, pending local recovery notices
					// are cleared, since there is nothing left to recover.
					if (Singleton<UserStatus>.GetInstance().playerState.Sp >= Singleton<UserStatus>.GetInstance().playerState.SpMax) {
						pNoteSupport.localClearSetting();
						
					}
					
				}
			}, 15);
		} else {
			// Offline, the heal sets Sp straight to SpMax.
			Singleton<UserStatus>.GetInstance().playerState.Sp = Singleton<UserStatus>.GetInstance().playerState.SpMax;
			this.setRequest("OrderHealStamina", false);
		}
	}

	/// <summary>
	/// チュートリアル終了を通知する
	/// </summary>
	public void RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID _tutorialMainID = PlayerData.TutorialMainID.NONE, bool _isForce = false, bool _isUseCw = true, bool _isLogin = false) {
		if (!_isForce && this.isRequest("OrderUpdateTutorialMain")) return;
		this.setRequest("OrderUpdateTutorialMain", true);
		Dorbetor.Log.i(this.name + ": Request OrderUpdateTutorialMain");
		Hashtable postData = new Hashtable();
		// The enum is cast to int so its numeric value is posted, under the key "tutorialMiniID"
		// rather than a snake_case key.
		postData.Add("tutorialMainID", (int)_tutorialMainID);
		
		string strMethod = "user_data/update_tutorial_main";
		// Seconds since app start are captured when the request is sent, truncated to a whole
		// number. For example, 123.9 becomes 123.
		int sendTime = (int)UnityEngine.Time.realtimeSinceStartup;
		if (this.isNoHost == false) {
			//4 メインストーリ―進行
			this.connectStd<PlayerData.Basic>(strMethod, postData, _isLogin, (_datas, err, httpcode, recon) => {
				if (this.GetErrorResponce(err, httpcode, recon, _isUseCw, strMethod) == false) {
					// 変更成功(それぞれ)
					_datas.localTime = sendTime;
					Singleton<UserStatus>.GetInstance().playerBasic = _datas;
					// The server-time refresh is requested before this request's own key is
					// cleared.
					RequestPlayerBasicServerTime(false, true, false);
					this.setRequest("OrderUpdateTutorialMain", false);
				}
			}, 15);
		} else {
			this.setRequest("OrderUpdateTutorialMain", false);
		}
	}
	/// <summary>
	/// 新規チュートリアル終了を通知する
	/// </summary>
	public void RequestOrderUpdateTutorialNewMain(PlayerData.TutorialNewMainID _tutorialNewMainID = PlayerData.TutorialNewMainID.NONE, bool _isForce = false, bool _isUseCw = true, bool _isLogin = false) {
		if (!_isForce && this.isRequest("OrderUpdateTutorialNewMain")) return;
		this.setRequest("OrderUpdateTutorialNewMain", true);
		Dorbetor.Log.i(this.name + ": Request OrderUpdateTutorialNewMain");
		Hashtable postData = new Hashtable();
		// The new-main tutorial id is posted under "tutorial_id", unlike the camelCase key used by
		// the older tutorial request.
		postData.Add("tutorial_id", (int)_tutorialNewMainID);
		
		string strMethod = "user_data/update_tutorial_new_main";
		// As with the main tutorial request, the send time is kept and stamped onto the returned
		// basic data.
		int sendTime = (int)UnityEngine.Time.realtimeSinceStartup;
		if (this.isNoHost == false) {
			//4 メインストーリ―進行
			this.connectStd<PlayerData.Basic>(strMethod, postData, _isLogin, (_datas, err, httpcode, recon) => {
				if (this.GetErrorResponce(err, httpcode, recon, _isUseCw, strMethod) == false) {
					// 変更成功(それぞれ)
					_datas.localTime = sendTime;
					Singleton<UserStatus>.GetInstance().playerBasic = _datas;
					RequestPlayerBasicServerTime(false, true, false);
					this.setRequest("OrderUpdateTutorialNewMain", false);
				}
			}, 15);
		} else {
			this.setRequest("OrderUpdateTutorialNewMain", false);
		}
	}
	
	/// <summary>
	/// ミニチュートリアル終了を通知する
	/// </summary>
	public void RequestOrderUpdateTutorialMini(PlayerData.TutorialMiniID _tutorialMiniID = PlayerData.TutorialMiniID.NONE, bool _isForce = false, bool _isUseCw = true, bool _isLogin = false) {
		if (!_isForce && this.isRequest("OrderUpdateTutorialMini")) return;
		this.setRequest("OrderUpdateTutorialMini", true);
		Dorbetor.Log.i(this.name + ": Request OrderUpdateTutorialMini");
		Hashtable postData = new Hashtable();
		postData.Add("tutorialMiniID", (int)_tutorialMiniID);

		string strMethod = "user_data/update_tutorial_mini";
		int sendTime = (int)UnityEngine.Time.realtimeSinceStartup;
		if (this.isNoHost == false) {
			//4 ミニチュートリアル進行
			this.connectStd<PlayerData.Basic>(strMethod, postData, _isLogin, (_datas, err, httpcode, recon) => {
				if (this.GetErrorResponce(err, httpcode, recon, _isUseCw, strMethod) == false) {
					// 変更成功(それぞれ)
					_datas.localTime = sendTime;
					Singleton<UserStatus>.GetInstance().playerBasic = _datas;
					RequestPlayerBasicServerTime(false, true, false);
					this.setRequest("OrderUpdateTutorialMini", false);
				}
			}, 15);
		} else {
			// Offline, the mini tutorial flag is set to -1 whatever id was passed in.
			Singleton<UserStatus>.GetInstance().playerBasic.tutorialMiniFlag = -1;
			this.setRequest("OrderUpdateTutorialMini", false);
		}
	}

	/// <summary>
	/// 贈り物制限回復
	/// </summary>
	public void RequestOrderHealGiftSendNum(int _heal = 0, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
		if (!_isForce && this.isRequest("OrderHealGiftSendNum")) return;
		this.setRequest("OrderHealGiftSendNum", true);
		Dorbetor.Log.i(this.name + ": Request OrderHealGiftSendNum");
		Hashtable postData = new Hashtable();
		// The heal amount defaults to 0 and is posted unchanged.
		postData.Add("heal", _heal);

		string strMethod = "user_data/heal_gift_send_num";
		if (this.isNoHost == false) {
			this.connectStd<PlayerData.State>(strMethod, postData, _isLogin, (_datas, err, httpcode, recon) => {
				if (this.GetErrorResponce(err, httpcode, recon, _isUseCw, strMethod) == false) {
					// 変更成功(それぞれ)
					Singleton<UserStatus>.GetInstance().playerState = _datas;
					this.setRequest("OrderHealGiftSendNum", false);
				}
			}, 15);
		} else {
			// Offline, the gift send count is reset to a fixed 5.
			Singleton<UserStatus>.GetInstance().playerState.giftSendNum = 5;
			this.setRequest("OrderHealGiftSendNum", false);
		}
	}
#endregion

#region Story
	/// <summary>
	/// "ストーリー演出"開始
	/// </summary>
	public void RequestOrderStartStory(DramaData.STORY_TYPE _storyType, int _storyId, bool _isForce = false, bool _isUseCw = true, bool _isLogin = false) {
		if (!_isForce && this.isRequest("OrderStartStory")) return;
		this.setRequest("OrderStartStory", true);
		Dorbetor.Log.i(this.name + ": Request OrderStartStory");
		Hashtable postData = new Hashtable();
		postData.Add("story_type", _storyType);
		postData.Add("story_id", _storyId);

		string strMethod = "story_data/start_story";
		if (this.isNoHost == false) {
			//3 ドラマ開始
			this.connectStd<UserStatus>(strMethod, postData, _isLogin, (_datas, err, httpcode, recon) => {
				if (this.GetErrorResponce(err, httpcode, recon, _isUseCw, strMethod) == false) {
					// 変更成功(それぞれ)
					Singleton<UserStatus>.GetInstance().orderDramaStart = _datas.orderDramaStart;
					this.setRequest("OrderStartStory", false);
				}
			}, 15);
		} else {
			// Offline, an empty start object is stored. The finish request's null check on its
			// asset then skips reward granting.
			Singleton<UserStatus>.GetInstance().orderDramaStart = new OrderData.DramaStartData();
			this.setRequest("OrderStartStory", false);
		}
	}
	
	
	/// <summary>
	/// "ストーリー演出"終了
	/// </summary>
	public void RequestOrderFinishStory(DramaData.STORY_TYPE _storyType, int _storyId, bool _isForce = false, bool _isUseCw = true, bool _isLogin = false, bool _isBadgeUpdate = true) {
		if (!_isForce && this.isRequest("OrderFinishStory")) return;
		this.setRequest("OrderFinishStory", true);
		Dorbetor.Log.i(this.name + ": Request OrderFinishStory");
		Hashtable postData = new Hashtable();
		postData.Add("story_type", _storyType);
		postData.Add("story_id", _storyId);

		string strMethod = "story_data/finish_story";
		if (this.isNoHost == false) {
			//3 ドラマ終了
			this.connectStd<UserStatus>(strMethod, postData, _isLogin, (_datas, err, httpcode, recon) => {
				if (this.GetErrorResponce(err, httpcode, recon, _isUseCw, strMethod) == false) {
					// 変更成功(それぞれ)
					Singleton<UserStatus>.GetInstance().orderDramaFinish = _datas.orderDramaFinish;
					// mainQuestClearInfoList is overwritten on every finish, whether or not
					// rewards are granted below.
					Singleton<UserStatus>.GetInstance().mainQuestClearInfoList = _datas.mainQuestClearInfoList;
					// Rewards are applied locally only when readNum is exactly 1. A repeat read
					// reporting 2 skips asset granting and old-story cleanup.
					if (_datas.orderDramaFinish.readNum == 1) {
						// 報酬取得処理
						var orderStart = Singleton<UserStatus>.GetInstance().orderDramaStart;
						// The asset from the earlier start request is granted only if that start
						// data and its asset exist. A finish without a preceding start grants
						// nothing from here.
						if (orderStart != null && orderStart.asset != null) {
							Singleton<UserStatus>.GetInstance().AddPlayerAsset(orderStart.asset);
						}

						if (Singleton<UserStatus>.GetInstance().mainQuestClearInfoList != null) {
							for (int cnt = Singleton<UserStatus>.GetInstance().mainQuestClearInfoList.Count - 1, i = 0; i < cnt; i++) {
								var questInfo = Singleton<UserStatus>.GetInstance().mainQuestClearInfoList[i];
								// Only clear-info entries of type PRESENT_ASSET_ITEM that carry an
								// asset are added to the player's assets.
								if (questInfo.rewardType == PlayerData.MainQuestInfo.RewardType.PRESENT_ASSET_ITEM && questInfo.asset != null) {
									Singleton<UserStatus>.GetInstance().AddPlayerAsset(questInfo.asset);
								}
							}
						}
						//オールドストーリーのデータから削除する
						if (_storyType == DramaData.STORY_TYPE.MAIN && Singleton<Rhythm.RhythmRamData>.GetInstance().m_mainStoryOldData != null) {
							foreach (var oldData in Singleton<Rhythm.RhythmRamData>.GetInstance().m_mainStoryOldData) {
								// An entry matches when both its type, as an int, and its id equal
								// the finished story's.
								if ((int)_storyType == oldData.m_type && _storyId == oldData.m_id) {
									Singleton<Rhythm.RhythmRamData>.GetInstance().m_mainStoryOldData.Remove(oldData);
									if (Singleton<Rhythm.RhythmRamData>.GetInstance().m_mainStoryOldData.Count == 0) {
										// When the last entry is removed, the collection is set to
										// null rather than left empty, so the null check above
										// stays the only emptiness test needed.
										Singleton<Rhythm.RhythmRamData>.GetInstance().m_mainStoryOldData = null;
									}
									// Leaving the loop right after Remove keeps the foreach from
									// advancing over a collection it has just changed. At most one
									// matching entry is removed.
									break;
								}
							}
						}
					}
					this.setRequest("OrderFinishStory", false);
					// The badge refresh is sent after the key is cleared and can be suppressed by
					// passing _isBadgeUpdate false.
					if (_isBadgeUpdate) {
						RequestPlayerBadgeState(false, true, false);
					}
				}
			}, 15);
		} else {
			Singleton<UserStatus>.GetInstance().orderDramaFinish = new OrderData.DramaFinishData();
			this.setRequest("OrderFinishStory", false);
		}
	}
	
#endregion
	/// <summary>
	/// ショップアイテム購入リクエスト
	/// </summary>
	public void RequestOrderBuyGoodsShopItem(int _id, int _num = 1, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
		if (!_isForce && this.isRequest("OrderBuyGoodsShopItem")) return;
		this.setRequest("OrderBuyGoodsShopItem", true);
		Dorbetor.Log.i(this.name + ": Request OrderBuyGoodsShopItem");
		Hashtable postData = new Hashtable();
		postData.Add("id", _id);
		postData.Add("num", _num);

		string strMethod = "goods_shop/buy_goods";
		if (this.isNoHost == false) {
			// The response body is a single bool. Local ticket and stock changes are made only
			// when it is true.
			this.connectStd<bool>(strMethod, postData, _isLogin, (_datas, err, httpcode, recon) => {
				if (this.GetErrorResponce(err, httpcode, recon, _isUseCw, strMethod) == false) {
					if (_datas == true) {
						// GetGoodsShopItem must return the item for _id. Its price is used without
						// a null check.
						var goodsShopItem = Singleton<UserStatus>.GetInstance().GetGoodsShopItem(_id);
						// Tickets are deducted locally as price times count. For example, price
						// 100 and _num 3 removes 300 tickets.
						Singleton<UserStatus>.GetInstance().playerState.ticket -= goodsShopItem.price * _num;
						// GoodsShopRequest is set to true on each successful purchase.
						Singleton<UserStatus>.GetInstance().GoodsShopRequest = true;
						// ショップアイテム購入完了
						var boughtGoodsItemData = Singleton<UserStatus>.GetInstance().BuyGoodsShopItem(_id, _num);
						if (boughtGoodsItemData != null) {
							Singleton<UserStatus>.GetInstance().AddPlayerAsset(boughtGoodsItemData.asset);
						}

					}
					// The key is cleared whether the server answered true or false, as long as
					// there was no error.
					this.setRequest("OrderBuyGoodsShopItem", false);
				}
			}, 15);
		} else {
			this.setRequest("OrderBuyGoodsShopItem", false);
		}
	}
	
	/// <summary>
	/// Unlike the other requests, this one starts with no busy check, so _isForce has no effect.
	/// </summary>
	public void RequestOrderTakeOverUser( string _takeOverId, string _password, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
		this.setRequest("OrderTakeOverUser", true);
		Dorbetor.Log.i(this.name + ": Request OrderTakeOverUser");
		Hashtable postData = new Hashtable();
		postData.Add("take_over_id", _takeOverId);
		postData.Add("password", _password);
		// The device description posted as os_version joins the OS, device model and processor
		// type with colons.
		string os_version = SystemInfo.operatingSystem;
		os_version += ":" + SystemInfo.deviceModel;
		os_version += ":" + SystemInfo.processorType;
		postData.Add("os_version", os_version);
		Ralnezo.CmnAccount.LoginKey lkey = Singleton<UserStatus>.GetInstance().lKey;
		// The uuid comes from the login key held in UserStatus, so lKey must be set before this is
		// called.
		postData.Add("uuid", lkey.uuid);
		
		
		string strMethod = "user_data/take_over_user";
		if (this.isNoHost == false) {
			this.connectStd<OrderData.TakeOverPassword>(strMethod, postData, _isLogin, (_datas, err, httpcode, recon) => {
				if (this.GetErrorResponce(err, httpcode, recon, _isUseCw, strMethod) == false) {
					// 引き継ぎログイン
					Singleton<UserStatus>.GetInstance().playerTakeOver = _datas;
					this.setRequest("OrderTakeOverUser", false);
				}
			}, 15);
		} else {
			this.setRequest("OrderTakeOverUser", false);
		}
	}
	
}
