// Events, bingo, missions and the present box, each from the start (Boot -> Home) through a user's taps against the server
// stand-in, and the rules they rest on: the event's kind switch, a bingo line's completion, the present box's full check.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class EventTests : IDisposable
{
    readonly List<string> scenes = new List<string>();
    readonly Action<string> onLoad;
    readonly Server server = Server.Start(0);
    Action<User> atHome;

    public EventTests()
    {
        Scenes.NewProgram("eventtests");
        Singleton<Rhythm.RhythmTestData>.Destroy();
        // The player's server state is set when Home first loads: the account exists and the screens have not asked for it yet.
        onLoad = scene => { scenes.Add(scene); Scenes.AddController(scene, server.Port); if (scene == "Home" && scenes.Count(n => n == "Home") == 1) atHome?.Invoke(server.World.Users.All.Last()); };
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
            string scene = tap.Split(':')[0];
            Assert.True(SceneHost.RunUntilReady(scene, () => true, Engine.RunFrame, 60, tap), "not ready: " + scene + " after " + string.Join(",", scenes));
            loads = scenes.Count;
            Assert.Null(SceneHost.Tap(tap));
        }
        Assert.True(SceneHost.RunUntilReady(end, () => true, Engine.RunFrame, 60), "not ready: " + end);
        return Screen;
    }

    [Fact]
    public void PresentBoxListsTheLoginBonusAndReceivesAllIntoTheHistory()
    {
        string screen = Run("PresentBox", "Home:HomeController.OnClickPresent");
        Assert.Contains("TitleLabel: label \"", screen);
        Assert.Contains("Login bonus day 1", screen);
        int money = Player.Money;
        screen = Run("PresentBox", "PresentBox:PresentBoxListMain.OnClickAllReceive");
        Assert.Contains("受け取り完了", screen);
        Assert.Empty(Player.Box);
        Assert.Equal("Login bonus day 1", Player.Log.Single().Message);
        Assert.Equal(money + Content.LoginRewards[0].num, Player.Money);
    }

    [Fact]
    public void PresentBoxKeepsCardsThatDoNotFitTheCardBox()
    {
        atHome = u => PresentApi.Send(u, Content.AssetCard, Content.RareCard(5), Content.CardMax + 1, "Too many");
        Run("PresentBox", "Home:HomeController.OnClickPresent");
        int cards = Player.Cards.Count;
        string screen = Run("PresentBox", "PresentBox:PresentBoxListMain.OnClickAllReceive");
        Assert.Contains("最大所持数を超えるキャストは受け取れませんでした。", screen);
        Assert.Equal("Too many", Player.Box.Single().Message);
        Assert.Equal(cards, Player.Cards.Count);
    }

    [Fact]
    public void MissionQuestListsTheMissionsAndCollectsOnlyACleared()
    {
        atHome = u => u.StoryReads[Content.MainStories[0]] = 1;
        string screen = Run("MissionQuest", "Home:HomeController.OnClickMissionQuest");
        Assert.Contains("questTitle: label \"Read a story\"", screen);
        Assert.Contains("ratioText: label \"0/3\"", screen);
        var menu = (MissionQuestMenuMain)UnityEngine.Object.FindObjectOfType(typeof(MissionQuestMenuMain));
        var cells = UnityEngine.Object.FindObjectsOfType<MissionQuestCellData>();
        MissionQuestCellData Cell(int id) => cells.Single(c => c.GetMissionQuestStatus.mst_id == id);
        // Only a cleared mission offers its collect button; the uncleared one keeps its detail button.
        Assert.False(Cell(2).buttonRewardRoot.activeSelf);
        Assert.True(Cell(1).buttonRewardRoot.activeSelf);
        int jewel = Player.JewelFree;
        menu.OnClickGetBtn(Cell(1));
        menu.OnClickGetReward();
        Assert.True(Scenes.RunUntil(() => Player.Taken.Count > 0));
        Assert.Equal(new[] { "mission:1" }, Player.Taken);
        Assert.Equal(jewel + 10, Player.JewelFree);
    }

    [Fact]
    public void BingoShowsTheCardByProgressAndGivesACompletedLinesRewardOnce()
    {
        atHome = u => { u.StoryReads[Content.MainStories[0]] = 1; u.Log.Add(new Present { Id = 99, Message = "read" }); };
        string screen = Run("BingoCardMain", "Home:HomeController.OnClickBingo");
        Assert.Contains("Line1_Index1/Label: label \"level 1\"", screen);
        var line = BingoApi.Lines(Player, 1);
        Assert.Equal(new[] { 1, 0, 0 }, line.Where(l => l.index_type == 0).Select(l => l.is_clear));
        int jewel = Player.JewelFree;
        var row = UnityEngine.Object.FindObjectsOfType<BingoCardLineRewardButton>().Single(b => b.lineReward.index_type == 0 && b.lineReward.index == 1);
        row.OnPressButton();
        Assert.True(Scenes.RunUntil(() => Player.Taken.Count > 0));
        SceneHost.RunUntilReady("BingoCardMain", () => true, Engine.RunFrame, 20);
        row.OnPressButton();
        SceneHost.RunUntilReady("BingoCardMain", () => true, Engine.RunFrame, 20);
        Assert.Equal(jewel + 10, Player.JewelFree);
        Assert.Contains("bingo:1:0:1", Player.Taken);
    }

    [Fact]
    public void BingoPanelJumpLoadsItsScene()
    {
        Run("BingoCardMain", "Home:HomeController.OnClickBingo");
        var info = UnityEngine.Object.FindObjectsOfType<BingoCardDetailInfo>().Single(d => d.name == "InfoBase");
        info.ChangeInfo(Singleton<UserStatus>.GetInstance().BingoCardManager.bingoCardData[0].status_list.First(s => s.SceneId == BingoCardData.SCENE_ID.STORY));
        info.OnClickMoveScene();
        Assert.True(Scenes.RunUntil(() => Application.loadedLevelName == "StoryMain"), string.Join(",", scenes));
    }

    // Home's event banner leads to the top of the player's event, with its points, rank and next reward.
    [Fact]
    public void EventBannerLeadsToTheTopWithThePlayersPointsAndRank()
    {
        atHome = u => EventApi.AddPoints(u, 100);
        string screen = Run("EventAllTop", "Home:HomeLoopBannerCtrl.OnClickFixEventBanner");
        Assert.Contains("TypeScoreBase/NumTotalEvPtLabel: label \"150\"", screen);
        Assert.Contains("TypeScoreBase/NumRankingLabel: label \"1\"", screen);
        Assert.Contains("TypeScoreBase/NumTargetEvPtLabel: label \"350\"", screen);
    }

    // Players take part in the running events in turn: the second account is in the drama event, whose own top the banner opens.
    [Fact]
    public void EventKindOfThePlayersEventPicksItsTop()
    {
        Others(1);
        atHome = u => u.StoryReads[Content.EventStories[0]] = 1;
        string screen = Run("EventAllTop", "Home:HomeLoopBannerCtrl.OnClickFixEventBanner");
        Assert.Equal(EventDataAccessor.ConfigType.DRAMA, EventDataAccessor.Common.configType);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(TypeDramaBase)));
        Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(TypeScoreBase)));
        Assert.Contains("TypeDramaBase/NameNextDramaLabel: label \"Festival 2\"", screen);
    }

    // The score event ranks the characters by the points their fans give them; a character's cell lists those fans.
    [Fact]
    public void EventRankingListsTheCharactersAndACharactersUsers()
    {
        atHome = u => { var fan = Others(4).Last(); fan.LeaderCharacter = 2; EventApi.AddPoints(fan, 300); u.Name = "Me"; EventApi.AddPoints(u, 100); };
        string screen = Run("EventAllRanking", "Home:HomeLoopBannerCtrl.OnClickFixEventBanner", "EventAllTop:EventAllTopController.OnClickRanking");
        Assert.Contains("CellBase0/NameLabel: label \"Cast 2\"", screen);
        Assert.Contains("CellBase1/NameLabel: label \"Cast 1\"", screen);
        Assert.Contains("CellBase1/PointLabel: label \"150pt\"", screen);
        screen = Run("EventAllRanking", "EventAllRanking:@EventAllRankingController/sceneMain/EventAllRankingBase/ScrollPanel/CellBase1/CellBtn",
            "EventAllRanking:EventAllRankingController.OnClickMine");
        Assert.Contains("CellBase0/NameLabel: label \"Me\"", screen);
        Assert.Contains("CellBase0/CellBgSpr: sprite event_ranking_cell_myself", screen);
        Assert.DoesNotContain("CellBase1/", screen);
    }

    // The rewards list marks those reached: the points and the ending (the last story read at its points); rankings carry no mark.
    [Fact]
    public void EventRewardsMarkTheRewardsReached()
    {
        Others(1);
        atHome = u => { u.StoryReads[Content.EventStories[0]] = u.StoryReads[Content.EventStories[1]] = 1; EventApi.AddPoints(u, 100); };
        string screen = Run("EventReward", "Home:HomeLoopBannerCtrl.OnClickFixEventBanner", "EventAllTop:EventAllTopController.OnClickReward");
        string Frame(int window, string terms, string mark) => $"ContainerWindow0{window}/FramePrefab(Clone)/LabelTitle: label \"獲得条件：{terms}\"\n"
            + $"EventRewardController/PanelInfoFrame/ContainerWindow0{window}/FramePrefab(Clone)/SpriteClear: sprite {mark}";
        Assert.Contains(Frame(0, "100pt", "event_reward_achieve"), screen);
        Assert.Contains(Frame(0, "500pt", "event_reward_noachieve"), screen);
        Assert.Contains(Frame(1, "エンディングドラマを読破", "event_reward_achieve"), screen);
        Assert.Contains("ContainerWindow02/FramePrefab(Clone)/LabelTitle: label \"獲得条件：1～1位\"", screen);
    }

    // The top's musical button opens the musical choice on the event's musical, whose master puts it on the event tab.
    [Fact]
    public void EventTopMusicalButtonOpensSelRhythmOnTheEventMusical()
    {
        Run("EventAllTop", "Home:HomeLoopBannerCtrl.OnClickFixEventBanner");
        Assert.Null(SceneHost.Tap("EventAllTop:EventAllTopController.OnClickStartPerform"));
        Assert.True(Scenes.RunUntil(() => Application.loadedLevelName == "SelRhythm"));
        int musical = Singleton<Rhythm.RhythmRamData>.GetInstance().playMusicalId;
        Assert.Equal(Content.Perform(EventApi.EventMusical, 1, 1), musical);
        Assert.Equal((int)MusicalData.Type.EVENT, MasterStatus.GetInstance().GetPerformMst(musical).type);
    }

    // A user's taps: the first part of the chosen musical (its CPKs downloaded first, which reloads the screen), the team, a play without touches through its results.
    const string Part = "SelRhythm:SelRhythmMusicalController.ButtonDecideMusical@SpritePartPanel0", Start = "SelRhythm:SelRhythmCastingController.ButtonDecideCasting",
        Guest = "SelRhythm:SelRhythmFriendContoroller.ButtonDecideFriend@SelFriendList/Scroll View/m_FriendPanel(Clone)/ButtonFriend";
    static readonly string[] Download = { Part, "SelRhythm:SimpleDialogCtrl.OnClickButton=1", "SelRhythm:SelMusicalManager.StartDownload", "SelRhythm:SelMusicalManager.FinishDownload", ">SelRhythm", Part },
        Play = { "Rhythm:TOUCH*40", "Rhythm:RhythmGuiRequestFriendController.OnClickCancel*3", "Rhythm:TipsController.OnClick*" };
    const string ToTop = "Home:HomeLoopBannerCtrl.OnClickFixEventBanner", ToMusical = "EventAllTop:EventAllTopController.OnClickStartPerform";

    // The score event's musical is paid in event tickets: a normal musical earns them (the AP paid, and the running ticket boost's bonus, as its result
    // shows), the event's musical chosen from its top takes its price in them, and its points reach the top. Chosen again with too few left: the code's
    // own message, and nothing is spent.
    [Fact]
    public void ANormalMusicalEarnsEventTickets_TheScoreEventsMusicalTakesThem_AndItsPointsReachTheTop()
    {
        Run("Rhythm", Download.Prepend("Home:MenuCommonDisp.OnClickMusicSel").Append(Guest).Append(Start).Append(Play[0]).ToArray());
        User u = Player;
        int paid = MusicalApi.Cost(Content.Perform(Content.FirstGroup, 1, 2)), price = MusicalApi.Cost(Content.Perform(EventApi.EventMusical, 1, 2));
        Assert.True(Scenes.RunUntil(() => Screen.Contains("SpritePanelEvent/LabelReward: label \"イベチケ ×" + paid + "\"")), Screen);
        Assert.Contains("SpritePanelEvent/LabelBonus: label \"(+" + paid / 2 + ")\"", Screen);
        Assert.Equal(paid * 3 / 2, EventApi.Of(u).Tickets);
        string screen = Run("SelRhythm", Play.Skip(1).Concat(new[] { "SelRhythm:MenuCommonDisp.OnClickHome", ToTop, ToMusical }).ToArray());
        Assert.Contains("PanelEventTicket/Sprite/LabelNum: label \"" + paid * 3 / 2 + "\"", screen);
        int sp = u.Sp(Api.Now());
        Run("SelRhythm", Download.Concat(new[] { Start, "SelRhythm:SelMatchingInfoController.OnClickStart" }).Concat(Play).ToArray());
        int left = paid * 3 / 2 - price, points = EventApi.Of(u).Points;
        Assert.Equal(left, EventApi.Of(u).Tickets);
        Assert.True(u.Sp(Api.Now()) >= sp);                 // no AP spent
        Assert.True(points > 0);
        // Too few tickets left for it.
        Assert.Contains("プレイするために必要なチケット数が足りません。", Run("SelRhythm", Part));
        Assert.Equal(left, EventApi.Of(u).Tickets);
        Assert.Equal(points, EventApi.Of(u).Points);
        Assert.Contains("TypeScoreBase/NumTotalEvPtLabel: label \"" + points + "\"", Run("EventAllTop", "SelRhythm:SimpleDialogCtrl.OnClickButton=0", "SelRhythm:MenuCommonDisp.OnClickHome", ToTop));
    }

    // The event result's breakdown (the point event's musical, paid in AP): the clear rank's row and the running boost's, with the rates the server
    // used, and with the base they add up to the points the result counts to and the player now holds.
    [Fact]
    public void TheEventResultsPartsAddUpToThePointsItShows()
    {
        Others(2);
        Run("Rhythm", new[] { ToTop, ToMusical }.Concat(Download).Append(Guest).Append(Start).Append(Play[0]).ToArray());
        var r = Singleton<UserStatus>.GetInstance().musicalFinishResult;
        int points = EventApi.Of(Player).Points;
        Assert.True(r.addRankBonusPoint > 0 && r.addEventBoostActivePoint > 0);
        Assert.Equal(points, r.addBaseEventPoint + r.addRankBonusPoint + r.addEventBoostActivePoint);
        foreach (string shown in new[] { "Bonus/LabelBonusTitle: label \"Dランク\"", "Bonus/LabelBonusRatio: label \"(×1.10)\"", "Bonus/LabelBonusNum: label \"" + r.addRankBonusPoint + "pt\"",
            "Bonus/LabelBonusTitle: label \"ブースト\"", "Bonus/LabelBonusRatio: label \"(×1.50)\"", "Bonus/LabelBonusNum: label \"" + r.addEventBoostActivePoint + "pt\"",
            "SpriteFrame00/LabelEventPoint: label \"" + points + "\"" })
            Assert.True(Scenes.RunUntil(() => Screen.Contains(shown)), shown + "\n" + Screen);
    }

    // Accounts made before (or beside) the player's: players join the running events in turn by account.
    List<User> Others(int n) => Enumerable.Range(0, n).Select(i => server.World.Users.Create(null, Api.Now())).ToList();
}
