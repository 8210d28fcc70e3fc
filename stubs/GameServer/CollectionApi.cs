// Stand-in for the game server: /collectiontree/* (CollectionTreeUnlockListClass): the collection assets the player has opened.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static class CollectionApi
    {
        public static void Register(Router r)
        {
            r.Add("/collectiontree/user", c => new CollectionTreeUnlockListClass { collection_asset_mst_id = c.U.Collection.OrderBy(a => a).ToList() });
        }

        // The next node of the tree needs as many collection keys as its index (COLLECTION_TREE_MST key_lock_num_1).
        public static bool CanUnlock(User u)
        {
            int next = u.Collection.Count;
            return next < Content.CollectionAssets.Length && u.Items.GetValueOrDefault(Content.TreeKey) >= next;
        }
    }
}
