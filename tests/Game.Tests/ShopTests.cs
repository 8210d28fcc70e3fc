// The shop, purchase, premium, item-use and option jobs and the outside services (web view, invite, campaign link, offer
// wall, push), run from the start (Boot -> Title -> Home) through the taps a user's touches make, against the server
// stand-in; and the rules they rest on.
using System;
using System.IO;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ShopTests : IDisposable
{
    readonly Server server = Server.Start(0);
    readonly Action<string> onLoad;
    int loads, loadsAtTap;

    public ShopTests()
    {
        Scenes.NewProgram("shoptests");
        PurchaseService.destroy();
        onLoad = scene => { loads++; Scenes.AddController(scene, server.Port); };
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

    // From the start to Home, then the shop top.
    void Start()
    {
        Application.LoadLevel("Boot");
        Assert.True(SceneHost.RunUntilReady("Home", () => true, Engine.RunFrame, 60), "Home not reached: " + Application.loadedLevelName);
        Tap("Home:MenuCommonDisp.OnClickShopBtn");
    }

    // As the host runs taps: one whose object is not shown yet waits for it; ">Scene": the last tap loaded its scene anew.
    void Tap(params string[] taps)
    {
        foreach (string tap in taps)
        {
            if (tap.StartsWith(">")) { Assert.True(Scenes.RunUntil(() => loads > loadsAtTap, 60)); continue; }
            string scene = tap.Split(':')[0], failed;
            Assert.True(SceneHost.RunUntilReady(scene, () => true, Engine.RunFrame, 60), "not ready for " + tap + " in " + Application.loadedLevelName);
            loadsAtTap = loads;
            while ((failed = SceneHost.Tap(tap)) != null && failed.Contains(SceneHost.NotActive) && SceneHost.RunUntilReady(scene, () => true, Engine.RunFrame, 60)) { }
            Assert.True(failed == null, failed);
        }
        SceneHost.RunUntilReady(null, () => true, Engine.RunFrame, 10);
    }

    static string Screen => string.Join("\n", SceneHost.Screen());

    const string MusicalPart = "SelRhythm:SelRhythmMusicalController.ButtonDecideMusical@SpritePartPanel0";

    // The footer's musical button (from the scene given), the first musical's first part (its CPKs downloaded first, which
    // reloads the screen), the guest and the team; played with no touches (every note missed: no reward) to its result,
    // then through the result screens back to SelRhythm. Its AP is spent.
    void PlayAPart(string scene)
    {
        Tap(scene + ":MenuCommonDisp.OnClickMusicSel", MusicalPart, "SelRhythm:SimpleDialogCtrl.OnClickButton=1", "SelRhythm:SelMusicalManager.StartDownload",
            "SelRhythm:SelMusicalManager.FinishDownload", ">SelRhythm", MusicalPart,
            "SelRhythm:SelRhythmFriendContoroller.ButtonDecideFriend@SelFriendList/Scroll View/m_FriendPanel(Clone)/ButtonFriend", "SelRhythm:SelRhythmCastingController.ButtonDecideCasting");
        int frames = 0;
        Assert.True(Scenes.RunUntil(() => ++frames % 25 == 0 && Screen.Contains("ResultGui/SpritePanelExp/LabelGetExp"), 120));
        Tap("Rhythm:TOUCH*40", "Rhythm:RhythmGuiRequestFriendController.OnClickCancel*3", "Rhythm:TipsController.OnClick*");
        Assert.Equal("SelRhythm", Application.loadedLevelName);
    }

    static bool Shown(string path) => GameObject.Find(path) != null;

    [Fact]
    public void ShopTop_ShowsTheShopsAndSales_ExpandsTheCardBox_RefusesAHealAtFullAp_AndLoadsTheGoodsShop()
    {
        Start();
        Assert.Equal(2, Status.GetItemShopList(ItemShopData.ShopType.BADGE).Count);
        Assert.True(Shown("ShopAllTopController/sceneMain/MainPanel/ItemShopBtn/ButtonImage/SaleSpr"));
        Assert.Equal(NewsApi.PremiumNews, Status.playerState.premiumData.premiumInfoId);
        Assert.Contains("ショップ", Screen);

        Tap("ShopAllTop:ShopAllTopController.OnClickAppendCardBox", "ShopAllTop:@ShopAllTopController/ExpandCardBoxDialog/_btnExpand");
        Assert.Contains("キャスト所持枠数：100→[1e8c1e]105\\n[3c2814]夢石：50個→[c81e1e]40個", Screen);
        Assert.Equal((5, 40), (Player.CardAdd, Player.Jewel));
        Assert.Equal(105, Status.playerState.CardMax);

        // At full AP the heal (the Push test heals after a musical) is refused, and nothing is taken.
        Tap("ShopAllTop:ShopAllTopController.OnClickHealAp");
        Assert.Contains("ＡＰが最大の為、回復できません", Screen);
        Assert.Equal(40, Player.Jewel);

        Tap("ShopAllTop:ShopAllTopController.OnClickGoodsShop");
        Assert.True(Scenes.RunUntil(() => Application.loadedLevelName == "GoodsShop"));
    }

    [Fact]
    public void ItemShop_ListsItemsAndCommercials_BuyingTakesTheJewelPriceAndAddsTheItem()
    {
        Start();
        Tap("ShopAllTop:ShopAllTopController.OnClickItemShop", "ItemShop:ItemShopMainBaseMain.OnClickChangeItem@ListBase/BaseFrame/ClipPanel/0_ItemFrameBase(Clone)/BuyBtn/ButtonImage");
        Assert.Contains("Stamina Drink + Collection Key", Screen);
        Assert.Contains("AdTex: texture item_s_" + Content.GachaTicket, Screen);
        Assert.Contains("所持夢石：　[000000]50→[009cff]45", Screen);
        Tap("ItemShop:ChangeCheckDialog/CommonDialogCtrl.OnClickBtn@DecideBtn");
        Assert.Equal((45, 1, 1), (Player.Jewel, Player.Items[Content.HealItem], Player.ShopBought[1]));
        Assert.Equal(1, Status.GetItemStockNumByMstId(Content.HealItem));
        Assert.Contains("0_ItemFrameBase(Clone)/RestNumBase/RestNumLabel: label \"4\"", Screen);
    }

    // Too few jewels or badges: the code's own shortage dialog or a disabled button, and nothing is taken; the bought-out
    // line's button is disabled. Jewels are spent first on the card box (three expansions: 30 of the 50).
    [Fact]
    public void ItemShop_PriceAndStockCheck()
    {
        Start();
        for (int i = 0; i < 3; i++) Tap("ShopAllTop:ShopAllTopController.OnClickAppendCardBox", "ShopAllTop:@ShopAllTopController/ExpandCardBoxDialog/_btnExpand");
        Tap("ShopAllTop:ShopAllTopController.OnClickItemShop", "ItemShop:ItemShopMainBaseMain.OnClickChangeItem@ListBase/BaseFrame/ClipPanel/1_ItemFrameBase(Clone)/BuyBtn/ButtonImage");
        Assert.Contains("このアイテムは有償夢石で購入できます", Screen);
        Tap("ItemShop:JewelBuyCheckDialog/CommonDialogCtrl.OnClickBtn@CancelBtn", "ItemShop:ItemShopMainBaseMain.OnClickChangeItem@ListBase/BaseFrame/ClipPanel/2_ItemFrameBase(Clone)/BuyBtn/ButtonImage",
            "ItemShop:ChangeCheckDialog/CommonDialogCtrl.OnClickBtn@DecideBtn");
        Assert.Equal((0, 1), (Player.Jewel, Player.ShopBought[3]));
        Assert.Contains("2_ItemFrameBase(Clone)/BuyBtn/ButtonImage: sprite layout_button_black", Screen);
        Tap("ItemShop:ItemShopMainBaseMain.OnClickChangeItem@ListBase/BaseFrame/ClipPanel/0_ItemFrameBase(Clone)/BuyBtn/ButtonImage");
        Assert.Contains("夢石が足りません", Screen);
        Tap("ItemShop:JewelBuyCheckDialog/CommonDialogCtrl.OnClickBtn@CancelBtn");
        Assert.Equal((0, 1), (Player.Jewel, Player.ShopBought.Count));

        Tap("ItemShop:ItemShopController.SetReturn", "ShopAllTop:ShopAllTopController.OnClickBadgeShop");
        Assert.Contains("ドリームバッジ", Screen);
        Assert.Contains("[FF0000]0[-] / 5", Screen);
    }

    // The offer comes from the billing SDK's list, which RequestManager does not count, so the screen is awaited.
    void OpenPremium()
    {
        Tap("ShopAllTop:ShopAllTopController.OnClickBtnPremium");
        Assert.True(Scenes.RunUntil(() => Screen.Contains("BannerTex: texture membership_pack_01"), 10));
        SceneHost.RunUntilReady(null, () => true, Engine.RunFrame, 10);
    }

    // A non-member sees the offer; choosing a cast member and the age, the unpaid purchase fails with the code's message
    // and the order is cancelled. A member (as the server says after a paid purchase) sees the member card and picks
    // among the home frames the server says the member has.
    [Fact]
    public void Premium_OfferFailsUnpaid_MemberPicksAHomeFrame()
    {
        Start();
        OpenPremium();
        Tap("ShopAllTop:PremiumItemDlgCtrl.OnClickBuy@ItemList/ScrollViewPanel/0/BuyBtn/ButtonImage", "ShopAllTop:PremiumCharaSelectDlgCtrl.OnClickChara@CharaBtnBase/CharaBtn_2",
            "ShopAllTop:PremiumCharaSelectDlgCtrl.OnClickDecide", "ShopAllTop:PremiumDlg/AgeCheckDialog2Base/AgeCheckDialog2Ctrl.OnClickBtnDecide", "ShopAllTop:PremiumDlgCtrl.OnFinishedAgeCheck",
            "ShopAllTop:PremiumDlg/AgeCheckInfoDialogBase/AgeCheckInfoDialogCtrl.OnClickDecide", "ShopAllTop:PremiumDlgCtrl.OnFinishedAgeCheckInfo");
        Assert.Contains("夢石の購入に失敗しました。", Screen);
        Tap("ShopAllTop:PremiumDlg/ShopInfoPanel/ShopInfoDialogBase/ShopInfoPanelCtrl.OnClickDecide");
        Assert.Equal(new[] { 201 }, Player.CanceledOrders);
        Assert.Equal(0, Player.Premium);

        Purchase.TestOnlySetPaid(true);
        try
        {
            OpenPremium();
            Tap("ShopAllTop:PremiumItemDlgCtrl.OnClickBuy@ItemList/ScrollViewPanel/0/BuyBtn/ButtonImage",
                "ShopAllTop:PremiumCharaSelectDlgCtrl.OnClickChara@CharaBtnBase/CharaBtn_2", "ShopAllTop:PremiumCharaSelectDlgCtrl.OnClickDecide");
            Assert.True(Scenes.RunUntil(() => Screen.Contains("ブロンズメンバー　　30日間"), 10));
        }
        finally { Purchase.TestOnlySetPaid(false); }
        Assert.Equal((1, 3), (Player.Premium, Player.PremiumChara));
        Assert.Equal(new[] { 1, 2 }, Player.HomeFrames);
        Tap("ShopAllTop:PremiumDlg/ShopInfoPanel/ShopInfoDialogBase/ShopInfoPanelCtrl.OnClickDecide", "ShopAllTop:ShopAllTopController.OnClickBtnPremium");
        Assert.Contains("あと30日", Screen);
        Tap("ShopAllTop:PremiumMemberCardDlgCtrl.OnClickBtnFrameChange", "ShopAllTop:PremiumMemberCardDlgCtrl.OnClickFrameIcon@FrameChangePanel/ListPagePanel/PageBase_0/page_1",
            "ShopAllTop:PremiumMemberCardDlgCtrl.OnClickBtnFrameChangeDecide");
        Assert.Equal((2, 2), (Player.FrameId, Status.homeSceneData.frameId));
    }

    // Too little AP for a musical part, with AP recovery items held: SelRhythm offers them, and one used (the dialog's
    // list of heal items, its use button) raises the server's AP by the item's value and shows AP and the count before
    // and after; the part then goes on. The item is bought in the item shop; a part played takes 4 of the 22 AP, and the
    // NORMAL full part needs 20.
    [Fact]
    public void ItemUse_FromSelRhythm_HealItemRaisesApAndItsCountFalls()
    {
        Start();
        Tap("ShopAllTop:ShopAllTopController.OnClickItemShop", "ItemShop:ItemShopMainBaseMain.OnClickChangeItem@ListBase/BaseFrame/ClipPanel/0_ItemFrameBase(Clone)/BuyBtn/ButtonImage",
            "ItemShop:ChangeCheckDialog/CommonDialogCtrl.OnClickBtn@DecideBtn");
        PlayAPart("ItemShop");
        Tap("SelRhythm:SelRhythmMusicalController.ButtonChangeDifficulty", "SelRhythm:SelRhythmMusicalController.ButtonDecideMusical@SpritePartPanel3");
        Assert.Contains("AP回復薬で回復する", Screen);
        Tap("SelRhythm:SimpleDialogCtrl.OnClickButton=1");
        Assert.Contains("ItemContentsBase(Clone)/NameLabel: label \"Stamina Drink\"", Screen);
        Tap("SelRhythm:ItemUseDialogCtrl.OnClickUse@DialogPanel/InfoDialogBase/ScrollPanel/ItemContentsBase(Clone)/UseBtn_0/ButtonImage");
        Assert.Contains("ＡＰ：18→[F08C00]68", Screen);
        Assert.Contains("Stamina Drink：1→[47A8EA]0", Screen);
        Assert.Equal((68, 0), (Player.SpBase, Player.Items[Content.HealItem]));
        Tap("SelRhythm:ItemUseDialogCtrl.OnClickDecide", "SelRhythm:ItemUseDialogCtrl.OnFinishedCloseTweenItemUse");
        Assert.Contains("TitleFrame/TitleLabel: label \"友情出演選択\"", Screen);
    }

    // The options screen reads the kept values when it opens and keeps them when it closes (here, for the timing
    // calibration, which opens the Rhythm scene in its calibration mode, whose saved offset brings it back to the options);
    // the next start reads them back, and the AP recovery notice switch is kept under the name RequestManager reads.
    [Fact]
    public void Options_KeptWhenLeft_ReadBackOnTheNextStart_CalibrationOpensRhythm()
    {
        Application.LoadLevel("Boot");
        Tap("Home:MenuDialogBaseCtrl.OnClickBtnOption");
        Assert.Contains("オプション", Screen);
        var data = Singleton<OptionMenuData>.GetInstance();
        Assert.True(data.swPnoteByApRecover && data.swRhythmEffect[1]);
        data.swPnoteByApRecover = data.swRhythmEffect[1] = false;
        UIProgressBar.current = new GameObject("SliderBGM").AddComponent<UISlider>();
        UIProgressBar.current.value = 0.25f;
        AdxSoundManager.GetInstance().SetVolumeUISliderBGM();
        UIProgressBar.current = null;
        Tap("EtcMenu:OptionMenuController.OnClickTiming");
        Assert.True(Scenes.RunUntil(() => Screen.Contains("SimpleDialogCtrl/TitleLabel: label \"タイミング手動調整\"")));
        Tap("Rhythm:RhythmController.OnClickButtonCalibCursor@ButtonR", "Rhythm:SimpleDialogCtrl.OnClickButton=2");
        Assert.True(Scenes.RunUntil(() => Application.loadedLevelName == "EtcMenu"));

        Engine.Reset();
        Boot.Reboot();
        Singleton<OptionMenuData>.Destroy();
        Application.LoadLevel("Boot");
        Assert.True(SceneHost.RunUntilReady("Home", () => true, Engine.RunFrame, 60));
        data = Singleton<OptionMenuData>.GetInstance();
        Assert.False(data.swPnoteByApRecover || data.swRhythmEffect[1]);
        Assert.True(data.swPnoteByNotice && data.swRhythmEffect[0]);
        Assert.Equal(1, data.numRhythmTimingOffset);
        Assert.Equal(0.25f, AdxSoundManager.GetInstance().m_volumeBGM);
        Assert.Equal(0, PlayerPrefs.GetInt("OptionPnoteByApRecover", 1));
    }

    // Home's notice button opens the news page in the web view: the server's page makes it ready. Another device then logs
    // in with the same saved account (the program started on a copy of this data folder, in a process of its own): with
    // this one's session gone the page is refused, and the view shows its error title with the HTTP status.
    [Fact]
    public void WebView_NewsPageReady_RefusedPageShowsTheError()
    {
        Application.LoadLevel("Boot");
        Tap("Home:HomeController.OpenEventNotification");
        var loading = ((WebViewWindow)UnityEngine.Object.FindObjectOfType(typeof(WebViewWindow))).transform.Find("WebViewFrame/LoadingLabel").gameObject;
        Assert.True(Scenes.RunUntil(() => WebGUI.isReady(), 10));
        Engine.RunFrame();
        Assert.False(loading.activeSelf);
        Tap("Home:WebViewWindow.Close");
        Assert.Equal(0, Scenes.AnotherDeviceLogsIn(server.Port, "Home"));
        Tap("Home:HomeController.OpenEventNotification");
        Assert.True(Scenes.RunUntil(() => WebGUI.isError(), 10));
        Assert.True(Scenes.RunUntil(() => Screen.Contains("TitleLabel: label \"通信エラー 404\"")));
    }

    const BindingFlags Static = BindingFlags.Static | BindingFlags.NonPublic;

    static string Out(Action act)
    {
        var was = Console.Out;
        var w = new StringWriter();
        Console.SetOut(w);
        try { act(); } finally { Console.SetOut(was); }
        return w.ToString();
    }

    // The menu's invite dialog gets the player's code from the server, and the invite button opens the portal with it.
    // A campaign link the app was opened with is registered once Home's start-up pop-ups are done: the reward reaches the
    // present box, and the same link again is refused as used.
    [Fact]
    public void InviteCodeFromTheServer_CampaignLinkRegisteredOnce()
    {
        // A new process: no invite code fetched yet.
        typeof(InviteDialogCtrl).GetField("m_atomInviteMng", Static).SetValue(null, null);
        typeof(AtomInviteManager).GetField("mInviCode", Static).SetValue(null, null);
        AtomLib.SetUrlSchemeInfoAtPlayerPrefs("ycast.atom://campaign?cid=ycast_cp_test&serial=ABC123");
        Application.LoadLevel("Boot");
        Tap("Home:MenuDialogBaseCtrl.OnClickBtnInvite");
        string opened = Out(() => Tap("Home:InviteDialogCtrl.OnClickInviteFriend"));
        Assert.Contains("OpenURL: https://invite.portal.example/external/inviteCreate?data=code=INV" + Player.PublicId + "&f=html", opened);

        Tap("Home:WebViewWindow.Close", "Home:CommonDialogBase/CommonDialogCtrl.OnClickBtn", "Home:LoginBonusBase2Main.OnClickText");
        Assert.True(Scenes.RunUntil(() => SystemDialogController.GetInstance().IsActiveDialog(), 10));
        Assert.Equal("Login Campaign", SystemDialogController.GetInstance().title);
        Assert.Contains(Player.Box, p => p.Message == "Login Campaign" && p.AssetId == Content.JewelFree);
        Assert.False(PlayerPrefs.HasKey("URLScheme"));

        SystemDialogController.GetInstance().OnClickBtn(0);

        // The app opened again with the same link (a new start, the same day: no pop-ups before it).
        Engine.Reset();
        Boot.Reboot();
        Singleton<UserStatus>.Destroy();
        AtomLib.SetUrlSchemeInfoAtPlayerPrefs("ycast.atom://campaign?cid=ycast_cp_test&serial=ABC123");
        Application.LoadLevel("Boot");
        Assert.True(Scenes.RunUntil(() => SystemDialogController.GetInstance().message == "既に使用されたキャンペーンコードです。", 30));
        Assert.Single(Player.Box, p => p.Message == "Login Campaign");
    }

    // The offer wall answers every request with Failure: after the retries the connection is failed, Home's banner strip
    // adds no offer-wall banner, and no offer-wall id is ever sent to the server.
    [Fact]
    public void OfferWall_FailsAndHomeShowsNoOfferBanners()
    {
        Application.LoadLevel("Boot");
        Assert.True(SceneHost.RunUntilReady("Home", () => true, Engine.RunFrame, 60));
        Assert.True(Scenes.RunUntil(() => GaiaNoahHandler.instance.mConnectResult == NoahUnity.Noah.ResultState.Failure, 10));
        var banners = (System.Collections.Generic.List<PlayerData.BannerInfo>)typeof(HomeLoopBannerCtrl).GetField("m_infoList", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(UnityEngine.Object.FindObjectOfType(typeof(HomeLoopBannerCtrl)));
        Assert.DoesNotContain(banners, b => b.scene_id == (int)PlayerData.BannerInfo.SCENE_ID.NOAH_WALL || b.scene_id == (int)PlayerData.BannerInfo.SCENE_ID.NOAH_WIDGET);
        Assert.Null(Player.NoahId);
    }

    // Push approval and the device token run where the code calls them (the tutorial-skip runner); a musical's start sets the
    // local "AP recovered" notice for the moment the server's recovery time gives, and the shop's heal that fills AP clears it.
    [Fact]
    public void Push_ApprovedAndRegistered_ApNoticeAtTheRecoveryTime_ClearedByTheShopsFullHeal()
    {
        Application.LoadLevel("TutorialSkip");
        Assert.True(SceneHost.RunUntilReady("Home", () => true, Engine.RunFrame, 60));
        Assert.True(pNoteSupport.CheckPushStatus(pNoteSupport.STATUS.REGIST));

        var before = DateTime.Now;
        float clock = Time.realtimeSinceStartup;
        PlayAPart("Home");
        // Due when AP is full again: the server's recovery time less its AP base time (the play's start), from the start. The
        // game counts down from its last time sync (SelRhythm's own, made in the play) by its clock, 20 ms a frame, so it may
        // be early by at most the seconds that clock ran in the play, and 2 for the whole seconds of the sync and the server;
        // it is late by no more than the play's wall seconds: that clock does not fall behind the wall clock (a frame ~1 ms).
        double span = Status.playerState.SpTime - Player.SpBaseTime;
        Assert.InRange((Ralnezo.RalnezoLocalNotification.Pending[7].Key - before).TotalSeconds, span - (Time.realtimeSinceStartup - clock) - 2,
            span + (DateTime.Now - before).TotalSeconds);
        int jewel = Player.Jewel;
        // The heal button is marked obsolete in the code, but the scene still wires it.
        Tap("SelRhythm:MenuCommonDisp.OnClickShopBtn", "ShopAllTop:ShopAllTopController.OnClickHealAp");
        Assert.Contains("夢石10個を使用してAPを全回復しますか?", Screen);
        Tap("ShopAllTop:@ShopAllTopController/DialogBuilder/DecideBtnBase");
        Assert.Contains("ＡＰ：18→[1e8c1e]40\\n[3c2814]夢石：" + jewel + "個→[c81e1e]" + (jewel - 10) + "個", Screen);
        Assert.Equal((40, jewel - 10), (Player.SpBase, Player.Jewel));
        Assert.Empty(Ralnezo.RalnezoLocalNotification.Pending);
    }

    // The debug scenes, each started on its own in a new program: the common menu test shows the header of the player its test
    // login made and its title; the premium dialog test logs in the same way and its dialog shows the offer.
    [Fact]
    public void DebugScenes_MenuCommonDispTestAndPremiumDlgTest()
    {
        Assert.True(StartAlone("MenuCommonDispTest", () => Screen.Contains("TitleLabel: label \"MenuCommonDispTest\"")), Screen);
        Assert.Contains("StoneBase/LabelSt: label \"" + Player.Jewel + "\"", Screen);
        Assert.True(StartAlone("PremiumDlgTest", () => Screen.Contains("BannerTex: texture membership_pack_01")), Screen);
    }

    // A debug scene started alone until it is up. Its controller's master requests run beside its data requests, and a card read
    // before its skill's master has arrived stops the scene at the code's own assertion dialog (the program's race, on a device
    // that holds no masters yet): the developer then starts it again.
    bool StartAlone(string scene, Func<bool> up)
    {
        for (int i = 0; i < 5; i++)
        {
            Scenes.NewProgram("shoptests");
            Application.LoadLevel(scene);
            if (Scenes.RunUntil(() => up() || SystemDialogController.GetInstance().title == "Assertion", 60) && up()) return true;
        }
        return false;
    }

    // The jewel shop opened from the shop top, a pack chosen, and the age picker's year list dragged by a finger from its
    // default 1980 to the birth year (a row is 43 high) and confirmed; the age dialogs' closing tweens call the shop as the
    // scene wires them. Then the pack is chosen again.
    void BuyJewels(int pack, int year = 1980)
    {
        string buy = "ShopAllTop:JewelDialogCtrl.OnClickBuy@ItemBase" + pack + "/BuyBtn" + pack;
        Tap("ShopAllTop:ShopAllTopController.OnClickOpenJewelShop", buy, "ShopAllTop:Pointer=0,0", "ShopAllTop:YearPanel/UIScrollView.Press=True",
            "ShopAllTop:Pointer=0," + (year - 1980) * 43, "ShopAllTop:YearPanel/UIScrollView.Press=False", "ShopAllTop:AgeCheckDialog2Ctrl.OnClickBtnDecide", "ShopAllTop:ShopDialogCtrl.OnFinishedAgeCheck");
        Assert.Contains(year + "年　1月", Screen);
        Tap("ShopAllTop:AgeCheckInfoDialogCtrl.OnClickDecide", "ShopAllTop:ShopDialogCtrl.OnFinishedAgeCheckInfo", buy);
    }

    [Fact]
    public void JewelPurchase_AsksTheAgeFirst_ThenFailsUnpaid_AndCancelsTheOrder()
    {
        Start();
        BuyJewels(0);
        Assert.Contains("夢石の購入に失敗しました。", Screen);
        Tap("ShopAllTop:ShopInfoPanelCtrl.OnClickDecide");
        Assert.Equal(new[] { 101 }, Player.CanceledOrders);
        Assert.Equal((50, 0), (Player.JewelFree, Player.JewelBuy));
        Assert.Equal(50, Status.playerState.jewel);
        Assert.False(GameObject.Find("MenuCommonDisp").transform.Find("ShopDialog").gameObject.activeSelf);
    }

    // A 10-year-old's birth year taken by the picker: the 9800 yen pack is over their monthly limit, so the code's own
    // limit message shows and the order is cancelled (over 20, the default 1980 above, no limit message: it fails unpaid).
    [Fact]
    public void AgeLimit_ABirthYearDraggedOnThePicker_UnderThirteenShowsTheLimit()
    {
        Start();
        BuyJewels(2, DateTime.Today.Year - 10);
        Assert.Contains("1ヶ月あたりの限度額は13歳未満が5000円", Screen);
        Tap("ShopAllTop:ShopInfoPanelCtrl.OnClickDecide");
        Assert.Equal(new[] { 103 }, Player.CanceledOrders);
    }

    [Fact]
    public void JewelPurchase_Paid_SendsTheReceipt_AndTheServerAddsTheJewels()
    {
        Purchase.TestOnlySetPaid(true);
        try
        {
            Start();
            BuyJewels(1);
            // The receipt goes to the server outside RequestManager, so the screen settles before its answer.
            Assert.True(Scenes.RunUntil(() => Screen.Contains("夢石の購入が完了しました。"), 10));
        }
        finally { Purchase.TestOnlySetPaid(false); }
        // The 980 yen pack: 500 paid jewels and 50 free ones as its bonus.
        Assert.Equal((100, 500), (Player.JewelFree, Player.JewelBuy));
        Assert.Equal((600, 500), (Status.playerState.jewel, Status.playerState.jewelBuy));
        Tap("ShopAllTop:ShopInfoPanelCtrl.OnClickDecide");
        Assert.False(GameObject.Find("MenuCommonDisp").transform.Find("ShopDialog").gameObject.activeSelf);
        Assert.Empty(Player.CanceledOrders);
        Assert.Null(Purchase.getTransaction());
    }
}
