// Stand-in for the game server: present_box/* (PresentBoxData): what the player was sent waits in the box until accepted, then moves to the log (status POP, as the history lists it).
using System;
using System.Collections.Generic;
using System.Linq;
using static GameServer.Api;

namespace GameServer
{
    public static class PresentApi
    {
        public static void Register(Router r)
        {
            r.Add("present_box/get_list", c => Page(c, c.U.Box));
            r.Add("present_box/get_list_num", c => c.U.Box.Count);
            r.Add("present_box/get_log", c => Page(c, c.U.Log));
            r.Add("present_box/accept_present", c =>
            {
                var ids = new HashSet<ulong>(c.Ids("ids").Select(i => (ulong)i));
                var taken = c.U.Box.Where(p => ids.Contains(p.Id)).ToList();
                int now = Now();
                foreach (var p in taken)
                {
                    c.U.Gain(p.AssetType, p.AssetId, p.Num, now);
                    p.ReceivedAt = now;
                    c.U.Box.Remove(p);
                    c.U.Log.Insert(0, p);
                }
                return taken.Select(p => p.Id).ToList();
            });
        }

        public static void Send(User u, int type, int id, int num, string message) =>
            u.Box.Insert(0, new Present { Id = u.NextPresentId++, AssetType = type, AssetId = id, Num = num, Message = message, CreatedAt = Now() });

        static List<PresentBoxData> Page(Call c, List<Present> list) =>
            list.Skip(Math.Max(0, c.Int("offset"))).Take(c.Has("limit") ? c.Int("limit") : 300).Select(p => new PresentBoxData { id = p.Id,
                status = p.ReceivedAt > 0 ? PresentBoxData.STATUS.POP : PresentBoxData.STATUS.DEFAULT, asset = Asset(p.AssetType, p.AssetId, p.Num), message = p.Message,
                isReceive = p.ReceivedAt > 0, updateDate = Date(Math.Max(p.CreatedAt, p.ReceivedAt)), createDate = Date(p.CreatedAt) }).ToList();

        public static AssetData.Asset Asset(int type, int id, int num) => new AssetData.Asset { assetType = type, assetId = id, assetNum = num, assetName = AssetName(type, id) };

        static string AssetName(int type, int id) => type == Content.AssetMoney ? "Money" : type == Content.AssetCard ? Content.Cast[Content.CardChara(id)]
            : Content.Items.Where(i => i.id == id).Select(i => i.name).FirstOrDefault() ?? "";

        // Server-local time, as the master tables give theirs.
        public static string Date(int unix) => DateTimeOffset.FromUnixTimeSeconds(unix).UtcDateTime.AddSeconds(UserApi.ServerTimeDiff).ToString("yyyy-MM-dd HH:mm:ss");
    }
}
