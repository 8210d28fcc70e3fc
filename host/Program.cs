// Plays Unity's part: builds the first scene (PreBoot), runs the player loop and adds each loaded scene's controller.
// Usage: dotnet run --project host -- [port] [--frames N] [--seconds S] [--until Scene] [--step dt] [--scene Name]
//        [--tap Scene:[Path/]Type.Method[=arg][@Button][*[N]]]... [--tap Scene:@Path[+Tag]]... [--tap Scene:GUI=Label|TOUCH[*[N]]]...
//        [--tap Scene:Pointer=x,y]... [--tap Scene:Clipboard=text]... [--reload Scene] [--screen] [--link URL]
// --scene starts at that scene instead of PreBoot, as a developer plays one scene (the debug scenes) in the editor.
// Scenes are not written: each scene's objects are the engine's blank placeholders (stubs/UnityEngine/Placeholders.cs).
// --tap waits until Scene is loaded, its controller's main part has started and no request is in flight, then calls the
// public method on the scene's active object of that Type (the one whose path ends with Path, where given), as the button
// wired to it would on a touch (@Button: that button, the current one during the call; Scene:@Path touches the object at
// Path; GUI=Label presses the OnGUI button with that label; Pointer=x,y moves the pointer, for a drag; Clipboard=text
// copies text for a Paste button; TOUCH touches the screen anywhere; *N repeats a tap N times once a second, * while the
// scene stays). A tap whose object is not shown yet waits for it. --reload Scene, after a tap that loads its own scene
// anew, waits for that load. --screen prints what would be drawn, after each tap and at the end.
// --link opens the app with a link (a campaign URL scheme), as the device hands it to the app at launch.
// The game server stand-in's port comes from the first argument or GAME_SERVER_PORT (default 8080).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8080", until = null, first = null;
        int frames = int.MaxValue;
        double seconds = 30;
        var taps = new List<string>();
        bool screen = false;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--frames": frames = int.Parse(args[++i]); seconds = double.MaxValue; break;
                case "--seconds": seconds = double.Parse(args[++i]); break;
                case "--until": until = args[++i]; break;
                case "--step": Engine.TimeStep = float.Parse(args[++i]); break;
                case "--scene": first = args[++i]; break;
                case "--tap": taps.Add(args[++i]); break;
                case "--reload": taps.Add(">" + args[++i]); break;
                case "--screen": screen = true; break;
                case "--link": AtomLib.SetUrlSchemeInfoAtPlayerPrefs(args[++i]); break;
                default: port = args[i]; break;
            }
        }
        SceneHost.Setup(int.Parse(port));

        string reached = null;
        int loads = 0, loadsAtTap = 0;
        Engine.SceneLoaded += scene =>
        {
            loads++;
            Console.WriteLine($"[host] scene loaded: {scene} (frame {Time.frameCount}, {Time.realtimeSinceStartup:F1}s)");
            SceneHost.AddControllers(scene);
            if (scene == until) reached = scene;
        };

        if (first == null) SceneHost.BuildPreBootScene(); else Application.LoadLevel(first);
        var clock = Stopwatch.StartNew();
        Func<bool> going = () => reached == null && !Engine.QuitRequested && Time.frameCount < frames && clock.Elapsed.TotalSeconds < seconds;
        Action frame = () => { Engine.RunFrame(); if (Engine.TimeStep <= 0f) Thread.Sleep(16); };
        string failed = null;
        foreach (string tap in taps)
        {
            // --reload Scene: the last tap loads its scene anew; wait for that load.
            if (tap.StartsWith(">"))
            {
                while (loads == loadsAtTap && going()) frame();
                if (!SceneHost.RunUntilReady(tap.Substring(1), going, frame)) { failed = $"reload {tap.Substring(1)}: not reached"; break; }
                continue;
            }
            string scene = tap.Split(':')[0];
            if (!SceneHost.RunUntilReady(scene, going, frame, tap: tap)) { failed = $"tap {tap}: scene {scene} was not reached with its main part started"; break; }
            Console.WriteLine("[host] tap " + tap);
            loadsAtTap = loads;
            // A tap whose object is not shown yet (the scene still changing) waits for it while the run goes on.
            while ((failed = SceneHost.Tap(tap, frame)) != null && failed.Contains(SceneHost.NotActive) && SceneHost.RunUntilReady(scene, going, frame)) { }
            if (failed != null) break;
            if (!screen) continue;
            SceneHost.RunUntilReady(null, () => going() && clock.Elapsed.TotalSeconds < seconds, frame, 10);
            PrintScreen("after " + tap);
        }
        while (failed == null && going()) frame();
        if (failed != null) Console.WriteLine("[host] " + failed);
        if (screen) PrintScreen("at the end");
        Console.WriteLine($"[host] stopped in scene '{Application.loadedLevelName}' after {Time.frameCount} frames"
            + (until == null ? "" : reached != null ? $", reached {until}" : $", {until} not reached"));
        Engine.Shutdown();
        return failed == null && (until == null || reached != null) ? 0 : 1;
    }

    static void PrintScreen(string when)
    {
        Console.WriteLine($"[screen] {Application.loadedLevelName}, {when}");
        foreach (string line in SceneHost.Screen()) Console.WriteLine("  " + line);
    }
}
