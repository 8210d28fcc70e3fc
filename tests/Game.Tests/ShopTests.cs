// The shop, purchase, premium, item-use and option jobs and the outside services (web view, invite, campaign link, offer
// wall, push), run from the start (Boot -> Title -> Home) through the taps a user's touches make, against the server
// stand-in; and the rules they rest on.
using System;
using System.IO;
using System.Linq;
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

    // From the start to Home (then the server may change the player, as play elsewhere would), then the shop top.
    void Start(Action<User> before = null)
    {
        Application.LoadLevel("Boot");
        Assert.True(SceneHost.RunUntilReady("Home", () => true, Engine.RunFrame, 60), "Home not reached: " + Application.loadedLevelName);
        before?.Invoke(Player);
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

    static bool Shown(string path) => GameObject.Find(path) != null;

    [Fact]
    public void ShopTop_ShowsTheShopsAndSales_ExpandsTheCardBox_HealsAp_AndLoadsTheGoodsShop()
    {
        Start(u => u.SpBase = 2);
        Assert.Equal(2, Status.GetItemShopList(ItemShopData.ShopType.BADGE).Count);
        Assert.True(Shown("ShopAllTopController/sceneMain/MainPanel/ItemShopBtn/ButtonImage/SaleSpr"));
        Assert.Equal(NewsApi.PremiumNews, Status.playerState.premiumData.premiumInfoId);
        Assert.Contains("ショップ", Screen);

        Tap("ShopAllTop:ShopAllTopController.OnClickAppendCardBox", "ShopAllTop:@ShopAllTopController/ExpandCardBoxDialog/_btnExpand");
        Assert.Contains("キャスト所持枠数：100→[1e8c1e]105", Screen);
        Assert.Equal((ShopApi.CardBoxStep, Content.StartJewel - ShopApi.CardBoxPrice), (Player.CardAdd, Player.Jewel));
        Assert.Equal(Content.CardMax + ShopApi.CardBoxStep, Status.playerState.CardMax);

        // The heal button is marked obsolete in the code, but the scene still wires it.
        Tap("ShopAllTop:ShopAllTopController.OnClickHealAp", "ShopAllTop:@ShopAllTopController/DialogBuilder/DecideBtnBase");
        int max = Player.SpMax;
        Assert.Contains("ＡＰ：2→[1e8c1e]" + (2 + max), Screen);
        Assert.Equal((2 + max, 40 - UserApi.HealJewel), (Player.Sp(Api.Now()), Player.Jewel));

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
        Assert.Equal((Content.StartJewel - 5, 1, 1), (Player.Jewel, Player.Items[Content.HealItem], Player.ShopBought[1]));
        Assert.Equal(1, Status.GetItemStockNumByMstId(Content.HealItem));
        Assert.Contains("0_ItemFrameBase(Clone)/RestNumBase/RestNumLabel: label \"4\"", Screen);
    }

    // Too few jewels or badges: the code's own shortage dialog or a disabled button, and nothing is taken. A line's
    // limit: the bought-out line's button is disabled, and the server refuses one more.
    [Fact]
    public void ItemShop_PriceAndStockCheck()
    {
        Start(u => u.JewelFree = 24);
        Tap("ShopAllTop:ShopAllTopController.OnClickItemShop", "ItemShop:ItemShopMainBaseMain.OnClickChangeItem@ListBase/BaseFrame/ClipPanel/1_ItemFrameBase(Clone)/BuyBtn/ButtonImage");
        Assert.Contains("このアイテムは有償夢石で購入できます", Screen);
        Tap("ItemShop:JewelBuyCheckDialog/CommonDialogCtrl.OnClickBtn@CancelBtn", "ItemShop:ItemShopMainBaseMain.OnClickChangeItem@ListBase/BaseFrame/ClipPanel/2_ItemFrameBase(Clone)/BuyBtn/ButtonImage",
            "ItemShop:ChangeCheckDialog/CommonDialogCtrl.OnClickBtn@DecideBtn");
        Assert.Equal((4, 1), (Player.Jewel, Player.ShopBought[3]));
        Assert.Contains("2_ItemFrameBase(Clone)/BuyBtn/ButtonImage: sprite layout_button_black", Screen);
        Tap("ItemShop:ItemShopMainBaseMain.OnClickChangeItem@ListBase/BaseFrame/ClipPanel/0_ItemFrameBase(Clone)/BuyBtn/ButtonImage");
        Assert.Contains("夢石が足りません", Screen);
        Tap("ItemShop:JewelBuyCheckDialog/CommonDialogCtrl.OnClickBtn@CancelBtn");
        Assert.Equal((4, 1), (Player.Jewel, Player.ShopBought.Count));

        MonoSingleton<RequestManager>.GetInstance().RequestOrderBuyItemShopItem(3);
        Assert.True(Scenes.RunUntil(() => SystemDialogController.GetInstance().IsActiveDialog(), 10));
        Assert.Equal("売り切れ", SystemDialogController.GetInstance().title);
        SystemDialogController.GetInstance().OnClickBtn(0);
        Assert.Equal(1, Player.ShopBought[3]);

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
    // and after; the part then goes on.
    [Fact]
    public void ItemUse_FromSelRhythm_HealItemRaisesApAndItsCountFalls()
    {
        Start(u => { u.SpBase = 2; u.SpBaseTime = Api.Now(); });
        int heal = Content.Items.First(i => i.id == Content.HealItem).value;
        Tap("ShopAllTop:ShopAllTopController.OnClickItemShop", "ItemShop:ItemShopMainBaseMain.OnClickChangeItem@ListBase/BaseFrame/ClipPanel/0_ItemFrameBase(Clone)/BuyBtn/ButtonImage",
            "ItemShop:ChangeCheckDialog/CommonDialogCtrl.OnClickBtn@DecideBtn", "ItemShop:MenuCommonDisp.OnClickMusicSel", MusicalPart, "SelRhythm:SimpleDialogCtrl.OnClickButton=1",
            "SelRhythm:SelMusicalManager.StartDownload", "SelRhythm:SelMusicalManager.FinishDownload", ">SelRhythm", MusicalPart);
        Assert.Contains("AP回復薬で回復する", Screen);
        Tap("SelRhythm:SimpleDialogCtrl.OnClickButton=1");
        Assert.Contains("ItemContentsBase(Clone)/NameLabel: label \"Stamina Drink\"", Screen);
        Tap("SelRhythm:ItemUseDialogCtrl.OnClickUse@DialogPanel/InfoDialogBase/ScrollPanel/ItemContentsBase(Clone)/UseBtn_0/ButtonImage");
        Assert.Contains("ＡＰ：2→[F08C00]" + (2 + heal), Screen);
        Assert.Contains("Stamina Drink：1→[47A8EA]0", Screen);
        Assert.Equal((2 + heal, 0), (Player.Sp(Api.Now()), Player.Items[Content.HealItem]));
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

    // Home's notice button opens the news page in the web view: the server's page makes it ready. With the session gone
    // (another device logged in) the page is refused, and the view shows its error title with the HTTP status.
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
        server.World.Users.Login(Player.Uuid);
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

    // Push approval and the device token run where the code calls them (the tutorial-skip runner); the local "AP
    // recovered" notice is set for the moment the server's recovery time gives, and a heal that fills AP clears it.
    [Fact]
    public void Push_ApprovedAndRegistered_ApNoticeAtTheRecoveryTime_ClearedByAFullHeal()
    {
        Application.LoadLevel("TutorialSkip");
        Assert.True(SceneHost.RunUntilReady("Home", () => true, Engine.RunFrame, 60));
        Assert.True(pNoteSupport.CheckPushStatus(pNoteSupport.STATUS.REGIST));

        Player.SpBase = 0;
        Player.SpBaseTime = Api.Now();
        var rm = MonoSingleton<RequestManager>.GetInstance();
        rm.RequestPlayerState(true);
        Assert.True(Scenes.RunUntil(() => !rm.GetIsRequesting()));
        pNoteSupport.localSetMessageTheatreAP(Status.playerState.SpTime);
        var due = Ralnezo.RalnezoLocalNotification.Pending[7].Key;
        Assert.Equal(Player.SpBaseTime + Player.SpMax * Content.StaminaHealSec, Status.playerState.SpTime);
        Assert.InRange((due - DateTime.Now).TotalSeconds, Status.playerState.SpTime - Status.playerBasic.now() - 2, Status.playerState.SpTime - Status.playerBasic.now());
        rm.RequestOrderHealStamina();
        Assert.True(Scenes.RunUntil(() => !rm.GetIsRequesting()));
        Assert.Empty(Ralnezo.RalnezoLocalNotification.Pending);
        // The program ends here: the flag the runner left for its next title does not outlive it.
        typeof(TitleController).GetField("s_isSkipTitleMain", Static).SetValue(null, false);
    }

    // The debug scenes, started on their own: the common menu test shows the header of the player its test login made and
    // its title; the premium dialog test, started alone in a new program, logs in the same way and its dialog shows the offer.
    [Fact]
    public void DebugScenes_MenuCommonDispTestAndPremiumDlgTest()
    {
        Application.LoadLevel("MenuCommonDispTest");
        Assert.True(SceneHost.RunUntilReady("MenuCommonDispTest", () => true, Engine.RunFrame, 60));
        Assert.Contains("TitleLabel: label \"MenuCommonDispTest\"", Screen);
        Assert.Contains("StoneBase/LabelSt: label \"" + Player.Jewel + "\"", Screen);
        Scenes.NewProgram("shoptests");
        Application.LoadLevel("PremiumDlgTest");
        Assert.True(Scenes.RunUntil(() => Screen.Contains("BannerTex: texture membership_pack_01"), 20));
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
        Assert.Equal(new[] { ShopApi.Packs[0].id }, Player.CanceledOrders);
        Assert.Equal((Content.StartJewel, 0), (Player.JewelFree, Player.JewelBuy));
        Assert.Equal(Content.StartJewel, Status.playerState.jewel);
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
        Assert.Equal(new[] { ShopApi.Packs[2].id }, Player.CanceledOrders);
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
        var pack = ShopApi.Packs[1];
        Assert.Equal((Content.StartJewel + pack.bonus, pack.jewels), (Player.JewelFree, Player.JewelBuy));
        Assert.Equal((Player.Jewel, pack.jewels), (Status.playerState.jewel, Status.playerState.jewelBuy));
        Tap("ShopAllTop:ShopInfoPanelCtrl.OnClickDecide");
        Assert.False(GameObject.Find("MenuCommonDisp").transform.Find("ShopDialog").gameObject.activeSelf);
        Assert.Empty(Player.CanceledOrders);
        Assert.Null(Purchase.getTransaction());
    }
}
