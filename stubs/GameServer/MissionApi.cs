// Stand-in for the game server: quest/* (MissionQuestData): the mission master, each mission cleared by the player's own counts,
// its reward taken once.
using System.Collections.Generic;
using System.Linq;
using static GameServer.Content;
using Scene = MissionQuestData.SceneID;

namespace GameServer
{
    public static class MissionApi
    {
        // The mission master: tab (group), the count it reads, the count to reach, the screen it leads to, its reward.
        public static readonly (int id, int group, string title, string what, int max, Scene scene, (int type, int id, int num) reward)[] Missions =
        {
            (1, (int)MissionQuestData.TabType.Beginner, "Read a story", Story, 1, Scene.Story, (AssetItem, JewelFree, 10)),
            (2, (int)MissionQuestData.TabType.Beginner, "Receive 3 presents", Present, 3, Scene.Home, (AssetMoney, 0, 1000)),
            (3, (int)MissionQuestData.TabType.Beginner, "Finish a musical", Musical, 1, Scene.Musical, (AssetItem, HealItem, 1)),
            (4, (int)MissionQuestData.TabType.Beginner, "Draw a gacha", Gacha, 1, Scene.Gacha, (AssetItem, JewelFree, 10)),
            (5, (int)MissionQuestData.TabType.Normal, "Own 10 cards", Card, 10, Scene.Cast, (AssetItem, GachaTicket, 1)),
            (6, (int)MissionQuestData.TabType.Normal, "Reach level 5", Level, 5, Scene.Home, (AssetItem, JewelFree, 30)),
            (7, (int)MissionQuestData.TabType.Normal, "Finish 10 musicals", Musical, 10, Scene.Musical, (AssetItem, JewelFree, 50)),
        };
        public const string Story = "story", Present = "present", Musical = "musical", Gacha = "gacha", Card = "card", Level = "level";

        public static void Register(Router r)
        {
            r.Add("quest/get_mission_quest", c => Missions.GroupBy(m => m.group).Select(g => new MissionQuestData { group_type = g.Key, group_name = ((MissionQuestData.TabType)g.Key).ToString(),
                quest_clear_reward_list = new List<MissionQuestData.MissionQuestStatus>(), status_list = g.Select(m => Status(c.U, m.id)).ToList() }).ToList());
            r.Add("quest/order_mission_quest_get", c =>
            {
                var m = Missions.FirstOrDefault(x => x.id == c.Int("mst_id") && x.group == c.Int("manager_mst_id"));
                if (m.id == 0) throw ApiError.Bad("no mission " + c.Int("mst_id"));
                var s = Status(c.U, m.id);
                if (!s.is_clear) throw new ApiError(3001, 4, "ミッション", "このミッションはまだ達成していません。");
                if (s.is_get) throw new ApiError(3002, 4, "ミッション", "この報酬は受け取り済みです。");
                c.U.Taken.Add("mission:" + m.id);
                c.U.Gain(m.reward.type, m.reward.id, m.reward.num, Api.Now());
                return true;
            });
        }

        // What the player has done of one kind: counts the player's state holds, or those the other areas add (Add).
        public static int Count(User u, string what) => what switch
        {
            Story => u.StoryReads.Count, Present => u.Log.Count, Card => u.Cards.Count, Level => u.Level, _ => u.Counts.GetValueOrDefault(what),
        };

        // The hook for the areas whose orders count for missions: a finished musical (Musical), a gacha draw (Gacha).
        public static void Add(User u, string what, int n = 1) => u.Counts[what] = u.Counts.GetValueOrDefault(what) + n;

        static MissionQuestData.MissionQuestStatus Status(User u, int id)
        {
            var m = Missions.First(x => x.id == id);
            int now = Count(u, m.what);
            return new MissionQuestData.MissionQuestStatus { mst_id = m.id, manager_mst_id = m.group, title = m.title, target = m.title, now_value = now, max_value = m.max,
                scene_id = (int)m.scene, is_clear = now >= m.max, is_get = u.Taken.Contains("mission:" + m.id), reward = PresentApi.Asset(m.reward.type, m.reward.id, m.reward.num) };
        }
    }
}
