// Stand-in for the game server: backstage/* (the dressing-room doors and their cast, TP, gifts to the cast) from the player's state.
using System.Linq;
using static GameServer.Api;
using static GameServer.Content;

namespace GameServer
{
    public static class BackstageApi
    {
        public static void Register(Router r)
        {
            // A present is new when the player holds more presents than when they last gave one.
            r.Add("backstage/is_new_present", c => c.U.Gifts.Values.Sum() > c.U.Theatre.GiftsSeen);
        }
    }
}
