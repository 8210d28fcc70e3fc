using System.Linq;
using UnityEngine;
public static class DebugDump
{
    public static void Dump(string file)
    {
        var objs = (System.Collections.IEnumerable)typeof(Engine).GetMethod("Objects", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
        using var w = new System.IO.StreamWriter(file);
        foreach (GameObject g in objs)
        {
            string p = g.name; for (var t = g.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
            w.WriteLine((g.activeInHierarchy ? "A " : g.activeSelf ? "a " : "- ") + p + " [" + string.Join(",", g.GetComponents<Component>().Select(c => c.GetType().Name + (c is UILabel l ? "=\"" + l.text + "\"" : c is UISprite s ? "=" + s.spriteName : ""))) + "]");
        }
    }
}

public class DumpOnQuit : MonoBehaviour
{
    void OnApplicationQuit() { if (System.Environment.GetEnvironmentVariable("DUMP") is string f) DebugDump.Dump(f); }
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Init()
    {
        bool made = false;
        Engine.SceneLoaded += s => { if (made) return; made = true; var g = new GameObject("zzDump"); Object.DontDestroyOnLoad(g); g.AddComponent<DumpOnQuit>(); };
    }
}
