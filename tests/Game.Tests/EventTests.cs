// Events, bingo, missions and the present box, each from the start (Boot -> Home) through a user's taps against the server
// stand-in, and the rules they rest on: the event's kind switch, a bingo line's completion, the present box's full check.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class EventTests : IDisposable
{
    readonly List<string> scenes = new List<string>();
    readonly Action<string> onLoad;
    readonly Server server = Server.Start(0);

    public EventTests()
    {
        Scenes.NewProgram("eventtests");
        Singleton<Rhythm.RhythmTestData>.Destroy();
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
    static string Screen => string.Join("\n", SceneHost.Screen());

    // From the start to Home, then each tap once its scene is ready (and its button shown), as the host runs them (">Scene": the last tap
    // loaded its scene anew); returns the screen once the scene the last leads to (end) is ready.
    string Run(string end, params string[] taps)
    {
        if (scenes.Count == 0) Application.LoadLevel("Boot");
        int loads = 0;
        foreach (string tap in taps)
        {
            if (tap.StartsWith(">")) { Assert.True(Scenes.RunUntil(() => scenes.Count > loads)); continue; }
            if (tap == ThroughResults) { TouchThroughResults(); continue; }
            string scene = tap.Split(':')[0];
            Assert.True(SceneHost.RunUntilReady(scene, () => true, Engine.RunFrame, 60, tap), "not ready: " + scene + " after " + string.Join(",", scenes));
            loads = scenes.Count;
            Assert.Null(SceneHost.Tap(tap));
        }
        Assert.True(SceneHost.RunUntilReady(end, () => true, Engine.RunFrame, 60), "not ready: " + end);
        return Screen;
    }

    // Main EP.1 read from Home's footer through its last line and its reward, then Home again.
    static readonly string[] ReadStory = { "StoryMain:StoryMain.PressOpenStoryMainList", "StoryMain:StoryMain.PressOpenMainEpList=0", "StoryMain:StoryMain.PressStoryScene",
        "StoryMain:StorySceneMain.TapTextArea*8", "StoryMain:StorySceneMain.CloseRewardWindow", "StoryMain:MenuCommonDisp.OnClickHome" };
    const string ToPresents = "Home:HomeController.OnClickPresent", ReceiveAll = "PresentBox:PresentBoxListMain.OnClickAllReceive",
        CloseReceived = "PresentBox:@PresentBoxSceneController/DialogBuilder/BtnBase";

    [Fact]
    public void PresentBoxListsTheLoginBonusAndReceivesAllIntoTheHistory()
    {
        string screen = Run("PresentBox", ToPresents);
        Assert.Contains("ScrollListBuilderObject_0/TitleLabel: label \"夢石 x3000\"", screen);
        Assert.Contains("Login bonus day 1", screen);
        int money = Player.Money;
        screen = Run("PresentBox", ReceiveAll);
        Assert.Contains("受け取り完了", screen);
        Assert.Empty(Player.Box);
        Assert.Equal("Login bonus day 1", Player.Log.Single().Message);
        Assert.Equal(money + 3000, Player.Money);
    }

    // A story read clears the first mission; only a cleared mission offers its collect button, the uncleared keep their detail button.
    [Fact]
    public void MissionQuestListsTheMissionsAndCollectsOnlyACleared()
    {
        string screen = Run("MissionQuest", ReadStory.Prepend("Home:MenuCommonDisp.OnClickStorySel").Append("Home:HomeController.OnClickMissionQuest").ToArray());
        Assert.Contains("cell_000/questTitle: label \"Read a story\"", screen);
        Assert.Contains("cell_000/ratioText: label \"1/1\"", screen);
        Assert.Contains("cell_001/ratioText: label \"0/3\"", screen);
        var cells = UnityEngine.Object.FindObjectsOfType<MissionQuestCellData>();
        MissionQuestCellData Cell(int id) => cells.Single(c => c.GetMissionQuestStatus.mst_id == id);
        Assert.False(Cell(2).buttonRewardRoot.activeSelf);
        Assert.True(Cell(1).buttonRewardRoot.activeSelf);
        int jewel = Player.JewelFree;
        Run("MissionQuest", "MissionQuest:cell_000/MissionQuestCellData.OnClickGetBtn", "MissionQuest:MissionQuestMenuMain.OnClickGetReward");
        Assert.True(Scenes.RunUntil(() => Player.Taken.Count > 0));
        Assert.Equal(new[] { "mission:1" }, Player.Taken);
        Assert.Equal(jewel + 10, Player.JewelFree);
    }

    // A tab left for another is chosen again with one tap.
    [Fact]
    public void MissionQuestTabLeftIsChosenAgainWithOneTap()
    {
        Assert.Contains("cell_000/questTitle: label \"Own 10 cards\"", Run("MissionQuest", "Home:HomeController.OnClickMissionQuest", "MissionQuest:tab_001/MissionQuestTabButton.OnPressButton"));
        Assert.Contains("cell_000/questTitle: label \"Read a story\"", Run("MissionQuest", "MissionQuest:tab_000/MissionQuestTabButton.OnPressButton"));
    }

    // The login bonus received and a story read clear the first row's cells (level 1, a present, a story): that row's reward is given once.
    [Fact]
    public void BingoShowsTheCardByProgressAndGivesACompletedLinesRewardOnce()
    {
        string screen = Run("BingoCardMain", new[] { ToPresents, ReceiveAll, CloseReceived, "PresentBox:MenuCommonDisp.OnClickStorySel" }.Concat(ReadStory)
            .Append("Home:HomeController.OnClickBingo").ToArray());
        Assert.Contains("Line1_Index1/Label: label \"level 1\"", screen);
        var rows = UnityEngine.Object.FindObjectsOfType<BingoCardLineRewardButton>().Where(b => b.lineReward.index_type == 0).OrderBy(b => b.lineReward.index);
        Assert.Equal(new[] { 1, 0, 0 }, rows.Select(b => b.lineReward.is_clear));
        int jewel = Player.JewelFree;
        const string row = "BingoCardMain:LineType0_Index1/BingoCardLineRewardButton.OnPressButton";
        Run("BingoCardMain", row);
        Assert.True(Scenes.RunUntil(() => Player.Taken.Count > 0));
        Run("BingoCardMain", row);
        Assert.Equal(jewel + 10, Player.JewelFree);
        Assert.Contains("bingo:1:0:1", Player.Taken);
    }

    [Fact]
    public void BingoPanelJumpLoadsItsScene()
    {
        Run("StoryMain", "Home:HomeController.OnClickBingo", "BingoCardMain:Line1_Index3/BingoCardButton.OnPressButton", "BingoCardMain:InfoBase/BingoCardDetailInfo.OnClickMoveScene");
    }

    // Players take part in the running events in turn: the second account (another device before the player's) is in the drama event, whose own top
    // the banner opens. Its first story, open from the start, plays at once; the top then names the next. The rewards list marks the points and the
    // ending not reached yet; rankings carry no mark.
    [Fact]
    public void TheDramaEventsTopPlaysItsFirstStory_ThenNamesTheNext_AndMarksItsRewardsNotReached()
    {
        Others(1);
        string screen = Run("EventAllTop", ToTop, "EventStoryView:StorySceneMain.TapTextArea*8", "EventStoryView:StorySceneMain.CloseRewardWindow");
        Assert.Equal(EventDataAccessor.ConfigType.DRAMA, EventDataAccessor.Common.configType);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(TypeDramaBase)));
        Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(TypeScoreBase)));
        Assert.Contains("TypeDramaBase/NameNextDramaLabel: label \"Festival 2\"", screen);
        Assert.Equal(1, Player.StoryReads.Single().Value);
        screen = Run("EventReward", "EventAllTop:EventAllTopController.OnClickReward");
        string Frame(int window, string terms, string mark) => $"ContainerWindow0{window}/FramePrefab(Clone)/LabelTitle: label \"獲得条件：{terms}\"\n"
            + $"EventRewardController/PanelInfoFrame/ContainerWindow0{window}/FramePrefab(Clone)/SpriteClear: sprite {mark}";
        Assert.Contains(Frame(0, "100pt", "event_reward_noachieve"), screen);
        Assert.Contains(Frame(1, "エンディングドラマを読破", "event_reward_noachieve"), screen);
        Assert.Contains("ContainerWindow02/FramePrefab(Clone)/LabelTitle: label \"獲得条件：1～1位\"", screen);
        Assert.DoesNotContain("ContainerWindow02/FramePrefab(Clone)/SpriteClear", screen);
    }

    // A user's taps: the first part of the chosen musical (its CPKs downloaded first, which reloads the screen), the team, a play without touches through its results.
    const string Part = "SelRhythm:SelRhythmMusicalController.ButtonDecideMusical@SpritePartPanel0", Start = "SelRhythm:SelRhythmCastingController.ButtonDecideCasting",
        Guest = "SelRhythm:SelRhythmFriendContoroller.ButtonDecideFriend@SelFriendList/Scroll View/m_FriendPanel(Clone)/ButtonFriend";
    static readonly string[] Download = { Part, "SelRhythm:SimpleDialogCtrl.OnClickButton=1", "SelRhythm:SelMusicalManager.StartDownload", "SelRhythm:SelMusicalManager.FinishDownload", ">SelRhythm" },
        Play = { "Rhythm:TOUCH*40", "Rhythm:RhythmGuiRequestFriendController.OnClickCancel*3", "Rhythm:TipsController.OnClick*" },
        // As Play, but touched on (once a second, as TOUCH*N) through the play and its results, each of whose screens waits for a touch, until
        // they ask about the guest's friend request, however long (in frames) the result's requests took: as a user touches on.
        PlayOn = Play.Skip(1).Prepend(ThroughResults).ToArray();
    const string ThroughResults = "Rhythm:TOUCH until the results ask";

    void TouchThroughResults()
    {
        Assert.True(SceneHost.RunUntilReady("Rhythm", () => true, Engine.RunFrame, 60), "not ready: Rhythm after " + string.Join(",", scenes));
        bool Asked() => UnityEngine.Object.FindObjectsOfType<Rhythm.RhythmGuiRequestFriendController>().Any(c => c.isPlayEffect());
        for (int i = 0; i < 300 && !Asked() && Application.loadedLevelName == "Rhythm"; i++) Assert.Null(SceneHost.Tap("Rhythm:TOUCH*1"));
        Assert.True(Asked(), "the results never asked: " + Screen);
    }

    const string ToTop = "Home:HomeLoopBannerCtrl.OnClickFixEventBanner", ToMusical = "EventAllTop:EventAllTopController.OnClickStartPerform";
    // The score event's musical shows no part panels, only its play button (the full song).
    const string EventPlay = "SelRhythm:SelRhythmMusicalController.ButtonDecideMusical@ButtonEventPlay3";

    // A price as the screen shows it: the first part's AP, the event play button's tickets.
    static int Price(string screen, string shown = "SpritePartPanel0/SpritePartPanel/LabelAP: label \"AP:")
    { var m = Regex.Match(screen, Regex.Escape(shown) + "(\\d+)\""); Assert.True(m.Success, screen); return int.Parse(m.Groups[1].Value); }

    // The score event's musical is paid in event tickets: a normal musical earns them (the AP paid, and the running ticket boost's bonus, as its result
    // shows), the event's top opens the musical choice on the event's musical, which takes its price in them, and its points reach the top, with the
    // player's rank and the points to the next reward, and the character ranking: the leader's character by the player's points, whose fans list the
    // player. Chosen again with too few left: the code's own message, and nothing is spent.
    [Fact]
    public void ANormalMusicalEarnsEventTickets_TheScoreEventsMusicalTakesThem_AndItsPointsReachTheTopAndTheRanking()
    {
        int paid = Price(Run("SelRhythm", Download.Prepend("Home:MenuCommonDisp.OnClickMusicSel").ToArray()));
        Run("Rhythm", Part, Guest, Start, PlayOn[0]);
        User u = Player;
        EventApi.Record ev = u.Events.Values.Single();
        Assert.True(Scenes.RunUntil(() => Screen.Contains("SpritePanelEvent/LabelReward: label \"イベチケ ×" + paid + "\"")), Screen);
        Assert.Contains("SpritePanelEvent/LabelBonus: label \"(+" + paid / 2 + ")\"", Screen);
        Assert.Equal(paid * 3 / 2, ev.Tickets);
        // The event's full song costs more than one part earns: the part again.
        Run("Home", PlayOn.Skip(1).Concat(new[] { Part, Guest, Start }).Concat(PlayOn).Append("SelRhythm:MenuCommonDisp.OnClickHome").ToArray());
        // Home's SD commercial plays by itself to its end (the server stores the commercial story it advertises) before Home shows its banners.
        Assert.True(Scenes.RunUntil(() => u.CommercialStory > 0), Screen);
        string screen = Run("SelRhythm", ToTop, ToMusical);
        int tickets = 2 * (paid * 3 / 2), price = Price(screen, "ButtonEventPlay3/SpritePartPanel/Sprite/LabelNum: label \"");
        Assert.Contains("PanelEventTicket/Sprite/LabelNum: label \"" + tickets + "\"", screen);
        Assert.Equal((int)MusicalData.Type.EVENT, MasterStatus.GetInstance().GetPerformMst(Singleton<Rhythm.RhythmRamData>.GetInstance().playMusicalId).type);
        int sp = u.SpBase;
        Run("Rhythm", Download.Skip(1).Prepend(EventPlay).Concat(new[] { EventPlay, Start, "SelRhythm:SelMatchingInfoController.OnClickStart" }).ToArray());
        // Its full song's misses wear the team's toughness out: the play goes on for the retry's jewels.
        Assert.True(Scenes.RunUntil(() => Screen.Contains("label \"コンティニュー\""), 120));
        Run("SelRhythm", PlayOn.Prepend("Rhythm:DialogPanelSimple/Dialog/SimpleDialogCtrl.OnClickButton=1").ToArray());
        int left = tickets - price, points = ev.Points;
        Assert.Equal(left, ev.Tickets);
        Assert.Equal(sp, u.SpBase);                 // no AP spent
        Assert.True(points > 0);
        // Too few tickets left for it.
        Assert.Contains("プレイするために必要なチケット数が足りません。", Run("SelRhythm", EventPlay));
        Assert.Equal(left, ev.Tickets);
        Assert.Equal(points, ev.Points);
        // The next Home load plays that commercial story first (EventStoryView), tapped on to its end (as in HomeTests); then Home again.
        screen = Run("EventAllTop", "SelRhythm:SimpleDialogCtrl.OnClickButton=0", "SelRhythm:MenuCommonDisp.OnClickHome", "EventStoryView:StorySceneMain.TapTextArea*", ToTop);
        Assert.Contains("TypeScoreBase/NumTotalEvPtLabel: label \"" + points + "\"", screen);
        Assert.Contains("TypeScoreBase/NumRankingLabel: label \"1\"", screen);
        Assert.Contains("TypeScoreBase/NumTargetEvPtLabel: label \"" + (100 - points) + "\"", screen);
        screen = Run("EventAllRanking", "EventAllTop:EventAllTopController.OnClickRanking");
        Assert.Contains("CellBase0/NameLabel: label \"Cast 1\"", screen);
        Assert.Contains("CellBase0/PointLabel: label \"" + points + "pt\"", screen);
        Assert.Contains("CellBase1/PointLabel: label \"0pt\"", screen);
        screen = Run("EventAllRanking", "EventAllRanking:@EventAllRankingController/sceneMain/EventAllRankingBase/ScrollPanel/CellBase0/CellBtn",
            "EventAllRanking:EventAllRankingController.OnClickMine");
        Assert.Contains("CellBase0/RankLabel: label \"1位\"", screen);
        Assert.Contains("CellBase0/PointLabel: label \"" + points + "pt\"", screen);
        Assert.Contains("CellBase0/CellBgSpr: sprite event_ranking_cell_myself", screen);
        Assert.DoesNotContain("CellBase1/", screen);
    }

    // The event result's breakdown (the point event's musical, paid in AP): the clear rank's row and the running boost's, with the rates the server
    // used, and with the base they add up to the points the result counts to and the player now holds.
    [Fact]
    public void TheEventResultsPartsAddUpToThePointsItShows()
    {
        Others(2);
        Run("Rhythm", new[] { ToTop, ToMusical }.Concat(Download).Append(Part).Append(Guest).Append(Start).Append(Play[0]).ToArray());
        var r = Singleton<UserStatus>.GetInstance().musicalFinishResult;
        int points = Player.Events.Values.Single().Points;
        Assert.True(r.addRankBonusPoint > 0 && r.addEventBoostActivePoint > 0);
        Assert.Equal(points, r.addBaseEventPoint + r.addRankBonusPoint + r.addEventBoostActivePoint);
        foreach (string shown in new[] { "Bonus/LabelBonusTitle: label \"Dランク\"", "Bonus/LabelBonusRatio: label \"(×1.10)\"", "Bonus/LabelBonusNum: label \"" + r.addRankBonusPoint + "pt\"",
            "Bonus/LabelBonusTitle: label \"ブースト\"", "Bonus/LabelBonusRatio: label \"(×1.50)\"", "Bonus/LabelBonusNum: label \"" + r.addEventBoostActivePoint + "pt\"",
            "SpriteFrame00/LabelEventPoint: label \"" + points + "\"" })
            Assert.True(Scenes.RunUntil(() => Screen.Contains(shown)), shown + "\n" + Screen);
    }

    // The program started to Title, until the server has made its new account (the session it hands the program).
    void ToTitle()
    {
        Run("Title");
        Assert.True(Scenes.RunUntil(() => Singleton<UserStatus>.GetInstance().sKey?.sid.Length > 0));
    }

    // Other players, each on a device of its own started through the program before the player's, until its account is made: players join the running
    // events in turn by account.
    void Others(int n)
    {
        for (int i = 0; i < n; i++)
        {
            ToTitle();
            Scenes.NewProgram("eventtests");
            scenes.Clear();
        }
    }
}
