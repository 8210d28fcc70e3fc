// The shop, purchase, premium, item-use and option jobs and the outside services (web view, invite, campaign link, offer
// wall, push), run from the start (Boot -> Title -> Home) through the taps a user's touches make, against the server
// stand-in; and the rules they rest on.
using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ShopTests : IDisposable
{
    readonly Server server = Server.Start(0);
    readonly Action<string> onLoad;

    public ShopTests()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "shoptests-" + Guid.NewGuid().ToString("N"));
        PreviewLabs.PlayerPrefs.DeleteAll();
        Engine.Reset();
        Boot.Reboot();
        Boot.uuid = string.Empty;
        Singleton<UserStatus>.Destroy();
        Singleton<MasterStatus>.Destroy();
        Engine.TimeStep = 0.02f;
        onLoad = scene => Scenes.AddController(scene, server.Port);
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

    // From the start to Home, then each tap once its scene is ready, as the host runs them.
    void Start(params string[] taps)
    {
        Application.LoadLevel("Boot");
        Tap(taps.Prepend("Home:MenuCommonDisp.OnClickShopBtn").ToArray());
    }

    static void Tap(params string[] taps)
    {
        foreach (string tap in taps)
        {
            Assert.True(SceneHost.RunUntilReady(tap.Split(':')[0], () => true, Engine.RunFrame, 60), "not ready for " + tap + " in " + Application.loadedLevelName);
            Assert.Null(SceneHost.Tap(tap));
        }
        SceneHost.RunUntilReady(null, () => true, Engine.RunFrame, 10);
    }

    static string Screen => string.Join("\n", SceneHost.Screen());

    // The jewel shop opened from the shop top, a pack chosen, and the age picker's default (1980/1) confirmed; the age
    // dialogs' closing tweens call the shop as the scene wires them. Then the pack is chosen again.
    static void BuyJewels(int pack)
    {
        string buy = "ShopAllTop:JewelDialogCtrl.OnClickBuy@ItemBase" + pack + "/BuyBtn" + pack;
        Tap("ShopAllTop:ShopAllTopController.OnClickOpenJewelShop", buy, "ShopAllTop:AgeCheckDialog2Ctrl.OnClickBtnDecide", "ShopAllTop:ShopDialogCtrl.OnFinishedAgeCheck");
        Assert.Contains("1980年　1月", Screen);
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
