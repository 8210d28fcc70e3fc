// Stand-in for the Unity engine: the player loop and scene bookkeeping; the host drives it with RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // Seconds a frame advances the clocks; 0 means real time.
        public static float TimeStep;
        // Raised after a scene load, with the scene's name.
        public static event Action<string> SceneLoaded;
        public static bool QuitRequested { get; internal set; }

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float due)> s_destroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
        static string s_pendingScene;

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) RunFrame();
        }

        public static void RunFrame()
        {
            Time.Advance(TimeStep);
            foreach (var b in Behaviours()) if (!b.m_started && b.m_awoken && b.isActiveAndEnabled) { b.m_started = true; Send(b, "Start", null, false); }
            // FixedUpdate is never sent here; Unity calls it on the fixed timestep.
            foreach (var b in Behaviours()) if (b.m_started && b.isActiveAndEnabled && !b.m_destroyed) Send(b, "Update", null, false);
            foreach (var a in s_objects.Where(g => g.activeInHierarchy).SelectMany(g => g.m_components).OfType<Animation>().ToList())
                if (a.enabled && !a.m_destroyed) a.Tick();
            RunCoroutines(false);
            foreach (var b in Behaviours()) if (b.m_started && b.isActiveAndEnabled && !b.m_destroyed) Send(b, "LateUpdate", null, false);
            // End-of-frame coroutines resume before OnGUI here; in Unity they resume after the GUI
            // is drawn.
            RunCoroutines(true);
            // OnGUI runs once a frame here; Unity calls it once per GUI event, at least a layout
            // and a repaint.
            foreach (var b in Behaviours()) if (b.m_started && b.isActiveAndEnabled && !b.m_destroyed) Send(b, "OnGUI", null, false);
            GUI.EndFrame();
            foreach (var d in s_destroy.Where(d => d.due <= Time.time).ToList()) { s_destroy.Remove(d); DestroyNow(d.obj); }
            if (s_pendingScene != null) DoLoadScene();
        }

        // Ends the program as the player does: OnApplicationQuit to every behaviour, then every object is destroyed.
        public static void Shutdown()
        {
            foreach (var b in Behaviours()) if (b.isActiveAndEnabled) Send(b, "OnApplicationQuit", null, false);
            Reset();
        }

        // Drops every object and timer, as a fresh start of the program.
        public static void Reset()
        {
            foreach (var g in Roots().ToList()) DestroyNow(g);
            s_coroutines.Clear(); s_destroy.Clear();
            s_pendingScene = null; QuitRequested = false;
            Application.loadedLevelName = "";
            Time.Reset();
        }

        internal static IEnumerable<GameObject> Objects() => s_objects.Where(g => !g.m_destroyed).ToList();
        internal static IEnumerable<GameObject> Roots() => Objects().Where(g => g.transform.m_parent == null);
        static List<MonoBehaviour> Behaviours() => s_objects.SelectMany(g => g.m_components).OfType<MonoBehaviour>().ToList();
        internal static void Register(GameObject go) { s_objects.Add(go); go.m_registered = true; }

        // An object of the loaded scene, which is not written: a placeholder (Placeholders.cs).
        public static GameObject Placeholder(string name) => new GameObject(name) { m_placeholder = true };
        // The blank root that an unwritten scene's objects sit in, named after the scene (Placeholders.cs).
        static GameObject s_sceneRoot;
        public static GameObject SceneRoot => s_sceneRoot != null && !s_sceneRoot.m_destroyed && s_sceneRoot.name == Application.loadedLevelName
            ? s_sceneRoot : s_sceneRoot = Placeholder(Application.loadedLevelName);
        // Names of the objects that the host itself makes for a scene (its controllers): a lookup never makes a blank one,
        // they are there in their own scene only.
        public static readonly HashSet<string> HostObjectNames = new HashSet<string>();
        // The scenes' controller types: a serialized field of one gets the scene's own or stays null (Placeholders.cs).
        public static readonly HashSet<Type> SceneControllers = new HashSet<Type>();

        internal static Object[] AllObjects(Type type, bool includeInactive)
        {
            var found = new List<Object>();
            foreach (var g in Objects().Where(g => includeInactive || g.activeInHierarchy))
            {
                if (type.IsInstanceOfType(g)) found.Add(g);
                found.AddRange(g.GetComponents(type));
            }
            return found.ToArray();
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_gameObject = go;
            go.m_components.Add(c);
            // Assets (a loaded prefab) do not wake; they are not in the scene.
            if (go.activeInHierarchy && go.m_registered && c is MonoBehaviour b) Wake(b);
            // A placeholder's serialized fields are there before it wakes, as a scene's are on load.
            else if (go.m_placeholder && !Placeholders.Making(go) && c is MonoBehaviour asleep) Placeholders.Fill(asleep);
        }

        static void Wake(MonoBehaviour b)
        {
            Awaken(b);
            if (b.m_enabled && !b.m_onEnabled && !b.m_destroyed && b.m_gameObject.activeInHierarchy)
            {
                b.m_onEnabled = true;
                Send(b, "OnEnable", null, false);
            }
        }

        // While an Awake runs, the scene is loading: what it hides is hidden as the scene loaded (Placeholders.cs).
        internal static int s_awaking;

        internal static void Awaken(MonoBehaviour b)
        {
            if (b.m_awoken) return;
            b.m_awoken = true;
            s_awaking++;
            try
            {
                if (b.m_gameObject.m_placeholder) Placeholders.Fill(b);
                Send(b, "Awake", null, false);
            }
            finally { s_awaking--; }
        }

        static void Sleep(MonoBehaviour b)
        {
            StopCoroutines(b, c => true);
            if (!b.m_onEnabled) return;
            b.m_onEnabled = false;
            Send(b, "OnDisable", null, false);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (!(behaviour is MonoBehaviour b) || !b.m_awoken || !b.m_gameObject.activeInHierarchy) return;
            if (b.m_enabled) Wake(b);
            else if (b.m_onEnabled) { b.m_onEnabled = false; Send(b, "OnDisable", null, false); }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) WakeTree(go); else SleepTree(go);
        }

        static void WakeTree(GameObject go)
        {
            foreach (var b in go.m_components.OfType<MonoBehaviour>().ToList())
                if (!b.m_destroyed && go.activeInHierarchy) Wake(b);
            foreach (var t in go.transform.m_children.ToList())
                if (t.gameObject.activeInHierarchy) WakeTree(t.gameObject);
        }

        static void SleepTree(GameObject go)
        {
            foreach (var t in go.transform.m_children.ToList())
                if (t.gameObject.m_active) SleepTree(t.gameObject);
            foreach (var b in go.m_components.OfType<MonoBehaviour>().ToList()) Sleep(b);
        }

        internal static void QueueDestroy(Object obj, float due) => s_destroy.Add((obj, due));

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_destroyed) return;
            // Destroying a Transform does nothing and logs nothing; Unity refuses it with an
            // error.
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) SleepTree(go);
                DestroyTree(go);
                go.transform.m_parent?.m_children.Remove(go.transform);
                go.transform.m_parent = null;
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b) { Sleep(b); if (b.m_awoken) Send(b, "OnDestroy", null, false); }
                c.m_gameObject.m_components.Remove(c);
                c.m_destroyed = true;
            }
            else if (!(obj is Transform)) obj.m_destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var b in go.m_components.OfType<MonoBehaviour>().ToList())
            {
                if (b.m_awoken) Send(b, "OnDestroy", null, false);
                StopCoroutines(b, c => true);
            }
            foreach (var t in go.transform.m_children.ToList()) DestroyTree(t.gameObject);
            foreach (var c in go.m_components) c.m_destroyed = true;
            go.m_destroyed = true;
            s_objects.Remove(go);
        }

        internal static void LoadScene(string name) => s_pendingScene = name;

        static void DoLoadScene()
        {
            string name = s_pendingScene;
            s_pendingScene = null;
            foreach (var g in Roots().Where(g => !g.m_keep).ToList()) DestroyNow(g);
            Application.loadedLevelName = name;
            SceneLoaded?.Invoke(name);
        }

        // Messages: instance methods found by name, public or not, as the engine does.
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (s_methods.TryGetValue((type, name, args), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition);
            return s_methods[(type, name, args)] = found;
        }

        internal static bool Send(MonoBehaviour b, string name, object value, bool withValue)
        {
            var m = withValue ? FindMethod(b.GetType(), name, 1) ?? FindMethod(b.GetType(), name, 0) : FindMethod(b.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { value } : null);
                // Any message that returns an enumerator runs as a coroutine here; Unity accepts
                // this for Start but not for Update or Awake.
                if (r is IEnumerator e) StartCoroutine(b, e, null);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
            return true;
        }

        // Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_owner = owner, m_root = routine, m_method = method };
            c.m_stack.Push(routine);
            s_coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (c.m_stack.Count > 0 && !c.m_done)
            {
                var top = c.m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); more = false; c.m_stack.Clear(); }
                if (!more)
                {
                    if (c.m_stack.Count > 0) c.m_stack.Pop();
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator e) { c.m_stack.Push(e); continue; }
                c.m_wait = y;
                c.m_waitFrame = Time.frameCount;
                if (y is WaitForSeconds w) c.m_waitUntil = Time.time + w.m_seconds;
                return;
            }
            c.m_done = true;
            s_coroutines.Remove(c);
            foreach (var w in s_coroutines.Where(w => w.m_wait == c).ToList()) Step(w);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            switch (c.m_wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= c.m_waitUntil;
                case Coroutine other: return !endOfFrame && other.m_done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                case WWW www: return !endOfFrame && www.isDone;
                default: return !endOfFrame && Time.frameCount > c.m_waitFrame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in s_coroutines.ToList())
            {
                if (c.m_done) continue;
                if (c.m_owner.m_destroyed || !c.m_owner.gameObject.activeInHierarchy) { c.m_done = true; s_coroutines.Remove(c); continue; }
                if (Ready(c, endOfFrame)) Step(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in s_coroutines.Where(c => c.m_owner == (object)owner && which(c)).ToList())
            {
                c.m_done = true;
                s_coroutines.Remove(c);
            }
        }
    }
}
