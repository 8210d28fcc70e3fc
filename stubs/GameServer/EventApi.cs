// Stand-in for the game server: the running events (one of each kind), each player's event record (PlayerData.State's event
// fields), event_common/* rankings, event_battle/get_char_vote_list and event_story/get_contents_list.
using System;
using System.Collections.Generic;
using System.Linq;
using static GameServer.Api;
using Kind = EventDataAccessor.ConfigType;

namespace GameServer
{
    public static class EventApi
    {
        // Event ids 1..4 in this order (Masters.Events); the drama event is Content.EventId.
        public static readonly Kind[] Kinds = { Kind.SCORE, Kind.DRAMA, Kind.POINT, Kind.COOP };
        // Points at which the point rewards are reached.
        public static readonly int[] Steps = { 100, 500, 2000 };
        public const ulong CoopGoal = 100000;
        // The event's musical: the last group (MusicalApi types its performs EVENT).
        public static readonly int EventMusical = Content.MusicalGroups.Last();
        // The running boost's point and ticket rates (EventPointBoostManager); the points of the ranks NO (D), C, B, A, S (the config's point_rank_*_magni).
        public const float Boost = 1.5f, TicketBoost = 1.5f;
        public static readonly decimal[] RankMagni = { 1.1m, 1.15m, 1.2m, 1.25m, 1.3m };
        const int BoostMinutes = 30;

        // One player's standing in one event: points, event tickets, and the part of the points given to each character (the leader's vote).
        public sealed class Record
        {
            public int Points, Tickets;
            public readonly int[] Votes = new int[Content.Cast.Length];
        }

        public static void Register(Router r)
        {
            r.Add("event_common/get_user_ranking_top", c => Users(c, Entrants(c.U).ToList()).Skip(c.Int("offset")).Take(Limit(c)).ToList());
            r.Add("event_common/get_user_ranking_user", c => Around(Users(c, Entrants(c.U).ToList()), c.U, Limit(c)));
            r.Add("event_common/get_char_ranking_top", c => Users(c, Voters(c.U, c.Int("char_id"))).Skip(c.Int("offset")).Take(Limit(c)).ToList());
            r.Add("event_common/get_char_ranking_user", c => Around(Users(c, Voters(c.U, c.Int("char_id"))), c.U, Limit(c)));
            r.Add("event_common/get_char_ranking_char", c => Content.CastIds.Select(ch => (ch, pt: Entrants(c.U).Sum(u => Of(u).Votes[ch])))
                .OrderByDescending(x => x.pt).ThenBy(x => x.ch).Select((x, i) => new EventAllRankingBase.FAVORITE_PT_RANKING_DATA { rank = i + 1, char_id = x.ch, name = Content.Cast[x.ch], point = x.pt }).ToList());
            r.Add("event_battle/get_char_vote_list", c => Content.CastIds.Select(ch => new CharacterData { characterId = ch, name = Content.Cast[ch], eventPoint = Of(c.U).Votes[ch] }).ToList());
            r.Add("event_story/get_contents_list", c => Stories(c.U));
        }

        // Players take part in the running events in turn by account: the first in the first kind, the second in the next, and so on.
        public static int EventOf(User u) => (int)((u.Id - 1) % Kinds.Length) + 1;
        public static Kind KindOf(User u) => Kinds[EventOf(u) - 1];

        public static Record Of(User u)
        {
            if (!u.Events.TryGetValue(EventOf(u), out var rec)) u.Events[EventOf(u)] = rec = new Record();
            return rec;
        }

        // The hook for a finished event musical: adds the points, raised by the running point boost (unless given), to the player's event and to their
        // leader's votes; returns the points added.
        public static int AddPoints(User u, int points, float boost = Boost)
        {
            int added = (int)(points * boost);
            var rec = Of(u);
            rec.Points += added;
            rec.Votes[Math.Max(1, u.LeaderCharacter)] += added;
            return added;
        }

        // The players of u's event that have points, best first (ties by the earlier account).
        static IEnumerable<User> Entrants(User u) => u.Registry.All.Where(o => EventOf(o) == EventOf(u) && Of(o).Points > 0).OrderByDescending(o => Of(o).Points).ThenBy(o => o.Id);

        static List<(User u, int pt)> Voters(User u, int ch) => Entrants(u).Select(o => (o, pt: Of(o).Votes[Math.Clamp(ch, 0, Content.Cast.Length - 1)]))
            .Where(x => x.pt > 0).OrderByDescending(x => x.pt).ThenBy(x => x.o.Id).ToList();

        public static int Rank(User u) => Entrants(u).TakeWhile(o => o != u).Count() + 1 is int n && Of(u).Points > 0 ? n : 0;

        static int Limit(Call c) => c.Has("limit") ? c.Int("limit") : 100;

        static List<EventAllRankingBase.SCORE_PT_RANKING_DATA> Users(Call c, List<User> list) => Users(c, list.Select(u => (u, Of(u).Points)).ToList());
        static List<EventAllRankingBase.SCORE_PT_RANKING_DATA> Users(Call c, List<(User u, int pt)> list) => list.Select((x, i) => new EventAllRankingBase.SCORE_PT_RANKING_DATA
        {
            rank = i + 1, user_id = x.u.Id, name = x.u.Name, level = x.u.Level, point = x.pt,
            leader_card_mst_id = x.u.Card(x.u.LeaderCard)?.MstId ?? 0, is_myself = x.u == c.U,
        }).ToList();

        // The part of a ranking around the player (its start when the player is not in it).
        static List<EventAllRankingBase.SCORE_PT_RANKING_DATA> Around(List<EventAllRankingBase.SCORE_PT_RANKING_DATA> list, User u, int limit) =>
            list.Skip(Math.Max(0, list.FindIndex(d => d.user_id == u.Id) - limit / 2)).Take(limit).ToList();

        // The event fields of the player's state: the event, its points and rank, the boost running now (each half hour), the co-op total.
        public static PlayerData.State Fill(User u, PlayerData.State s)
        {
            int now = Now();
            s.eventMangerMstId = EventOf(u);
            s.eventEnableFlag = true;
            s.eventPoint = Of(u).Points;
            s.eventTicketNum = Of(u).Tickets;
            s.eventRankingRank = s.eventRankingPrevRank = Rank(u);
            s.eventPointBoostId = EventOf(u);
            s.eventPointBoostSec = (ulong)(now - now % (BoostMinutes * 60) + BoostMinutes * 60);
            if (KindOf(u) == Kind.COOP)
            {
                s.eventCoopRaidMstId = EventOf(u);
                s.eventTotalCoopPoint = (ulong)u.Registry.All.Where(o => EventOf(o) == EventOf(u)).Sum(o => (long)Of(o).Points);
                s.eventCoopRewardIndex = Steps.Count(p => (ulong)p * 10 <= s.eventTotalCoopPoint);
            }
            return s;
        }

        // The drama event's stories, each of them in the masters' order (the top reads them beside the masters' contents): a story is
        // clear (open to watch) at its points once the one before has been read, and new until it is read itself.
        public static bool StoryOpen(User u, int i) => KindOf(u) == Kind.DRAMA && Of(u).Points >= Steps[0] * i && (i == 0 || u.StoryReads.ContainsKey(Content.EventStories[i - 1]));

        static DramaData.EventStory Stories(User u)
        {
            var list = new DramaData.EventStory { contents = new List<DramaData.EventStory.Contents>() };
            if (KindOf(u) != Kind.DRAMA) return list;
            for (int i = 0; i < Content.EventStories.Length; i++)
            {
                int story = Content.EventStories[i];
                bool open = StoryOpen(u, i);
                bool read = u.StoryReads.ContainsKey(story);
                list.contents.Add(new DramaData.EventStory.Contents { name = "Festival " + (i + 1), contentsId = i + 1, termsText = Steps[0] * i + " pt",
                    assets = new List<AssetData.Asset> { PresentApi.Asset(Content.AssetItem, Content.JewelFree, 5) }, rewardSendFlg = read, clearFlg = open, newFlg = !read });
            }
            list.completeFlg = list.contents.All(s => s.clearFlg && !s.newFlg);
            return list;
        }

        // The Home banner of the player's running event.
        public static PlayerData.BannerInfo Banner(User u) => new PlayerData.BannerInfo("event_0" + EventOf(u), (int)PlayerData.BannerInfo.SCENE_ID.EVENT_TOP) { info_mt_html = "" };
    }
}
