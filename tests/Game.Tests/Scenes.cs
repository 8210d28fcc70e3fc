// What the tests share to play Unity's part: a scene's objects as the scene would hold them, and frames until a condition.
using System;
using System.Threading;
using UnityEngine;

static class Scenes
{
    // Boot's scene: Boot pointed at the server stand-in through its Local entry; Title's and Home's: their controller.
    public static void AddController(string scene, int port)
    {
        if (scene == "Boot")
        {
            var go = new GameObject("Boot");
            go.SetActive(false);
            go.AddComponent<Boot>().IPAddrType = Boot.IPADDR.Local;
            Boot.ip_addr_tbl[(int)Boot.IPADDR.Local] = "127.0.0.1:" + port;
            go.SetActive(true);
        }
        else if (scene == "Title") new GameObject("TitleController").AddComponent<TitleController>();
        else if (scene == "Home") new GameObject("HomeController").AddComponent<HomeController>();
    }

    public static bool RunUntil(Func<bool> done, double seconds = 30)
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
