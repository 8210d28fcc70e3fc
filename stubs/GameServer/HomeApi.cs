// Stand-in for the game server: home_scene/index (the Home screen's UserStatus in pages, isApiFinish on the last), the daily login bonus, the banners,
// the SD commercials and the commercial story they store, the home frames, the premium status and the limited offer.
using System;
using System.Collections.Generic;
using System.Linq;
using static GameServer.Content;

namespace GameServer
{
    public static class HomeApi
    {
        public const int LastPage = 1;

        const int OfferDays = 3;

        public static void Register(Router r)
        {
            r.Add("home_scene/index", c => Page(c.U, c.Int("index")));
            r.Add("login_bonus/get_list", c => LoginBonus(c.U));
            r.Add("news_info/banner_list", c => MusicalGroups.Select(g => Banner("jacket_" + g, PlayerData.BannerInfo.SCENE_ID.RHYTHM_SELECT))
                .Append(Banner("story_" + MainStories[0], PlayerData.BannerInfo.SCENE_ID.DRAMA)).Append(EventApi.Banner(c.U)).ToList());
            r.Add("common/sdcommercial/list", c => Commercials(c.U));
            r.Add("common/sdcommercial/end", c => EndCommercial(c.U, c.Long("master_id")));
            r.Add("story_data/get_commercial_story_data", c => new DramaData.CommercialStory { id = c.U.CommercialStory });
            r.Add("user_data/get_home_frame_list", c => new UserStatus { homeFrameIdList = c.U.HomeFrames.ToList() });
            r.Add("user_data/set_home_frame", c => SetFrame(c.U, c.Int("frame_id")));
            r.Add("purchase/get_premium_status", c => new UserStatus { playerBasic = UserApi.Basic(c.U), playerState = UserApi.State(c.U) });
        }

        // The SD commercials of the script master (one per schedule, its lines in order) that the player has not seen.
        static List<SdCommercialData> Commercials(User u) =>
            SdCommercialScript.GroupBy(l => l.sd_commercial_schedule_id)
            .Where(g => !u.SeenCommercials.Contains(g.Key))
            .Select(g => new SdCommercialData { master_id = g.Key, script_list = g.OrderBy(l => l.index).Select(l => l.text).ToList() }).ToList();

        // A commercial seen (to its end or skipped) is not shown again, and stores the commercial story it advertises (its resource id is the schedule's).
        static bool EndCommercial(User u, long id)
        {
            if (!Commercials(u).Any(x => x.master_id == id)) throw ApiError.Bad("no commercial " + id + " to end");
            u.SeenCommercials.Add(id);
            u.CommercialStory = (int)id;
            return true;
        }

        // The stored commercial story starts in the story viewer (no first-read reward); read there, it is cleared.
        public static UserStatus StartCommercial(User u, int id)
        {
            if (id == 0 || id != u.CommercialStory) throw ApiError.Bad("commercial story " + id + " is not stored");
            return new UserStatus { orderDramaStart = new OrderData.DramaStartData { isFirst = true } };
        }

        public static UserStatus ReadCommercial(User u, int id)
        {
            StartCommercial(u, id);
            u.CommercialStory = 0;
            return new UserStatus { orderDramaFinish = new OrderData.DramaFinishData { readNum = 1 }, mainQuestClearInfoList = new List<PlayerData.MainQuestInfo>() };
        }

        static PlayerData.State SetFrame(User u, int frame)
        {
            if (!u.HomeFrames.Contains(frame)) throw ApiError.Bad("frame " + frame + " is not the player's");
            u.FrameId = frame;
            return UserApi.State(u);
        }

        // The limited offer runs with the server's gacha and shop sales; its dialog opens by itself once a day.
        static LimitedOfferData Offer(User u)
        {
            var today = DateTimeOffset.UtcNow.UtcDateTime.AddSeconds(UserApi.ServerTimeDiff).Date;
            bool open = u.LastOfferDialogDay != today;
            u.LastOfferDialogDay = today;
            ulong end = (ulong)(new DateTimeOffset(today).ToUnixTimeSeconds() + OfferDays * 86400L);
            return new LimitedOfferData { bannerName = "limited_offer_banner", dialogTitle = "Limited offer", gachaMessage = "Gacha sale", shopMessage = "Shop sale",
                bothMessage = "Gacha and shop sale", gachaOfferEndTime = end, shopOfferEndTime = end - 86400, allOfferEndTime = end, isOpenDialog = open ? 1 : 0 };
        }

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
                page.sdCommercialDataList = Commercials(u);
                page.commercialStroryData = new DramaData.CommercialStory { id = u.CommercialStory };
                page.limitedOfferData = Offer(u);
                page.bingoCardInfoList = BingoApi.Active(u);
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
