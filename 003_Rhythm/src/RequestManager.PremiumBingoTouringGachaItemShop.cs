/*
 * Sends the game's server requests for premium status and purchase cancellation, side-story and
 * commercial-story data, leader character and card, bingo cards, touring theater, gacha V2 and the
 * item shops, and copies most results into the UserStatus singleton (touring masters also go to
 * MasterStatus). After any early-return check, every method marks a busy flag under its own string
 * key with setRequest, builds a Hashtable of parameters and a method path, then either calls
 * connectStd<T> with a callback or, when isNoHost is set, skips the network and clears the flag at
 * once, some filling placeholder data first. Each callback hands the error object, HTTP code and
 * Reconnector to GetErrorResponce; only when that returns false does it store the response and
 * clear the flag, so on a true result the flag stays set. Callers are expected to watch the flag
 * and read the stored singleton fields once it clears, which is why several methods null the
 * target field before sending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dorbetor;
using static OrderData;

/// <summary>
/// 通信クラス
/// </summary>
public partial class RequestManager : MonoSingleton<RequestManager>
{
	#region プレミアム情報

    /// <summary>
    /// 商品の購入をキャンセルする
    /// </summary>
    public void RequestOrderCancelBuyPayment(
        PurchaseItemTypeData productData_,
        bool _isForce = true,
        bool _isUseCw = true,
        bool _isLogin = false
        )
    {
        // With the default _isForce of true this check is skipped; only when a caller passes false
        // and the "OrderCancelBuyPayment" flag is still set does the call return without sending
        // anything.
        if ( !_isForce && this.isRequest("OrderCancelBuyPayment") ) return;
        // The flag is raised before sending and is lowered only on the success path or the no-host
        // path, so a caller polling isRequest sees true for the whole round trip.
        this.setRequest("OrderCancelBuyPayment", true );

        // productData_ is read directly for both fields, so it must not be null or the call throws
        // before any flag is lowered.
        Hashtable param = new Hashtable();
        string strMethod = "purchase/cancel_buy_payment";
        param.Add("purchase_item_data_id", productData_.purchase_item_data_id );
        param.Add("item_identifier", productData_.item_identifier);

        // When isNoHost is true no request is built or sent; the branch below just lowers the
        // flag.
        if( !isNoHost){
            // The response is typed as bool but the callback never reads _dat; success is judged
            // only by GetErrorResponce.
            this.connectStd<bool>(
                strMethod,
                param,
                _isLogin,
                (bool _dat,
                    ErrorResponse _err,
                    int _httpcode,
                    Reconnector  _recon)=>
                {
                    // GetErrorResponce receives the error, HTTP code, reconnector, the _isUseCw
                    // choice and the method path; a false return is treated as success, and a true
                    // return leaves the flag raised.
                    if( !this.GetErrorResponce( _err,
                                                _httpcode,
                                                _recon,
                                                _isUseCw,
                                                strMethod) )
                    {
                        // Nothing is stored locally on success; lowering the flag is the only
                        // client-side effect of the cancel.
                        this.setRequest("OrderCancelBuyPayment", false );
                    }else{
                        //通信リトライ処理
                    }
                },
                15);
        }else{
                // Offline path: no server call, the flag is lowered at once so waiting callers can
                // continue.
                this.setRequest("OrderCancelBuyPayment", false );
        }

    } // end RequestOrderCancelBuyPayment

    /// <summary>
    /// プレミアムステータス取得
    /// </summary>
    public void RequestOrderGetPremiumStatus(
        bool _isForce = true,
        bool _isUseCw = true,
        bool _isLogin = false
        )
    {
        // Same duplicate guard as the cancel request: only a non-forced call is skipped while the
        // previous one is still flagged.
        if ( !_isForce && this.isRequest("OrderGetPremiumStatus") ) return;
        this.setRequest("OrderGetPremiumStatus", true );

        Hashtable param = new Hashtable();
        // No parameters are sent; the server derives the premium state from the session.
        string strMethod = "purchase/get_premium_status";

        if( !isNoHost){
            // The response is parsed as a full UserStatus object, but only its premium data and
            // possibly its playerBasic are used.
            this.connectStd<UserStatus>(
                strMethod,
                param,
                _isLogin,
                (UserStatus _dat,
                    ErrorResponse _err,
                    int _httpcode,
                    Reconnector  _recon)=>
                {
                    if( !this.GetErrorResponce( _err,
                                                _httpcode,
                                                _recon,
                                                _isUseCw,
                                                strMethod) )
                    {
                        // Only the premiumData sub-object is copied into the live UserStatus; the
                        // rest of the response's playerState is discarded.
                        Singleton<UserStatus>.GetInstance().playerState.premiumData
                            = _dat.playerState.premiumData;

                        // The last-day date is recomputed and saved only while days remain; at
                        // zero or below the previously saved "PremiumLastDay" value is left
                        // untouched.
                        if( _dat.playerState.premiumData.premiumRemainingDay > 0 )
                        {
                            // The response's server time is preferred and the cached
                            // playerBasic.Now is used only when the response carries no
                            // playerBasic, so the cached object must exist in that case.
                            DateTime baseTime
                                = (_dat.playerBasic != null)
                                ? _dat.playerBasic.Now : Singleton<UserStatus>.GetInstance().playerBasic.Now;
                            // Worked example: if the base time is day D and premiumRemainingDay is
                            // 3, the saved value is day D+3, formatted below as year/month/day.
                            baseTime = baseTime.AddDays(_dat.playerState.premiumData.premiumRemainingDay);
                            // Stored as a formatted string, so a reader must parse it with the
                            // same "yyyy/MM/dd" pattern.
                            PlayerPrefs.SetString( "PremiumLastDay", baseTime.ToString("yyyy/MM/dd") );
                        }

                        // Any non-zero premium status removes the "PremiumConfirmed" preference; a
                        // status of 0 keeps it.
                        if( _dat.playerState.premiumData.premiumStatus != 0 )
                        {
                            PlayerPrefs.DeleteKey( "PremiumConfirmed");
                        }

                        // The flag is lowered only after both preference updates, so a caller
                        // waiting on it sees the saved values.
                        this.setRequest("OrderGetPremiumStatus", false );
                    }else{
                        //通信リトライ処理
                    }
                },
                15);
        }else{
                this.setRequest("OrderGetPremiumStatus", false );
        }

    } // end RequestOrderGetPremiumStatus
	#endregion

    #region サイドストーリー
    /// <summary>
    /// Fetches the side-story commercial list and hands it to UserStatus.SetSdCommercialDataList;
    /// there is no duplicate guard, so every call sends a new request.
    /// </summary>
    public void RequestSdCommercial()
    {
        // Error-window use and login requirement are fixed locals here rather than parameters, so
        // callers cannot change them.
        bool _isUseCw = true;
        bool _isLogin = true;

        this.setRequest("RequestSdCommercial", true);

        Hashtable param = new Hashtable();
        // Unlike most paths in this file this one begins with a slash; it is passed to connectStd
        // as written.
        string strMethod = "/common/sdcommercial/list";
        if (isNoHost == false)
        {
            this.connectStd<List<SdCommercialData>>(
                strMethod,
                param,
                _isLogin,
            (List<SdCommercialData> _dat,
                ErrorResponse _err,
                int _httpcode,
                Reconnector _recon) =>
            {
                if (this.GetErrorResponce(_err,
                                            _httpcode,
                                            _recon,
                                            _isUseCw,
                                            strMethod) == false)
                {
                    // The list is passed on as received, including a null list if the server
                    // returns none.
                    Singleton<UserStatus>.GetInstance().SetSdCommercialDataList(_dat);

                    this.setRequest("RequestSdCommercial", false);
                }
                else
                {
                    //通信リトライ処理
                }
            }, 15);
        }
        else
        {
            this.setRequest("RequestSdCommercial", false);
        }
    }

    /// <summary>
    /// Reports that the side-story commercial identified by master_id has finished, telling the
    /// server whether it was skipped; nothing is stored from the reply.
    /// </summary>
    public void RequestSdCommercialEnd(long master_id, bool isSkip)
    {
        bool _isUseCw = true;
        bool _isLogin = true;

        this.setRequest("RequestSdCommercialEnd", true);

        Hashtable param = new Hashtable();
        string strMethod = "/common/sdcommercial/end";
        param.Add("master_id", master_id);
        // The bool is sent as an integer: true becomes 1 and false becomes 0.
        param.Add("is_skip", (isSkip)? 1: 0);
        if (isNoHost == false)
        {
            this.connectStd<bool>(
                strMethod,
                param,
                _isLogin,
            (bool sucess,
                ErrorResponse _err,
                int _httpcode,
                Reconnector _recon) =>
            {
                if (this.GetErrorResponce(_err,
                                            _httpcode,
                                            _recon,
                                            _isUseCw,
                                            strMethod) == false)
                {

                    this.setRequest("RequestSdCommercialEnd", false);
                }
                else
                {
                    //通信リトライ処理
                }
            }, 15);
        }
        else
        {
            // Offline path: the end notice is dropped and the flag is lowered at once.
            this.setRequest("RequestSdCommercialEnd", false);
        }
    }
    #endregion

    #region リーダーキャラクター関連
    /// <summary>
    /// リーダーキャラクター変更
    /// </summary>
    /// <param name="_charMstId">キャラクターのMST_Id</param>
    /// <param name="_isForce">重複リクエストを無視するか否か</param>
    /// <param name="_isUseCw">接続ウィンドウを使用するかどうか</param>
    /// <param name="_isLogin">ログイン未完了時の通信をキャンセルするかどうか</param>
    public void RequestOrderSetLeaderChar(int _charMstId, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        // There is no isRequest check, so _isForce has no effect on whether this sends.
        this.setRequest("OrderSetLeaderChar", true);
        Log.i(this.name + ": Request OrderSetLeaderChar");

        Hashtable param = new Hashtable();
        // The character master id is sent under "char_id".
        param.Add("char_id", _charMstId);

        string strMethod = "user_data/set_leader_char";
        if (isNoHost == false)
        {
            this.connectStd<bool>(
                strMethod,
                param,
                _isLogin,
            (bool _dat,
                ErrorResponse _err,
                int _httpcode,
                Reconnector _recon) =>
            {
                if (this.GetErrorResponce(_err,
                                            _httpcode,
                                            _recon,
                                            _isUseCw,
                                            strMethod) == false)
                {
                    // The local leader is set from the argument, not from the reply, and only
                    // after a successful response, so a failed call leaves the previous leader in
                    // place.
                    Singleton<UserStatus>.GetInstance().playerState.leaderCharacter = _charMstId;
                    this.setRequest("OrderSetLeaderChar", false);
                }
                else
                {
                    //通信リトライ処理
                }
            }, 15);
        }
        else
        {
            this.setRequest("OrderSetLeaderChar", false);
        }
    }
    #endregion

    #region フレンド関連

    #region リーダーカード

    /// <summary>
    /// リーダーカード変更
    /// </summary>
    /// <param name="_cardDataId">カードのユーザーデータ管理ID</param>
    /// <param name="_isForce">重複リクエストを無視するか否か</param>
    /// <param name="_isUseCw">接続ウィンドウを使用するかどうか</param>
    /// <param name="_isLogin">ログイン未完了時の通信をキャンセルするかどうか</param>
    public void RequestOrderSetLeaderCard(ulong _cardDataId, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        // As with the leader character, the flag is raised without checking isRequest, so repeated
        // calls all send.
        this.setRequest("OrderSetLeaderCard", true);
        Log.i(this.name + ": Request OrderSetLeaderCard");

        Hashtable param = new Hashtable();
        // The card's data id is sent under the key "date_id", exactly as spelled here.
        param.Add("date_id", _cardDataId);

        string strMethod = "user_data/set_leader_card";
        if (isNoHost == false)
        {
            this.connectStd<bool>(
                strMethod,
                param,
                _isLogin,
            (bool _dat,
                ErrorResponse _err,
                int _httpcode,
                Reconnector _recon) =>
            {
                if (this.GetErrorResponce(_err,
                                            _httpcode,
                                            _recon,
                                            _isUseCw,
                                            strMethod) == false)
                {
                    // No local card state is changed on success; only the flag is lowered.
                    this.setRequest("OrderSetLeaderCard", false);
                }
                else
                {
                    //通信リトライ処理
                }
            }, 15);
        }
        else
        {
            this.setRequest("OrderSetLeaderCard", false);
        }
    }
    #endregion // #region リーダーカード
    #endregion // #region フレンド関連

    #region CR発動格納データ取得
    /// <summary>
    /// CR発動格納データ 取得
    /// </summary>
    public void RequestCommercialStory(
        bool _isForce = true,
        bool _isUseCw = true,
        bool _isLogin = false
        )
    {
        // No duplicate guard: each call raises the flag and sends regardless of _isForce.
        this.setRequest("RequestCommercialStory", true);

        Hashtable param = new Hashtable();
        string strMethod = "/story_data/get_commercial_story_data";

        if (isNoHost == false)
        {
            this.connectStd<DramaData.CommercialStory>(
                strMethod,
                param,
                _isLogin,
                (DramaData.CommercialStory _data,
                    ErrorResponse _err,
                    int _httpcode,
                    Reconnector _recon) =>
                {
                    // This callback has no else branch; on an error result the flag simply stays
                    // raised.
                    if (this.GetErrorResponce(_err,
                                                _httpcode,
                                                _recon,
                                                _isUseCw,
                                                strMethod) == false)
                    {
                        // The stored story is cleared first so that an empty reply leaves null
                        // rather than a stale story.
                        Singleton<UserStatus>.GetInstance().commercialStroryData = null;
                        // Both a null reply and a reply whose id is 0 are treated as no story;
                        // e.g. id 0 leaves commercialStroryData null.
                        if (_data != null && _data.id != 0)
                        {
                            Singleton<UserStatus>.GetInstance().commercialStroryData = _data;
                        }
                        this.setRequest("RequestCommercialStory", false);
                    }
                },
                15);
        }
        else
        {
            this.setRequest("RequestCommercialStory", false);
        }
    }

    #endregion // #region CR発動格納データ取得

    #region ビンゴカード
    /// <summary>
    /// アクティブなビンゴカードリスト取得処理
    /// </summary>
    /// <param name="_isForce">重複リクエストを無視するか否か</param>
    /// <param name="_isUseCw">接続ウィンドウを使用するかどうか</param>
    /// <param name="_isLogin">ログイン未完了時の通信をキャンセルするかどうか</param>
    public void RequestgetActiveBingoCardList(bool isBingoScene = false, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        // Raised without checking isRequest, so a second call while one is in flight sends again.
        this.setRequest("RequestgetActiveBingoCardList", true);
        Log.i(this.name + ": Request RequestgetActiveBingoCardList");

        Hashtable param = new Hashtable();
        // The scene flag is sent as 1 when called from the bingo-card scene and 0 otherwise.
        param.Add("is_bingocard_scene", isBingoScene ? 1 : 0);

        string strMethod = "bingocard/get_active_bingo_card_list";
        if (isNoHost == false)
        {
            this.connectStd<List<BingoCardInfo>>(
                strMethod,
                param,
                _isLogin,
            (List<BingoCardInfo> _list,
                ErrorResponse _err,
                int _httpcode,
                Reconnector _recon) =>
            {
                if (this.GetErrorResponce(_err,
                                            _httpcode,
                                            _recon,
                                            _isUseCw,
                                            strMethod) == false)
                {
                    // The whole list is replaced by the reply, which may be null or empty.
                    Singleton<UserStatus>.GetInstance().bingoCardInfoList = _list;


                    this.setRequest("RequestgetActiveBingoCardList", false);
                }
                else
                {
                    //通信リトライ処理
                }
            }, 15);
        }
        else
        {
            this.setRequest("RequestgetActiveBingoCardList", false);
        }
    }

    /// <summary>
    /// ビンゴカードの情報取得処理
    /// </summary>
    /// <param name="_task_list">指定したミッションIDのステータス取得</param>
    /// <param name="_manager_mst_id">取得したいマネージャーのマスターID</param>
    /// <param name="index_data">取得したいビンゴシートの行と列</param>
    /// <param name="loop_count">ビンゴカード周回数(基本的にはサーバーが返してくれるのでnullでokです。テスト用の項目になります)</param>
    /// <param name="_newBadgeFlg">ビンゴカード画面オープン時のNEWバッジ表示か？</param>
    /// <param name="_isForce">重複リクエストを無視するか否か</param>
    /// <param name="_isUseCw">接続ウィンドウを使用するかどうか</param>
    /// <param name="_isLogin">ログイン未完了時の通信をキャンセルするかどうか</param>
    public void RequestGetBingoCardData(List<string> _task_list, int _manager_mst_id, ArrayList index_data, int loop_count = 0, int _newBadgeFlg = 0, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        // No duplicate guard; each call sends.
        this.setRequest("RequestGetBingoCardData", true);
        Log.i(this.name + ": Request RequestGetBingoCardData");

        Hashtable param = new Hashtable();
        // The task list and index data are placed in the Hashtable as objects, so their
        // serialization is left to connectStd.
        param.Add("task_list", _task_list);
        param.Add("manager_mst_id", _manager_mst_id);
        param.Add("index_data", index_data);
        // loop_count defaults to 0 and is always sent, as is the NEW-badge flag.
        param.Add("loop_count", loop_count);
        param.Add("newBadgeFlg", _newBadgeFlg);
        string strMethod = "bingocard/get_bingo_card_infomation";
        if (isNoHost == false)
        {
            this.connectStd<BingoCardManager>(
                strMethod,
                param,
                _isLogin,
            (BingoCardManager _dat,
                ErrorResponse _err,
                int _httpcode,
                Reconnector _recon) =>
            {
                if (this.GetErrorResponce(_err,
                                            _httpcode,
                                            _recon,
                                            _isUseCw,
                                            strMethod) == false)
                {
                    // The reply replaces UserStatus.BingoCardManager whole, so any earlier manager
                    // object is dropped.
                    Singleton<UserStatus>.GetInstance().BingoCardManager = _dat;
                    this.setRequest("RequestGetBingoCardData", false);
                }
                else
                {
                    //通信リトライ処理
                }
            }, 15);
        }
        else
        {
            this.setRequest("RequestGetBingoCardData", false);
        }
    }


    /// <summary>
    /// ビンゴカードの報酬獲得APIドメイン
    /// </summary>
    /// <param name="_manager_mst_id"></param>
    /// <param name="_indexLine"></param>
    /// <param name="_indexColumn"></param>
    /// <param name="_isForce"></param>
    /// <param name="_isUseCw"></param>
    /// <param name="_isLogin"></param>
    public void RequestOrderRewardBingoCardGet(int _manager_mst_id, int _indexLine, int _indexColumn, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        // Raised without an isRequest check, so _isForce has no effect here.
        this.setRequest("RequestOrderRewardBingoCardGet", true);
        Log.i(this.name + ": Request RequestOrderRewardBingoCardGet");

        Hashtable param = new Hashtable();
        // These parameter keys are camelCase, unlike the snake_case keys of the other bingo
        // requests, and must match the server exactly.
        param.Add("managerMstId", _manager_mst_id);
        param.Add("indexLine", _indexLine);
        param.Add("indexColumn", _indexColumn);

        string strMethod = "bingocard/order_reward_bingo_card_get";
        if (isNoHost == false)
        {
            this.connectStd<OrderData.BingoCardRewardData>(
                strMethod,
                param,
                _isLogin,
            (OrderData.BingoCardRewardData _dat,
                ErrorResponse _err,
                int _httpcode,
                Reconnector _recon) =>
            {
                if (this.GetErrorResponce(_err,
                                            _httpcode,
                                            _recon,
                                            _isUseCw,
                                            strMethod) == false)
                {
                    // The reward reply is stored for the caller to read after the flag lowers;
                    // nothing else in UserStatus is changed here.
                    Singleton<UserStatus>.GetInstance().bingoCardRewardData = _dat;
                    this.setRequest("RequestOrderRewardBingoCardGet", false);
                }
                else
                {
                    //通信リトライ処理
                }
            }, 15);
        }
        else
        {
            this.setRequest("RequestOrderRewardBingoCardGet", false);
        }
    }

    #endregion // #region ビンゴカード

    #region ショップ


    /// <summary>
    /// ライブ、ギャラ交換所のキャラクターリストを取得する
    /// </summary>
    public void RequestTouringTheaterList(
        bool _isForce = true,
        bool _isUseCw = true,
        bool _isLogin = false
        )
    {
        // No duplicate guard; _isForce is not consulted.
        this.setRequest("RequestTouringTheaterList", true);

        Hashtable param = new Hashtable();
        string strMethod = "/touring/list";

        if (isNoHost == false)
        {
            this.connectStd<TouringTheaterMst>(
                strMethod,
                param,
                _isLogin,
                (TouringTheaterMst _data,
                    ErrorResponse _err,
                    int _httpcode,
                    Reconnector _recon) =>
                {
                    if (this.GetErrorResponce(_err,
                                                _httpcode,
                                                _recon,
                                                _isUseCw,
                                                strMethod) == false)
                    {
                        // A null reply changes nothing, but the flag is still lowered, so callers
                        // must not assume the master was refreshed.
                        if (_data != null)
                        {
                            // The master table is written first and the user list second, both
                            // from the same reply.
                            Singleton<MasterStatus>.GetInstance().SetTouringTheaterMst(_data);

                            List<TouringTheaterMenu> menu = Singleton<MasterStatus>.GetInstance().GetTouringTheaterMstAll();
                            // The user-side touring list is read from the reply's
                            // toruing_user_data field.
                            Singleton<UserStatus>.GetInstance().SetTouringTheaterUserDataList(_data.toruing_user_data);
                        }
                        this.setRequest("RequestTouringTheaterList", false);
                    }
                    else
                    {
                        //通信リトライ処理
                    }
                },
                15);
        }
        else
        {
            this.setRequest("RequestTouringTheaterList", false);
        }

    } // end RequestTouringTheaterList


    /// <summary>
    /// 巡回劇場の演目開始
    /// </summary>
    public void RequestTouringTheaterStart(
        long terms_id,
        int deck_index,
        bool _isForce = true,
        bool _isUseCw = true,
        bool _isLogin = false
        )
    {
        // No duplicate guard; each call sends a start for the given term and deck.
        this.setRequest("RequestTouringTheaterStart", true);

        Hashtable param = new Hashtable();
        param.Add("terms_id", terms_id);
        param.Add("deck_index", deck_index);

        string strMethod = "/touring/start";
        // Captured before the request goes out so updateBasicServerTime can relate the server's
        // time to the moment of sending; it is truncated to whole seconds by the int cast.
        int sendTime = (int)UnityEngine.Time.realtimeSinceStartup;
        if (isNoHost == false)
        {
            this.connectStd<TouringTheaterStartResultData>(
                strMethod,
                param,
                _isLogin,
                (TouringTheaterStartResultData _data,
                    ErrorResponse _err,
                    int _httpcode,
                    Reconnector _recon) =>
                {
                    if (this.GetErrorResponce(_err,
                                                _httpcode,
                                                _recon,
                                                _isUseCw,
                                                strMethod) == false)
                    {
                        // When the reply is null no state changes at all, including no time
                        // correction, yet the flag is still lowered.
                        if (_data != null)
                        {
                            Singleton<UserStatus>.GetInstance().SetTouringTheaterUserDataList(_data.toruing_user_data);
                            // Each used asset is passed to UsedPlayerAsset one at a time;
                            // usedAssets must be non-null when _data is, or the loop throws.
                            foreach (var v in _data.usedAssets)
                            {
                                Singleton<UserStatus>.GetInstance().UsedPlayerAsset(v);
                            }

                            // The whole playerState is replaced by the server's copy, so any local
                            // edits to it made before this point are overwritten.
                            Singleton<UserStatus>.GetInstance().playerState = _data.playerState;

                            // ここで、時間の補正を行う
                            this.updateBasicServerTime(sendTime, _data.playerBasic);

                            // The preference defaults to 1 when never set, so the notification is
                            // scheduled unless the option has been stored as something other than
                            // 1.
                            if (PlayerPrefs.GetInt("OptionPnoteByApRecover", 1) == 1)
                            {
                                // Reads SpTime from the playerState just stored above, so this
                                // must stay after the assignment, and casts it to int.
                                pNoteSupport.localSetMessageTheatreAP(
                                        (int)(Singleton<UserStatus>.GetInstance().playerState.SpTime)
                                    );
                            }
                        }
                        this.setRequest("RequestTouringTheaterStart", false);
                    }
                    else
                    {
                        //通信リトライ処理
                    }
                },
                15);
        }
        else
        {
            this.setRequest("RequestTouringTheaterStart", false);
        }

    } // end RequestTouringTheaterStart

    /// <summary>
    /// 巡回劇場の演目をチェックする
    /// </summary>
    public void RequestTouringTheaterCheck(
        bool _isForce = true,
        bool _isUseCw = true,
        bool _isLogin = false
        )
    {
        // No duplicate guard; each call sends a check.
        this.setRequest("RequestTouringTheaterCheck", true);

        Hashtable param = new Hashtable();
        string strMethod = "/touring/check";

        if (isNoHost == false)
        {
            // Reuses the start-result type, but only its toruing_user_data is applied; assets,
            // playerState and time are ignored here.
            this.connectStd<TouringTheaterStartResultData>(
                strMethod,
                param,
                _isLogin,
                (TouringTheaterStartResultData _data,
                    ErrorResponse _err,
                    int _httpcode,
                    Reconnector _recon) =>
                {
                    if (this.GetErrorResponce(_err,
                                                _httpcode,
                                                _recon,
                                                _isUseCw,
                                                strMethod) == false)
                    {
                        if (_data != null)
                        {
                            // Uses SetTouringTheaterUserDataList, as list and start do, whereas
                            // end and cancel call UpdateTouringTheaterUserDataList.
                            Singleton<UserStatus>.GetInstance().SetTouringTheaterUserDataList(_data.toruing_user_data);
                        }
                        this.setRequest("RequestTouringTheaterCheck", false);
                    }
                    else
                    {
                        //通信リトライ処理
                    }
                },
                15);
        }
        else
        {
            this.setRequest("RequestTouringTheaterCheck", false);
        }

    } // end RequestTouringTheaterCheck

    /// <summary>
    /// 巡回劇場の演目終了
    /// </summary>
    public void RequestTouringTheaterEnd(
        long terms_id,
        int deck_index,
        bool _isForce = true,
        bool _isUseCw = true,
        bool _isLogin = false
        )
    {
        // No duplicate guard; each call sends an end request for the given term and deck.
        this.setRequest("RequestTouringTheaterEnd", true);

        Hashtable param = new Hashtable();
        string strMethod = "/touring/end";
        param.Add("terms_id", terms_id);
        param.Add("deck_index", deck_index);
        if (isNoHost == false)
        {
            // The reply type TouringTheaterEnd is shared with cancel below.
            this.connectStd<TouringTheaterEnd>(
                strMethod,
                param,
                _isLogin,
                (TouringTheaterEnd _data,
                    ErrorResponse _err,
                    int _httpcode,
                    Reconnector _recon) =>
                {
                    if (this.GetErrorResponce(_err,
                                                _httpcode,
                                                _recon,
                                                _isUseCw,
                                                strMethod) == false)
                    {
                        if (_data != null)
                        {
                            // Passes the reply's toruing_user_data to
                            // UpdateTouringTheaterUserDataList rather than the Set method used by
                            // list, start and check.
                            Singleton<UserStatus>.GetInstance().UpdateTouringTheaterUserDataList(_data.toruing_user_data);
                        }
                        this.setRequest("RequestTouringTheaterEnd", false);
                    }
                    else
                    {
                        //通信リトライ処理
                    }
                },
                15);
        }
        else
        {
            this.setRequest("RequestTouringTheaterEnd", false);
        }

    } // end RequestTouringTheaterEnd

    /// <summary>
    /// 巡回劇場の演目キャンセル
    /// </summary>
    public void RequestTouringTheaterCancel(
        long terms_id,
        int deck_index,
        bool _isForce = true,
        bool _isUseCw = true,
        bool _isLogin = false
        )
    {
        // No duplicate guard; each call sends a cancel request.
        this.setRequest("RequestTouringTheaterCancel", true);
        
        Hashtable param = new Hashtable();
        string strMethod = "/touring/cancel";
        param.Add("terms_id", terms_id);
        param.Add("deck_index", deck_index);
        if (isNoHost == false)
        {
            // Same reply type and handling as end; only the server path differs.
            this.connectStd<TouringTheaterEnd>(
                strMethod,
                param,
                _isLogin,
                (TouringTheaterEnd _data,
                    ErrorResponse _err,
                    int _httpcode,
                    Reconnector _recon) =>
                {
                    if (this.GetErrorResponce(_err,
                                                _httpcode,
                                                _recon,
                                                _isUseCw,
                                                strMethod) == false)
                    {
                        if (_data != null)
                        {
                            // Like end, this calls the Update variant of the touring user list
                            // method.
                            Singleton<UserStatus>.GetInstance().UpdateTouringTheaterUserDataList(_data.toruing_user_data);
                        }
                        this.setRequest("RequestTouringTheaterCancel", false);
                    }
                    else
                    {
                        //通信リトライ処理
                    }
                },
                15);
        }
        else
        {
            this.setRequest("RequestTouringTheaterCancel", false);
        }

    } // end RequestTouringTheaterCancel
    #endregion // #region ショップ


    #region ガチャV2
    /// <summary>
    /// ガチャV2リストの取得
    /// </summary>
    public void RequestGachaV2DataList(
        bool _isForce = false,
        bool _isUseCw = true,
        bool _isLogin = true
        )
    {
        // No isRequest check; every call sends.
        this.setRequest("GachaV2DataList", true);
        // Cleared before sending so readers see null until the new list arrives; on an error
        // result it stays null.
        Singleton<UserStatus>.GetInstance().gachaDataList = null;

        Log.i(this.name + ": Request GachaV2DataList");

        Hashtable param = new Hashtable();

        string strMethod = "gachanew/get_gacha_list";

        if (isNoHost == false)
        {
            // The final argument is 60 for the gacha requests, against 15 for the other requests
            // in this file.
            this.connectStd<List<GachaData>>(
                strMethod,
                param,
                _isLogin,
                (List<GachaData> _datas,
                    ErrorResponse _err,
                    int _httpcode,
                    Reconnector _recon) =>
                {
                    if (this.GetErrorResponce(_err,
                                                _httpcode,
                                                _recon,
                                                _isUseCw,
                                                strMethod) == false)
                    {
                        // Tab names are cleared before the loop so only names from this reply are
                        // recorded.
                        Singleton<UserStatus>.GetInstance().ClearGachaTabName();
                        // マスタの初期化
                        foreach (GachaData gachaMaster in _datas)
                        {
                            // Null entries are skipped here but remain in the list stored below.
                            if (gachaMaster == null)
                                continue;

                            // InitParam is run on every non-null entry before the list is
                            // published, so readers only see initialized entries.
                            gachaMaster.InitParam();

                            string _unkumaName = string.Empty;
                            // A tab name is set only when none exists yet for that tab type and
                            // the entry's name is non-empty; e.g. two entries of one tab type
                            // named "A" then "B" leave "A".
                            if (!Singleton<UserStatus>.GetInstance().GetGachaTabName(gachaMaster.GachaTabType, ref _unkumaName))
                            {
                                if (!string.IsNullOrEmpty(gachaMaster.tabName))
                                {
                                    Singleton<UserStatus>.GetInstance().SetGachaTabName(gachaMaster.GachaTabType, gachaMaster.tabName);
                                }
                            }
                        }
                        // The list is published only after every entry is initialized and the tab
                        // names are filled.
                        Singleton<UserStatus>.GetInstance().gachaDataList = _datas;

                        // Called after the list is stored, so it works on the new data.
                        Singleton<UserStatus>.GetInstance().GachaTypeSetException();

                        this.setRequest("GachaV2DataList", false);
                    }
                    else
                    {
                        //通信リトライ処理
                    }
                },
                60);
        }
        else
        {
            // Offline path: publishes four default-constructed GachaData entries without InitParam
            // or tab names.
            List<GachaData> dataList = new List<GachaData>();
            for (int i = 0; i < 4; i++)
            {
                GachaData data = new GachaData();
                dataList.Add(data);
            }

            Singleton<UserStatus>.GetInstance().gachaDataList = dataList;
            this.setRequest("GachaV2DataList", false);
        }
    } // end RequestGachaV2DataList

    /// <summary>
    /// ガチャV2結果データの取得
    /// </summary>
    public void RequestOrderGachaV2Result(
        OrderData.GachaResultRequestParam _param,
        bool _isForce = false,
        bool _isUseCw = true,
        bool _isLogin = true
        )
    {
        // Non-forced calls are dropped while a previous draw is still flagged; a forced call sends
        // regardless.
        if (!_isForce && this.isRequest("OrderGachaV2Result"))
            return;

        this.setRequest("OrderGachaV2Result", true);
        Log.i(this.name + ": Request RequestOrderGachaV2Result");

        // Cleared before sending so a reader cannot mistake the previous draw's result for this
        // one.
        Singleton<UserStatus>.GetInstance().orderGachaResult = null;

        Hashtable param = new Hashtable();
        param.Add("gacha_id", _param.gachaID);
        param.Add("button_id", _param.buttonID);
        param.Add("sale_flag", _param.isSale);	//ガシャ演出カットスキップ
        // Selection fields are sent only for a selectCharaId of 0 or more; e.g. -1 omits both
        // select_id and is_level_max.
        if (_param.selectCharaId >= 0)
        {
            param.Add("select_id", _param.selectCharaId);
            param.Add("is_level_max", _param.isLevelMax);
        }

        string strMethod = "gachanew/draw_gacha";
        if (isNoHost == false)
        {
            this.connectStd<GachaResultData>(
                strMethod,
                param,
                _isLogin,
                (GachaResultData _dat,
                    ErrorResponse _err,
                    int _httpcode,
                    Reconnector _recon) =>
                {
                    if (this.GetErrorResponce(_err,
                                                _httpcode,
                                                _recon,
                                                _isUseCw,
                                                strMethod) == false)
                    {
                        // Before and after snapshots are initialized before the result is stored,
                        // so readers never see them uninitialized.
                        if (_dat != null)
                        {
                            if (_dat.beforeData != null) { _dat.beforeData.InitParam(); }
                            if (_dat.afterData != null) { _dat.afterData.InitParam(); }
                        }
                        Singleton<UserStatus>.GetInstance().orderGachaResult = _dat;
                        // Cards are processed only when the reply and its getBox list both exist.
                        if (_dat != null && _dat.getBox != null)
                        {
                            // めるぱる絵本追加分
                            foreach (GachaResultData.GetBox getBox in _dat.getBox)
                            {
                                CardData card = getBox.card;
                                // CheckRevol runs on each card before it is added to the owned
                                // cards or the pictorial.
                                card.CheckRevol();

                                // Cards sent to the present box are not added to the owned card
                                // data, but every card still reaches the pictorial below.
                                if (getBox.isGotoPresentBox == false)
                                {
                                    Singleton<UserStatus>.GetInstance().AddCardData(card);
                                }

                                Singleton<UserStatus>.GetInstance().AddCardPictorial(card);
                            }
                        }

                        // The gacha and button are looked up by the request's ids, so both must
                        // already be present in the stored gacha list.
                        GachaData unkuma = Singleton<UserStatus>.GetInstance().GetGachaDataByMstId(_param.gachaID);
                        GachaData.GachaButtonData buttonData = Singleton<UserStatus>.GetInstance().GetGachaButtonData(_param.gachaID, _param.buttonID);
                        // A Friend-type draw on a button with cost 0 skips all deductions; any
                        // other draw applies every used asset and subtracts usedGachaPt.
                        if (unkuma.GachaV2Type == GachaData.V2Type.Friend && buttonData.cost == 0)
                        {
                            // コインによる1回のトモダチガチャは消費無し
                        }
                        else
                        {
                            foreach (AssetData.Asset usedAsset in _dat.usedAssets)
                            {
                                Singleton<UserStatus>.GetInstance().UsedPlayerAsset(usedAsset);
                            }
                            // The gacha point is decremented locally by the amount the server
                            // reports as used.
                            Singleton<UserStatus>.GetInstance().playerState.gacha -= _dat.usedGachaPt;
                        }

                        // Local gacha data is replaced with the after snapshot for this gacha id,
                        // so later screens show the post-draw state.
                        Singleton<UserStatus>.GetInstance().UpdateGachaData(_param.gachaID, _dat.afterData);
                        this.setRequest("OrderGachaV2Result", false);
                    }
                    else
                    {
                        //通信リトライ処理
                    }
                },
                60);
        }
        else
        {
            // Offline path: publishes a result with ten empty GetBox entries and no assets or
            // snapshots.
            OrderData.GachaResultData data = new GachaResultData();

            data.getBox = new List<GachaResultData.GetBox>();
            for (int i = 0; i < 10; i++)
            {
                GachaResultData.GetBox local = new GachaResultData.GetBox();

                data.getBox.Add(local);
            }
            Singleton<UserStatus>.GetInstance().orderGachaResult = data;

            this.setRequest("OrderGachaV2Result", false);
        }
    } // end RequestOrderGachaV2Result

    /// <summary>
    /// ボックスガチャのリセット
    /// </summary>
    public void RequestBoxGachaReset(
        int _gachaID,
        int _boxID,
        bool _isForce = false,
        bool _isUseCw = true,
        bool _isLogin = true
        )
    {
        // Non-forced calls are dropped while a previous reset is still flagged.
        if (!_isForce && this.isRequest("BoxGachaReset"))
            return;

        this.setRequest("BoxGachaReset", true);
        Log.i(this.name + ": Request RequestBoxGachaReset");

        // Cleared first so the stored reset result always belongs to this request.
        Singleton<UserStatus>.GetInstance().orderBoxGachaReset = null;

        Hashtable param = new Hashtable();
        param.Add("gacha_id", _gachaID);
        // Both the gacha id and the box id are sent; the server decides the new box contents.
        param.Add("box_id", _boxID);

        string strMethod = "gachanew/box_reset";
        if (isNoHost == false)
        {
            this.connectStd<BoxGachaResetData>(
                strMethod,
                param,
                _isLogin,
                (BoxGachaResetData _dat,
                    ErrorResponse _err,
                    int _httpcode,
                    Reconnector _recon) =>
                {
                    if (this.GetErrorResponce(_err,
                                                _httpcode,
                                                _recon,
                                                _isUseCw,
                                                strMethod) == false)
                    {
                        if (_dat != null)
                        {
                            // The before and after snapshots are initialized before the result is
                            // published.
                            if (_dat.beforeData != null) { _dat.beforeData.InitParam(); }
                            if (_dat.afterData != null) { _dat.afterData.InitParam(); }
                        }
                        Singleton<UserStatus>.GetInstance().orderBoxGachaReset = _dat;

                        GachaData unkuma = Singleton<UserStatus>.GetInstance().GetGachaDataByMstId(_gachaID);
                        GachaData.GachaButtonData buttonData = Singleton<UserStatus>.GetInstance().GetGachaButtonData(_gachaID, 1);
                        // Replaces the local gacha data for _gachaID with the reset's after
                        // snapshot.
                        Singleton<UserStatus>.GetInstance().UpdateGachaData(_gachaID, _dat.afterData);
                        this.setRequest("BoxGachaReset", false);
                    }
                    else
                    {
                        //通信リトライ処理
                    }
                },
                60);
        }
        else
        {
            // Offline path: publishes an empty reset result without touching the gacha data.
            BoxGachaResetData data = new BoxGachaResetData();

            Singleton<UserStatus>.GetInstance().orderBoxGachaReset = data;

            this.setRequest("BoxGachaReset", false);
        }
    } // end RequestBoxGachaReset

    /// <summary>
    /// ガチャv2のガチャ排出率情報取得
    /// </summary>
    /// <param name="_gachaID"></param>
    /// <param name="_isForce"></param>
    /// <param name="_isUseCw"></param>
    /// <param name="_isLogin"></param>
    public void RequestGachaRate(
            int _gachaID,
            bool _isForce = false,
            bool _isUseCw = true,
            bool _isLogin = true
        )
	{
        // Non-forced calls are dropped while a previous rate request is still flagged.
        if (!_isForce && this.isRequest("RequestGachaRate"))
            return;
        this.setRequest("RequestGachaRate", true);
        Log.i(this.name + ": Request RequestGachaRate");

        // Cleared so a reader never shows another gacha's rates while this request is in flight.
        Singleton<UserStatus>.GetInstance().gachaRateData = null;

        Hashtable param = new Hashtable();
        param.Add("gacha_id", _gachaID);

        string strMethod = "gachanew/get_gacha_rate";
        if (isNoHost == false)
        {
            this.connectStd<GachaRateData>(
                strMethod,
                param,
                _isLogin,
                (GachaRateData _dat,
                    ErrorResponse _err,
                    int _httpcode,
                    Reconnector _recon) =>
                {
                    if (this.GetErrorResponce(_err,
                                                _httpcode,
                                                _recon,
                                                _isUseCw,
                                                strMethod) == false)
                    {
                        // The reply is stored as received for the given gacha id's rate screen.
                        Singleton<UserStatus>.GetInstance().gachaRateData = _dat;
                        this.setRequest("RequestGachaRate", false);
                    }
                    else
                    {
                        //通信リトライ処理
                    }
                },
                60);
        }
        else
        {
            // Offline path: an empty rate object is stored so readers get a non-null value.
            GachaRateData data = new GachaRateData();

            Singleton<UserStatus>.GetInstance().gachaRateData = data;

            this.setRequest("RequestGachaRate", false);
        }
    }

    #endregion ガチャV2


    #region アイテムショップ
    /// <summary>
    /// 日替わりアイテムショップリストの取得
    /// </summary>
    public void RequestGetItemShopList(
        ItemShopData.ShopType shopType,
        bool isForce = false,
        bool isUseCw = true,
        bool isLogin = true
        )
    {
        // 取得済の場合抜ける
        List<ItemShopData> data = Singleton<UserStatus>.GetInstance().GetItemShopList(shopType);
        // A non-null cached list for this shop type ends the call unless isForce is set; the cache
        // is kept per shop type.
        if (!isForce && data != null) {
            return;
        }

        // Unlike the early return above, this path does not check isRequest, so overlapping calls
        // share the same flag.
        setRequest("GetItemShopList", true);
        // Clearing the cache means a non-forced call made before the reply arrives finds null and
        // sends again.
        Singleton<UserStatus>.GetInstance().SetItemShopList(shopType, null);

        Log.i(this.name + ": Request GetItemShopList");

        Hashtable param = new Hashtable();
        // The enum is sent as its integer value.
        param.Add("shop_type", (int) shopType);

        string strMethod = "item_shop/get_item_list";

        if( !isNoHost){
            this.connectStd<List<ItemShopData>>(
                strMethod,
                param,
                isLogin,
                (List<ItemShopData> dat,
                    ErrorResponse err,
                    int httpcode,
                    Reconnector  recon)=>
                {
                    if (!GetErrorResponce(err, httpcode, recon, isUseCw, strMethod))
                    {
                        // The cache for this shop type is filled with the reply, so later
                        // non-forced calls return early while it is non-null.
                        Singleton<UserStatus>.GetInstance().SetItemShopList(shopType, dat);
                        this.setRequest("GetItemShopList", false);
                    } else {
                        // 通信リトライ処理
                    }
                },
                15);
        } else {
            // Offline path leaves the cache null, so each later non-forced call runs this path
            // again.
            Singleton<UserStatus>.GetInstance().SetItemShopList(shopType, null);
            setRequest("GetItemShopList", false);
        }
    } // end RequestGetItemShopList

    /// <summary>
    /// アイテムショップのコマーシャルリストの取得
    /// </summary>
    public void RequestGetItemCommercialList(
        ItemShopData.ShopType shopType,
        bool isForce = false,
        bool isUseCw = true,
        bool isLogin = true
        )
    {
        // 取得済の場合抜ける
        if (!isForce && Singleton<UserStatus>.GetInstance().GetItemShopCMList(shopType) != null) {
            return;
        }

        setRequest("GetItemCommercialList", true);
        // Cleared before sending, so a non-forced call made meanwhile sees null and sends again.
        Singleton<UserStatus>.GetInstance().SetItemShopCMList(shopType, null);

        Log.i(this.name + ": Request GetItemCommercialList");

        Hashtable param = new Hashtable();
        param.Add("shop_type", (int) shopType);

        // The reply has the same List<ItemShopData> type as the item list but is stored in the
        // separate commercial cache.
        string strMethod = "item_shop/get_commercial_list";

        if( !isNoHost){
            this.connectStd<List<ItemShopData>>(
                strMethod,
                param,
                isLogin,
                (List<ItemShopData> dat,
                    ErrorResponse err,
                    int httpcode,
                    Reconnector  recon)=>
                {
                    if (!GetErrorResponce(err, httpcode, recon, isUseCw, strMethod))
                    {
                        // Fills the commercial cache for this shop type only on a successful
                        // response.
                        Singleton<UserStatus>.GetInstance().SetItemShopCMList(shopType, dat);
                        this.setRequest("GetItemCommercialList", false);
                    } else {
                        // 通信リトライ処理
                    }
                },
                15);
        } else {
            // Offline path: the commercial cache stays null and the flag is lowered immediately.
            Singleton<UserStatus>.GetInstance().SetItemShopCMList(shopType, null);
            setRequest("GetItemCommercialList", false);
        }
    } // end RequestGetItemCommercialList
    #endregion アイテムショップ
}
