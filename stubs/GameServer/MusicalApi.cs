// Stand-in for the game server: musical/* (the musical list with the player's results, boosts, ranking, guest actors, AP spend,
// retry and finish), event_battle/get_battle_user_list and tap_game/*; and the musicals' master rows
// and CPK files (each group's sound CPK lists its streams' lengths, its note CPK holds a chart for each rank and part).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using static GameServer.Api;
using static GameServer.Content;
using Rank = MusicalData.ClearType;

namespace GameServer
{
    public static class MusicalApi
    {
        public const int FirstNote = 2000;

        // One player's results on one musical.
        sealed class Result { public int Plays, Clears, HighScore, TapScore, MaxCombo; public Rank Best; public MusicalData.ComboStatus Combo; }

        // What the server keeps of one player's musicals: results by perform id, the play under way (its AP or ticket rate and what was paid), the main quests cleared.
        sealed class State
        {
            public readonly Dictionary<int, Result> Results = new Dictionary<int, Result>();
            public int Playing, Rate, Paid, NextLog = 1, Quests;
            public string Log;
            public MusicalData.RewardData[] Rewards;
            public Combo[] TapRewards;
        }
        static readonly ConditionalWeakTable<User, State> s_states = new ConditionalWeakTable<User, State>();
        static State Of(User u) => s_states.GetValue(u, _ => new State());
        static Result ResultOf(User u, int id) => Of(u).Results.TryGetValue(id, out var r) ? r : Of(u).Results[id] = new Result();

        public static void Register(Router r)
        {
            r.Add("musical/get_musical_list", c => new UserStatus { musicalGameDataList = Ids().Select(id => Game(c.U, id)).ToList() });
            r.Add("musical/get_musical_boost_list", c => new List<MusicalStaminaBoostData>());
            r.Add("musical/get_ranking_data", c => Ranking(c.W, c.U, c.Int("ranking_manager_id")));
            r.Add("musical/find_friend_actor_list", c => Others(c.W, c.U).Select(o => Actor(o)).ToList());
            r.Add("event_battle/get_battle_user_list", c => new UserStatus
            {
                musicalMatchingMusicalMstId = c.Int("musical_id") > 0 ? c.Int("musical_id") : Perform(MusicalGroups.First(), Math.Max(1, c.Int("rank")), 1),
                musicalMatchingUserInfoList = Others(c.W, c.U).Take(3).Select((o, i) => new Rhythm.RhythmEventMatchingUserInfo { name = o.Name, level = o.Level,
                    leaderCardMstId = o.Card(o.LeaderCard)?.MstId ?? 0, order = i + 1 }).ToList(),
            });
            r.Add("musical/spend_by_musical", Spend);
            r.Add("musical/retry_by_musical", Retry);
            r.Add("musical/finish_by_musical", c => Finish(c, false));
            r.Add("tap_game/spend_by_tap_game", SpendTap);
            r.Add("tap_game/finish_by_tap_game", c => Finish(c, true));
        }

        static MusicalData.Type TypeOf(int g) => g == EventApi.EventMusical ? MusicalData.Type.EVENT : MusicalData.Type.NORMAL;
        static bool Score(User u) => EventApi.KindOf(u) == EventDataAccessor.ConfigType.SCORE;
        static IEnumerable<int> Ids() => MusicalGroups.SelectMany(g => MusicalRanks.SelectMany(r => MusicalSegments.Select(s => Perform(g, r, s))));
        static int GroupOf(int id) => id / 100;
        static int RankOf(int id) => id / 10 % 10;
        static int SegmentOf(int id) => id % 10;
        static bool Known(int id) => Ids().Contains(id);
        static bool Full(int id) => SegmentOf(id) == (int)MusicalData.Segment.FULL;

        // The notes of a chart: one every 1200 / rank ms from FirstNote, on the lanes in turn; a full song has three parts' worth.
        public static int NoteCount(int id) => (Full(id) ? 18 : 6) * RankOf(id);
        static long HitTime(int id, int i) => FirstNote + i * 1200 / RankOf(id);
        // AP cost, experience and money of a play; score borders of the ranks C, B, A, S (a note hit at best scores about 100).
        public static int Cost(int id) => (Full(id) ? 10 : 4) * RankOf(id);
        static int Exp(int id) => (Full(id) ? 30 : 10) * RankOf(id);
        static int Money(int id) => 100 * Exp(id);
        public static int[] Borders(int id) => new[] { 20, 40, 60, 75 }.Select(p => p * NoteCount(id)).ToArray();
        static int[] ComboBorders(int id) => new[] { 1, 2, 3, 4 }.Select(q => NoteCount(id) * q / 4).ToArray();

        public static MasterData.PerformMst Mst(int g, int r, int s) => new MasterData.PerformMst
        {
            perform_publicly_mst_id = Perform(g, r, s), type = (int)TypeOf(g), perform_publicly_musical_group_mst_id = g, title = MusicalName(g),
            unityasset = g.ToString(), flavor_text = MusicalName(g), rank = r, segment = s, level = 3 * r + g % 10, attribute = g % 3 + 1, cost = Cost(Perform(g, r, s)),
            bad_damage_value = 50, boo_damage_value = 100, note_max = NoteCount(Perform(g, r, s)), performance_border_s = Borders(Perform(g, r, s))[3],
            performance_border_c = Borders(Perform(g, r, s))[0], retry_used_jewel_num = 5,
        };

        public static MasterData.PerformTensionBonus Tension(int i) => new MasterData.PerformTensionBonus { perform_publicly_tension_bonus_mst_id = i,
            effect_text = "Tension x" + (i + 1), effect_type = i, effect_value = 100 * (i + 1), cost = i, image_name = "tension_" + i };

        // The tap game's rates are in percent (the client divides them by 100).
        public static readonly MasterData.TapGameMst TapGame = new MasterData.TapGameMst { id = 1, ap_magni = 100, expectation_magni = 100, score_magni = 100,
            exp_magni = 100, love_leader_magni = 100, love_customer_magni = 100, gacha_magni = 100, event_pt_magni = 100, event_ticket_magni = 100,
            combo_1_rate = 100, combo_2_rate = 60, combo_3_rate = 30, solo_rate = 10 };

        public static MasterData.PerformMusicalGroup Group(int g) => new MasterData.PerformMusicalGroup
        {
            group_mst_id = g, name = MusicalName(g), rome_name = MusicalName(g), writer = "writer", composer = "composer", series_mst_id = Series(g - 1000),
            sound_cpk = SoundCpk(g), note_cpk = NoteCpk(g), flavor_text = MusicalName(g), commentary_text = MusicalName(g), vocalist = Cast[g - 1000],
            index_priority = g, jacket_image = "jacket_" + g, bg_image = "jacket_" + g,
        };

        // A musical group's CPK (a zip, as the CRI stand-in reads it): the sound CPK lists each part's stream (hca/m_<group>0<segment>_hca.hca)
        // with its length; the note CPK holds music/m_<group><rank><segment>.json, the chart in the form RhythmController's converter reads.
        public static byte[] Cpk(string name)
        {
            int g = MusicalGroups.Append(TutorialGroup).FirstOrDefault(x => name == SoundCpk(x) + "_000" || name == NoteCpk(x) + "_000");
            if (g == 0) return null;
            return Zip(name == SoundCpk(g) + "_000"
                ? MusicalSegments.ToDictionary(s => $"hca/m_{g}0{s}_hca.hca", s => $"m_{g}0{s}_hca {HitTime(Perform(g, 1, s), NoteCount(Perform(g, 1, s))) + 2000}")
                : MusicalRanks.SelectMany(r => MusicalSegments.Select(s => Perform(g, r, s))).ToDictionary(id => $"music/m_{id}.json", Chart));
        }

        // A musical's solo voice (its MC card's mc_voice_id, numbered as the client's sound tests name them: 601, 701, ...): the CPK
        // SoloVoice<id>_000 (no version row: only the sound tests fetch it, by name) holds SoloVoice<id>.acb, its cues and lengths.
        public static int SoloVoice(int g) => (g - FirstGroup + 6) * 100 + 1;
        public static IEnumerable<(string name, byte[] cpk)> SoloVoiceCpks => MusicalGroups.Select(SoloVoice)
            .Select(v => ($"SoloVoice{v}_000", Zip(new Dictionary<string, string> { [$"SoloVoice{v}.acb"] = $"SoloVoice{v} 4000\nSoloVoice{v}_end 1500" })));

        static byte[] Zip(Dictionary<string, string> files)
        {
            using var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create))
                foreach (var f in files)
                    using (var w = new StreamWriter(zip.CreateEntry(f.Key).Open(), new UTF8Encoding(false))) w.Write(f.Value);
            return ms.ToArray();
        }

        static string Chart(int id) => Wire.Client.Encode(H("musicData", L(Enumerable.Range(0, NoteCount(id)).Select(i =>
            H("hitTime", HitTime(id, i), "panelIndex", i % 8, "includeTime", 1500, "holdTime", 0, "isSync", 0, "rowIndex", i + 1)))));

        static MusicalData.RewardData Reward(AssetData.TYPE type, int id, int num, int rarity) => new MusicalData.RewardData
        {
            type = type, mstId = id, num = num, rarity = (MusicalData.RewardData.RARITY)rarity,
            name = type == AssetData.TYPE.MONEY ? "Money" : type == AssetData.TYPE.CARD ? Cast[CardChara(id)] : Items.First(i => i.id == id).name,
        };
        // What a combo border can give (the client shows MAX_COMBO_REWARD_TYPE_NUM of them); at each spend one is drawn for each border.
        static readonly MusicalData.RewardData[] ComboPool =
        {
            Reward(AssetData.TYPE.MONEY, 0, 300, 1), Reward(AssetData.TYPE.MONEY, 0, 500, 1), Reward(AssetData.TYPE.ITEM, HealItem, 1, 2), Reward(AssetData.TYPE.ITEM, JewelFree, 1, 2),
            Reward(AssetData.TYPE.ITEM, JewelFree, 2, 2), Reward(AssetData.TYPE.MONEY, 0, 1000, 2), Reward(AssetData.TYPE.ITEM, GachaTicket, 1, 3), Reward(AssetData.TYPE.ITEM, JewelFree, 5, 3),
        };
        // The reward of the ranks C, B, A, S, given the first time a play reaches that rank.
        static MusicalData.RewardData[] RankRewards(int id) => new[]
        {
            Reward(AssetData.TYPE.MONEY, 0, 1000, 1), Reward(AssetData.TYPE.ITEM, HealItem, 1, 1), Reward(AssetData.TYPE.ITEM, JewelFree, 5, 2),
            Reward(AssetData.TYPE.ITEM, GachaTicket, 1, 3),
        };

        static MusicalGameData Game(User u, int id)
        {
            var res = ResultOf(u, id);
            var rank = RankRewards(id);
            return new MusicalGameData
            {
                mm_mstID = id, mm_title = MusicalName(GroupOf(id)), mm_groupID = GroupOf(id), mm_type = TypeOf(GroupOf(id)), mm_attribute = (CardData.ATTRIBUTE)(GroupOf(id) % 3 + 1),
                mm_sortIndex = id, mm_rank = (MusicalData.Rank)RankOf(id), mm_level = 3 * RankOf(id) + GroupOf(id) % 10, mm_segment = (MusicalData.Segment)SegmentOf(id), mm_needAP = Cost(id),
                mm_damageList = new[] { 0, 100, 50, 0, 0, 0 }, mm_allComboRewardList = ComboPool, mm_playNumBorderList = new int[0], mm_playNumRewardList = new MusicalData.RewardData[0],
                mm_mcReward = ComboPool[0], mm_fullComboReward = ComboPool[2], mm_perfectComboReward = ComboPool[3], mm_addExp = Exp(id), mm_addMoney = Money(id),
                mm_storyList = new[] { new MusicalData.StoryKeyData(), new MusicalData.StoryKeyData(), new MusicalData.StoryKeyData() },
                mm_rankBorderList = Borders(id), mm_rankRewardList = rank, mm_comboBorderList = ComboBorders(id), mm_comboRewardList = ComboBorders(id).Select((_, i) => ComboPool[i]).ToArray(),
                mm_tapGameRewardList = ComboPool, mm_friendPointList = new[] { 5, 10, 15, 20, 25 }, mm_lovePointList = new[] { 5, 10, 15, 20, 25 }, mm_unlockText = "",
                md_playStatus = res.Clears > 0 ? MusicalData.PlayStatus.CLAER : res.Plays > 0 ? MusicalData.PlayStatus.NO_CLAER : MusicalData.PlayStatus.NO_PLAY,
                md_clearRank = res.Best, md_comboStatus = res.Combo, md_highScore = res.HighScore, md_highScoreTapGame = res.TapScore, md_maxCombo = res.MaxCombo,
                md_totalPlayNum = res.Plays, md_totalClearNum = res.Clears, md_playingLogId = "", md_ranking_manager_id = Full(id) ? GroupOf(id) : 0,
            };
        }

        // The other players, as guest actors or rivals.
        static IEnumerable<User> Others(World w, User u) => w.Users.All.Where(o => o != u && o.Created && o.Card(o.LeaderCard) != null);

        static PlayerData.Friend Actor(User o) => new PlayerData.Friend
        {
            id = (ulong)o.Id, name = o.Name, level = o.Level, comment = o.Comment, leaderCharacter = o.LeaderCharacter, leaderCardData = CardApi.View(o, o.Card(o.LeaderCard)),
            stat = PlayerData.FRIEND_STAT.NO, lovelyRanking = new List<CharacterData>(), gachaPoint = 5,
        };

        // A full musical's ranking (its manager id is its group): every player's best score on the group's full parts.
        static MusicalRankingList Ranking(World w, User u, int group)
        {
            var rows = w.Users.All.Where(o => o.Created).Select(o => (o, score: MusicalRanks.Max(r => ResultOf(o, Perform(group, r, 1)).HighScore)))
                .Where(x => x.score > 0).OrderByDescending(x => x.score).Select((x, i) => new MusicalRankingData { m_rank = i + 1, m_user_id = (int)x.o.Id, m_score = x.score,
                    m_combo = MusicalRanks.Max(r => ResultOf(x.o, Perform(group, r, 1)).MaxCombo), Friend = x.o.Card(x.o.LeaderCard) == null ? null : Actor(x.o) }).ToList();
            var mine = rows.FirstOrDefault(x => x.m_user_id == u.Id);
            return new MusicalRankingList { rankingList = rows, rankingFriendData = new List<MusicalRankingData>(), rankingData = new MusicalRankingClassData
                { aggregate_date = PresentApi.Date(Now()), user_rank_name = mine == null ? "-" : mine.m_rank + "位", user_score = mine?.m_score ?? 0, next_range_name = "", } };
        }

        // AP recovers by one every StaminaHealSec from the base; setting it keeps the time already run towards the next point.
        static void SetSp(User u, int sp, int now)
        {
            int cur = u.Sp(now);
            u.SpBaseTime = cur >= u.SpMax ? now : u.SpBaseTime + (cur - u.SpBase) * StaminaHealSec;
            u.SpBase = sp;
        }

        static void Pay(User u, int jewels)
        {
            int free = Math.Min(u.JewelFree, jewels);
            u.JewelFree -= free;
            u.JewelBuy -= jewels - free;
        }

        static int Musical(Call c)
        {
            int id = c.Int("musical_id");
            if (!Known(id)) throw ApiError.Bad("no musical " + id);
            return id;
        }

        static void SpendAp(Call c, int cost)
        {
            int now = Now(), sp = c.U.Sp(now);
            if (sp < cost) throw new ApiError(2004, 4, "AP", "APが足りません。");
            SetSp(c.U, sp - cost, now);
        }

        // A play starts: its AP (times the chosen rate; the score event's musical takes event tickets instead) and tension are spent, a log id is issued and each combo border's reward is drawn.
        static object Spend(Call c)
        {
            int id = Musical(c), rate = Math.Max(1, c.Int("musical_stamina_rate"));
            var tension = c.Int("tension_id") is int t && t >= 1 && t <= 3 ? Tension(t) : null;
            if (tension != null && c.U.Tension < tension.cost) throw new ApiError(2005, 4, "テンション", "テンションが足りません。");
            // A main tutorial's play (main_tutorial_id: the step it leads to, not yet done) is free, as the client starts it whatever the AP.
            int cost = c.Int("main_tutorial_id") > c.U.TutorialMain ? 0 : Cost(id) * rate;
            var ev = EventApi.Of(c.U);
            if (TypeOf(GroupOf(id)) != MusicalData.Type.EVENT || !Score(c.U)) SpendAp(c, cost);
            else if (ev.Tickets < cost) throw new ApiError(2006, 4, "チケット", "チケットが足りません。");
            else ev.Tickets -= cost;
            if (tension != null) c.U.Tension -= tension.cost;
            var st = Of(c.U);
            (st.Rate, st.Paid) = (rate, cost);
            var rnd = new Random();
            st.Playing = id;
            st.Log = (st.NextLog++).ToString();
            st.Rewards = ComboBorders(id).Select(_ => ComboPool[rnd.Next(ComboPool.Length)]).ToArray();
            var game = Game(c.U, id);
            game.mm_comboRewardList = st.Rewards;
            game.md_playingLogId = st.Log;
            if (tension != null) game.md_tensionBonusResult = new MusicalData.TensionBonusResult { lotteryEffect = new List<MusicalData.TensionBonusResult.Effect>
                { new MusicalData.TensionBonusResult.Effect { type = (MusicalData.TensionBonusResult.EffectType)tension.effect_type, value = tension.effect_value } } };
            return new UserStatus { playerState = UserApi.State(c.U), musicalGameDataList = new List<MusicalGameData> { game } };
        }

        // A failed play continues: the musical's retry jewels are spent.
        static object Retry(Call c)
        {
            int id = Musical(c);
            if (Of(c.U).Playing != id) throw ApiError.Bad("musical " + id + " is not being played");
            int cost = Mst(GroupOf(id), RankOf(id), SegmentOf(id)).retry_used_jewel_num;
            if (c.U.Jewel < cost) throw new ApiError(2003, 4, "夢石", "夢石が足りません。");
            Pay(c.U, cost);
            return new UserStatus { playerState = UserApi.State(c.U), itemStock = ItemApi.List(c.U) };
        }

        // The tap game starts on a full musical: its AP times the tap game's rate is spent and the rewards of the combos and the solo are drawn.
        static object SpendTap(Call c)
        {
            int id = Musical(c);
            var mst = TapGame;
            int cost = (int)Math.Ceiling(Cost(id) * mst.ap_magni / 100.0);
            SpendAp(c, cost);
            var st = Of(c.U);
            (st.Rate, st.Paid) = (1, cost);
            var rnd = new Random();
            st.Playing = id;
            st.Log = (st.NextLog++).ToString();
            st.TapRewards = new[] { mst.combo_1_rate, mst.combo_2_rate, mst.combo_3_rate, mst.solo_rate }
                .Select(rate => rnd.Next(100) < rate ? ComboPool[rnd.Next(ComboPool.Length)] : null)
                .Select(x => x == null ? new Combo() : new Combo { asset_type = (int)x.type, asset_id = x.mstId, asset_num = x.num, rarity = (int)x.rarity }).ToArray();
            return H("tapGameSpendUserLogId", int.Parse(st.Log), "tapGameSoloEffect", st.TapRewards[3].asset_type != 0 ? 1 : 0, "tapGameRewardData",
                H("combo_1", ComboHash(st.TapRewards[0]), "combo_2", ComboHash(st.TapRewards[1]), "combo_3", ComboHash(st.TapRewards[2]), "solo", ComboHash(st.TapRewards[3])));
        }

        // Combo is enumerable without elements, so the reply writes it field by field.
        static Hashtable ComboHash(Combo x) => H("asset_type", x.asset_type, "asset_id", x.asset_id, "asset_num", x.asset_num, "rarity", x.rarity, "boostFlg", x.boostFlg);

        // A play ends: the result is kept, experience (with the levels it brings), money, love and event points are added, and the rewards reached:
        // the combo borders' (the tap game's drawn ones), each rank's the first time it is reached, and a main quest's the first time its musical is cleared.
        static object Finish(Call c, bool tap)
        {
            int id = Musical(c), now = Now();
            var st = Of(c.U);
            string log = tap ? c.Str("spend_user_log_id") : c.Str("playing_log_id");
            if (st.Playing != id || st.Log == null || st.Log != log) throw ApiError.Bad("no play " + log + " of musical " + id);
            st.Playing = 0; st.Log = null;
            int score = c.Int("score"), combo = c.Int("combo");
            var rank = tap ? Rank.NO : (Rank)Borders(id).Count(b => score >= b);
            var res = ResultOf(c.U, id);
            var reached = tap ? st.TapRewards.Where(x => x.asset_type != 0).Select(x => Reward((AssetData.TYPE)x.asset_type, x.asset_id, x.asset_num, x.rarity))
                : ComboBorders(id).Select((b, i) => (b, i)).Where(x => combo >= x.b).Select(x => st.Rewards[x.i]);
            reached = reached.Concat(RankRewards(id).Where((_, i) => i < (int)rank && i >= (int)res.Best)).ToList();
            res.Plays++;
            if (rank >= Rank.C || tap) res.Clears++;
            if (tap) res.TapScore = Math.Max(res.TapScore, score);
            else { res.HighScore = Math.Max(res.HighScore, score); res.MaxCombo = Math.Max(res.MaxCombo, combo); res.Best = (Rank)Math.Max((int)res.Best, (int)rank); }
            res.Combo = (MusicalData.ComboStatus)Math.Max((int)res.Combo, c.Int("combo_status"));
            // A card beyond the player's card limit goes to the present box (the client then says so).
            bool overflow = false;
            foreach (var x in reached)
                if (x.type == AssetData.TYPE.CARD && c.U.Cards.Count + x.num > CardMax) { overflow = true; PresentApi.Send(c.U, AssetCard, x.mstId, x.num, MusicalName(GroupOf(id))); }
                else c.U.Gain(x.type == AssetData.TYPE.MONEY ? AssetMoney : (int)x.type, x.mstId, x.num, now);
            int exp = Exp(id), love = new[] { 5, 10, 15, 20, 25 }[(int)rank];
            c.U.Money += Money(id);
            c.U.Exp += exp;
            while (c.U.Level < LevelCap && c.U.Exp >= LevelExp(c.U.Level + 1)) c.U.Level++;
            c.U.Lovely[Math.Max(1, c.U.LeaderCharacter)] += love;
            // The tap game's love points go to every cast member of the leader's company.
            if (tap) foreach (int ch in CastIds.Where(ch => ch != Math.Max(1, c.U.LeaderCharacter) && Series(ch) == Series(Math.Max(1, c.U.LeaderCharacter)))) c.U.Lovely[ch] += love;
            // An event musical's points: a base from the musical and the score, the rank's bonus (the event config's rate) and the running boost's, each for one play;
            // the whole times the play's rate. A normal musical during the score event earns event tickets: the AP paid, and the running ticket boost's bonus.
            bool ev = TypeOf(GroupOf(id)) == MusicalData.Type.EVENT;
            int basePt = ev ? exp + score / 100 : 0, rankPt = (int)(basePt * (EventApi.RankMagni[(int)rank] - 1)), boostPt = (int)((basePt + rankPt) * (EventApi.Boost - 1));
            int points = ev ? EventApi.AddPoints(c.U, st.Rate * (basePt + rankPt + boostPt), 1) : 0;
            int tickets = !ev && Score(c.U) ? st.Paid : 0, ticketBonus = (int)(tickets * (EventApi.TicketBoost - 1));
            EventApi.Of(c.U).Tickets += tickets + ticketBonus;
            if (!tap) MissionApi.Add(c.U, MissionApi.Musical);
            var quests = new List<PlayerData.MainQuestInfo>();
            if (st.Quests < Musicals.Length && GroupOf(id) == FirstGroup + st.Quests && res.Clears > 0)
            {
                quests.Add(Quest(st.Quests++));
                PresentApi.Send(c.U, AssetItem, JewelFree, 10, quests[0].termsText);
                quests.Add(st.Quests < Musicals.Length ? Quest(st.Quests) : null);
            }
            return new UserStatus
            {
                mainQuestClearInfoList = quests,
                musicalFinishResult = new UserStatus.MusicalFinishResult
                {
                    loveStoryList = new List<string>(), memberStoryList = new List<string>(), isGotoPresentBox = overflow, addExpSumPoint = exp, addExpTotalPoint = c.U.Exp,
                    addLovelySumPoint = love, addEventPoint = points, addBaseEventPoint = basePt,
                    addRankBonusRatio = (float)EventApi.RankMagni[(int)rank], addRankBonusPoint = rankPt, addEventBoostActiveRatio = (decimal)EventApi.Boost, addEventBoostActivePoint = boostPt,
                    addEventTicket = tickets, addEventTicketBonus = ticketBonus, addLovelyPoint = c.U.Lovely[Math.Max(1, c.U.LeaderCharacter)], TapGameResultScore = tap ? score : 0, TapGameResultRank = tap ? 1 : 0, TapGameResultMemberLovePt = tap ? love : 0,
                },
            };
        }

        // Main quest n: clear any part of the n-th musical; the reward goes to the present box.
        static PlayerData.MainQuestInfo Quest(int n) => new PlayerData.MainQuestInfo
        {
            termsText = "「" + Musicals[n] + "」のクリア", rewardText = "夢石×10", rewardType = PlayerData.MainQuestInfo.RewardType.PRESENT_ASSET_ITEM, rewardItemID = JewelFree,
            asset = PresentApi.Asset(AssetItem, JewelFree, 10),
        };
    }
}
