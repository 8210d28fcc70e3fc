// Cards and gacha, each from the start (Boot -> Home) through a user's taps against the server stand-in: decks, lessons,
// awakening, card management, the gacha, the new-card scene, albums, profiles, the cast tree, Cast SHOT and their debug
// scenes; then the rules they rest on: the lesson calculation, the deck's total power and the gacha's price check.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class CardTests : IDisposable
{
    readonly List<string> scenes = new List<string>();
    readonly List<string> served = new List<string>();
    readonly Action<string> onLoad;
    readonly Server server = Server.Start(0);

    public CardTests()
    {
        Scenes.NewProgram("cardtests");
        // The gacha screen returns to the gacha played last (a static of the program); a fresh program has played none.
        typeof(GachaMain).GetField("m_playGachaId", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, 0);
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
    static string Screen => string.Join("\n", SceneHost.Screen());
    static bool Shows(string text) => SceneHost.Screen().Any(line => line.Contains(text));
    bool Served(string api) { lock (served) return served.Contains(api); }

    // From the start (or the scene loaded last) through each tap once its scene is ready, as the host runs them; returns the
    // screen once the scene the last leads to (end) is ready.
    string Run(string end, params string[] taps)
    {
        if (scenes.Count == 0) Application.LoadLevel("Boot");
        foreach (string tap in taps)
        {
            string scene = tap.Split(':')[0];
            Assert.True(SceneHost.RunUntilReady(scene, () => true, Engine.RunFrame, 60), "not ready: " + scene + " after " + string.Join(",", scenes));
            // A user waits until what they touch is shown.
            string failed = null;
            Scenes.RunUntil(() => (failed = SceneHost.Tap(tap)) == null || !failed.Contains("no active"), 10);
            Assert.True(failed == null, failed + "\n" + Screen);
        }
        Assert.True(SceneHost.RunUntilReady(end, () => true, Engine.RunFrame, 60), "not ready: " + end);
        return Screen;
    }

    static string Thumb(int i) => "CardMain:Container/" + i / 2 + "/" + i + "/CardThumbnail.PressSelectThumbnail";
    // The awake tutorial of a new player, skipped once the special lesson is done, as CardMain asks of them before its menu works.
    static readonly string[] AwakeTutorial = { "Home:MenuCommonDisp.OnClickDeckMenu", "CardMain:CardMain.PressOpenAwakeShow", Thumb(6),
        "CardMain:CardListCtrl.PressCardDecide", "CardMain:AwakeMainTopBase.OnClickDecide" };
    // The draw's peel: a finger down on the board, dragged up and right.
    static readonly string[] Peel = { "GachaMain:Pointer=0,0", "GachaMain:GachaGrindAnimeController.OnPress=True", "GachaMain:Pointer=300,300" };

    [Fact]
    public void Decks_CastsNameAutoMainAndReset_AreKeptByTheServer_AndShownWhenCardMainReloads()
    {
        var taps = new List<string> { "Home:MenuCommonDisp.OnClickDeckMenu", "CardMain:CardMain.PressOpenDeckMain", "CardMain:DeckMainListBase.OnClickCastingMultiple" };
        taps.AddRange(Enumerable.Range(0, 7).Select(Thumb));   // the list shows the highest performance first
        taps.AddRange(new[] { "CardMain:CardListCtrl.PressCardDecide", "CardMain:DeckFrameParent/0/CardDeckFrame.PressOpenDeckRename",
            "CardMain:UIInput.set_value=Stars", "CardMain:CardDialogCtrl.OnClickPositive", "CardMain:DeckMainListBase.OnClickArrowRight",
            "CardMain:DeckMainListBase.OnClickAuto", "CardMain:DeckMainListBase.OnClickMaster", "CardMain:DeckMainListBase.OnClickArrowRight",
            "CardMain:DeckMainListBase.OnClickAuto", "CardMain:DeckMainListBase.OnClickReset" });
        Run("CardMain", taps.ToArray());
        User u = Player;
        Assert.Equal(Enumerable.Range(1, 7).Reverse().Select(Content.BaseCard), u.Decks[0].Cards.Select(id => u.Card(id).MstId));
        Assert.Equal("Stars", u.Decks[0].Name);
        Assert.DoesNotContain(0UL, u.Decks[1].Cards);
        Assert.Equal(2, u.MainDeck);
        Assert.Equal(new ulong[7], u.Decks[2].Cards);

        Application.LoadLevel("CardMain");
        string screen = Run("CardMain", "CardMain:CardMain.PressOpenDeckMain");
        Assert.Contains("DeckFrameParent/0/NameLabelFrame/LabelName: label \"Stars\"", screen);
        Assert.Contains("DeckFrameParent/0/CastFrame/0/texCardImage: texture card_bgcpp_" + Content.BaseCard(7), screen);
        int power = u.Decks[0].Cards.Sum(id => Content.Performance(u.Card(id).MstId, 1));
        Assert.Contains("DeckFrameParent/0/LabelPerformanceFrame/ImgIcon/LabelValue: label \"" + power + "\"", screen);
        Assert.Equal(DeckData.TYPE.MAIN, Status.playerDecks[1].mainFlg);
    }

    [Fact]
    public void Lesson_TheMaterialIsGone_AndTheBaseHasTheServersLevel()
    {
        // Base: the highest-performance card; material: the second copy of card 1, the only card in no unit.
        string screen = Run("CardMain", "Home:MenuCommonDisp.OnClickDeckMenu", "CardMain:CardMain.PressOpenMergShow", Thumb(0), "CardMain:CardListCtrl.PressCardDecide",
            "CardMain:MergMainTopBase.OnClickTgtListThumnail@Thumb_0", Thumb(6), Thumb(7), "CardMain:CardListCtrl.PressCardDecide", "CardMain:MergMainTopBase.OnClickDecide");
        User u = Player;
        Card b = u.Cards.Single(c => c.MstId == Content.BaseCard(7));
        Assert.Equal(7, u.Cards.Count);
        Assert.Single(u.Cards, c => c.MstId == Content.BaseCard(1));
        Assert.True(b.Level > 1);
        Assert.Equal(b.Level, Status.GetCardData(b.DataId).levelNum);
        Assert.Contains("ResultBase/AfterLvLabel: label \"Lv" + b.Level + "/30\"", screen);
        Assert.Equal(Content.StartMoney - 10, u.Money);
    }

    // Then the awakened card (the strongest, first in the list) shown, by the detail's special display, in its look before awakening.
    [Fact]
    public void SpecialLesson_AwakensTheBase_ThePartnerIsGone_AndTheTutorialEnds_TheAwakenedCardShowsItsFormerLook()
    {
        string screen = Run("CardMain", AwakeTutorial);
        User u = Player;
        Assert.Contains("ResultBase/NameLabel: label \"Cast 1 Awakened\"", screen);
        Assert.Single(u.Cards, c => c.MstId == Content.AwakeCard(1));
        Assert.DoesNotContain(u.Cards, c => c.MstId == Content.BaseCard(1));
        Assert.Equal(Content.AwakeCard(1), Status.GetCardData(u.Decks[0].Cards[0]).mstId);

        Run("Home", "CardMain:TutorialAwakeCtrlPanel.OnClickTutorialSkip", "CardMain:SimpleDialogCtrl.OnClickButton=1");
        Assert.Equal((int)PlayerData.TutorialMainID.MAIN007, u.TutorialMain);

        screen = Run("CardMain", "Home:MenuCommonDisp.OnClickDeckMenu", "CardMain:CardMain.PressOpenTableShow", Thumb(0), "CardMain:CardDetailDisp.OnPressSpecial",
            "CardMain:CardShowTypeDialogCtrl.SetSelectShowType=NONE", "CardMain:SimpleDialogCtrl.OnClickButton=1");
        Assert.Equal(1, u.Cards.Single(c => c.MstId == Content.AwakeCard(1)).ShowType);
        Assert.Contains("Card/TexChara: texture card_l_" + Content.BaseCard(1), screen);
    }

    [Fact]
    public void ManageCards_ALockedCardIsNotSold_ASoldOneBringsGachaPoints()
    {
        // The detail of the second copy of card 1 (the list lumps both): locked, its retirement is refused by the detail itself.
        string screen = Run("CardMain", "Home:MenuCommonDisp.OnClickDeckMenu", "CardMain:CardMain.PressOpenTableShow", Thumb(6),
            "CardMain:CardDetailDisp.OnPressLock", "CardMain:CardDetailDisp.OnPressBuy");
        User u = Player;
        Assert.Contains("Dialog/MsgLabel: label \"お気に入りのキャストは退団できません\"", screen);
        Assert.Single(u.Cards, c => c.Locked);
        Assert.Equal(8, u.Cards.Count);

        // Unlocked, then retired from the list of many: the copy in no unit goes, the gacha points its dialog offers come.
        screen = Run("CardMain", "CardMain:SimpleDialogCtrl.OnClickButton=0", "CardMain:CardDetailDisp.OnPressLock", "CardMain:CardDetailDisp.OnPressDecide",
            "CardMain:CardListCtrl.PressCardDecide", Thumb(6), Thumb(7), "CardMain:CardListCtrl.PressCardDecide");
        Run("CardMain", "CardMain:SimpleDialogCtrl.OnClickButton=1");
        Assert.DoesNotContain(u.Cards, c => c.Locked);
        Assert.Single(u.Cards, c => c.MstId == Content.BaseCard(1));
        Assert.Contains("ガチャpt: 0 → [1e8c1e]" + u.GachaPoint + "\\n", screen);
        Assert.True(u.GachaPoint > 0 && Scenes.RunUntil(() => Status.playerState.gacha == u.GachaPoint, 5));
    }

    [Fact]
    public void Gacha_TooFewJewelsShowsTheShortage_ADrawTakesTheJewelsAndGivesACardOfTheMaster()
    {
        string screen = Run("GachaMain", "Home:MenuCommonDisp.OnClickGacha", "GachaMain:gachaButtonArray/1/GachaButton.OnPressButton");
        User u = Player;
        Assert.Contains("Dialog/TitleLabel: label \"夢石不足\"", screen);
        Assert.Equal(Content.StartJewel, u.Jewel);
        Assert.False(Served("gachanew/draw_gacha"));

        var taps = new List<string> { "GachaMain:SimpleDialogCtrl.OnClickButton=0", "GachaMain:gachaButtonArray/0/GachaButton.OnPressButton", "GachaMain:SimpleDialogCtrl.OnClickButton=1" };
        taps.AddRange(Peel);
        Run("GachaMain", taps.ToArray());
        // The animation shows the card; a card new to the player then has its scene, which the player skips.
        Assert.True(Scenes.RunUntil(() => Shows("枚獲得") || Shows("CardNewbieAnimePrefab")), Screen);
        if (Shows("CardNewbieAnimePrefab")) Run("GachaMain", "GachaMain:CardNewbieScene.OnClickSkipButton");
        Assert.True(Scenes.RunUntil(() => Shows("枚獲得")), Screen);
        screen = Screen;
        Assert.True(screen.Contains("labelInfomation: label \"[3c2814]キャスト [FF9600]1[3c2814] 枚獲得\""), screen);
        Assert.Equal(Content.StartJewel - 25, u.Jewel);
        Assert.Equal(u.Jewel, Status.playerState.jewel);
        Card got = u.Cards.Last();
        Assert.Equal(9, u.Cards.Count);
        Assert.Equal(1, u.Counts[MissionApi.Gacha]);
        Assert.Contains(got.MstId, Content.CardIds.Where(c => !Content.Awakened(c)));
        Assert.Contains("TransResultSingle/1/texCardImage: texture card_bgcpp_" + got.MstId, screen);
        Assert.DoesNotContain("gui label: Assertion", screen);
    }

    [Fact]
    public void GachaBox_ShowsItsRates_DrawsFromTheBox_AndIsResetWhereTheCodeOffersIt()
    {
        string screen = Run("GachaMain", "Home:MenuCommonDisp.OnClickGacha", "GachaMain:GachaThumbnailV2.PressRate");
        Assert.Contains("rarityRateList/0/labelNowRateN: label \"[000000]85.000%\"", screen);
        Assert.Contains("rarityRateList/0/labelNowRateR: label \"[000000]15.000%\"", screen);

        Application.LoadLevel("GachaMain");
        var taps = new List<string> { "GachaMain:tabButtonArray/1/GachaTabButton.OnPressButton", "GachaMain:gachaButtonArray/0/GachaButton.OnPressButton",
            "GachaMain:SimpleDialogCtrl.OnClickButton=1" };
        taps.AddRange(Peel);
        Run("GachaMain", taps.ToArray());
        Assert.Equal(Content.StartJewel - 10, Player.Jewel);
        // The box's lineup (the box check) shows what is left of each rarity: one card fewer than the full box of 36.
        Application.LoadLevel("GachaMain");
        screen = Run("GachaMain", "GachaMain:tabButtonArray/1/GachaTabButton.OnPressButton", "GachaMain:GachaThumbnailV2.PressBoxCheck");
        Assert.Equal(35, Left(screen));

        Application.LoadLevel("GachaMain");
        screen = Run("GachaMain", "GachaMain:tabButtonArray/1/GachaTabButton.OnPressButton", "GachaMain:GachaThumbnailV2.PressBoxReset", "GachaMain:SimpleDialogCtrl.OnClickButton=1");
        Assert.Contains("Dialog/MsgLabel: label \"\\nリセットしました。\"", screen);
        Assert.Equal(36, Left(Run("GachaMain", "GachaMain:SimpleDialogCtrl.OnClickButton=0", "GachaMain:GachaThumbnailV2.PressBoxCheck")));
    }

    static int Left(string screen) => new[] { "N", "R" }.Sum(r => int.Parse(System.Text.RegularExpressions.Regex.Match(screen, "labelRemain" + r + ": label \"\\[ffffff\\](\\d+)/").Groups[1].Value));

    [Fact]
    public void NewCard_OpensTheNewCardSceneWithItsNewbieStory()
    {
        // Ten draws (250 jewels) bring a card new to the player: first the jewels, bought in the jewel shop (the age asked first,
        // the default 1980 confirmed), the store paying (only a test may let the billing stand-in pay).
        const string buy = "ShopAllTop:JewelDialogCtrl.OnClickBuy@ItemBase1/BuyBtn1";
        Purchase.TestOnlySetPaid(true);
        try
        {
            Run("ShopAllTop", "Home:MenuCommonDisp.OnClickShopBtn", "ShopAllTop:ShopAllTopController.OnClickOpenJewelShop", buy, "ShopAllTop:YearPanel/UIScrollView.Press=True",
                "ShopAllTop:YearPanel/UIScrollView.Press=False", "ShopAllTop:AgeCheckDialog2Ctrl.OnClickBtnDecide", "ShopAllTop:ShopDialogCtrl.OnFinishedAgeCheck",
                "ShopAllTop:AgeCheckInfoDialogCtrl.OnClickDecide", "ShopAllTop:ShopDialogCtrl.OnFinishedAgeCheckInfo", buy);
            Assert.True(Scenes.RunUntil(() => Shows("夢石の購入が完了しました。"), 10), Screen);
        }
        finally { Purchase.TestOnlySetPaid(false); }
        var taps = new List<string> { "ShopAllTop:ShopInfoPanelCtrl.OnClickDecide", "ShopAllTop:MenuCommonDisp.OnClickGacha", "GachaMain:gachaButtonArray/1/GachaButton.OnPressButton",
            "GachaMain:SimpleDialogCtrl.OnClickButton=1" };
        taps.AddRange(Peel);
        Run("GachaMain", taps.ToArray());
        Assert.True(Scenes.RunUntil(() => Shows("CardNewbieAnimePrefab")), Screen);
        string screen = Screen;
        var shown = Status.orderGachaResult.getBox.First(b => b.isNew).card;
        Assert.True(screen.Contains("CardNewbieAnimePrefab(Clone)/CharaN: texture card_c_" + shown.mstId), screen);
        Assert.True(Served("story_data/start_story"));
        Assert.Contains(Player.Cards, c => c.MstId == shown.mstId);

        // A touch on the card starts its newbie story; read to its end, the story is reported finished.
        Run("GachaMain", "GachaMain:CardNewbieScene.PressEndAnimation");
        for (int i = 0; i < 10 && !Served("story_data/finish_story"); i++) Run("GachaMain", "GachaMain:StorySceneMain.TapTextArea");
        Assert.True(Served("story_data/finish_story"), Screen);
        Assert.Contains(Content.NewbieStory(Content.CardChara(shown.mstId)), Player.StoryReads.Keys);
    }

    [Fact]
    public void Albums_CastAlbumShowsACharactersCompletion_AlbumTopOpensTheRewardGallery()
    {
        Application.LoadLevel("TutorialSkip");      // a developer's start, through the tutorial to MAIN007 (the awakening done), then Home
        Engine.RunFrame();
        Run("CastAlbum", "Home:MenuCommonDisp.OnClickDeckMenu", "CardMain:CardMain.PressOpenAlbum");
        // Cast 1's cards of the master (album-visible), of which the player has had those the server counts; shown once the still
        // list has faded in. A user whose first touch on the character came before the selector answered touches it again, once a second.
        var had = Player.Pictorial.Keys.Where(c => Content.CardChara(c) == 1).ToList();
        int all = Content.CardIds.Concat(Content.PrivateCards).Count(c => Content.CardChara(c) == 1), frames = 0;
        Assert.True(Scenes.RunUntil(() => Shows("_header/CompStatus/StatusLabel: label \"" + had.Count + "/" + all + "\"")
            || frames++ % 50 == 0 && SceneHost.Tap("CastAlbum:@CastAlbumController/CastAlbumSelector/_characterList/0") == "never"), Screen);
        // The first page comes under the list's view collider: its slots show those cards as their stills.
        Run("CastAlbum", "CastAlbum:@CastAlbumController/CastAlbumStillList/_scrollView/page_0+GUI");
        Assert.True(Scenes.RunUntil(() => had.All(c => Shows("_thumbTexture: texture tsd_" + c.ToString("D6")))), Screen);

        Application.LoadLevel("Home");
        string screen = Run("CastTreeReward", "Home:MenuDialogBaseCtrl.OnClickBtnAlbum", "AlbumTop:AlbumTopController.OnClickOther");
        Assert.Contains("RewardMiniDramaBasePanel/InfoPanel/InfoBaseSpr/InfoLabel: label \"Memory 3\"", screen);
        Assert.Contains("ListPanel/0/TitleLabel: label \"[000000]ちびキャス劇場 No.1\"", screen);
    }

    [Fact]
    public void CharaProfile_SetsTheLeaderCharacter_HomeShowsIt()
    {
        string screen = Run("CharaProfile", "Home:MenuDialogBaseCtrl.OnClickBtnRecord", "CharaProfile:ScrollViewLoopCtrl.OnClickPageScrollNext",
            "CharaProfile:ScrollViewLoopCtrl.OnClickPageScrollNext", "CharaProfile:CharaProfileMainBaseMain.OnClickDecideMiniCast");
        Assert.Contains("InfoDialogBase/TitleLabel: label \"劇場ちびキャスに設定\"", screen);
        Assert.Equal(3, Player.LeaderCharacter);

        Application.LoadLevel("Home");
        Run("Home");
        Assert.Equal(CharacterData.ID.SOUSEI, GameObject.Find("HomeController").GetComponent<HomeController>().LeaderCharaId);
    }

    [Fact]
    public void CastTree_TheMenuLoadsWithItsMainPart_WhichCountsTheNodesTheKeysOpenFromTheServersTree()
    {
        // A collection key bought in the item shop (the set of stamina drinks and a key).
        Run("ItemShop", "Home:MenuCommonDisp.OnClickShopBtn", "ShopAllTop:ShopAllTopController.OnClickItemShop",
            "ItemShop:ItemShopMainBaseMain.OnClickChangeItem@ListBase/BaseFrame/ClipPanel/2_ItemFrameBase(Clone)/BuyBtn/ButtonImage", "ItemShop:ChangeCheckDialog/CommonDialogCtrl.OnClickBtn@DecideBtn");
        Assert.True(Scenes.RunUntil(() => Status.GetItemStockNumByMstId(Content.TreeKey) == 1));
        // The player has opened the first node (/collectiontree/user); the key opens the next.
        Assert.Equal(Player.Collection.OrderBy(a => a), Status.GetCollectionTreeAssetUserDataList().Keys.OrderBy(a => a));
        Assert.True(CastTreeMenuBaseMain.CheckBadgeDCTCollection());
        Run("CastTreeMenu", "ItemShop:MenuDialogBaseCtrl.OnClickBtnCastTree");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(CastTreeMenuBaseMain)));
        Assert.False(CastTreeMenuBaseMain.CheckBadgeDCTCollection());   // opened on them, the menu's badge is off
    }

    [Fact]
    public void CastShot_APickedCardOpensTheShotView()
    {
        // Started without PreBoot, the player has not allowed the camera: a touch asks for it (the device allows), the next
        // finds it allowed, the one after opens the view.
        const string pick = "CastShotMenu:Thumbnail_0_2/CastShotMenuThumbnailCtrl.OnClickThumnail";
        Run("CastShotMenu", "Home:MenuDialogBaseCtrl.OnClickBtnCastShot", pick, pick, pick);
        Assert.True(Scenes.RunUntil(() => Shows("ARCardDispPanel/CharaTex: texture card_c_" + Content.BaseCard(3))), Screen);
    }

    [Fact]
    public void DebugScenes_GachaTestsOptionsDriveTheAnimation_CardTestLoadsACardsBundles()
    {
        Application.LoadLevel("GachaTest");
        Engine.RunFrame();
        Run("GachaTest", "GachaTest:m_popupList/0/UIPopupList.set_value=R", "GachaTest:m_popupList/2/UIPopupList.set_value=1", "GachaTest:m_popupList/4/UIPopupList.set_value=1",
            "GachaTest:m_popupList/5/UIPopupList.set_value=Jewel", "GachaTest:GachaTestController.StartGacha");
        var panel = GameObject.Find("GachaTestController").transform.Find("m_popupList").gameObject;
        Assert.False(panel.activeSelf);
        Run("GachaTest", "GachaTest:Pointer=0,0", "GachaTest:GachaGrindAnimeController.OnPress=True", "GachaTest:Pointer=300,300");
        Assert.True(Scenes.RunUntil(() => panel.activeSelf), "the animation did not end");

        Engine.Reset();
        Application.LoadLevel("CardTest");
        Engine.RunFrame();
        // Its screen is drawn once the connection has initialised.
        Assert.True(Scenes.RunUntil(() => Shows("Card ID:")), Screen);
        Run("CardTest", "CardTest:Clipboard=" + Content.BaseCard(1), "CardTest:GUI=Paste", "CardTest:GUI=START");
        var test = (CardTest)UnityEngine.Object.FindObjectOfType(typeof(CardTest));
        var loading = typeof(CardTest).GetField("loading", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        Assert.True(Scenes.RunUntil(() => !(bool)loading.GetValue(test)), "the bundles did not load");
        Scenes.RunUntil(() => false, 0.5);
        Assert.DoesNotContain("err:", Screen);
        Assert.True(test.cardTexture6.gameObject.activeSelf);
    }

    [Fact]
    public void DialogTest_OpensTheExpandCardBoxDialogWithItsOverriddenValues()
    {
        // A developer who has played (the device holds an account) plays the scene, its inspector set to override the state.
        Run("Home");
        Boot.Reboot();
        Application.LoadLevel("DialogTest");
        Engine.RunFrame();
        var test = GameObject.Find("DialogTestController").GetComponent<DialogTestController>();
        foreach (var (field, value) in new (string, object)[] { ("_overwriteUserStatus", true), ("_jewelCount", 30), ("_addedCardCount", 20) })
            typeof(DialogTestController).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(test, value);
        Run("DialogTest", "DialogTest:DialogTestController.OnClickOpen@_btnOpen");
        int max = Content.CardMax + Player.CardAdd + 20;
        Assert.True(Scenes.RunUntil(() => Shows("キャスト所持枠：" + max + "枚→") && Shows("夢石：30個→")), Screen);
    }

    // ---- the rules the jobs rest on

    static T Active<T>(T m) where T : MasterBase.ActiveTime
    {
        m.active_flg = true; m.start_date = "2015-01-01 00:00:00"; m.end_date = m.follow_date = "2037-12-31 23:59:59";
        return m;
    }

    static void SetPlayer(int jewelFree, int jewelBuy)
    {
        Status.playerBasic = new PlayerData.Basic { serverTimeNow = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), serverTimeDiff = 0 };
        Status.playerState = new PlayerData.State { jewel = jewelFree + jewelBuy, jewelBuy = jewelBuy, cardMax = 100 };
        Status.cardStock = new List<CardData>();
        Status.itemStock = new List<ItemData>();
    }

    [Fact]
    public void LessonCalculation_ExpFromMaterials_SameAttributeBonus_CappedAtTheMaxLevel()
    {
        SetPlayer(0, 0);
        var mst = Singleton<MasterStatus>.GetInstance();
        mst.SetCardFusionSystem(Active(new MasterData.CardFusionSystem { id = 1, merg_attribute_exp_bonus = 1.5f }));
        for (int l = 1; l <= 31; l++) mst.SetCardGrowType(new MasterData.CardGrowType { grow_type = 30, level = l, exp = 20 * (l - 1) });
        var b = new CardData { levelNum = 1, levelMax = 30, growType = 30, attribute = CardData.ATTRIBUTE.DANCE, expNum = 0, expMax = 20 };
        CardData Mat(CardData.ATTRIBUTE a) => new CardData { mergExp = 100, expTotal = 40, attribute = a };

        // 100 + 40 / 2 = 120, half as much again for the same attribute: 180 = levels 2, 3, 4 (20 + 40 + 60) and 60 of level 5's 80.
        Assert.Equal(3.75f, CardMainCalcUtil.GetMergLevelAndPercent(b, new List<CardData> { Mat(CardData.ATTRIBUTE.DANCE) }), 3);
        Assert.Equal(3f, CardMainCalcUtil.GetMergLevelAndPercent(b, new List<CardData> { Mat(CardData.ATTRIBUTE.MUSIC) }), 3);
        Assert.Equal(0f, CardMainCalcUtil.GetMergLevelAndPercent(b, new List<CardData>()), 3);
        b.levelNum = 29;
        Assert.Equal(1.999f, CardMainCalcUtil.GetMergLevelAndPercent(b, Enumerable.Repeat(Mat(CardData.ATTRIBUTE.DANCE), 5).ToList()), 3);
    }

    [Fact]
    public void DeckPower_SumsTheCastsStats_TheSongsAttributeAddsHalf_ADeckWithoutALeaderCountsOne()
    {
        SetPlayer(0, 0);
        var cards = Enumerable.Range(1, 7).Select(i => new CardData { dataId = (ulong)i, performance = 100 + i, toughness = 200 + i,
            attribute = i <= 3 ? CardData.ATTRIBUTE.DANCE : CardData.ATTRIBUTE.STORY, leaderSkill = new List<CardData.LeaderSkill>() }).ToList();
        Status.cardStock = cards;
        var deck = new DeckData { cardList = cards.Select((c, i) => new DeckData.DeckDetail { cardDataId = c.dataId, index = i + 1 }).ToList() };
        var p = new Rhythm.RhythmGameData.DeckParameter();

        p.CalcDeckParameter(Status, deck, 0, CardData.ATTRIBUTE.NO, null);
        Assert.Equal((728, 1428), (p.BasePerformanceExceptFriend, p.BaseToughnessExceptFriend));
        Assert.Equal((728, 1428), (p.TotalPerformance, p.TotalToughness));
        p.CalcDeckParameter(Status, deck, 0, CardData.ATTRIBUTE.DANCE, null);
        Assert.Equal(728 + 50 + 51 + 51, p.TotalPerformance);

        deck.cardList[0].cardDataId = 0;
        p.CalcDeckParameter(Status, deck, 0, CardData.ATTRIBUTE.NO, null);
        Assert.Equal((1, 1), (p.TotalPerformance, p.TotalToughness));
    }

    [Fact]
    public void GachaPriceCheck_JewelsOrTicketsMustCoverTheButtonsPrice()
    {
        SetPlayer(20, 5);
        Singleton<MasterStatus>.GetInstance().SetUserDataSystem(Active(new MasterData.UserDataSystem { id = 1, present_limit = 300 }));
        GachaData.GachaButtonData Button(int asset, int cost) => new GachaData.GachaButtonData { type = (int)AssetData.TYPE.ITEM, assetID = asset, cost = cost,
            costDefault = cost, drawCounts = 1, canPlayCounts = -1, gachaKind = GachaData.Kind.Normal, gachaName = "Audition" };
        bool Check(GachaData.GachaButtonData b, out GachaData.CheckResultData r) { r = new GachaData.CheckResultData(); return b.CheckGachaExec(b.GetConditionType(), ref r); }

        Assert.True(Check(Button((int)ItemData.JEWEL_MST.FREE, 25), out var r));            // free jewels count the paid ones too
        Assert.Contains("25 → ", r.dialogMsg);
        Assert.False(Check(Button((int)ItemData.JEWEL_MST.FREE, 26), out r));
        Assert.Equal((GachaData.ERROR_TYPE.SHORTAGE_JEWEL, "夢石不足"), (r.errType, r.dialogTitle));
        Assert.False(Check(Button((int)ItemData.JEWEL_MST.BUY, 6), out r));               // a paid-only price takes paid jewels alone
        Assert.Equal(GachaData.ERROR_TYPE.SHORTAGE_TOLL_JEWEL, r.errType);
        var ticket = Button(Content.GachaTicket, 1);
        Assert.False(Check(ticket, out r));
        Assert.Equal(GachaData.ERROR_TYPE.SHORTAGE_TICKET, r.errType);
        Status.itemStock.Add(new ItemData { mstId = Content.GachaTicket, type = ItemData.TYPE.GACHA_TICKET, num = 1 });
        Assert.True(Check(ticket, out r));
    }
}
