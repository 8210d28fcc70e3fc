// The start of the game (PreBoot -> Boot -> Title -> Home) against the server stand-in, and the rules it rests on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit runs the classes of one collection one after another, which these tests need because they
/// share Engine's statics, its SceneLoaded event and the game's singletons with the other classes
/// in "Engine".
/// </summary>
[Collection("Engine")]
public class BootTests : IDisposable
{
    /// <summary>
    /// Names of the scenes in the order they loaded; tests compare the whole sequence, so an extra
    /// or missing load fails them.
    /// </summary>
    readonly List<string> scenes = new List<string>();
    /// <summary>
    /// Kept in a field so Dispose can remove the same delegate instance; a new lambda there would
    /// remove nothing.
    /// </summary>
    readonly Action<string> onLoad;
    /// <summary>
    /// Read by onLoad when each scene loads, so a test sets it before its first scene; the
    /// server-down test holds the port of a server it has already stopped.
    /// </summary>
    int port;

    public BootTests()
    {
        // A new directory under the temp path for each test instance, so files saved by one test
        // are not there for the next.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "boottests-" + Guid.NewGuid().ToString("N"));
        PreviewLabs.PlayerPrefs.DeleteAll();
        NewProgram();
        Engine.TimeStep = 0.02f;
        // Each loaded scene is recorded, then given its controller for the port current at that
        // moment.
        onLoad = scene => { scenes.Add(scene); Scenes.AddController(scene, port); };
        Engine.SceneLoaded += onLoad;
    }

    public void Dispose()
    {
        // Unsubscribed before the reset so a later test's loads are not added to this instance's
        // list.
        Engine.SceneLoaded -= onLoad;
        Engine.Reset();
    }

    // A fresh start of the program: no objects, and the game's static state as a new process has it.
    void NewProgram()
    {
        // The singletons are destroyed so the next start fills UserStatus and MasterStatus from
        // the server again; the list is cleared so a second start's scenes are compared on their
        // own.
        Engine.Reset();
        Boot.Reboot();
        Boot.uuid = string.Empty;
        Singleton<UserStatus>.Destroy();
        Singleton<MasterStatus>.Destroy();
        scenes.Clear();
    }

    void StartPreBoot()
    {
        // Unity defers Awake and OnEnable on an inactive object until it is activated, so PreBoot
        // only starts once its private fields are set.
        var go = new GameObject("PreBoot");
        go.SetActive(false);
        var preBoot = go.AddComponent<PreBoot>();
        Wire(preBoot, "_permissionHelper", go.AddComponent<PermissionHelperPlugin>());
        Wire(preBoot, "_permissionDenyDialogCtrl", new GameObject("PermissionDenyDialog").AddComponent<CommonDialogCtrl>());
        go.SetActive(true);
    }

    /// <summary>
    /// GetField returns null for a name that is not there, so a renamed field fails the test with a
    /// NullReferenceException.
    /// </summary>
    static void Wire(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    static SystemDialogController Dialog => SystemDialogController.GetInstance();

    /// <summary>
    /// Boot's private static login callback is called directly, with the reply and code a login
    /// would hand it.
    /// </summary>
    static void LoginCb(Ralnezo.CmnAccount.RetMes mes, Ralnezo.CmnAccount acc, int code) =>
        typeof(Boot).GetMethod("LoginCb", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { mes, acc, code });

    [Fact]
    public void Start_CreatesAnAccountAndReachesHome_NextStartLogsInWithTheSavedUuid()
    {
        using (var server = Server.Start(0))
        {
            port = server.Port;
            StartPreBoot();
            // PreBoot is built here rather than loaded, so the first recorded scene is Boot.
            Assert.True(Scenes.RunUntil(() => scenes.Contains("Home")), "Home not reached: " + string.Join(",", scenes));
            Assert.Equal(new[] { "Boot", "Title", "Home" }, scenes);
            string uuid = PlayerPrefs.GetString("GaiaUserUUID");
            Assert.False(string.IsNullOrEmpty(uuid));
            // The account the server holds for the client's sid must carry the uuid the device
            // saved.
            var created = server.World.Users.BySid(Singleton<UserStatus>.GetInstance().sKey.sid);
            Assert.Equal(uuid, created.Uuid);
            Assert.True(created.Created);
            Assert.NotNull(Singleton<UserStatus>.GetInstance().playerBasic);
            Assert.NotEmpty(Singleton<MasterStatus>.GetInstance().versionMasterList);

            // A second start in the same process against the same server: it must log in to the
            // same user object, not create another.
            NewProgram();
            StartPreBoot();
            Assert.True(Scenes.RunUntil(() => scenes.Contains("Home")), "Home not reached: " + string.Join(",", scenes));
            Assert.Equal(uuid, PlayerPrefs.GetString("GaiaUserUUID"));
            var loggedIn = server.World.Users.BySid(Singleton<UserStatus>.GetInstance().sKey.sid);
            Assert.Same(created, loggedIn);
            Assert.True(Boot.isDoneLogin());
        }
    }

    [Fact]
    public void Security_RoundTripsAndWritesUrlPathText()
    {
        // A slash and a plus, quotes, a newline, non-ASCII text and a number beyond the int range
        // all have to survive the round trip.
        string json = Dorbetor.NewJSON.JsonEncode(new System.Collections.Hashtable { { "sid", "ab/c+d" }, { "name", "夢色 \"cast\"\n" }, { "n", 12345678901L } });
        foreach (var mode in new[] { Ralnezo.Security.Mode.X_OR, Ralnezo.Security.Mode.RSA })
        {
            string cipher = Ralnezo.Security.encrypt(mode, json);
            // Only letters, digits, '_' and '-', so the cipher can go into a URL path as it is.
            Assert.Matches("^[A-Za-z0-9_-]+$", cipher);
            Assert.DoesNotContain("sid", cipher);
            Assert.Equal(json, Ralnezo.Security.decrypt(mode, cipher, null));
        }
        // RSA takes a receipt longer than one key block.
        string receipt = new string('r', 2000);
        Assert.Equal(receipt, Ralnezo.Security.decrypt(Ralnezo.Security.Mode.RSA, Ralnezo.Security.encrypt(Ralnezo.Security.Mode.RSA, receipt), null));
        // A reply that is not in the encoding decodes to nothing, so Rpc keeps its defaults.
        Assert.Null(Ralnezo.Security.decrypt(Ralnezo.Security.Mode.X_OR, "<html>503</html>", null));
        var rpc = new Ralnezo.Rpc<PlayerData.Basic, RequestManager.ErrorResponse>(Ralnezo.Security.Mode.X_OR, "<html>503</html>");
        Assert.Null(rpc.data);
        Assert.Null(rpc.err);
    }

    [Fact]
    public void ServerDown_BootShowsTheConnectionError_AndRetryStartsOverOnceTheServerIsBack()
    {
        // The probe server is started and stopped at once, leaving a port that nothing listens on;
        // the second server later opens that same port.
        using (var probe = Server.Start(0)) port = probe.Port;
        Application.LoadLevel("Boot");
        Assert.True(Scenes.RunUntil(() => scenes.Contains("Title") && Dialog.IsActiveDialog(), 15));
        Assert.Equal("通信エラー", Dialog.title);
        Assert.Equal("リトライ", Dialog.btnName[0]);
        // Fifty more frames without a new scene: the connection error stops the start at Title.
        Engine.RunFrames(50);
        Assert.Equal(new[] { "Boot", "Title" }, scenes);

        using (var server = Server.Start(port))
        {
            Assert.Null(SceneHost.Tap("Title:GUI=リトライ"));
            Assert.True(Scenes.RunUntil(() => scenes.Contains("Home")), "Home not reached: " + string.Join(",", scenes));
            // The retry starts over from Boot, so Boot and Title appear twice before Home.
            Assert.Equal(new[] { "Boot", "Title", "Boot", "Title", "Home" }, scenes);
        }
    }

    // A device's first start makes its account and keeps its uuid; the program is then started anew on that device.
    string FirstStart(Server server)
    {
        port = server.Port;
        StartPreBoot();
        Assert.True(Scenes.RunUntil(() => scenes.Contains("Home")), "Home not reached: " + string.Join(",", scenes));
        NewProgram();
        return PlayerPrefs.GetString("GaiaUserUUID");
    }

    // The server has started over (it keeps its users in memory), so it no longer knows the device's saved account.
    [Fact]
    public void LoginRefused_ForASavedUuid_OffersToStartAnew_AndTheServerCreatesTheAccountUnderThatUuid()
    {
        string uuid;
        // The first server is disposed once the account exists, and the new one knows no users.
        using (var before = Server.Start(0)) uuid = FirstStart(before);
        using (var server = Server.Start(0))
        {
            port = server.Port;
            Application.LoadLevel("Boot");
            Assert.True(Scenes.RunUntil(() => Dialog.IsActiveDialog()));
            Assert.Equal("引き継ぎ完了", Dialog.title);
            // No session key: the refused login left the client logged out.
            Assert.Null(Singleton<UserStatus>.GetInstance().sKey);

            Assert.Null(SceneHost.Tap("Boot:GUI=新規で開始する"));
            Assert.True(Scenes.RunUntil(() => scenes.Contains("Home")), "Home not reached: " + string.Join(",", scenes));
            var user = server.World.Users.BySid(Singleton<UserStatus>.GetInstance().sKey.sid);
            Assert.Equal(uuid, user.Uuid);
            Assert.True(user.Created);
        }
    }

    // A connection lost at the login itself (code 200: timed out) cannot be had from the server stand-in, whose error answers
    // are HTTP statuses or error codes: Boot's login callback is handed it, for the device's saved account.
    [Fact]
    public void LoginConnectionError_OffersRetry_AndTheRetryLogsIn()
    {
        using (var server = Server.Start(0))
        {
            var acc = new Ralnezo.CmnAccount();
            // FirstStart ends with NewProgram, so the device keeps its uuid while the program
            // holds no login.
            acc.login_key.uuid = FirstStart(server);
            // LoginCb is called directly, so the HTTP client is pointed at this server here for
            // the request the retry sends.
            Dorbetor.Http.base_url = server.BaseUrl;
            Dorbetor.Http.Init(Dorbetor.UniWebConnector.Factory);

            LoginCb(Ralnezo.CmnAccount.RetMes.SVERROR, acc, 200);
            Assert.True(Dialog.IsActiveDialog());
            Assert.Equal("リトライ", Dialog.btnName[0]);
            // The callback only shows the dialog; the login counts as done once the retry
            // succeeds.
            Assert.False(Boot.isDoneLogin());

            Assert.Null(SceneHost.Tap("Boot:GUI=リトライ"));
            Assert.True(Scenes.RunUntil(() => Boot.isDoneLogin(), 10));
            Assert.Equal(acc.login_key.uuid, server.World.Users.BySid(Singleton<UserStatus>.GetInstance().sKey.sid).Uuid);
        }
    }

    // The login answered with maintenance (1003): the title shows it and the start goes no further.
    [Fact]
    public void LoginMaintenance_TitleShowsMaintenanceAndGoesNoFurther()
    {
        using (var server = Server.Start(0))
        {
            FirstStart(server);
            // Added after the first start, so only the second start's login gets the maintenance
            // answer.
            server.Faults.Add("1003:account/login");
            StartPreBoot();
            Assert.True(Scenes.RunUntil(() => scenes.Contains("Title") && Dialog.IsActiveDialog(), 15));
            Assert.Equal("メンテナンス", Dialog.title);
            Engine.RunFrames(50);
            // Still Boot and Title only: after maintenance Home is never loaded.
            Assert.Equal(new[] { "Boot", "Title" }, scenes);
        }
    }
}
