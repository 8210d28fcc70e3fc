// Plays Unity's part for each scene, for the host program and the tests alike: the first scene (PreBoot, with what its
// scene wires), each loaded scene's controller on a blank placeholder object (scenes are not written:
// stubs/UnityEngine/Placeholders.cs), a user's taps, and what would be drawn, as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class SceneHost
{
    // Scenes whose controller is not named "<Scene>Controller" (../shared/notes/jobs.md, section 1).
    static readonly Dictionary<string, string[]> Controllers = new Dictionary<string, string[]>
    {
        ["Boot"] = new[] { "Boot" },
        ["TutorialSkip"] = new[] { "TutorialSkip" },
        ["SelRhythm"] = new[] { "Rhythm.SelMusicalManager", "Rhythm.SelRhythmMusicalController" },
        ["TapGame"] = new[] { "Rhythm.RhythmController", "Rhythm.TapGameController" },
        ["Rhythm"] = new[] { "Rhythm.RhythmController" },
        ["RhythmTest"] = new[] { "Rhythm.RhythmTestController" },
        ["EtcMenu"] = new[] { "EtcMenuMainController" },
        ["EventReward"] = new[] { "EventRewardMainController", "EventRewardController" },
        ["PresentBox"] = new[] { "PresentBoxSceneController" },
        ["TutorialCastGachaOnly"] = new[] { "TutorialCastSelectController", "TutorialCastSelectBaseMain" },
        ["TutorialCastDeckOnly"] = new[] { "TutorialCastSelectController", "TutorialCastSelectBaseMain" },
        ["CardTest"] = new[] { "CardTest" },
        ["StorySceneTest"] = new[] { "StorySceneTest" },
        ["AssetbundleTest"] = new[] { "AssetbundleTest" },
        ["PremiumDlgTest"] = new[] { "MenuCommonDispTestController", "PremiumDlgTestBase" },   // its dialog waits on the test menu scene's login and data
        ["CharaProfile"] = new[] { "CharaProfileController", "CharaProfileMainBaseMain" },
        ["CastTreeMenu"] = new[] { "CastTreeMenuBaseMain" },
        ["GachaTest"] = new[] { "GachaTestController" },
        ["DialogTest"] = new[] { "DialogTestController" },
        ["TutorialTheatre"] = new[] { "TutorialTheatreController", "TutorialMenuBaseMain" },
        ["TutorialHome"] = new[] { "TutorialMenuHomeMain" },
    };

    // A tap waits until its scene has stayed ready for this many frames.
    const int SettleFrames = 20;

    static readonly Assembly s_game = Assembly.Load("Game");
    static string s_server;

    static Type GameType(string name) => s_game.GetType(name);

    // Points the game at the server stand-in on this machine, and names the objects that only the host makes: the
    // scenes' controllers, "<Scene>Controller" or those above.
    public static void Setup(int port)
    {
        s_server = "127.0.0.1:" + port;
        LocalSlot();
        // The dialog test logs in at the server name it was written against; that name points at this machine's stand-in.
        WWW.Hosts["dev2-server.example"] = s_server;
        // So does the test login of a scene started on its own (ValreTo.TestLogin), at its server's address.
        WWW.Hosts["10.25.144.31"] = s_server;
        // A debug scene connects to a server of Boot's table (Boot.DebugServerConnection) or to Boot.ip_addr (the sound tests'
        // downloads): each of those names points here too.
        foreach (string name in ((string[])GameType("Boot").GetField("ip_addr_tbl").GetValue(null)).Append((string)GameType("Boot").GetField("ip_addr").GetValue(null)))
            WWW.Hosts[name] = s_server;
        foreach (var t in s_game.GetTypes().Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && t.Name.EndsWith("Controller")))
            Engine.HostObjectNames.Add(t.Name);
        foreach (var name in Controllers.Values.SelectMany(n => n)) Engine.HostObjectNames.Add(name.Substring(name.LastIndexOf('.') + 1));
        Engine.SceneControllers.UnionWith(s_game.GetTypes().Where(t => t.Name.EndsWith("Controller") && (t.IsSubclassOf(GameType("SceneCtrlBase")) || t.IsSubclassOf(GameType("Base"))
            || Controllers.Values.Any(n => n.Contains(t.FullName)))));
    }

    // The first scene: PreBoot with the permission helper (and the deny dialog, where built) in its serialized fields.
    public static void BuildPreBootScene()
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

    public static void AddControllers(string scene)
    {
        // Each controller sits on a blank object named after it: the code finds some by that name (GameObject.Find("TitleController")).
        // Those objects sit in the scene's blank root, and wake together once all are there, so that a controller's field of
        // another's type finds that one.
        // A listed component that is no controller is, like "<Scene>BaseMain", the scene's main part on the first controller's main tree.
        var root = Engine.SceneRoot;
        root.SetActive(false);
        var added = new List<Component>();
        Component first = null;
        foreach (var name in Controllers.TryGetValue(scene, out var n) ? n : new[] { scene + "Controller" })
        {
            if (GameType(name) == null) { Console.WriteLine($"[host] {name} is not in the build: not added"); continue; }
            if (first != null && !Engine.SceneControllers.Contains(GameType(name)) && AddSceneMain(first, GameType(name))) continue;
            var go = Engine.Placeholder(name.Substring(name.LastIndexOf('.') + 1));
            go.transform.SetParent(root.transform, false);
            var c = Add(go, name);
            if (name == "Boot") PointBootAtServer(c);
            SetStartMode(c, scene);
            added.Add(c);
            first = first ?? c;
        }
        root.SetActive(true);
        foreach (var c in added) AddSceneMain(c, GameType(scene + "BaseMain"));
    }

    // The scene's main part sits on its controller's main tree (SystemCtrlBase.SceneMainComponent), which wakes when the
    // controller starts it (SceneCtrlBase.StartSceneMain). False when the controller has no such tree.
    static bool AddSceneMain(Component controller, Type main)
    {
        var tree = GameType("SceneCtrlBase").IsInstanceOfType(controller) ? (Transform)GameType("SceneCtrlBase").GetField("sceneMain").GetValue(controller) : null;
        if (main != null && tree != null && tree.gameObject.GetComponents(main).Length == 0) tree.gameObject.AddComponent(main);
        return tree != null;
    }

    // A controller serving several scenes has the startMode that each scene sets: the value its scene's name holds (TutorialCastGachaOnly: GACHA).
    static void SetStartMode(Component c, string scene)
    {
        var mode = c?.GetType().GetField("startMode");
        foreach (string value in mode == null ? new string[0] : Enum.GetNames(mode.FieldType))
            if (scene.ToUpperInvariant().Contains(value)) mode.SetValue(c, Enum.Parse(mode.FieldType, value));
    }

    // The Local slot of Boot.ip_addr_tbl gets the server stand-in's address (at start-up, for a test login too); Boot's scene sets IPAddrType = Local.
    static object LocalSlot()
    {
        var type = GameType("Boot");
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

    // The scene is loaded, its controller's main part has started (SceneCtrlBase.StartSceneMain), no one-shot animation
    // runs and no request is in flight.
    public static bool Ready(string scene)
    {
        if (Application.loadedLevelName != scene) return false;
        var started = GameType("SceneCtrlBase").GetField("m_isStartSceneMain", BindingFlags.Instance | BindingFlags.NonPublic);
        if (UnityEngine.Object.FindObjectsOfType(GameType("SceneCtrlBase")).Any(c => !(bool)started.GetValue(c))) return false;
        // A user taps what is shown: no one-shot animation is still running.
        if (UnityEngine.Object.FindObjectsOfType<UITweener>().Any(t => t.enabled && t.style == UITweener.Style.Once)) return false;
        var rm = UnityEngine.Object.FindObjectOfType(GameType("RequestManager"));
        return rm == null || !(bool)rm.GetType().GetMethod("GetIsRequesting", new[] { typeof(bool) }).Invoke(rm, new object[] { false });
    }

    // Runs frames while going() until the scene (null: whatever scene is loaded) has stayed ready for a while, or the seconds pass.
    // For a tap: one that names its button (Type.Method@Button) also waits until that button is shown, as a user touches only
    // what is on the screen; one on an OnGUI button (a system dialog's, shown while its request waits) needs only the scene and that button drawn.
    public static bool RunUntilReady(string scene, Func<bool> going, Action frame, double seconds = double.MaxValue, string tap = null)
    {
        var end = DateTime.UtcNow.AddSeconds(Math.Min(seconds, 1e6));
        string gui = tap != null && tap.Contains(":GUI=") ? "button: " + tap.Substring(tap.IndexOf(":GUI=") + 5) : null;
        Func<bool> ready = gui == null ? () => Ready(scene ?? Application.loadedLevelName) && Shown(tap) : () => Application.loadedLevelName == scene && GUI.Drawn.Contains(gui);
        for (int n = 0; n < SettleFrames; n = ready() ? n + 1 : 0)
        {
            if (!going() || DateTime.UtcNow > end) return false;
            frame();
        }
        return true;
    }

    static bool Shown(string tap)
    {
        string what = tap == null ? "" : tap.Substring(tap.IndexOf(':') + 1);
        int at = what.IndexOf('@');
        string head = at < 0 ? "" : what.Substring(0, at).Split('=')[0];
        if (head.LastIndexOf('.') < 0) return true;
        string typeName = head.Substring(0, head.LastIndexOf('.'));
        typeName = typeName.Substring(typeName.LastIndexOf('/') + 1);
        var type = GameType(typeName) ?? s_game.GetTypes().FirstOrDefault(t => t.Name == typeName);
        var target = type == null ? null : UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault() as Component;
        return target == null || Find(target.transform, what.Substring(at + 1))?.gameObject.activeInHierarchy != false;
    }

    // Transform.Find, where a part Name[n] of the path is the n-th (from 1) of the children of that name.
    static Transform Find(Transform t, string path)
    {
        foreach (var part in path.Split('/'))
        {
            int b = part.LastIndexOf('[');
            t = b > 0 && part.EndsWith("]") && int.TryParse(part[(b + 1)..^1], out int n)
                ? t?.Cast<Transform>().Where(c => c.name == part.Substring(0, b)).ElementAtOrDefault(n - 1) : t?.Find(part);
        }
        return t;
    }

    // Scene:[Path/]Type.Method[=arg][@Button] calls the method on the scene's active object of Type (the one whose path ends
    // with Path, where several are there), as the button wired to it would on a touch. @Button names that button, below the
    // Type's object (a blank one on a placeholder): during the call it is NGUI's current button (UIButton.current, the game's
    // UIButtonCustom.current) and current tween, for a method that asks which one was pressed.
    // Scene:@Path is a touch on the object at Path (from its root): NGUI sends it OnClick, to the receivers the code wired. In
    // a path (below its first name, and in @Button), Name[n] is the n-th of the same-named children (Find).
    // Scene:@Path+Tag brings the object under a collider tagged Tag (as a scroll brings a page under the scene's view
    // collider): its trigger is entered (OnTriggerEnter).
    // Scene:GUI=Label presses the OnGUI button with that label; Scene:Pointer=x,y moves the pointer (a finger held down by a
    // Method=True tap drags there); Scene:Clipboard=text copies text, as the user does before a Paste button; Scene:TOUCH
    // touches the screen (Input's primary button goes down for a frame). A tap ending in *N runs N times, once a second
    // (*: while the scene stays, up to a minute). Returns why it could not, or null.
    public static string Tap(string spec, Action frame = null)
    {
        frame ??= Engine.RunFrame;
        string what = spec.Substring(spec.IndexOf(':') + 1), arg = null, button = null;
        if (what.StartsWith("Pointer="))
        {
            var xy = what.Substring(8).Split(',').Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            Input.mousePosition = new Vector3(xy[0], xy[1], 0f);
            return null;
        }
        if (what.StartsWith("Clipboard="))
        {
            typeof(GUIUtility).GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, what.Substring(10));
            return null;
        }
        // A tap ending in *N runs N times, once a second; in * alone, once a second while the scene stays (up to a minute).
        int star = what.LastIndexOf('*');
        if (star >= 0 && what.Substring(star + 1).All(char.IsDigit))
        {
            string once = spec.Substring(0, spec.Length - (what.Length - star)), scene = spec.Split(':')[0];
            int times = star == what.Length - 1 ? 60 : int.Parse(what.Substring(star + 1));
            for (int i = 0; i < times && Application.loadedLevelName == scene; i++)
            {
                string failed = Tap(once, frame);
                if (failed != null && !failed.Contains(NotActive)) return failed;
                for (float end = Time.time + 1f; Time.time < end && Application.loadedLevelName == scene;) frame();
            }
            return null;
        }
        if (what == "TOUCH")
        {
            Input.Touch();
            frame();
            return null;
        }
        if (what.StartsWith("GUI="))
        {
            GUI.Press(what.Substring(4));
            for (int i = 0; i < 120 && GUI.Pressed != null; i++) Engine.RunFrame();
            return GUI.Pressed == null ? null : $"tap {spec}: no OnGUI button labelled '{what.Substring(4)}'";
        }
        int at = what.IndexOf('@');
        if (at >= 0) { button = what.Substring(at + 1); what = what.Substring(0, at); }
        if (what.Length == 0) return Touch(spec, button);
        int eq = what.IndexOf('=');
        if (eq >= 0) { arg = what.Substring(eq + 1); what = what.Substring(0, eq); }
        int dot = what.LastIndexOf('.');
        if (dot < 0) return $"tap {spec}: expected Scene:Type.Method";
        string typeName = what.Substring(0, dot), methodName = what.Substring(dot + 1), path = null;
        int slash = typeName.LastIndexOf('/');
        if (slash >= 0) { path = "/" + typeName.Substring(0, slash); typeName = typeName.Substring(slash + 1); }
        var type = GameType(typeName) ?? s_game.GetTypes().Concat(typeof(UIWidget).Assembly.GetTypes()).FirstOrDefault(t => t.Name == typeName);
        if (type == null) return $"tap {spec}: no type {typeName} in the game";
        var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .Where(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= (arg == null ? 0 : 1) && m.GetParameters().Length >= (arg == null ? 0 : 1))
            .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
        if (method == null) return $"tap {spec}: {typeName} has no public method {methodName} taking {(arg == null ? "no argument" : "one argument")}";
        var target = UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault(o => path == null || ("/" + PathOf(((Component)o).transform)).EndsWith(path));
        if (target == null) return $"tap {spec}: {NotActive} {typeName}" + (path == null ? "" : " at " + path.Substring(1));
        var touched = button == null ? null : Find(((Component)target).transform, button);
        if (button != null && touched == null) return $"tap {spec}: no button {button} below the {typeName}";
        var values = method.GetParameters().Select((p, i) => i == 0 && arg != null ? Parse(arg, p.ParameterType) : p.DefaultValue).ToArray();
        var custom = GameType("UIButtonCustom").GetField("current");
        if (touched != null)
        {
            custom.SetValue(null, touched.gameObject.GetComponent(GameType("UIButtonCustom")));
            UIButton.current = (UIButton)custom.GetValue(null) ?? touched.GetComponent<UIButton>();
            UITweener.current = touched.GetComponent<UITweener>();
        }
        try { method.Invoke(target, values); }
        catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        finally { custom.SetValue(null, null); UIButton.current = null; UITweener.current = null; }
        return null;
    }

    public const string NotActive = "the scene has no active";

    // A touch on the object at path (from the object its first name names, as the code's own lookups reach it: a blank one on a placeholder).
    static string Touch(string spec, string path)
    {
        string tag = path.Contains('+') ? path.Substring(path.IndexOf('+') + 1) : null;
        if (tag != null) path = path.Substring(0, path.IndexOf('+'));
        string root = path.Split('/')[0], below = path.Substring(root.Length).TrimStart('/');
        var touched = UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>()
            .Where(t => t.name == root).Select(t => Find(t, below)).FirstOrDefault(t => t != null && t.gameObject.activeInHierarchy);
        if (touched == null) return $"tap {spec}: no active object {path}";
        if (tag == null) touched.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        else
        {
            var view = new GameObject(tag) { tag = tag };
            touched.gameObject.SendMessage("OnTriggerEnter", view.AddComponent<BoxCollider>(), SendMessageOptions.DontRequireReceiver);
            UnityEngine.Object.Destroy(view);
        }
        return null;
    }

    // An enum by name; a vector (Vector2, Vector3) as its numbers separated by commas; a parameter object that a button passes
    // as that object made from one value; else a plain value.
    static object Parse(string value, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, value);
        if (type.IsValueType && !type.IsPrimitive && value.Contains(','))
            return Activator.CreateInstance(type, value.Split(',').Select(v => (object)float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray());
        if (typeof(IConvertible).IsAssignableFrom(type)) return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        var made = type.GetConstructors().First(c => c.GetParameters().Length == 1);
        return made.Invoke(new[] { Parse(value, made.GetParameters()[0].ParameterType) });
    }

    // The renderer's stand-in, in text: each active label's path and text, each active sprite's and texture's name, the OnGUI texts.
    public static IEnumerable<string> Screen()
    {
        foreach (UIWidget w in UnityEngine.Object.FindObjectsOfType(typeof(UIWidget)))
        {
            if (!w.enabled) continue;
            string shown = w is UILabel l ? (l.text.Length == 0 ? null : "label \"" + l.text.Replace("\n", "\\n") + "\"")
                : w is UISprite s ? (string.IsNullOrEmpty(s.spriteName) ? null : "sprite " + s.spriteName)
                : w is UITexture t ? (t.mainTexture == null || t.mainTexture.name.Length == 0 ? null : "texture " + t.mainTexture.name) : null;
            if (shown != null) yield return $"{PathOf(w.transform)}: {shown}";
        }
        foreach (var drawn in GUI.Drawn) yield return "gui " + drawn;
    }

    // The path from the scene's objects up, without the blank root and holders that only hold them (Engine.SceneRoot).
    static string PathOf(Transform t) => t.parent == null || t.parent.gameObject == Engine.SceneRoot ? t.name
        : t.parent.name == "(blank)" && t.parent.parent?.gameObject == Engine.SceneRoot ? t.name : PathOf(t.parent) + "/" + t.name;
}
