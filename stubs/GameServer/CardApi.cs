// Stand-in for the game server: card_data/* and card_deck/* (CardData, CardData.Pictorial, DeckData, OrderData.Awake) over the player's cards and decks.
using System;
using System.Collections.Generic;
using System.Linq;
using static GameServer.Api;
using static GameServer.Content;

namespace GameServer
{
    public static class CardApi
    {
        public const int DeckCount = 5, LimitMax = 4, LimitAddLevel = 5;

        public static void Register(Router r)
        {
            r.Add("card_data/get_card_list", c => c.U.Cards.Skip(Math.Max(0, c.Int("index"))).Select(card => View(c.U, card)).ToList());
            r.Add("card_data/pictorial_data", c => c.U.Pictorial.Select(p => new CardData.Pictorial { user_id = (int)c.U.Id, card_mst_id = p.Key, total_num = p.Value,
                level_max_num = c.U.Cards.Count(card => card.MstId == p.Key && card.Level >= LevelMax(card)) }).ToList());
            r.Add("card_deck/get_deck_list", c => Decks(c.U));
            r.Add("card_deck/create_starter", c => Starter(c.U, c.Int("char_id")));
            r.Add("card_data/awake_card_list", Awake);
            r.Add("card_data/merg_card_list", Merg);
            r.Add("card_data/buy_card_list", Sell);
            r.Add("card_data/change_protected", c => { Own(c.U, c.Long("data_id")).Locked = c.Bool("flg"); return true; });
            r.Add("card_data/change_showtype", c =>
            {
                Card card = Own(c.U, c.Long("data_id"));
                if (!Awakened(card.MstId) && c.Int("type") != 0) throw ApiError.Bad("the card has no other look");
                card.ShowType = c.Int("type");
                return true;
            });
            r.Add("card_deck/change_deck_card", c =>
            {
                var ids = c.Ids("ids").Select(id => (ulong)id).ToList();
                if (ids.Count > 7 || ids.Any(id => id != 0 && c.U.Card(id) == null) || ids.Where(id => id != 0).Distinct().Count() != ids.Count(id => id != 0)) throw ApiError.Bad("no such cards");
                Deck d = DeckAt(c);
                for (int i = 0; i < 7; i++) d.Cards[i] = i < ids.Count ? ids[i] : 0;
                return DeckView(c.U, d);
            });
            r.Add("card_deck/change_deck_name", c =>
            {
                string name = c.Str("name").Trim();
                if (name.Length == 0 || Content.NgWords.Any(w => name.Contains(w))) throw new ApiError(1201, 4, "チーム名", "この名前は使えません。");
                Deck d = DeckAt(c);
                d.Name = name;
                return DeckView(c.U, d);
            });
            r.Add("card_deck/auto_deck", c => { Deck d = DeckAt(c); AutoDeck(c.U, d, c.Int("type")); return DeckView(c.U, d); });
            r.Add("card_deck/set_main_deck", c => { c.U.MainDeck = DeckAt(c).Index; return Decks(c.U); });
            r.Add("card_deck/reset_deck", c => { Deck d = DeckAt(c); d.Name = "Unit " + d.Index; d.Cards = new ulong[7]; return DeckView(c.U, d); });
        }

        // Requests name a deck from 1 and a card by its data id.
        static Deck DeckAt(Call c) => c.Int("index") >= 1 && c.Int("index") <= c.U.Decks.Count ? c.U.Decks[c.Int("index") - 1] : throw ApiError.Bad("no such unit");
        static Card Own(User u, long id) => u.Card((ulong)id) ?? throw ApiError.Bad("no such card");

        // Auto-deck: the strongest card of each character, those of the chosen attribute (AUTO MUSIC, DANCE, STORY) first, by performance plus toughness (MAXIMAM: by that sum alone).
        static void AutoDeck(User u, Deck d, int type)
        {
            var best = u.Cards.GroupBy(x => CardChara(x.MstId)).Select(g => g.OrderByDescending(x => Power(x)).First())
                .OrderByDescending(x => type >= 1 && type <= 3 && Attribute(x.MstId) == type).ThenByDescending(Power).ThenBy(x => x.DataId).Take(7).ToList();
            for (int i = 0; i < 7; i++) d.Cards[i] = i < best.Count ? best[i].DataId : 0;
        }
        static int Power(Card x) => Performance(x.MstId, x.Level) + Toughness(x.MstId, x.Level);

        // A lesson: each material gives its lesson exp and half of its own exp, half as much again when it shares the base's attribute;
        // the lesson's grade (success, great, perfect by the fusion rates) multiplies the sum. It costs 10 per base level and material.
        static object Merg(Call c)
        {
            User u = c.U;
            Card b = Own(u, c.Long("base_id"));
            var mats = c.Ids("ids").Select(id => Own(u, id)).Distinct().ToList();
            if (mats.Count == 0 || mats.Count > 10 || mats.Contains(b)) throw ApiError.Bad("no materials");
            if (mats.Any(m => m.Locked || u.Decks.Any(d => d.Cards.Contains(m.DataId)))) throw ApiError.Bad("a material is locked or in a unit");
            int cost = 10 * b.Level * mats.Count;
            if (u.Money < cost) throw new ApiError(2002, 4, "お金", "お金が足りません。");
            int roll = Rng.Next(100);
            var grade = roll < 5 ? OrderData.TRAIN_RESULT.PERFECT : roll < 20 ? OrderData.TRAIN_RESULT.GREAT : OrderData.TRAIN_RESULT.SUCCESS;
            int exp = mats.Sum(m => (int)((100 * Rarity(m.MstId) + m.Exp / 2) * (Attribute(m.MstId) == Attribute(b.MstId) ? 1.5 : 1)));
            exp = (int)(exp * (grade == OrderData.TRAIN_RESULT.PERFECT ? 2 : grade == OrderData.TRAIN_RESULT.GREAT ? 1.5 : 1));
            u.Money -= cost;
            foreach (var m in mats) u.Cards.Remove(m);
            b.Exp = System.Math.Min(b.Exp + exp, 10 * (LevelMax(b) - 1) * LevelMax(b));
            while (b.Level < LevelMax(b) && b.Exp >= 10 * b.Level * (b.Level + 1)) b.Level++;
            return new OrderData.Merg { afterCard = View(u, b), exp = exp, result = grade, money = u.Money, rewardList = new List<OrderData.ResultRewardData>() };
        }

        // Selling (retiring): each card brings its price in gacha points; a locked card or one in a unit is not sold.
        static object Sell(Call c)
        {
            var cards = c.Ids("ids").Select(id => Own(c.U, id)).Distinct().ToList();
            if (cards.Any(x => x.Locked || c.U.Decks.Any(d => d.Cards.Contains(x.DataId)))) throw ApiError.Bad("a card is locked or in a unit");
            foreach (var x in cards) { c.U.GachaPoint += SellPrice(x.MstId); c.U.Cards.Remove(x); }
            return UserApi.State(c.U);
        }

        static readonly Random Rng = new Random();

        // The first cards and decks of a new player: the base card of the first seven cast members plus a second copy of the first, all in deck 1 (decks are numbered from 1, as Home shows deck 1).
        public static void GiveStarter(User u, int now)
        {
            foreach (int ch in Enumerable.Range(1, 7).Append(1)) u.AddCard(BaseCard(ch), now);
            for (int i = 0; i < DeckCount; i++) u.Decks.Add(new Deck { Index = i + 1, Name = "Unit " + (i + 1) });
            for (int i = 0; i < 7; i++) u.Decks[0].Cards[i] = u.Cards[i].DataId;
            u.LeaderCharacter = 1;
            u.LeaderCard = u.Cards[0].DataId;
        }

        // The chosen cast member joins with their rare card, which leads deck 1 in place of that member's base card.
        static List<DeckData> Starter(User u, int ch)
        {
            if (ch < 1 || ch >= Cast.Length) throw ApiError.Bad("unknown character " + ch);
            if (u.Decks.Count == 0) throw ApiError.Bad("no player data");
            var card = u.Cards.FirstOrDefault(x => x.MstId == RareCard(ch)) ?? u.AddCard(RareCard(ch), Now());
            var deck = u.Decks[0].Cards;
            var rest = deck.Where(id => id != card.DataId && CardChara(u.Card(id)?.MstId ?? 0) != ch).Take(6).ToList();
            deck[0] = card.DataId;
            for (int i = 1; i < 7; i++) deck[i] = i - 1 < rest.Count ? rest[i - 1] : 0;
            u.MainDeck = 1;
            u.LeaderCharacter = ch;
            u.LeaderCard = card.DataId;
            return Decks(u);
        }

        // Awakening takes a second card of the same kind as material: a base card turns into its awakened form, any other card gains a limit break. It costs money and uses the material up.
        static object Awake(Call c)
        {
            User u = c.U;
            Card b = u.Card((ulong)c.Long("base_id")), m = u.Card((ulong)c.Long("fusion_id"));
            if (b == null || m == null || b == m) throw ApiError.Bad("no such card");
            if (CardChara(b.MstId) != CardChara(m.MstId) || Rarity(b.MstId) != Rarity(m.MstId)) throw ApiError.Bad("the cards do not match");
            if (u.Decks.Any(d => d.Cards.Contains(m.DataId))) throw ApiError.Bad("the material is in a unit");
            bool awake = CardKind(b.MstId) == 1;
            if (!awake && b.Limit >= LimitMax) throw ApiError.Bad("the card is at its limit");
            int cost = 100 * Rarity(b.MstId);
            if (u.Money < cost) throw new ApiError(2002, 4, "お金", "お金が足りません。");
            u.Money -= cost;
            u.Cards.Remove(m);
            foreach (var d in u.Decks) for (int i = 0; i < 7; i++) if (d.Cards[i] == m.DataId) d.Cards[i] = 0;
            if (awake) { b.MstId = AwakeCard(CardChara(b.MstId)); u.Pictorial[b.MstId] = u.Pictorial.GetValueOrDefault(b.MstId) + 1; }
            else b.Limit++;
            return new OrderData.Awake { mode = awake ? OrderData.Awake.AWAKE_MODE.AWAKE : OrderData.Awake.AWAKE_MODE.LIMIT, afterCard = View(u, b), isStoryOpen = awake,
                money = u.Money, storyMemberMstId = awake ? MemberStory(CardChara(b.MstId)) : 0, rewardList = new List<OrderData.ResultRewardData>() };
        }

        public static int LevelMax(Card card) => MaxLevel(card.MstId) + LimitAddLevel * card.Limit;

        public static List<DeckData> Decks(User u) => u.Decks.Select(d => DeckView(u, d)).ToList();

        static DeckData DeckView(User u, Deck d)
        {
            var cards = d.Cards.Select(id => u.Card(id)).Where(x => x != null).ToList();
            return new DeckData
            {
                name = d.Name, nickname = "", index = d.Index, mainFlg = d.Index == u.MainDeck ? DeckData.TYPE.MAIN : DeckData.TYPE.NONE,
                performanceRank = cards.Sum(x => Performance(x.MstId, x.Level)) / 200, toughnessRank = cards.Sum(x => Toughness(x.MstId, x.Level)) / 200,
                cardList = d.Cards.Select((id, i) => new DeckData.DeckDetail { cardDataId = id, index = i + 1 }).ToList(),
            };
        }

        public static CardData View(User u, Card card)
        {
            int m = card.MstId, ch = CardChara(m), lv = card.Level, grow = 10 * (lv - 1) * lv, skill = SkillDetail(m), lead = LeaderSkillDetail(m);
            return new CardData
            {
                uid = (int)u.Id, nameMain = Cast[ch], nameSub = Awakened(m) ? "Awakened" : Rarity(m) == 2 ? "Spotlight" : "Debut", sdCharaAssetName = "sd_" + ch.ToString("00"),
                dataId = card.DataId, stockDataIdList = new List<ulong>(), mstId = m, characterId = ch, levelNum = lv, levelMax = LevelMax(card), limitNum = card.Limit,
                expNum = card.Exp - grow, expMax = 10 * lv * (lv + 1) - grow, expTotal = card.Exp,
                toughness = Toughness(m, lv), performance = Performance(m, lv), toughnessMax = Toughness(m, LevelMax(card)), performanceMax = Performance(m, LevelMax(card)),
                attribute = (CardData.ATTRIBUTE)Attribute(m), rarity = (CardData.RARITY)Rarity(m), awake = Awakened(m) ? (int)CardData.AWAKE_STATE.AWAKE : (int)CardData.AWAKE_STATE.NONE, kizunaNum = card.Kizuna,
                cost = 5 * Rarity(m), mergExp = 100 * Rarity(m), price = SellPrice(m), awakeAfterId = CardKind(m) == 1 ? AwakeCard(ch) : 0,
                awakeOriginalId = Awakened(m) ? BaseCard(ch) : m, storyNewbieMstId = NewbieStory(ch), storyMemberMstId = MemberStory(ch), growType = MaxLevel(m),
                cardType = CardData.CARD_TYPE.NORMAL, flavorText = Cast[ch], illustratorName = "", cvName = "",
                createDateTime = (ulong)card.CreatedAt, isLock = card.Locked ? 1 : 0, showType = card.ShowType, seriesMstId = Series(ch), exSkillVoiceID = ch,
                totalNum = u.Pictorial.GetValueOrDefault(m),
                skill = new List<CardData.Skill> { new CardData.Skill { level = 1, card_skill_detail_mst_id = skill, type = (SkillEffectType)skill, value = SkillValue(skill),
                    count = 3, name = Skills[skill], max_lv = 10, grow_value_max = 10 } },
                leaderSkill = lead == 0 ? new List<CardData.LeaderSkill>() : new List<CardData.LeaderSkill> { new CardData.LeaderSkill { leader_skill_mst_id = lead,
                    name = LeaderSkills[lead], type = (CardData.LeaderSkill.TYPE)lead, value = 1.1, text = LeaderSkills[lead] } },
            };
        }
    }
}
