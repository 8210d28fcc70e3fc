// Stand-in for the Unity engine: GameObject (components, activation, Find, SendMessage).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal bool m_placeholder, m_registered, m_hiddenAtLoad;
        Transform m_transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (register) Engine.Register(this);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept as the layer here, while Unity accepts only layers 0 to 31 and reports
        /// an error for any other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && !m_destroyed && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy);
        public bool CompareTag(string tag) => this.tag == tag;

        public Animation animation => GetComponent<Animation>();
        public Camera camera => GetComponent<Camera>();
        public Collider collider => GetComponent<Collider>();
        public Renderer renderer => GetComponent<Renderer>();

        public void SetActive(bool value)
        {
            if (m_active == value || m_destroyed) return;
            bool before = activeInHierarchy;
            m_active = value;
            m_hiddenAtLoad = !value && Engine.s_awaking > 0;
            Engine.ActiveChanged(this, before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            Engine.Attach(this, c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        // On a placeholder object a component that is not there is added blank (Placeholders.cs).
        public Component GetComponent(Type type) => m_components.FirstOrDefault(c => !c.m_destroyed && type.IsInstanceOfType(c))
            ?? (m_placeholder && !m_destroyed ? Placeholders.Add(this, type) : null);
        // The game's own plural lookup on a placeholder object that holds none gives the blank one GetComponent adds (Placeholders.cs).
        public T[] GetComponents<T>()
        {
            var found = m_components.Where(c => !c.m_destroyed && c is T).Cast<T>().ToArray();
            return found.Length == 0 && m_placeholder && !m_destroyed && Placeholders.GameOwn(typeof(T)) && GetComponent(typeof(T)) is T blank ? new[] { blank } : found;
        }
        public Component[] GetComponents(Type type) => m_components.Where(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var found = GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
            return found == null && m_placeholder && !m_destroyed ? (T)(object)Placeholders.Add(this, typeof(T)) : found;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(this, type, includeInactive, list);
            return list.ToArray();
        }
        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents(type));
            foreach (var child in go.m_transform.m_children.ToArray()) Collect(child.gameObject, type, includeInactive, list);
        }
        public T GetComponentInParent<T>() => GetComponentsInParent<T>(false).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = m_transform; t != null; t = t.m_parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in m_components.ToArray())
                if (c is MonoBehaviour b && !b.m_destroyed) received |= Engine.Send(b, methodName, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            var path = name.Split('/');
            IEnumerable<GameObject> firsts = name.StartsWith("/")
                ? Engine.Roots().Where(g => g.name == path[1])
                : Engine.Objects().Where(g => g.name == path[0]);
            string rest = string.Join("/", path.Skip(name.StartsWith("/") ? 2 : 1));
            foreach (var g in firsts)
            {
                if (!g.activeInHierarchy) continue;
                var t = rest.Length == 0 ? g.transform : g.transform.Find(rest);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            // In an unwritten scene a name that no object has is a blank object, held by a blank parent of its own in the
            // scene's root (Placeholders.cs).
            string first = path[name.StartsWith("/") ? 1 : 0];
            if (Application.loadedLevelName.Length == 0 || Engine.HostObjectNames.Contains(first) || Engine.Objects().Any(g => g.name == first)) return null;
            var root = Placeholders.InScene(first);
            return rest.Length == 0 ? root : root.transform.Find(rest).gameObject;
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
