// Stand-in for the game server: bingocard/* (BingoCardInfo, BingoCardManager, OrderData.BingoCardRewardData): a normal and an event
// card of 3 x 3 cells, each cell a count of the player's (MissionApi.Count); a line of cleared cells earns its reward once, all
// cells the complete reward.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static GameServer.Content;
using Scene = BingoCardData.SCENE_ID;

namespace GameServer
{
    public static class BingoApi
    {
        const int Size = 3;
        // Cards by manager id: type, and the cells by line then column: the count, its target, the screen it leads to.
        static readonly Dictionary<int, (int type, (string what, int max, Scene scene)[] cells)> Cards = new Dictionary<int, (int, (string, int, Scene)[])>
        {
            [1] = ((int)BingoCardInfo.BINGO_CARD_TYPE.NOMAL, new[] {
                (MissionApi.Level, 1, Scene.NONE), (MissionApi.Present, 1, Scene.NONE), (MissionApi.Story, 1, Scene.STORY),
                (MissionApi.Card, 5, Scene.CARD), (MissionApi.Gacha, 1, Scene.GACHA), (MissionApi.Level, 2, Scene.NONE),
                (MissionApi.Story, 3, Scene.STORY), (MissionApi.Musical, 5, Scene.SELRHYTHM), (MissionApi.Present, 5, Scene.NONE) }),
            [2] = ((int)BingoCardInfo.BINGO_CARD_TYPE.EVENT, Enumerable.Range(1, Size * Size).Select(i => (MissionApi.Musical, i, Scene.SELRHYTHM)).ToArray()),
        };

        public static void Register(Router r)
        {
            r.Add("bingocard/get_active_bingo_card_list", c => Active(c.U));
            r.Add("bingocard/get_bingo_card_infomation", c =>
            {
                var tasks = c.Has("task_list") ? ((IEnumerable)c.P["task_list"]).Cast<object>().Select(o => o.ToString()).ToList() : new List<string>();
                var reply = new BingoCardManager();
                int card = c.Int("manager_mst_id");
                if (tasks.Contains(BingoCardManager.REQUEST_TASK.REWARD_LINE.ToString()) && Cards.ContainsKey(card) && c.P["index_data"] is IEnumerable index)
                    foreach (Hashtable h in index.OfType<Hashtable>())
                    {
                        var line = Lines(c.U, card).FirstOrDefault(l => l.index_type == I(h["index_type"]) && l.index == I(h["index"]));
                        if (line != null && Take(c.U, line)) reply.rewardLine.Add(line);
                    }
                if (tasks.Contains(BingoCardManager.REQUEST_TASK.REWARD_COMPLETE.ToString()) && Cards.ContainsKey(card) && Complete(c.U, card) && c.U.Taken.Add("bingo:" + card))
                {
                    reply.rewardComplete = new BingoCardManager.RewardComplete { manager_mst_id = card, reward = CompleteReward() };
                    c.U.Gain(AssetItem, JewelFree, CompleteReward()[0].assetNum, Api.Now());
                }
                reply.bingoCardData = Cards.Keys.Select(k => Data(c.U, k)).ToList();
                return reply;
            });
            // A cleared cell's lines: each cleared line through it not yet received is given, and the complete reward with the last.
            r.Add("bingocard/order_reward_bingo_card_get", c =>
            {
                int card = c.Int("managerMstId"), line = c.Int("indexLine"), column = c.Int("indexColumn");
                var cell = Cards.ContainsKey(card) ? Cells(c.U, card).FirstOrDefault(s => s.index_line == line && s.index_column == column) : null;
                if (cell == null || cell.is_clear != 1) throw ApiError.Bad("this cell is not cleared");
                var lines = Lines(c.U, card).Where(l => Through(l, line, column) && Take(c.U, l)).ToList();
                bool complete = Complete(c.U, card) && c.U.Taken.Add("bingo:" + card);
                if (complete) c.U.Gain(AssetItem, JewelFree, CompleteReward()[0].assetNum, Api.Now());
                return new OrderData.BingoCardRewardData { manager_mst_id = card, content_reward = cell, line_reward_list = lines, complete_reward = complete ? CompleteReward() : new List<AssetData.Asset>() };
            });
        }

        static int I(object o) => System.Convert.ToInt32(System.Convert.ToDouble(o, System.Globalization.CultureInfo.InvariantCulture));

        static List<AssetData.Asset> CompleteReward() => new List<AssetData.Asset> { PresentApi.Asset(AssetItem, JewelFree, 50) };
        static AssetData.Asset LineReward(int type) => type == 2 ? PresentApi.Asset(AssetItem, GachaTicket, 1) : PresentApi.Asset(AssetItem, JewelFree, 10);

        static List<BingoCardData.BingoCardStatus> Cells(User u, int card) => Cards[card].cells.Select((x, i) =>
        {
            int now = MissionApi.Count(u, x.what);
            return new BingoCardData.BingoCardStatus { index_line = i / Size + 1, index_column = i % Size + 1, button_type = (int)BingoCardButton.ButtonType.Mission,
                title = x.what + " " + x.max, text = x.what + " x" + x.max, progress_now = System.Math.Min(now, x.max), progress_max = x.max, is_clear = now >= x.max ? 1 : 0,
                scene_id = (int)x.scene, reward = new List<AssetData.Asset>() };
        }).ToList();

        // Lines: index_type 0 a row (index = line), 1 a column (index = column), 2 a diagonal (1 from the top left, 2 from the top right).
        static bool Through(BingoCardData.RewardBingoCardLine l, int line, int column) => l.index_type == 0 ? line == l.index : l.index_type == 1 ? column == l.index
            : l.index == 1 ? line == column : line + column == Size + 1;

        // The running cards, each with the count of its cleared lines whose reward waits (Home's bingo button shows them too).
        public static List<BingoCardInfo> Active(User u) => Cards.Select(k => new BingoCardInfo { manager_mst_id = k.Key, type = k.Value.type,
            terms_end = Api.Now() + 7 * 24 * 3600, badge_num = Lines(u, k.Key).Count(l => l.is_clear == 1 && l.is_receive == 0) }).ToList();

        public static List<BingoCardData.RewardBingoCardLine> Lines(User u, int card)
        {
            var cells = Cells(u, card);
            return new[] { 0, 1 }.SelectMany(t => Enumerable.Range(1, Size).Select(i => (t, i))).Concat(new[] { (2, 1), (2, 2) }).Select(x =>
            {
                var l = new BingoCardData.RewardBingoCardLine { manager_mst_id = card, index_type = x.Item1, index = x.Item2, reward = new List<AssetData.Asset> { LineReward(x.Item1) } };
                l.is_clear = cells.Where(s => Through(l, s.index_line, s.index_column)).All(s => s.is_clear == 1) ? 1 : 0;
                l.is_receive = u.Taken.Contains(Key(l)) ? 1 : 0;
                return l;
            }).ToList();
        }

        static string Key(BingoCardData.RewardBingoCardLine l) => "bingo:" + l.manager_mst_id + ":" + l.index_type + ":" + l.index;

        // Gives a cleared line's reward once.
        static bool Take(User u, BingoCardData.RewardBingoCardLine l)
        {
            if (l.is_clear != 1 || !u.Taken.Add(Key(l))) return false;
            u.Gain(l.reward[0].assetType, l.reward[0].assetId, l.reward[0].assetNum, Api.Now());
            l.is_receive = 1;
            return true;
        }

        static bool Complete(User u, int card) => Cells(u, card).All(s => s.is_clear == 1);

        static BingoCardData Data(User u, int card) => new BingoCardData { manager_mst_id = card, type = Cards[card].type, is_clear = u.Taken.Contains("bingo:" + card) ? 1 : 0,
            banner_name = "bingocard_banner_" + card, loop_count = 0, loop_max = 1, info_mt_html = "", complete_reward = CompleteReward(), status_list = Cells(u, card), line_data_list = Lines(u, card) };
    }
}
