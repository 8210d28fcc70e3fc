// Musicals from the start (Boot -> Home -> the footer's musical button) through a user's taps against the server stand-in:
// choosing one in SelRhythm (its CPKs downloaded, a guest, a team), performing it in Rhythm to its result, the tap
// mini-game; and the rules they rest on: the judge, score and combo of hits and misses, the AP check and its heal.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GameServer;
using Rhythm;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MusicalTests : IDisposable
{
    readonly List<string> scenes = new List<string>();
    readonly List<string> served = new List<string>();
    readonly Action<string> onLoad;
    readonly Server server = Server.Start(0);
    int loadsAtTap;

    // The taps a user makes: the footer's musical button; a part of the first musical (its CPKs are downloaded first, which
    // reloads the screen); the guest; the team's start.
    static readonly string[] ToSelRhythm = { "Home:MenuCommonDisp.OnClickMusicSel" };
    const string Part = "SelRhythm:SelRhythmMusicalController.ButtonDecideMusical@SpritePartPanel0";
    static readonly string[] Download = { Part, "SelRhythm:SimpleDialogCtrl.OnClickButton=1", "SelRhythm:SelMusicalManager.StartDownload",
        "SelRhythm:SelMusicalManager.FinishDownload", ">SelRhythm" };
    const string Guest = "SelRhythm:SelRhythmFriendContoroller.ButtonDecideFriend@SelFriendList/Scroll View/m_FriendPanel(Clone)/ButtonFriend";
    const string Start = "SelRhythm:SelRhythmCastingController.ButtonDecideCasting";
    // NORMAL's full part (20 AP; the part panels run Part A..C, then the full part).
    static readonly string[] FullNormal = { "SelRhythm:SelRhythmMusicalController.ButtonChangeDifficulty", "SelRhythm:SelRhythmMusicalController.ButtonDecideMusical@SpritePartPanel3" };

    public MusicalTests()
    {
        Scenes.NewProgram("musicaltests");
        Singleton<RhythmRamData>.Destroy();
        Singleton<RhythmTestData>.Destroy();
        SelRhythmMusicalController.isTapGame = false;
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

    User Player => server.World.Users.BySid(Singleton<UserStatus>.GetInstance().sKey.sid);
    static string Screen => string.Join("\n", SceneHost.Screen());
    bool Served(string api) { lock (served) return served.Contains(api); }
    static void Shows(params string[] lines) { foreach (string line in lines) Assert.True(Scenes.RunUntil(() => Screen.Contains(line), 60), "not shown: " + line + "\n" + Screen); }
    static void Frame() { Engine.RunFrame(); Thread.Sleep(1); }

    // From the start to Home, then each tap once its scene is ready, as the host runs them (">Scene": the last tap loaded its
    // scene anew); returns the screen once the scene that the last leads to (end) is ready.
    string Run(string end, params string[] taps)
    {
        if (scenes.Count == 0) Application.LoadLevel("Boot");
        foreach (string tap in taps)
        {
            if (tap.StartsWith(">")) { Assert.True(Scenes.RunUntil(() => scenes.Count > loadsAtTap, 60)); continue; }
            string scene = tap.Split(':')[0];
            Assert.True(SceneHost.RunUntilReady(scene, () => true, Frame, 60), "not ready: " + scene + " after " + string.Join(",", scenes));
            loadsAtTap = scenes.Count;
            string failed;
            while ((failed = SceneHost.Tap(tap, Frame)) != null && failed.Contains(SceneHost.NotActive)) Assert.True(SceneHost.RunUntilReady(scene, () => true, Frame, 60), failed);
            Assert.Null(failed);
        }
        Assert.True(SceneHost.RunUntilReady(end, () => true, Frame, 60), "not ready: " + end);
        return Screen;
    }

    // Another player: the program started to Home on a device of its own; then a new device, the player's, is started.
    User OtherDevice()
    {
        Application.LoadLevel("Boot");
        Assert.True(SceneHost.RunUntilReady("Home", () => true, Frame, 60), "Home not reached: " + string.Join(",", scenes));
        User other = Player;
        Scenes.NewProgram("musicaltests");
        scenes.Clear();
        return other;
    }

    // Taps through the result screens (a touch anywhere, the guest's friend request declined, the tips) back to SelRhythm.
    string Result(string scene) => Run("SelRhythm", scene + ":TOUCH*40", scene + ":RhythmGuiRequestFriendController.OnClickCancel*3", scene + ":TipsController.OnClick*");

    [Fact]
    public void ChoosingAMusicalListsItsPartsAndGuests_AndStartingSpendsItsAp()
    {
        User other = OtherDevice();
        string screen = Run("SelRhythm", ToSelRhythm);
        Assert.Contains("LabelSubBarTitleB: label \"Daybreak\"", screen);
        Assert.Contains("LabelCurrentTitle: label \"Overture\"", screen);
        Assert.Contains("SpritePartPanel0/SpritePartPanel/LabelAP: label \"AP:4\"", screen);
        Assert.Contains("SpritePartPanel3/SpritePartPanel/LabelAP: label \"AP:10\"", screen);
        screen = Run("SelRhythm", Download.Append(Part).ToArray());
        Assert.Contains("m_FriendPanel(Clone)/ButtonFriend/SpriteBasePanel/LabelFriendRank: label \"" + other.Level + "\"", screen);
        Assert.Contains("m_FriendPanel(Clone)/ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/SpriteMainCharaIcon: texture card_s_" + other.Card(other.LeaderCard).MstId, screen);
        Assert.Contains("SpriteMusicalTitle/_SpriteBase/LabelPart: label \"Part A\"", screen);
        User u = Player;
        int sp = u.Sp(Api.Now());
        Run("Rhythm", Guest, Start);
        Assert.Equal(100112, Singleton<RhythmRamData>.GetInstance().playMusicalId);         // Overture (1001), EASY (1), Part A (2)
        Assert.True(Scenes.RunUntil(() => Served("musical/spend_by_musical")));
        Assert.Equal(sp - 4, u.Sp(Api.Now()));                                              // its AP, as the part showed
    }

    // With no touches every note is missed: the team's toughness runs out, the play continues for the retry's jewels, and
    // the finish sends no score and no combo; the result shows the experience the server gave.
    [Fact]
    public void AMusicalPlayedWithoutTouchesMissesEveryNote_RetriesForJewels_AndShowsTheResult()
    {
        Run("SelRhythm", ToSelRhythm.Concat(Download).Append("SelRhythm:SelRhythmMusicalController.ButtonChangeDifficulty").Append(Part)
            .Append(Guest).Append(Start).ToArray());
        User u = Player;
        int jewels = u.Jewel, exp = u.Exp;
        Assert.True(Scenes.RunUntil(() => Screen.Contains("label \"コンティニュー\""), 120));
        Run("Rhythm", "Rhythm:DialogPanelSimple/Dialog/SimpleDialogCtrl.OnClickButton=1");
        Assert.True(Scenes.RunUntil(() => Served("musical/finish_by_musical"), 120));
        Assert.True(Served("musical/retry_by_musical"));
        Assert.Equal(jewels - 5, u.Jewel);
        Assert.Equal(exp + 20, u.Exp);
        Assert.Equal(1, u.Counts[MissionApi.Musical]);
        Shows("ResultGui/SpritePanelScore/LabelScore: label \"0\"", "ResultGui/SpritePanelScore/LabelCombo: label \"0/12\"",  // the part's chart: 12 notes
            "ResultGui/SpritePanelExp/LabelGetExp: label \"+20\"");
        Assert.Equal(0, u.Items.GetValueOrDefault(Content.GachaTicket));
        Result("Rhythm");
        Assert.Equal("SelRhythm", Application.loadedLevelName);
    }

    // Auto-play (the rhythm test option) hits every note on time: each is judged best, the combo runs through the part, and
    // the score reaches rank S, whose rewards and the main quest's reach the player.
    [Fact]
    public void AutoPlayHitsEveryNote_TheComboAndScoreReachRankS_AndItsRewardsArrive()
    {
        Singleton<RhythmTestData>.GetInstance().autoPlay = true;
        Run("Rhythm", ToSelRhythm.Concat(Download).Append(Part).Append(Guest).Append(Start).ToArray());
        Assert.True(Scenes.RunUntil(() => Served("musical/finish_by_musical"), 120));
        User u = Player;
        Shows("ResultGui/SpritePanelScore/LabelCombo: label \"6/6\"", "ContainerRankCounter/SpriteRank0/LabelRank: label \"6\"",       // the part's chart: 6 notes
            "ResultGui/SpritePanelScore/SpriteRank/SpriteRank: sprite rank_s");
        Assert.True(u.Items.GetValueOrDefault(Content.GachaTicket) >= 1);                    // the rank S reward (a combo's may add more)
        Assert.Contains(u.Box, p => p.AssetId == Content.JewelFree && p.Num == 10);
        Assert.Equal(PlayerData.MainQuestInfo.RewardType.PRESENT_ASSET_ITEM, Singleton<UserStatus>.GetInstance().mainQuestClearInfoList[0].rewardType);
        Result("Rhythm");
    }

    // The judge of a tap by its lag from the line, and the combo's score ratio, as the shipped settings give them.
    [Fact]
    public void ShippedJudgeSettings_GradeALagAndRaiseTheComboRatio()
    {
        ConfigData.Create((System.Collections.Hashtable)Dorbetor.NewJSON.JsonDecode(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "CriSound/Config.json"))));
        var c = ConfigData.GetInstance();
        Assert.Equal(MusicalData.NoteResult.BRAVO, c.lag2result(-50));
        Assert.Equal(MusicalData.NoteResult.GREAT, c.lag2result(100));
        Assert.Equal(MusicalData.NoteResult.BAD, c.lag2result(-200));
        Assert.Equal(MusicalData.NoteResult.BOO, c.lag2result(201));
        Assert.Equal(100, c.ComboNum2Ratio(49));
        Assert.Equal(110, c.ComboNum2Ratio(50));
    }

    // Too little AP (a play has spent 4 of the 22; NORMAL's full part asks 20, within the max): the code's own offer to heal
    // with jewels; taken, the server spends them and adds a full AP, and the part goes on.
    [Fact]
    public void TooLittleAp_OffersAHealForJewels_WhichFillsApAndGoesOn()
    {
        Run("Rhythm", ToSelRhythm.Concat(Download).Append(Part).Append(Guest).Append(Start).ToArray());
        Result("Rhythm");
        User u = Player;
        int sp = u.Sp(Api.Now()), jewels = u.Jewel;
        string screen = Run("SelRhythm", FullNormal);
        Assert.Contains("label \"ＡＰが不足しています\"", screen);
        Assert.Contains("夢石を[d22882]10個", screen);
        Assert.DoesNotContain("夢石を購入しますか", screen);
        screen = Run("SelRhythm", "SelRhythm:SimpleDialogCtrl.OnClickButton=1");
        Assert.True(Served("user_data/heal_stamina"));
        Assert.Contains("ＡＰ：" + sp + "→[1e8c1e]" + (sp + u.SpMax) + "[3c2814]\\n夢石：" + jewels + "個→[c81e1e]" + (jewels - 10) + "個", screen);
        Assert.Equal((sp + u.SpMax, jewels - 10), (u.Sp(Api.Now()), u.Jewel));
        Assert.Contains("SpriteMusicalTitle/_SpriteBase/LabelPart: label \"Full\"", Run("SelRhythm", "SelRhythm:SimpleDialogCtrl.OnClickButton=0"));
    }

    // Too few jewels to heal (spent on the card box in the shop, ten a time): the code's own refusal offers the shop instead;
    // nothing is healed or spent.
    [Fact]
    public void TooLittleApAndTooFewJewels_OffersTheShop_AndHealsNothing()
    {
        var expand = new[] { "ShopAllTop:ShopAllTopController.OnClickAppendCardBox", "ShopAllTop:@ShopAllTopController/ExpandCardBoxDialog/_btnExpand" };
        Run("ShopAllTop", Enumerable.Repeat(expand, 5).SelectMany(t => t).Prepend("Home:MenuCommonDisp.OnClickShopBtn").ToArray());
        Run("Rhythm", Download.Prepend("ShopAllTop:MenuCommonDisp.OnClickMusicSel").Append(Part).Append(Guest).Append(Start).ToArray());
        Result("Rhythm");
        User u = Player;
        int sp = u.Sp(Api.Now()), jewels = u.Jewel;
        string screen = Run("SelRhythm", FullNormal);
        Assert.Contains("夢石を購入しますか？\\n\\n所持夢石：[d22882]" + jewels + "個", screen);
        Assert.Contains("label \"購入する\"", screen);
        Run("SelRhythm", "SelRhythm:SimpleDialogCtrl.OnClickButton=1");
        Assert.False(Served("user_data/heal_stamina"));
        Assert.Equal((sp, jewels), (u.Sp(Api.Now()), u.Jewel));
    }

    // The tap mini-game: its button on a full part, its mini tutorial closed, the team; AP for the tap game is spent, five
    // counted taps on the idols end it, its rewards are drawn by the server and shown, and it is finished.
    [Fact]
    public void TheTapGameSpendsAp_CountsFiveTapsOnTheIdols_AndShowsItsRewards()
    {
        Run("TapGame", ToSelRhythm.Concat(Download).Concat(new[] { "SelRhythm:SelRhythmMusicalController.ButtonTapGame@ButtonTapGame",
            "SelRhythm:SelMusicalManager/MiniTutorialCtrl/MiniTutorialCtrl.OnFinishedClose@DialogScrollPanel/DialogBase(Clone)", Start }).ToArray());
        User u = Player;
        Assert.True(Scenes.RunUntil(() => Served("tap_game/spend_by_tap_game")));
        Assert.Equal(u.SpMax - 10, u.Sp(Api.Now()));                                       // the full part's AP
        // An idol takes a tap again four seconds (of the clock) after the last: tap once a second for 22 seconds.
        Assert.Null(SceneHost.Tap("TapGame:TapGameController.OnTap*22", () => { Engine.RunFrame(); Thread.Sleep(20); }));
        Assert.True(Scenes.RunUntil(() => Served("tap_game/finish_by_tap_game"), 60));
        var drawn = Singleton<UserStatus>.GetInstance().tapGameData.GetTapGameRewardList();
        Run("TapGame", "TapGame:TOUCH*30", "TapGame:RhythmController/SimpleDialogCtrl/SimpleDialogCtrl.OnClickButton=0*3");
        Shows("RewardGui/SpriteRankRewards/SpriteRankReward0/LabelInfo: label \"");
        Assert.NotEmpty(drawn);
        Run("SelRhythm", "TapGame:TOUCH*5", "TapGame:TipsController.OnClick*");
    }
}
