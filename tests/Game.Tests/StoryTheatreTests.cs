// Stories, the theatre (layout, friends' theatres), backstage and gifts, the private partner and TheaTalk, friends: each from the start
// (Boot -> Home) through a user's taps against the server stand-in, and the rules they rest on: a story's lock and unlock, the visits
// (TP) check.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class StoryTheatreTests : IDisposable
{
    readonly List<string> scenes = new List<string>();
    readonly Action<string> onLoad;
    readonly Server server = Server.Start(0);

    public StoryTheatreTests()
    {
        Scenes.NewProgram("storytests");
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
    User Other(string name) => server.World.Users.All.Single(u => u.Name == name);

    // From the start to Home, then each tap once its scene is ready, as the host runs them; returns the screen once the last tap's
    // scene (or end) is ready. A tap given as n*tap is made n times (a user tapping on through a scene).
    string Run(string end, params string[] taps)
    {
        if (scenes.Count == 0) Application.LoadLevel("Boot");
        foreach (string spec in taps)
        {
            int star = spec.IndexOf('*'), times = star > 0 && int.TryParse(spec.Substring(0, star), out int n) ? n : 1;
            string tap = times > 1 ? spec.Substring(star + 1) : spec, scene = tap.Split(':')[0];
            for (int i = 0; i < times; i++)
            {
                Assert.True(SceneHost.RunUntilReady(scene, () => true, Engine.RunFrame, 60, tap), "not ready: " + tap + " after " + string.Join(",", scenes));
                Assert.Null(SceneHost.Tap(tap));
                Engine.RunFrames(30);
            }
        }
        Assert.True(SceneHost.RunUntilReady(end, () => true, Engine.RunFrame, 60), "not ready: " + end + " after " + string.Join(",", scenes));
        return string.Join("\n", SceneHost.Screen());
    }

    const string Theatre = "Home:MenuCommonDisp.OnClickTheatre", Harvest = "Theatre:FruitMain.CallHit=0,0", TourTap = "TutorialTheatre:TutorialMenuBaseMain.OnTapEvent@TapArea";

    // The number a screen shows right after the text given.
    static int Number(string screen, string before) => int.Parse(Regex.Match(screen, Regex.Escape(before) + "(\\d+)").Groups[1].Value);

    // The first visit to the theatre goes through its tour (the theatre mini tutorial): its messages, the visitors' three stars
    // picked, the last messages; then the theatre, and the taps given there.
    string Toured(string end, params string[] taps) => Run(end, new[] { Theatre, "8*" + TourTap, "3*TutorialTheatre:FruitMain.CallHit=0,0", "4*" + TourTap }.Concat(taps).ToArray());

    [Fact]
    public void StoryPlaysItsScriptFromTheCpk_AndTheFirstReadRewardsAndClearsTheMainQuest()
    {
        int reward = Number(Run("StoryMain", "Home:MenuCommonDisp.OnClickStorySel", "StoryMain:StoryMain.PressOpenStoryMainList", "StoryMain:StoryMain.PressOpenMainEpList=0",
            "StoryMain:StoryMain.PressStoryScene"), "Name: label \"Dream Stone×"), jewels = Player.JewelFree;
        Assert.True(Scenes.RunUntil(() => SceneHost.Screen().Any(l => l.Contains("Story 101: , welcome to the theatre."))));
        string screen = Run("StoryMain", "8*StoryMain:StorySceneMain.TapTextArea", "StoryMain:StorySceneMain.CloseRewardWindow");
        Assert.Contains("Read EP.1[3c2814]を達成しました！", screen);
        Assert.Equal(1, Player.StoryReads[101]);
        Assert.Equal(jewels + reward, Player.JewelFree);
    }

    // A locked event story is not started by its cell: the code sends the touch to its purchase dialog, which unlocks it for the jewels
    // it names; then the cell starts it.
    [Fact]
    public void LockedStoryStartsOnlyAfterItsJewelUnlock()
    {
        const string Cell = "StoryMain:@StoryMainController/StoryMain/StoryEpSelect/_storyEpisodeList/ScrollView/_episodeCellPrefab(Clone)";
        string screen = Run("StoryMain", "Home:MenuCommonDisp.OnClickStorySel", "StoryMain:StoryMain.PressOpenStoryExtList", "StoryMain:StoryMain.PressOpenExtEpList=0", Cell);
        int jewels = Player.Jewel, price = Number(screen, "LabelStone: label \"必要夢石×");
        Assert.Null(Singleton<UserStatus>.GetInstance().orderDramaStart);
        screen = Run("StoryMain", "StoryMain:CommonDialogCtrl.OnClickBtn@DialogPanel/InfoDialogBase/DecideBtn");
        Assert.Contains("新しいドラマが開放されました！\\n所持夢石：" + jewels + "→[1b68f5]" + (jewels - price), screen);
        Assert.Equal(jewels - price, Player.Jewel);
        Run("StoryMain", Cell);
        Assert.True(Scenes.RunUntil(() => Singleton<UserStatus>.GetInstance().orderDramaStart?.isFirst == true));
    }

    // The theatre is filled from theatre_scene/index (stage, spectators, the leader's comment); picking up a ripe star harvests its seat.
    [Fact]
    public void TheatreShowsItsSpectators_AndAPickedStarIsHarvested()
    {
        string screen = Toured("Theatre");
        Assert.Contains("TheaterMain/Visitor_1/Name: label \"Aoi\"", screen);
        Assert.Contains("TheaterMain/Visitor_1/Fruit: texture theatre_star_rare", screen);
        Assert.Contains("IdolComment/Comment/Board/Message: label \"", screen);
        Assert.Contains("m_bgPanel/Theater/Stage: texture avatar_1", screen);
        int money = Player.Money;
        screen = Run("Theatre", Harvest);
        Assert.True(Player.Money > money);
        Assert.True(Player.Emotional > 0);
        Assert.Contains("EpBase/LabelEp: label \"" + Player.Emotional + "\"", screen);
        Assert.DoesNotContain("Visitor_1/Fruit", screen);
    }

    // Stars pay for a stage not owned: the layout's confirmation buys and places it, the new avatar notice is closed, and the theatre shows it after reload.
    [Fact]
    public void LayoutBuysAndPlacesAStage_WhichTheReloadedTheatreShows()
    {
        Toured("Theatre", "3*" + Harvest, "Theatre:TheatreController.OnClickLayout", "Theatre:avatorFrame_0_0/LayoutAvatorFrameCtrl.OnClick",
            "Theatre:LayoutMain.OnClickBtnNext", "Theatre:LayoutMain.OnClickBtnDecide", "Theatre:DialogCtrl.OnClickPositive");
        Assert.True(Scenes.RunUntil(() => Player.Theatre.Deck[0] == 6));
        Assert.Equal(40 - 30, Player.Emotional);
        Assert.Contains(6, Player.Avatars);
        Run("Home", "Theatre:TheatreController.OnClickReturn");
        Assert.Contains("m_bgPanel/Theater/Stage: texture avatar_6", Run("Theatre", Theatre));
    }

    // A friend's theatre is visited from the friend list and cheered: the stamp stays on their theatre, the cheer gives gacha points and their thanks;
    // once the thanks are touched away the cheer button is off (the code's own check against a second cheer), and the return goes home.
    [Fact]
    public void FriendsTheatreIsVisitedAndCheeredOnce_ThenReturnsHome()
    {
        string screen = Toured("FriendTheatre", "Theatre:TheatreController.OnClickFriendGo",
            "Theatre:@TheatreController/m_menuPanel/FriendGoListDialog/ListFriend/ScrollListBuilderBase/ScrollListBuilderObject_0/VisitBtn");
        User aoi = Other("Aoi");
        Assert.Equal(1, aoi.Theatre.Visits);
        Assert.Contains("TheaterMain/Visitor_2/Name: label \"Haru\"", screen);
        screen = Run("FriendTheatre", "FriendTheatre:TheaterMenuFriendMain.OnClickedCheer");
        Assert.Contains("CheerAnimation/Comment/Label: label \"Thank you for the cheer, Manager!\"", screen);
        int points = Number(screen, "CheerAnimation/InfoGet/LabelNum: label \"");
        Assert.Single(aoi.Theatre.Stamps);
        Assert.True(points > 0);
        Assert.Equal(points, Player.GachaPoint);
        Run("FriendTheatre", "FriendTheatre:@FriendTheatreController");
        var cheer = GameObject.Find("FriendTheatreController").transform.Find("sceneMain/MenuPanel/TheaterMenuFriendMain/Footer/FunctionFriend/BtnCheer");
        Assert.False(cheer.GetComponent<BoxCollider>().enabled);
        Assert.True(cheer.Find("Cover").gameObject.activeSelf);
        Run("Home", "FriendTheatre:TheaterMenuFriendMain.OnClickedReturn");
        Assert.Equal("Home", scenes.Last());
    }

    // The theatre's visitors (theatre_friend/get_visitor_list) are listed in its mark list; a visitor's theatre takes a friend request, and its
    // next-friend button lists the friends, whose theatre follows.
    [Fact]
    public void VisitorsAreListed_AVisitorsTheatreTakesAFriendRequest_ThenTheNextFriendsTheatre()
    {
        string screen = Toured("Theatre", "Theatre:TheatreController.OnClickMarkList");
        Assert.Contains("MarkListDialog/ListVisitor/ScrollListBuilderBase/ScrollListBuilderObject_2/LabelName: label \"Mio\"", screen);
        screen = Run("FriendTheatre", "Theatre:@TheatreController/m_menuPanel/MarkListDialog/ListVisitor/ScrollListBuilderBase/ScrollListBuilderObject_2/VisitBtn",
            "FriendTheatre:TheaterMenuFriendMain.OnClickedOrderFriend");
        Assert.Contains("CmnDialog/LabelMsg: label \"Mio さんに\\nフレンド申請を送りました。\"", screen);
        Assert.Equal(new[] { Other("Mio").Id }, Player.Theatre.Sent);
        Run("FriendTheatre", "FriendTheatre:DialogCtrl.OnClickPositive", "FriendTheatre:TheaterMenuFriendMain.OnClickedNextFriend",
            "FriendTheatre:@FriendTheatreController/sceneMain/MenuPanel/FriendGoListDialog/ListFriend/ScrollListBuilderBase/ScrollListBuilderObject_0/VisitBtn");
        Assert.True(Scenes.RunUntil(() => scenes.Count(n => n == "FriendTheatre") == 2));
        Assert.Contains("TheaterMenuFriendMain/Header/Title/Name: label \"Aoi\"", Run("FriendTheatre"));
    }

    // A knock shows who is behind the door and what they say; entering the room leads to the gift scene. With every visit (TP) left, the code's
    // own check refuses a staff pass (the visits would pass their limit): its message, and the pass is kept.
    [Fact]
    public void BackstageKnockShowsTheCastAndTheirTalk_AndTheRoomLeadsToGifts()
    {
        string screen = Toured("Backstage", "Theatre:TheatreController.OnClickBackstage", "Backstage:BackstageBaseMain.OnClickedHealButton",
            "Backstage:ItemUseDialogCtrl.OnClickUse@DialogPanel/InfoDialogBase/ScrollPanel/UseBtn_0/Tween");
        Assert.Contains("MessageBaseLabel: label \"訪問回数が上限を超えてしまうため、使用できません。\"", screen);
        Assert.Equal(1, Player.Items[Content.StaffPass]);
        screen = Run("Backstage", "Backstage:@BackstageController/DialogBuilder/DecideBtnBase", "Backstage:BackstageBaseMain.OnClickDoor_Common@Door_2");
        Assert.Contains("RightAnchor/PresentNumBase/Num01: sprite theatre_num1_5", screen);
        Assert.Contains("BackstageMenuBase/Comment/NameLabel/TextLabel: label \"Manager, good to see you!\"", screen);
        Assert.Contains("GiftItem0/NumLabel: label \"x" + Player.Gifts[Content.Gifts[0].id] + "\"", Run("GiftMain", "Backstage:BackstageBaseMain.OnClickDoor_Common@Door_2"));
    }

    // A present is given to the cast member in the room: their affection rises (the result shows what the server holds), the count falls, a
    // visit is spent. A present held none of (and not affordable) is refused by the code: its tile does not select.
    [Fact]
    public void GiftRaisesAffectionAndSpendsThePresent_AndOneHeldNoneOfIsRefused()
    {
        string screen = Toured("GiftMain", "Theatre:TheatreController.OnClickBackstage", "2*Backstage:BackstageBaseMain.OnClickDoor_Common@Door_2",
            "GiftMain:@GiftMainPanel/GiftMain/m_GiftItemListBase/GiftItem1");
        Assert.Contains("GiftItem1/NumLabel: label \"x[ff0000]0\"", screen);
        Assert.Contains("SelectedBase/ItemName: label \"Flowers\"", screen);
        int ch = GiftMainController.GetGiftCharaID(), held = Player.Gifts[Content.Gifts[0].id];
        Run("GiftMain", "GiftMain:GiftMain.PressChangeSubMode");
        Assert.Equal(held - 1, Player.Gifts[Content.Gifts[0].id]);
        Assert.True(Player.Lovely[ch] > 0);
        Assert.Equal(1, Player.Theatre.VisitsUsed);
        screen = Run("GiftMain", "6*GiftMain:StorySceneMain.TapTextArea");
        Assert.Contains("ResultFrame/HeartLabel: label \"[000000]・ラブptが[ff0000]" + Player.Lovely[ch] + "[-]アップ！\"", screen);
    }

    // Main EP.2 and EP.3 are picked by their cells (the n-th of the same-named clones), each opened by reading the one before; EP.3's first read
    // gives the private card, which PrivateTop sets as the partner, and a talk ticket, which raises its talk points. TheaTalk lists the
    // partner's message with its question; an answer is sent, and the partner's reply and the message the talk points opened follow.
    [Fact]
    public void MainEpisodesOpenInTurn_AndEp3sPrivateCardIsThePartnerWhoseTalkIsAnswered()
    {
        const string Cell = "2*StoryMain:@StoryMainController/StoryMain/StoryEpSelect/_storyEpisodeList/ScrollView/_episodeCellPrefab(Clone)";
        string[] read = { "8*StoryMain:StorySceneMain.TapTextArea", "StoryMain:StorySceneMain.CloseRewardWindow" }, close = { "StoryMain:MainQuestClearDialogController.CloseDialog@Dialog/BtnClose" };
        string screen = Run("StoryMain", new[] { "Home:MenuCommonDisp.OnClickStorySel", "StoryMain:StoryMain.PressOpenStoryMainList", "StoryMain:StoryMain.PressOpenMainEpList=0",
            "StoryMain:StoryMain.PressStoryScene" }.Concat(read).Concat(close).Append(Cell + "[2]").Concat(read).Concat(close).Append(Cell + "[3]").Concat(read).ToArray());
        Assert.Contains("Talk Ticket[3c2814]を入手しました！", screen);
        Assert.Equal(new[] { 101, 102, 103 }, Player.StoryReads.Keys);
        Run("PrivateTop", "StoryMain:MainQuestClearDialogController.OnClickBtnDecide@Dialog/BtnDecide", "StoryMain:MenuCommonDisp.SetChangePrivateTop",
            "PrivateTop:PrivateTopFrontMain.OnClickButtonOpenList", "PrivateTop:PrivateTopListMain.OnClickButtonFillter", "PrivateTop:PrivateTopFillterCtrl.OnClickAllEnable",
            "PrivateTop:PrivateTopListMain.OnClickDialogDecideFillter", "PrivateTop:PrivateTopListMain.OnClickThumbnail@CardPageListBase_0/Thumbnail_0_0/Btn",
            "PrivateTop:PrivateTopListMain.OnClickButtonCastSelectDecide", "PrivateTop:@PrivateTopController/DialogBuilder/DecideBtn");
        Card partner = Player.Cards.Single(c => c.MstId == Content.PrivateCard(1));
        Assert.Equal(partner.DataId, Player.RevolCard);
        int tickets = Player.Items[Content.TalkItem];
        screen = Run("PrivateTop", "PrivateTop:PrivateTopFrontMain.OnClickButtonItemUse", "PrivateTop:ItemUseDialogCtrl.OnClickUse@DialogPanel/InfoDialogBase/ScrollPanel/UseBtn_0/Tween");
        Assert.Contains("FrontPanel/CastInfoBase/InfoBaseSpr/NameBackSpr/NameLabel: label \"Cast 1\"", screen);
        Assert.Contains("ResultDialogBase/ResultNumLabel: label \"[343434]Talk Ticket：" + tickets + "→[47A8EA]" + (tickets - 1) + "\"", screen);
        Assert.Equal(tickets - 1, Player.Items[Content.TalkItem]);
        Assert.True(partner.Kizuna > 0);
        screen = Run("TheaTalkMain", "PrivateTop:PrivateTopFrontMain.OnClickButtonTalk");
        Assert.Contains("talkText: label \"Cast 1: message 1. Are you free after the show?\"", screen);
        for (int i = 0; i < 20 && !Player.Theatre.Chats.ContainsKey(Player.RevolCard); i++) Run("TheaTalkMain", "TheaTalkMain:TheaTalkSelectBase.OnClickID=0");
        Assert.Equal(1, Player.Theatre.Chats[Player.RevolCard]);
        Assert.True(Scenes.RunUntil(() => SceneHost.Screen().Any(l => l.Contains("message 2."))));
        screen = string.Join("\n", SceneHost.Screen());
        Assert.Contains("You said: " + Regex.Match(screen, "MyTalkFramePrefab\\(Clone\\)/talkText: label \"(.+)\"").Groups[1].Value + " ", screen);
        Assert.Contains("talkText: label \"Cast 1: message 2. Are you free after the show?\"", screen);
    }

    // The friend screen's other answers (FriendTests has the request and its accept): a friend removed, a request received rejected, a
    // request sent cancelled, each as the server then holds it.
    [Fact]
    public void AFriendIsRemoved_ARequestRejected_AndASentOneCancelled()
    {
        const string Row = "EtcMenu:@FriendMenu/ListFriend/ScrollListBuilderBase/ScrollListBuilderObject_0/", Ok = "EtcMenu:SimpleDialogCtrl.OnClickButton=0", Tab = "EtcMenu:FriendMainController.OnClickTab@";
        string screen = Run("EtcMenu", "Home:MenuDialogBaseCtrl.OnClickBtnFriend", Row + "DelBtn");
        Assert.Contains("MsgLabel: label \"Aoi さんを\\nフレンドから外しました。\"", screen);
        Assert.Empty(Player.Theatre.Friends);
        Assert.Empty(Other("Aoi").Theatre.Friends);
        screen = Run("EtcMenu", Ok, Tab + "AcceptTab", Row + "RejectBtn");
        Assert.Contains("MsgLabel: label \"Haru さんの\\nフレンド申請を断りました。\"", screen);
        Assert.Empty(Other("Haru").Theatre.Sent);
        Run("EtcMenu", Ok, Tab + "SearchTab", Row + "RequestBtn", Ok, Tab + "RequestTab");
        Assert.Single(Player.Theatre.Sent);
        screen = Run("EtcMenu", Row + "CancelBtn");
        Assert.Empty(Player.Theatre.Sent);
        Assert.Contains("FriendMenu/NoneLabel: label \"申請中のユーザーはいません\"", screen);
    }

    // The drama event's first story, open from the event's start and unread, is started by the event top itself (the player of the drama
    // event is the server's second account: another device started first): played in EventStoryView from the script CPK and finished, its
    // first-read reward given, and back to the top.
    [Fact]
    public void EventStoryIsStartedPlayedAndFinished_AndItsFirstReadRewards()
    {
        Run("Home");                                // another device: the first account
        Scenes.NewProgram("storytests");
        scenes.Clear();
        int reward = Number(Run("EventStoryView", "Home:HomeLoopBannerCtrl.OnClickFixEventBanner"), "Name: label \"Dream Stone×"), jewels = Player.JewelFree;
        Assert.True(Scenes.RunUntil(() => SceneHost.Screen().Any(l => l.Contains("Story " + Content.EventStories[0] + ": , welcome to the theatre."))));
        Assert.True(Singleton<UserStatus>.GetInstance().orderDramaStart.isFirst);
        for (int i = 0; i < 10 && !SceneHost.Screen().Any(l => l.Contains("The curtain falls.")); i++) Run("EventStoryView", "EventStoryView:StorySceneMain.TapTextArea");
        Run("EventAllTop", "EventStoryView:StorySceneMain.TapTextArea", "EventStoryView:StorySceneMain.CloseRewardWindow");
        Assert.Equal(1, Player.StoryReads[Content.EventStories[0]]);
        Assert.Equal(jewels + reward, Player.JewelFree);
    }
}
