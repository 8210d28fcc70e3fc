/*
 * Fetches friend lists, theatre visitors, cards, card pictorial data, musical lists, rewards,
 * boosts and rankings, battle lobby users, event characters, items and backstage gift characters,
 * and stores each result on the UserStatus singleton. Each request method follows the same
 * pattern. It raises a named flag with setRequest(key, true) and usually nulls its target field.
 * It then builds a Hashtable of parameters and either calls connectStd, whose callback stores the
 * data and lowers the flag only when GetErrorResponce reports no error, or, when isNoHost is set,
 * fills in local dummy data and lowers the flag at once. Friend searches all write the same
 * findFriends field, so the search that completes last wins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リクエストマネージャー.
/// </summary>
public partial class RequestManager : MonoSingleton<RequestManager>
{
    # region 各リクエスト
    /// <summary>
    /// フレンドリクエスト情報リクエスト.
    /// </summary>
    public void RequestPlayerRequestFriends(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        // Cache guard: any non-null list counts as loaded, even an empty one, so only a null field
        // or _isForce starts a new request. Returning here leaves the PlayerRequestFriends flag
        // untouched.
        if (!_isForce && Singleton<UserStatus>.GetInstance().playerRequestFriends != null)
        {
            return;
        }
        //情報クリア
        setRequest("PlayerRequestFriends", true);
        // Nulling the field before the request means nothing reads the previous list while the
        // flag is raised. If the server call fails, the field stays null.
        Singleton<UserStatus>.GetInstance().playerRequestFriends = null;
        Dorbetor.Log.i(name + ": Request PlayerRequestFriends");
        Hashtable _ht = new Hashtable();

        string strMethod = "friend_data/get_friend_request_list";

        // isNoHost selects between the server path and a synchronous dummy path. Both end by
        // lowering the same flag key.
        if (isNoHost == false)
        {
            // サーバーへリクエスト
            connectStd<List<PlayerData.Friend>>(strMethod, _ht, _isLogin, (List<PlayerData.Friend> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
            {
                // GetErrorResponce returning true means an error was handled. The list is stored
                // and the flag lowered only on the false path, so after an error the
                // PlayerRequestFriends flag stays raised.
                if (! GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    Singleton<UserStatus>.GetInstance().playerRequestFriends = _datas;
                    setRequest("PlayerRequestFriends", false);
                }
            }
            , 15
           );
        }
        else
        {
            //ダミーデータを返す
            List<PlayerData.Friend> list = new List<PlayerData.Friend>();
            // Builds 20 dummy friends numbered 1 to 20 from GetDummyFriend. The same loop appears
            // in every friend-list method below.
            for (int i = 1; i <= 20; i++)
            {
                PlayerData.Friend _friend = GetDummyFriend(i);
                list.Add(_friend);
            }

            Singleton<UserStatus>.GetInstance().playerRequestFriends = list;
            setRequest("PlayerRequestFriends", false);
        }
    }

    /// <summary>
    /// おすすめフレンドリクエスト情報リクエスト.
    /// </summary>
    public void RequestFindAutoFriends(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        //情報クリア
        setRequest("FindAutoFriends", true);
        // There is no cache guard here, so every call clears findFriends and fetches again.
        // findFriends is also written by the name and public-id searches, so waiting on this
        // method's own flag is how a caller tells whose result is stored.
        Singleton<UserStatus>.GetInstance().findFriends = null;
        Dorbetor.Log.i(name + ": Request FindAutoFriends");
        Hashtable _ht = new Hashtable();

        // Sends an empty parameter table; the endpoint alone selects the recommended list.
        string strMethod = "friend_data/find_auto_friend_list";

        if (isNoHost == false)
        {
            // サーバーへリクエスト
            connectStd<List<PlayerData.Friend>>(strMethod, _ht, _isLogin, (List<PlayerData.Friend> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
            {
                if (! GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    Singleton<UserStatus>.GetInstance().findFriends = _datas;
                    setRequest("FindAutoFriends", false);
                }
            }
            ,15
            );
        }
        else
        {
            //ダミーデータを返す
            List<PlayerData.Friend> list = new List<PlayerData.Friend>();
            for (int i = 1; i <= 20; i++)
            {
                PlayerData.Friend _friend = GetDummyFriend(i);
                list.Add(_friend);
            }
            Singleton<UserStatus>.GetInstance().findFriends = list;
            setRequest("FindAutoFriends", false);
        }
    }

    /// <summary>
    /// ユーザー名前検索フレンドリクエスト情報リクエスト.
    /// </summary>
    public void RequestFindFriendsByName(string _name, int _page = 0, int _limit = 20, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        //情報クリア
        setRequest("FindFriendsByName", true);
        // Shares findFriends with the automatic and public-id searches, so starting this search
        // wipes any earlier search result.
        Singleton<UserStatus>.GetInstance().findFriends = null;
        Dorbetor.Log.i(name + ": Request FindFriendsByName");
        Hashtable _ht = new Hashtable();
        // The query goes out as name, page and limit. With the defaults, page 0 and limit 20 are
        // sent along with the name.
        _ht.Add("name", _name);
        _ht.Add("page", _page);
        _ht.Add("limit", _limit);

        string strMethod = "friend_data/find_friend_list_by_name";

        if (isNoHost == false)
        {
            // サーバーへリクエスト
            connectStd<List<PlayerData.Friend>>(strMethod, _ht, _isLogin, (List<PlayerData.Friend> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
            {
                // On success, the returned page replaces findFriends outright; earlier pages are
                // not merged in.
                if (! GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    Singleton<UserStatus>.GetInstance().findFriends = _datas;
                    setRequest("FindFriendsByName", false);
                }
            }
            ,15
            );
        }
        else
        {
            //ダミーデータを返す
            List<PlayerData.Friend> list = new List<PlayerData.Friend>();
            for (int i = 1; i <= 20; i++)
            {
                PlayerData.Friend _friend = GetDummyFriend(i);
                list.Add(_friend);
            }
            Singleton<UserStatus>.GetInstance().findFriends = list;
            setRequest("FindFriendsByName", false);
        }
    }

    /// <summary>
    /// 公開ＩＤ検索フレンドリクエスト情報リクエスト.
    /// </summary>
    public void RequestFindFriendByPublicId(string _publicId, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        //情報クリア
        setRequest("FindFriendByPublicId", true);
        // Clears the same shared findFriends field as the other two searches before querying by
        // public ID.
        Singleton<UserStatus>.GetInstance().findFriends = null;
        Dorbetor.Log.i(name + ": Request FindFriendByPublicId");
        Hashtable _ht = new Hashtable();
        // Only the public_id key is sent; the result still arrives as a list, like the other
        // searches.
        _ht.Add("public_id", _publicId);

        string strMethod = "friend_data/find_friend_list_by_public_id";

        if (isNoHost == false)
        {
            // サーバーへリクエスト
            connectStd<List<PlayerData.Friend>>(strMethod, _ht, _isLogin, (List<PlayerData.Friend> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
            {
                if (! GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    Singleton<UserStatus>.GetInstance().findFriends = _datas;
                    setRequest("FindFriendByPublicId", false);
                }
            },15
            );
        }
        else
        {
            //ダミーデータを返す
            List<PlayerData.Friend> list = new List<PlayerData.Friend>();
            // Dummy mode ignores _publicId and returns the same 20 dummy friends as every other
            // search.
            for (int i = 1; i <= 20; i++)
            {
                PlayerData.Friend _friend = GetDummyFriend(i);
                list.Add(_friend);
            }
            Singleton<UserStatus>.GetInstance().findFriends = list;
            setRequest("FindFriendByPublicId", false);
        }
    }
    /// <summary>
    /// 劇場ビジター情報リクエスト.
    /// </summary>
    public void RequestGetTheatreVisitorList(int _searchUid = 0, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        //情報クリア
        setRequest("GetTheatreVisitorList", true);
        // Unlike most methods here, no field is cleared first, so the previous visitor list stays
        // readable until a successful response overwrites it.
        Dorbetor.Log.i(name + ": Request GetTheatreVisitorList");
        Hashtable _ht = new Hashtable();
        // search_uid 0, the default, requests the player's own theatre visitors; any other value
        // requests another user's.
        _ht.Add("search_uid", _searchUid);

        string strMethod = "theatre_friend/get_visitor_list";

        if (isNoHost == false)
        {
            // サーバーへリクエスト
            connectStd<List<PlayerData.Friend>>(strMethod, _ht, _isLogin, (List<PlayerData.Friend> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
            {
                if (! GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    // Routes the result by the uid sent. With 0 it goes to playerTheatreVisitor,
                    // otherwise to otherTheatreVisitor, so the player's list and the last viewed
                    // other user's list are kept apart.
                    if (_searchUid == 0)
                    {
                        Singleton<UserStatus>.GetInstance().playerTheatreVisitor = _datas;
                    }
                    else
                    {
                        Singleton<UserStatus>.GetInstance().otherTheatreVisitor = _datas;
                    }
                    setRequest("GetTheatreVisitorList", false);
                }
            }
            ,15
            );
        }
        else
        {
            //ダミーデータを返す
            List<PlayerData.Friend> list = new List<PlayerData.Friend>();
            for (int i = 1; i <= 20; i++)
            {
                PlayerData.Friend _friend = GetDummyFriend(i);
                list.Add(_friend);
            }
            // The dummy list follows the same routing by _searchUid as the server path.
            if (_searchUid == 0)
            {
                Singleton<UserStatus>.GetInstance().playerTheatreVisitor = list ;
            }
            else
            {
                Singleton<UserStatus>.GetInstance().otherTheatreVisitor = list;
            }
            setRequest("GetTheatreVisitorList", false);
        }
    }
    /// <summary>
    /// カードストックリスト情報リクエスト.
    /// </summary>
    public void RequestCardList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        // Cache guard on cardStock: a non-null list skips the request unless _isForce is set.
        if (!_isForce && Singleton<UserStatus>.GetInstance().cardStock != null)
        {
            return;
        }
        //情報クリア
        Singleton<UserStatus>.GetInstance().cardStock = null;

        // Always starts at offset 0. The CardList flag is raised inside RequestCardListOffset, not
        // here.
        RequestCardListOffset(0, _isUseCw, _isLogin);
    }
    /// <summary>
    /// カードストックリスト情報リクエスト.
    /// （引数からオフセット指定を可能にしたモノ）
    /// </summary>
    private void RequestCardListOffset(int _index = 0, bool _isUseCw = true, bool _isLogin = true)
    {
        //情報クリア
        setRequest("CardList", true);
        Dorbetor.Log.i(name + ": Request CardList");
        Hashtable _ht = new Hashtable();
        // index is the offset sent to the server. This method itself always receives 0 from
        // RequestCardList.
        _ht.Add("index", _index);

        string strMethod = "card_data/get_card_list";

        if (isNoHost == false)
        {
            // サーバーへリクエスト
            connectStd<List<CardData>>(strMethod, _ht, _isLogin, (List<CardData> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
            {
                  if (! GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                  {
                     // The response is assigned to cardStock directly, replacing whatever was
                     // there rather than appending to it.
                     Singleton<UserStatus>.GetInstance().cardStock = _datas;
                     setRequest("CardList", false);
                  }
            }
             , 60
           );
        }
        else
        {
            //ダミーデータを返す
            List<CardData> list = new List<CardData>();
            // Dummy stock holds 20 entries, all built from getTestData(0).
            for (int i = 0; i < 20; i++)
            {
                list.Add(CardData.getTestData(0));
            }
            Singleton<UserStatus>.GetInstance().cardStock = list;
            setRequest("CardList", false);
        }
    }
    /// <summary>
    /// カード図鑑情報リクエスト.
    /// </summary>
    public void RequestCardPictorial(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        // The guard checks cardPictorialTable only, yet both the list and the table are cleared
        // and rebuilt together below.
        if (!_isForce && Singleton<UserStatus>.GetInstance().cardPictorialTable != null)
        {
            return;
        }
        //情報クリア
        setRequest("CardPictorial", true);
        Singleton<UserStatus>.GetInstance().cardPictorialList = null;
        Singleton<UserStatus>.GetInstance().cardPictorialTable = null;
        Dorbetor.Log.i(name + ": Request CardPictorial");
        Hashtable _ht = new Hashtable();

        string strMethod = "card_data/pictorial_data";

        if (isNoHost == false)
        {
            // サーバーへリクエスト
            connectStd<List<CardData.Pictorial>>(strMethod, _ht, _isLogin, (List<CardData.Pictorial> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
            {
                if (! GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    //図鑑データをcard_idをもとにテーブルにしておく
                    Dictionary<int, CardData.Pictorial> pictorialWorkList = new Dictionary<int, CardData.Pictorial>();
                    foreach (CardData.Pictorial pictorial in _datas)
                    {
                        //カードIDが入っていない場合は、追加しない
                        int _workID = pictorial.card_mst_id;
                        // Entries with card_mst_id 0 are dropped, so they can never match a master
                        // card.
                        if (_workID == 0) continue;
                        pictorialWorkList.Add(_workID, pictorial);
                    }

                    // Fresh list and table are built and then filled in step from the same loop,
                    // so each card object appears in both.
                    UserStatus us = Singleton<UserStatus>.GetInstance();
                    us.cardPictorialList = new List<CardData>();
                    us.cardPictorialTable = new Hashtable();
                    //全カードリストを取得して
                    Hashtable mstCardList = Singleton<MasterStatus>.GetInstance().GetCardMstList;
                    DevTools.Assertion.IsNotNull(mstCardList, "app_card_mst is null.\r\nactive_flg = 1 record not found.");
                    //それぞれに図鑑データを設定する
                    foreach (DictionaryEntry item in mstCardList)
                    {
                        MasterData.CardMst mstData = (MasterData.CardMst)item.Value;
                        int _cardMstId = mstData.card_mst_id;
                        CardData.Pictorial pictorialData = pictorialWorkList.ContainsKey(_cardMstId) ? pictorialWorkList[_cardMstId] : null;
                        CardData card = new CardData(mstData, pictorialData, null);
                        // Table keys are card_mst_id values taken from the master records;
                        // Hashtable.Add throws if two master records carry the same id.
                        us.cardPictorialTable.Add(_cardMstId, card);
                        us.cardPictorialList.Add(card);
                    }
                    setRequest("CardPictorial", false);
                }
            }
             , 60
           );
        }
        else
        {
            //ダミーデータを返す
            Singleton<UserStatus>.GetInstance().cardPictorialTable = new Hashtable();
            setRequest("CardPictorial", false);
        }
    }
    /// <summary>
    /// ミュージカルリスト情報リクエスト.
    /// </summary>
    public void RequestMusicalList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        //情報クリア
        setRequest("MusicalList", true);
        // Clears the musical list while pending; campaignBoostData is only reset once a successful
        // response arrives.
        Singleton<UserStatus>.GetInstance().musicalGameDataList = null;
        Dorbetor.Log.i(name + ": Request MusicalList");
        Hashtable _ht = new Hashtable();

        string strMethod = "musical/get_musical_list";

        if (isNoHost == false)
        {
            // サーバーへリクエスト
            connectStd<UserStatus>(strMethod, _ht, _isLogin, (UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
            {
                if (! GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    // Both values come from one UserStatus-shaped response object, whose fields
                    // are copied onto the singleton.
                    Singleton<UserStatus>.GetInstance().musicalGameDataList = _dat.musicalGameDataList ;
                    // Resetting to null first means a response without campaign boost data clears
                    // any earlier boost, instead of leaving a stale one in place.
                    Singleton<UserStatus>.GetInstance().campaignBoostData  = null;
                    if (_dat.campaignBoostData != null)
                    {
                        Singleton<UserStatus>.GetInstance().campaignBoostData = _dat.campaignBoostData ;
                    }
                    setRequest("MusicalList", false);
                }
            }
            , 60
           );
        }
        else
        {
            // No-host mode hands setup to SettingMusicalByNohost and writes no list here itself.
            Rhythm.SelMusicalManager.SettingMusicalByNohost();
            setRequest("MusicalList", false);
        }
    }
    /// <summary>
    /// ミュージカル報酬リスト情報リクエスト.
    /// </summary>
    public void RequestMusicalRewardList(int _musical_group_id, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        //情報クリア
        setRequest("MusicalRewardList", true);
        // Reward list is cleared while the request for the given musical group is pending.
        Singleton<UserStatus>.GetInstance().musicalGameRewardList = null;
        Dorbetor.Log.i(name + ": Request MusicalRewardList");
        Hashtable _ht = new Hashtable();
        // musical_group_id selects whose rewards are returned; it is sent exactly as passed.
        _ht.Add("musical_group_id", _musical_group_id);

        string strMethod = "musical/get_musical_reward_list";

        if (isNoHost == false)
        {
            // サーバーへリクエスト
            connectStd<UserStatus>(strMethod, _ht, _isLogin, (UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
            {
                if (! GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    Singleton<UserStatus>.GetInstance().musicalGameRewardList = _dat.musicalGameRewardList;
                    setRequest("MusicalRewardList", false);
                }
            }
             , 60
           );
        }
        else
        {
            // No-host mode runs the same SettingMusicalByNohost call as RequestMusicalList and
            // does not assign musicalGameRewardList here.
            Rhythm.SelMusicalManager.SettingMusicalByNohost();
            setRequest("MusicalRewardList", false);
        }
    }
    //ステータスブーストリクエスト
    public void RequestMusicalBoostList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        // Unlike most methods, this one raises the flag before clearing anything; both the boost
        // list and table are nulled together.
        setRequest("MusicalBoostList", true);
        Singleton<UserStatus>.GetInstance().staminaBoostDataList = null;
        Singleton<UserStatus>.GetInstance().staminaBoostDataTable = null;
        Dorbetor.Log.i(name + ": Request MusicalBoostList");
        Hashtable _ht = new Hashtable();

        string strMethod = "musical/get_musical_boost_list";

        if (isNoHost == false)
        {
            //サーバーへリクエスト
            connectStd<List<MusicalStaminaBoostData>>(strMethod, _ht, _isLogin, (List<MusicalStaminaBoostData> _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
            {
                if (! GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    //ブーストデータがある場合、設定する。
                    if (_dat != null)
                    {
                        Singleton<UserStatus>.GetInstance().staminaBoostDataList = new List<MusicalStaminaBoostData>();
                        Singleton<UserStatus>.GetInstance().staminaBoostDataTable = new Hashtable();
                        foreach(MusicalStaminaBoostData boost in _dat)
                        {
                            if (boost != null)
                            {
                                // Each entry is copied through the MusicalStaminaBoostData
                                // constructor. The copy goes into both the list and the table,
                                // keyed by boost_musical_group_id, and a repeated group id makes
                                // Hashtable.Add throw. Null entries are skipped.
                                MusicalStaminaBoostData workBoost = new MusicalStaminaBoostData(boost);
                                Singleton<UserStatus>.GetInstance().staminaBoostDataList.Add(workBoost);
                                Singleton<UserStatus>.GetInstance().staminaBoostDataTable.Add(boost.boost_musical_group_id, workBoost);
                            }
                        }
                    }
                    setRequest("MusicalBoostList", false);
                }
            }
              , 60
            );
        }
        else
        {
            // No-host mode lowers the flag with both boost fields still null.
            setRequest("MusicalBoostList", false);
        }
    }
    /// <summary>
    /// ブースト情報を受け取って、リストとテーブルに設定する。
    /// </summary>
    private void ReceiveBoostList(List<MusicalStaminaBoostData> _dat)
    {
        //ブーストデータがある場合、設定する。
        if (_dat != null)
        {
            // Applies the same steps as the RequestMusicalBoostList callback to a given list:
            // fresh list and table, a copy per non-null entry, keyed by boost_musical_group_id. It
            // raises or lowers no flag, and with null input it leaves both fields as they were.
            Singleton<UserStatus>.GetInstance().staminaBoostDataList = new List<MusicalStaminaBoostData>();
            Singleton<UserStatus>.GetInstance().staminaBoostDataTable = new Hashtable();
            foreach (MusicalStaminaBoostData boost in _dat)
            {
                if (boost != null)
                {
                    MusicalStaminaBoostData workBoost = new MusicalStaminaBoostData(boost);
                    Singleton<UserStatus>.GetInstance().staminaBoostDataList.Add(workBoost);
                    Singleton<UserStatus>.GetInstance().staminaBoostDataTable.Add(boost.boost_musical_group_id, workBoost);
                }
            }
        }
    }
    /// <summary>
    /// ミュージカルランキングリスト情報リクエスト.
    /// </summary>
    public void RequestMusicalRankingList(int _manager_id, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        //情報クリア
        setRequest("MusicalRankingList", true);
        // Only musicalRankingDataList is cleared here; the friend ranking and the player's own
        // ranking data keep their old values until a non-null response arrives.
        Singleton<UserStatus>.GetInstance().musicalRankingDataList = null;
        Dorbetor.Log.i(name + ": Request MusicalRankingList");
        Hashtable _ht = new Hashtable();
        // ranking_manager_id selects which ranking is fetched.
        _ht.Add("ranking_manager_id", _manager_id);

        string strMethod = "musical/get_ranking_data";

        if (isNoHost == false)
        {
            // サーバーへリクエスト
            connectStd<MusicalRankingList>(strMethod, _ht, _isLogin, (MusicalRankingList _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
            {
                if (! GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    // A null response still lowers the flag but sets none of the three ranking
                    // fields.
                    if (_dat != null)
                    {
                        // One response fills three fields: the overall ranking list, the friend
                        // ranking list and the player's own ranking entry.
                        Singleton<UserStatus>.GetInstance().musicalRankingDataList = _dat.rankingList;
                        Singleton<UserStatus>.GetInstance().friendRankingDataList = _dat.rankingFriendData;
                        Singleton<UserStatus>.GetInstance().rankingData = _dat.rankingData;
                    }
                    setRequest("MusicalRankingList", false);
                }
            }
           , 60
           );
        }
        else
        {
            // No-host mode reuses SettingMusicalByNohost instead of building ranking data.
            Rhythm.SelMusicalManager.SettingMusicalByNohost();
            setRequest("MusicalRankingList", false);
        }
    }

    /// <summary>
    /// ミュージカルメイン画面　フレンドリクエスト.
    /// </summary>
    public void RequestFindFriendActorList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        // Cache guard: a non-null friend actor list is reused unless _isForce is set.
        if (!_isForce && Singleton<UserStatus>.GetInstance().musicalFriendActorList != null)
        {
            return;
        }
        //情報クリア
        setRequest("FindFriendActorList", true);
        Singleton<UserStatus>.GetInstance().musicalFriendActorList = null;
        Dorbetor.Log.i(name + ": Request FindFriendActorList");
        Hashtable _ht = new Hashtable();

        string strMethod = "musical/find_friend_actor_list";

        if (isNoHost == false)
        {
            // サーバーへリクエスト
            connectStd<List<PlayerData.Friend>>(strMethod, _ht, _isLogin, (List<PlayerData.Friend> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
            {
                if (! GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    Singleton<UserStatus>.GetInstance().musicalFriendActorList = _datas;
                    //カードデータの作成
                    foreach (PlayerData.Friend friend in Singleton<UserStatus>.GetInstance().musicalFriendActorList)
                    {
                        if (friend.leaderCardData != null)
                        {
                            // Looks up the master record by the received card's mstId.
                            MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(friend.leaderCardData.mstId);
                            if (cardMst != null)
                            {
                                friend.leaderCardData = new CardData(cardMst, null, friend.leaderCardData);
                            }
                            else
                            {
                                // When the master record is missing, the error is logged and the
                                // friend keeps the leaderCardData as received.
                                Dorbetor.Log.e("Error:RequestFindFriendActorList:存在しないカードマスタがあります:id:" + friend.leaderCardData.mstId);
                            }
                        }
                    }
                    setRequest("FindFriendActorList", false);
                }
            }
            ,15
            );
        }
        else
        {
            //ダミーデータを返す
            List<PlayerData.Friend> list = new List<PlayerData.Friend>();
            // Dummy friends skip the leader card rebuild done on the server path.
            for (int i = 1; i <= 20; i++)
            {
                PlayerData.Friend _friend = GetDummyFriend(i);
                list.Add(_friend);
            }
            Singleton<UserStatus>.GetInstance().musicalFriendActorList = list;
            setRequest("FindFriendActorList", false);
        }
    }


    /// <summary>
    /// バトルロビーリクエスト.
    /// </summary>
    public void RequestMusicalBattleUserList(int _musicalId = 0,int _rank = 0, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        //情報クリア
        setRequest("MusicalBattleUserList", true);
        // Nothing is cleared first, so the previous lobby data stays readable while the request is
        // pending.
        Dorbetor.Log.i(name + ": Request MusicalBattleUserList");
        Hashtable _ht = new Hashtable();
        // musical_id and rank are both sent; each defaults to 0.
        _ht.Add("musical_id", _musicalId);
        _ht.Add("rank", _rank);

        string strMethod = "event_battle/get_battle_user_list";

        if (isNoHost == false)
        {
            // サーバーへリクエスト
            connectStd<UserStatus>(strMethod, _ht, _isLogin, (UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
            {
                if (! GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    // The musical id and the matching user list are taken from the same response
                    // and written together.
                    Singleton<UserStatus>.GetInstance().musicalMatchingMusicalMstId = _dat.musicalMatchingMusicalMstId;
                    Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList = _dat.musicalMatchingUserInfoList;
                    setRequest("MusicalBattleUserList", false);
                }
            }
             , 60
            );
        }
        else
        {
            // No-host mode builds a new list holding three dummy users from GetDummy(1) to
            // GetDummy(3), together with a fixed musical id.
            Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList = new List<Rhythm.RhythmEventMatchingUserInfo>();
            Singleton<UserStatus>.GetInstance().musicalMatchingMusicalMstId = 100311;

            Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList.Add(Rhythm.RhythmEventMatchingUserInfo.GetDummy(1));
            Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList.Add(Rhythm.RhythmEventMatchingUserInfo.GetDummy(2));
            Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList.Add(Rhythm.RhythmEventMatchingUserInfo.GetDummy(3));
            setRequest("MusicalBattleUserList", false);
        }
    }

    /// <summary>
    /// ユーザー毎イベントキャラクターリスト リクエスト.
    /// </summary>
    public void RequestUserEventCharacterList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        setRequest("UserEventCharacterList", true);
        Dorbetor.Log.i(name + ": Request UserEventCharacterList");
        Hashtable _ht = new Hashtable();

        string strMethod = "event_battle/get_char_vote_list";

        if (isNoHost == false)
        {
            // サーバーへリクエスト
            connectStd<List<CharacterData>>(strMethod, _ht, _isLogin, (List<CharacterData> _dat, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
            {
                if (! GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    // The result goes onto playerState rather than directly onto UserStatus, so
                    // playerState must already exist when the callback runs.
                    Singleton<UserStatus>.GetInstance().playerState.eventCharacterList = _dat;
                    setRequest("UserEventCharacterList", false);
                }
            }
             , 60
           );
        }
        else
        {
            // ダミー生成
            Singleton<UserStatus>.GetInstance().playerState.eventCharacterList = new List<CharacterData>();
            // Builds 12 dummy characters with ids 1 to 12 and eventPoint equal to id times 100, so
            // id 5 gets 500.
            for (int i = 1; i < 13; i++)
            {
                CharacterData characterData = new CharacterData();
                characterData.characterId = i;
                characterData.eventPoint = i * 100;
                Singleton<UserStatus>.GetInstance().playerState.eventCharacterList.Add(characterData);
            }

            setRequest("UserEventCharacterList", false);
        }
    }

    /// <summary>
    /// アイテムストックリスト情報リクエスト.
    /// </summary>
    public void RequestItemList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        // Cache guard on itemStock: a non-null list is reused unless _isForce is set.
        if (!_isForce && Singleton<UserStatus>.GetInstance().itemStock != null)
        {
            return;
        }
        //情報クリア
        setRequest("ItemStock", true);
        Singleton<UserStatus>.GetInstance().itemStock = null;
        Dorbetor.Log.i(name + ": Request ItemStock");
        Hashtable _ht = new Hashtable();
        // No parameters are sent; the whole item stock is returned.
        string strMethod = "item_data/get_list";

        if (isNoHost == false)
        {
            // サーバーへリクエスト
            connectStd<List<ItemData>>(strMethod, _ht, _isLogin, (List<ItemData> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
            {
                if (! GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    Singleton<UserStatus>.GetInstance().itemStock = _datas;
                    setRequest("ItemStock", false);
                }
            }
            ,15
           );
        }
        else
        {
            //ダミーデータを返す
            List<ItemData> list = new List<ItemData>();
            {
                // Ten fixed dummy items follow, each in its own brace block so the local name item
                // can be declared again. Items sharing a group number differ only by mstId, name
                // and value.
                ItemData item = new ItemData();
                item.flavorText = "夢のような石";
                item.group = 1001;
                item.mstId = 1001;
                item.name = @"夢石(有料)";
                item.num = 1;
                item.type = ItemData.TYPE.JEWEL;
                item.unit = "個";
                item.value = 0;
                list.Add(item);
            }
            {
                ItemData item = new ItemData();
                item.flavorText = "夢のような石";
                item.group = 1001;
                item.mstId = 1002;
                item.name = @"夢石(無料)";
                item.num = 1;
                item.type = ItemData.TYPE.JEWEL;
                item.unit = "個";
                item.value = 0;
                list.Add(item);
            }
            {
                ItemData item = new ItemData();
                item.flavorText = "APを全回復する";
                item.group = 2001;
                item.mstId = 2001;
                item.name = @"ＡＰ回復薬（満タン）";
                item.num = 1;
                item.type = ItemData.TYPE.HEAL;
                item.unit = "個";
                item.value = 100;
                list.Add(item);
            }
            {
                ItemData item = new ItemData();
                item.flavorText = "APを半分回復する";
                item.group = 2001;
                item.mstId = 2002;
                item.name = @"ＡＰ回復薬（ハーフ）";
                item.num = 1;
                item.type = ItemData.TYPE.HEAL;
                item.unit = "個";
                item.value = 50;
                list.Add(item);
            }
            {
                ItemData item = new ItemData();
                item.flavorText = "APを少し回復する";
                item.group = 2001;
                item.mstId = 2003;
                item.name = @"ＡＰ回復薬（３０％）";
                item.num = 1;
                item.type = ItemData.TYPE.HEAL;
                item.unit = "個";
                item.value = 30;
                list.Add(item);
            }
            {
                ItemData item = new ItemData();
                item.flavorText = "ガチャを引ける";
                item.group = 3001;
                item.mstId = 3001;
                item.name = @"ガチャチケット（定常）";
                item.num = 1;
                item.type = ItemData.TYPE.GACHA_TICKET;
                item.unit = "枚";
                item.value = 0;
                list.Add(item);
            }
            {
                ItemData item = new ItemData();
                item.flavorText = "ガチャを引ける";
                item.group = 3001;
                item.mstId = 3002;
                item.name = @"ガチャチケット（イベント）";
                item.num = 1;
                item.type = ItemData.TYPE.GACHA_TICKET;
                item.unit = "枚";
                item.value = 0;
                list.Add(item);
            }
            {
                ItemData item = new ItemData();
                item.flavorText = "取得ポイントが上がる";
                item.group = 4001;
                item.mstId = 4001;
                item.name = @"イベントＰＴアップ";
                item.num = 10;
                item.type = ItemData.TYPE.POINT_UP;
                item.unit = "個";
                item.value = 1;
                list.Add(item);
            }
            {
                ItemData item = new ItemData();
                item.flavorText = "差し入れ回数が全回復";
                item.group = 5001;
                item.mstId = 5001;
                item.name = @"スタッフパスＳ";
                item.num = 1;
                item.type = ItemData.TYPE.STAFF;
                item.unit = "回";
                item.value = 0;
                list.Add(item);
            }
            {
                ItemData item = new ItemData();
                item.flavorText = "差し入れ回数が１回復";
                item.group = 5001;
                item.mstId = 5002;
                item.name = @"スタッフパス";
                item.num = 1;
                item.type = ItemData.TYPE.STAFF;
                item.unit = "回";
                item.value = 1;
                list.Add(item);
            }
            // The fixed dummy list replaces itemStock before the flag is lowered, as on the server
            // path.
            Singleton<UserStatus>.GetInstance().itemStock = list;
            setRequest("ItemStock", false);
        }
    }

    /// <summary>
    /// バックステージ情報リクエスト.
    /// </summary>
    public void RequestUpdateBackstageStatus(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        // The flag key is UpdateBackstageStatue as written here, and anything checking this
        // request's flag must use that exact string.
        setRequest("UpdateBackstageStatue", true);
        // giftCharList is nulled while the request is pending and stays null if the call fails.
        Singleton<UserStatus>.GetInstance().giftCharList = null;
        Dorbetor.Log.i(name + ": Request UpdateBackstageStatue");
        Hashtable _ht = new Hashtable();

        string strMethod = "backstage/update_backstage_status";

        if (isNoHost == false)
        {
            // Unlike the other methods, this server call is made without a comment marker but
            // follows the same success-only store.
            connectStd<List<GiftData.GiftChar>>(strMethod, _ht, _isLogin, (List<GiftData.GiftChar> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon) =>
            {
                if (! GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    Singleton<UserStatus>.GetInstance().giftCharList = _datas;
                    setRequest("UpdateBackstageStatue", false);
                }
            }
            ,15
           );
        }
        else
        {
            // No-host mode takes the list from the NoHostGiftCharData singleton instead of
            // building dummies inline.
            Singleton<UserStatus>.GetInstance().giftCharList = Singleton<NoHostGiftCharData>.GetInstance().GetDataList();
            setRequest("UpdateBackstageStatue", false);
        }
    }

    #endregion

}
