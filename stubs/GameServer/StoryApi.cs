// Stand-in for the game server: story_data/* (the DramaData lists and the story start/finish orders) with what the player has opened and read.
using System.Collections.Generic;
using System.Linq;
using static GameServer.Api;
using static GameServer.Content;

namespace GameServer
{
    public static class StoryApi
    {
        const int Main = (int)DramaData.STORY_TYPE.MAIN, Member = (int)DramaData.STORY_TYPE.MEMBER, Lovely = (int)DramaData.STORY_TYPE.LOVELY, Newbie = (int)DramaData.STORY_TYPE.NEWBIE;

        public static void Register(Router r)
        {
            r.Add("story_data/get_story_data_list", c => new UserStatus { dramaList = Drama(c.U) });
            r.Add("story_data/start_story", c =>
            {
                int id = Open(c);
                bool first = !c.U.StoryReads.ContainsKey(id);
                return new UserStatus { orderDramaStart = new OrderData.DramaStartData { asset = first ? PresentApi.Asset(AssetItem, JewelFree, StoryRewardNum) : null,
                    isFirst = first, readNum = c.U.StoryReads.GetValueOrDefault(id) } };
            });
            r.Add("story_data/finish_story", c =>
            {
                if (c.Int("story_type") == (int)DramaData.STORY_TYPE.COMMERCIAL) return HomeApi.ReadCommercial(c.U, c.Int("story_id"));
                int id = Open(c), read = c.U.StoryReads.GetValueOrDefault(id) + 1;
                c.U.StoryReads[id] = read;
                if (read == 1) c.U.Gain(AssetItem, JewelFree, StoryRewardNum, Now());
                return new UserStatus { orderDramaFinish = new OrderData.DramaFinishData { readNum = read }, mainQuestClearInfoList = new List<PlayerData.MainQuestInfo>() };
            });
        }

        // The story the call names, which must be open to the player.
        static int Open(Call c)
        {
            int id = c.Int("story_id");
            if (!Stories(c.U).Any(s => s.id == id && s.open)) throw ApiError.Bad("story " + id + " is not open");
            return id;
        }

        // Every story with its type and whether it is open: main chapter in order, a cast member's debut with their first card, their own story with an awakened card, the lovely story at lovely level 2.
        static IEnumerable<(int id, int type, int ch, bool open)> Stories(User u) =>
            MainStories.Select((id, i) => (id, Main, 0, i == 0 || u.StoryReads.ContainsKey(MainStories[i - 1])))
            .Concat(CastIds.SelectMany(ch => new[]
            {
                (NewbieStory(ch), Newbie, ch, u.Pictorial.ContainsKey(BaseCard(ch)) || u.Pictorial.ContainsKey(RareCard(ch))),
                (MemberStory(ch), Member, ch, u.Pictorial.ContainsKey(AwakeCard(ch))),
                (LovelyStory(ch), Lovely, ch, CharacterApi.LovelyLv(u.Lovely[ch]) >= 2),
            }));

        public static bool Unread(User u) => Stories(u).Any(s => s.open && !u.StoryReads.ContainsKey(s.id));

        static List<DramaData.EpisodeData> Episodes(User u, IEnumerable<(int id, int type, int ch, bool open)> list) => list.Select((s, i) => new DramaData.EpisodeData
        {
            readCount = u.StoryReads.GetValueOrDefault(s.id), id = s.id, cardId = s.ch > 0 ? BaseCard(s.ch) : 0, title = "EP." + (i + 1),
            subtitle = s.ch > 0 ? Cast[s.ch] : "Chapter 1", image = "story_" + s.id, override_story_type = s.type, unlock_list_active_flg = 1, is_unlock = s.open ? 1 : 0, unlock_text = "",
        }).ToList();

        static DramaData Drama(User u)
        {
            var all = Stories(u).ToList();
            var none = new List<(int id, int type, int ch, bool open)>();
            return new DramaData
            {
                MainDrama = new List<DramaData.ChapterData> { new DramaData.ChapterData { number = 1, text = "Chapter 1", image = "chapter_01", Episode = Episodes(u, all.Where(s => s.type == Main)) } },
                EventDrama = new List<DramaData.ChapterData>(),
                MainCharaDrama = CastIds.Select(ch => new DramaData.CharaList { MainEpisode = Episodes(u, all.Where(s => s.ch == ch && s.type == Newbie)),
                    SubEpisode = Episodes(u, all.Where(s => s.ch == ch && s.type == Member)), ExtEpisode = Episodes(u, all.Where(s => s.ch == ch && s.type == Lovely)) }).ToList(),
                OtherCharaDrama = new DramaData.CharaList { MainEpisode = Episodes(u, none), SubEpisode = Episodes(u, none), ExtEpisode = Episodes(u, none) },
                CollectionDrama = new List<DramaData.EpisodeData>(),
            };
        }
    }
}
