// Stand-in for the game server: user_data/* (PlayerData.Basic, PlayerData.State, PlayerData.BadgeInfo) from the player's state.
using System;
using System.Collections.Generic;
using System.Linq;
using static GameServer.Api;

namespace GameServer
{
    public static class UserApi
    {
        public const int ServerTimeDiff = 9 * 60 * 60, HealJewel = 10;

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
            r.Add("user_data/heal_stamina", c => { ShopApi.SpendJewel(c.U, HealJewel); AddSp(c.U, c.U.SpMax); return State(c.U); });
            r.Add("user_data/set_leader_char", c =>
            {
                int chara = c.Int("char_id");
                if (chara < 1 || chara >= Content.Cast.Length) throw ApiError.Bad("unknown character " + chara);
                c.U.LeaderCharacter = chara;
                return true;
            });
        }

        // AP counted from now: what has recovered so far plus the gain, which may go over the max.
        public static void AddSp(User u, int gain)
        {
            int now = Now();
            u.SpBase = u.Sp(now) + gain;
            u.SpBaseTime = now;
        }

        // A name is not empty and holds no word of the NG word table.
        static string Name(Call c)
        {
            string name = c.Str("name").Trim();
            if (name.Length == 0 || Content.NgWords.Any(w => name.Contains(w))) throw new ApiError(1201, 4, "名前", "この名前は使えません。");
            return name;
        }

        public static PlayerData.Basic Basic(User u) => new PlayerData.Basic
        {
            id = u.Id, name = u.Name, nameReal = u.NameReal, canChangeName = true, serverTimeNow = Now(), serverTimeDiff = ServerTimeDiff,
            myselfComment = u.MyselfComment, thxComment = u.ThxComment, comment = u.Comment, tutorialMainCounter = u.TutorialMain, tutorialMiniFlag = u.TutorialMini,
            publicId = u.PublicId, assetVersion = 1, cardSlotLimit = Content.CardMax, inviteFlg = true,
        };

        public static PlayerData.State State(User u)
        {
            int now = Now(), sp = u.Sp(now);
            return EventApi.Fill(u, new PlayerData.State
            {
                level = u.Level, exp = u.Exp, expMax = Content.LevelExp(Math.Min(u.Level + 1, Content.LevelCap)), Sp = sp, SpMax = u.SpMax,
                // SpTime is the moment of full recovery, which the client counts down to.
                SpTime = sp >= u.SpMax ? now : u.SpBaseTime + (u.SpMax - u.SpBase) * Content.StaminaHealSec, SpHealSec = Content.StaminaHealSec,
                jewel = u.Jewel, jewelFree = u.JewelFree, jewelBuy = u.JewelBuy, money = u.Money, emotional = u.Emotional, tension = u.Tension,
                tensionUsed = Content.TensionUsed, ticket = u.Ticket, gacha = u.GachaPoint, leaderCardDataId = u.LeaderCard, leaderCharacter = u.LeaderCharacter,
                friendMax = Content.FriendMax(u.Level), cardMax = Content.CardMax, cardAdd = u.CardAdd, premiumEnable = true, giftMaxSendNum = BackstageApi.Visits,
                giftSendNum = BackstageApi.VisitsLeft(u), spectatorMax = 10, emotionalMax = 1000,
                lovelyRanking = Content.CastIds.OrderByDescending(ch => u.Lovely[ch]).ThenBy(ch => ch).Select(ch => CharacterApi.View(u, ch)).ToList(),
                info_mt_html = "", eventCharacterList = new List<CharacterData>(), revolCardIdList = new List<ulong> { u.RevolCard },
                chatType = u.RevolCard != 0 ? PlayerData.PRIVATE_CHAT_TYPE.CARD : PlayerData.PRIVATE_CHAT_TYPE.NONE, chatIndex = ChatApi.Read(u),
                premiumData = ShopApi.Premium(u), systemMst = new PlayerData.SystemMst(),
            });
        }

        // Each flag says there is something new in that menu: unopened presents, unread open stories, unseen avatars, a collection node the keys can open.
        public static PlayerData.BadgeInfo Badge(User u) => new PlayerData.BadgeInfo
        {
            story = StoryApi.Unread(u), avatar = u.Avatars.Except(u.SeenAvatars).Any(), collection_tree = CollectionApi.CanUnlock(u), present = u.Box.Any(),
        };
    }
}
