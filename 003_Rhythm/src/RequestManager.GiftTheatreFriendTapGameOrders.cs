/*
 * Sends player actions to server endpoints and stores the replies on the shared UserStatus
 * singleton: gifts to characters, card sales, theatre avatar changes, spectator harvests,
 * friend-theatre visits and cheers, cheer stamp lists, friend requests and tap game spend and
 * finish. Each request method follows the same pattern. It checks and sets a named busy flag with
 * isRequest/setRequest, builds a Hashtable payload and calls connectStd with a callback. The
 * callback returns early when GetErrorResponce reports an error; otherwise it writes the reply
 * into UserStatus and clears the flag. When isNoHost is set, most methods build a local result or
 * just clear the flag instead of contacting the server. Callers read the results from UserStatus
 * fields once the matching flag is cleared.
 */
using Dorbetor;
using UnityEngine;

public partial class RequestManager : MonoSingleton<RequestManager>
{
    /// <summary>
    /// Sends a character id, present id and count, and stores the reply in UserStatus.giftResult.
    /// It then copies affection values from the reply into that character's data and writes the
    /// character back with SetCharaData. _isForce defaults to true, so by default a second call is
    /// sent even while one is still pending.
    /// </summary>
    public void RequestOrderGiftItem(
      int _charaID,
      int _itemStdId,
      int _num = 0,
      bool _isForce = true,
      bool _isUseCw = true,
      bool _isLogin = true)
    {
        // A non-forced call is dropped while the same flag is still set; a forced call skips this
        // check and resets the flag itself.
        if (!_isForce && this.isRequest("OrderGiftItem"))
            return;
        Log.i(this.name + ": Request OrderGiftItem");
        // The flag is cleared only at the end of the success callback or in the no-host branch.
        // After an error it stays set until a forced call resets it.
        this.setRequest("OrderGiftItem", true);
        System.Collections.Hashtable _data = new System.Collections.Hashtable();
        _data.Add("char_id", _charaID);
        _data.Add("present_id", _itemStdId);
        _data.Add("num", _num);
        string _strMethod = "backstage/send_present";
        if (!this.isNoHost)
        {
            // connectStd passes the reply to the callback typed as GiftData.GiftResult, together
            // with the error, HTTP code and the _recon value that GetErrorResponce inspects.
            this.connectStd<GiftData.GiftResult>(_strMethod, _data, _isLogin, (_dat, _err, _httpcode, _recon) =>
            {
                // When GetErrorResponce returns true, the callback stops here, so giftResult, the
                // character data and the busy flag are all left unchanged.
                if (this.GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
                    return;
                // cardRevolData is optional in the reply; UpdateRevolParam runs only when the
                // server sent it.
                if (_dat.cardRevolData != null)
                    _dat.cardRevolData.UpdateRevolParam();
                Singleton<UserStatus>.GetInstance().giftResult = _dat;
                // The character is looked up by the id passed to this method, not by a field of
                // the reply. It is edited and then handed back through SetCharaData below.
                CharacterData charaData = Singleton<UserStatus>.GetInstance().GetCharaData(_charaID);
                // presentNum rises only when the server sets updatedPresentNum; the tutorial
                // variant below increments it every time.
                if (_dat.updatedPresentNum)
                    ++charaData.presentNum;
                // The four affection fields are copied only when love_up is positive. When love_up
                // is zero, the character keeps its local values.
                if (_dat.love_up > 0)
                {
                    charaData.lovelyExp = _dat.lovelyExp;
                    charaData.lovelyExpMax = _dat.lovelyExpMax;
                    charaData.lovelyExpTotal = _dat.lovelyExpTotal;
                    charaData.lovelyLvNum = _dat.lovelyLvNum;
                }
                // giftResult is the same object as _dat, so this sets lovelyLvMax on the stored
                // result, taking the value from the character data.
                Singleton<UserStatus>.GetInstance().giftResult.lovelyLvMax = charaData.lovelyLvMax;
                Singleton<UserStatus>.GetInstance().SetCharaData(charaData);
                this.setRequest("OrderGiftItem", false);
            }, 15);
        }
        else
        {
            // With no host, a random result is generated. Random.Range with int bounds excludes
            // the upper bound, so every range here stops one below its second argument.
            GiftData.GiftResult giftResult1 = new GiftData.GiftResult();
            int num;
            // result is one of the first four RESULT_TYPE values (0 to 3). num keeps the raw index
            // for result_script_id below.
            giftResult1.result = (GiftData.GiftResult.RESULT_TYPE)(num = UnityEngine.Random.Range(0, 4));
            giftResult1.love_before = UnityEngine.Random.Range(0, 9900);
            giftResult1.love_after = giftResult1.love_before;
            // Range(0, 3) gives 0, 1 or 2, so about two calls in three gain 50 to 99 affection and
            // the rest gain none.
            if (UnityEngine.Random.Range(0, 3) > 0)
            {
                giftResult1.love_up = UnityEngine.Random.Range(50, 100);
                giftResult1.love_after += giftResult1.love_up;
            }
            giftResult1.love_storyList = new System.Collections.Generic.List<string>();
            // Story entries are added only when the gain crosses a multiple of 100. For example,
            // 1270 plus 60 is 1330, and 12 is less than 13, so both entries are added. But 1210
            // plus 60 is 1270, which stays at 12, so none are added.
            if (giftResult1.love_after / 100 > giftResult1.love_before / 100)
            {
                giftResult1.love_storyList.Add("ときめきの予感");
                giftResult1.love_storyList.Add("衝撃の告白！？");
            }
            giftResult1.tension_before = UnityEngine.Random.Range(0, 100);
            // tension_before is 0 to 99 and rises by 10 to 19, capped at 100. For example, 95 plus
            // 15 is 110, which becomes 100.
            giftResult1.tension_after = giftResult1.tension_before + UnityEngine.Random.Range(10, 20);
            if (giftResult1.tension_after > 100)
                giftResult1.tension_after = 100;
            // The id combines the character and the result index. For example, character 12 with
            // num 2 gives 12 * 1000 + 3 = 12003.
            giftResult1.result_script_id = _charaID * 1000 + (num + 1);
            // The no-host branch sets only giftResult and never touches the character data.
            Singleton<UserStatus>.GetInstance().giftResult = giftResult1;
            this.setRequest("OrderGiftItem", false);
        }
    }

    /// <summary>
    /// Same flow as RequestOrderGiftItem, with three differences: it uses the tutorial endpoint and
    /// its own busy flag, skips the cardRevolData update, and increments presentNum on every
    /// successful reply.
    /// </summary>
    public void RequestOrderGiftItemTutorial(
      int _charaID,
      int _itemStdId,
      int _num = 0,
      bool _isForce = true,
      bool _isUseCw = true,
      bool _isLogin = true)
    {
        if (!_isForce && this.isRequest("OrderGiftItemTutorial"))
            return;
        Log.i(this.name + ": Request OrderGiftItemTutorial");
        this.setRequest("OrderGiftItemTutorial", true);
        System.Collections.Hashtable _data = new System.Collections.Hashtable();
        _data.Add("char_id", _charaID);
        _data.Add("present_id", _itemStdId);
        _data.Add("num", _num);
        string _strMethod = "backstage/send_present_tutorial";
        if (!this.isNoHost)
        {
            this.connectStd<GiftData.GiftResult>(_strMethod, _data, _isLogin, (_dat, _err, _httpcode, _recon) =>
            {
                if (this.GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
                    return;
                Singleton<UserStatus>.GetInstance().giftResult = _dat;
                CharacterData charaData = Singleton<UserStatus>.GetInstance().GetCharaData(_charaID);
                // The increment here does not depend on updatedPresentNum.
                ++charaData.presentNum;
                if (_dat.love_up > 0)
                {
                    charaData.lovelyExp = _dat.lovelyExp;
                    charaData.lovelyExpMax = _dat.lovelyExpMax;
                    charaData.lovelyExpTotal = _dat.lovelyExpTotal;
                    charaData.lovelyLvNum = _dat.lovelyLvNum;
                }
                Singleton<UserStatus>.GetInstance().giftResult.lovelyLvMax = charaData.lovelyLvMax;
                Singleton<UserStatus>.GetInstance().SetCharaData(charaData);
                this.setRequest("OrderGiftItemTutorial", false);
            }, 15);
        }
        else
        {
            // The no-host result is built exactly as in RequestOrderGiftItem, including the random
            // ranges and the result_script_id formula.
            GiftData.GiftResult giftResult1 = new GiftData.GiftResult();
            int num;
            giftResult1.result = (GiftData.GiftResult.RESULT_TYPE)(num = UnityEngine.Random.Range(0, 4));
            giftResult1.love_before = UnityEngine.Random.Range(0, 9900);
            giftResult1.love_after = giftResult1.love_before;
            if (UnityEngine.Random.Range(0, 3) > 0)
            {
                giftResult1.love_up = UnityEngine.Random.Range(50, 100);
                giftResult1.love_after += giftResult1.love_up;
            }
            giftResult1.love_storyList = new System.Collections.Generic.List<string>();
            if (giftResult1.love_after / 100 > giftResult1.love_before / 100)
            {
                giftResult1.love_storyList.Add("ときめきの予感");
                giftResult1.love_storyList.Add("衝撃の告白！？");
            }
            giftResult1.tension_before = UnityEngine.Random.Range(0, 100);
            giftResult1.tension_after = giftResult1.tension_before + UnityEngine.Random.Range(10, 20);
            if (giftResult1.tension_after > 100)
                giftResult1.tension_after = 100;
            giftResult1.result_script_id = _charaID * 1000 + (num + 1);
            Singleton<UserStatus>.GetInstance().giftResult = giftResult1;
            this.setRequest("OrderGiftItemTutorial", false);
        }
    }

    /// <summary>
    /// Posts the given card ids under "ids" and replaces UserStatus.playerState with the returned
    /// state object as a whole. Unlike the gift requests, _isForce defaults to false here.
    /// </summary>
    public void RequestOrderCardSell(
      System.Collections.Generic.List<System.UInt64> _cards,
      bool _isForce = false,
      bool _isUseCw = true,
      bool _isLogin = true)
    {
        if (!_isForce && this.isRequest("OrderCardSell"))
            return;
        Log.i(this.name + ": Request OrderCardSell");
        this.setRequest("OrderCardSell", true);
        System.Collections.Hashtable _data = new System.Collections.Hashtable();
        _data.Add("ids", _cards);
        string _strMethod = "card_data/buy_card_list";
        if (!this.isNoHost)
        {
            this.connectStd<PlayerData.State>(_strMethod, _data, _isLogin, (_dat, _err, _httpcode, _recon) =>
            {
                if (this.GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
                    return;
                // The whole playerState reference is swapped, so code holding the old object will
                // not see the new values.
                Singleton<UserStatus>.GetInstance().playerState = _dat;
                this.setRequest("OrderCardSell", false);
            }, 15);
        }
        else
            this.setRequest("OrderCardSell", false);
    }

    /// <summary>
    /// Sends an empty payload. The boolean reply is not read, so success only clears the busy flag;
    /// nothing in UserStatus changes.
    /// </summary>
    public void RequestOrderCloseTheatreAvatarNewbie(bool _isForce = true, bool _isUseCw = true, bool _isLogin = true)
    {
        if (!_isForce && this.isRequest("OrderCloseTheatreAvatarNewbie"))
            return;
        this.setRequest("OrderCloseTheatreAvatarNewbie", true);
        Log.i(this.name + ": Request OrderCloseTheatreAvatarNewbie");
        System.Collections.Hashtable _data = new System.Collections.Hashtable();
        string _strMethod = "theatre_avatar/close_new_avatar";
        if (!this.isNoHost)
        {
            this.connectStd<bool>(_strMethod, _data, _isLogin, (_dat, _err, _httpcode, _recon) =>
            {
                if (this.GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
                    return;
                this.setRequest("OrderCloseTheatreAvatarNewbie", false);
            }, 15);
        }
        else
            this.setRequest("OrderCloseTheatreAvatarNewbie", false);
    }

    /// <summary>
    /// Sends the chosen stage, wall, floor and chair ids, the interior list and the deck index. The
    /// reply is read as a UserStatus, and its item lists and part of its player state are copied
    /// into the singleton.
    /// </summary>
    public void RequestOrderChangeTheatreAvatar(
      int _stage,
      int _wall,
      int _floor,
      int _chair,
      System.Collections.Generic.List<int> _interiors,
      System.Collections.Generic.List<int> _buyList = null,
      int _deckIndex = 1,
      bool _isForce = false,
      bool _isUseCw = true,
      bool _isLogin = true)
    {
        if (!_isForce && this.isRequest("OrderChangeTheatreAvatar"))
            return;
        this.setRequest("OrderChangeTheatreAvatar", true);
        Log.i(this.name + ": Request OrderChangeTheatreAvatar");
        System.Collections.Hashtable _data = new System.Collections.Hashtable();
        _data.Add("deck_index", _deckIndex);
        _data.Add("stage_id", _stage);
        _data.Add("wall_id", _wall);
        _data.Add("floor_id", _floor);
        _data.Add("chair_id", _chair);
        _data.Add("interior_list", _interiors);
        // buy_list is left out of the payload entirely when it is null or empty, rather than sent
        // as an empty list.
        if (_buyList != null && _buyList.Count > 0)
            _data.Add("buy_list", _buyList);
        string _strMethod = "theatre_avatar/change_avatar_deck";
        if (!this.isNoHost)
        {
            this.connectStd<UserStatus>(_strMethod, _data, _isLogin, (_dat, _err, _httpcode, _recon) =>
            {
                if (this.GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
                    return;
                // The five lists are replaced by the reply's list references, not merged into the
                // existing ones.
                Singleton<UserStatus>.GetInstance().stageList = _dat.stageList;
                Singleton<UserStatus>.GetInstance().wallList = _dat.wallList;
                Singleton<UserStatus>.GetInstance().floorList = _dat.floorList;
                Singleton<UserStatus>.GetInstance().chairList = _dat.chairList;
                Singleton<UserStatus>.GetInstance().interiorList = _dat.interiorList;
                // When no playerState exists yet, the reply's whole state is adopted. Otherwise
                // only emotional and jewel are overwritten and every other field keeps its local
                // value.
                if (Singleton<UserStatus>.GetInstance().playerState == null)
                {
                    Singleton<UserStatus>.GetInstance().playerState = _dat.playerState;
                }
                else
                {
                    Singleton<UserStatus>.GetInstance().playerState.emotional = _dat.playerState.emotional;
                    Singleton<UserStatus>.GetInstance().playerState.jewel = _dat.playerState.jewel;
                }
                // RequestPlayerBasicServerTime is started before this flag is cleared, but it is
                // not awaited. The flag can read false while that refresh is still in flight.
                this.RequestPlayerBasicServerTime(false, true, false);
                this.setRequest("OrderChangeTheatreAvatar", false);
            }, 15);
        }
        else
            this.setRequest("OrderChangeTheatreAvatar", false);
    }

    /// <summary>
    /// Sends the list of spectator indexes. The reply is not read; on success a full
    /// RequestPlayerState refresh is started instead.
    /// </summary>
    public void RequestOrderHarvestSpectator(
      System.Collections.Generic.List<int> _indexs,
      bool _isForce = false,
      bool _isUseCw = true,
      bool _isLogin = true)
    {
        if (!_isForce && this.isRequest("OrderHarvestSpectator"))
            return;
        this.setRequest("OrderHarvestSpectator", true);
        Log.i(this.name + ": Request OrderHarvestSpectator");
        System.Collections.Hashtable _data = new System.Collections.Hashtable();
        _data.Add("index_list", _indexs);
        string _strMethod = "theatre_visitor/harvest_spectator_list";
        if (!this.isNoHost)
        {
            this.connectStd<UserStatus>(_strMethod, _data, _isLogin, (_dat, _err, _httpcode, _recon) =>
            {
                if (this.GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
                    return;
                // The flag is cleared right after the refresh is started, so playerState may still
                // hold old values when callers see this request as finished.
                this.RequestPlayerState(true, true, true, true);
                this.setRequest("OrderHarvestSpectator", false);
            }, 15);
            // This runs right after the harvest is sent, without waiting for its reply. The badge
            // refresh and the harvest can therefore complete in either order.
            this.RequestPlayerBadgeState(false, true, false);
        }
        else
            this.setRequest("OrderHarvestSpectator", false);
    }

    /// <summary>
    /// Sends the friend uid and stores the reply in UserStatus.visitFriend. In no-host mode
    /// visitFriend is left untouched and only the flag is cleared.
    /// </summary>
    public void RequestOrderVisitFriendTheatre(
      int _friendUid,
      bool _isForce = false,
      bool _isUseCw = true,
      bool _isLogin = true)
    {
        if (!_isForce && this.isRequest("OrderVisitFriendTheatre"))
            return;
        this.setRequest("OrderVisitFriendTheatre", true);
        Log.i(this.name + ": Request OrderVisitFriendTheatre");
        System.Collections.Hashtable _data = new System.Collections.Hashtable();
        _data.Add("friend_uid", _friendUid);
        string _strMethod = "theatre_friend/visit_friend_theatre";
        if (!this.isNoHost)
        {
            this.connectStd<VisitorData.VisitFriend>(_strMethod, _data, _isLogin, (_dat, _err, _httpcode, _recon) =>
            {
                if (this.GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
                    return;
                Singleton<UserStatus>.GetInstance().visitFriend = _dat;
                this.setRequest("OrderVisitFriendTheatre", false);
            }, 15);
        }
        else
            this.setRequest("OrderVisitFriendTheatre", false);
    }

    /// <summary>
    /// Sends the friend uid, stamp id and stamp position, and stores the reward reply in
    /// UserStatus.orderCheer. On success it also sets cheer on the matching entry in playerFriends.
    /// </summary>
    public void RequestOrderCheerFriendTheatre(
      int friendUid_,
      int stampMstId_,
      float stampPosX_,
      float stampPosY_,
      bool _isForce = false,
      bool _isUseCw = true,
      bool _isLogin = true)
    {
        if (!_isForce && this.isRequest("OrderCheerFriendTheatre"))
            return;
        this.setRequest("OrderCheerFriendTheatre", true);
        // orderCheer is set to null before sending, so a non-null value afterwards always comes
        // from this call and not from an earlier one.
        Singleton<UserStatus>.GetInstance().orderCheer = null;
        Log.i(this.name + ": Request OrderCheerFriendTheatre");
        System.Collections.Hashtable _data = new System.Collections.Hashtable();
        _data.Add("friend_uid", friendUid_);
        _data.Add("stamp_mst_id", stampMstId_);
        _data.Add("stamp_pos_x", stampPosX_);
        _data.Add("stamp_pos_y", stampPosY_);
        string _strMethod = "theatre_friend/cheer_friend_theatre";
        if (!this.isNoHost)
        {
            this.connectStd<OrderData.TheatreCheerRewardData>(_strMethod, _data, _isLogin, (_dat, _err, _httpcode, _recon) =>
            {
                if (this.GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
                    return;
                Singleton<UserStatus>.GetInstance().orderCheer = _dat;
                // Only the first friend whose id matches is marked, and the loop stops there. The
                // int friendUid_ is widened to long for the comparison.
                foreach (PlayerData.Friend playerFriend in Singleton<UserStatus>.GetInstance().playerFriends)
                {
                    if ((long)playerFriend.id == friendUid_)
                    {
                        playerFriend.cheer = true;
                        break;
                    }
                }
                this.setRequest("OrderCheerFriendTheatre", false);
            }, 15);
        }
        else
        {
            // In no-host mode the reward is empty but has a non-null assets list, so code that
            // iterates the assets still works.
            Singleton<UserStatus>.GetInstance().orderCheer = new OrderData.TheatreCheerRewardData();
            Singleton<UserStatus>.GetInstance().orderCheer.assets = new System.Collections.Generic.List<AssetData.Asset>();
            this.setRequest("OrderCheerFriendTheatre", false);
        }
    }

    /// <summary>
    /// Fetches the cheer stamp list into UserStatus.cheerStampList. The list is nulled at the start
    /// and ends as the reply, or as an empty list in no-host mode.
    /// </summary>
    public void RequestGetCheerStampList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        if (!_isForce && this.isRequest("GetCheerStampList"))
            return;
        this.setRequest("GetCheerStampList", true);
        Singleton<UserStatus>.GetInstance().cheerStampList = null;
        Log.i(this.name + ": Request GetCheerStampList");
        System.Collections.Hashtable _data = new System.Collections.Hashtable();
        string _strMethod = "theatre_friend/get_cheer_stamp_list";
        if (!this.isNoHost)
        {
            this.connectStd<System.Collections.Generic.List<CheerStampData>>(_strMethod, _data, _isLogin, (_dat, _err, _httpcode, _recon) =>
            {
                if (this.GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
                    return;
                Singleton<UserStatus>.GetInstance().cheerStampList = _dat;
                this.setRequest("GetCheerStampList", false);
            }, 15);
        }
        else
        {
            Singleton<UserStatus>.GetInstance().cheerStampList = new System.Collections.Generic.List<CheerStampData>();
            this.setRequest("GetCheerStampList", false);
        }
    }

    /// <summary>
    /// Same pattern as RequestGetCheerStampList, for cheerStampAssetList.
    /// </summary>
    public void RequestGetCheerStampAssetList(
      bool _isForce = false,
      bool _isUseCw = true,
      bool _isLogin = true)
    {
        if (!_isForce && this.isRequest("GetCheerStampAssetList"))
            return;
        this.setRequest("GetCheerStampAssetList", true);
        Singleton<UserStatus>.GetInstance().cheerStampAssetList = null;
        Log.i(this.name + ": Request GetCheerStampAssetList");
        System.Collections.Hashtable _data = new System.Collections.Hashtable();
        string _strMethod = "theatre_friend/get_cheer_stamp_asset_list";
        if (!this.isNoHost)
        {
            this.connectStd<System.Collections.Generic.List<CheerStampAssetData>>(_strMethod, _data, _isLogin, (_dat, _err, _httpcode, _recon) =>
            {
                if (this.GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
                    return;
                Singleton<UserStatus>.GetInstance().cheerStampAssetList = _dat;
                this.setRequest("GetCheerStampAssetList", false);
            }, 15);
        }
        else
        {
            Singleton<UserStatus>.GetInstance().cheerStampAssetList = new System.Collections.Generic.List<CheerStampAssetData>();
            this.setRequest("GetCheerStampAssetList", false);
        }
    }

    /// <summary>
    /// Sends the target ids and a status, which defaults to MUSICAL, and stores the per-id results
    /// in orderFriendReq. It then starts RequestPlayerRequestFriends with its force argument set to
    /// true, so the refresh runs even if one is already pending.
    /// </summary>
    public void RequestOrderFriendReq(
      System.Collections.Generic.List<System.UInt64> _ids,
      PlayerData.FRIEND_REQ_STAT _status = PlayerData.FRIEND_REQ_STAT.MUSICAL,
      bool _isForce = false,
      bool _isUseCw = true,
      bool _isLogin = true)
    {
        if (!_isForce && this.isRequest("OrderFriendReq"))
            return;
        this.setRequest("OrderFriendReq", true);
        // Nulling first lets callers tell a fresh result from an old one.
        Singleton<UserStatus>.GetInstance().orderFriendReq = null;
        Log.i(this.name + ": Request OrderFriendReq");
        System.Collections.Hashtable _data = new System.Collections.Hashtable();
        _data.Add("ids", _ids);
        _data.Add("status", _status);
        string _strMethod = "friend_data/request_friend";
        if (!this.isNoHost)
        {
            this.connectStd<UserStatus>(_strMethod, _data, _isLogin, (_datas, _err, _httpcode, _recon) =>
            {
                if (this.GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
                    return;
                Singleton<UserStatus>.GetInstance().orderFriendReq = _datas.orderFriendReq;
                this.RequestPlayerRequestFriends(true, _isUseCw, _isLogin);
                this.setRequest("OrderFriendReq", false);
            }, 15);
        }
        else
        {
            // In no-host mode every id gets SUCCESS. For example, three ids give three SUCCESS
            // entries, and an empty id list gives an empty result list.
            System.Collections.Generic.List<OrderData.FRIEND_RESULT> _datas = new System.Collections.Generic.List<OrderData.FRIEND_RESULT>();
            for (int index = 0; index < _ids.Count; ++index)
                _datas.Add(OrderData.FRIEND_RESULT.SUCCESS);
            Singleton<UserStatus>.GetInstance().orderFriendReq = _datas;
            this.setRequest("OrderFriendReq", false);
        }
    }

    /// <summary>
    /// Sends the ids and refreshes the request-friend list on success. The online branch never
    /// assigns orderFriendCancel, so it stays null after a server call; only the no-host branch
    /// fills it.
    /// </summary>
    public void RequestOrderFriendCancel(
      System.Collections.Generic.List<System.UInt64> _ids,
      bool _isForce = false,
      bool _isUseCw = true,
      bool _isLogin = true)
    {
        if (!_isForce && this.isRequest("OrderFriendCancel"))
            return;
        this.setRequest("OrderFriendCancel", true);
        Singleton<UserStatus>.GetInstance().orderFriendCancel = null;
        Log.i(this.name + ": Request OrderFriendCancel");
        System.Collections.Hashtable _data = new System.Collections.Hashtable();
        _data.Add("ids", _ids);
        string _strMethod = "friend_data/cancel_friend";
        if (!this.isNoHost)
        {
            this.connectStd<UserStatus>(_strMethod, _data, _isLogin, (_datas, _err, _httpcode, _recon) =>
            {
                if (this.GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
                    return;
                this.RequestPlayerRequestFriends(true, _isUseCw, _isLogin);
                this.setRequest("OrderFriendCancel", false);
            }, 15);
        }
        else
        {
            System.Collections.Generic.List<OrderData.FRIEND_RESULT> _datas = new System.Collections.Generic.List<OrderData.FRIEND_RESULT>();
            for (int index = 0; index < _ids.Count; ++index)
                _datas.Add(OrderData.FRIEND_RESULT.SUCCESS);
            Singleton<UserStatus>.GetInstance().orderFriendCancel = _datas;
            this.setRequest("OrderFriendCancel", false);
        }
    }

    /// <summary>
    /// Sends the ids to the remove endpoint, stores orderFriendDel from the reply and starts a
    /// forced RequestPlayerFriends refresh.
    /// </summary>
    public void RequestOrderFriendDel(
      System.Collections.Generic.List<System.UInt64> _ids,
      bool _isForce = false,
      bool _isUseCw = true,
      bool _isLogin = true)
    {
        if (!_isForce && this.isRequest("OrderFriendDel"))
            return;
        this.setRequest("OrderFriendDel", true);
        Singleton<UserStatus>.GetInstance().orderFriendDel = null;
        Log.i(this.name + ": Request OrderFriendDel");
        System.Collections.Hashtable _data = new System.Collections.Hashtable();
        _data.Add("ids", _ids);
        string _strMethod = "friend_data/remove_friend";
        if (!this.isNoHost)
        {
            this.connectStd<UserStatus>(_strMethod, _data, _isLogin, (_datas, _err, _httpcode, _recon) =>
            {
                if (this.GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
                    return;
                // The friends refresh is started before orderFriendDel is assigned, but both
                // happen in the same callback before the flag is cleared.
                this.RequestPlayerFriends(true, true, _isUseCw, _isLogin);
                Singleton<UserStatus>.GetInstance().orderFriendDel = _datas.orderFriendDel;
                this.setRequest("OrderFriendDel", false);
            }, 15);
        }
        else
        {
            System.Collections.Generic.List<OrderData.FRIEND_RESULT> _datas = new System.Collections.Generic.List<OrderData.FRIEND_RESULT>();
            for (int index = 0; index < _ids.Count; ++index)
                _datas.Add(OrderData.FRIEND_RESULT.SUCCESS);
            Singleton<UserStatus>.GetInstance().orderFriendDel = _datas;
            this.setRequest("OrderFriendDel", false);
        }
    }

    /// <summary>
    /// The busy flag is named OrderFriendAccept, but the result goes to
    /// UserStatus.orderFriendAdmit.
    /// </summary>
    public void RequestOrderFriendAccept(
      System.Collections.Generic.List<System.UInt64> _ids,
      bool _isForce = false,
      bool _isUseCw = true,
      bool _isLogin = true)
    {
        if (!_isForce && this.isRequest("OrderFriendAccept"))
            return;
        this.setRequest("OrderFriendAccept", true);
        Singleton<UserStatus>.GetInstance().orderFriendAdmit = null;
        Log.i(this.name + ": Request OrderFriendAccept");
        System.Collections.Hashtable _data = new System.Collections.Hashtable();
        _data.Add("ids", _ids);
        string _strMethod = "friend_data/accept_friend";
        if (!this.isNoHost)
        {
            this.connectStd<UserStatus>(_strMethod, _data, _isLogin, (_datas, _err, _httpcode, _recon) =>
            {
                if (this.GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
                    return;
                Singleton<UserStatus>.GetInstance().orderFriendAdmit = _datas.orderFriendAdmit;
                this.RequestPlayerFriends(true, true, _isUseCw, _isLogin);
                this.setRequest("OrderFriendAccept", false);
            }, 15);
        }
        else
        {
            System.Collections.Generic.List<OrderData.FRIEND_RESULT> _datas = new System.Collections.Generic.List<OrderData.FRIEND_RESULT>();
            for (int index = 0; index < _ids.Count; ++index)
                _datas.Add(OrderData.FRIEND_RESULT.SUCCESS);
            Singleton<UserStatus>.GetInstance().orderFriendAdmit = _datas;
            this.setRequest("OrderFriendAccept", false);
        }
    }

    /// <summary>
    /// Sends the ids and stores orderFriendReject from the reply. Unlike the other friend requests,
    /// it starts no follow-up list refresh.
    /// </summary>
    public void RequestOrderFriendReject(
      System.Collections.Generic.List<System.UInt64> _ids,
      bool _isForce = false,
      bool _isUseCw = true,
      bool _isLogin = true)
    {
        if (!_isForce && this.isRequest("OrderFriendReject"))
            return;
        this.setRequest("OrderFriendReject", true);
        Singleton<UserStatus>.GetInstance().orderFriendReject = null;
        Log.i(this.name + ": Request OrderFriendReject");
        System.Collections.Hashtable _data = new System.Collections.Hashtable();
        _data.Add("ids", _ids);
        string _strMethod = "friend_data/reject_friend";
        if (!this.isNoHost)
        {
            this.connectStd<UserStatus>(_strMethod, _data, _isLogin, (_datas, _err, _httpcode, _recon) =>
            {
                if (this.GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
                    return;
                Singleton<UserStatus>.GetInstance().orderFriendReject = _datas.orderFriendReject;
                this.setRequest("OrderFriendReject", false);
            }, 15);
        }
        else
        {
            System.Collections.Generic.List<OrderData.FRIEND_RESULT> _datas = new System.Collections.Generic.List<OrderData.FRIEND_RESULT>();
            for (int index = 0; index < _ids.Count; ++index)
                _datas.Add(OrderData.FRIEND_RESULT.SUCCESS);
            Singleton<UserStatus>.GetInstance().orderFriendReject = _datas;
            this.setRequest("OrderFriendReject", false);
        }
    }

    /// <summary>
    /// Calls the named method on every script attached to this GameObject through Unity's
    /// SendMessage, with no argument. DontRequireReceiver means an unknown name is ignored instead
    /// of logging an error.
    /// </summary>
    public void RequestFunc(string func_name) => this.SendMessage(func_name, null, SendMessageOptions.DontRequireReceiver);

    /// <summary>
    /// Sends the deck, musical, performance total, event-item flag and notes id, and stores the
    /// reply in UserStatus.tapGameData. RequestTapGameResult later reads this value, so it must
    /// complete first. In no-host mode the method returns after setting the flag, which then stays
    /// true and leaves tapGameData unchanged.
    /// </summary>
    public void RequestTapGame(
      RequestManager.OrderSpendByMusicalParam _param,
      int total_performance,
      bool _isForce = true,
      bool _isUseCw = true,
      bool _isLogin = true)
    {
        // nameof makes the flag key the literal string "RequestTapGame".
        if (!_isForce && this.isRequest(nameof(RequestTapGame)))
            return;
        Log.i(this.name + ": Request RequestTapGame");
        this.setRequest(nameof(RequestTapGame), true);
        System.Collections.Hashtable _data = new System.Collections.Hashtable();
        _data.Add("deck_index", _param.deckIndex);
        _data.Add("musical_id", _param.musicalId);
        _data.Add("total_performance", total_performance);
        _data.Add("is_use_event_item", _param.is_user_event_item);
        _data.Add("notes_mst_id", _param.notesMstId);
        string _strMethod = "tap_game/spend_by_tap_game";
        if (this.isNoHost)
            return;
        this.connectStd<TapGameData>(_strMethod, _data, _isLogin, (_dat, _err, _httpcode, _recon) =>
        {
            if (this.GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
                return;
            Singleton<UserStatus>.GetInstance().tapGameData = _dat;
            // GetInt returns 1 when the key was never saved, so this call runs unless the option
            // was stored as something other than 1. It reads SpTime from the existing playerState,
            // which this reply does not update.
            if (PlayerPrefs.GetInt("OptionPnoteByApRecover", 1) == 1)
                pNoteSupport.localSetMessageTheatreAP(Singleton<UserStatus>.GetInstance().playerState.SpTime);
            this.setRequest(nameof(RequestTapGame), false);
        }, 15);
    }

    /// <summary>
    /// Sends the play result and stores musicalFinishResult and mainQuestClearInfoList from the
    /// reply. _isLogin defaults to false here, unlike the other requests in this class.
    /// </summary>
    public void RequestTapGameResult(
      int _musicalId,
      string _playingLogId,
      int _combo,
      System.Collections.Generic.List<int> _note,
      int _retry,
      MusicalData.ComboStatus _comboStatu,
      bool _isMcClear,
      int _spFlag,
      System.UInt64 _friend_id,
      System.UInt64 _friend_card_data_id,
      long _criErrorCode,
      bool _isForce = true,
      bool _isUseCw = true,
      bool _isLogin = false)
    {
        if (!_isForce && this.isRequest(nameof(RequestTapGameResult)))
            return;
        Log.i(this.name + ": Request RequestTapGame");
        this.setRequest(nameof(RequestTapGameResult), true);
        System.Collections.Hashtable _data = new System.Collections.Hashtable();
        // The spend log id comes from the last successful RequestTapGame. If tapGameData is null,
        // the key is left out of the payload.
        if (Singleton<UserStatus>.GetInstance().tapGameData != null)
            _data.Add("spend_user_log_id", Singleton<UserStatus>.GetInstance().tapGameData.tapGameSpendUserLogId);
        _data.Add("musical_id", _musicalId);
        _data.Add("playing_log_id", _playingLogId);
        _data.Add("combo", _combo);
        _data.Add("note_list", _note);
        _data.Add("retry", _retry);
        _data.Add("combo_status", _comboStatu);
        _data.Add("is_mc_clear", _isMcClear);
        _data.Add("special_flag", _spFlag);
        _data.Add("friend_id", _friend_id);
        _data.Add("friend_card_data_id", _friend_card_data_id);
        _data.Add("cri_error_code", _criErrorCode);
        string _strMethod = "tap_game/finish_by_tap_game";
        // In no-host mode nothing is sent, and the flag set above stays true.
        if (this.isNoHost)
            return;
        this.connectStd<UserStatus>(_strMethod, _data, _isLogin, (_dat, _err, _httpcode, _recon) =>
        {
            if (this.GetErrorResponce(_err, _httpcode, _recon, _isUseCw, _strMethod))
                return;
            // Only these two fields of the returned UserStatus are copied into the singleton.
            Singleton<UserStatus>.GetInstance().musicalFinishResult = _dat.musicalFinishResult;
            Singleton<UserStatus>.GetInstance().mainQuestClearInfoList = _dat.mainQuestClearInfoList;
            // The flag is cleared before the log and before the server-time refresh is started.
            // Callers can therefore move on while that refresh is still pending.
            this.setRequest(nameof(RequestTapGameResult), false);
            // The count is logged only when both the finish result and its loveStoryList are
            // non-null.
            if (Singleton<UserStatus>.GetInstance().musicalFinishResult != null && Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList != null)
                Debug.LogWarning("loveStoryList:" + Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList.Count.ToString());
            this.RequestPlayerBasicServerTime(false, true, false);
        }, 15);
    }
}
