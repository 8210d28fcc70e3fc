// Stand-in for the game server: the master tables, generated from Content in the compact {k, v} form MasterManager decodes, with the version master over them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using static GameServer.Content;

namespace GameServer
{
    public sealed class Table
    {
        public string Name;
        public readonly List<string> K = new List<string>();
        public readonly List<List<string>> V = new List<List<string>>();
        public int Revision;
    }

    public sealed class Masters
    {
        public const string Past = "2015-01-01 00:00:00", Future = "2037-12-31 23:59:59", EventEnd = "2015-01-31 23:59:59";
        /// <summary>Booleans travel as strings in the master rows like every other cell.</summary>
        public static string B(bool b) => b ? "1" : "0";

        public readonly SortedDictionary<int, Table> Tables = new SortedDictionary<int, Table>();
        /// <summary>The version master's own revision (its row id 1), which the client sends back as version_mst_revision.</summary>
        public int Revision => Tables[1].Revision;

        static List<object> R(params object[] kv) => kv.ToList();

        void Add(int id, string name, string clientType, IEnumerable<List<object>> rows)
        {
            var t = new Table { Name = name };
            var list = rows.ToList();
            foreach (var r in list) for (int i = 0; i < r.Count; i += 2) if (!t.K.Contains((string)r[i])) t.K.Add((string)r[i]);
            // The other public fields of the client's record class get its own initial values (null strings become
            // empty, dates a valid date), so every row decodes into a complete record.
            var type = Type.GetType(clientType + ", Game");
            object blank = type == null ? null : Activator.CreateInstance(type);
            var extra = new Dictionary<string, string>();
            foreach (var f in type?.GetFields(BindingFlags.Public | BindingFlags.Instance) ?? new FieldInfo[0])
            {
                Type ft = Nullable.GetUnderlyingType(f.FieldType) ?? f.FieldType;
                if (t.K.Contains(f.Name) || extra.ContainsKey(f.Name) || !(ft.IsPrimitive || ft.IsEnum || ft == typeof(string) || ft == typeof(decimal))) continue;
                object v = f.GetValue(blank);
                extra[f.Name] = f.Name == "active_flg" ? B(true) : f.Name.EndsWith("_date") && v == null ? (f.Name == "start_date" ? Past : Future) : Cell(v);
            }
            t.K.AddRange(extra.Keys);
            foreach (var r in list)
            {
                var cells = t.K.Select(k => extra.TryGetValue(k, out var d) ? d : "").ToList();
                for (int i = 0; i < r.Count; i += 2) cells[t.K.IndexOf((string)r[i])] = Cell(r[i + 1]);
                t.V.Add(cells);
            }
            t.Revision = Hash(string.Join("|", t.K) + string.Concat(t.V.Select(v => "|" + string.Join(",", v))));
            Tables[id] = t;
        }

        /// <summary>Cells are re-printed unescaped by the client, so quotes and backslashes are kept out of them.</summary>
        static string Cell(object v) => v switch
        {
            null => "",
            bool b => B(b),
            string s => s.Replace("\"", "'").Replace("\\", "/"),
            Enum e => Convert.ToInt64(e).ToString(CultureInfo.InvariantCulture),
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => v.ToString()
        };

        static int Hash(string s)
        {
            uint h = 2166136261;
            foreach (char c in s) h = (h ^ c) * 16777619;
            return (int)(h & 0x7fffffff);
        }

        /// <summary>The reply of common/get_master_recode for one table: {k, v}, or the rows as objects when is_array is 0.</summary>
        public object Reply(int id, bool isArray)
        {
            if (!Tables.TryGetValue(id, out var t)) throw ApiError.Bad("unknown master " + id);
            if (isArray) return Api.H("k", Api.L(t.K), "v", Api.L(t.V.Select(Api.L)));
            return Api.L(t.V.Select(row => { var h = new Hashtable(); for (int i = 0; i < t.K.Count; i++) h[t.K[i]] = row[i]; return h; }));
        }

        public Masters(string contents)
        {
            // Blank placeholder files for every CPK and asset bundle the tables name; a CPK's sum is the byte sum of its file.
            var sums = new Dictionary<string, long>();
            foreach (var (name, stage) in Cpks) sums[name] = Placeholder(contents, "cpk/Android/" + name + ".cpk");
            foreach (var name in Bundles) Placeholder(contents, "AssetBundles/Android/" + name + ".unity3d");

            Add(1000, "COMMON_NG_WORD", "MasterData+NgWord", NgWords.Select((w, i) => R("id", i + 1, "word", w, "type", 1)));
            Add(1100, "SERIES_MST", "MasterData+SeriesMst", new[] { 1, 2 }.Select(s => R("series_mst_id", s, "name", "Series " + s, "bonus_position", s, "theatre_skill_mst_id", 0, "show_priority", s)));
            Add(10000, "CARD_MST", "MasterData+CardMst", CardIds.Select(c => R(
                "card_mst_id", c, "name", Cast[CardChara(c)], "sub_name", Awakened(c) ? "Awakened" : Rarity(c) == 2 ? "Spotlight" : "Debut", "image", "card_" + c,
                "rarity", Rarity(c), "awake", Awakened(c) ? 2 : 1, "attribute", Attribute(c), "character_mst_id", CardChara(c), "card_group_mst_id", CardChara(c),
                "dress_group_mst_id", CardChara(c), "series_mst_id", Series(CardChara(c)), "def_toughness", Toughness(c, 1), "def_performance", Performance(c, 1),
                "max_toughness", Toughness(c, MaxLevel(c)), "max_performance", Performance(c, MaxLevel(c)), "price_point", SellPrice(c), "price_ticket", 0,
                "merg_exp", 100 * Rarity(c), "max_level", MaxLevel(c), "max_kizuna", 100, "grow_type", 1,
                "awaking_id", CardKind(c) == 1 ? AwakeCard(CardChara(c)) : 0, "awaking_original_id", Awakened(c) ? BaseCard(CardChara(c)) : 0,
                "story_newbie_mst_id", NewbieStory(CardChara(c)), "story_member_mst_id", MemberStory(CardChara(c)), "combine_group_mst_id", 1, "combine_index", CardKind(c),
                "card_type", Awakened(c) ? 4 : 0, "deck_image", "card_m_" + c, "copyright_group_mst_id", 1, "skill_voice_id", CardChara(c), "stock_flg", true, "album_disp_flg", true)));
            Add(10002, "CARD_GROW_TYPE", "MasterData+CardGrowType", Enumerable.Range(1, 40).Select(l => R("grow_type", 1, "level", l, "toughness", 3 * (l - 1), "performance", 4 * (l - 1), "exp", 10 * (l - 1) * l)));
            Add(10004, "CARD_FUTION_SYSTEM", "MasterData+CardFusionSystem", new[] { R("id", 1, "merg_cash_using_flg", true, "merg_level_up_cash_base", 10, "merg_attribute_exp_bonus", 1.5,
                "merg_result_success", 80, "merg_result_great", 15, "merg_result_perfect", 5, "merg_bonus_success", 1, "merg_bonus_great", 1.5, "merg_bonus_perfect", 2,
                "awake_cash_using_flg", true, "awake_level_up_cash_base", 100, "awake_level_up_exp_base", 1) });
            Add(10005, "CARD_COMBINE_GROUP", "MasterData+CardCombineGroup", new[] { R("group_mst_id", 1, "name", "Trio", "num", 3) });
            Add(10006, "CARD_COPYRIGHT_GROUP", "MasterData+CardCopyrightGroup", new[] { R("group_mst_id", 1, "name", "(c) stand-in") });
            Add(10600, "CARD_REVOL_MST", "MasterData+CardRevolMst", new[] { R(new object[] { "awaking_original_id", BaseCard(1), "revol_card_mst_id", RareCard(1), "half_index", 15 }
                .Concat(Enumerable.Range(1, 30).SelectMany(k => new object[] { "kizuna_" + k, k * 10 })).ToArray()) });
            Add(10100, "CARD_SKILL_MST", "MasterData+CardSkillMst", CardIds.Select(c => R("card_skill_mst_id", c, "card_mst_id", c, "card_skill_detail_mst_id", SkillDetail(c), "priority", 1)));
            Add(10101, "CARD_SKILL_DETAIL", "MasterData+CardSkillDetail", Skills.Skip(1).Select((n, i) => R(
                "card_skill_detail_mst_id", i + 1, "name", n, "max_lv", 10, "type", i + 1, "value", SkillValue(i + 1), "count", 3, "target_terms_mst_id", i + 1,
                "proc_terms_mst_id", i + 1, "continue_terms_mst_id", i + 1, "grow_value_max", 10, "text", n)));
            Add(10102, "CARD_SKILL_GROW_TYPE", "MasterData+CardSkillGrowType", new[] { 1, 2 }.SelectMany(r => Enumerable.Range(1, 10).Select(l => R("card_type", 0, "rarity", r, "level", l, "grow", 1 + 0.05 * (l - 1)))));
            Add(10400, "CARD_LEADER_SKILL_MST", "MasterData+CardLeaderSkillMst", CardIds.Where(c => LeaderSkillDetail(c) > 0).Select(c => R("leader_skill_mst_id", c, "card_mst_id", c, "leader_skill_detail_mst_id", LeaderSkillDetail(c), "priority", 1)));
            Add(10401, "CARD_LEADER_SKILL_DETAIL", "MasterData+CardLeaderSkillDetail", LeaderSkills.Skip(1).Select((n, i) => R(
                "leader_skill_detail_mst_id", i + 1, "name", n, "type", i + 1, "value", 1.1, "target_terms_mst_id", i + 1, "proc_terms_mst_id", i + 1, "text", n)));
            Add(10500, "CARD_COMMON_SYSTEM_MST", "MasterData+CardCommonSystemMst", new[] { R("id", 1, "card_buy_limit", 10, "limit_break_max", 4, "limit_break_n_add_level", 5,
                "limit_break_r_add_level", 5, "limit_break_sr_add_level", 5, "limit_break_ur_add_level", 5) });
            Add(30000, "THEATRE_AVATAR_MST", "MasterData+TheatreAvatarMst", Avatars.Select(a => R("theatre_avatar_mst_id", a.id, "name", a.name, "unityasset", "avatar_" + a.id,
                "text", a.name, "type", a.place, "price", 0, "jewel", 0, "position", a.place, "theatre_skill_mst_id", 0, "series_mst_id", 1, "priority", a.id,
                "sub_terms_mst_id", 0, "main_terms_mst_id", 1, "sale_flg", true)));
            Add(30002, "THEATRE_AVATAR_TERMS", "MasterBase+Terms", new[] { R("terms_mst_id", 1, "type_1", 0, "value_1", 0) });
            Add(40100, "BACKSTAGE_PRESENT_MST", "MasterData+BackstagePresentMst", Gifts.Select(g => R("backstage_present_mst_id", g.id, "name", g.name, "image", "present_" + g.id,
                "flavor_text", g.name, "price", g.price, "jewel", 0, "tension", 0, "lovely", g.lovely, "priority", g.id, "sub_terms_mst_id", 0, "main_terms_mst_id", 0, "sale_flg", true)));
            Add(50000, "USER_DATA_SYSTEM", "MasterData+UserDataSystem", new[] { R("id", 1, "level_limit", LevelCap, "card_limit", CardMax, "friend_limit", FriendMax(LevelCap),
                "stamina_recover_time", StaminaHealSec, "stamina_heal_jewel_num", 10, "tension_limit", TensionLimit, "tension_used", TensionUsed, "present_limit", 300,
                "add_card_having_price", 10, "add_card_having_num", 5) });
            Add(50100, "USER_DATA_LV", "MasterData+UserDataLv", Enumerable.Range(1, LevelCap).Select(l => R("lv", l, "exp", LevelExp(l), "stamina_max", StaminaMax(l),
                "friend_max", FriendMax(l), "card_max", CardMax, "spectator_max", 10, "emotional_max", 1000, "collection_tree_flg", 0)));
            Add(60000, "PERFORM_MST", "MasterData+PerformMst", MusicalGroups.SelectMany(g => new[] { 1, 2 }.Select(d => R("perform_publicly_mst_id", Perform(g, d), "type", 1,
                "perform_publicly_musical_group_mst_id", g, "title", Musicals[g], "unityasset", "jacket_" + g.ToString("00"), "flavor_text", Musicals[g], "rank", d, "segment", 1,
                "level", 3 * d + g, "attribute", (g % 3) + 1, "cost", 10 * d, "bad_damage_value", 5, "boo_damage_value", 10, "note_max", 100 * d,
                "story_type_1", 1, "story_mst_id_1", MainStories[g - 1], "performance_border_s", 10000 * d, "performance_border_c", 2000 * d, "retry_used_jewel_num", 5))));
            Add(60001, "PERFORM_SYSTEM", "MasterData+PerformSystem", new[] { R("id", 1, "other_friend_actor_max", 10, "same_attribute_num", 3, "search_between_level", 5,
                "appear_friend_gacha_point", 10, "appear_other_gacha_point", 5, "appear_used_gacha_point", 5, "appear_used_reward_count_max", 3, "default_mc_voice_id", 1) });
            Add(60003, "PERFORM_MUSICAL_GROUP", "MasterData+PerformMusicalGroup", MusicalGroups.Select(g => R("group_mst_id", g, "event_type", 0, "name", Musicals[g],
                "rome_name", Musicals[g], "writer", "writer", "composer", "composer", "series_mst_id", Series(g), "sound_cpk", "musical_" + g.ToString("00"),
                "note_cpk", "musical_" + g.ToString("00"), "flavor_text", Musicals[g], "commentary_text", Musicals[g], "vocalist", Cast[g], "index_priority", g,
                "jacket_image", "jacket_" + g.ToString("00"), "bg_image", "jacket_" + g.ToString("00"))));
            Add(60402, "PERFORM_DRESS_BONUS", "MasterData+PerformDressBonus", Enumerable.Range(1, 7).Select(n => R("num", n, "bonus", 5 * n)));
            Add(60500, "PERFORM_PUBLICLY_MC_CARD", "MasterData+PerformPubliclyMcCard", MusicalGroups.Select(g => R("sound_cpk", "musical_" + g.ToString("00"), "card_mst_id", RareCard(g), "mc_voice_id", g)));
            Add(60600, "PERFORM_TENSION", "MasterData+PerformTensionBonus", Enumerable.Range(1, 3).Select(i => R("perform_publicly_tension_bonus_mst_id", i, "effect_text", "Tension x" + (i + 1),
                "effect_type", i, "effect_value", 100 * (i + 1), "cost", i, "image_name", "tension_" + i)));
            Add(60700, "PERFORM_PUBLICLY_COMBO_REWARD_BOOST", "MasterData+PerformPubliclyComboRewardBoost", new[] { R("id", 1, "group_id", 1, "perform_publicly_group_mst_id", 1,
                "asset_id", JewelFree, "asset_type", AssetItem, "up_combo_flg", 1, "up_mc_flg", 0) });
            Add(60701, "PERFORM_PUBLICLY_COMBO_REWARD_RATE", "MasterData+PerformPubliclyComboRewardRate", new[] { R("id", 1, "card_id", RareCard(1), "combo_reward_boost_id", 1, "rate", 1.5) });
            Add(80101, "STORY_NEWBIE", "MasterData+StoryNewbie", CastIds.Select(c => Story(NewbieStory(c), 1, "Debut of " + Cast[c], "character_mst_id", c)));
            Add(80102, "STORY_MEMBER", "MasterData+StoryMember", CastIds.Select(c => Story(MemberStory(c), 1, Cast[c] + "'s day", "character_mst_id", c, "card_group_mst_id", c)));
            Add(80103, "STORY_LOVELY", "MasterData+StoryLovely", CastIds.Select(c => Story(LovelyStory(c), 1, "With " + Cast[c], "character_mst_id", c)));
            Add(80105, "STORY_EVENT", "MasterData+StoryEvent", new[] { Story(EventStory, 1, "Festival", "event_mst_id", EventId) });
            Add(80200, "STORY_CLEAR_REWARD", "MasterData+StoryClearReward", new[] { R("story_clear_reward_mst_id", StoryReward, "asset_type", AssetItem, "asset_id", JewelFree, "asset_num", 5) });
            foreach (var (id, name, type) in new[] { (90000, "SKILL_TERMS_CONTINUE", "SkillContinueTerms"), (90001, "SKILL_TERMS_PROC", "SkillProcTerms"), (90002, "SKILL_TERMS_TARGET", "SkillTargetTerms") })
                Add(id, name, "MasterData+" + type, Enumerable.Range(1, 3).Select(i => R("terms_mst_id", i, "type_1", i, "value_1", 10 * i)));
            Add(100000, "CHARACTER_LOVELY", "MasterData+CharacterLovely", CastIds.SelectMany(c => Enumerable.Range(1, 5).Select(l => R("character_mst_id", c, "level", l,
                "exp", 100 * (l - 1) * l, "story_mst_id", l == 2 ? LovelyStory(c) : 0, "terms_mst_id", 0, "collection_tree_flg", 0))));
            Add(110000, "CPK_FILE_VERSION", "MasterData+CpkVersion", Cpks.Select((f, i) => R("id", i + 1, "cpk_file_name", f.name, "download_stage", f.stage, "bind_on_stage", true, "priority", i + 1, "sum", sums[f.name])));
            Add(120000, "EVENT_MANAGER", "MasterData+EventManager", new[] { R("id", EventId, "config_type", 1, "config_mst_id", 1, "index", 1, "title", "Festival", "img", "event_01",
                "text", "Festival", "event_point_magni", 1, "event_item_magni", 1, "start_date", Past, "end_date", EventEnd, "follow_date", EventEnd) });
            Add(120001, "EVENT_POINT_REWARD_DROP", "MasterData+EventPointRewardDrop", new[] { R("id", 1, "manager_mst_id", EventId, "index", 1, "point_range", 100, "reward_item_mst_id", 1) });
            Add(120002, "EVENT_POINT_REWARD_ITEM", "MasterData+EventPointRewardItem", new[] { R("id", 1, "asset_type_1", AssetItem, "asset_id_1", JewelFree, "asset_num_1", 10) });
            Add(120003, "EVENT_RANKING_REWARD_RANGE", "MasterData+EventRankingRewardRange", new[] { R("id", 1, "manager_mst_id", EventId, "ranking_type", 1, "index", 1, "rank_min", 1,
                "rank_max", 100, "reward_item_mst_id", 1, "reward_agree_mst_id", 1) });
            Add(120004, "EVENT_RANKING_REWARD_ITEM", "MasterData+EventRankingRewardItem", new[] { R("id", 1, "asset_type_1", AssetItem, "asset_id_1", JewelFree, "asset_num_1", 50) });
            Add(120005, "EVENT_RANKING_REWARD_AGREE", "MasterData+EventRankingRewardAgree", new[] { R("id", 1, "user_agree_mst_id_1", 1) });
            Add(120006, "EVENT_STORY_CONFIG", "MasterData+EventStoryConfig", new[] { R("id", 1, "point_name", "Festival pt", "point_unityasset", "event_pt_01", "point_send_num", 1,
                "complete_reward_mst_id", 1, "active_ranking_flg", true) });
            Add(120007, "EVENT_STORY_CONTENTS", "MasterData+EventStoryContents", new[] { 1, 2 }.Select(i => R("id", i, "config_mst_id", 1, "index", i, "before_contents_mst_id", i - 1,
                "after_contents_mst_id", i == 1 ? 2 : 0, "clear_reward_mst_id", 1, "clear_unlock_mst_id", 1, "clear_terms_mst_id", 1)));
            Add(120008, "EVENT_STORY_CLEAR_REWARD", "MasterData+EventStoryClearReward", new[] { R("id", 1, "asset_type_1", AssetItem, "asset_id_1", JewelFree, "asset_num_1", 5) });
            Add(120009, "EVENT_STORY_CLEAR_UNLOCK", "MasterData+EventStoryClearUnlock", new[] { R("terms_mst_id", 1, "type_1", 3003, "value_1", EventStory) });
            Add(120010, "EVENT_STORY_CLEAR_TERMS", "MasterData+EventStoryClearTerms", new[] { R("terms_mst_id", 1, "type_1", 3013, "value_1", EventStory) });
            Add(120011, "EVENT_BATTLE_CONFIG", "MasterData+EventBattleConfig", new[] { R("id", 1, "point_name", "Battle pt", "point_unityasset", "event_pt_01", "point_send_num", 1,
                "item_name", "Cheer", "item_unityasset", "event_item_01", "item_send_num", 1, "random_jacket_unityasset", "jacket_01") });
            Add(120012, "EVENT_POINT_BOOST_MANAGER", "MasterData+EventPointBoostManager", new[] { R("id", 1, "event_manager_mst_id", EventId, "boost_group_mst_id", 1, "point", 1.5,
                "ticket", 1, "limit", 3, "minutes", 30, "start_date", Past, "end_date", EventEnd) });
            Add(120101, "EVENT_SPECIAL_EFFECT_CARD", "MasterData+EventSpecialEffectCard", new[] { R("id", 1, "manager_mst_id", EventId, "card_mst_id", RareCard(1), "score_magni", 1.2,
                "point_magni", 1.5, "ticket_magni", 1, "show_gacha_flg", true, "start_date", Past, "end_date", EventEnd) });
            Add(120501, "EVENT_COOP_CONFIG", "MasterData+EventCoopConfig", new[] { R("id", 1, "point_name", "Coop pt", "point_unityasset", "event_pt_01", "point_asset_type", AssetItem, "point_asset_id", JewelFree) });
            Add(120502, "EVENT_COOP_RAID_MST", "MasterData+EventCoopRaidMst", new[] { R("id", 1, "manager_mst_id", EventId, "point_max", 10000, "point_border", 100, "person_max", 4,
                "battle_time", 120, "encount_max", 3, "encount_percent", 50, "reward_type", 1, "reward_mst_id", 1) });
            Add(120504, "EVENT_COOP_REWARD_DROP", "MasterData+EventCoopRewardDrop", new[] { R("id", 1, "group_mst_id", 1, "index", 1, "point_range", 1000, "reward_item_mst_id", 1) });
            Add(120505, "EVENT_COOP_REWARD_ITEM", "MasterData+EventCoopRewardItem", new[] { R("id", 1, "asset_type_1", AssetItem, "asset_id_1", JewelFree, "asset_num_1", 5) });
            Add(130000, "USER_AGREE_MST", "MasterData+UserAgree", new[] { 1, 2, 3 }.Select(i => R("id", i, "name", "Fan of " + Cast[i], "character_mst_id", i, "rarity", i)));
            Add(140000, "ASSET_MST", "MasterData+AssetMst", Items.Select((it, i) => R("asset_id", it.id, "type", it.type, "count_group", it.id, "name", it.name, "internal_name", "item_" + it.id,
                "description", it.name, "image", "item_s_" + it.id, "value", it.value, "max_count", 9999, "unit", it.unit, "priority", i + 1, "list_used_flg", true)));
            Add(150000, "COLLECTION_TREE_MST", "MasterData+CollectionTreeMst", CollectionAssets.Select((a, i) => R("collection_tree_mst_id", i + 1, "tree_index", i + 1,
                "line_child_right", i < CollectionAssets.Length - 1 ? 1 : 0, "line_parent_left", i > 0 ? 1 : 0, "parent_left", i, "group_id", 1, "group_id_index", i + 1, "disp_type", 1,
                "key_lock_type_id_1", i > 0 ? AssetItem : 0, "key_lock_id_1", i > 0 ? TreeKey : 0, "key_lock_num_1", i, "collection_asset_mst_id", a)));
            Add(150001, "COLLECTION_TREE_ASSET_MST", "MasterData+CollectionTreeAssetMst", CollectionAssets.Select(a => R("collection_asset_mst_id", a, "type", 1, "title", "Memory " + a,
                "contents1", "Memory " + a, "contents2", "", "asset_name", "collection_" + a, "explain", "Memory " + a)));
            Add(160000, "COMMON_SD_COMMERCIAL_SCRIPT_MST", "MasterData+CommonSdCommercialScriptMst", new[] { 1, 2 }.Select(i => R("id", i, "sd_commercial_schedule_id", 1, "index", i, "text", "Line " + i)));
            Add(170000, "COMMON_SOCIAL_CONNECTOR_TEXT_MST", "MasterData+SnsCommentMst", new[] { R("id", 1, "scene_id", 1, "common_text", "Playing now", "ios_text", "", "android_text", "") });
            Add(190000, "HOME_FRAME_MST", "MasterData+HomeFrameMst", new[] { 1, 2 }.Select(f => R("id", f, "type", f, "name", "Frame " + f, "unityasset", FrameAsset(f), "flavor_text", "Frame " + f)));
            Add(200000, "TAPGAME_MST", "MasterData+TapGameMst", new[] { R("id", 1, "ap_magni", 1, "expectation_magni", 1, "score_magni", 1, "exp_magni", 1, "love_leader_magni", 1,
                "love_customer_magni", 1, "gacha_magni", 1, "event_pt_magni", 1, "event_ticket_magni", 1, "combo_1_rate", 30, "combo_2_rate", 20, "combo_3_rate", 10, "solo_rate", 5) });

            // The version master lists every table with the revision of its content; its own row (id 1) carries the revision of them all.
            int all = Hash(string.Join(",", Tables.Select(t => t.Key + ":" + t.Value.Revision)));
            Add(1, "VERSION_MASTER", "MasterData+VersionMaster", new[] { R("id", 1, "name", "VERSION_MASTER", "revision", all, "IsNotUpdate", false) }
                .Concat(Tables.Select(t => R("id", t.Key, "name", t.Value.Name, "revision", t.Value.Revision, "IsNotUpdate", false))).ToList());
            Tables[1].Revision = all;
        }

        static List<object> Story(int id, int index, string title, params object[] more) => R(new object[] { "story_mst_id", id, "unityasset", "story_" + id, "index", index,
            "title", title, "thumbnail", "story_" + id, "flavor_text", title, "clear_reward_mst_id", StoryReward, "unlock_list_active_flg", 1, "unlock_asset_num", 0 }.Concat(more).ToArray());

        static long Placeholder(string root, string rel)
        {
            string path = Path.Combine(root, rel);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (!File.Exists(path)) File.WriteAllBytes(path, Array.Empty<byte>());
            return File.ReadAllBytes(path).Sum(b => (long)b);
        }
    }
}
