/*
 * Builds a cached view of the master data for the player's current event and exposes it through
 * static accessor classes. The nested TemporaryData singleton reads the event's manager row and
 * its reward, ranking, story, boost and coop tables from MasterStatus. It then turns them into
 * sorted client lists of PointReward, RankingReward, StoryContents and CoopReward objects. The
 * cache is tied to the player's current event manager id, so a call through Common, Score, Drama,
 * Point or Coop rebuilds it once that id changes, and Utill can force a refresh or drop it. Common
 * answers questions every event type shares, while several members of Score, Drama and Point first
 * check the event's ConfigType and return 0, false or an empty value for other types.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static MasterData;

/// <summary>
/// Holds no instance state of its own; every nested accessor reaches the shared data through
/// TemporaryData.GetInstance().
/// </summary>
public class EventDataAccessor
{
    /// <summary>
    /// The manager row's integer config_type is cast straight to this enum, so the implicit values
    /// (DRAMA = 1 through COOP = 5) must keep matching the master data. Reordering or inserting
    /// members would change how every event is read.
    /// </summary>
    public enum ConfigType
    {
        NONE = 0,
        DRAMA,
        SCORE,
        THEATER,
        POINT,
        COOP,
    }

    /// <summary>
    /// Compared by value against each ranking range row's ranking_type column. EVEMT_POINT is 1 and
    /// VOTE_POINT is 2. POPULARITY rows are never collected by UpdateTemporaryClientData.
    /// </summary>
    public enum RankingType
    {
        NONE = 0,
        EVEMT_POINT,
        VOTE_POINT,
        POPULARITY
    }

    /// <summary>
    /// Per-event cache that lives as a single static instance. Fields prefixed m_ hold raw master
    /// rows exactly as loaded. Fields prefixed mc_ hold the client-side lists derived from those
    /// rows.
    /// </summary>
    private class TemporaryData
    {
        /// <summary>
        /// Null when the manager table or row is missing; the whole cache is only filled out when
        /// this is set.
        /// </summary>
        public MasterData.EventManager m_manager;
        /// <summary>
        /// Point reward drops and ranking ranges are filtered to this event's manager id when
        /// loaded, while the item and agree tables are kept whole and joined by id later.
        /// </summary>
        public List<MasterData.EventPointRewardDrop> m_pointRewardDrop;
        public List<MasterData.EventPointRewardItem> m_pointRewardItem;
        public List<MasterData.EventRankingRewardRange> m_rankingRewrdRange;
        public List<MasterData.EventRankingRewardItem> m_rankingRewardItem;
        public List<MasterData.EventRankingRewardAgree> m_rankingRewardAgree;

        public MasterData.EventBattleConfig m_battleConfig;
        public MasterData.EventStoryConfig m_storyConfig;

        public List<MasterData.EventStoryContents> m_storyContents;
        public List<MasterData.EventStoryClearReward> m_storyClearReward;
        public List<MasterData.EventStoryClearUnlock> m_storyClearUnlock;
        public List<MasterData.EventStoryClearTerms> m_storyClearTerms;

        public List<MasterData.EventPointBoostManager> m_pointBoostManager;
        public List<MasterData.EventSpecialEffectCard> m_specialEffectCard;

        public MasterData.EventCoopConfig m_coopConfig;
        public MasterData.EventCoopRaidMst m_coopRaid;
        public List<MasterData.EventCoopRewardGroup> m_coopRewardGroup;
        public List<MasterData.EventCoopRewardDrop> m_coopRewardDrop;
        public List<MasterData.EventCoopRewardItem> m_coopRewardItem;

        /// <summary>
        /// Initialised empty so accessors still get a list even when UpdateTemporaryClientData does
        /// not run because no manager row was found.
        /// </summary>
        public List<PointReward> mc_pointRewardList = new List<PointReward>();
        public List<RankingReward> mc_rankingRewardList = new List<RankingReward>();
        public List<RankingReward> mc_voteRankingRewardList = new List<RankingReward>();

        /// <summary>
        /// Asset ids of this event's point-up and ticket-up items; 0 means the event has no such
        /// item, and Common.CheckEventBonusItemEnable treats it that way.
        /// </summary>
        public int mc_pointBonusItemAssetId;
        public int mc_ticketBonusItemAssetId;

        public List<StoryContents> mc_storyContentsList = new List<StoryContents>();

        public List<CoopReward> mc_coopRewardList = new List<CoopReward>();

        /// <summary>
        /// Random-musical choice stored on the instance, so it is lost whenever the cache is
        /// rebuilt or cleared.
        /// </summary>
        public int m_selectedRandomMstId;

        /// <summary>
        /// Shared cache; only GetInstance creates it and only Clear discards it.
        /// </summary>
        private static TemporaryData m_instance = null;

        /// <summary>
        /// Lazily builds the cache and keeps it valid for the player's current event. Every static
        /// accessor goes through here, so any of them may trigger a full reload.
        /// </summary>
        public static TemporaryData GetInstance()
        {
            // Rebuilds when there is no instance, when the last load found no manager row, or when
            // the player's eventMangerMstId no longer matches the cached manager. If the manager
            // row is absent, m_manager stays null and every call reloads again.
            if (m_instance == null || m_instance.m_manager == null || m_instance.m_manager.id != UserStatus.GetInstance().playerState.eventMangerMstId)
            {
                m_instance = new TemporaryData();
                m_instance.UpdateTemporaryData();
            }
            return m_instance;
        }

        /// <summary>
        /// Drops the cache; the next GetInstance call reloads everything from MasterStatus.
        /// </summary>
        public static void Clear()
        {
            m_instance = null;
        }

        /// <summary>
        /// Second stage of loading, called at the end of UpdateTemporaryData once the raw lists are
        /// filled. It joins drops and ranges to their item rows, prunes ranking lists by config
        /// flags, builds story and coop lists, sorts them and looks up the bonus item ids.
        /// </summary>
        private void UpdateTemporaryClientData()
        {
            TemporaryData _tmpData = this;

            // Replaced rather than appended to, so a repeated call does not duplicate entries.
            _tmpData.mc_pointRewardList = new List<PointReward>();
            foreach (MasterData.EventPointRewardDrop eprd in _tmpData.m_pointRewardDrop)
            {
                PointReward cpr = new PointReward();
                cpr.index = eprd.index;
                cpr.point_range = eprd.point_range;
                cpr.rewardList = new List<AssetData.Asset>();
                // Each drop points at one item row by reward_item_mst_id; with no matching row the
                // PointReward is still added, just with an empty reward list.
                MasterData.EventPointRewardItem rewardItem = _tmpData.m_pointRewardItem.Find((MasterData.EventPointRewardItem item) =>
                {
                    return item.id == eprd.reward_item_mst_id;
                });
                if (rewardItem != null)
                {
                    // Item slots are numbered from 1 up to length inclusive. A slot whose asset
                    // type is 0 is empty and is skipped, so a row with length 3 and types 5, 0, 7
                    // yields two assets.
                    for (int i = 1; i <= rewardItem.length; ++i)
                    {
                        if (rewardItem.getAssetType(i) != 0)
                        {
                            AssetData.Asset asset = new AssetData.Asset(rewardItem.getAssetType(i), rewardItem.getAssetId(i), rewardItem.getAssetNum(i));
                            cpr.rewardList.Add(asset);
                        }
                    }
                }
                _tmpData.mc_pointRewardList.Add(cpr);
            }

            _tmpData.mc_rankingRewardList = new List<RankingReward>();
            _tmpData.mc_voteRankingRewardList = new List<RankingReward>();
            // Only these two ranking types are built; each pass over the range rows fills the list
            // chosen for that type.
            RankingType[] rewardType = new RankingType[] { RankingType.EVEMT_POINT, RankingType.VOTE_POINT };

            for (int idx = 0; idx < rewardType.Length; ++idx)
            {
                // Point rankings go to mc_rankingRewardList and vote rankings go to
                // mc_voteRankingRewardList.
                List<RankingReward> rrList = (rewardType[idx] == RankingType.EVEMT_POINT) ? _tmpData.mc_rankingRewardList : _tmpData.mc_voteRankingRewardList;

                foreach (MasterData.EventRankingRewardRange errr in _tmpData.m_rankingRewrdRange)
                {

                    // The range rows are already limited to this event, so this only separates
                    // point ranges from vote ranges.
                    if (errr.ranking_type != (int)rewardType[idx])
                        continue;

                    // rank_max becomes high_range and rank_min becomes low_range;
                    // RankingReward.IsTermsMeet tests a rank between the two inclusive.
                    RankingReward crr = new RankingReward();
                    crr.index = errr.index;
                    crr.high_range = errr.rank_max;
                    crr.low_range = errr.rank_min;
                    crr.rewardList = new List<AssetData.Asset>();
                    MasterData.EventRankingRewardItem rewardItem = _tmpData.m_rankingRewardItem.Find((MasterData.EventRankingRewardItem item) =>
                    {
                        return item.id == errr.reward_item_mst_id;
                    });
                    if (rewardItem != null)
                    {
                        for (int i = 1; i <= rewardItem.length; ++i)
                        {
                            if (rewardItem.getAssetType(i) != 0)
                            {
                                AssetData.Asset asset = new AssetData.Asset(rewardItem.getAssetType(i), rewardItem.getAssetId(i), rewardItem.getAssetNum(i));
                                crr.rewardList.Add(asset);
                            }
                        }
                    }
                    // Besides item assets, a range can grant agreements. Each non-zero agree id in
                    // slots 1 to length is resolved through MasterStatus and appended as an asset
                    // after the items.
                    MasterData.EventRankingRewardAgree rewardAgree = _tmpData.m_rankingRewardAgree.Find((MasterData.EventRankingRewardAgree item) =>
                    {
                        return item.id == errr.reward_agree_mst_id;
                    });
                    if (rewardAgree != null)
                    {
                        for (int i = 1; i <= rewardAgree.length; ++i)
                        {
                            if (rewardAgree.getAgreeMstID(i) != 0)
                            {
                                MasterData.UserAgree agree = MasterStatus.GetInstance().GetUserAgree(rewardAgree.getAgreeMstID(i));
                                // An agree id with no UserAgree master row is skipped silently.
                                if (agree != null)
                                {
                                    AssetData.Asset asset = new AssetData.Asset(agree);
                                    crr.rewardList.Add(asset);
                                }
                            }
                        }
                    }
                    rrList.Add(crr);
                }
            }

            // Both ranking lists were built without regard to event type. This switch empties the
            // ones the event's config does not enable, so Common.isEnableRanking and
            // isEnableVoteRanking reduce to a Count check. THEATER and unknown types keep both
            // lists as built.
            switch ((ConfigType)_tmpData.m_manager.config_type)
            {
                // Score events keep the vote (character) ranking only when active_char_ranking_flg
                // is set, and the user ranking only when active_user_ranking_flg is set. A missing
                // battle config empties both.
                case ConfigType.SCORE:
                    if (_tmpData.m_battleConfig == null || !_tmpData.m_battleConfig.active_char_ranking_flg)
                        _tmpData.mc_voteRankingRewardList.Clear();
                    if (_tmpData.m_battleConfig == null || !_tmpData.m_battleConfig.active_user_ranking_flg)
                        _tmpData.mc_rankingRewardList.Clear();
                    break;
                // Drama and point events never show a vote ranking; their user ranking depends on
                // the story config's active_ranking_flg.
                case ConfigType.DRAMA:
                    _tmpData.mc_voteRankingRewardList.Clear();
                    if (_tmpData.m_storyConfig == null || !_tmpData.m_storyConfig.active_ranking_flg)
                        _tmpData.mc_rankingRewardList.Clear();
                    break;
                case ConfigType.POINT:
                    _tmpData.mc_voteRankingRewardList.Clear();
                    if (_tmpData.m_storyConfig == null || !_tmpData.m_storyConfig.active_ranking_flg)
                        _tmpData.mc_rankingRewardList.Clear();
                    break;
                // Coop events follow the same ranking rule using the coop config, then build the
                // coop reward list.
                case ConfigType.COOP:
                    _tmpData.mc_voteRankingRewardList.Clear();
                    if (_tmpData.m_coopConfig == null || !_tmpData.m_coopConfig.active_ranking_flg)
                        _tmpData.mc_rankingRewardList.Clear();
                    _tmpData.mc_coopRewardList = new List<CoopReward>();
                    foreach (MasterData.EventCoopRewardDrop ecrd in _tmpData.m_coopRewardDrop)
                    {
                        // Only drops whose group matches the player's current raid are kept.
                        // Switching raids therefore changes the list only after the cache is
                        // rebuilt.
                        if(UserStatus.GetInstance().playerState.eventCoopRaidMstId != ecrd.group_mst_id)
                           continue;
                       
                        CoopReward cpr = new CoopReward();
                        cpr.index = ecrd.index;
                        cpr.point_range = ecrd.point_range;
                        cpr.rewardList = new List<AssetData.Asset>();
                        MasterData.EventCoopRewardItem rewardItem = _tmpData.m_coopRewardItem.Find((MasterData.EventCoopRewardItem item) =>
                        {
                            return item.id == ecrd.reward_item_mst_id;
                        });
                        // This loop walks slots up to used_index instead of length, again skipping
                        // slots whose asset type is 0.
                        if (rewardItem != null)
                        {
                            // index 0 だと問答無用でトリガーしてしまうので1からが正解
                            for (int i = 1; i <= rewardItem.used_index; ++i)
                            {
                                if (rewardItem.getAssetType(i) != 0)
                                {
                                    AssetData.Asset asset = new AssetData.Asset(rewardItem.getAssetType(i), rewardItem.getAssetId(i), rewardItem.getAssetNum(i));
                                    cpr.rewardList.Add(asset);
                                }
                            }
                        }
                        _tmpData.mc_coopRewardList.Add(cpr);
                    }
                    break;
                default:
                    break;
            }

            // Sorting by the master index puts every list in display order. Coop rewards are
            // sorted but keep their master index values.
            _tmpData.mc_pointRewardList.Sort((PointReward a, PointReward b) => { return a.index - b.index; });
            _tmpData.mc_rankingRewardList.Sort((RankingReward a, RankingReward b) => { return a.index - b.index; });
            _tmpData.mc_voteRankingRewardList.Sort((RankingReward a, RankingReward b) => { return a.index - b.index; });
            _tmpData.mc_coopRewardList.Sort((CoopReward a, CoopReward b) => { return a.index - b.index; });
            // After sorting, each index is rewritten to its list position, so master indices 10,
            // 30, 20 become 0, 1, 2 in sorted order. Callers can then use index directly as a
            // position.
            for (int i = 0; i < _tmpData.mc_pointRewardList.Count; ++i)
                _tmpData.mc_pointRewardList[i].index = i;
            for (int i = 0; i < _tmpData.mc_rankingRewardList.Count; ++i)
                _tmpData.mc_rankingRewardList[i].index = i;
            for (int i = 0; i < _tmpData.mc_voteRankingRewardList.Count; ++i)
                _tmpData.mc_voteRankingRewardList[i].index = i;

            // Story contents exist only for drama events; other types keep the empty list from the
            // field initialiser.
            if (_tmpData.m_manager.config_type == (int)ConfigType.DRAMA)
            {
                _tmpData.mc_storyContentsList = new List<StoryContents>();
                for (int i = 0; i < _tmpData.m_storyContents.Count; ++i)
                {
                    StoryContents sc = new StoryContents();
                    sc.index = _tmpData.m_storyContents[i].index;
                    sc.eventStoryContentsMstID = _tmpData.m_storyContents[i].id;
                    // Clear terms are matched on terms_mst_id. The lambda reads i while Find runs
                    // synchronously inside this iteration, so it sees the current row.
                    MasterData.EventStoryClearTerms clearTerms = _tmpData.m_storyClearTerms.Find((MasterData.EventStoryClearTerms item) =>
                    {
                        return item.terms_mst_id == _tmpData.m_storyContents[i].clear_terms_mst_id;
                    });
                    if (clearTerms != null)
                    {
                        for (int j = 1; j <= clearTerms.length; ++j)
                        {
                            // Of the term slots, type 9000 sets the point threshold (a later slot
                            // overwrites an earlier one) and type 3013 adds a prerequisite story
                            // id; other types are ignored.
                            if (clearTerms.getType(j) == 9000)
                            {
                                sc.point_range = clearTerms.getValue(j);
                            }
                            else if (clearTerms.getType(j) == 3013)
                            {
                                sc.term_story_event_mst_id.Add(clearTerms.getValue(j));
                            }
                        }
                    }
                    // Unlock rows are also matched on terms_mst_id, here against
                    // clear_unlock_mst_id. story_event_mst_id is reset to 0 before scanning so the
                    // duplicate check below starts clean.
                    MasterData.EventStoryClearUnlock clearUnlock = _tmpData.m_storyClearUnlock.Find((MasterData.EventStoryClearUnlock item) =>
                    {
                        return item.terms_mst_id == _tmpData.m_storyContents[i].clear_unlock_mst_id;
                    });
                    if (clearUnlock != null)
                    {
                        sc.story_event_mst_id = 0;
                        for (int j = 1; j <= clearUnlock.length; ++j)
                        {
                            if (clearUnlock.getType(j) == 3003)
                            {
                                // A second type 3003 slot is logged as an error, but the scan
                                // continues and the later value overwrites the earlier one.
                                if (sc.story_event_mst_id != 0)
                                {
                                    Debug.LogError("Error:イベントの開放ストーリーが一度に2つ開く設定になっています:clear_unlock_mst_id=" + _tmpData.m_storyContents[i].clear_unlock_mst_id);
                                }
                                sc.story_event_mst_id = clearUnlock.getValue(j);
                            }
                        }
                    }
                    MasterData.EventStoryClearReward clearReward = _tmpData.m_storyClearReward.Find((MasterData.EventStoryClearReward item) =>
                    {
                        return item.id == _tmpData.m_storyContents[i].clear_reward_mst_id;
                    });
                    if (clearReward != null)
                    {
                        sc.rewardList = new List<AssetData.Asset>();
                    }
                    _tmpData.mc_storyContentsList.Add(sc);
                }

                // Same sort-then-renumber step as the reward lists, so
                // UserReleaseStoryContentsLastIndex can walk them by position.
                _tmpData.mc_storyContentsList.Sort((StoryContents a, StoryContents b) => { return a.index - b.index; });
                for (int i = 0; i < _tmpData.mc_storyContentsList.Count; ++i)
                    _tmpData.mc_storyContentsList[i].index = i;

                // The story config's completion reward is attached to the last story in sorted
                // order, appended after whatever that entry already holds, with empty slots (type
                // 0) skipped.
                MasterData.EventStoryClearReward reward = _tmpData.m_storyClearReward.Find((MasterData.EventStoryClearReward item) =>
                {
                    return item.id == m_storyConfig.complete_reward_mst_id;
                });
                if (reward != null)
                {
                    StoryContents lastSc = _tmpData.mc_storyContentsList[_tmpData.mc_storyContentsList.Count - 1];
                    for (int i = 1; i <= reward.length; ++i)
                    {
                        if (reward.getAssetType(i) != 0)
                        {
                            lastSc.rewardList.Add(new AssetData.Asset(reward.getAssetType(i), reward.getAssetId(i), reward.getAssetNum(i)));
                        }
                    }
                }
            }

            // The point-up item is the asset master row of type POINT_UP whose value equals this
            // event's manager id; without one the id is 0, meaning no bonus item.
            MasterData.AssetMst pointItem = MasterStatus.GetInstance().GetAssetMstByTypeValue((int)ItemData.TYPE.POINT_UP, _tmpData.m_manager.id);
            if (pointItem != null)
            {
                _tmpData.mc_pointBonusItemAssetId = pointItem.asset_id;
            }
            else
            {
                _tmpData.mc_pointBonusItemAssetId = 0;
            }

            // Same lookup for the ticket-up item, using type EVENT_ITEM_UP.
            MasterData.AssetMst ticketItem = MasterStatus.GetInstance().GetAssetMstByTypeValue((int)ItemData.TYPE.EVENT_ITEM_UP, _tmpData.m_manager.id);
            if (ticketItem != null)
            {
                _tmpData.mc_ticketBonusItemAssetId = ticketItem.asset_id;
            }
            else
            {
                _tmpData.mc_ticketBonusItemAssetId = 0;
            }
        }

        /// <summary>
        /// First stage of loading. It pulls each needed table from MasterStatus's event master list
        /// by its MASTER_TYPE name, casts the Hashtable values to typed rows, and finishes by
        /// calling UpdateTemporaryClientData. Tables absent from the list leave their field null.
        /// </summary>
        public void UpdateTemporaryData()
        {
            Dictionary<string, Hashtable> masterData = MasterStatus.GetInstance().GetEventMasterInternalList();
            TemporaryData _tmpData = this;
            // The manager row is looked up by the player's current eventMangerMstId as a string
            // key. A missing key yields null from the Hashtable indexer, and the cast keeps it
            // null.
            if (masterData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_MANAGER.ToString()))
            {
                Hashtable nativeList = masterData[MasterManager.MASTER_TYPE.EVENT_MANAGER.ToString()];
                _tmpData.m_manager = (EventManager)nativeList[EventDataAccessor.Common.eventMstID.ToString()];
            }

            // Without a manager row nothing else is loaded and no client lists are derived, so
            // GetInstance will try again on its next call.
            if (_tmpData.m_manager != null)
            {
                // Point reward drops are filtered to this manager so that the list holds only this
                // event's thresholds.
                if (masterData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP.ToString()))
                {
                    Hashtable nativeList = masterData[MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP.ToString()];
                    _tmpData.m_pointRewardDrop = new List<EventPointRewardDrop>();
                    foreach (object obj in nativeList.Values)
                    {
                        EventPointRewardDrop eprd = (EventPointRewardDrop)obj;
                        if (eprd.manager_mst_id == _tmpData.m_manager.id)
                        {
                            _tmpData.m_pointRewardDrop.Add(eprd);
                        }
                    }
                }

                // Item rows are kept unfiltered; UpdateTemporaryClientData picks the ones it needs
                // by id.
                if (masterData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM.ToString()))
                {

                    Hashtable nativeList = masterData[MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM.ToString()];
                    _tmpData.m_pointRewardItem = new List<EventPointRewardItem>();
                    foreach (object obj in nativeList.Values)
                    {
                        EventPointRewardItem eprd = (EventPointRewardItem)obj;
                        _tmpData.m_pointRewardItem.Add(eprd);
                    }
                }
                
                // Ranking ranges are filtered to this manager, but still contain both point and
                // vote ranges until UpdateTemporaryClientData splits them.
                if (masterData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE.ToString()))
                {
                    Hashtable nativeList = masterData[MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE.ToString()];
                    _tmpData.m_rankingRewrdRange = new List<EventRankingRewardRange>();
                    foreach (object obj in nativeList.Values)
                    {
                        EventRankingRewardRange crr = (EventRankingRewardRange)obj;
                        if (crr.manager_mst_id == _tmpData.m_manager.id)
                        {
                            _tmpData.m_rankingRewrdRange.Add(crr);
                        }
                    }
                }

                if (masterData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM.ToString()))
                {
                    Hashtable nativeList = masterData[MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM.ToString()];
                    _tmpData.m_rankingRewardItem = new List<EventRankingRewardItem>();
                    foreach (object obj in nativeList.Values)
                    {
                        EventRankingRewardItem eprd = (EventRankingRewardItem)obj;
                        _tmpData.m_rankingRewardItem.Add(eprd);
                    }
                }

                if (masterData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE.ToString()))
                {
                    Hashtable nativeList = masterData[MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE.ToString()];
                    _tmpData.m_rankingRewardAgree = new List<EventRankingRewardAgree>();
                    foreach (object obj in nativeList.Values)
                    {
                        EventRankingRewardAgree erra = (EventRankingRewardAgree)obj;
                        _tmpData.m_rankingRewardAgree.Add(erra);
                    }
                }
                // Boost and special-card rows are kept for all events. GetEventSpecialEffectCard
                // filters cards by manager id at lookup time, while boosts are matched only by
                // boost id.
                if (masterData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_MANAGER.ToString()))
                {
                    Hashtable nativeList = masterData[MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_MANAGER.ToString()];
                    _tmpData.m_pointBoostManager = new List<EventPointBoostManager>();
                    foreach (object obj in nativeList.Values)
                    {
                        EventPointBoostManager epbc = (EventPointBoostManager)obj;
                        _tmpData.m_pointBoostManager.Add(epbc);
                    }
                }
                if (masterData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_SPECIAL_EFFECT_CARD.ToString()))
                {
                    Hashtable nativeList = masterData[MasterManager.MASTER_TYPE.EVENT_SPECIAL_EFFECT_CARD.ToString()];
                    _tmpData.m_specialEffectCard = new List<EventSpecialEffectCard>();
                    foreach (object obj in nativeList.Values)
                    {
                        EventSpecialEffectCard epsec = (EventSpecialEffectCard)obj;
                        _tmpData.m_specialEffectCard.Add(epsec);
                    }
                }
                
                // Only the config table for this event's type is loaded, keyed by the manager's
                // config_mst_id. The config fields for other types stay null, which the ranking
                // switch and bonus accessors rely on.
                if (_tmpData.m_manager.config_type == (int)ConfigType.SCORE)
                {
                    if (masterData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG.ToString()))
                    {
                        Hashtable nativeList = masterData[MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG.ToString()];
                        _tmpData.m_battleConfig = (EventBattleConfig)nativeList[_tmpData.m_manager.config_mst_id.ToString()];
                    }
                }
                else if (_tmpData.m_manager.config_type == (int)ConfigType.DRAMA)
                {
                    if (masterData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG.ToString()))
                    {
                        Hashtable nativeList = masterData[MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG.ToString()];
                        _tmpData.m_storyConfig = (EventStoryConfig)nativeList[_tmpData.m_manager.config_mst_id.ToString()];
                    }
                    // The story sub-tables are loaded only when the story config row exists, and
                    // story contents are limited to rows belonging to that config.
                    if (m_storyConfig != null)
                    {
                        if (masterData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS.ToString()))
                        {
                            Hashtable nativeList = masterData[MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS.ToString()];
                            _tmpData.m_storyContents = new List<EventStoryContents>();
                            foreach (object obj in nativeList.Values)
                            {
                                EventStoryContents story = (EventStoryContents)obj;
                                if (story.config_mst_id == m_storyConfig.id)
                                {
                                    _tmpData.m_storyContents.Add(story);
                                }
                            }
                        }

                        if (masterData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD.ToString()))
                        {
                            Hashtable nativeList = masterData[MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD.ToString()];
                            _tmpData.m_storyClearReward = new List<EventStoryClearReward>();
                            foreach (object obj in nativeList.Values)
                            {
                                EventStoryClearReward reward = (EventStoryClearReward)obj;
                                _tmpData.m_storyClearReward.Add(reward);
                            }
                        }

                        if (masterData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK.ToString()))
                        {
                            Hashtable nativeList = masterData[MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK.ToString()];
                            _tmpData.m_storyClearUnlock = new List<EventStoryClearUnlock>();
                            foreach (object obj in nativeList.Values)
                            {
                                EventStoryClearUnlock unlock = (EventStoryClearUnlock)obj;
                                _tmpData.m_storyClearUnlock.Add(unlock);
                            }
                        }

                        if (masterData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS.ToString()))
                        {
                            Hashtable nativeList = masterData[MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS.ToString()];
                            _tmpData.m_storyClearTerms = new List<EventStoryClearTerms>();
                            foreach (object obj in nativeList.Values)
                            {
                                EventStoryClearTerms term = (EventStoryClearTerms)obj;
                                _tmpData.m_storyClearTerms.Add(term);
                            }
                        }
                    }
                }
                else if (_tmpData.m_manager.config_type == (int)ConfigType.POINT)
                {
                    // Point events reuse the story config table for their magnifiers and ranking
                    // flag but load no story contents.
                    if (masterData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG.ToString()))
                    {
                        Hashtable nativeList = masterData[MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG.ToString()];
                        _tmpData.m_storyConfig = (EventStoryConfig)nativeList[_tmpData.m_manager.config_mst_id.ToString()];
                    }
                }
                else if (_tmpData.m_manager.config_type == (int)ConfigType.COOP)
                {
                    if (masterData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_COOP_CONFIG.ToString()))
                    {
                        Hashtable nativeList = masterData[MasterManager.MASTER_TYPE.EVENT_COOP_CONFIG.ToString()];
                        _tmpData.m_coopConfig = (EventCoopConfig)nativeList[_tmpData.m_manager.config_mst_id.ToString()];
                    }
                    // Coop sub-tables are loaded only when the coop config row exists. The raid
                    // row is fetched with the same config_mst_id key as the config.
                    if (m_coopConfig != null)
                    {
                        if (masterData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_COOP_RAID_MST.ToString()))
                        {
                            Hashtable nativeList = masterData[MasterManager.MASTER_TYPE.EVENT_COOP_RAID_MST.ToString()];
                            _tmpData.m_coopRaid = (EventCoopRaidMst)nativeList[_tmpData.m_manager.config_mst_id.ToString()];
                        }
                        if (masterData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_COOP_REWARD_GROUP.ToString()))
                        {
                            Hashtable nativeList = masterData[MasterManager.MASTER_TYPE.EVENT_COOP_REWARD_GROUP.ToString()];
                            _tmpData.m_coopRewardGroup = new List<EventCoopRewardGroup>();
                            foreach (object obj in nativeList.Values)
                            {
                                EventCoopRewardGroup story = (EventCoopRewardGroup)obj;
                                _tmpData.m_coopRewardGroup.Add(story);
                            }
                        }
                        
                        if (masterData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_COOP_REWARD_DROP.ToString()))
                        {
                            Hashtable nativeList = masterData[MasterManager.MASTER_TYPE.EVENT_COOP_REWARD_DROP.ToString()];
                            _tmpData.m_coopRewardDrop = new List<EventCoopRewardDrop>();
                            foreach (object obj in nativeList.Values)
                            {
                                EventCoopRewardDrop ecrd = (EventCoopRewardDrop)obj;
                                _tmpData.m_coopRewardDrop.Add(ecrd);
                            }
                        }
                        
                        if (masterData.ContainsKey(MasterManager.MASTER_TYPE.EVENT_COOP_REWARD_ITEM.ToString()))
                        {
                            Hashtable nativeList = masterData[MasterManager.MASTER_TYPE.EVENT_COOP_REWARD_ITEM.ToString()];
                            _tmpData.m_coopRewardItem = new List<EventCoopRewardItem>();
                            foreach (object obj in nativeList.Values)
                            {
                                EventCoopRewardItem ecri = (EventCoopRewardItem)obj;
                                _tmpData.m_coopRewardItem.Add(ecri);
                            }
                        }
                    }
                }

                // Runs only when a manager row was found, so the derived lists always come from
                // the tables loaded just above.
                UpdateTemporaryClientData();
            }
        }
    }

    /// <summary>
    /// Event-wide queries shared by all event types. Each one reads player state from UserStatus or
    /// the cache from TemporaryData.GetInstance(), so each call sees the current event.
    /// </summary>
    public class Common
    {
        /// <summary>
        /// True only when the player's event flag is set and MasterStatus reports the cached
        /// manager active at the player's current server time.
        /// </summary>
        public static bool isEventEnable
        {
            get
            {
                return UserStatus.GetInstance().playerState.eventEnableFlag && MasterStatus.IsActive(TemporaryData.GetInstance().m_manager, UserStatus.GetInstance().playerBasic.now());
            }
        }

        public static int eventMstID
        {
            get
            {
                return UserStatus.GetInstance().playerState.eventMangerMstId;
            }
        }

        public static string info_mt_html
        {
            get { return UserStatus.GetInstance().playerState.info_mt_html; }
        }

        /// <summary>
        /// True in the follow-up period: the event is no longer enabled, the player still has a
        /// non-zero event id, and MasterStatus reports the follow window open. The logging
        /// re-evaluates isEventEnable separately from the return expression.
        /// </summary>
        public static bool isFollowTime
        {
            get
            {
                Debug.Log("isEventEnable = " + isEventEnable );
                Debug.Log("eventMstID = " + eventMstID);
                if (TemporaryData.GetInstance().m_manager != null)
                {
                    Debug.Log("MasterStatus.IsActiveEventFollow = " + MasterStatus.IsActiveEventFollow(TemporaryData.GetInstance().m_manager, UserStatus.GetInstance().playerBasic.now()));
                }

                return !isEventEnable && eventMstID != 0 &&
                    MasterStatus.IsActiveEventFollow(TemporaryData.GetInstance().m_manager, UserStatus.GetInstance().playerBasic.now());
            }
        }

        /// <summary>
        /// Read through GetInstance on every access, so comparing it in several branches may touch
        /// the cache several times.
        /// </summary>
        public static ConfigType configType
        {
            get
            {
                return (ConfigType)TemporaryData.GetInstance().m_manager.config_type;
            }
        }

        public static List<PointReward> GetPointRewardList()
        {
            return TemporaryData.GetInstance().mc_pointRewardList;
        }

        /// <summary>
        /// Walks the sorted point rewards and returns the position just before the first threshold
        /// the user has not reached, assuming thresholds rise with position. With thresholds 100,
        /// 300 and 500 and 350 points it returns 1; with 600 points it returns 2; with an empty
        /// list, -1.
        /// </summary>
        public static int UserReleasePointRewardsLastIndex
        {
            get
            {
                List<PointReward> pointRewardList = GetPointRewardList();
                if (pointRewardList != null)
                {
                    for (int i = 0; i < pointRewardList.Count; ++i)
                    {
                        if (!pointRewardList[i].IsTermsMeet(UserEventPoint))
                        {
                            return i - 1;
                        }
                    }
                    return pointRewardList.Count - 1;
                }
                return -1;
            }
        }

        /// <summary>
        /// Returns the reward right after the last one reached, or null when every reward is
        /// reached or the list is empty. With 350 points against 100, 300 and 500 it returns the
        /// 500 reward.
        /// </summary>
        public static PointReward GetNextPointReward()
        {
            int idx = UserReleasePointRewardsLastIndex;
            List<PointReward> pointRewardList = GetPointRewardList();
            if (pointRewardList != null && pointRewardList.Count > idx + 1)
            {
                return pointRewardList[idx + 1];
            }
            return null;
        }

        /// <summary>
        /// The list was already emptied for event types or flags that disable the point ranking, so
        /// a non-zero count means the ranking is on.
        /// </summary>
        public static bool isEnableRanking
        {
            get { return GetRankingRewardList().Count != 0; }
        }

        public static List<RankingReward> GetRankingRewardList()
        {
            return TemporaryData.GetInstance().mc_rankingRewardList;
        }

        public static int EventRankingShowIndex
        {
            get
            {
                return UserStatus.GetInstance().playerState.eventRankingShowIndex;
            }
        }

        /// <summary>
        /// Same rule for the vote ranking, which only score events with active_char_ranking_flg can
        /// keep.
        /// </summary>
        public static bool isEnableVoteRanking
        {
            get { return GetVoteRankingRewardList().Count != 0; }
        }

        public static List<RankingReward> GetVoteRankingRewardList()
        {
            return TemporaryData.GetInstance().mc_voteRankingRewardList;
        }

        /// <summary>
        /// Score multiplier for a clear rank. It starts at 1 and is replaced by the battle config's
        /// magnifier for score events or the story config's magnifier for drama and point events.
        /// ClearType.NO maps to the d magnifier, and any other type or rank keeps 1.
        /// </summary>
        public static float ClearRank2BonusRatio(MusicalData.ClearType rank)
        {
            decimal bonus = new decimal(1);

            if (configType == ConfigType.SCORE)
            {
                switch (rank)
                {
                    case MusicalData.ClearType.S:
                        bonus = TemporaryData.GetInstance().m_battleConfig.point_rank_s_magni;
                        break;
                    case MusicalData.ClearType.A:
                        bonus = TemporaryData.GetInstance().m_battleConfig.point_rank_a_magni;
                        break;
                    case MusicalData.ClearType.B:
                        bonus = TemporaryData.GetInstance().m_battleConfig.point_rank_b_magni;
                        break;
                    case MusicalData.ClearType.C:
                        bonus = TemporaryData.GetInstance().m_battleConfig.point_rank_c_magni;
                        break;
                    case MusicalData.ClearType.NO:
                        bonus = TemporaryData.GetInstance().m_battleConfig.point_rank_d_magni;
                        break;
                    default:
                        break;
                }
            }
            else if (configType == ConfigType.DRAMA)
            {
                switch (rank)
                {
                    case MusicalData.ClearType.S:
                        bonus = TemporaryData.GetInstance().m_storyConfig.point_rank_s_magni;
                        break;
                    case MusicalData.ClearType.A:
                        bonus = TemporaryData.GetInstance().m_storyConfig.point_rank_a_magni;
                        break;
                    case MusicalData.ClearType.B:
                        bonus = TemporaryData.GetInstance().m_storyConfig.point_rank_b_magni;
                        break;
                    case MusicalData.ClearType.C:
                        bonus = TemporaryData.GetInstance().m_storyConfig.point_rank_c_magni;
                        break;
                    case MusicalData.ClearType.NO:
                        bonus = TemporaryData.GetInstance().m_storyConfig.point_rank_d_magni;
                        break;
                    default:
                        break;
                }
            }
            else if (configType == ConfigType.POINT)
            {
                switch (rank)
                {
                    case MusicalData.ClearType.S:
                        bonus = TemporaryData.GetInstance().m_storyConfig.point_rank_s_magni;
                        break;
                    case MusicalData.ClearType.A:
                        bonus = TemporaryData.GetInstance().m_storyConfig.point_rank_a_magni;
                        break;
                    case MusicalData.ClearType.B:
                        bonus = TemporaryData.GetInstance().m_storyConfig.point_rank_b_magni;
                        break;
                    case MusicalData.ClearType.C:
                        bonus = TemporaryData.GetInstance().m_storyConfig.point_rank_c_magni;
                        break;
                    case MusicalData.ClearType.NO:
                        bonus = TemporaryData.GetInstance().m_storyConfig.point_rank_d_magni;
                        break;
                    default:
                        break;
                }
            }
            return (float)bonus;
        }

        public static int UserEventPoint
        {
            get
            {
                return UserStatus.GetInstance().playerState.eventPoint;
            }
        }

        /// <summary>
        /// Points gained in the last finished musical, unlike UserEventPoint, which is the player's
        /// running total.
        /// </summary>
        public static int UserNowEventPoint
        {
            get
            {
                return UserStatus.GetInstance().musicalFinishResult.addEventPoint;
            }
        }

        /// <summary>
        /// An event has a usable bonus item exactly when GetEventBonusItemAssetMstId returns a
        /// non-zero id.
        /// </summary>
        public static bool CheckEventBonusItemEnable(int musicalGroupMstId)
        {
            return GetEventBonusItemAssetMstId(musicalGroupMstId) == 0 ? false : true;
        }

        /// <summary>
        /// Drama and point events always offer the point-up item. Score events offer the ticket-up
        /// item only for musical groups outside the event musical list. For example, a score event
        /// with the group in that list gets 0, meaning no item; every other type also gets 0.
        /// </summary>
        public static int GetEventBonusItemAssetMstId(int musicalGroupMstId)
        {
            if (configType == ConfigType.DRAMA) 
            {
                return PointBonusItemAssetMstID;
            }
            else if (configType == ConfigType.POINT)
            {
                return PointBonusItemAssetMstID;
            }
            else if (configType == ConfigType.SCORE 
                && !CheckEventMusicalByMusicalGroupId(musicalGroupMstId))
            {
                return TicketBonusItemAssetMstID;
            }
            return 0;
        }

        public static int PointBonusItemAssetMstID
        {
            get
            {
                return TemporaryData.GetInstance().mc_pointBonusItemAssetId;
            }
        }

        public static int TicketBonusItemAssetMstID
        {
            get
            {
                return TemporaryData.GetInstance().mc_ticketBonusItemAssetId;
            }
        }

        /// <summary>
        /// Stock count of the bonus item for this group, or 0 when there is no item, without
        /// querying stock for id 0.
        /// </summary>
        public static int GetUserEventBonusItemNum(int musicalGroupMstId)
        {
            int assetMstId = GetEventBonusItemAssetMstId(musicalGroupMstId);
            return (assetMstId != 0) ? UserStatus.GetInstance().GetItemStockNumByMstId(assetMstId) : 0;
        }

        /// <summary>
        /// Follows the same branching as GetEventBonusItemAssetMstId. A non-zero id can only come
        /// from one of these three branches, so an enabled item always gets a name; otherwise the
        /// result is empty.
        /// </summary>
        public static string GetEventBonusItemSpriteName(int musicalGroupMstId)
        {
            if (CheckEventBonusItemEnable(musicalGroupMstId))
            {
                if (configType == ConfigType.DRAMA)
                {
                    return "eventitem_button_icon";
                }
                else if (configType == ConfigType.POINT)
                {
                    return "eventitem_button_icon";
                }
                else if ( configType == ConfigType.SCORE 
                      && !CheckEventMusicalByMusicalGroupId(musicalGroupMstId))
                {
                    return "eventitem2_button_icon"; 
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Button title chosen with the same branching as the sprite name: point-up text for drama
        /// and point events, ticket-up text for score events, empty when there is no item.
        /// </summary>
        public static string GetEventBonusItemBtnTitle(int musicalGroupMstId)
        {
            if (CheckEventBonusItemEnable(musicalGroupMstId))
            {
                if (configType == ConfigType.DRAMA)
                {
                    return "アイテムでイベントポイントＵＰ";
                }
                else if (configType == ConfigType.POINT)
                {
                    return "アイテムでイベントポイントＵＰ";
                }
                else if (configType == ConfigType.SCORE 
                      && !CheckEventMusicalByMusicalGroupId(musicalGroupMstId))
                {
                    return "アイテムでイベントチケットＵＰ";
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Linear scan of all boost rows; the last row whose id matches wins. The result is 0 when
        /// none match, or when the boost table was not loaded, in which case a warning is logged.
        /// </summary>
        public static float GetEventPointBoost(int _boostGroupId)
        {
            float _boost = 0.0f;
            if (TemporaryData.GetInstance().m_pointBoostManager == null)
            {
                Debug.LogWarning("EventDataAccessor:pointBoostManager is NULL");
            }
            else
            {
                foreach (EventPointBoostManager epbc in TemporaryData.GetInstance().m_pointBoostManager)
                {
                    if (_boostGroupId == epbc.id)
                    {
                        _boost = epbc.point;
                    }
                }
            }
            return _boost;
        }

        /// <summary>
        /// Same scan as GetEventPointBoost, returning the row's ticket value instead of point.
        /// </summary>
        public static float GetEventTicketBoost(int _boostGroupId)
        {
            float _boost = 0.0f;
            if (TemporaryData.GetInstance().m_pointBoostManager == null)
            {
                Debug.LogWarning("EventDataAccessor:pointBoostManager is NULL");
            }
            else
            {
                foreach (EventPointBoostManager epbc in TemporaryData.GetInstance().m_pointBoostManager)
                {
                    if (_boostGroupId == epbc.id)
                    {
                        _boost = epbc.ticket;
                    }
                }
            }
            return _boost;
        }

        /// <summary>
        /// Returns the special-effect row for a card in the current event, or null when the event
        /// is disabled, the table is missing, or no row matches.
        /// </summary>
        public static EventSpecialEffectCard GetEventSpecialEffectCard(int _cardMstId)
        {
            if (isEventEnable == false)
            {
                return null;
            }
            else if (TemporaryData.GetInstance().m_specialEffectCard == null)
            {
                Debug.LogWarning("EventDataAccessor:specialEffectCard is NULL");
            }
            else
            {
                foreach (EventSpecialEffectCard epsec in TemporaryData.GetInstance().m_specialEffectCard)
                {
                    // Rows from other events are skipped here because the table is loaded
                    // unfiltered.
                    if (epsec.manager_mst_id != eventMstID )
                    {
                        continue;
                    }
                    if (epsec.card_mst_id == _cardMstId)
                    {
                        // The first matching row decides. If it is inactive the loop stops and
                        // null is returned, even if a later row for the same card exists.
                        if (epsec.active_flg == false)
                        {
                            break;
                        }
                        return epsec;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Point magnifier of the card's active special-effect row, or 0 when the event is disabled
        /// or the card has none.
        /// </summary>
        public static float GetEventSpecialEffectCardPointMagni(int _cardMstId)
        {
            if (isEventEnable == false)
            {
                return 0.0f;
            }
            EventSpecialEffectCard epsec = GetEventSpecialEffectCard(_cardMstId);
            if (epsec != null)
            {
                return epsec.point_magni;
            }
            return 0.0f;
        }

        /// <summary>
        /// Ticket magnifier counterpart of GetEventSpecialEffectCardPointMagni, with the same 0
        /// fallback.
        /// </summary>
        public static float GetEventSpecialEffectCardTicketMagni(int _cardMstId)
        {
            if (isEventEnable == false)
            {
                return 0.0f;
            }
            EventSpecialEffectCard epsec = GetEventSpecialEffectCard(_cardMstId);
            if (epsec != null)
            {
                return epsec.ticket_magni;
            }
            return 0.0f;
        }

        /// <summary>
        /// Takes the first group id from the player's event musical list and resolves its master
        /// row. It logs and returns null when the list is empty.
        /// </summary>
        public static PerformMusicalGroup TargetMusicalMst
        {
            get
            {
                List<int> groupIds = UserStatus.GetInstance().GetMusicalGroupIdList(MusicalData.Type.EVENT, null);
                if (groupIds.Count > 0)
                {
                    return MasterStatus.GetInstance().GetPerformMusicalGroup(groupIds[0]);
                }
                UnityEngine.Debug.Log("TargetMusicalMst : Perfoem Musical Group Not Found.");
                return null;
            }
        }

        /// <summary>
        /// Id of the first EASY-rank musical in TargetMusicalMst's group, or 0 when that group has
        /// none at that rank.
        /// </summary>
        public static int TargetMusicalCurrentId
        {
            get
            {
                List<MusicalGameData> groupMst = UserStatus.GetInstance().GetMusicalGameDataByGrpRank(TargetMusicalMst.group_mst_id, MusicalData.Rank.EASY);
                if (groupMst.Count > 0)
                {
                    return groupMst[0].mm_mstID;
                }
                return 0;
            }
        }

        /// <summary>
        /// True when the group is one of the player's event musical groups. Score events use this
        /// to withhold the ticket-up item for event musicals.
        /// </summary>
        public static bool CheckEventMusicalByMusicalGroupId(int _musicalGroupId)
        {
            List<int> musicalGrouIds = UserStatus.GetInstance().GetMusicalGroupIdList(MusicalData.Type.EVENT, null);
            
             return musicalGrouIds.Contains(_musicalGroupId);
        }
    }

    /// <summary>
    /// Accessors for score (battle) events. The battle config multipliers and random-musical
    /// settings are read only after confirming the event's ConfigType is SCORE.
    /// </summary>
    public class Score
    {
        /// <summary>
        /// Builds a fresh asset each time, typed as an event ticket, with the manager id as asset
        /// id and the player's current ticket count as amount.
        /// </summary>
        public static AssetData.Asset EventTicketAsset
        {
            get
            {
                return new AssetData.Asset((int)AssetData.TYPE.EVENT_TICKET, Common.eventMstID, UserTicketNum);
            }
        }

        /// <summary>
        /// The suffix is just the manager id as text, so manager 12 gives "item_s_event_12".
        /// </summary>
        public static string EventTicketNoFrameIconName
        {
            get
            {
                return "item_s_event_" + Utill.ManagerMstID2TicketIconNamePrefix(Common.eventMstID);
            }
        }

        public static int UserTicketNum
        {
            get
            {
                return UserStatus.GetInstance().playerState.eventTicketNum;
            }
        }

        /// <summary>
        /// Vote points per character id, or null when the player has no event character list.
        /// </summary>
        public static Dictionary<CharacterData.ID, int> UserVotePointByChara
        {
            get
            {
                List<CharacterData> cdList = UserStatus.GetInstance().playerState.eventCharacterList;
                if (cdList == null)
                {
                    return null;
                }
                Dictionary<CharacterData.ID, int> vps = new Dictionary<CharacterData.ID, int>();
                // Covers ids 1 through 12 inclusive, so the dictionary always has 12 entries; a
                // character missing from the list gets 0.
                for (int i = 1; i < 13; ++i)
                {
                    CharacterData cd = cdList.Find(item => item.characterId == i);
                    int vp = 0;
                    if (cd != null)
                    {
                        vp = cd.eventPoint;
                    }
                    vps.Add((CharacterData.ID)i, vp);
                }
                return vps;
            }
        }

        /// <summary>
        /// Multiplier for the player's finishing order in a battle. It returns 0 outside score
        /// events. Orders 1 to 4 map to the four battle config magnifiers, and any other order
        /// keeps 1.
        /// </summary>
        public static float MusicalOrder2BonusRatio(int order)
        {
            if (Common.configType != ConfigType.SCORE)
            {
                return 0;
            }
            decimal bonus = new decimal(1);
            switch (order)
            {
                case 1:
                    bonus = TemporaryData.GetInstance().m_battleConfig.point_ranking_1_magni;
                    break;
                case 2:
                    bonus = TemporaryData.GetInstance().m_battleConfig.point_ranking_2_magni;
                    break;
                case 3:
                    bonus = TemporaryData.GetInstance().m_battleConfig.point_ranking_3_magni;
                    break;
                case 4:
                    bonus = TemporaryData.GetInstance().m_battleConfig.point_ranking_4_magni;
                    break;
                default:
                    break;
            }
            return (float)bonus;
        }

        /// <summary>
        /// Fixed countdown length in seconds.
        /// </summary>
        public static int MatchingStartCountdownTime
        {
            get { return 10; }
        }

        public static int UserNowOrder
        {
            get { return UserStatus.GetInstance().musicalFinishResult.battleOrder; }
        }

        /// <summary>
        /// Unlike IsRandom, this also requires the event to be enabled and a battle config to be
        /// loaded before reading active_musical_random_flg.
        /// </summary>
        public static bool IsOpenRandomEvent()
        {
            bool isOpen = false;
            if (Common.isEventEnable && Common.configType == ConfigType.SCORE &&
                TemporaryData.GetInstance().m_battleConfig != null)
            {
                isOpen = TemporaryData.GetInstance().m_battleConfig.active_musical_random_flg;
            }
            return isOpen;
        }

        /// <summary>
        /// Returns 0 unless the event is an enabled score event; otherwise the id last stored by
        /// SetRandomMusicalMstId on the current cache instance.
        /// </summary>
        public static int GetRandomMusicalMstId()
        {
            int mstId = 0;
            if (Common.isEventEnable && Common.configType == ConfigType.SCORE)
            {
                mstId = TemporaryData.GetInstance().m_selectedRandomMstId;
            }

            return mstId;
        }

        /// <summary>
        /// Ignored unless the event is an enabled score event. The value lives on the cache
        /// instance, so a rebuild resets it to 0.
        /// </summary>
        public static void SetRandomMusicalMstId(int _masterId)
        {
            if (Common.isEventEnable && Common.configType == ConfigType.SCORE)
            {
                TemporaryData.GetInstance().m_selectedRandomMstId = _masterId;
            }
        }

        /// <summary>
        /// Reads active_musical_random_flg for any score event without checking whether the event
        /// is enabled.
        /// </summary>
        public static bool IsRandom()
        {
            bool isRandom = false;
            if (Common.configType == ConfigType.SCORE)
            {
                isRandom = TemporaryData.GetInstance().m_battleConfig.active_musical_random_flg;
            }
            return isRandom;
        }

        /// <summary>
        /// Empty string for non-score events; otherwise the battle config's random jacket asset
        /// name.
        /// </summary>
        public static string GetRandomJacketName()
        {
            string name = string.Empty;
            if (Common.configType == ConfigType.SCORE)
            {
                name = TemporaryData.GetInstance().m_battleConfig.random_jacket_unityasset;
            }
            return name;
        }

    }

    /// <summary>
    /// Accessors for drama events: the hit-musical multiplier and story unlock progress built from
    /// mc_storyContentsList.
    /// </summary>
    public class Drama
    {
        /// <summary>
        /// Returns 0 outside drama and point events, 1 for a musical not marked mm_isHitEvent (or
        /// null), and the story config's point_special_magni for a marked one.
        /// </summary>
        public static float MusicalMstId2BonusRatio(MusicalGameData _mgd)
        {
            if (Common.configType != ConfigType.DRAMA && Common.configType != ConfigType.POINT)
            {
                return 0;
            }
            decimal bonus = new decimal(1);
            if (_mgd != null && _mgd.mm_isHitEvent)
            {
                bonus = TemporaryData.GetInstance().m_storyConfig.point_special_magni;
            }
            return (float)bonus;
        }

        public static List<StoryContents> GetStoryContentsList()
        {
            return TemporaryData.GetInstance().mc_storyContentsList;
        }

        /// <summary>
        /// Same walk as the point rewards, using each story's point_range threshold against the
        /// player's total event points. It returns the position of the last unlocked story, or -1
        /// when none are unlocked or the list is empty.
        /// </summary>
        public static int UserReleaseStoryContentsLastIndex
        {
            get
            {
                List<StoryContents> storyContentsList = GetStoryContentsList();
                if (storyContentsList != null)
                {
                    for (int i = 0; i < storyContentsList.Count; ++i)
                    {
                        if (!storyContentsList[i].IsTermsMeet(Common.UserEventPoint))
                        {
                            return i - 1;
                        }
                    }
                    return storyContentsList.Count - 1;
                }
                return -1;
            }
        }

        /// <summary>
        /// Next locked story after the last unlocked one, or null when all are unlocked.
        /// </summary>
        public static StoryContents GetNextStoryContents()
        {
            int idx = UserReleaseStoryContentsLastIndex;
            List<StoryContents> storyContentsList = GetStoryContentsList();
            if (storyContentsList != null && storyContentsList.Count > idx + 1)
            {
                return storyContentsList[idx + 1];
            }
            return null;
        }

        /// <summary>
        /// Counts a story as read if the player's event story status has its contents entry with
        /// newFlg false.
        /// </summary>
        public static bool IsUserReadStory(StoryContents story)
        {
            DramaData.EventStory playerReadingStoryStatus = UserStatus.GetInstance().eventStoryContents;
            if (playerReadingStoryStatus != null && playerReadingStoryStatus.contents != null)
            {
                DramaData.EventStory.Contents content = playerReadingStoryStatus.contents.Find(item => item.contentsId == story.eventStoryContentsMstID);
                if (content != null && content.newFlg == false)
                {
                    // 解放済み
                    return true;
                }
            }
            // Otherwise searches event drama chapters for the episode this story unlocks. The
            // first chapter containing it decides, by whether readCount is above 0, and false is
            // returned when no chapter has it.
            if (UserStatus.GetInstance().dramaList != null && UserStatus.GetInstance().dramaList.EventDrama != null)
            {
                DramaData.EpisodeData ed = null;
                foreach (DramaData.ChapterData cd in UserStatus.GetInstance().dramaList.EventDrama)
                {
                    ed = cd.Episode.Find(item => item.id == story.story_event_mst_id);
                    if (ed != null)
                    {
                        return (ed.readCount > 0) ? true : false;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Point-event counterpart of Drama.MusicalMstId2BonusRatio that returns 0 for every other
    /// event type, including drama.
    /// </summary>
    public class Point
    {
        public static float MusicalMstId2BonusRatio(MusicalGameData _mgd)
        {
            if (Common.configType != ConfigType.POINT)
            {
                return 0;
            }
            decimal bonus = new decimal(1);
            if (_mgd != null && _mgd.mm_isHitEvent)
            {
                bonus = TemporaryData.GetInstance().m_storyConfig.point_special_magni;
            }
            return (float)bonus;
        }
    }

    /// <summary>
    /// Accessors for coop events. Progress is the player's total coop points capped at the last
    /// coop reward's threshold, and rewards unlock by that capped total.
    /// </summary>
    public class Coop
    {
        /// <summary>
        /// Caps the player's coop total at the target. With a target of 1,000,000 and a total of
        /// 1,200,000 it returns 1,000,000, so progress never runs past the last reward.
        /// </summary>
        public static ulong GetTotalEventPoint()
        {
            return UserStatus.GetInstance().playerState.eventTotalCoopPoint > 
                    GetTargetTotalEventPoint() ?
                    GetTargetTotalEventPoint() :
                    UserStatus.GetInstance().playerState.eventTotalCoopPoint;
        }

        /// <summary>
        /// Threshold of the last coop reward in sorted order, or 0 when there are no coop rewards.
        /// </summary>
        public static ulong GetTargetTotalEventPoint()
        {
            List<CoopReward> pointRewardList = GetCoopRewardList();
            if (pointRewardList != null && pointRewardList.Count > 0)
            {
                return pointRewardList[(pointRewardList.Count-1)].point_range;
            }
            return 0;
        }

        /// <summary>
        /// Width of a progress bar up to maxWidth. A reached target (including a target of 0, since
        /// the capped total is then 0) returns the full width and avoids dividing by zero.
        /// Otherwise 250,000 of 1,000,000 with maxWidth 400 gives 100, truncated toward zero.
        /// </summary>
        public static int GetTotalEventPointAmountWidth(int maxWidth)
        {
            if(GetTotalEventPoint() >= GetTargetTotalEventPoint())
                return maxWidth;

            var rate = ((double)GetTotalEventPoint()/(double)GetTargetTotalEventPoint());
            return (int)(maxWidth*rate);
        }

        /// <summary>
        /// The raid's point border, or -1 when no raid row was loaded.
        /// </summary>
        public static int GetTargetEventPoint()
        {
            if (TemporaryData.GetInstance().m_coopRaid != null)
            {
                return TemporaryData.GetInstance().m_coopRaid.point_border;
            }
            return -1;
        }
        /// <summary>
        /// Border minus the player's event points, clamped at 0 once the border is passed. The
        /// result is 0 when there is no raid row.
        /// </summary>
        public static int GetRemainingTargetEventPoint()
        {
            int result = 0;
            if (TemporaryData.GetInstance().m_coopRaid != null)
            {
                result = GetTargetEventPoint() - Common.UserEventPoint;
                result = (result < 0) ? 0 : result;
            }
            return result;
        }

        public static List<CoopReward> GetCoopRewardList()
        {
            return TemporaryData.GetInstance().mc_coopRewardList;
        }

        public static CoopReward GetNextCoopReward()
        {
            int idx = UserReleaseCoopRewardsLastIndex;
            List<CoopReward> rewardList = GetCoopRewardList();
            if (rewardList != null && rewardList.Count > idx + 1)
            {
                return rewardList[idx + 1];
            }
            return null;
        }

        /// <summary>
        /// Same walk as the point rewards, but against the capped coop total. It returns -1 for an
        /// empty list and Count - 1 when every reward is reached.
        /// </summary>
        public static int UserReleaseCoopRewardsLastIndex
        {
            get
            {
                List<CoopReward> coopRewardList = GetCoopRewardList();
                if (coopRewardList != null)
                {
                    for (int i = 0; i < coopRewardList.Count; ++i)
                    {
                        if (!coopRewardList[i].IsTermsMeet(GetTotalEventPoint()))
                        {
                            return i - 1;
                        }
                    }
                    return coopRewardList.Count - 1;
                }
                return -1;
            }
        }
        /// <summary>
        /// Points still needed for the next coop reward, or 0 when all are reached. The next reward
        /// is the first whose threshold exceeds the capped total, so the unsigned difference stays
        /// positive.
        /// </summary>
        public static ulong GetRemainingNextRewardPoint()
        {
            ulong result = 0;
            CoopReward nextReward = GetNextCoopReward();
            if (nextReward != null)
            {
                result = nextReward.point_range - GetTotalEventPoint();
            }
            return result;
        }

        public static int RewardIndex
        {
            get
            {
                return UserStatus.GetInstance().playerState.eventCoopRewardIndex;
            }
        }  
    }

    public class TicketData
    {
        public string aliasName;
        public string iconNameF;
        public string iconName;
    }

    /// <summary>
    /// Small helpers; the two cache methods let code outside this class refresh or discard
    /// TemporaryData.
    /// </summary>
    public class Utill
    {
        /// <summary>
        /// The ticket icon name prefix is simply the manager id as text.
        /// </summary>
        public static string ManagerMstID2TicketIconNamePrefix(int mstId)
        {
            return mstId.ToString();
        }

        /// <summary>
        /// Calling GetInstance is enough to refresh: it reloads only if the cache is missing or
        /// belongs to another event.
        /// </summary>
        public static void UpdateTemporaryData()
        {
            TemporaryData.GetInstance();
        }

        /// <summary>
        /// Forces a full reload on the next access, even when the event id has not changed.
        /// </summary>
        public static void ClearTemporaryData()
        {
            TemporaryData.Clear();
        }
    }

    /// <summary>
    /// Common shape of PointReward, RankingReward and StoryContents, so reward lists can be
    /// displayed the same way. CoopReward has matching methods but takes a ulong and does not
    /// implement this interface.
    /// </summary>
    public interface RewardIF
    {
        bool IsTermsMeet(int num);
        string GetRewardTermsLabel();
        List<AssetData.Asset> GetRewardList();
    }



    /// <summary>
    /// A point-threshold reward. index is its position after sorting and point_range is the minimum
    /// total points needed.
    /// </summary>
    public class PointReward : RewardIF
    {
        public int index;
        public int point_range;
        public List<AssetData.Asset> rewardList;

        /// <summary>
        /// Reached once the total equals or exceeds the threshold; 500 points meets a 500
        /// threshold.
        /// </summary>
        public bool IsTermsMeet(int num)
        {
            return point_range <= num;
        }

        /// <summary>
        /// A threshold of 500 gives "500pt".
        /// </summary>
        public string GetRewardTermsLabel()
        {
            return point_range + "pt";
        }

        public List<AssetData.Asset> GetRewardList()
        {
            return rewardList;
        }
    }

    /// <summary>
    /// A ranking band reward; index is its position after sorting within its own (point or vote)
    /// list.
    /// </summary>
    public class RankingReward : RewardIF
    {
        public int index;
        public int high_range;
        public int low_range;
        public List<AssetData.Asset> rewardList;

        /// <summary>
        /// Both bounds are inclusive, so with low 11 and high 50, ranks 11, 30 and 50 qualify and
        /// rank 51 does not.
        /// </summary>
        public bool IsTermsMeet(int num)
        {
            return high_range >= num && num >= low_range;
        }

        public string GetRewardTermsLabel()
        {
            return low_range + "～" + high_range + "位";
        }

        public List<AssetData.Asset> GetRewardList()
        {
            return rewardList;
        }
    }

    /// <summary>
    /// A coop threshold reward using ulong so it can hold large shared totals.
    /// </summary>
    public class CoopReward
    {
        public int index;
        public ulong point_range;
        public List<AssetData.Asset> rewardList;
                
        /// <summary>
        /// The threshold is compared with Coop.GetTotalEventPoint(), the capped coop total, so the
        /// result matches what UserReleaseCoopRewardsLastIndex passes in.
        /// </summary>
        public bool IsTermsMeet(ulong num)
        {
            bool result = (point_range <= Coop.GetTotalEventPoint()) ? true : false;

            return result;
        }

        /// <summary>
        /// Formats the threshold with group separators and no decimals, so 1234567 becomes
        /// "1,234,567" in a culture that uses commas.
        /// </summary>
        public string GetRewardTermsLabel()
        {
            return string.Format("{0:#,0}", point_range);
        }

        public List<AssetData.Asset> GetRewardList()
        {
            return rewardList;
        }
    }

    /// <summary>
    /// One unlockable drama entry. point_range is the threshold from its clear terms,
    /// story_event_mst_id is the single story it unlocks, and rewardList holds its clear rewards;
    /// the last entry also receives the completion reward.
    /// </summary>
    public class StoryContents : RewardIF
    {
        public int                  eventStoryContentsMstID;
        public int                  index;
        public int                  point_range;
        public int                  unlock_drama_mst_id;
        public List<int>            term_story_event_mst_id = new List<int>(); // 開放のための条件となる話
        public int                  story_event_mst_id;     // 開放する話
        public List<AssetData.Asset> rewardList = new List<AssetData.Asset>();

        /// <summary>
        /// Resolves the story master row through MasterStatus on every access rather than storing
        /// it.
        /// </summary>
        public MasterData.StoryEvent story_event { get { return MasterStatus.GetInstance().GetStoryEvent(story_event_mst_id); } }

        public bool IsTermsMeet(int num)
        {
            return point_range <= num;
        }

        /// <summary>
        /// The label is the same fixed text for every story entry and does not show point_range.
        /// </summary>
        public string GetRewardTermsLabel()
        {
            return "エンディングドラマを読破";
        }

        public List<AssetData.Asset> GetRewardList()
        {
            return rewardList;
        }
    }
}
