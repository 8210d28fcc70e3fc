// Stories, the theatre (layout, friends' theatres), backstage and gifts, the private partner and TheaTalk, friends: each from the start
// (Boot -> Home) through a user's taps against the server stand-in, and the rules they rest on: a story's lock and unlock, the visits
// (TP) check.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class StoryTheatreTests : IDisposable
{
    readonly List<string> scenes = new List<string>();
    readonly Action<string> onLoad;
    readonly Server server = Server.Start(0);
    // Server state of the player set when Home first loads (the account exists, the screens have not asked yet).
    Action<User> atHome = u => u.TutorialMini |= 1 << (int)MiniTutorialCtrl.TYPE.THEATRE;

    public StoryTheatreTests()
    {
        Scenes.NewProgram("storytests");
        onLoad = scene =>
        {
            scenes.Add(scene);
            Scenes.AddController(scene, server.Port);
            if (scene == "Home" && scenes.Count(n => n == "Home") == 1) atHome?.Invoke(server.World.Users.All.OrderBy(u => u.Id).Last());
        };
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
                Assert.True(SceneHost.RunUntilReady(scene, () => true, Engine.RunFrame, 60), "not ready: " + scene + " after " + string.Join(",", scenes));
                Assert.Null(SceneHost.Tap(tap));
                Engine.RunFrames(30);
            }
        }
        Assert.True(SceneHost.RunUntilReady(end, () => true, Engine.RunFrame, 60), "not ready: " + end + " after " + string.Join(",", scenes));
        return string.Join("\n", SceneHost.Screen());
    }

    const string Theatre = "Home:MenuCommonDisp.OnClickTheatre", Harvest = "Theatre:FruitMain.CallHit=0,0";

    // A call as the client's RequestManager sends it, answered as its error (null when none).
    RequestManager.ErrorResponse Call(string method, params object[] kv)
    {
        RequestManager.ErrorResponse err = null;
        bool done = false;
        var p = new System.Collections.Hashtable();
        for (int i = 0; i < kv.Length; i += 2) p[kv[i]] = kv[i + 1];
        MonoSingleton<RequestManager>.GetInstance().connectStd<object>(method, p, true, (d, e, code, rc) => { err = e; done = true; }, 15);
        Assert.True(Scenes.RunUntil(() => done));
        return err;
    }

    [Fact]
    public void StoryPlaysItsScriptFromTheCpk_AndTheFirstReadRewardsAndClearsTheMainQuest()
    {
        Run("StoryMain", "Home:MenuCommonDisp.OnClickStorySel", "StoryMain:StoryMain.PressOpenStoryMainList", "StoryMain:StoryMain.PressOpenMainEpList=0",
            "StoryMain:StoryMain.PressStoryScene");
        int jewels = Player.JewelFree;
        Assert.True(Scenes.RunUntil(() => SceneHost.Screen().Any(l => l.Contains("Story 101: , welcome to the theatre."))));
        string screen = Run("StoryMain", "8*StoryMain:StorySceneMain.TapTextArea", "StoryMain:StorySceneMain.CloseRewardWindow");
        Assert.Contains("Read EP.1[3c2814]を達成しました！", screen);
        Assert.Equal(1, Player.StoryReads[101]);
        Assert.Equal(jewels + Content.StoryRewardNum, Player.JewelFree);
    }

    // A locked event story cannot be started; the code's own purchase dialog unlocks it for the jewels it names, and then it starts.
    [Fact]
    public void LockedStoryStartsOnlyAfterItsJewelUnlock()
    {
        Run("StoryMain", "Home:MenuCommonDisp.OnClickStorySel", "StoryMain:StoryMain.PressOpenStoryExtList", "StoryMain:StoryMain.PressOpenExtEpList=0");
        var rm = MonoSingleton<RequestManager>.GetInstance();
        rm.RequestOrderStartStory(DramaData.STORY_TYPE.EVENT, Content.EventStories[0]);
        Assert.True(Scenes.RunUntil(() => SystemDialogController.GetInstance().IsActiveDialog()));
        SystemDialogController.GetInstance().OnClickBtn(0);
        int jewels = Player.Jewel;
        string screen = Run("StoryMain", "StoryMain:StoryMain.PressPurchaseBtn", "StoryMain:CommonDialogCtrl.OnClickBtn@DialogPanel/InfoDialogBase/DecideBtn");
        Assert.Contains("新しいドラマが開放されました！\\n所持夢石：" + jewels + "→[1b68f5]" + (jewels - Content.StoryUnlockJewel), screen);
        Assert.Equal(jewels - Content.StoryUnlockJewel, Player.Jewel);
        Run("StoryMain", "StoryMain:StoryMain.PressStoryScene");
        Assert.True(Singleton<UserStatus>.GetInstance().orderDramaStart.isFirst);
    }

    // The theatre is filled from theatre_scene/index (stage, spectators, the leader's comment); picking up a ripe star harvests its seat.
    [Fact]
    public void TheatreShowsItsSpectators_AndAPickedStarIsHarvested()
    {
        string screen = Run("Theatre", Theatre);
        Assert.Contains("TheaterMain/Visitor_1/Name: label \"Aoi\"", screen);
        Assert.Contains("TheaterMain/Visitor_1/Fruit: texture theatre_star_rare", screen);
        Assert.Contains("IdolComment/Comment/Board/Message: label \"", screen);
        Assert.Contains("m_bgPanel/Theater/Stage: texture avatar_1", screen);
        int money = Player.Money;
        screen = Run("Theatre", Harvest);
        Assert.Equal(money + 2 * TheatreApi.CoinsPerStar, Player.Money);
        Assert.Equal(2 * TheatreApi.EpPerStar, Player.Emotional);
        Assert.Contains("EpBase/LabelEp: label \"20\"", screen);
        Assert.DoesNotContain("Visitor_1/Fruit", screen);
    }

    // Stars pay for a stage not owned: the layout's confirmation buys and places it, the new avatar notice is closed, and the theatre shows it after reload.
    [Fact]
    public void LayoutBuysAndPlacesAStage_WhichTheReloadedTheatreShows()
    {
        Run("Theatre", Theatre, "3*" + Harvest, "Theatre:TheatreController.OnClickLayout", "Theatre:avatorFrame_0_0/LayoutAvatorFrameCtrl.OnClick",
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
        string screen = Run("FriendTheatre", Theatre, "Theatre:TheatreController.OnClickFriendGo",
            "Theatre:@TheatreController/m_menuPanel/FriendGoListDialog/ListFriend/ScrollListBuilderBase/ScrollListBuilderObject_0/VisitBtn");
        User aoi = Other("Aoi");
        Assert.Equal(1, aoi.Theatre.Visits);
        Assert.Contains("TheaterMain/Visitor_2/Name: label \"Haru\"", screen);
        screen = Run("FriendTheatre", "FriendTheatre:TheaterMenuFriendMain.OnClickedCheer");
        Assert.Contains("CheerAnimation/Comment/Label: label \"Thank you for the cheer, Manager!\"", screen);
        Assert.Contains("CheerAnimation/InfoGet/LabelNum: label \"" + TheatreApi.CheerGachaPoints + "\"", screen);
        Assert.Single(aoi.Theatre.Stamps);
        Assert.Equal(TheatreApi.CheerGachaPoints, Player.GachaPoint);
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
        string screen = Run("Theatre", Theatre, "Theatre:TheatreController.OnClickMarkList");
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

    // A knock shows who is behind the door and what they say; entering the room leads to the gift scene.
    [Fact]
    public void BackstageKnockShowsTheCastAndTheirTalk_AndTheRoomLeadsToGifts()
    {
        string screen = Run("Backstage", Theatre, "Theatre:TheatreController.OnClickBackstage", "Backstage:BackstageBaseMain.OnClickDoor_Common@Door_2");
        Assert.Contains("RightAnchor/PresentNumBase/Num01: sprite theatre_num1_" + BackstageApi.Visits, screen);
        Assert.Contains("BackstageMenuBase/Comment/NameLabel/TextLabel: label \"Manager, good to see you!\"", screen);
        Assert.Contains("GiftItem0/NumLabel: label \"x" + BackstageApi.StartPresents + "\"", Run("GiftMain", "Backstage:BackstageBaseMain.OnClickDoor_Common@Door_2"));
    }

    // With no visits (TP) left the code's own short path closes the doors (nothing is spent); a staff pass gives visits back (up to the limit only).
    [Fact]
    public void NoVisitsLeftClosesTheDoors_AndAStaffPassGivesVisitsBack()
    {
        atHome += u => u.Theatre.VisitsUsed = BackstageApi.Visits;
        string screen = Run("Backstage", Theatre, "Theatre:TheatreController.OnClickBackstage");
        Assert.Contains("RightAnchor/PresentNumBase/Num01: sprite theatre_num1_0", screen);
        var door = GameObject.Find("BackstageController").transform.Find("sceneMain/Door_2");
        Assert.False(door.GetComponent<UIButton>().enabled);
        Assert.False(door.GetComponent<BoxCollider>().enabled);
        Assert.Equal(BackstageApi.Visits, Player.Theatre.VisitsUsed);
        screen = Run("Backstage", "Backstage:BackstageBaseMain.OnClickedHealButton", "Backstage:ItemUseDialogCtrl.OnClickUse@DialogPanel/InfoDialogBase/ScrollPanel/UseBtn_0/Tween");
        Assert.Contains("ResultDialogBase/ResultNumLabel: label \"[343434]Staff Pass：1→[47A8EA]0\"", screen);
        Assert.Equal(BackstageApi.Visits - 3, Player.Theatre.VisitsUsed);
        Player.Items[Content.StaffPass] = 1;
        var err = Call("item_data/use_item", "item_id", Content.StaffPass, "num", 1);
        Assert.NotNull(err);
        Assert.Equal(1, Player.Items[Content.StaffPass]);
    }

    // A present is given to the cast member in the room: their affection rises by the present's worth times their liking, the count falls, a visit
    // is spent. A present held none of (and not affordable) is refused by the code: its tile does not select.
    [Fact]
    public void GiftRaisesAffectionAndSpendsThePresent_AndOneHeldNoneOfIsRefused()
    {
        string screen = Run("GiftMain", Theatre, "Theatre:TheatreController.OnClickBackstage", "2*Backstage:BackstageBaseMain.OnClickDoor_Common@Door_2",
            "GiftMain:@GiftMainPanel/GiftMain/m_GiftItemListBase/GiftItem1");
        Assert.Contains("GiftItem1/NumLabel: label \"x[ff0000]0\"", screen);
        Assert.Contains("SelectedBase/ItemName: label \"Flowers\"", screen);
        int ch = GiftMainController.GetGiftCharaID(), up = (int)(Content.Gifts[0].lovely * BackstageApi.Fav(ch, Content.Gifts[0].id).value);
        Run("GiftMain", "GiftMain:GiftMain.PressChangeSubMode");
        Assert.Equal(BackstageApi.StartPresents - 1, Player.Gifts[Content.Gifts[0].id]);
        Assert.Equal(up, Player.Lovely[ch]);
        Assert.Equal(1, Player.Theatre.VisitsUsed);
        screen = Run("GiftMain", "6*GiftMain:StorySceneMain.TapTextArea");
        Assert.Contains("ResultFrame/HeartLabel: label \"[000000]・ラブptが[ff0000]" + up + "[-]アップ！\"", screen);
    }

    // The private card is set as the partner from PrivateTop's list, and a talk item raises its talk points.
    [Fact]
    public void PrivatePartnerIsSet_AndATalkItemRaisesItsTalkPoints()
    {
        atHome += u => u.AddCard(Content.PrivateCard(1), Api.Now());
        Run("PrivateTop", "Home:MenuCommonDisp.SetChangePrivateTop", "PrivateTop:PrivateTopFrontMain.OnClickButtonOpenList", "PrivateTop:PrivateTopListMain.OnClickButtonFillter",
            "PrivateTop:PrivateTopFillterCtrl.OnClickAllEnable", "PrivateTop:PrivateTopListMain.OnClickDialogDecideFillter",
            "PrivateTop:PrivateTopListMain.OnClickThumbnail@CardPageListBase_0/Thumbnail_0_0/Btn", "PrivateTop:PrivateTopListMain.OnClickButtonCastSelectDecide",
            "PrivateTop:@PrivateTopController/DialogBuilder/DecideBtn");
        Card partner = Player.Cards.Single(c => c.MstId == Content.PrivateCard(1));
        Assert.Equal(partner.DataId, Player.RevolCard);
        string screen = Run("PrivateTop", "PrivateTop:PrivateTopFrontMain.OnClickButtonItemUse", "PrivateTop:ItemUseDialogCtrl.OnClickUse@DialogPanel/InfoDialogBase/ScrollPanel/UseBtn_0/Tween");
        Assert.Contains("FrontPanel/CastInfoBase/InfoBaseSpr/NameBackSpr/NameLabel: label \"Cast 1\"", screen);
        Assert.Equal(0, Player.Items[Content.TalkItem]);
        Assert.Equal(10, partner.Kizuna);
    }

    // Main EP.2 and EP.3 are picked by their cells (the n-th of the same-named clones), each opened by reading the one before; EP.3's first read
    // gives the private card, which PrivateTop sets as the partner, and an answer to the partner's talk is sent.
    [Fact]
    public void MainEpisodesOpenInTurn_AndEp3sPrivateCardIsThePartnerWhoseTalkIsAnswered()
    {
        const string Cell = "2*StoryMain:@StoryMainController/StoryMain/StoryEpSelect/_storyEpisodeList/ScrollView/_episodeCellPrefab(Clone)";
        string[] read = { "8*StoryMain:StorySceneMain.TapTextArea", "StoryMain:StorySceneMain.CloseRewardWindow" }, close = { "StoryMain:MainQuestClearDialogController.CloseDialog@Dialog/BtnClose" };
        string screen = Run("StoryMain", new[] { "Home:MenuCommonDisp.OnClickStorySel", "StoryMain:StoryMain.PressOpenStoryMainList", "StoryMain:StoryMain.PressOpenMainEpList=0",
            "StoryMain:StoryMain.PressStoryScene" }.Concat(read).Concat(close).Append(Cell + "[2]").Concat(read).Concat(close).Append(Cell + "[3]").Concat(read).ToArray());
        Assert.Contains("Talk Ticket[3c2814]を入手しました！", screen);
        Assert.Equal(new[] { 101, 102, 103 }, Player.StoryReads.Keys);
        Run("TheaTalkMain", "StoryMain:MainQuestClearDialogController.OnClickBtnDecide@Dialog/BtnDecide", "StoryMain:MenuCommonDisp.SetChangePrivateTop",
            "PrivateTop:PrivateTopFrontMain.OnClickButtonOpenList", "PrivateTop:PrivateTopListMain.OnClickButtonFillter", "PrivateTop:PrivateTopFillterCtrl.OnClickAllEnable",
            "PrivateTop:PrivateTopListMain.OnClickDialogDecideFillter", "PrivateTop:PrivateTopListMain.OnClickThumbnail@CardPageListBase_0/Thumbnail_0_0/Btn",
            "PrivateTop:PrivateTopListMain.OnClickButtonCastSelectDecide", "PrivateTop:@PrivateTopController/DialogBuilder/DecideBtn", "PrivateTop:PrivateTopFrontMain.OnClickButtonTalk");
        Assert.Equal(Player.Cards.Single(c => c.MstId == Content.PrivateCard(1)).DataId, Player.RevolCard);
        for (int i = 0; i < 20 && !Player.Theatre.Chats.ContainsKey(Player.RevolCard); i++) Run("TheaTalkMain", "TheaTalkMain:TheaTalkSelectBase.OnClickID=0");
        Assert.Equal(1, Player.Theatre.Chats[Player.RevolCard]);
    }

    // TheaTalk lists the partner's message with its question; an answer is sent and the partner's reply follows.
    [Fact]
    public void TheaTalkAnswerIsSent_AndTheNextMessageFollows()
    {
        atHome += u => { u.RevolCard = u.AddCard(Content.PrivateCard(1), Api.Now()).DataId; u.Cards.Last().Kizuna = ChatApi.PointsPerSentence; };
        string screen = Run("TheaTalkMain", "Home:MenuCommonDisp.SetChangePrivateTop", "PrivateTop:PrivateTopFrontMain.OnClickButtonTalk");
        Assert.Contains("talkText: label \"Cast 1: message 1. Are you free after the show?\"", screen);
        for (int i = 0; i < 20 && ChatApi.Read(Player) == 0; i++) screen = Run("TheaTalkMain", "TheaTalkMain:TheaTalkSelectBase.OnClickID=0");
        Assert.Equal(1, ChatApi.Read(Player));
        Assert.True(Scenes.RunUntil(() => SceneHost.Screen().Any(l => l.Contains("message 2."))));
        screen = string.Join("\n", SceneHost.Screen());
        Assert.Contains("You said: " + ChatApi.Answers[0], screen);
        Assert.Contains("talkText: label \"Cast 1: message 2. Are you free after the show?\"", screen);
    }

    // The friend lists come from the server's users; a request is sent, and the request list's answers (accept, reject, cancel, remove) change them.
    [Fact]
    public void FriendListsShow_AndRequestsAreSentAndAnswered()
    {
        Run("Theatre", Theatre);
        var rm = MonoSingleton<RequestManager>.GetInstance();
        var us = Singleton<UserStatus>.GetInstance();
        User aoi = Other("Aoi"), haru = Other("Haru"), mio = Other("Mio");
        rm.RequestPlayerRequestFriends(true, true, true);
        rm.RequestPlayerAcceptFriends(false, true, true, true);
        Assert.True(Scenes.RunUntil(() => !rm.GetIsRequesting()));
        Assert.Equal(new[] { "Aoi" }, us.playerFriends.Select(f => f.name));
        Assert.Equal(new[] { "Haru" }, us.playerAcceptFriends.Select(f => f.name));
        Assert.Empty(us.playerRequestFriends);
        rm.RequestOrderFriendReq(new List<ulong> { (ulong)mio.Id, (ulong)aoi.Id }, PlayerData.FRIEND_REQ_STAT.SEARCH);
        Assert.True(Scenes.RunUntil(() => !rm.GetIsRequesting()));
        Assert.Equal(new[] { OrderData.FRIEND_RESULT.SUCCESS, OrderData.FRIEND_RESULT.ALREADY }, us.orderFriendReq);
        Assert.Equal(new[] { "Mio" }, us.playerRequestFriends.Select(f => f.name));
        rm.RequestOrderFriendAccept(new List<ulong> { (ulong)haru.Id });
        Assert.True(Scenes.RunUntil(() => !rm.GetIsRequesting()));
        Assert.Contains(haru.Id, Player.Theatre.Friends);
        Assert.Contains(Player.Id, haru.Theatre.Friends);
        rm.RequestOrderFriendCancel(new List<ulong> { (ulong)mio.Id });
        rm.RequestOrderFriendDel(new List<ulong> { (ulong)aoi.Id }, true);
        Assert.True(Scenes.RunUntil(() => !rm.GetIsRequesting()));
        Assert.Empty(Player.Theatre.Sent);
        Assert.Equal(new[] { haru.Id }, Player.Theatre.Friends);
        Assert.DoesNotContain(Player.Id, aoi.Theatre.Friends);
    }

    // An event story plays in EventStoryView as the event top starts it (its statics name the story): it is started, played from the script CPK
    // and finished, and its first-read reward given.
    [Fact]
    public void EventStoryIsStartedPlayedAndFinished_AndItsFirstReadRewards()
    {
        server.World.Users.Create(null, Api.Now());
        atHome += u => { EventApi.AddPoints(u, EventApi.Steps[0]); u.StoryReads[Content.EventStories[0]] = 1; };
        Run("Home");
        EventStoryViewController.StoryType = DramaData.STORY_TYPE.EVENT;
        EventStoryViewController.StoryID = Content.EventStories[1];
        int jewels = Player.JewelFree;
        string screen = Run("EventStoryView", "Home:MenuCommonDisp.FadeToLoadLevel=EVENT_STORY_VIEW");
        Assert.True(Scenes.RunUntil(() => SceneHost.Screen().Any(l => l.Contains("Story " + Content.EventStories[1] + ": , welcome to the theatre."))));
        Assert.True(Singleton<UserStatus>.GetInstance().orderDramaStart.isFirst);
        for (int i = 0; i < 10 && !SceneHost.Screen().Any(l => l.Contains("The curtain falls.")); i++) Run("EventStoryView", "EventStoryView:StorySceneMain.TapTextArea");
        Run("Home", "EventStoryView:StorySceneMain.TapTextArea", "EventStoryView:StorySceneMain.CloseRewardWindow");
        Assert.Equal(1, Player.StoryReads[Content.EventStories[1]]);
        Assert.Equal(jewels + Content.StoryRewardNum, Player.JewelFree);
    }

}
