// Stand-in for the game server: the players' state, held in memory for the life of the process.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed class Card
    {
        public ulong DataId;
        public int MstId, Level = 1, Exp, Kizuna, Limit, ShowType, CreatedAt;
        public bool Locked;
    }

    public sealed class Deck
    {
        public int Index;
        public string Name;
        public ulong[] Cards = new ulong[7];
    }

    public sealed class Present
    {
        public ulong Id;
        public int AssetType, AssetId, Num, CreatedAt, ReceivedAt;
        public string Message;
    }

    public sealed class User
    {
        public long Id;
        public string Uuid, Sid, PublicId, Name = "", NameReal = "", MyselfComment = "", ThxComment = "", Comment = "";
        public bool Created;
        public int TutorialMain, TutorialMini, Level = 1, Exp, Money, JewelFree, JewelBuy, Tension, Ticket, Emotional, GachaPoint, LeaderCharacter, FrameId = 1;
        public int SpBase, SpBaseTime;
        public ulong LeaderCard, RevolCard, NextDataId = 1, NextPresentId = 1;
        public readonly List<Card> Cards = new List<Card>();
        public readonly List<Deck> Decks = new List<Deck>();
        public int MainDeck = 1;
        public readonly SortedDictionary<int, int> Items = new SortedDictionary<int, int>(), Pictorial = new SortedDictionary<int, int>(), Gifts = new SortedDictionary<int, int>(), StoryReads = new SortedDictionary<int, int>();
        public readonly int[] Lovely = new int[Content.Cast.Length];
        public readonly List<Present> Box = new List<Present>(), Log = new List<Present>();
        public readonly HashSet<long> Collection = new HashSet<long> { Content.CollectionAssets[0] };
        public readonly HashSet<int> StoryUnlocks = new HashSet<int>();
        // A player starts with the avatars that cost nothing, already seen; one bought later is new until the layout closes.
        public readonly HashSet<int> Avatars = new HashSet<int>(Content.Avatars.Where(a => a.price == 0).Select(a => a.id)), SeenAvatars = new HashSet<int>(Content.Avatars.Where(a => a.price == 0).Select(a => a.id));
        public readonly TheatreState Theatre = new TheatreState();
        public int LoginDays;
        public Users Registry;
        public readonly Dictionary<int, EventApi.Record> Events = new Dictionary<int, EventApi.Record>();
        // What the player has done, counted for the missions (MissionApi.Count), and the mission and bingo rewards taken.
        public readonly Dictionary<string, int> Counts = new Dictionary<string, int>();
        public readonly HashSet<string> Taken = new HashSet<string>();
        public DateTime LastBonusDay, LastOfferDialogDay;
        // Home: the SD commercials seen, the commercial story a seen commercial has stored (0: none), the home frames owned.
        public readonly HashSet<long> SeenCommercials = new HashSet<long>();
        public int CommercialStory;
        public readonly SortedSet<int> HomeFrames = new SortedSet<int> { 1 };
        // The shops and purchases (ShopApi), the campaigns and offer wall id (NewsApi).
        public int CardAdd, Premium, PremiumChara, PremiumUntil;
        public string NoahId;
        public readonly Dictionary<int, int> ShopBought = new Dictionary<int, int>();
        public readonly List<int> CanceledOrders = new List<int>();
        public readonly HashSet<string> Receipts = new HashSet<string>(), Serials = new HashSet<string>();

        public int SpMax => Content.StaminaMax(Level);
        // A heal may lift AP over its max, where it stays until spent.
        public int Sp(int now) => SpBase >= SpMax ? SpBase : Math.Min(SpMax, SpBase + (now - SpBaseTime) / Content.StaminaHealSec);
        public int Jewel => JewelFree + JewelBuy;

        public Card Card(ulong id) => Cards.FirstOrDefault(c => c.DataId == id);

        public Card AddCard(int mst, int now)
        {
            var c = new Card { DataId = NextDataId++, MstId = mst, CreatedAt = now };
            Cards.Add(c);
            Pictorial[mst] = Pictorial.GetValueOrDefault(mst) + 1;
            return c;
        }

        public void Gain(int assetType, int assetId, int num, int now)
        {
            switch (assetType)
            {
                case Content.AssetMoney: Money += num; break;
                case Content.AssetBackstage: Gifts[assetId] = Gifts.GetValueOrDefault(assetId) + num; break;
                case Content.AssetHomeFrame: HomeFrames.Add(assetId); break;
                case Content.AssetCard: for (int i = 0; i < num; i++) AddCard(assetId, now); break;
                default:
                    if (assetId == Content.JewelFree) JewelFree += num;
                    else if (assetId == Content.JewelBuy) JewelBuy += num;
                    else Items[assetId] = Items.GetValueOrDefault(assetId) + num;
                    break;
            }
        }
    }

    public sealed class Users
    {
        readonly Dictionary<string, User> byUuid = new Dictionary<string, User>(), bySid = new Dictionary<string, User>();
        long nextId = 1;

        // A new account with a fresh session; a given uuid (a device starting over) takes the place of the old account.
        public User Create(string uuid, int now)
        {
            var u = new User { Registry = this, Id = nextId++, Uuid = string.IsNullOrEmpty(uuid) ? Guid.NewGuid().ToString() : uuid, Money = Content.StartMoney, JewelFree = Content.StartJewel, Tension = Content.TensionLimit, SpBaseTime = now };
            u.PublicId = (100000000 + u.Id * 7919 % 900000000).ToString();
            u.SpBase = u.SpMax;
            if (byUuid.TryGetValue(u.Uuid, out var old) && old.Sid != null) bySid.Remove(old.Sid);
            byUuid[u.Uuid] = u;
            NewSession(u);
            return u;
        }

        // Logs a known uuid in with a new session; the previous session id stops working.
        public User Login(string uuid)
        {
            if (uuid == null || !byUuid.TryGetValue(uuid, out var u)) return null;
            NewSession(u);
            return u;
        }

        public User ById(long id) => byUuid.Values.FirstOrDefault(u => u.Id == id);
        public IEnumerable<User> All => byUuid.Values;

        public User BySid(string sid) => sid != null && bySid.TryGetValue(sid, out var u) ? u : null;

        void NewSession(User u)
        {
            if (u.Sid != null) bySid.Remove(u.Sid);
            u.Sid = Guid.NewGuid().ToString("N");
            bySid[u.Sid] = u;
        }
    }

    // Everything one server holds: the users, the generated master tables and the placeholder files.
    public sealed class World
    {
        public readonly Users Users = new Users();
        public readonly Masters Masters;

        public World(string contents)
        {
            Masters = new Masters(contents);
        }
    }
}
