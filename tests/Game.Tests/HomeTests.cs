// The Home screen's request phase (HomeController -> home_scene/index pages -> UserStatus -> HomeBaseMain's start-up queue) against the server stand-in, and the rules it rests on.
using System;
using System.Collections;
using System.Collections.Generic;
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
    User Player => server.World.Users.BySid(Status.sKey.sid);
    int Served(string api) { lock (served) return served.Count(s => s == api); }
    int Pages => Served("home_scene/index");

    // Loads Home (through Boot and Title the first time, then by the footer's Home button) and runs until its main part is
    // ready, which it starts once its request phase is over.
    void LoadHome()
    {
        int loads = scenes.Count;
        if (loads == 0) Application.LoadLevel("Boot"); else Tap("Home:MenuCommonDisp.OnClickHome");
        Assert.True(Scenes.RunUntil(() => scenes.Count > loads && scenes.Last() == "Home") && SceneHost.RunUntilReady("Home", () => true, Engine.RunFrame, 30),
            "Home not ready: " + string.Join(",", scenes));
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
        Assert.True(Scenes.RunUntil(() => Shows("HomeNewsBase/ClipPanel/NewsObj(Clone): label \"Manager, good to see you!\"")));    // the leader's talk, to the unnamed player
        Assert.True(Shows("StatusBase/LabelAp: label \"[FFFFFF]" + u.SpMax + "/[FFFFFF]" + u.SpMax + "\""));
        Assert.True(Shows("FrameTex: texture home_frame_0" + u.FrameId));
        Assert.Contains(1L, u.SeenCommercials);
        Assert.Equal(1, u.CommercialStory);
        // The day's limited offer opens its dialog by itself, once.
        Assert.True(Scenes.RunUntil(() => Shows("label \"Limited offer\"")));

        // The offer closed, the next Home load (the footer's Home button) plays the stored commercial story (EventStoryView) from the script CPK, tapped on to its end; read, the server clears it and Home's main part starts again.
        Tap("Home:LimitedOfferBase/SimpleDialogCtrl/SimpleDialogCtrl.OnClickButton=-1");
        Tap("Home:MenuCommonDisp.OnClickHome");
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

    // The footer's Home button loads Home again: its pages are asked again to the one that ends them, and none after; on the
    // same server day the last page's login bonus is empty, which clears the day's bonus: none is given or queued again.
    [Fact]
    public void ASecondHomeLoad_AsksItsPagesAgain_AndGivesNoSecondBonusTheSameDay()
    {
        LoadHome();
        User u = Player;
        int pages = Pages;
        Assert.Equal(0, Status.loginBonus.bonusInfoList[0].getIdx);

        LoadHome();
        Engine.RunFrames(20);
        Assert.Equal(2 * pages, Pages);
        Assert.Null(Status.loginBonus);
        Assert.Single(u.Box);
        Assert.Empty(FirstTasks());
    }

    // Another device logs in with this device's saved account (the program started on a copy of its data folder, in a process
    // of its own) while Home loads again, once its player requests are answered: the session has ended, so Home's first page
    // is refused; nothing of it is applied and no further page is asked.
    [Fact]
    public void ARefusedHomePage_AppliesNothing_AndAsksNoFurtherPage()
    {
        LoadHome();
        var home = Status.homeSceneData;
        var asked = new[] { "user_data/get_basic", "user_data/get_state", "user_data/get_badge_state" };
        int pages = Pages;
        int[] before = asked.Select(Served).ToArray();
        Tap("Home:MenuCommonDisp.OnClickHome");
        Assert.True(Scenes.RunUntil(() => asked.Select(Served).Zip(before, (n, b) => n > b).All(x => x)));
        Assert.Equal(0, Scenes.AnotherDeviceLogsIn(server.Port, "Title"));
        Assert.True(Scenes.RunUntil(() => SystemDialogController.GetInstance().IsActiveDialog(), 10));
        Engine.RunFrames(20);
        Assert.Equal(pages + 1, Pages);
        Assert.Same(home, Status.homeSceneData);
        Assert.Equal("セッションエラー", SystemDialogController.GetInstance().title);
    }
}
