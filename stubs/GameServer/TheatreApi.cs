// Stand-in for the game server: theatre_scene/index, theatre_avatar/* (the avatars as AvatarData lists, the deck of placed avatars, buying), theatre_visitor/*
// (the spectators, one a seat, and their harvest) and theatre_friend/* (visits, cheers with stamps) over the users the server keeps.
using System;
using System.Collections.Generic;
using System.Linq;
using static GameServer.Api;
using static GameServer.Content;

namespace GameServer
{
    // A player's theatre side: friends, backstage visits, private talks (sentences answered by partner card), and the avatars placed (stage, wall, floor, chair, then the interior slots; 0 is empty), the extra units of owned avatars,
    // when each spectator's star was last harvested, the cheers received, and the friend relations that FriendApi keeps.
    public sealed class TheatreState
    {
        public bool Met;
        public readonly HashSet<long> Friends = new HashSet<long>(), Sent = new HashSet<long>();
        public readonly Dictionary<long, int> CheeredBy = new Dictionary<long, int>(), Harvested = new Dictionary<long, int>();
        public readonly Dictionary<int, int> Units = new Dictionary<int, int>();
        public readonly Dictionary<ulong, int> Chats = new Dictionary<ulong, int>();
        public readonly List<CheerStampData> Stamps = new List<CheerStampData>();
        public readonly int[] Deck = new[] { 1, 2, 3, 4, 5 }.Concat(new int[TheatreApi.InteriorSlots - 1]).ToArray();
        public int Visits, GiftsSeen, VisitsUsed;
    }

    public static class TheatreApi
    {
        // Seats for spectators; a star ripens this long after its harvest; coins and stars (EP) of a star by rarity; the cheer reward in gacha points.
        public const int InteriorSlots = 12, Seats = 10, RipenSec = 600, CoinsPerStar = 100, EpPerStar = 10, CheerGachaPoints = 10;
        public static readonly (int id, string name)[] StampKinds = { (0, "Cheer"), (1, "Bravo"), (2, "Encore") };

        public static void Register(Router r)
        {
            r.Add("theatre_scene/index", c => Scene(c));
            r.Add("theatre_avatar/get_avatar_list", c => Lists(c.U, new UserStatus()));
            r.Add("theatre_avatar/get_friend_avatar_list", c => Lists(Friend(c, "friend_id"), new UserStatus()));
            r.Add("theatre_avatar/get_avatar_deck_data", c => new UserStatus { theatreDeck = Deck(c.U) });
            r.Add("theatre_avatar/get_friend_avatar_deck_data", c => new UserStatus { theatreDeck = Deck(Friend(c, "friend_id")) });
            r.Add("theatre_avatar/is_new_avatar", c => c.U.Avatars.Except(c.U.SeenAvatars).Any());
            r.Add("theatre_avatar/close_new_avatar", c => { c.U.SeenAvatars.UnionWith(c.U.Avatars); return true; });
            r.Add("theatre_avatar/change_avatar_deck", ChangeDeck);
            r.Add("theatre_visitor/update_spectator_list", c => new UserStatus { visitorList = Visitors(c, FriendApi.Ensure(c)) });
            r.Add("theatre_visitor/get_spectator_list", c => new UserStatus { visitorList = Visitors(c, FriendApi.Ensure(c)) });
            r.Add("theatre_visitor/update_friend_spectator_list", c => new UserStatus { visitorList = Visitors(c, Friend(c, "friend_id")) });
            r.Add("theatre_visitor/harvest_spectator_list", c => { Harvest(c, c.Ids("index_list")); return new UserStatus { playerState = UserApi.State(c.U) }; });
            r.Add("theatre_friend/get_visitor_list", c => Seated(c, c.Long("search_uid") == 0 ? FriendApi.Ensure(c) : Friend(c, "search_uid")).Select(o => FriendApi.View(c.U, o)).ToList());
            r.Add("theatre_friend/visit_friend_theatre", c => { Friend(c, "friend_uid").Theatre.Visits++; return new VisitorData.VisitFriend(); });
            r.Add("theatre_friend/cheer_friend_theatre", Cheer);
            r.Add("theatre_friend/get_cheer_stamp_list", c => c.U.Theatre.Stamps);
            r.Add("theatre_friend/get_cheer_stamp_asset_list", c => StampKinds.Select(s => new CheerStampAssetData { mst_id = s.id, name = s.name, asset_name = "cheer_stamp_" + s.id,
                se_name = "yt_0" + s.id }).ToList());
        }

        // The whole theatre in one page: the player, the avatars and deck, the spectators, the leader's talk, friends, new avatars, cheers and the cast's greetings.
        static UserStatus Scene(Call c)
        {
            User u = FriendApi.Ensure(c);
            var s = Lists(u, new UserStatus
            {
                isApiFinish = true, playerBasic = UserApi.Basic(u), playerState = UserApi.State(u), badgeInfo = UserApi.Badge(u), theatreDeck = Deck(u), visitorList = Visitors(c, u),
                characterTalk = CharacterApi.Talk(u, u.LeaderCharacter), playerFriends = FriendApi.Friends(c).Select(o => FriendApi.View(u, o)).ToList(),
                isNewAvatar = u.Avatars.Except(u.SeenAvatars).Any(), cheerStampList = u.Theatre.Stamps, cheerStampAssetList = new List<CheerStampAssetData>(),
                giftCharList = CastIds.Select(ch => new GiftData.GiftChar { characterId = ch, message = CharacterApi.Talk(u, ch)[0].talkText, voice = "sv_" + ch.ToString("00") + "001", faceType = 1 }).ToList(),
            });
            s.characterList = s.playerState.lovelyRanking;
            s.theatreSceneConnection = new UserStatus.TheatreSceneConnection { playerBasic = true, playerState = true, characterList = true, badgeInfo = true, stageList = true,
                floorList = true, wallList = true, chairList = true, interiorList = true, theatreDeck = true, visitorList = true, characterTalk = u.LeaderCharacter > 0, playerFriends = true,
                isNewAvatar = true, cheerStampAssetList = true, cheerStampList = true, giftCharList = true };
            return s;
        }

        // Another user whose theatre the player visits: a friend, or a visitor of the player's theatre (its mark list); only friends are cheered.
        static User Friend(Call c, string key) =>
            c.W.Users.ById(c.Long(key)) is User o && o != FriendApi.Ensure(c) ? o : throw ApiError.Bad("user " + c.Long(key) + " is not another user");

        static UserStatus Lists(User u, UserStatus s)
        {
            s.stageList = Place(u, AvatarData.INTERIOR_PLACE.STAGE); s.wallList = Place(u, AvatarData.INTERIOR_PLACE.WALL); s.floorList = Place(u, AvatarData.INTERIOR_PLACE.FLOOR);
            s.chairList = Place(u, AvatarData.INTERIOR_PLACE.CHAIR); s.interiorList = Place(u, AvatarData.INTERIOR_PLACE.INTERIOR);
            return s;
        }

        public static int Units(User u, int id) => u.Avatars.Contains(id) ? 1 + u.Theatre.Units.GetValueOrDefault(id) : 0;

        // Every avatar of a place: owned ones with their units, the others for sale at their price (a positive price in stars, a negative one in jewels).
        static List<AvatarData> Place(User u, AvatarData.INTERIOR_PLACE place) => Avatars.Where(a => a.place == (int)place).Select((a, i) => new AvatarData
        {
            id = a.id, name = a.name, price = a.price, assetName = "avatar_" + a.id, interiorPlace = place, num = Units(u, a.id), isOpen = true, isNew = u.Avatars.Contains(a.id) && !u.SeenAvatars.Contains(a.id),
            isSale = a.price != 0, unlockText = "", skillName = "", skillText = "", seriesName = "Series 1", seriesText = "", idx = i, isBuy = a.price != 0,
        }).ToList();

        static TheatreDeckData Deck(User u) => new TheatreDeckData(u.Theatre.Deck[0], u.Theatre.Deck[1], u.Theatre.Deck[2], u.Theatre.Deck[3], u.Theatre.Deck.Skip(4).ToArray());

        // Places the avatars the call names after buying those in buy_list (an id once per unit; a bought one is not new): all of a place's kind, each placed unit
        // owned, the price paid.
        static object ChangeDeck(Call c)
        {
            User u = c.U;
            var deck = new[] { c.Int("stage_id"), c.Int("wall_id"), c.Int("floor_id"), c.Int("chair_id") }.Concat(c.Ids("interior_list").Select(i => (int)i)).ToArray();
            var buy = c.Ids("buy_list").Select(i => Avatars.FirstOrDefault(a => a.id == i)).ToList();
            if (deck.Length != 4 + InteriorSlots || buy.Any(a => a.id == 0)) throw ApiError.Bad("bad layout");
            int stars = buy.Where(a => a.price > 0).Sum(a => a.price), jewels = -buy.Where(a => a.price < 0).Sum(a => a.price);
            if (stars > u.Emotional || jewels > u.Jewel) throw ApiError.Bad("not enough to buy");
            int Have(int id) => Units(u, id) + buy.Count(a => a.id == id);
            for (int i = 0; i < deck.Length; i++)
            {
                int place = Math.Min(i, 4), id = deck[i];
                if (id == 0 && i >= 4) continue;
                if (!Avatars.Any(a => a.id == id && a.place == place)) throw ApiError.Bad("avatar " + id + " does not go there");
                if ((i < 4 ? 1 : deck.Skip(4).Count(x => x == id)) > Have(id)) throw ApiError.Bad("avatar " + id + " is not owned");
            }
            u.Emotional -= stars;
            int free = Math.Min(u.JewelFree, jewels);
            u.JewelFree -= free; u.JewelBuy -= jewels - free;
            foreach (var a in buy) if (!u.Avatars.Add(a.id)) u.Theatre.Units[a.id] = u.Theatre.Units.GetValueOrDefault(a.id) + 1;
            u.SeenAvatars.UnionWith(buy.Select(a => a.id));
            deck.CopyTo(u.Theatre.Deck, 0);
            return Lists(u, new UserStatus { playerState = UserApi.State(u) });
        }

        // The users seated in a theatre: its owner's friends first, then the other users, up to the seats.
        static List<User> Seated(Call c, User owner) =>
            c.W.Users.All.Where(o => o != owner).OrderBy(o => owner.Theatre.Friends.Contains(o.Id) ? 0 : 1).ThenBy(o => o.Id).Take(Seats).ToList();

        // One spectator a seat (index from 1): a friend bears a rare star, another user a common one; a star is ripe RipenSec after its last harvest.
        static List<VisitorData> Visitors(Call c, User owner) => Seated(c, owner).Select((o, i) =>
        {
            bool friend = owner.Theatre.Friends.Contains(o.Id);
            int last = owner.Theatre.Harvested.GetValueOrDefault(o.Id), rarity = friend ? 2 : 1;
            return new VisitorData(0, (int)o.Id, i + 1, (int)o.Id, last + RipenSec <= Now() ? VisitorData.UNIT_STATUS.CAN_DO : VisitorData.UNIT_STATUS.CANNOT, o.Name, o.Comment,
                (VisitorData.DROP_RARITY)rarity, AssetData.TYPE.MONEY, 0, CoinsPerStar * rarity, last, last + RipenSec, friend ? VisitorData.VISITOR_TYPE.FRIEND : VisitorData.VISITOR_TYPE.OTHER)
            { friendData = FriendApi.View(owner, o) };
        }).ToList();

        // Each named seat whose star is ripe gives its coins and stars (EP) and starts ripening again; other seats give nothing.
        public static void Harvest(Call c, IEnumerable<long> indexes)
        {
            User u = FriendApi.Ensure(c);
            var seats = Visitors(c, u);
            foreach (var v in indexes.Distinct().Select(i => seats.FirstOrDefault(s => s.index == i)).Where(v => v != null && v.status == VisitorData.UNIT_STATUS.CAN_DO))
            {
                u.Money += v.assetNum;
                u.Emotional += EpPerStar * (int)v.rarity;
                u.Theatre.Harvested[v.userId] = Now();
            }
        }

        // A friend's theatre is cheered once a day with a stamp, which stays on their theatre; the cheer gives gacha points and the friend's thanks.
        static object Cheer(Call c)
        {
            User u = c.U, f = Friend(c, "friend_uid");
            if (!u.Theatre.Friends.Contains(f.Id)) throw ApiError.Bad("user " + f.Id + " is not a friend");
            int stamp = c.Int("stamp_mst_id");
            if (!StampKinds.Any(s => s.id == stamp)) throw ApiError.Bad("unknown stamp " + stamp);
            if (f.Theatre.CheeredBy.GetValueOrDefault(u.Id) == FriendApi.Day()) throw ApiError.Bad("already cheered today");
            f.Theatre.CheeredBy[u.Id] = FriendApi.Day();
            f.Theatre.Stamps.Add(new CheerStampData { stamp_mst_id = stamp, stamp_pos_x = (float)Convert.ToDouble(c.P["stamp_pos_x"] ?? 0.0), stamp_pos_y = (float)Convert.ToDouble(c.P["stamp_pos_y"] ?? 0.0) });
            u.GachaPoint += CheerGachaPoints;
            return new OrderData.TheatreCheerRewardData { assets = new List<AssetData.Asset> { PresentApi.Asset((int)AssetData.TYPE.GACHA, 0, CheerGachaPoints) }, friendlyLevel = f.Theatre.CheeredBy.Count,
                talkText = "Thank you for the cheer, " + (u.Name.Length > 0 ? u.Name : "Manager") + "!", voice = "sv_" + f.LeaderCharacter.ToString("00") + "003" };
        }
    }
}
