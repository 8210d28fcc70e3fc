// The Home screen's request phase (HomeController -> home_scene/index pages -> UserStatus -> HomeBaseMain's start-up queue) against the server stand-in, and the rules it rests on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class HomeTests : IDisposable
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
    readonly List<string> scenes = new List<string>();
    readonly List<string> served = new List<string>();
    readonly Action<string> onLoad;
    readonly Server server = Server.Start(0);

    public HomeTests()
    {
        Scenes.NewProgram("hometests");
        server.Log = s => { lock (served) served.Add(s.Split(' ')[0]); };
        onLoad = scene => { scenes.Add(scene); Scenes.AddController(scene, server.Port); };
        Engine.SceneLoaded += onLoad;
    }

    public void Dispose()
    {
        Engine.SceneLoaded -= onLoad;
        Engine.Reset();
        server.Dispose();
    }

    static UserStatus Status => Singleton<UserStatus>.GetInstance();
    static RequestManager Rm => MonoSingleton<RequestManager>.GetInstance();
    User Player => server.World.Users.BySid(Status.sKey.sid);
    int Pages { get { lock (served) return served.Count(s => s == "home_scene/index"); } }

    // Loads Home (through Boot and Title the first time) and runs until its request phase is over (every page served) and its main part is ready.
    void LoadHome()
    {
        int pages = Pages;
        Application.LoadLevel(scenes.Contains("Home") ? "Home" : "Boot");
        Assert.True(Scenes.RunUntil(() => Pages >= pages + HomeApi.LastPage + 1 && !Rm.GetIsRequesting()), "Home's requests did not end: " + string.Join(",", scenes));
        Assert.True(SceneHost.RunUntilReady("Home", () => true, Engine.RunFrame, 30), "Home's main part did not start");
    }

    // HomeBaseMain lives in Home's main tree, which only the scene holds; asleep (its Awake needs that tree) it builds its start-up queue from UserStatus.
    static string[] FirstTasks()
    {
        var go = new GameObject("HomeBaseMain");
        go.SetActive(false);
        var main = go.AddComponent<HomeBaseMain>();
        typeof(HomeBaseMain).GetMethod("InitCheckFirstWork", Any).Invoke(main, new object[] { null });
        var tasks = (IList)typeof(HomeBaseMain).GetField("m_firstTaskList", Any).GetValue(main);
        return tasks.Cast<object>().Select(t => ((Delegate)t.GetType().GetField("update").GetValue(t)).Method.Name).ToArray();
    }

    [Fact]
    public void Home_FillsUserStatusFromTheServer_AndQueuesTheDaysLoginBonus()
    {
        LoadHome();
        Assert.Equal(new[] { "Boot", "Title", "Home" }, scenes);
        User u = Player;
        var home = GameObject.Find("HomeController").GetComponent<HomeController>();
        Assert.Equal((CharacterData.ID)u.LeaderCharacter, home.LeaderCharaId);
        Assert.Equal(u.Id, Status.playerBasic.id);
        Assert.Equal(u.FrameId, Status.homeSceneData.frameId);
        Assert.Equal(CharacterApi.Talk(u, u.LeaderCharacter).Select(t => t.voice), Status.characterList[u.LeaderCharacter - 1].theatreTalk.Select(t => t.voice));
        Assert.Null(Status.commercialStroryData);

        var bonus = Assert.Single(Status.loginBonus.bonusInfoList);
        Assert.Equal(0, bonus.getIdx);
        Assert.Equal(u.LeaderCharacter, bonus.charaId);
        // The day's reward waits in the present box; the bonus made Home fetch the state, badges and box again.
        var present = Assert.Single(u.Box);
        Assert.Equal(1, Status.presentBoxListNum);
        Assert.Equal(present.Id, Status.presentBoxList[0].id);
        Assert.True(Status.badgeInfo.present);
        Assert.Equal(new[] { "UpdateDispNews", "UpdateDispLoginBonus" }, FirstTasks());
    }

    static bool Shows(string text) => SceneHost.Screen().Any(line => line.Contains(text));

    // A user's touch, once Home is ready (no request, no one-shot animation) and what it is for is shown.
    static void Tap(string tap, Func<bool> shown = null)
    {
        Assert.True(Scenes.RunUntil(shown ?? (() => true)) && SceneHost.RunUntilReady("Home", () => true, Engine.RunFrame, 30), "not ready for " + tap);
        Assert.Null(SceneHost.Tap(tap));
    }

    [Fact]
    public void Home_RunsItsPopUpQueue_ThenShowsThePlayersValuesAndTheOffer()
    {
        LoadHome();
        User u = Player;
        Tap("Home:WebViewWindow.Close");                                       // the day's news
        Tap("Home:CommonDialogBase/CommonDialogCtrl.OnClickBtn");              // the login bonus's reward
        Tap("Home:LoginBonusBase2Main.OnClickText", () => Shows("MesWindowMono/MessageStr: label \"Day 1\""));
        // The SD commercial plays by itself and is reported seen; then the footer tutorial of a new player.
        Tap("Home:FooterTutorialMain.OnTap", () => Shows("早速"));
        Assert.True(Scenes.RunUntil(() => Shows("NameBase/LabelLv: label \"" + u.Level + "\"")), string.Join("\n", SceneHost.Screen()));
        Assert.True(Shows("StoneBase/LabelSt: label \"" + u.Jewel + "\""));
        Assert.True(Shows("StatusBase/LabelAp: label \"[FFFFFF]" + u.SpMax + "/[FFFFFF]" + u.SpMax + "\""));
        Assert.True(Shows("FrameTex: texture " + Content.FrameAsset(u.FrameId)));
        Assert.Contains(1L, u.SeenCommercials);
        Assert.Equal(1, u.CommercialStory);
        // The day's limited offer opens its dialog by itself, once.
        Assert.True(Scenes.RunUntil(() => Shows("label \"Limited offer\"")));

        // The next Home load plays the stored commercial story (EventStoryView) from the script CPK, tapped on to its end; read, the server clears it and Home's main part starts again.
        Application.LoadLevel("Home");
        Assert.True(Scenes.RunUntil(() => Shows("Story 1: ")), string.Join(",", scenes));
        for (int i = 0; i < 10 && SceneHost.RunUntilReady("EventStoryView", () => scenes.Last() == "EventStoryView", Engine.RunFrame, 30); i++) Assert.Null(SceneHost.Tap("EventStoryView:StorySceneMain.TapTextArea"));
        Assert.True(Scenes.RunUntil(() => scenes.Last() == "Home") && SceneHost.RunUntilReady("Home", () => true, Engine.RunFrame, 30), string.Join(",", scenes));
        Assert.Equal(new[] { "Boot", "Title", "Home", "Home", "EventStoryView", "Home" }, scenes);
        Assert.Equal(0, u.CommercialStory);
    }

    [Fact]
    public void AFooterTap_LoadsTheSceneItsLevelIdNames()
    {
        LoadHome();
        Tap("Home:MenuCommonDisp.OnClickDeckMenu");
        Assert.True(Scenes.RunUntil(() => scenes.Last() == "CardMain"), string.Join(",", scenes));
    }

    [Fact]
    public void LoginBonus_OnlyOnTheDaysFirstHomeLoad_AndTheNextOnTheNextServerDay()
    {
        LoadHome();
        User u = Player;
        Assert.Equal(0, Status.loginBonus.bonusInfoList[0].getIdx);

        LoadHome();
        Assert.Null(Status.loginBonus);
        Assert.Single(u.Box);
        Assert.Empty(FirstTasks());

        u.LastBonusDay = u.LastBonusDay.AddDays(-1);
        LoadHome();
        Assert.Equal(1, Status.loginBonus.bonusInfoList[0].getIdx);
        Assert.Equal(2, Status.presentBoxListNum);
        Assert.Equal(new[] { "UpdateDispNews", "UpdateDispLoginBonus" }, FirstTasks());
    }

    [Fact]
    public void HomePages_AreAskedUntilIsApiFinish_EachAppliesOnlyItsFlaggedParts()
    {
        LoadHome();
        var basic = Status.playerBasic;
        var kept = new List<BingoCardInfo> { new BingoCardInfo() };
        Status.bingoCardInfoList = kept;
        Status.campaignBoostData = new List<PlayerData.CampaignBoostData> { new PlayerData.CampaignBoostData() };

        // Not forced, with the player loaded: nothing is sent.
        int pages = Pages;
        Rm.RequestHomeSceneData();
        Assert.False(Rm.GetIsRequesting());

        // Forced: the request stays marked from page 0 until the isApiFinish page, and nothing is asked after it.
        Rm.RequestHomeSceneData(0, true, true, true);
        Assert.True(Scenes.RunUntil(() => { Assert.True(Rm.GetIsRequesting() || Pages == pages + HomeApi.LastPage + 1); return !Rm.GetIsRequesting(); }));
        Engine.RunFrames(20);
        Assert.Equal(pages + HomeApi.LastPage + 1, Pages);
        // playerBasic came anew on page 0 only; bingo has no flag and is taken from the page that carries it; the flagged, empty campaign boost is cleared.
        Assert.NotSame(basic, Status.playerBasic);
        Assert.Equal(basic.id, Status.playerBasic.id);
        Assert.Equal(BingoApi.Active(Player).Select(b => b.manager_mst_id), Status.bingoCardInfoList.Select(b => b.manager_mst_id));
        Assert.Null(Status.campaignBoostData);
    }

    [Fact]
    public void ARefusedHomePage_AppliesNothing_AndAsksNoFurtherPage()
    {
        LoadHome();
        var state = Status.playerState;
        server.World.Users.Login(Player.Uuid);      // the session ends: another device logged in
        int pages = Pages;
        Rm.RequestHomeSceneData(0, true, true, true);
        Assert.True(Scenes.RunUntil(() => SystemDialogController.GetInstance().IsActiveDialog(), 10));
        Engine.RunFrames(20);
        Assert.Equal(pages + 1, Pages);
        Assert.Same(state, Status.playerState);
        Assert.Equal("セッションエラー", SystemDialogController.GetInstance().title);
    }
}
