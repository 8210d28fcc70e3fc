// Stand-in for the game server: story_data/* (the DramaData lists, the story start/finish orders, jewel unlocks) with what the player has opened and read,
// and the story scripts in the CPK the client's story scene reads them from.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using static GameServer.Api;
using static GameServer.Content;

namespace GameServer
{
    public static class StoryApi
    {
        const int Main = (int)DramaData.STORY_TYPE.MAIN, Member = (int)DramaData.STORY_TYPE.MEMBER, Lovely = (int)DramaData.STORY_TYPE.LOVELY, Newbie = (int)DramaData.STORY_TYPE.NEWBIE,
            Event = (int)DramaData.STORY_TYPE.EVENT;

        public static void Register(Router r)
        {
            r.Add("story_data/get_story_data_list", c => new UserStatus { dramaList = Drama(c.U) });
            r.Add("story_data/start_story", c =>
            {
                if (c.Int("story_type") == (int)DramaData.STORY_TYPE.COMMERCIAL) return HomeApi.StartCommercial(c.U, c.Int("story_id"));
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
                if (read == 1 && id == MainStories[MainStories.Length - 1]) { c.U.AddCard(PrivateCard(Math.Max(1, c.U.LeaderCharacter)), Now()); c.U.Gain(AssetItem, TalkItem, 1, Now()); }
                return new UserStatus { orderDramaFinish = new OrderData.DramaFinishData { readNum = read }, mainQuestClearInfoList = read == 1 ? Quests(id) : null };
            });
            // A story that is not open and has a jewel price opens for that price (free jewels spent first).
            r.Add("story_data/unlock_jewel", c =>
            {
                int id = c.Int("story_id");
                var s = Stories(c.U).FirstOrDefault(x => x.id == id && !x.open && x.price > 0);
                if (s.id == 0) throw ApiError.Bad("story " + id + " cannot be unlocked");
                if (c.U.Jewel < s.price) throw ApiError.Bad("not enough jewels");
                int free = Math.Min(c.U.JewelFree, s.price);
                c.U.JewelFree -= free;
                c.U.JewelBuy -= s.price - free;
                c.U.StoryUnlocks.Add(id);
                return true;
            });
        }

        // The story the call names, which must be open to the player.
        static int Open(Call c)
        {
            int id = c.Int("story_id");
            if (!Stories(c.U).Any(s => s.id == id && s.open)) throw ApiError.Bad("story " + id + " is not open");
            return id;
        }

        // Reading a main story clears the main quest of that story: it opens the next one (the last gives a talk ticket, an item as the dialog shows rewardItemID, beside
        // the leader's private card that the last story gives). The list ends with the next goal, or null after the last.
        static List<PlayerData.MainQuestInfo> Quests(int id)
        {
            int i = Array.IndexOf(MainStories, id);
            if (i < 0) return null;
            return new List<PlayerData.MainQuestInfo> { Quest(i), i + 1 < MainStories.Length ? Quest(i + 1) : null };
        }

        static PlayerData.MainQuestInfo Quest(int i) => i + 1 < MainStories.Length
            ? new PlayerData.MainQuestInfo { termsText = "Read EP." + (i + 1), rewardText = "EP." + (i + 2), rewardType = PlayerData.MainQuestInfo.RewardType.UNLOCK_DORAMA, rewardItemID = MainStories[i + 1] }
            : new PlayerData.MainQuestInfo { termsText = "Read EP." + (i + 1), rewardText = "Talk Ticket", rewardType = PlayerData.MainQuestInfo.RewardType.PRESENT_ASSET_ITEM,
                rewardItemID = TalkItem, asset = PresentApi.Asset(AssetItem, TalkItem, 1) };

        // Every story with its type and cast member: main chapter 1, per cast member a debut, their own and a lovely story, the drama event's stories.
        static IEnumerable<(int id, int type, int ch)> All => MainStories.Select(id => (id, Main, 0))
            .Concat(CastIds.SelectMany(ch => new[] { (NewbieStory(ch), Newbie, ch), (MemberStory(ch), Member, ch), (LovelyStory(ch), Lovely, ch) }))
            .Concat(EventStories.Select(id => (id, Event, 1)));

        // Each story with whether it is open to the player and its jewel price: the main chapter in order, a debut with the member's first card, their own story with
        // an awakened card, the lovely story at lovely level 2, an event story as the drama event opens it, or for jewels.
        static IEnumerable<(int id, int type, int ch, bool open, int price)> Stories(User u) => All.Select(s => (s.id, s.type, s.ch, s.type switch
        {
            Main => Array.IndexOf(MainStories, s.id) is int i && (i == 0 || u.StoryReads.ContainsKey(MainStories[i - 1])),
            Newbie => u.Pictorial.ContainsKey(BaseCard(s.ch)) || u.Pictorial.ContainsKey(RareCard(s.ch)),
            Member => u.Pictorial.ContainsKey(AwakeCard(s.ch)),
            Lovely => CharacterApi.LovelyLv(u.Lovely[s.ch]) >= 2,
            _ => EventApi.StoryOpen(u, Array.IndexOf(EventStories, s.id)) || u.StoryUnlocks.Contains(s.id),
        }, s.type == Event ? StoryUnlockJewel : 0));

        public static bool Unread(User u) => Stories(u).Any(s => s.open && !u.StoryReads.ContainsKey(s.id));

        static List<DramaData.EpisodeData> Episodes(User u, IEnumerable<(int id, int type, int ch, bool open, int price)> list) => list.Select((s, i) => new DramaData.EpisodeData
        {
            readCount = u.StoryReads.GetValueOrDefault(s.id), id = s.id, cardId = s.ch > 0 ? BaseCard(s.ch) : 0, title = "EP." + (i + 1),
            subtitle = s.ch > 0 ? Cast[s.ch] : "Chapter 1", image = "story_" + s.id, override_story_type = s.type, unlock_list_active_flg = 1, is_unlock = s.open ? 1 : 0,
            unlock_asset_num = s.open ? 0 : s.price,
        }).ToList();

        static DramaData Drama(User u)
        {
            var all = Stories(u).ToList();
            var none = all.Take(0);
            return new DramaData
            {
                MainDrama = new List<DramaData.ChapterData> { new DramaData.ChapterData { number = 1, text = "Chapter 1", image = "chapter_01", Episode = Episodes(u, all.Where(s => s.type == Main)) } },
                EventDrama = new List<DramaData.ChapterData> { new DramaData.ChapterData { number = EventId, text = "Festival", image = "event_01", Episode = Episodes(u, all.Where(s => s.type == Event)) } },
                MainCharaDrama = CastIds.Select(ch => new DramaData.CharaList { MainEpisode = Episodes(u, all.Where(s => s.ch == ch && s.type == Newbie)),
                    SubEpisode = Episodes(u, all.Where(s => s.ch == ch && s.type == Member)), ExtEpisode = Episodes(u, all.Where(s => s.ch == ch && s.type == Lovely)) }).ToList(),
                OtherCharaDrama = new DramaData.CharaList { MainEpisode = Episodes(u, none), SubEpisode = Episodes(u, none), ExtEpisode = Episodes(u, none) },
                CollectionDrama = new List<DramaData.EpisodeData>(),
            };
        }

        // The story scripts, as StorySceneMain reads them through its binder: drama/story/<file>.txt (and the gift reactions, drama/gift/pd_*), UTF-16 text of tab-separated rows (CRLF), a row starting with a
        // number opens a scene. The first scene fades in; the speaker is drawn with Live2D (charaL2D) and speaks one line; a narration line follows. The SD commercials' stories (their schedule ids) are among them.
        public static IEnumerable<(string path, string text)> Scripts() => All.Concat(SdCommercialScript.Select(l => (id: (int)l.sd_commercial_schedule_id, type: (int)DramaData.STORY_TYPE.COMMERCIAL, ch: 0)).Distinct())
            .Select(s => ("drama/story/" + DramaData.GetScriptFileName((DramaData.STORY_TYPE)s.type, s.id) + ".txt",
            Script(StorySceneView.GetCharaNameID(Math.Max(1, s.ch)), Cast[Math.Max(1, s.ch)], "Story " + s.id + ": [PLAYER], welcome to the theatre.")))
            .Concat(CastIds.SelectMany(ch => new[] { 1, 2, 3 }.Select(f => ("drama/gift/" + DramaData.GetScriptFileName(DramaData.STORY_TYPE.BACKSTAGE, BackstageApi.ScriptId(ch, f)) + ".txt",
                Script(StorySceneView.GetCharaNameID(ch), Cast[ch], "A present for me? Thank you, [PLAYER]!")))));

        public static string Script(string model, string name, string line) => string.Join("\r\n",
            "1\t", "fadein\t0\t0.5\tblack", "charaL2D\t" + model + "\tfadein\tM\tidle\tnormal\t0\t0\t1", "text\t" + model + "\t" + name + "\t" + line,
            "2\t", "text\t\t\tThe curtain falls.");

        // Writes the script CPK (a zip archive to the CRI stand-in) and returns its byte sum, which the CPK version master carries.
        public static long WriteScriptCpk(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Delete(path + ".tmp");
            using (var zip = ZipFile.Open(path + ".tmp", ZipArchiveMode.Create))
                foreach (var (file, text) in Scripts())
                    using (var w = zip.CreateEntry(file).Open()) { byte[] b = Encoding.Unicode.GetBytes(text); w.Write(b, 0, b.Length); }
            File.Move(path + ".tmp", path, true);
            return File.ReadAllBytes(path).Sum(b => (long)b);
        }
    }
}
