// Stand-in for the game server: home_scene/index (the Home screen's UserStatus in pages, isApiFinish on the last), the daily login bonus and the banners.
using System;
using System.Collections.Generic;
using System.Linq;
using static GameServer.Content;

namespace GameServer
{
    public static class HomeApi
    {
        public const int LastPage = 1;

        public static void Register(Router r)
        {
            r.Add("home_scene/index", c => Page(c.U, c.Int("index")));
            r.Add("login_bonus/get_list", c => LoginBonus(c.U));
            // The frames a player has: the first always, the second while a member (ShopApi.Premium).
            r.Add("user_data/get_home_frame_list", c => new UserStatus { homeFrameIdList = Frames(c.U) });
            r.Add("user_data/set_home_frame", c =>
            {
                if (!Frames(c.U).Contains(c.Int("frame_id"))) throw ApiError.Bad("no frame " + c.Int("frame_id"));
                c.U.FrameId = c.Int("frame_id");
                return UserApi.State(c.U);
            });
            r.Add("news_info/banner_list", c => MusicalGroups.Select(g => Banner("jacket_" + g.ToString("00"), PlayerData.BannerInfo.SCENE_ID.RHYTHM_SELECT))
                .Append(Banner("story_" + MainStories[0], PlayerData.BannerInfo.SCENE_ID.DRAMA)).ToList());
        }

        static List<int> Frames(User u) => ShopApi.Premium(u).premiumStatus > 0 ? new List<int> { 1, 2 } : new List<int> { 1 };

        static PlayerData.BannerInfo Banner(string asset, PlayerData.BannerInfo.SCENE_ID scene) => new PlayerData.BannerInfo(asset, (int)scene) { info_mt_html = "" };

        /// <summary>Page 0 carries the player (basic, state with the lovely ranking, badges, home frame); page 1 the day's login bonus and the rest, and ends the paging.</summary>
        static UserStatus Page(User u, int index)
        {
            if (index < 0 || index > LastPage) throw ApiError.Bad("no home page " + index);
            bool first = index == 0, last = index == LastPage;
            var page = new UserStatus
            {
                isApiFinish = last,
                homeSceneConnection = new UserStatus.HomeSceneConnection
                {
                    playerBasic = first, playerState = first, characterList = first, badgeInfo = first, homeSceneData = first,
                    sdCommercialDataList = last, commercialStroryData = last, playerAcceptFriends = last, characterTalk = last && u.LeaderCharacter > 0, loginBonus = last,
                    campaignBoostData = last, limitedOfferData = last, homeInfomationData = last, membershipBonusData = last,
                },
            };
            if (first)
            {
                page.playerBasic = UserApi.Basic(u);
                page.playerState = UserApi.State(u);
                page.characterList = page.playerState.lovelyRanking;
                page.badgeInfo = UserApi.Badge(u);
                page.homeSceneData = new HomeSceneData { frameId = u.FrameId };
            }
            if (last)
            {
                page.loginBonus = LoginBonus(u);
                page.sdCommercialDataList = new List<SdCommercialData>();
                page.commercialStroryData = new DramaData.CommercialStory();
                page.playerAcceptFriends = new List<PlayerData.Friend>();
                if (u.LeaderCharacter > 0) page.characterTalk = CharacterApi.Talk(u, u.LeaderCharacter);
            }
            return page;
        }

        /// <summary>The first call of each server day counts a login and sends that day's reward of the seven-day cycle to the present box; later calls that day have no bonus.
        /// A leader of the second company gets a five-day cycle, which LoginBonusBase2Main reads from itemList[7..11] (getIdx 7 + day).</summary>
        public static PlayerData.LoginBonusData LoginBonus(User u)
        {
            var today = DateTimeOffset.UtcNow.UtcDateTime.AddSeconds(UserApi.ServerTimeDiff).Date;
            var bonus = new PlayerData.LoginBonusData { bonusInfoList = new List<PlayerData.LoginBonusInfo>() };
            if (u.LastBonusDay == today) return bonus;
            u.LastBonusDay = today;
            int chara = Math.Max(1, u.LeaderCharacter);
            bool five = CardData.IsGenesisCharacterID(chara);
            var rewards = five ? LoginRewards.Concat(LoginRewards.Take(5)).ToArray() : LoginRewards;
            int day = u.LoginDays++ % (five ? 5 : LoginRewards.Length), idx = five ? LoginRewards.Length + day : day;
            var (type, id, num) = rewards[idx];
            PresentApi.Send(u, type, id, num, "Login bonus day " + (day + 1));
            bonus.bonusInfoList.Add(new PlayerData.LoginBonusInfo { bonusType = PlayerData.LOGIN_BONUS_TYPE.CONTINUOUS, charaId = chara, text = "Day " + (day + 1),
                bgName = "login_bonus_bg", getIdx = idx, itemList = rewards.Select(x => PresentApi.Asset(x.type, x.id, x.num)).ToList(),
                completeBonus = PresentApi.Asset(AssetItem, JewelFree, 20) });
            return bonus;
        }
    }
}
