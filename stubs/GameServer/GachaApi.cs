// Stand-in for the game server: gachanew/* (GachaData, GachaRateData, OrderData.GachaResultData, OrderData.BoxGachaResetData):
// the gachas on offer, their rates, draws that take the price and pick cards from the card master by those rates, and the box gacha's reset.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using static GameServer.Api;
using static GameServer.Content;

namespace GameServer
{
    public static class GachaApi
    {
        // A gacha: id (four digits, as the client's banner check reads), tab (GachaData.V2Type), kind, name, and its buttons (id, draws, asset type, asset id, price).
        public sealed class Gacha
        {
            public int Id, Tab;
            public GachaData.Kind Kind;
            public string Name;
            public (int id, int draws, int type, int asset, int cost)[] Buttons;
        }

        public const int Audition = 1001, TicketAudition = 1002, BoxAudition = 1003, FriendAudition = 1004;
        public static readonly Gacha[] Gachas =
        {
            new Gacha { Id = Audition, Tab = (int)GachaData.V2Type.Recommended, Kind = GachaData.Kind.Normal, Name = "Audition",
                Buttons = new[] { (1, 1, AssetItem, JewelFree, 25), (2, 10, AssetItem, JewelFree, 250) } },
            new Gacha { Id = TicketAudition, Tab = (int)GachaData.V2Type.Ticket, Kind = GachaData.Kind.Normal, Name = "Ticket Audition",
                Buttons = new[] { (1, 1, AssetItem, GachaTicket, 1) } },
            new Gacha { Id = BoxAudition, Tab = (int)GachaData.V2Type.Selection, Kind = GachaData.Kind.Box, Name = "Box Audition",
                Buttons = new[] { (1, 1, AssetItem, JewelFree, 10) } },
            new Gacha { Id = FriendAudition, Tab = (int)GachaData.V2Type.Friend, Kind = GachaData.Kind.Normal, Name = "Friend Audition",
                Buttons = new[] { (1, 1, (int)AssetData.TYPE.GACHA, 0, 100) } },
        };

        // Rarity rates in percent for the gachas that are not a box: N 85, R 15.
        static readonly (CardData.RARITY rarity, float rate)[] Rates = { (CardData.RARITY.N, 85f), (CardData.RARITY.R, 15f) };
        // The cards a gacha can give: every card of the master that is not an awakened form.
        static IEnumerable<int> Lineup => CardIds.Where(c => !Awakened(c));
        // A full box holds each N card twice and each R card once.
        static int BoxCount(int card) => Rarity(card) == 2 ? 1 : 2;

        // Each player's box: what is left of each card, and which box it is.
        sealed class BoxState { public int Id = 1; public Dictionary<int, int> Left = Lineup.ToDictionary(c => c, BoxCount); }
        static readonly ConditionalWeakTable<User, BoxState> Boxes = new ConditionalWeakTable<User, BoxState>();
        static BoxState Box(User u) => Boxes.GetValue(u, _ => new BoxState());

        static readonly Random Rng = new Random();

        public static void Register(Router r)
        {
            r.Add("gachanew/get_gacha_list", c => Gachas.Select(g => View(c.U, g)).ToList());
            r.Add("gachanew/get_gacha_rate", c => Rate(c.U, Find(c.Int("gacha_id"))));
            r.Add("gachanew/draw_gacha", Draw);
            r.Add("gachanew/box_reset", c =>
            {
                Gacha g = Find(c.Int("gacha_id"));
                BoxState box = Box(c.U);
                if (g.Kind != GachaData.Kind.Box || c.Int("box_id") != box.Id) throw ApiError.Bad("no such box");
                var before = View(c.U, g);
                Boxes.AddOrUpdate(c.U, new BoxState { Id = box.Id + 1 });
                return new OrderData.BoxGachaResetData { beforeData = before, afterData = View(c.U, g) };
            });
        }

        static Gacha Find(int id) => Gachas.FirstOrDefault(g => g.Id == id) ?? throw ApiError.Bad("no such gacha");

        public static GachaData View(User u, Gacha g)
        {
            var data = new GachaData
            {
                gachaID = g.Id, type_v2 = g.Tab, tab_type = g.Tab, kind = (int)g.Kind, bannerImage = "gacha_banner_" + g.Id, title = g.Name, gachaName = g.Name,
                tabName = ((GachaData.V2Type)g.Tab).ToString(), infoMsg = "", info_mt_html = "", description = "", endTime = 2114380800,
                buttonList = g.Buttons.Select(b => new GachaData.GachaButtonData { disp = 1, buttonID = b.id, drawCounts = b.draws, type = b.type, assetID = b.asset,
                    cost = b.cost, costDefault = b.cost, canPlayCounts = -1, balloonMessage = "", warningMessage = "" }).ToList(),
            };
            if (g.Kind == GachaData.Kind.Box)
            {
                BoxState box = Box(u);
                data.boxInfoData = new GachaData.BoxInfoData { boxID = box.Id, remainNow = box.Left.Sum(x => x.Value), isResetOK = box.Left.Any(x => x.Value < BoxCount(x.Key)) ? 1 : 0,
                    remainList = Rates.Select(x => new GachaData.BoxRemainInfo { rarity = x.rarity, now = box.Left.Where(l => Rarity(l.Key) == (int)x.rarity).Sum(l => l.Value),
                        max = Lineup.Where(l => Rarity(l) == (int)x.rarity).Sum(BoxCount) }).ToList() };
                data.boxLineupList = box.Left.Select(x => new GachaData.BoxLineupData { id = x.Key, now = x.Value, max = BoxCount(x.Key), isGet = x.Value < BoxCount(x.Key) ? 1 : 0 }).ToList();
            }
            return data;
        }

        // The rates of each button: by rarity and by card; a box gives each card by what is left of it.
        static GachaRateData Rate(User u, Gacha g)
        {
            var byCard = CardRates(u, g);
            return new GachaRateData
            {
                gachaID = g.Id, kind = (int)g.Kind,
                tabInfoDataList = g.Buttons.Select((b, i) => new GachaRateData.TabInfoData { tabType = i, tabName = b.draws + "回", rateDataAllList = new List<GachaRateData.RateDataAll>
                {
                    new GachaRateData.RateDataAll { rateType = (int)(g.Kind == GachaData.Kind.Box ? GachaRateData.RateType.Box : GachaRateData.RateType.None), drawCounts = b.draws,
                        rateDataNowList = Rates.Select(x => new GachaRateData.RateData { rarity = x.rarity, rate = byCard.Where(c => Rarity(c.Key) == (int)x.rarity).Sum(c => c.Value) }).ToList(),
                        rateDataBonusList = new List<GachaRateData.RateData>(),
                        cardLineupDataList = byCard.Select(c => new GachaRateData.CardLineupData { id = c.Key, rate = c.Value.ToString("F3"), rate2 = "" }).ToList() },
                } }).ToList(),
            };
        }

        // Each card's chance in percent: its rarity's rate shared among the cards of that rarity, or its share of a box.
        public static Dictionary<int, float> CardRates(User u, Gacha g)
        {
            if (g.Kind == GachaData.Kind.Box)
            {
                var left = Box(u).Left;
                int all = left.Sum(x => x.Value);
                return left.ToDictionary(x => x.Key, x => all == 0 ? 0f : 100f * x.Value / all);
            }
            return Lineup.ToDictionary(c => c, c => Rates.First(x => (int)x.rarity == Rarity(c)).rate / Lineup.Count(l => Rarity(l) == Rarity(c)));
        }

        // A draw: the price is taken (free jewels before paid ones, tickets, or gacha points), then each card is picked by the rates;
        // a card that does not fit in the card box goes to the present box.
        static object Draw(Call c)
        {
            User u = c.U;
            Gacha g = Find(c.Int("gacha_id"));
            var b = g.Buttons.FirstOrDefault(x => x.id == c.Int("button_id"));
            if (b.id == 0) throw ApiError.Bad("no such button");
            if (g.Kind == GachaData.Kind.Box && Box(u).Left.Sum(x => x.Value) < b.draws) throw ApiError.Bad("the box is empty");
            var before = View(u, g);
            var used = new List<AssetData.Asset>();
            int usedPt = 0;
            if (b.type == (int)AssetData.TYPE.GACHA)
            {
                if (u.GachaPoint < b.cost) throw new ApiError(2003, 4, "ポイント不足", "ガチャptが不足しています。");
                u.GachaPoint -= usedPt = b.cost;
            }
            else if (b.asset == JewelFree || b.asset == JewelBuy)
            {
                if ((b.asset == JewelBuy ? u.JewelBuy : u.Jewel) < b.cost) throw new ApiError(2003, 4, "夢石不足", "夢石が不足しています。");
                int free = b.asset == JewelFree ? Math.Min(u.JewelFree, b.cost) : 0;
                u.JewelFree -= free;
                u.JewelBuy -= b.cost - free;
                used.Add(PresentApi.Asset(AssetItem, b.asset, b.cost));
            }
            else
            {
                if (u.Items.GetValueOrDefault(b.asset) < b.cost) throw new ApiError(2003, 4, "チケット不足", "チケットが不足しています。");
                u.Items[b.asset] -= b.cost;
                used.Add(PresentApi.Asset(AssetItem, b.asset, b.cost));
            }
            int now = Now();
            MissionApi.Add(u, MissionApi.Gacha);
            var got = new List<OrderData.GachaResultData.GetBox>();
            for (int i = 0; i < b.draws; i++)
            {
                int card = Pick(CardRates(u, g));
                if (g.Kind == GachaData.Kind.Box) Box(u).Left[card]--;
                bool isNew = u.Pictorial.GetValueOrDefault(card) == 0;
                CardData view;
                if (u.Cards.Count < CardMax) view = CardApi.View(u, u.AddCard(card, now));
                else
                {
                    PresentApi.Send(u, AssetCard, card, 1, g.Name);
                    u.Pictorial[card] = u.Pictorial.GetValueOrDefault(card) + 1;
                    view = CardApi.View(u, new Card { MstId = card, CreatedAt = now });
                }
                got.Add(new OrderData.GachaResultData.GetBox { card = view, index = i, isNew = isNew });
            }
            return new OrderData.GachaResultData { getBox = got, usedAssets = used, usedGachaPt = usedPt, beforeData = before, afterData = View(u, g), message = "",
                buttonID = b.id, canPlayCount = -1, gacha_kind = (int)g.Kind, type_v2 = g.Tab };
        }

        static int Pick(Dictionary<int, float> rates)
        {
            double roll = Rng.NextDouble() * rates.Values.Sum();
            foreach (var x in rates) if ((roll -= x.Value) < 0) return x.Key;
            return rates.Last(x => x.Value > 0).Key;
        }
    }
}
