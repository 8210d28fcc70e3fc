// Stand-in for the game server: user_data/* (PlayerData.Basic, PlayerData.State, PlayerData.BadgeInfo) from the player's state.
using System;
using System.Collections;
using System.Linq;
using static GameServer.Api;

namespace GameServer
{
    public static class UserApi
    {
        public const int ServerTimeDiff = 9 * 60 * 60;

        public static void Register(Router r)
        {
            r.Add("user_data/get_basic", c => Basic(c.U));
            r.Add("user_data/get_basic_server_time", c => Basic(c.U));
            r.Add("player_basic", c => Basic(c.U));
            r.Add("user_data/get_state", c => State(c.U));
            r.Add("user_data/get_detail", c => State(c.U));
            r.Add("user_data/get_badge_state", c => Badge(c.U));
            r.Add("user_data/update_tutorial_main", c => { c.U.TutorialMain = Math.Max(c.U.TutorialMain, c.Int("tutorialMainID")); return Basic(c.U); });
            r.Add("user_data/update_tutorial_mini", c => { int id = c.Int("tutorialMiniID"); if (id > 0 && id < 31) c.U.TutorialMini |= 1 << id; return Basic(c.U); });
            r.Add("user_data/entry_player_name", c => { c.U.Name = Name(c); return Basic(c.U); });
            r.Add("user_data/entry_player_name_real", c => { c.U.NameReal = Name(c); return Basic(c.U); });
            r.Add("user_data/entry_player_name_both", c => { c.U.Name = c.U.NameReal = Name(c); return Basic(c.U); });
            r.Add("user_data/set_leader_char", c =>
            {
                int chara = c.Int("char_id");
                if (chara < 1 || chara >= Content.Cast.Length) throw ApiError.Bad("unknown character " + chara);
                c.U.LeaderCharacter = chara;
                return true;
            });
        }

        /// <summary>A name is not empty and holds no word of the NG word table.</summary>
        static string Name(Call c)
        {
            string name = c.Str("name").Trim();
            if (name.Length == 0 || Content.NgWords.Any(w => name.Contains(w))) throw new ApiError(1201, 4, "名前", "この名前は使えません。");
            return name;
        }

        public static Hashtable Basic(User u) => H(
            "id", u.Id, "name", u.Name, "nameReal", u.NameReal, "canChangeName", true, "serverTimeNow", Now(), "serverTimeDiff", ServerTimeDiff, "localTime", 0,
            "myselfComment", u.MyselfComment, "thxComment", u.ThxComment, "comment", u.Comment, "tutorialMainCounter", u.TutorialMain, "tutorialMiniFlag", u.TutorialMini,
            "publicId", u.PublicId, "inviteFlg", false, "assetVersion", 1, "cardSlotLimit", Content.CardMax, "delayTime", 0, "usedSumCheckFlg", false, "usedWidgetFlg", false,
            "agreeNewServiceFlg", 0, "abortCode", false, "stockLimitCount", 0, "purchaseStatusFlg", true);

        public static Hashtable State(User u)
        {
            int now = Now(), sp = u.Sp(now);
            // SpTime is the moment of full recovery, which the client counts down to.
            int full = sp >= u.SpMax ? now : u.SpBaseTime + (u.SpMax - u.SpBase) * Content.StaminaHealSec;
            return H(
                "level", u.Level, "exp", u.Exp, "expMax", Content.LevelExp(Math.Min(u.Level + 1, Content.LevelCap)), "Sp", sp, "SpMax", u.SpMax, "SpTime", full,
                "SpHealSec", Content.StaminaHealSec, "jewel", u.Jewel, "jewelFree", u.JewelFree, "jewelBuy", u.JewelBuy, "money", u.Money, "gacha", 0,
                "emotional", u.Emotional, "tension", u.Tension, "tensionUsed", Content.TensionUsed, "ticket", u.Ticket, "leaderCardDataId", u.LeaderCard,
                "leaderCharacter", u.LeaderCharacter, "friendNum", 0, "friendMax", Content.FriendMax(u.Level), "cardMax", Content.CardMax, "cardAdd", 0,
                "giftSendNum", 0, "giftMaxSendNum", 5, "spectatorMax", 10, "spectatorAdd", 0, "emotionalMax", 1000, "emotionalAdd", 0, "harvestEPNormal", 0, "harvestEPRare", 0,
                "lovelyRanking", L(Content.CastIds.OrderByDescending(ch => u.Lovely[ch]).ThenBy(ch => ch).Select(ch => CharacterApi.View(u, ch))),
                "info_mt_html", "", "eventMangerMstId", 0, "eventEnableFlag", false, "eventPoint", 0, "eventTicketNum", 0, "eventTicketTotal", 0,
                "eventRankingRank", 0, "eventRankingPrevRank", 0, "eventCharacterList", new ArrayList(), "agreeId", 0, "revolCardIdList", L(new[] { u.RevolCard }),
                "chatNewFlg", false, "chatType", 0, "chatIndex", 0, "premiumEnable", false,
                "premiumData", H("premiumRemainingDay", 0, "premiumCharaId", 0, "premiumStatus", 0, "memberCardImageName", "", "premiumInfoId", 0, "info_mt_html", ""),
                "systemMst", H("UserDataSystemMst", 1, "TheatreHarvestSystemMst", 1, "StorySystemMst", 1, "PerformPubliclySystemMst", 1, "GachaSystemMst", 1,
                    "EventSystemMst", 1, "CharacterSystemMst", 1, "CardFusionSystemMst", 1));
        }

        /// <summary>Each flag says there is something new in that menu: unopened presents, unread open stories, unseen avatars, a collection node the keys can open.</summary>
        public static Hashtable Badge(User u) => H(
            "backstage", false, "musical", false, "story", StoryApi.Unread(u), "friend", false, "avatar", u.Avatars.Except(u.SeenAvatars).Any(),
            "collection_tree", CollectionApi.CanUnlock(u), "present", u.Box.Any(), "awake", false, "force_news", false,
            "mission_quest", false, "mission_quest_new", false, "mission_quest_beginner", false);
    }
}
