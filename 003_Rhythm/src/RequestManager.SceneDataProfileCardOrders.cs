/*
 * Sends server requests for home and theatre scene data, starter deck creation, player name and
 * comment entry, agreements, home frame, card merge and awake, card lock and display flags, and
 * item use, and writes each result into the shared UserStatus singleton. Most methods follow one
 * path: unless _isForce is set, they return early when isRequest reports their named request busy;
 * then they mark it busy with setRequest, put the parameters in a Hashtable and call connectStd
 * with a callback. That callback runs GetErrorResponce and, only when it reports no error, updates
 * UserStatus and clears the flag. When isNoHost is set, no connection is made: a local substitute
 * result or a chain of other requests is used instead, and the flag is cleared at once. Several
 * success callbacks start further requests, so callers see effects ordered by these chains rather
 * than by their own calls.
 */
using System.Collections;
using UnityEngine;
using Dorbetor;
using System.Collections.Generic;

/// <summary>
/// サーバーと通信する
/// </summary>
public partial class RequestManager : MonoSingleton<RequestManager>
{
    /// <summary>
    /// 初回
    /// </summary>
    public void RequestHomeSceneData( int _index = 0, bool _isForce=false, bool _isUseCw=true, bool _isLogin=true ) {
        // The request object carries the caller's flags, and on the server path the reply goes to
        // req.onResponseStd, so the home data is stored there, not in this method.
        QueHomeSceneData req = new QueHomeSceneData();
        req._isUseCw = _isUseCw;
        req._index = _index;
        req._isForce = _isForce;
        req._isLogin = _isLogin;

        // Unless forced, the request is skipped once playerBasic is loaded; this return comes
        // before setRequest, so no GetHomeData flag is raised. There is no isRequest check, so two
        // non-forced calls made while playerBasic is still null both go ahead.
        if(req._isForce == false) {
            if(Singleton<UserStatus>.GetInstance().playerBasic != null) {
                return;
            }
        }

        setRequest("GetHomeData", true);
        Log.i(this.name + ": Request GetHomeData");

        Hashtable hashtable = new Hashtable();
        hashtable.Add("index", req._index);
        req.strMethod = "home_scene/index";
        // sendTime is whole seconds since startup, truncated by the cast: 12.9 seconds becomes 12.
        req.sendTime = (int)Time.realtimeSinceStartup;

        if(isNoHost == false) {
            this.connectStd<UserStatus>( req.strMethod, hashtable, req._isLogin, new StdCallback<UserStatus>( req.onResponseStd ), 15 );
        } else {
            // With isNoHost set, the single home_scene call becomes nine separate requests that
            // mostly reuse the caller's force, cw and login flags. RequestSdCommercial takes none,
            // the friends and bingo requests get false as their first argument, and the talk
            // request gets character 0.
            RequestPlayerBasic( req._isForce, req._isUseCw, req._isLogin );
            RequestPlayerState( req._isForce, req._isUseCw, req._isLogin );
            RequestPlayerDetail( req._isForce, req._isUseCw, req._isLogin );
            RequestPlayerLoginBonus( req._isForce, req._isUseCw, req._isLogin );
            RequestSdCommercial();
            RequestCommercialStory( req._isForce, req._isUseCw, req._isLogin );
            RequestPlayerAcceptFriends ( false, req._isForce, req._isUseCw, req._isLogin );
            RequestgetActiveBingoCardList ( false, req._isForce, req._isUseCw, req._isLogin );
            RequestCharacterDataTheatreTalk ( 0, req._isForce, req._isUseCw, req._isLogin );

            // The flag is cleared right after the nine requests are issued, not after they
            // complete.
            setRequest("GetHomeData", false);
        }
    }

    /// <summary>
    /// Unlike RequestHomeSceneData there is no early return on loaded data and no busy check, so
    /// each call sends or rebuilds the theatre data.
    /// </summary>
    public void RequestTheatreSceneData( int _index = 0, bool _isForce=false, bool _isUseCw=true, bool _isLogin=true ) {
        QueTheatreSceneData req = new QueTheatreSceneData();
        req._isUseCw = _isUseCw;
        req._index = _index;
        req._isForce = _isForce;
        req._isLogin = _isLogin;

        setRequest("GetTheatreSceneData", true);
        Log.i(this.name + ": Request TheatreSceneData");

        Hashtable hashtable = new Hashtable();
        hashtable.Add("index", req._index);
        req.strMethod = "theatre_scene/index";
        req.sendTime = (int)Time.realtimeSinceStartup;

        if(isNoHost == false) {
            this.connectStd<UserStatus>( req.strMethod, hashtable, req._isLogin, new StdCallback<UserStatus>( req.onResponseStd ), 15 );
        } else {
            // Offline the caller's flags are ignored; each substitute request gets fixed
            // arguments, most of them forced.
            RequestPlayerState ( true, true, true );
            RequestPlayerBasic ( true, true, true );
            RequestPlayerDetail ( true, true, true );
            RequestPlayerBadgeState ( false, true, false );
            RequestTheatreAvatar ( true, true, true );
            RequestTheatreAvatarDeckData ( 0, false, true, true );
            RequestUpdateTheatreSpectator ( false, true, true );
            // LeaderCharacter is read from playerState when this line runs, so playerState must
            // already be non-null here; RequestPlayerState is issued earlier in this sequence.
            RequestCharacterDataTheatreTalk ( Singleton<UserStatus>.GetInstance ().playerState.LeaderCharacter, true, true, true );
            RequestPlayerFriends ( false, true, true, true );
            RequestTheatreIsNewAvatar ( true, true, true );
            RequestGetCheerStampAssetList ( false, true, true );
            RequestGetCheerStampList ( true, true, true );
            RequestUpdateBackstageStatus ( true, true, true );
            setRequest("GetTheatreSceneData", false);
        }
    }

    public void RequestOrderCreateCardDeck(int _charId, bool _isForce=false, bool _isUseCw=true, bool _isLogin=true) {

        // The busy check runs before the id check, so a non-forced call returns while a request is
        // busy even if its id is valid.
        if(_isForce == false) {
            if(isRequest("OrderCreateCardDeck")) {
                return;
            }
        }

        // Only character ids 1 to 12 pass: 0 and 13 both return here, before setRequest, so a
        // rejected id raises no flag.
        if(_charId <= 0 || _charId >= 13){
            return;
        }

        setRequest("OrderCreateCardDeck", true);
        Log.i(this.name + ": Request OrderCreateCardDeck");

        Hashtable hashtable = new Hashtable();
        hashtable.Add("char_id", _charId);

        string strMethod = "card_deck/create_starter";
        if(isNoHost == false) {
            this.connectStd<List<DeckData>>( strMethod, hashtable, _isLogin, delegate(List<DeckData> _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
                bool errored = GetErrorResponce( _err, _httpcode, _recon, _isUseCw, strMethod );
                if (errored == false) {
                    // The returned list replaces playerDecks whole, then the card list is
                    // requested again with all flags true so it is reloaded along with the new
                    // decks.
                    Singleton<UserStatus>.GetInstance().playerDecks = _dat;
                    RequestCardList(true, true, true);
                    // The flag is cleared only on success; when GetErrorResponce reports an error
                    // this method leaves OrderCreateCardDeck set. The same holds for every
                    // callback in this file.
                    setRequest("OrderCreateCardDeck", false);
                }
            }, 15 );
        } else {
            // Offline no deck is created; only the flag is cleared.
            setRequest("OrderCreateCardDeck", false);
        }

    }

    public void RequestOrderEntryPlayerName( string _name, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {

        if(_isForce == false) {
            if(isRequest("OrderEntryPlayerName")) {
                return;
            }
        }

        setRequest("OrderEntryPlayerName", true);
        Log.i(this.name + ": Request OrderEntryPlayerName");

        Hashtable hashtable = new Hashtable();
        hashtable.Add("name", _name);

        string strMethod = "user_data/entry_player_name";
        // The time is taken when the request is sent and stamped onto the reply as localTime, so
        // it records when the request left, not when the reply arrived.
        int sendTime = (int)Time.realtimeSinceStartup;

        if(isNoHost == false) {
            this.connectStd<PlayerData.Basic>( strMethod, hashtable, _isLogin, delegate(PlayerData.Basic _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
                bool errored = GetErrorResponce( _err, _httpcode, _recon, _isUseCw, strMethod );
                if (errored == false) {
                    _dat.localTime = sendTime;
                    Singleton<UserStatus>.GetInstance().playerBasic = _dat;
                    // After playerBasic is replaced, a follow-up request with force and login off
                    // refreshes it with server time; the flag is cleared only after that request
                    // is issued.
                    RequestPlayerBasicServerTime( false, true, false );
                    setRequest("OrderEntryPlayerName", false);
                }
            }, 15 );
        } else {
            // Offline, playerBasic is created if absent and then edited in place: name is set and
            // canChangeName turned off.
            if(Singleton<UserStatus>.GetInstance().playerBasic == null) {
                Singleton<UserStatus>.GetInstance().playerBasic = new PlayerData.Basic();
            }
            Singleton<UserStatus>.GetInstance().playerBasic.name = _name;
            Singleton<UserStatus>.GetInstance().playerBasic.canChangeName = false;
            setRequest("OrderEntryPlayerName", false);
        }

    }

    public void RequestOrderEntryPlayerNameReal( string _name, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {

        if(_isForce == false) {
            if(isRequest("OrderEntryPlayerNameReal")) {
                return;
            }
        }

        setRequest("OrderEntryPlayerNameReal", true);
        Log.i(this.name + ": Request OrderEntryPlayerNameReal");

        Hashtable hashtable = new Hashtable();
        hashtable.Add("name", _name);

        // The flow matches RequestOrderEntryPlayerName but uses its own endpoint; the reply
        // replaces playerBasic whole.
        string strMethod = "user_data/entry_player_name_real";
        int sendTime = (int)Time.realtimeSinceStartup;

        if(isNoHost == false) {
            this.connectStd<PlayerData.Basic>( strMethod, hashtable, _isLogin, delegate(PlayerData.Basic _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
                bool errored = GetErrorResponce( _err, _httpcode, _recon, _isUseCw, strMethod );
                if (errored == false) {
                    _dat.localTime = sendTime;
                    Singleton<UserStatus>.GetInstance().playerBasic = _dat;
                    RequestPlayerBasicServerTime( false, true, false );
                    setRequest("OrderEntryPlayerNameReal", false);
                }
            }, 15 );
        } else {
            // Offline only nameReal is written; name and canChangeName keep their current values.
            if(Singleton<UserStatus>.GetInstance().playerBasic == null) {
                Singleton<UserStatus>.GetInstance().playerBasic = new PlayerData.Basic();
            }
            Singleton<UserStatus>.GetInstance().playerBasic.nameReal = _name;
            setRequest("OrderEntryPlayerNameReal", false);
        }

    }

    public void RequestOrderEntryPlayerNameBoth( string _name, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {

        if(_isForce == false) {
            if(isRequest("OrderEntryPlayerNameBoth")) {
                return;
            }
        }

        setRequest("OrderEntryPlayerNameBoth", true);
        Log.i(this.name + ": Request OrderEntryPlayerNameBoth");

        Hashtable hashtable = new Hashtable();
        hashtable.Add("name", _name);

        // The one _name string is sent once and applies to both name fields, as the offline branch
        // below mirrors.
        string strMethod = "user_data/entry_player_name_both";
        int sendTime = (int)Time.realtimeSinceStartup;

        if(isNoHost == false) {
            this.connectStd<PlayerData.Basic>( strMethod, hashtable, _isLogin, delegate(PlayerData.Basic _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
                bool errored = GetErrorResponce( _err, _httpcode, _recon, _isUseCw, strMethod );
                if (errored == false) {
                    _dat.localTime = sendTime;
                    Singleton<UserStatus>.GetInstance().playerBasic = _dat;
                    RequestPlayerBasicServerTime( false, true, false );
                    setRequest("OrderEntryPlayerNameBoth", false);
                }
            }, 15 );
        } else {
            if(Singleton<UserStatus>.GetInstance().playerBasic == null) {
                Singleton<UserStatus>.GetInstance().playerBasic = new PlayerData.Basic();
            }
            // Offline the same string goes into both nameReal and name, and canChangeName is left
            // unchanged.
            Singleton<UserStatus>.GetInstance().playerBasic.nameReal = _name;
            Singleton<UserStatus>.GetInstance().playerBasic.name = _name;
            setRequest("OrderEntryPlayerNameBoth", false);
        }

    }

    /// <summary>
    /// Sends the two names in a set order: _name first, and _real only after the server accepts the
    /// first, through RequestOrderEntryPlayerNameReal.
    /// </summary>
    public void RequestOrderEntryPlayerNameContinuous( string _name, string _real, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {

        if(_isForce == false) {
            if(isRequest("OrderEntryPlayerNameContinuous")) {
                return;
            }
        }

        setRequest("OrderEntryPlayerNameContinuous", true);
        Log.i(this.name + ": Request OrderEntryPlayerNameContinuous");

        Hashtable hashtable = new Hashtable();
        // Only _name is in this request; the callback keeps _real until the first step succeeds.
        hashtable.Add("name", _name);

        // This uses the same endpoint as RequestOrderEntryPlayerName, but the reply is not stored
        // here; playerBasic is replaced only when the chained real-name request succeeds.
        string strMethod = "user_data/entry_player_name";
        if(isNoHost == false) {
            this.connectStd<PlayerData.Basic>( strMethod, hashtable, _isLogin, delegate(PlayerData.Basic _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
                bool errored = GetErrorResponce( _err, _httpcode, _recon, _isUseCw, strMethod );
                if (errored == false) {
                    // The chained call is forced, so it goes out even if an
                    // OrderEntryPlayerNameReal request is marked busy, and it passes true for cw
                    // and login instead of this call's flags.
                    RequestOrderEntryPlayerNameReal( _real, true, true, true );
                    // This flag clears as soon as the second request has been sent, while that
                    // request may still be pending.
                    setRequest("OrderEntryPlayerNameContinuous", false);
                }
            }, 15 );
        } else {
            if(Singleton<UserStatus>.GetInstance().playerBasic == null) {
                Singleton<UserStatus>.GetInstance().playerBasic = new PlayerData.Basic();
            }
            // Offline _real is not used; _name is written to both nameReal and name.
            Singleton<UserStatus>.GetInstance().playerBasic.nameReal = _name;
            Singleton<UserStatus>.GetInstance().playerBasic.name = _name;
            setRequest("OrderEntryPlayerNameContinuous", false);
        }

    }

    public void RequestOrderEntryPlayerMyselfComment( string _comment, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {

        if(_isForce == false) {
            if(isRequest("OrderEntryPlayerMyselfComment")) {
                return;
            }
        }

        setRequest("OrderEntryPlayerMyselfComment", true);
        Log.i(this.name + ": Request OrderEntryPlayerMyselfComment");

        Hashtable hashtable = new Hashtable();
        // The myself, thx and comment methods all call user_data/entry_player_comment and differ
        // only in the parameter key: myself here, thx and comment below.
        hashtable.Add("myself", _comment);

        string strMethod = "user_data/entry_player_comment";
        int sendTime = (int)Time.realtimeSinceStartup;

        if(isNoHost == false) {
            this.connectStd<PlayerData.Basic>( strMethod, hashtable, _isLogin, delegate(PlayerData.Basic _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
                bool errored = GetErrorResponce( _err, _httpcode, _recon, _isUseCw, strMethod );
                if (errored == false) {
                    // Like the name methods, the reply becomes the new playerBasic stamped with
                    // the send time, followed by a server-time refresh.
                    _dat.localTime = sendTime;
                    Singleton<UserStatus>.GetInstance().playerBasic = _dat;
                    RequestPlayerBasicServerTime( false, true, false );
                    setRequest("OrderEntryPlayerMyselfComment", false);
                }
            }, 15 );
        } else {
            if(Singleton<UserStatus>.GetInstance().playerBasic == null) {
                Singleton<UserStatus>.GetInstance().playerBasic = new PlayerData.Basic();
            }
            // Offline a fixed text is stored in myselfComment instead of _comment.
            Singleton<UserStatus>.GetInstance().playerBasic.myselfComment = "よろしくお願いします。";
            setRequest("OrderEntryPlayerMyselfComment", false);
        }

    }

    public void RequestOrderEntryPlayerThxComment( string _comment, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {

        if(_isForce == false) {
            if(isRequest("OrderEntryPlayerThxComment")) {
                return;
            }
        }

        setRequest("OrderEntryPlayerThxComment", true);
        Log.i(this.name + ": Request OrderEntryPlayerThxComment");

        Hashtable hashtable = new Hashtable();
        // Same endpoint as the myself comment, but the text goes under thx.
        hashtable.Add("thx", _comment);

        string strMethod = "user_data/entry_player_comment";
        int sendTime = (int)Time.realtimeSinceStartup;

        if(isNoHost == false) {
            this.connectStd<PlayerData.Basic>( strMethod, hashtable, _isLogin, delegate(PlayerData.Basic _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
                bool errored = GetErrorResponce( _err, _httpcode, _recon, _isUseCw, strMethod );
                if (errored == false) {
                    _dat.localTime = sendTime;
                    Singleton<UserStatus>.GetInstance().playerBasic = _dat;
                    RequestPlayerBasicServerTime( false, true, false );
                    setRequest("OrderEntryPlayerThxComment", false);
                }
            }, 15 );
        } else {
            if(Singleton<UserStatus>.GetInstance().playerBasic == null) {
                Singleton<UserStatus>.GetInstance().playerBasic = new PlayerData.Basic();
            }
            // Offline a fixed text goes into thxComment; _comment is not used.
            Singleton<UserStatus>.GetInstance().playerBasic.thxComment = "来てくれてありがとう！";
            setRequest("OrderEntryPlayerThxComment", false);
        }
    }

    public void RequestOrderEntryPlayerComment( string _comment, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {

        if(_isForce == false) {
            if(isRequest("OrderEntryPlayerComment")) {
                return;
            }
        }

        setRequest("OrderEntryPlayerComment", true);
        Log.i(this.name + ": Request OrderEntryPlayerComment");

        Hashtable hashtable = new Hashtable();
        // Same endpoint again, with the text under comment.
        hashtable.Add("comment", _comment);

        string strMethod = "user_data/entry_player_comment";
        int sendTime = (int)Time.realtimeSinceStartup;

        if(isNoHost == false) {
            this.connectStd<PlayerData.Basic>( strMethod, hashtable, _isLogin, delegate(PlayerData.Basic _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
                bool errored = GetErrorResponce( _err, _httpcode, _recon, _isUseCw, strMethod );
                if (errored == false) {
                    _dat.localTime = sendTime;
                    Singleton<UserStatus>.GetInstance().playerBasic = _dat;
                    RequestPlayerBasicServerTime( false, true, false );
                    setRequest("OrderEntryPlayerComment", false);
                }
            }, 15 );
        } else {
            if(Singleton<UserStatus>.GetInstance().playerBasic == null) {
                Singleton<UserStatus>.GetInstance().playerBasic = new PlayerData.Basic();
            }
            // Offline a fixed text goes into comment; _comment is not used.
            Singleton<UserStatus>.GetInstance().playerBasic.comment = "遊びにきたよ！";
            setRequest("OrderEntryPlayerComment", false);
        }
    }

    public void RequestOrderSetAgree( int agreeId_, bool _isForce=false, bool _isUseCw=true, bool _isLogin=true) {

        if(_isForce == false) {
            if(isRequest("OrderSetAgree")) {
                return;
            }
        }

        setRequest("OrderSetAgree", true);
        Log.i(this.name + ": Request OrderSetAgree");

        Hashtable hashtable = new Hashtable();

        // agree_id is the only parameter.
        hashtable.Add("agree_id", agreeId_);

        string strMethod = "user_data/set_agree";
        if(isNoHost == false) {
            this.connectStd<PlayerData.State>( strMethod, hashtable, _isLogin, delegate(PlayerData.State _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
                bool errored = GetErrorResponce( _err, _httpcode, _recon, _isUseCw, strMethod );
                if (errored == false) {
                    // The reply is typed PlayerData.State, but only agreeId is updated, from the
                    // argument; the rest of playerState is kept. playerState must be non-null when
                    // the reply arrives.
                    Singleton<UserStatus>.GetInstance().playerState.agreeId = agreeId_;
                    setRequest("OrderSetAgree", false);
                }
            }, 15 );
        } else {
            // Offline agreeId is not changed; only the flag is cleared.
            setRequest("OrderSetAgree", false);
        }
    }

    public void RequestOrderSetHomeFrame( int frameId_, bool _isForce=false, bool _isUseCw=true, bool _isLogin=true) {

        if(_isForce == false) {
            if(isRequest("OrderSetHomeFrame")) {
                return;
            }
        }

        setRequest("OrderSetHomeFrame", true);
        Log.i(this.name + ": Request OrderSetHomeFrame");

        Hashtable hashtable = new Hashtable();

        hashtable.Add("frame_id", frameId_);

        string strMethod = "user_data/set_home_frame";
        if(isNoHost == false) {
            this.connectStd<PlayerData.State>( strMethod, hashtable, _isLogin, delegate(PlayerData.State _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
                bool errored = GetErrorResponce( _err, _httpcode, _recon, _isUseCw, strMethod );
                if (errored == false) {
                    // frameId is set from the argument, not the reply, and homeSceneData must
                    // already exist when the reply arrives.
                    Singleton<UserStatus>.GetInstance().homeSceneData.frameId = frameId_;
                    setRequest("OrderSetHomeFrame", false);
                }
            }, 15 );
        } else {
            // Offline frameId is not changed.
            setRequest("OrderSetHomeFrame", false);
        }
    }

    public void RequestOrderGetUserAgreeList( bool _isForce=false, bool _isUseCw=true, bool _isLogin=true) {

        if(_isForce == false) {
            if(isRequest("OrderGetUserAgreeList")) {
                return;
            }
        }

        setRequest("OrderGetUserAgreeList", true);
        Log.i(this.name + ": Request OrderGetUserAgreeList");

        // The table stays empty; this request sends no parameters.
        Hashtable hashtable = new Hashtable();

        string strMethod = "user_data/get_user_agree_list";
        if(isNoHost == false) {
            this.connectStd<UserStatus>( strMethod, hashtable, _isLogin, delegate(UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
                bool errored = GetErrorResponce( _err, _httpcode, _recon, _isUseCw, strMethod );
                if (errored == false) {
                    // Only agreeDataList is copied from the returned UserStatus; the singleton's
                    // other fields are not touched.
                    Singleton<UserStatus>.GetInstance().agreeDataList = _dat.agreeDataList;
                    setRequest("OrderGetUserAgreeList", false);
                }
            }, 15 );
        } else {
            setRequest("OrderGetUserAgreeList", false);
        }
    }

    public void RequestOrderCardMerg(ulong _cardId, List<ulong> _matIds, bool _isForce=false, bool _isUseCw=true, bool _isLogin=true) {

        if(_isForce == false) {
            if(isRequest("OrderCardMerg")) {
                return;
            }
        }

        setRequest("OrderCardMerg", true);
        // orderMerg is set to null before sending, so a result from an earlier merge is not read
        // as this one's; if the request fails it stays null.
        Singleton<UserStatus>.GetInstance().orderMerg = null;
        Log.i(this.name + ": Request OrderCardMerg");

        Hashtable hashtable = new Hashtable();
        hashtable.Add("base_id", _cardId);
        // The base card id and the whole list of material ids go in one request.
        hashtable.Add("ids", _matIds);

        string strMethod = "card_data/merg_card_list";
        if(isNoHost == false) {
            this.connectStd<OrderData.Merg>( strMethod, hashtable, _isLogin, delegate(OrderData.Merg _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
                bool errored = GetErrorResponce( _err, _httpcode, _recon, _isUseCw, strMethod );
                if (errored == false) {
                    Singleton<UserStatus>.GetInstance().orderMerg = _dat;

                    // When the merged card reports isMaxParameter, castingMergBaseCardDataId is
                    // reset to 0; otherwise it keeps its value.
                    if(_dat.afterCard.isMaxParameter) {
                        Singleton<UserStatus>.GetInstance().castingMergBaseCardDataId = 0;
                    }

                    // The flag is cleared before the rewards are applied; they are still added in
                    // this same callback.
                    setRequest("OrderCardMerg", false);

                    // A null rewardList is skipped. Otherwise every asset in each entry's
                    // assetList goes to AddPlayerAsset: two rewards with three assets each give
                    // six calls.
                    if(_dat.rewardList != null) {
                        foreach(OrderData.ResultRewardData data in _dat.rewardList) {
                            foreach(AssetData.Asset asset in data.assetList) {
                                Singleton<UserStatus>.GetInstance().AddPlayerAsset(asset);
                            }
                        }
                    }
                }
            }, 15 );
        } else {
            // Offline orderMerg gets a new Merg whose afterCard is CardData.getTestData(0); no
            // rewards or casting changes apply.
            Singleton<UserStatus>.GetInstance().orderMerg = new OrderData.Merg();
            Singleton<UserStatus>.GetInstance().orderMerg.afterCard = CardData.getTestData(0);
            setRequest("OrderCardMerg", false);
        }
    }

    public void RequestOrderCardAwake(ulong _baseCardId, ulong _fusionCardId, bool _isTutorial = false, bool _isForce=false, bool _isUseCw=true, bool _isLogin=true){

        if(_isForce == false) {
            if(isRequest("OrderCardAwake")) {
                return;
            }
        }

        setRequest("OrderCardAwake", true);
        // orderAwake is set to null before sending, for the same reason as orderMerg above, and
        // stays null on failure.
        Singleton<UserStatus>.GetInstance().orderAwake = null;
        Log.i(this.name + ": Request OrderEvo");

        Hashtable hashtable = new Hashtable();
        hashtable.Add("base_id", _baseCardId);
        hashtable.Add("fusion_id", _fusionCardId);
        // The tutorial bool is sent next to the two card ids.
        hashtable.Add( "tutorial", _isTutorial );
        string strMethod = "card_data/awake_card_list";
        if(isNoHost == false) {
            this.connectStd<OrderData.Awake>( strMethod, hashtable, _isLogin, delegate(OrderData.Awake _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
                bool errored = GetErrorResponce( _err, _httpcode, _recon, _isUseCw, strMethod );
                if (errored == false) {
                    // CheckRevol runs on the resulting card before it is stored, and only when the
                    // reply includes one.
                    if(_dat.afterCard != null) {
                        _dat.afterCard.CheckRevol();
                    }
                    Singleton<UserStatus>.GetInstance().orderAwake = _dat;

                    ulong castId = Singleton<UserStatus>.GetInstance().castingMergBaseCardDataId;
                    // If either input card is the one held in castingMergBaseCardDataId, that id
                    // is reset to 0.
                    if(_baseCardId == castId || _fusionCardId == castId) {
                        Singleton<UserStatus>.GetInstance().castingMergBaseCardDataId = 0;
                    }

                    if(_dat.rewardList != null) {
                        foreach(OrderData.ResultRewardData data in _dat.rewardList) {
                            foreach(AssetData.Asset asset in data.assetList) {
                                Singleton<UserStatus>.GetInstance().AddPlayerAsset(asset);
                            }
                        }
                    }

                    // If the first entry of revolCardIdList is non-zero and equals either input
                    // card, the awakened card is sent to RequestOrderSetRevolCard with 1. Example:
                    // revolCardIdList[0] = 501 and _baseCardId = 501, so afterCard.dataId goes
                    // out. Only index 0 is checked, so the list needs at least one entry.
                    if(Singleton<UserStatus>.GetInstance().playerState.revolCardIdList != null) {
                        ulong nVal = Singleton<UserStatus>.GetInstance().playerState.revolCardIdList[0];
                        if(nVal != 0) {
                            if(_baseCardId == nVal || _fusionCardId == nVal) {
                                ulong afterCardId = _dat.afterCard.dataId;
                                RequestOrderSetRevolCard( afterCardId, 1 );
                            }
                        }
                    }

                    // Story data is requested again only when the reply sets isStoryOpen.
                    if(_dat.isStoryOpen == true) {
                        RequestStoryDataList ();
                    }

                    // Here the flag is cleared last, after the rewards and the revol and story
                    // requests.
                    setRequest("OrderCardAwake", false);
                }
            }, 15 );
        } else {
            // Offline orderAwake gets a new Awake with test card 0 as afterCard; no revol, story
            // or reward steps run.
            Singleton<UserStatus>.GetInstance().orderAwake = new OrderData.Awake();
            Singleton<UserStatus>.GetInstance().orderAwake.afterCard = CardData.getTestData(0);
            setRequest("OrderCardAwake", false);
        }
    }

    public void RequestOrderCardChangeProtected( ulong _cardDataId, int _isProtected, bool _isForce=false, bool _isUseCw=true, bool _isLogin=true) {

        if(_isForce == false) {
            if(isRequest("OrderCardChangeProtected")) {
                return;
            }
        }

        setRequest("OrderCardChangeProtected", true);
        Log.i(this.name + ": Request OrderCardChangeProtected");

        Hashtable hashtable = new Hashtable();
        hashtable.Add("data_id", _cardDataId);
        hashtable.Add("flg", _isProtected);

        string strMethod = "card_data/change_protected";
        if(isNoHost == false) {
            this.connectStd<bool>( strMethod, hashtable, _isLogin, delegate(bool _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
                bool errored = GetErrorResponce( _err, _httpcode, _recon, _isUseCw, strMethod );
                if (errored == false) {
                    // The local card is found by data id and isLock is set from the argument
                    // rather than from the bool reply.
                    CardData card = Singleton<UserStatus>.GetInstance().GetCardData( _cardDataId );
                    card.isLock = _isProtected;
                    setRequest("OrderCardChangeProtected", false);
                }
            }, 15 );
        } else {
            // Offline the same local change is made, so the lock state still updates without a
            // server.
            CardData card = Singleton<UserStatus>.GetInstance().GetCardData( _cardDataId );
            card.isLock = _isProtected;
            setRequest("OrderCardChangeProtected", false);
        }
    }

    public void RequestOrderCardChangeShowType( ulong _cardDataId, int _isShowType, bool _isForce=false, bool _isUseCw=true, bool _isLogin=true) {

        if(_isForce == false) {
            if(isRequest("OrderCardChangeShowType")) {
                return;
            }
        }

        setRequest("OrderCardChangeShowType", true);
        Log.i(this.name + ": Request OrderCardChangeShowType");

        Hashtable hashtable = new Hashtable();
        hashtable.Add("data_id", _cardDataId);
        hashtable.Add("type", _isShowType);

        string strMethod = "card_data/change_showtype";
        if(isNoHost == false) {
            this.connectStd<bool>( strMethod, hashtable, _isLogin, delegate(bool _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
                bool errored = GetErrorResponce( _err, _httpcode, _recon, _isUseCw, strMethod );
                if (errored == false) {
                    // As with the lock flag, showType is set from the argument on the locally
                    // found card, not from the reply.
                    CardData card = Singleton<UserStatus>.GetInstance().GetCardData ( _cardDataId );
                    card.showType = _isShowType;
                    setRequest ( "OrderCardChangeShowType", false );
                }
            }, 15 );
        } else {
            // Offline the local card is changed the same way.
            CardData card = Singleton<UserStatus>.GetInstance ().GetCardData ( _cardDataId );
            card.showType = _isShowType;
            setRequest ( "OrderCardChangeShowType", false );
        }
    }

    public void RequestOrderUseItem( int _itemId, int _num = 1, bool _isForce=false, bool _isUseCw=true, bool _isLogin=true ) {

        if(_isForce == false) {
            if(isRequest("OrderUseItem")) {
                return;
            }
        }

        Log.i(this.name + ": Request OrderUseItem");
        setRequest("OrderUseItem", true);
        Hashtable hashtable = new Hashtable();
        hashtable.Add("item_id", _itemId);
        // _num defaults to 1, so one item is used unless a count is given.
        hashtable.Add("num",_num);
        string strMethod = "item_data/use_item";

        if(isNoHost == false) {
            this.connectStd<PlayerData.State>( strMethod, hashtable, _isLogin, delegate(PlayerData.State _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) {
                bool errored = GetErrorResponce( _err, _httpcode, _recon, _isUseCw, strMethod );
                if (errored == false) {
                    // The returned state replaces playerState whole, not field by field.
                    Singleton<UserStatus>.GetInstance().playerState = _dat;
                    setRequest("OrderUseItem", false);
                    // Unlike the name and comment methods, the flag is cleared before the
                    // follow-up server-time request is issued.
                    RequestPlayerBasicServerTime( false, true, false );
                }
            }, 15 );
        } else {
            // Offline nothing is changed locally; only the flag is cleared.
            setRequest("OrderUseItem", false);
        }
    }
}
