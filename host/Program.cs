// Plays Unity's part: builds the first scene (PreBoot), runs the player loop and adds each loaded scene's controller.
// Usage: dotnet run --project host -- [port] [--frames N] [--seconds S] [--until Scene] [--step dt] [--scene Name]
// --scene starts at that scene instead of PreBoot, as a developer plays one scene (the debug scenes) in the editor.
// The game server stand-in's port comes from the first argument or GAME_SERVER_PORT (default 8080).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine;

static class Program
{
    // Scenes whose controller is not named "<Scene>Controller" (../shared/notes/jobs.md, section 1).
    static readonly Dictionary<string, string[]> Controllers = new Dictionary<string, string[]>
    {
        ["Boot"] = new[] { "Boot" },
        ["TutorialSkip"] = new[] { "TutorialSkip" },
        ["SelRhythm"] = new[] { "Rhythm.SelMusicalManager", "Rhythm.SelRhythmMusicalController" },
        ["TapGame"] = new[] { "Rhythm.TapGameController" },
        ["Rhythm"] = new[] { "Rhythm.RhythmController" },
        ["RhythmTest"] = new[] { "Rhythm.RhythmTestController" },
        ["EtcMenu"] = new[] { "EtcMenuMainController" },
        ["EventReward"] = new[] { "EventRewardMainController" },
        ["PresentBox"] = new[] { "PresentBoxSceneController" },
        ["TutorialCastGachaOnly"] = new[] { "TutorialCastSelectController" },
        ["TutorialCastDeckOnly"] = new[] { "TutorialCastSelectController" },
        ["CardTest"] = new[] { "CardTest" },
        ["StorySceneTest"] = new[] { "StorySceneTest" },
        ["AssetbundleTest"] = new[] { "AssetbundleTest" },
        ["PremiumDlgTest"] = new[] { "PremiumDlgTestBase" },
    };

    static Assembly s_game;
    static string s_server;

    static int Main(string[] args)
    {
        string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8080", until = null, first = null;
        int frames = int.MaxValue;
        double seconds = 30;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--frames": frames = int.Parse(args[++i]); seconds = double.MaxValue; break;
                case "--seconds": seconds = double.Parse(args[++i]); break;
                case "--until": until = args[++i]; break;
                case "--step": Engine.TimeStep = float.Parse(args[++i]); break;
                case "--scene": first = args[++i]; break;
                default: port = args[i]; break;
            }
        }
        s_server = "127.0.0.1:" + port;
        s_game = Assembly.Load("Game");

        string reached = null;
        Engine.SceneLoaded += scene =>
        {
            Console.WriteLine($"[host] scene loaded: {scene} (frame {Time.frameCount}, {Time.realtimeSinceStartup:F1}s)");
            AddControllers(scene);
            if (scene == until) reached = scene;
        };

        LocalSlot();
        if (first == null) BuildPreBootScene(); else Application.LoadLevel(first);
        var clock = Stopwatch.StartNew();
        int frame = 0;
        while (reached == null && !Engine.QuitRequested && frame++ < frames && clock.Elapsed.TotalSeconds < seconds)
        {
            Engine.RunFrame();
            if (Engine.TimeStep <= 0f) Thread.Sleep(16);
        }
        Console.WriteLine($"[host] stopped in scene '{Application.loadedLevelName}' after {Time.frameCount} frames"
            + (until == null ? "" : reached != null ? $", reached {until}" : $", {until} not reached"));
        Engine.Shutdown();
        return until == null || reached != null ? 0 : 1;
    }

    static Type GameType(string name) => s_game.GetType(name);

    // The first scene: PreBoot with the permission helper (and the deny dialog, where built) in its serialized fields.
    static void BuildPreBootScene()
    {
        Console.WriteLine("[host] scene loaded: PreBoot");
        var go = new GameObject("PreBoot");
        go.SetActive(false);
        var preBoot = Add(go, "PreBoot");
        Wire(preBoot, "_permissionHelper", Add(go, "PermissionHelperPlugin"));
        var dialog = new GameObject("PermissionDenyDialog");
        dialog.transform.SetParent(go.transform, false);
        Wire(preBoot, "_permissionDenyDialogCtrl", Add(dialog, "CommonDialogCtrl"));
        go.SetActive(true);
    }

    static void AddControllers(string scene)
    {
        // Each controller sits on a GameObject named after it: the code finds some by that name (GameObject.Find("TitleController")).
        foreach (var name in Controllers.TryGetValue(scene, out var n) ? n : new[] { scene + "Controller" })
        {
            if (GameType(name) == null) { Console.WriteLine($"[host] {name} is not in the build: not added"); continue; }
            var go = new GameObject(name.Substring(name.LastIndexOf('.') + 1));
            go.SetActive(false);
            var c = Add(go, name);
            if (name == "Boot") PointBootAtServer(c);
            go.SetActive(true);
        }
    }

    // The Local slot of Boot.ip_addr_tbl gets the server stand-in's address (at start-up, for a test login too); Boot's scene sets IPAddrType = Local.
    static object LocalSlot()
    {
        var type = GameType("Boot");
        if (type == null) return null;
        var local = Enum.Parse(type.GetNestedType("IPADDR"), "Local");
        ((string[])type.GetField("ip_addr_tbl").GetValue(null))[(int)local] = s_server;
        return local;
    }
    static void PointBootAtServer(Component boot) => boot.GetType().GetField("IPAddrType").SetValue(boot, LocalSlot());

    static Component Add(GameObject go, string typeName)
    {
        var type = GameType(typeName);
        if (type == null) Console.WriteLine($"[host] {typeName} is not in the build: not added");
        return type == null ? null : go.AddComponent(type);
    }

    static void Wire(Component target, string field, Component value)
    {
        if (target != null && value != null)
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
