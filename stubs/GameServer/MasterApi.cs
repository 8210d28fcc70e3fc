// Stand-in for the game server: common/get_master_recode, one generated master table a call; an error reply carries no data key.
using static GameServer.Api;

namespace GameServer
{
    public static class MasterApi
    {
        public static void Register(Router r)
        {
            var m = r.Add("common/get_master_recode", c => c.W.Masters.Reply(c.Int("master_mst_id"), !c.Has("is_array") || c.Bool("is_array")));
            m.Fail = e => H("err", e.Response());
        }
    }
}
