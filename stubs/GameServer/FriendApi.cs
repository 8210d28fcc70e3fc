// Stand-in for the game server: friend_data/* (PlayerData.Friend lists, requests and their answers) between the users the server keeps. Each player meets
// three other users on first contact: a friend, one who has asked to be a friend, and a guest who comes to the theatre.
using System.Collections.Generic;
using System.Linq;
using static GameServer.Api;
using static GameServer.Content;
using R = OrderData.FRIEND_RESULT;

namespace GameServer
{
    public static class FriendApi
    {
        public static readonly string[] Others = { "Aoi", "Haru", "Mio" };

        public static void Register(Router r)
        {
            r.Add("friend_data/get_friend_data_list", c => Views(c, Friends(c)));
            r.Add("friend_data/get_friend_request_list", c => Views(c, Ensure(c).Theatre.Sent.Select(id => c.W.Users.ById(id))));
            r.Add("friend_data/get_friend_accept_list", c => Views(c, Asking(c)));
            r.Add("friend_data/find_auto_friend_list", c => Views(c, Players(c).Where(o => !c.U.Theatre.Friends.Contains(o.Id))));
            // A name finds the players whose name holds it, a page of limit at a time; a public id, the one player who has it.
            r.Add("friend_data/find_friend_list_by_name", c => Views(c, Players(c).Where(o => o.Name.Contains(c.Str("name"))).Skip(c.Int("page") * c.Int("limit")).Take(c.Int("limit"))));
            r.Add("friend_data/find_friend_list_by_public_id", c => Views(c, Players(c).Where(o => o.PublicId == c.Str("public_id"))));
            r.Add("friend_data/request_friend", c => new UserStatus { orderFriendReq = Each(c, o =>
                c.U.Theatre.Friends.Contains(o.Id) ? R.ALREADY : c.U.Theatre.Sent.Contains(o.Id) ? R.REQUESTED : Full(c.U) ? R.OVER_BY_SELF : Full(o) ? R.OVER_BY_FRIEND
                : Do(() => c.U.Theatre.Sent.Add(o.Id))) });
            r.Add("friend_data/accept_friend", c => new UserStatus { orderFriendAdmit = Each(c, o =>
                !o.Theatre.Sent.Contains(c.U.Id) ? R.NO : Full(c.U) ? R.OVER_BY_SELF : Full(o) ? R.OVER_BY_FRIEND : Do(() => Befriend(c.U, o))) });
            r.Add("friend_data/reject_friend", c => new UserStatus { orderFriendReject = Each(c, o => o.Theatre.Sent.Remove(c.U.Id) ? R.SUCCESS : R.NO) });
            r.Add("friend_data/cancel_friend", c => new UserStatus { orderFriendCancel = Each(c, o => c.U.Theatre.Sent.Remove(o.Id) ? R.SUCCESS : R.NO) });
            r.Add("friend_data/remove_friend", c => new UserStatus { orderFriendDel = Each(c, o =>
                c.U.Theatre.Friends.Remove(o.Id) & o.Theatre.Friends.Remove(c.U.Id) ? R.SUCCESS : R.NO) });
        }

        // The player's first contact makes the three other users (once): Aoi is a friend, Haru has sent a request, Mio is neither.
        public static User Ensure(Call c)
        {
            User u = c.U;
            if (u.Theatre.Met) return u;
            u.Theatre.Met = true;
            var others = Others.Select((name, i) =>
            {
                var o = c.W.Users.Create(null, Now());
                CardApi.GiveStarter(o, Now());
                o.Created = o.Theatre.Met = true;
                o.Name = o.NameReal = name;
                o.Level = 2 + i;
                o.LeaderCharacter = 2 + i;
                o.Comment = "Hello from " + name;
                return o;
            }).ToList();
            Befriend(u, others[0]);
            others[1].Theatre.Sent.Add(u.Id);
            return u;
        }

        // The other players, once the player's first contact has made its three.
        static IEnumerable<User> Players(Call c)
        {
            User u = Ensure(c);
            return c.W.Users.All.Where(o => o != u).ToList();
        }
        public static IEnumerable<User> Friends(Call c) => Ensure(c).Theatre.Friends.Select(id => c.W.Users.ById(id));
        static IEnumerable<User> Asking(Call c) => Players(c).Where(o => o.Theatre.Sent.Contains(c.U.Id));

        static void Befriend(User a, User b)
        {
            a.Theatre.Friends.Add(b.Id); b.Theatre.Friends.Add(a.Id);
            a.Theatre.Sent.Remove(b.Id); b.Theatre.Sent.Remove(a.Id);
        }

        static bool Full(User u) => u.Theatre.Friends.Count >= FriendMax(u.Level);
        static R Do(System.Action a) { a(); return R.SUCCESS; }

        // One result per id the call names, in its order; an unknown id is an error.
        static List<R> Each(Call c, System.Func<User, R> one) => c.Ids("ids").Select(id => c.W.Users.ById(id) is User o && o != Ensure(c) ? one(o) : R.ERROR).ToList();

        static List<PlayerData.Friend> Views(Call c, IEnumerable<User> users) => users.Select(o => View(c.U, o)).ToList();

        public static PlayerData.Friend View(User me, User o)
        {
            bool friend = me.Theatre.Friends.Contains(o.Id);
            return new PlayerData.Friend
            {
                id = (ulong)o.Id, name = o.Name, level = o.Level, comment = o.Comment, message = o.MyselfComment, thxComment = o.ThxComment, leaderCharacter = o.LeaderCharacter,
                leaderCardData = o.Card(o.LeaderCard) is Card card ? CardApi.View(o, card) : null, friend = friend, visit = friend,
                stat = friend ? PlayerData.FRIEND_STAT.FRIEND : me.Theatre.Sent.Contains(o.Id) ? PlayerData.FRIEND_STAT.REQUEST : o.Theatre.Sent.Contains(me.Id) ? PlayerData.FRIEND_STAT.ACCEPT : PlayerData.FRIEND_STAT.NO,
                cheer = o.Theatre.CheeredBy.GetValueOrDefault(me.Id) == Day(), time = Now(), lovelyRanking = new List<CharacterData>(),
            };
        }

        // The server day a cheer counts on (one cheer per friend and day).
        public static int Day() => (Now() + UserApi.ServerTimeDiff) / 86400;
    }
}
