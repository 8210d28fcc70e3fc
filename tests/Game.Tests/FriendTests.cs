// The friend screen (Home's menu -> フレンド: EtcMenu in its FRIEND mode) between players each started through the program on
// its own device, through a user's taps against the server stand-in: a player found and asked, a request received and accepted.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using GameServer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class FriendTests : IDisposable
{
    readonly List<string> scenes = new List<string>();
    readonly Action<string> onLoad;
    readonly Server server = Server.Start(0);

    public FriendTests()
    {
        onLoad = scene => { scenes.Add(scene); Scenes.AddController(scene, server.Port); };
        Engine.SceneLoaded += onLoad;
    }

    public void Dispose()
    {
        Engine.SceneLoaded -= onLoad;
        Engine.Reset();
        server.Dispose();
    }

    User Player => server.World.Users.BySid(Singleton<UserStatus>.GetInstance().sKey.sid);

    const string Friends = "Home:MenuDialogBaseCtrl.OnClickBtnFriend", Ok = "EtcMenu:SimpleDialogCtrl.OnClickButton=0",
        Row = "EtcMenu:@FriendMenu/ListFriend/ScrollListBuilderBase/ScrollListBuilderObject_";

    static string Tab(string name) => "EtcMenu:FriendMainController.OnClickTab@" + name;

    // The program started on a device (a new one, or the one whose data folder is given) to Home; returns that folder.
    string Start(string device = null)
    {
        Scenes.NewProgram("friendtests", device);
        Application.LoadLevel("Boot");
        Assert.True(SceneHost.RunUntilReady("Home", () => true, Engine.RunFrame, 60), "Home not reached: " + string.Join(",", scenes));
        return Application.persistentDataPath;
    }

    // Each tap once its scene is ready, as the host runs them; returns the screen once the last one's scene is ready again.
    static string Tap(params string[] taps)
    {
        foreach (string tap in taps)
        {
            Assert.True(SceneHost.RunUntilReady(tap.Split(':')[0], () => true, Engine.RunFrame, 60), "not ready for " + tap);
            Assert.Null(SceneHost.Tap(tap));
        }
        Assert.True(SceneHost.RunUntilReady(null, () => true, Engine.RunFrame, 60));
        return string.Join("\n", SceneHost.Screen());
    }

    // Another player (a second device) asks the player from the recommended players; the player's requests received list
    // them, the accept makes both friends, and the friends list asked again shows them. Accepting the same row again is
    // refused by the server, which the result dialog shows.
    [Fact]
    public void ARequestReceivedIsAccepted_AndTheFriendsListShowsIt()
    {
        string device = Start();
        User me = Player;
        Start();
        User other = Player;
        Tap(Friends, Tab("SearchTab"), Row + "0/RequestBtn", Ok);
        Assert.Equal(new[] { me.Id }, other.Theatre.Sent);

        Start(device);
        string screen = Tap(Friends, Tab("AcceptTab"));
        Assert.Contains("ScrollListBuilderObject_0/LabelRank: label \"Rank:1\"", screen);
        Assert.Contains("ScrollListBuilderObject_1/LabelName: label \"Haru\"", screen);
        Assert.Contains("MsgLabel: label \" さんと\\nフレンドになりました。\"", Tap(Row + "0/AcceptBtn"));
        Assert.Contains(other.Id, me.Theatre.Friends);
        Assert.Contains("MsgLabel: label \"既に処理済みです。\\n一覧を更新してください。\"", Tap(Ok, Row + "0/AcceptBtn"));
        screen = Tap(Ok, Tab("FriendTab"));
        Assert.Contains("ScrollListBuilderObject_0/LabelName: label \"Aoi\"", screen);
        Assert.Contains("ScrollListBuilderObject_1/LabelRank: label \"Rank:1\"", screen);
        Assert.Contains(me.Id, other.Theatre.Friends);
    }

    // A player is found by the public id their profile shows (a name no player has finds no one: the none label), and the
    // request sent to them is kept by the server and listed among the requests sent.
    [Fact]
    public void APlayerFoundByPublicId_IsSentARequest()
    {
        Start();
        User found = Player;
        string id = Regex.Match(Tap("Home:MenuDialogBaseCtrl.OnClickBtnProfile"), "ProfileLayer/IdLabel: label \"(\\d+)\"").Groups[1].Value;
        Start();
        string screen = Tap(Friends, Tab("SearchTab"), "EtcMenu:InputName/UIInput.set_value=Nobody", "EtcMenu:FriendMainController.OnClickSearchName");
        Assert.Contains("FriendMenu/NoneLabel: label \"ユーザーが見つかりませんでした\"", screen);
        Assert.DoesNotContain("ScrollListBuilderObject_0", screen);
        screen = Tap("EtcMenu:InputId/UIInput.set_value=" + id, "EtcMenu:FriendMainController.OnClickSearchId");
        Assert.Contains("ScrollListBuilderObject_0/LabelRank: label \"Rank:1\"", screen);
        Assert.DoesNotContain("ScrollListBuilderObject_1", screen);
        Assert.Contains("MsgLabel: label \" さんに\\nフレンド申請を送りました。\"", Tap(Row + "0/RequestBtn"));
        Assert.Equal(new[] { found.Id }, Player.Theatre.Sent);
        screen = Tap(Ok, Tab("RequestTab"));
        Assert.Contains("ScrollListBuilderObject_0/LabelRank: label \"Rank:1\"", screen);
        Assert.DoesNotContain("NoneLabel", screen);
    }
}
