// Stand-in for the game server: the small game world both the master tables and the replies are built from, so that their ids agree.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static class Content
    {
        // Main cast, index = character id (1..12; 1..7 one company, 8..12 the other).
        public static readonly string[] Cast = Enumerable.Range(0, 13).Select(i => i == 0 ? "" : "Cast " + i).ToArray();
        public static IEnumerable<int> CastIds => Enumerable.Range(1, Cast.Length - 1);
        public static int Series(int chara) => chara <= 7 ? 1 : 2;

        // Cards: per character a base card (N), its awakened form, and a rare card (R).
        public static int BaseCard(int chara) => 10000 + chara * 10 + 1;
        public static int AwakeCard(int chara) => BaseCard(chara) + 1;
        public static int RareCard(int chara) => BaseCard(chara) + 2;
        public static IEnumerable<int> CardIds => CastIds.SelectMany(c => new[] { BaseCard(c), AwakeCard(c), RareCard(c) });
        public static int CardChara(int card) => (card - 10000) / 10;
        // A private (UR) card per character, given for chapter 1's last main quest; it can be a private partner (PrivateTop, TheaTalk).
        public static int PrivateCard(int chara) => BaseCard(chara) + 3;
        public static IEnumerable<int> PrivateCards => CastIds.Select(PrivateCard);
        public static int CardKind(int card) => (card - 10000) % 10;
        public static int Rarity(int card) => CardKind(card) == 4 ? (int)CardData.RARITY.UR : CardKind(card) == 3 ? 2 : 1;
        public static bool Awakened(int card) => CardKind(card) == 2;
        public static int Attribute(int card) => CardChara(card) % 3 + 1;
        public static int MaxLevel(int card) => Rarity(card) == 2 ? 40 : Awakened(card) ? 35 : 30;
        public static int Toughness(int card, int level) => 100 + 20 * Rarity(card) + CardChara(card) + 3 * (level - 1) + (Awakened(card) ? 30 : 0);
        public static int Performance(int card, int level) => 80 + 25 * Rarity(card) + 2 * CardChara(card) + 4 * (level - 1) + (Awakened(card) ? 30 : 0);
        public static readonly string[] Skills = { "", "Score Up", "Combo Guard", "Heal" }, LeaderSkills = { "", "Music Lead", "Dance Lead", "Story Lead" };
        public static double SkillValue(int detail) => 1.0 + 0.1 * detail;
        public static int SkillDetail(int card) => Attribute(card);
        public static int LeaderSkillDetail(int card) => Rarity(card) == 2 ? Attribute(card) : 0;
        public static int SellPrice(int card) => 100 * Rarity(card);

        // Stories: main chapter 1 (101..103), per character a newbie, member and lovely story, two stories of the drama event (EventId).
        public static readonly int[] MainStories = { 101, 102, 103 };
        public static int NewbieStory(int chara) => 1000 + chara;
        public static int MemberStory(int chara) => 2000 + chara;
        public static int LovelyStory(int chara) => 3000 + chara;
        public const int EventId = 2, StoryReward = 1, StoryRewardNum = 5, StoryUnlockJewel = 10;
        public static readonly int[] EventStories = { 4001, 4002 };
        // The CPK that holds the story scripts (a tutorial-stage download).
        public const string ScriptCpk = "DramaData000";

        // Musicals: groups (ids from 1001, as the client's CPK names carry them), each in three ranks (EASY, NORMAL, HARD: SelRhythm's tutorial steps through them) of four parts
        // (segments FULL, PART_A..C); perform id = group * 100 + rank * 10 + segment. Each group has a sound and a note CPK
        // (files <name>_000, as the rhythm test menu names them).
        public static readonly string[] Musicals = { "Overture", "Daybreak", "Curtain Call" };
        public const int FirstGroup = 1001;
        public static IEnumerable<int> MusicalGroups => Enumerable.Range(FirstGroup, Musicals.Length);
        public static string MusicalName(int group) => Musicals[group - FirstGroup];
        public static readonly int[] MusicalRanks = { 1, 2, 3 }, MusicalSegments = { 1, 2, 3, 4 };
        public static int Perform(int group, int rank, int segment) => group * 100 + rank * 10 + segment;
        public static string SoundCpk(int group) => "RhythmDL_sound_" + group;
        public static string NoteCpk(int group) => "RhythmDL_note_" + group;
        // The fixed musical of the rhythm tutorial and the timing calibration (m_900101, m_900111): its CPKs come with stage 1.
        public const int TutorialGroup = 9001;

        // Items (asset ids): jewels, stamina drink, gacha ticket, collection keys; money, cards and presents are asset types (AssetData.TYPE) of their own.
        public const int JewelBuy = (int)ItemData.JEWEL_MST.BUY, JewelFree = (int)ItemData.JEWEL_MST.FREE, HealItem = 2001, GachaTicket = 3001, TreeKey = (int)ItemData.TREE_KEY_ID.COMMON_1, Badge = 5001,
            StaffPass = 5002, TalkItem = 9001, TalkReset = 10001;
        public const int AssetItem = (int)AssetData.TYPE.ITEM, AssetCard = (int)AssetData.TYPE.CARD, AssetMoney = (int)AssetData.TYPE.MONEY, AssetBackstage = (int)AssetData.TYPE.BACKSTAGE, AssetHomeFrame = (int)AssetData.TYPE.HOME_FRAME;
        public static readonly (int id, int type, string name, string unit, int value)[] Items =
        {
            (JewelBuy, (int)ItemData.TYPE.JEWEL, "Dream Stone (paid)", "個", 0), (JewelFree, (int)ItemData.TYPE.JEWEL, "Dream Stone", "個", 0),
            (HealItem, (int)ItemData.TYPE.HEAL, "Stamina Drink", "個", 50), (GachaTicket, (int)ItemData.TYPE.GACHA_TICKET, "Audition Ticket", "枚", 1),
            (TreeKey, (int)ItemData.TYPE.TREE_KEY, "Collection Key", "個", 1), (Badge, (int)ItemData.TYPE.NONE, "Dream Badge", "個", 0),
            (StaffPass, (int)ItemData.TYPE.STAFF, "Staff Pass", "枚", 3),
            (TalkItem, (int)ItemData.TYPE.CHAT_ITEM, "Talk Ticket", "枚", 10), (TalkReset, (int)ItemData.TYPE.CHAT_RESET, "Rewind Clock", "個", 1),
        };

        // Backstage presents (gifts for the cast) and theatre avatars (id, place, name).
        public static readonly (int id, string name, int price, int lovely)[] Gifts = { (1, "Flowers", 100, 10), (2, "Sweets", 300, 30), (3, "Watch", 1000, 100) };
        // An avatar's price is in stars (EP) when positive, in jewels when negative; a player starts with those that cost nothing.
        public static readonly (int id, int place, string name, int price)[] Avatars =
            { (1, 0, "Basic Stage", 0), (2, 1, "Basic Wall", 0), (3, 2, "Basic Floor", 0), (4, 3, "Basic Chair", 0), (5, 4, "Poster", 0), (6, 0, "Grand Stage", 30), (7, 4, "Flower Stand", -5) };

        public static readonly string[] NgWords = { "ngword", "forbidden" };

        // Collection tree: nodes of group 1 unlock these assets; node 1 is open from the start.
        public static readonly long[] CollectionAssets = { 1, 2, 3 };

        // Player levels: exp to reach level, stamina max, friend max.
        public const int LevelCap = 10, StaminaHealSec = 180, TensionLimit = 5, TensionUsed = 1, StartJewel = 50, StartMoney = 10000;
        public static int LevelExp(int lv) => 50 * (lv - 1) * lv;
        public static int StaminaMax(int lv) => 20 + 2 * lv;
        public static int FriendMax(int lv) => 20 + lv;
        public const int CardMax = 100;

        // SD commercials: one schedule of lines in MiniDramaScriptWork's script ([chara:id] sets the speaker).
        public static readonly MasterData.CommonSdCommercialScriptMst[] SdCommercialScript = new[] { "[chara:1]Line 1", "Line 2" }
            .Select((text, i) => new MasterData.CommonSdCommercialScriptMst { id = i + 1, sd_commercial_schedule_id = 1, index = i + 1, text = text }).ToArray();

        // Login bonus: a seven-day cycle, one reward a day, sent to the present box.
        public static readonly (int type, int id, int num)[] LoginRewards =
            { (AssetMoney, 0, 3000), (AssetItem, JewelFree, 5), (AssetItem, HealItem, 1), (AssetMoney, 0, 5000), (AssetItem, GachaTicket, 1), (AssetItem, JewelFree, 10), (AssetCard, RareCard(2), 1) };

        // Downloadable files: the CPK files of every stage (stage 0: the musical screen downloads its own) and the asset bundles the tables name.
        public static IEnumerable<(string name, int stage)> Cpks =>
            new[] { ("common_se", 1), ("voice_common", 1), (ScriptCpk, 1), ("bgm_common", 2) }.Concat(MusicalGroups.Append(TutorialGroup).SelectMany(g => new[] { SoundCpk(g), NoteCpk(g) }.Select(n => (n + "_000", g == TutorialGroup ? 1 : 0))));
        public static string FrameAsset(int frame) => "home_frame_" + frame.ToString("00");
        public static IEnumerable<string> Bundles =>
            new[] { 1, 2 }.Select(FrameAsset)
            .Concat(CardIds.Concat(PrivateCards).SelectMany(c => new[] { "card_s_", "card_m_", "card_l_", "card_c_", "card_bg_", "card_bgcpp_" }.Select(p => p + c)))
            .Concat(CastIds.SelectMany(c => new[] { "pchara_s_", "pchara_name_" }.Select(p => p + c.ToString("00"))))
            .Concat(Avatars.Select(a => "avatar_" + a.id)).Concat(MusicalGroups.Select(g => "jacket_" + g))
            .Concat(Items.Select(i => "item_s_" + i.id)).Concat(Gifts.Select(g => "present_" + g.id)).Concat(CollectionAssets.Select(a => "collection_" + a))
            .Concat(MainStories.Concat(CastIds.SelectMany(c => new[] { NewbieStory(c), MemberStory(c), LovelyStory(c) })).Concat(EventStories).Select(s => "story_" + s))
            .Concat(new[] { "chapter_01", "login_bonus_bg", "item_money", "limited_offer_banner" }).Concat(Enumerable.Range(1, 4).SelectMany(e => new[] { "event_0" + e, "event_top_bg_" + e, "event_top_copy_" + e, "bingocard_banner_" + e, "item_s_event_" + e }));
    }
}
