// What the tests share to play Unity's part: the host's own scene wiring (host/SceneHost.cs: each scene's controller on a
// blank placeholder object, as the host adds it), and frames until a condition.
using System;
using System.Threading;
using UnityEngine;

static class Scenes
{
    // A fresh start of the program, as each test is: its own data folder and saved prefs (or the folder given: the same device
    // started again), no scene, no login, no player state kept, fixed frames of 20 ms.
    public static void NewProgram(string name, string dir = null)
    {
        Application.persistentDataPath = dir ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N"));
        PreviewLabs.PlayerPrefs.DeleteAll();
        Engine.Reset();
        Boot.Reboot();
        AssetbundleLoader.Finish();
        Boot.uuid = string.Empty;
        Singleton<UserStatus>.Destroy();
        Singleton<MasterStatus>.Destroy();
        Engine.TimeStep = 0.02f;
        // The billing service's registrations are static: a new process has none of the dialogs an earlier program registered.
        PurchaseService.destroy();
        // Nothing waits for the next title: no tutorial end to skip it (TutorialSkip leaves it set as it goes straight to Home), no
        // maintenance, connection or take-over error that an earlier program's request left for a title it never reached.
        foreach (string flag in new[] { "s_isSkipTitleMain", "s_isMentenance", "s_isConnectError", "s_isTakeOverError" })
            typeof(TitleController).GetField(flag, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
    }

    // Another device logs in with this device's saved account: the program started on a copy of this data folder, in a process of
    // its own (the host), until the scene given; returns its exit code.
    public static int AnotherDeviceLogsIn(int port, string until)
    {
        string dir = Application.persistentDataPath, copy = dir + "-copy";
        foreach (string f in System.IO.Directory.GetFiles(dir, "*", System.IO.SearchOption.AllDirectories))
        {
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(copy + f.Substring(dir.Length)));
            System.IO.File.Copy(f, copy + f.Substring(dir.Length));
        }
        var start = new System.Diagnostics.ProcessStartInfo("dotnet", $"\"{System.IO.Path.Combine(AppContext.BaseDirectory, "host.dll")}\" {port} --until {until}") { RedirectStandardOutput = true };
        start.Environment["GAME_DATA_DIR"] = copy;
        using (var p = System.Diagnostics.Process.Start(start)) { p.StandardOutput.ReadToEnd(); p.WaitForExit(); return p.ExitCode; }
    }

    public static void AddController(string scene, int port)
    {
        SceneHost.Setup(port);
        SceneHost.AddControllers(scene);
    }

    public static bool RunUntil(Func<bool> done, double seconds = 60)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (!done())
        {
            if (DateTime.UtcNow > end) return false;
            Engine.RunFrame();
            Thread.Sleep(1);
        }
        return true;
    }
}
