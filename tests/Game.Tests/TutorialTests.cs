// The tutorials (cast select, rhythm, awakening, theatre tour, gift, mini/footer, the tutorial-skip runner) and the server's
// error answers, run through the program's own scene loads against the server stand-in; then the rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class TutorialTests : IDisposable
{
    readonly List<string> scenes = new List<string>();
    readonly List<string> served = new List<string>();
    readonly Action<string> onLoad;
    readonly Server server = Server.Start(0);

    public TutorialTests()
    {
        Scenes.NewProgram("tutorialtests");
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
    static SystemDialogController Dialog => SystemDialogController.GetInstance();
    User Player => server.World.Users.BySid(Status.sKey.sid);
    int Served(string api) { lock (served) return served.Count(s => s == api); }

    // Taps the system dialog's button as a user would, once it is drawn in the scene.
    void TapDialog(string scene, string button)
    {
        string tap = scene + ":GUI=" + button;
        Assert.True(SceneHost.RunUntilReady(scene, () => true, Engine.RunFrame, 30, tap), $"no '{button}' in {scene}: {string.Join(",", scenes)}");
        Assert.Null(SceneHost.Tap(tap));
    }

    [Fact]
    public void ErrorAnswers_FromTheStart_Maintenance_FailedRequestRetried_TakeOverError_VersionUpToTheStore()
    {
        foreach (string fault in new[] { "503", "500:common/login_check", "1101:common/login_check", "1004:common/login_check" }) server.Faults.Add(fault);
        Application.LoadLevel("Boot");

        TapDialog("Title", "タイトルへ");
        Assert.Contains("label: メンテナンス", GUI.Drawn);
        TapDialog("Title", "リトライ");
        Assert.Equal("通信エラー", Dialog.title);
        TapDialog("Title", "タイトルへ");
        Assert.Equal("再入力", Dialog.btnName[0]);
        TapDialog("Title", "OK");
        Assert.Equal("引き継ぎエラー", Dialog.title);
        var output = Console.Out;
        var console = new StringWriter();
        Console.SetOut(console);
        try { TapDialog("Title", "更新する"); }
        finally { Console.SetOut(output); }
        Assert.Contains("OpenURL: https://play.google.com/store/apps/", console.ToString());
        Assert.True(Dialog.IsActiveDialog());
        Assert.Equal(new[] { "Boot", "Title", "Boot", "Title", "Boot", "Title" }, scenes);
        Assert.Equal(3, Served("500") + Served("common/login_check"));
    }

    // Mistake to try: a date change answered in the middle of Home's screen (its login bonus fetching the present box) goes back to Home, not Boot.
    [Fact]
    public void DateChange_InTheMiddleOfHome_GoesBackToHome()
    {
        server.Faults.Add("1102:present_box/get_list");
        Application.LoadLevel("Boot");
        TapDialog("Home", "HOMEへ");
        Assert.Equal("日付変更", Dialog.title);
        Assert.True(Scenes.RunUntil(() => scenes.Count(s => s == "Home") == 2 && !Rm.GetIsRequesting()));
        Assert.Equal(new[] { "Boot", "Title", "Home", "Home" }, scenes);
        Assert.False(Dialog.IsActiveDialog());
    }

    [Fact]
    public void TutorialSkip_StepsThroughEveryFlag_ThenHome()
    {
        var labels = new List<string>();
        Application.LoadLevel("TutorialSkip");
        Assert.True(Scenes.RunUntil(() =>
        {
            var label = GameObject.Find("TutorialSkip")?.GetComponent<TutorialSkip>()?.stateLabel;
            if (label != null && label.text.Length > 0 && (labels.Count == 0 || labels.Last() != label.text)) labels.Add(label.text);
            return scenes.Contains("Home") && !Rm.GetIsRequesting();
        }, 60), "Home not reached: " + string.Join(",", scenes));
        User u = Player;
        Assert.Equal((int)PlayerData.TutorialMainID.MAIN007, u.TutorialMain);
        Assert.Equal("UID:" + u.Id, u.Name);
        Assert.Equal(1, u.LeaderCharacter);
        Assert.Contains(u.Cards, c => c.MstId == Content.AwakeCard(1));
        Assert.Equal(7, labels.Count(l => l.Contains("RequestOrderUpdateTutorialMain")));
        Assert.EndsWith("LoadLevel(Home)", labels.Last());
        Assert.True(pNoteSupport.CheckPushStatus(pNoteSupport.STATUS.REGIST));
        Assert.True(AdxFileManager.GetInstance(true).IsBindCpkFileAll());
    }

    // Each error of a request in a scene (no controller of its own: "Sample"), and what the dialog's first button then does.
    [Theory]
    [InlineData("Sample", 200, 0, 0, null, null, "recon")]
    [InlineData("Sample", 500, 0, 0, "通信エラー", "リトライ", "recon")]
    [InlineData("Sample", 503, 0, 0, "メンテナンス", "タイトルへ", "Boot")]
    [InlineData("Title", 503, 0, 0, "メンテナンス", "タイトルへ", "Boot")]
    [InlineData("Title", -1, 1003, 3, "メンテナンス", "タイトルへ", "Boot")]
    [InlineData("Sample", -1, 1004, 3, null, "更新する", "store")]
    [InlineData("Title", -1, 1004, 3, null, null, "version-up")]
    [InlineData("Sample", -1, 1101, 3, "e", "再入力", "none")]
    [InlineData("Title", -1, 1102, 3, "e", "再接続", "Boot")]
    [InlineData("Sample", -1, 1102, 3, "e", "再接続", "Boot")]
    [InlineData("Sample", -1, 2001, 2, "e", "リトライ", "recon")]
    [InlineData("Sample", -1, 2001, 3, "e", "タイトルへ", "Boot")]
    [InlineData("Sample", -1, 2001, 4, "e", "OK", "none")]
    [InlineData("Sample", -1, 2001, 1, "e", "HOMEへ", "Home")]
    public void GetErrorResponce_EachErrorTakesItsBranch(string scene, int http, int code, int type, string title, string button, string after)
    {
        Application.LoadLevel(scene);
        Engine.RunFrames(3);
        int recon = 0;
        var err = code == 0 ? null : new RequestManager.ErrorResponse { code = code, type = type, title = "e", msg = "m" };
        Assert.True(Rm.GetErrorResponce(err, http, () => recon++, true, "test/method"));
        Engine.RunFrames(3);
        Assert.Equal(button != null, Dialog.IsActiveDialog());
        if (title != null) Assert.Equal(title, Dialog.title);
        var output = Console.Out;
        var console = new StringWriter();
        Console.SetOut(console);
        try
        {
            if (button != null) Assert.Null(SceneHost.Tap(scene + ":GUI=" + button));
            Engine.RunFrames(150);
        }
        finally { Console.SetOut(output); }
        Assert.Equal(after == "recon" ? 1 : 0, recon);
        Assert.Equal(after == "Boot" || after == "Home" ? after : scene, scenes.Skip(1).FirstOrDefault() ?? scene);
        Assert.Equal(after == "store", console.ToString().Contains("OpenURL: https://play.google.com/store/apps/"));
        Assert.Equal(after == "version-up" || after == "store", Rm.isVersionUpMode);
    }

    static bool Shows(string text) => SceneHost.Screen().Any(line => line.Contains(text));

    // A user's touch, once the scene is ready and what it is for is shown.
    static void Tap(string tap, string shown = null)
    {
        string scene = tap.Split(':')[0];
        Assert.True(Scenes.RunUntil(() => Application.loadedLevelName == scene && (shown == null || Shows(shown)), 60) && SceneHost.RunUntilReady(scene, () => true, Engine.RunFrame, 30, tap), "not ready for " + tap);
        Assert.Null(SceneHost.Tap(tap));
    }

    [Fact]
    public void FooterTutorial_ShowsOnTheFirstHomeVisit_IsMarkedByUpdateTutorialMini_AndNotShownAgain()
    {
        Application.LoadLevel("Boot");
        Tap("Home:WebViewWindow.Close");
        Tap("Home:CommonDialogBase/CommonDialogCtrl.OnClickBtn");
        Tap("Home:LoginBonusBase2Main.OnClickText", "Day 1");
        Tap("Home:FooterTutorialMain.OnTap", "早速");
        Assert.True(Scenes.RunUntil(() => (Player.TutorialMini & 1 << (int)MiniTutorialCtrl.TYPE.FOOTER) != 0 && !Rm.GetIsRequesting()));
        Assert.False(MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.FOOTER));

        Application.LoadLevel("Home");     // the commercial story stored on the first visit plays first
        Assert.True(Scenes.RunUntil(() => Application.loadedLevelName == "EventStoryView"));
        for (int i = 0; i < 10 && SceneHost.RunUntilReady("EventStoryView", () => Application.loadedLevelName == "EventStoryView", Engine.RunFrame, 30); i++) Assert.Null(SceneHost.Tap("EventStoryView:StorySceneMain.TapTextArea"));
        Tap("Home:WebViewWindow.Close");
        Assert.True(SceneHost.RunUntilReady("Home", () => true, Engine.RunFrame, 30));
        Assert.True(Shows("NameBase/LabelLv"));
        Assert.False(Shows("早速"));
        Assert.Equal(1, Served("user_data/update_tutorial_mini"));
    }

    // From the start to the theatre through its tour: Home's theatre button while the theatre mini tutorial is pending, the
    // tour's messages (each tapped in full, then on), the stars dragged off the visitors, the last messages.
    void TourToTheatre()
    {
        Application.LoadLevel("Boot");
        Tap("Home:MenuCommonDisp.OnClickTheatre");
        for (int i = 0; i < 8; i++) Tap("TutorialTheatre:TutorialMenuBaseMain.OnTapEvent@TapArea");
        Assert.True(Shows("観客をなぞってみて"));
        foreach (var star in UnityEngine.Object.FindObjectsOfType<FruitMain>()) star.CallHit(Vector2.zero);
        for (int i = 0; i < 4; i++) Tap("TutorialTheatre:TutorialMenuBaseMain.OnTapEvent@TapArea");
        Assert.True(Scenes.RunUntil(() => scenes.Contains("Theatre") && !Rm.GetIsRequesting()));
    }

    [Fact]
    public void TheatreTour_WhileItsMiniTutorialIsPending_StepsToFinish_ThenTheTheatre_AndTheTheatreAgainIsNoTour()
    {
        TourToTheatre();
        Assert.NotEqual(0, Player.TutorialMini & 1 << (int)MiniTutorialCtrl.TYPE.THEATRE);
        Tap("Theatre:MenuCommonDisp.OnClickTheatre");
        Assert.True(Scenes.RunUntil(() => scenes.Count(s => s == "Theatre") == 2));
        Assert.Equal(new[] { "Boot", "Title", "Home", "TutorialTheatre", "Theatre", "Theatre" }, scenes);
    }

    [Fact]
    public void LayoutMiniTutorial_ShowsOnTheFirstLayout_ClosingItMarksIt_NotShownAgain()
    {
        TourToTheatre();
        Tap("Theatre:TheatreController.OnClickLayout");
        Assert.True(Shows("レイアウト変更の使い方"));
        Tap("Theatre:MiniTutorialCtrl.OnClickDecide");
        Tap("Theatre:MiniTutorialCtrl.OnFinishedClose@DialogScrollPanel/DialogBase(Clone)");    // the page's close animation ends
        Assert.True(Scenes.RunUntil(() => (Player.TutorialMini & 1 << (int)MiniTutorialCtrl.TYPE.THEATER_LAYOUT) != 0 && !Rm.GetIsRequesting()));
        Engine.RunFrames(5);
        Assert.False(Shows("レイアウト変更の使い方"));
        Tap("Theatre:MenuCommonDisp.OnClickTheatre");
        Assert.True(Scenes.RunUntil(() => scenes.Count(s => s == "Theatre") == 2));
        Tap("Theatre:TheatreController.OnClickLayout");
        Assert.False(Shows("レイアウト変更の使い方"));
    }

    // Taps until the condition holds (a message window needs one tap to show its text in full and one to go on).
    static void TapUntil(string tap, Func<bool> done)
    {
        for (int i = 0; i < 20 && !done(); i++)
        {
            string scene = tap.Split(':')[0];
            if (SceneHost.RunUntilReady(scene, () => !done(), Engine.RunFrame, 30, tap)) Assert.Null(SceneHost.Tap(tap));
        }
        Assert.True(done(), "not done by " + tap);
    }

    // A new player's awakening is not done (below MAIN007, with no awake mini tutorial seen): CardMain leads them through it.
    [Fact]
    public void AwakeTutorial_ANewPlayersCardMain_LeadsThroughAnAwakening_ThenTutorialHome()
    {
        const string C = "CardMain";
        Application.LoadLevel("Boot");
        Tap("Home:MenuCommonDisp.OnClickDeckMenu");
        Assert.True(Scenes.RunUntil(() => Shows("ここは「キャスト」")));
        Func<TutorialAwakeCtrlPanel.TutorialStep> step = () => (TutorialAwakeCtrlPanel.TutorialStep)typeof(TutorialAwakeCtrlPanel)
            .GetField("tutorialStep", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(UnityEngine.Object.FindObjectOfType(typeof(TutorialAwakeCtrlPanel)));
        TapUntil(C + ":TutorialAwakeCtrlPanel.OnClickTapArea", () => step() == TutorialAwakeCtrlPanel.TutorialStep.CastTopSelectWait);
        Tap(C + ":CardMain.PressOpenAwakeShow");
        TapUntil(C + ":TutorialAwakeCtrlPanel.OnClickTapArea", () => step() == TutorialAwakeCtrlPanel.TutorialStep.AwakeSelectWait);
        CardThumbnail pair = null;      // the starter's two copies of the first cast member's card
        Assert.True(Scenes.RunUntil(() => (pair = UnityEngine.Object.FindObjectsOfType<CardThumbnail>().FirstOrDefault(t => t.ThumbnailCardData?.mstId == Content.BaseCard(1) && t.transform.parent.parent.name == "Container")) != null));
        pair.PressSelectThumbnail();
        Tap(C + ":CardListCtrl.PressCardDecide");
        Tap(C + ":AwakeMainTopBase.OnClickDecide");
        Tap(C + ":SimpleDialogCtrl.OnClickButton=1");
        Assert.True(Scenes.RunUntil(() => Shows("大・変・身")));
        TapUntil(C + ":TutorialAwakeCtrlPanel.OnClickTapArea", () => scenes.Contains("TutorialHome"));
        Assert.Contains(Player.Cards, c => c.MstId == Content.AwakeCard(1));
        Assert.True(Scenes.RunUntil(() => Shows("RightAnchor/BoxBtnBase/Bg: texture my_base_button")));
        Assert.Equal(new[] { "Boot", "Title", "Home", C, "TutorialHome" }, scenes);
    }

    // From TutorialSkip's end (MAIN007) the backstage opens in its own tutorial: its messages, a knock on Iori's door, his
    // room, then GiftMain's tutorial gift, which marks MAIN008. From there SelRhythm runs in tutorial mode 3: the casting
    // screen's tension mini tutorial, once closed, sends MAIN009; the team's decision then offers a practice first ("練習する"),
    // which Rhythm plays as the practice (mode 4: 1, its second half); paused, it goes on to the real play (mode 2).
    [Fact]
    public void GiftTutorial_AfterMain007_SendsTheTutorialGift_AndMarksMain008_ThenSelRhythmsCastingSendsMain009_AndThePracticeIsLeftForTheRealPlay()
    {
        const string Panel = "Backstage:BackstageBaseMain.OnClickTouchEventPanel@MainPanel/BackstageMain/Tutorial/TouchEventPanel", Door = "Backstage:@BackstageController/sceneMain/Door_1";
        const string S = "SelRhythm:", Part = S + "SelRhythmMusicalController.ButtonDecideMusical@SpritePartPanel0";
        Application.LoadLevel("TutorialSkip");                  // from the start to MAIN007, the runner's last flag, then Home
        Assert.True(Scenes.RunUntil(() => scenes.Contains("Home") && !Rm.GetIsRequesting(), 60));
        int love = Player.Lovely[2];
        Tap("Home:MenuCommonDisp.SetChangeBackstage");
        Func<bool> panel = () => GameObject.Find("BackstageController").transform.Find("sceneMain/MainPanel/BackstageMain/Tutorial/TouchEventPanel").gameObject.activeInHierarchy;
        Tap(Panel, "ここは俺たちキャストと触れ合える");
        TapUntil(Panel, () => !panel());                        // on to the door
        Tap(Door);
        Tap(Panel, "扉をノックすると");
        TapUntil(Panel, () => !panel());
        Tap(Door);                                              // the same door again: his room
        Assert.True(Scenes.RunUntil(() => scenes.Contains("GiftMain")));
        Func<string> step = () => { var gift = UnityEngine.Object.FindObjectOfType(typeof(GiftMainController)); return gift == null ? null : typeof(GiftMainController).GetField("m_step", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(gift).ToString(); };
        TapUntil("GiftMain:GiftMainController.OnClickText", () => step() == "gift_MAIN_TUTORIAL_4");
        Tap("GiftMain:GiftMain.OnClickID=0");
        Tap("GiftMain:GiftMain.PressChangeSubMode");
        Assert.True(Scenes.RunUntil(() => Player.TutorialMain == (int)PlayerData.TutorialMainID.MAIN008 && !Rm.GetIsRequesting()));
        Assert.Equal(1, Served("backstage/send_present_tutorial"));
        Assert.Equal(love + TutorialApi.GreatGiftLove, Player.Lovely[2]);
        Assert.Equal(GiftData.GiftResult.RESULT_TYPE._GREAT, Status.giftResult.result);

        Tap("GiftMain:MenuCommonDisp.OnClickMusicSel");
        foreach (string tap in new[] { "SimpleDialogCtrl.OnClickButton=1", "SelMusicalManager.StartDownload", "SelMusicalManager.FinishDownload" }) { if (tap.StartsWith("Simple")) Tap(Part); Tap(S + tap); }
        Assert.True(Scenes.RunUntil(() => scenes.Count(n => n == "SelRhythm") == 2));
        Tap(Part);
        Tap(S + "SelRhythmFriendContoroller.ButtonDecideFriend@SelFriendList/Scroll View/m_FriendPanel(Clone)/ButtonFriend");
        Tap(S + "MiniTutorial/MiniTutorialCtrl.OnClickDecide");                 // the casting screen's own (SelMusicalManager has another)
        Tap(S + "MiniTutorial/MiniTutorialCtrl.OnFinishedClose@DialogScrollPanel/DialogBase(Clone)");
        Assert.True(Scenes.RunUntil(() => Player.TutorialMain == (int)PlayerData.TutorialMainID.MAIN009 && !Rm.GetIsRequesting()));
        Tap(S + "SelRhythmCastingController.ButtonDecideCasting");
        Assert.True(Scenes.RunUntil(() => Shows("SimpleDialogCtrl/Btn0: label \"練習する\"")));
        Tap(S + "SimpleDialogCtrl.OnClickButton=0");
        Assert.True(Scenes.RunUntil(() => scenes.Contains("Rhythm") && Shows("CharacterMessageWindow: label") && Shows("TUTORIAL 6"), 120));  // the second half's first message
        Assert.Equal(new[] { "TutorialSkip", "Home", "Backstage", "GiftMain", "SelRhythm", "SelRhythm", "Rhythm" }, scenes);
        Assert.Equal(0, Served("musical/spend_by_musical"));                   // the practice starts no play on the server
        Tap("Rhythm:RhythmController.PauseStart");                              // the pause button: the practice stops for the real play
        Tap("Rhythm:RhythmController/SimpleDialogCtrl/SimpleDialogCtrl.OnClickButton=1", "練習を中断して本番に挑みますか");
        Assert.True(Scenes.RunUntil(() => scenes.Count(n => n == "Rhythm") == 2 && Shows("TUTORIAL 11") && Served("musical/spend_by_musical") == 1, 60), string.Join(",", scenes));
    }

    // The cast select after the title (as the tutorial's story, a scene not in the code, loads it): GachaOnly draws the starters,
    // DeckOnly shows the team and its finish sends MAIN005 and loads SelRhythm in tutorial mode 2: its messages, each tapped in
    // full, then on; the difficulty up to HARD; the first part (its CPKs downloaded first, which reloads the screen and the
    // tutorial); the guest; the team; then Rhythm in its tutorial mode: its messages, the play (free of AP), the result,
    // MAIN006 and CardMain.
    [Fact]
    public void CastSelect_ThenRhythmTutorialAtMain005_StepsThroughDifficultiesPartGuestAndTeam_ThenRhythmsTutorialPlay_ToCardMainAtMain006()
    {
        const string G = "TutorialCastGachaOnly", D = "TutorialCastDeckOnly";
        const string S = "SelRhythm:", Msg = S + "SelRhythmTutorialContoroller.OnClickTutorialScreen", Part = S + "SelRhythmMusicalController.ButtonDecideMusical@SpritePartPanel0";
        Application.LoadLevel("Boot");
        Assert.True(Scenes.RunUntil(() => scenes.Contains("Home") && !Rm.GetIsRequesting()));
        Application.LoadLevel(G);
        Tap(G + ":TutorialCastSelectBaseMain.OnClickToStartGacha");
        Tap(G + ":GachaGrindAnimeController.OnPress=True");                 // the peel of the draw: a finger down, dragged, up
        Assert.Null(SceneHost.Tap(G + ":Pointer=400,400"));
        Tap(G + ":GachaGrindAnimeController.OnPress=False");
        Tap(G + ":GachaAnimeController.RequestAllSKip");
        Assert.True(Scenes.RunUntil(() => Shows("Card10/Card_6: texture card_m_")));
        TapUntil(G + ":TutorialCastSelectBaseMain.OnClickText", () => scenes.Contains(D));
        Assert.True(Scenes.RunUntil(() => Shows("7人のキャストで構成された")));
        TapUntil(D + ":TutorialCastSelectBaseMain.OnClickText", () => scenes.Contains("SelRhythm"));
        Assert.True(Scenes.RunUntil(() => Player.TutorialMain == (int)PlayerData.TutorialMainID.MAIN005));
        foreach (string load in new[] { "download", "play" })
        {
            Tap(Msg, "ここで今遊べる");
            for (int i = 0; i < 5; i++) Tap(Msg);
            Tap(S + "SelRhythmMusicalController.ButtonChangeDifficulty");
            Tap(S + "SelRhythmMusicalController.ButtonChangeDifficulty");
            Assert.True(Scenes.RunUntil(() => Shows("説明役も切り替わってる")));
            for (int i = 0; i < 16; i++) Tap(Msg);
            Assert.True(Shows("LabelDifficultyRank: label \"EASY\""));
            Tap(Part);
            if (load == "download") foreach (string tap in new[] { "SimpleDialogCtrl.OnClickButton=1", "SelMusicalManager.StartDownload", "SelMusicalManager.FinishDownload" }) Tap(S + tap);
            Assert.True(Scenes.RunUntil(() => scenes.Count(n => n == "SelRhythm") == 2));
        }
        Tap(Msg, "ここからは俺がキミをエスコート");
        for (int i = 0; i < 3; i++) Tap(Msg);
        Tap(S + "SelRhythmFriendContoroller.ButtonDecideFriend@SelFriendList/Scroll View/m_FriendPanel(Clone)/ButtonFriend");
        Tap(Msg, "チームを選ぼう");
        for (int i = 0; i < 9; i++) Tap(Msg);
        int ap = Player.Sp(Api.Now());
        Tap(S + "SelRhythmCastingController.ButtonDecideCasting");
        Assert.True(Scenes.RunUntil(() => scenes.Contains("Rhythm") && Shows("TutorialGui/CharacterMessageWindow: label \"[343434]TUTORIAL 11"), 120));   // Rhythm's tutorial mode 2
        var rhythm = UnityEngine.Object.FindObjectOfType(typeof(Rhythm.RhythmController));
        var step = typeof(Rhythm.RhythmController).GetField("_m_step", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        TapUntil("Rhythm:RhythmController.OnClickTutorialPanel", () => step.GetValue(rhythm).ToString() != "START_TUTORIAL");
        // The play, then its result as a user goes through it: the tutorial's messages (the reward's, the character's), the
        // guest's friend request declined, a touch on the screen otherwise; then the tips.
        while (step.GetValue(rhythm).ToString() != "TIPS_WAIT")
        {
            string tap = "Rhythm:" + (Shows("CharacterMessageWindow: label") ? "RhythmController.OnClickTutorialPanel" : Shows("RequestFriendGui/") ? "RhythmGuiRequestFriendController.OnClickCancel" : "TOUCH");
            Assert.True(SceneHost.RunUntilReady("Rhythm", () => true, Engine.RunFrame, 30, tap) && SceneHost.Tap(tap) == null, "at " + tap);
        }
        Tap("Rhythm:TipsController.OnClick");
        Assert.True(Scenes.RunUntil(() => scenes.Contains("CardMain")));
        Assert.Equal(new[] { "Boot", "Title", "Home", G, D, "SelRhythm", "SelRhythm", "Rhythm", "CardMain" }, scenes);
        Assert.Equal((int)PlayerData.TutorialMainID.MAIN006, Player.TutorialMain);
        Assert.Equal(1, Served("musical/spend_by_musical"));
        Assert.True(Player.Sp(Api.Now()) >= ap, "the tutorial's play is free");
    }

    // A touch on the team screen while it still fades in, before its first message: the messages still come, and their end loads SelRhythm.
    [Fact]
    public void CastDeck_ATouchWhileItFadesIn_SkipsNoMessage_ThenSelRhythm()
    {
        const string D = "TutorialCastDeckOnly";
        Application.LoadLevel("Boot");
        Assert.True(Scenes.RunUntil(() => scenes.Contains("Home") && !Rm.GetIsRequesting()));
        Application.LoadLevel(D);
        Assert.True(Scenes.RunUntil(() => Application.loadedLevelName == D));
        Assert.Null(SceneHost.Tap(D + ":@TutorialCastSelectController"));
        Assert.True(Scenes.RunUntil(() => Shows("7人のキャストで構成された")));
        TapUntil(D + ":TutorialCastSelectBaseMain.OnClickText", () => scenes.Contains("SelRhythm"));
    }

    // Rhythm's "how to play" (tutorial mode 1, no practice), as the story before it would start it (that scene is not in the
    // code): its skip button (shown while MAIN003 is not done) and "スキップ" end it; MAIN003 is sent and TutorialStory2 loads.
    [Fact]
    public void RhythmHowToPlay_Skipped_SendsMain003_AndLoadsTutorialStory2()
    {
        Application.LoadLevel("Boot");
        Assert.True(Scenes.RunUntil(() => scenes.Contains("Home") && !Rm.GetIsRequesting()));
        Rhythm.RhythmRamData.GetInstance().tutorialType = 1;
        Application.LoadLevel("Rhythm");
        Assert.True(Scenes.RunUntil(() => Shows("TUTORIAL 0"), 60), string.Join("\n", SceneHost.Screen()));
        Assert.True(GameObject.Find("TutorialGui").transform.Find("SkipPanel/BtnTutorialSkip").gameObject.activeInHierarchy);
        Tap("Rhythm:RhythmController.OnClickTutorialSkip");
        Tap("Rhythm:SimpleDialogCtrl.OnClickButton=1", "スキップ");
        Assert.True(Scenes.RunUntil(() => scenes.Contains("TutorialStory2") && !Rm.GetIsRequesting()));
        Assert.Equal((int)PlayerData.TutorialMainID.MAIN003, Player.TutorialMain);
        Assert.Equal(new[] { "Boot", "Title", "Home", "Rhythm", "TutorialStory2" }, scenes);
    }
}
