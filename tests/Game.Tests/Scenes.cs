// What the tests share to play Unity's part: the host's own scene wiring (host/SceneHost.cs: each scene's controller on a
// blank placeholder object, as the host adds it), and frames until a condition.
using System;
using System.Threading;
using UnityEngine;

static class Scenes
{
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
