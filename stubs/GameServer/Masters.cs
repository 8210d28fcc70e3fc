// Stand-in for the game server: the master tables, built as the client's own MasterData records from Content and sent in the compact {k, v} form MasterManager decodes, with the version master over them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using static GameServer.Content;
using M = MasterManager.MASTER_TYPE;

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
        public const string Past = "2015-01-01 00:00:00", Future = "2037-12-31 23:59:59";

        public readonly SortedDictionary<int, Table> Tables = new SortedDictionary<int, Table>();
        // The version master's own revision (its row id 1), which the client sends back as version_mst_revision.
        public int Revision => Tables[1].Revision;

        // One table from the client's record objects: every public field a column, every cell a string. Records are
        // active, and those with a period run from Past to Future unless they give their own.
        void Add<T>(M type, IEnumerable<T> rows)
        {
            var t = new Table { Name = type.ToString() };
            var fields = new List<FieldInfo>();
            foreach (var f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type ft = f.FieldType;
                if (fields.Any(x => x.Name == f.Name) || !(ft.IsPrimitive || ft.IsEnum || ft == typeof(string) || ft == typeof(decimal))) continue;
                fields.Add(f);
                t.K.Add(f.Name);
            }
            foreach (T row in rows)
            {
                if (row is MasterBase.ActiveTime at) { at.start_date ??= Past; at.end_date ??= Future; at.follow_date ??= at.end_date; }
                t.V.Add(fields.Select(f => f.Name == "active_flg" ? "1" : Cell(f.GetValue(row))).ToList());
            }
            t.Revision = Hash(string.Join("|", t.K) + string.Concat(t.V.Select(v => "|" + string.Join(",", v))));
            Tables[(int)type] = t;
        }

        static string Cell(object v) => v switch
        {
            null => "",
            bool b => b ? "1" : "0",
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

        // The reply of common/get_master_recode for one table: {k, v}, or the rows as objects when is_array is 0.
        public object Reply(int id, bool isArray)
        {
            if (!Tables.TryGetValue(id, out var t)) throw ApiError.Bad("unknown master " + id);
            if (isArray) { var a = new MasterManager.MasterDataArray(); a.k.AddRange(t.K); a.v.AddRange(t.V); return a; }
            return Api.L(t.V.Select(row => { var h = new Hashtable(); for (int i = 0; i < t.K.Count; i++) h[t.K[i]] = row[i]; return h; }));
        }

        public Masters(string contents)
        {
            // Blank placeholder files for every CPK and asset bundle the tables name (a musical's CPKs hold its sound and chart); a CPK's sum is the byte sum of its file.
            var sums = new Dictionary<string, long>();
            foreach (var (name, stage) in Cpks) sums[name] = name == ScriptCpk ? StoryApi.WriteScriptCpk(Path.Combine(contents, "cpk/Android/" + name + ".cpk")) : Placeholder(contents, "cpk/Android/" + name + ".cpk", MusicalApi.Cpk(name));
            foreach (var (name, cpk) in MusicalApi.SoloVoiceCpks) Placeholder(contents, "cpk/Android/" + name + ".cpk", cpk);
            foreach (var name in Bundles) Placeholder(contents, "AssetBundles/Android/" + name + ".unity3d");
            var levels = Enumerable.Range(1, LevelCap);

            Add(M.COMMON_NG_WORD, NgWords.Select((w, i) => new MasterData.NgWord { id = i + 1, word = w, type = 1 }));
            Add(M.SERIES_MST, new[] { 1, 2 }.Select(s => new MasterData.SeriesMst { series_mst_id = s, name = "Series " + s, bonus_position = s, show_priority = s }));
            Add(M.CARD_MST, CardIds.Concat(PrivateCards).Select(c => new MasterData.CardMst
            {
                card_mst_id = c, name = Cast[CardChara(c)], sub_name = Awakened(c) ? "Awakened" : Rarity(c) == 2 ? "Spotlight" : "Debut", image = c.ToString(),
                rarity = Rarity(c), awake = Awakened(c) ? (int)CardData.AWAKE_STATE.AWAKE : (int)CardData.AWAKE_STATE.NONE, attribute = Attribute(c), character_mst_id = CardChara(c), card_group_mst_id = CardChara(c),
                dress_group_mst_id = CardChara(c), series_mst_id = Series(CardChara(c)), def_toughness = Toughness(c, 1), def_performance = Performance(c, 1),
                max_toughness = Toughness(c, MaxLevel(c)), max_performance = Performance(c, MaxLevel(c)), price_point = SellPrice(c), merg_exp = 100 * Rarity(c),
                max_level = MaxLevel(c), max_kizuna = 100, grow_type = MaxLevel(c), awaking_id = CardKind(c) == 1 ? AwakeCard(CardChara(c)) : 0,
                awaking_original_id = Awakened(c) ? BaseCard(CardChara(c)) : c, story_newbie_mst_id = NewbieStory(CardChara(c)), story_member_mst_id = MemberStory(CardChara(c)),
                combine_group_mst_id = 1, combine_index = CardKind(c), card_type = 0, deck_image = "card_bg_" + c, copyright_group_mst_id = 1,
                skill_voice_id = CardChara(c), stock_flg = true, album_disp_flg = true,
            }));
            // Grow type = the card's max level; stats grow in even steps (percent of the way to max), each level needs 20 exp more than the last.
            Add(M.CARD_GROW_TYPE, new[] { 30, 35, 40 }.SelectMany(g => Enumerable.Range(1, 60).Select(l => new MasterData.CardGrowType { grow_type = g, level = l,
                toughness = 100f * (l - 1) / (g - 1), performance = 100f * (l - 1) / (g - 1), exp = 20 * (l - 1) })));
            Add(M.CARD_FUTION_SYSTEM, new[] { new MasterData.CardFusionSystem { id = 1, merg_cash_using_flg = true, merg_level_up_cash_base = 10, merg_attribute_exp_bonus = 1.5f,
                merg_result_success = 80, merg_result_great = 15, merg_result_perfect = 5, merg_bonus_success = 1, merg_bonus_great = 1.5f, merg_bonus_perfect = 2,
                awake_cash_using_flg = true, awake_level_up_cash_base = 100, awake_level_up_exp_base = 1 } });
            Add(M.CARD_COMBINE_GROUP, new[] { new MasterData.CardCombineGroup { group_mst_id = 1, name = "Trio", num = 3 } });
            Add(M.CARD_COPYRIGHT_GROUP, new[] { new MasterData.CardCopyrightGroup { group_mst_id = 1, name = "(c) stand-in" } });
            var revol = new MasterData.CardRevolMst { awaking_original_id = BaseCard(1), revol_card_mst_id = RareCard(1), half_index = 15 };
            for (int k = 1; k <= 30; k++) typeof(MasterData.CardRevolMst).GetField("kizuna_" + k).SetValue(revol, k * 10);
            Add(M.CARD_REVOL_MST, PrivateCards.Select(p => { var r = new MasterData.CardRevolMst { awaking_original_id = p, revol_card_mst_id = p, half_index = revol.half_index };
                for (int k = 1; k <= 30; k++) typeof(MasterData.CardRevolMst).GetField("kizuna_" + k).SetValue(r, k * 10); return r; }).Prepend(revol));
            Add(M.CARD_SKILL_MST, CardIds.Concat(PrivateCards).Select(c => new MasterData.CardSkillMst { card_skill_mst_id = c, card_mst_id = c, card_skill_detail_mst_id = SkillDetail(c), priority = 1 }));
            Add(M.CARD_SKILL_DETAIL, Enumerable.Range(1, Skills.Length - 1).Select(d => new MasterData.CardSkillDetail { card_skill_detail_mst_id = d, name = Skills[d], max_lv = 10,
                type = d, value = SkillValue(d), count = 3, target_terms_mst_id = d, proc_terms_mst_id = d, continue_terms_mst_id = d, grow_value_max = 10, text = Skills[d] }));
            Add(M.CARD_SKILL_GROW_TYPE, new[] { 1, 2 }.SelectMany(r => Enumerable.Range(1, 10).Select(l => new MasterData.CardSkillGrowType { rarity = r, level = l, grow = 1 + 0.05f * (l - 1) })));
            Add(M.CARD_LEADER_SKILL_MST, CardIds.Where(c => LeaderSkillDetail(c) > 0).Select(c => new MasterData.CardLeaderSkillMst { leader_skill_mst_id = c, card_mst_id = c,
                leader_skill_detail_mst_id = LeaderSkillDetail(c), priority = 1 }));
            Add(M.CARD_LEADER_SKILL_DETAIL, Enumerable.Range(1, LeaderSkills.Length - 1).Select(d => new MasterData.CardLeaderSkillDetail { leader_skill_detail_mst_id = d,
                name = LeaderSkills[d], type = d, value = 1.1, target_terms_mst_id = d, proc_terms_mst_id = d, text = LeaderSkills[d] }));
            Add(M.CARD_COMMON_SYSTEM_MST, new[] { new MasterData.CardCommonSystemMst { id = 1, card_buy_limit = 10, limit_break_max = 4, limit_break_n_add_level = 5,
                limit_break_r_add_level = 5, limit_break_sr_add_level = 5, limit_break_ur_add_level = 5 } });
            Add(M.THEATRE_AVATAR_MST, Avatars.Select(a => new MasterData.TheatreAvatarMst { theatre_avatar_mst_id = a.id, name = a.name, unityasset = "avatar_" + a.id, text = a.name,
                type = a.place, position = a.place, price = Math.Max(0, a.price), jewel = Math.Max(0, -a.price), series_mst_id = 1, priority = a.id, main_terms_mst_id = 1, sale_flg = true }));
            Add(M.THEATRE_AVATAR_TERMS, new[] { new MasterBase.Terms { terms_mst_id = 1 } });
            Add(M.BACKSTAGE_PRESENT_MST, Gifts.Select(g => new MasterData.BackstagePresentMst { backstage_present_mst_id = g.id, name = g.name, image = "present_" + g.id,
                flavor_text = g.name, price = g.price, lovely = g.lovely, priority = g.id, sale_flg = true }));
            Add(M.USER_DATA_SYSTEM, new[] { new MasterData.UserDataSystem { id = 1, level_limit = LevelCap, card_limit = ShopApi.CardLimit, friend_limit = FriendMax(LevelCap),
                stamina_recover_time = StaminaHealSec, stamina_heal_jewel_num = UserApi.HealJewel, tension_limit = TensionLimit, tension_used = TensionUsed, present_limit = 300,
                add_card_having_price = ShopApi.CardBoxPrice, add_card_having_num = ShopApi.CardBoxStep } });
            Add(M.USER_DATA_LV, levels.Select(l => new MasterData.UserDataLv { lv = l, exp = LevelExp(l), stamina_max = StaminaMax(l), friend_max = FriendMax(l), card_max = CardMax,
                spectator_max = 10, emotional_max = 1000 }));
            Add(M.PERFORM_MST, MusicalGroups.SelectMany(g => MusicalRanks.SelectMany(r => MusicalSegments.Select(sg => MusicalApi.Mst(g, r, sg)))));
            Add(M.PERFORM_SYSTEM, new[] { new MasterData.PerformSystem { id = 1, other_friend_actor_max = 10, same_attribute_num = 3, search_between_level = 5,
                appear_friend_gacha_point = 10, appear_other_gacha_point = 5, appear_used_gacha_point = 5, appear_used_reward_count_max = 3, default_mc_voice_id = 1 } });
            Add(M.PERFORM_MUSICAL_GROUP, MusicalGroups.Select(MusicalApi.Group));
            Add(M.PERFORM_DRESS_BONUS, Enumerable.Range(1, 7).Select(n => new MasterData.PerformDressBonus { num = n, bonus = 5 * n }));
            Add(M.PERFORM_PUBLICLY_MC_CARD, MusicalGroups.Select(g => new MasterData.PerformPubliclyMcCard { sound_cpk = SoundCpk(g), card_mst_id = RareCard(g - 1000), mc_voice_id = MusicalApi.SoloVoice(g) }));
            Add(M.PERFORM_TENSION, Enumerable.Range(1, 3).Select(MusicalApi.Tension));
            Add(M.PERFORM_PUBLICLY_COMBO_REWARD_BOOST, new[] { new MasterData.PerformPubliclyComboRewardBoost { id = 1, group_id = 1, perform_publicly_group_mst_id = FirstGroup,
                asset_id = JewelFree, asset_type = AssetItem, up_combo_flg = 1 } });
            Add(M.PERFORM_PUBLICLY_COMBO_REWARD_RATE, new[] { new MasterData.PerformPubliclyComboRewardRate { id = 1, card_id = RareCard(1), combo_reward_boost_id = 1, rate = 1.5f } });
            Add(M.STORY_NEWBIE, CastIds.Select(c => Story(new MasterData.StoryNewbie { character_mst_id = c }, NewbieStory(c), "Debut of " + Cast[c])));
            Add(M.STORY_MEMBER, CastIds.Select(c => Story(new MasterData.StoryMember { character_mst_id = c, card_group_mst_id = c }, MemberStory(c), Cast[c] + "'s day")));
            Add(M.STORY_LOVELY, CastIds.Select(c => Story(new MasterData.StoryLovely { character_mst_id = c }, LovelyStory(c), "With " + Cast[c])));
            Add(M.STORY_EVENT, EventStories.Select((s, i) => Story(new MasterData.StoryEvent { event_mst_id = EventId }, s, "Festival " + (i + 1))));
            Add(M.STORY_CLEAR_REWARD, new[] { new MasterData.StoryClearReward { story_clear_reward_mst_id = StoryReward, asset_type = AssetItem, asset_id = JewelFree, asset_num = StoryRewardNum } });
            Add(M.SKILL_TERMS_CONTINUE, Enumerable.Range(1, 3).Select(i => new MasterData.SkillContinueTerms { terms_mst_id = i, type_1 = i, value_1 = 10 * i }));
            Add(M.SKILL_TERMS_PROC, Enumerable.Range(1, 3).Select(i => new MasterData.SkillProcTerms { terms_mst_id = i, type_1 = i, value_1 = 10 * i }));
            Add(M.SKILL_TERMS_TARGET, Enumerable.Range(1, 3).Select(i => new MasterData.SkillTargetTerms { terms_mst_id = i, type_1 = i, value_1 = 10 * i }));
            Add(M.CHARACTER_LOVELY, CastIds.SelectMany(c => Enumerable.Range(1, CharacterApi.LovelyLvMax).Select(l => new MasterData.CharacterLovely { character_mst_id = c, level = l,
                exp = CharacterApi.LovelyExp(l), story_mst_id = l == 2 ? LovelyStory(c) : 0 })));
            Add(M.CPK_FILE_VERSION, Cpks.Select((f, i) => new MasterData.CpkVersion { id = i + 1, cpk_file_name = f.name, download_stage = f.stage, bind_on_stage = true, priority = i + 1, sum = sums[f.name] }));
            Events();
            Add(M.USER_AGREE_MST, new[] { 1, 2, 3 }.Select(i => new MasterData.UserAgree { id = i, name = "Fan of " + Cast[i], character_mst_id = i, rarity = i }));
            Add(M.ASSET_MST, Items.Select((it, i) => new MasterData.AssetMst { asset_id = it.id, type = it.type, count_group = it.id, name = it.name, internal_name = "item_" + it.id,
                description = it.name, image = "item_s_" + it.id, value = it.value, max_count = 9999, unit = it.unit, priority = i + 1, list_used_flg = true }));
            Add(M.COLLECTION_TREE_MST, CollectionAssets.Select((a, i) => new MasterData.CollectionTreeMst { collection_tree_mst_id = i + 1, tree_index = i + 1,
                line_child_right = i < CollectionAssets.Length - 1 ? i + 2 : 0, line_parent_left = i, parent_left = i, group_id = 1, group_id_index = 1, disp_type = 0,
                key_lock_type_id_1 = i > 0 ? AssetItem : 0, key_lock_id_1 = i > 0 ? TreeKey : 0, key_lock_num_1 = i, collection_asset_mst_id = (int)a }));
            Add(M.COLLECTION_TREE_ASSET_MST, CollectionAssets.Select(a => new MasterData.CollectionTreeAssetMst { collection_asset_mst_id = a, type = a == 3 ? (int)ColectionTreeAssetData.COLLECTION_TREE_ASSET_TYPE.OTHER : (int)a, title = "Memory " + a,
                contents1 = "Memory " + a, contents2 = "", asset_name = "collection_" + a, explain = "Memory " + a }));
            Add(M.COMMON_SD_COMMERCIAL_SCRIPT_MST, SdCommercialScript);
            Add(M.COMMON_SOCIAL_CONNECTOR_TEXT_MST, new[] { new MasterData.SnsCommentMst { id = 1, scene_id = 1, common_text = "Playing now", ios_text = "", android_text = "" } });
            Add(M.HOME_FRAME_MST, new[] { 1, 2 }.Select(f => new MasterData.HomeFrameMst { id = f, type = f, name = "Frame " + f, unityasset = FrameAsset(f), flavor_text = "Frame " + f }));
            Add(M.TAPGAME_MST, new[] { MusicalApi.TapGame });

            // The version master lists every table with the revision of its content; its own row (id 1) carries the revision of them all.
            int all = Hash(string.Join(",", Tables.Select(t => t.Key + ":" + t.Value.Revision)));
            Add(M.VERSION_MASTER, new[] { new MasterData.VersionMaster { id = 1, name = M.VERSION_MASTER.ToString(), revision = all } }
                .Concat(Tables.Select(t => new MasterData.VersionMaster { id = t.Key, name = t.Value.Name, revision = t.Value.Revision })).ToList());
            Tables[1].Revision = all;
        }

        // The events: one running event of each kind the code handles (EventApi.Kinds, ids 1..4), each with its point, ranking and
        // story rewards and a point boost. Point rewards are three steps (EventApi.Steps); ranks 1, 2-10 and 11-100 are rewarded.
        void Events()
        {
            var kinds = EventApi.Kinds;
            Add(M.EVENT_MANAGER, kinds.Select((k, i) => new MasterData.EventManager { id = i + 1, config_type = (int)k, config_mst_id = i + 1, index = i + 1,
                title = k + " Festival", img = "event_0" + (i + 1), text = k + " Festival", event_point_magni = 100, event_item_magni = 100 }));
            Add(M.EVENT_POINT_REWARD_DROP, kinds.SelectMany((k, i) => EventApi.Steps.Select((p, j) => new MasterData.EventPointRewardDrop { id = i * 10 + j + 1,
                manager_mst_id = i + 1, index = j + 1, point_range = p, reward_item_mst_id = j + 1 })));
            Add(M.EVENT_POINT_REWARD_ITEM, EventApi.Steps.Select((p, j) => new MasterData.EventPointRewardItem { id = j + 1, asset_type_1 = j == 2 ? AssetCard : AssetItem,
                asset_id_1 = j == 2 ? RareCard(3) : j == 1 ? HealItem : JewelFree, asset_num_1 = j == 0 ? 10 : 1 }));
            var ranks = new[] { (1, 1), (2, 10), (11, 100) };
            // Each event ranks its players by points; the score event (id 1) also ranks the characters by the votes they are given.
            var rankings = kinds.Select((k, i) => (ev: i + 1, type: EventDataAccessor.RankingType.EVEMT_POINT)).Append((ev: 1, type: EventDataAccessor.RankingType.VOTE_POINT));
            Add(M.EVENT_RANKING_REWARD_RANGE, rankings.SelectMany((x, i) => ranks.Select((r, j) => new MasterData.EventRankingRewardRange { id = i * 10 + j + 1,
                manager_mst_id = x.ev, ranking_type = (int)x.type, index = j + 1, rank_min = r.Item1, rank_max = r.Item2,
                reward_item_mst_id = j + 1, reward_agree_mst_id = j == 0 ? 1 : 0 })));
            Add(M.EVENT_RANKING_REWARD_ITEM, ranks.Select((r, j) => new MasterData.EventRankingRewardItem { id = j + 1, asset_type_1 = AssetItem, asset_id_1 = JewelFree, asset_num_1 = 100 / (j + 1) }));
            Add(M.EVENT_RANKING_REWARD_AGREE, new[] { new MasterData.EventRankingRewardAgree { id = 1, user_agree_mst_id_1 = 1 } });
            var rank = EventApi.RankMagni;
            Add(M.EVENT_BATTLE_CONFIG, new[] { new MasterData.EventBattleConfig { id = 1, point_name = "Battle pt", point_unityasset = "event_pt_01", point_send_num = 1, item_name = "Cheer",
                point_rank_d_magni = rank[0], point_rank_c_magni = rank[1], point_rank_b_magni = rank[2], point_rank_a_magni = rank[3], point_rank_s_magni = rank[4],
                item_unityasset = "event_item_01", item_send_num = 1, random_jacket_unityasset = "jacket_01", active_user_ranking_flg = true, active_char_ranking_flg = true } });
            Add(M.EVENT_STORY_CONFIG, new[] { 2, 3 }.Select(c => new MasterData.EventStoryConfig { id = c, point_name = "Festival pt", point_unityasset = "event_pt_01", point_send_num = 1,
                point_rank_d_magni = rank[0], point_rank_c_magni = rank[1], point_rank_b_magni = rank[2], point_rank_a_magni = rank[3], point_rank_s_magni = rank[4],
                complete_reward_mst_id = 1, active_ranking_flg = true }));
            // The drama event's stories open at points (terms 9000) and in order (3013 names the story read before); reading one is its clear.
            Add(M.EVENT_STORY_CONTENTS, EventStories.Select((s, i) => new MasterData.EventStoryContents { id = i + 1, config_mst_id = 2, index = i + 1, before_contents_mst_id = i,
                after_contents_mst_id = i + 1 < EventStories.Length ? i + 2 : 0, clear_reward_mst_id = 1, clear_unlock_mst_id = i + 1, clear_terms_mst_id = i + 1 }));
            Add(M.EVENT_STORY_CLEAR_REWARD, new[] { new MasterData.EventStoryClearReward { id = 1, asset_type_1 = AssetItem, asset_id_1 = JewelFree, asset_num_1 = 5 } });
            Add(M.EVENT_STORY_CLEAR_UNLOCK, EventStories.Select((s, i) => new MasterData.EventStoryClearUnlock { terms_mst_id = i + 1, type_1 = 3003, value_1 = s }));
            Add(M.EVENT_STORY_CLEAR_TERMS, EventStories.Select((s, i) => new MasterData.EventStoryClearTerms { terms_mst_id = i + 1, type_1 = 9000, value_1 = EventApi.Steps[0] * i,
                type_2 = i > 0 ? 3013 : 0, value_2 = i > 0 ? EventStories[i - 1] : 0 }));
            Add(M.EVENT_POINT_BOOST_MANAGER, kinds.Select((k, i) => new MasterData.EventPointBoostManager { id = i + 1, event_manager_mst_id = i + 1, boost_group_mst_id = 1, point = EventApi.Boost,
                ticket = EventApi.TicketBoost, limit = 3, minutes = 30 }));
            Add(M.EVENT_SPECIAL_EFFECT_CARD, kinds.Select((k, i) => new MasterData.EventSpecialEffectCard { id = i + 1, manager_mst_id = i + 1, card_mst_id = RareCard(1), score_magni = 1.2f,
                point_magni = 1.5f, ticket_magni = 1, show_gacha_flg = true }));
            Add(M.EVENT_COOP_CONFIG, new[] { new MasterData.EventCoopConfig { id = 4, point_name = "Coop pt", point_unityasset = "event_pt_01", point_asset_type = AssetItem,
                point_asset_id = JewelFree, active_ranking_flg = true } });
            Add(M.EVENT_COOP_RAID_MST, new[] { new MasterData.EventCoopRaidMst { id = 4, manager_mst_id = 4, point_max = EventApi.CoopGoal, point_border = 100, person_max = 4,
                battle_time = 120, encount_max = 3, encount_percent = 50, reward_type = 1, reward_mst_id = 1 } });
            Add(M.EVENT_COOP_REWARD_DROP, EventApi.Steps.Select((p, j) => new MasterData.EventCoopRewardDrop { id = j + 1, group_mst_id = 4, index = j + 1, point_range = (ulong)p * 10,
                reward_item_mst_id = 1 }));
            Add(M.EVENT_COOP_REWARD_ITEM, new[] { new MasterData.EventCoopRewardItem { id = 1, asset_type_1 = AssetItem, asset_id_1 = JewelFree, asset_num_1 = 5 } });
        }

        static T Story<T>(T s, int id, string title) where T : MasterBase.DramaMst
        {
            s.story_mst_id = id; s.unityasset = "story_" + id; s.index = 1; s.title = title; s.thumbnail = "story_" + id; s.flavor_text = title;
            s.clear_reward_mst_id = StoryReward; s.unlock_list_active_flg = 1;
            return s;
        }

        static long Placeholder(string root, string rel, byte[] content = null)
        {
            string path = Path.Combine(root, rel);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (content != null || !File.Exists(path)) File.WriteAllBytes(path, content ?? Array.Empty<byte>());
            return File.ReadAllBytes(path).Sum(b => (long)b);
        }
    }
}
