// Stand-in for the Unity engine: the content of an unwritten scene. Scenes are not written, so, as with missing art,
// the engine answers the code's lookups into a scene with blank placeholder objects:
// - Every scene loaded by name is unwritten. The objects that the host creates for it (Engine.Placeholder), and every
//   object reached from them, are placeholder objects. PreBoot, which the host builds itself, is not.
// - On a placeholder object, Transform.Find/FindChild of a path that is not there makes the missing blank children, and
//   GetComponent<T> (and GetComponentInChildren<T>) of a T that is not there adds a blank T (a concrete type where T is
//   abstract; an Animation with a blank clip), whose own Awake/Start then run as usual (Awake at once even where its
//   object has been hidden since: it stands for a component that the scene held since it loaded; below an object that the
//   loading hid in an Awake, once shown). GetComponents<T> there, where the object holds none of a game's own T, gives that one blank T (an engine or UI-kit T, a tweener say, gives none).
// - The scene's objects sit in one blank root named after the scene (Engine.SceneRoot), as a scene's objects sit in its
//   UI roots: the code reaches siblings through transform.parent.
// - GameObject.Find of a name that no object has gives a blank object of that name, held by a blank parent of its own in
//   the scene's root, while a scene is loaded (FindObjectOfType of an engine or UI-kit component that no object has, a blank
//   one on a blank object named after its type); not for the name of an object that the host makes itself (a scene's controller, Engine.HostObjectNames).
// - When a component wakes on a placeholder object (or is added to an inactive one), each serialized reference that is
//   still null (public or [SerializeField] fields of a UnityEngine.Object type) gets a blank object of its type, as a
//   child named after the field; a field of one of the game's own component types gets the scene's existing object of
//   that type where there is one (not in an instance of a prefab, whose references stay inside it), else a blank child
//   named after the type (not a scene controller that the host makes: that stays null). Serialized arrays and lists that are null
//   become empty; the null elements of an array or list that the component sizes itself get blank objects of their own
//   (a field never reuses them), children 0, 1, ... of a blank named after the field. The blank components made for
//   the fields get their own fields first, and wake (with their owner) once all are filled.
// - Camera.main, where no camera is tagged MainCamera, is a blank root camera "Main Camera"; a blank renderer has a blank
//   material, a blank sprite renderer a blank sprite, a blank mesh filter a unit quad.
// - A prefab from Resources.Load or an asset bundle is a blank placeholder, and Instantiate of a placeholder gives one.
// - Objects that the code creates itself (new GameObject, AddComponent on its own objects) keep Unity's rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Placeholders
    {
        static readonly Dictionary<Type, Type> s_concrete = new Dictionary<Type, Type>();

        // A component type that can be added for type: itself, or the nearest concrete component type deriving from or implementing it.
        internal static Type Concrete(Type type)
        {
            if (!type.IsAbstract && !type.IsInterface) return typeof(Component).IsAssignableFrom(type) ? type : null;
            if (s_concrete.TryGetValue(type, out var found)) return found;
            found = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
                .Where(t => typeof(Component).IsAssignableFrom(t) && type.IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                .OrderBy(t => Distance(t, type)).ThenBy(t => t.FullName, StringComparer.Ordinal).FirstOrDefault();
            return s_concrete[type] = found;
        }
        static IEnumerable<Type> Types(Assembly a)
        {
            try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }
        static int Distance(Type t, Type baseType)
        {
            int d = 0;
            for (; t != null && t != baseType; t = t.BaseType) d++;
            return d;
        }

        // A blank object of the loaded scene, held by a blank parent of its own in the scene's root.
        internal static GameObject InScene(string name)
        {
            var holder = Child(Engine.SceneRoot.transform, "(blank)");
            return Child(holder.transform, name);
        }

        // What FindObjectOfType answers where no object has the type: in an unwritten scene, a blank engine or UI-kit component
        // on a blank object named after its type (the game's own types, its singletons among them, are not made up).
        internal static Object Found(Type type) =>
            Application.loadedLevelName.Length == 0 || GameOwn(type) || Concrete(type) == null ? null : Add(InScene(type.Name), type);

        // A blank child of parent, named name; a placeholder like its parent.
        internal static GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name) { m_placeholder = true };
            go.transform.SetParent(parent, false);
            return go;
        }

        // A blank component stands for one the scene held since it loaded, so it has woken even where its object has been
        // hidden since; below an object that the loading itself hid (in an Awake) it sleeps until shown. A blank Animation
        // holds a blank clip, as the scene's one holds its clip asset.
        internal static Component Add(GameObject go, Type type, bool wake = true)
        {
            var concrete = Concrete(type);
            var c = concrete == null ? null : go.AddComponent(concrete);
            if (c is Animation a) a.clip = new AnimationClip { name = "" };
            if (wake && c is MonoBehaviour b && go.m_registered && !HiddenAtLoad(go.transform)) Engine.Awaken(b);
            return c;
        }
        static bool HiddenAtLoad(Transform t) => t != null && (!t.gameObject.m_active && t.gameObject.m_hiddenAtLoad || HiddenAtLoad(t.parent));

        // The game's own types are those of the assembly that loads the stand-ins.
        internal static bool GameOwn(Type t) => t.Assembly.GetName().Name == "Game";

        static bool IsBase(Type t) => t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);

        // Fills the null serialized references of a component waking on a placeholder object. The blank components it makes
        // wake once all the fields are filled, as a scene's objects are all there before any wakes.
        internal static void Fill(Component c)
        {
            var made = new List<GameObject>();
            for (var t = c.GetType(); !IsBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    var ft = f.FieldType;
                    var et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
                    if (f.GetValue(c) is IList sized && et != null && typeof(Object).IsAssignableFrom(et))
                        for (int i = 0; i < sized.Count; i++) sized[i] = sized[i] ?? Element(c, f.Name, i, et);
                    if (f.GetValue(c) != null) continue;
                    object value = null;
                    if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
                    else if (typeof(Object).IsAssignableFrom(ft)) value = Blank(c, f.Name, ft, made);
                    if (value != null) f.SetValue(c, value);
                }
            // Their own fields are there before any of them wakes, as a scene's are on load.
            foreach (var b in made.SelectMany(go => go.m_components.OfType<MonoBehaviour>()).ToList()) Fill(b);
            bool[] was = made.Select(go => go.activeInHierarchy).ToArray();
            foreach (var go in made) go.m_active = true;
            for (int i = 0; i < made.Count; i++)
            {
                Engine.ActiveChanged(made[i], was[i]);
                // Below an object not shown now, they have still woken as the scene loaded (with their owner: a scene still
                // being put together wakes them as it is shown).
                if (!made[i].activeInHierarchy && !HiddenAtLoad(made[i].transform) && ((MonoBehaviour)c).m_awoken) foreach (var b in made[i].m_components.OfType<MonoBehaviour>().ToList()) Engine.Awaken(b);
            }
        }

        // The blanks being made for a component's fields: they are filled once the component's fields all are.
        static readonly HashSet<GameObject> s_making = new HashSet<GameObject>();
        internal static bool Making(GameObject go) => s_making.Contains(go);

        // Instances of placeholder prefabs: a prefab's references stay inside it, so their fields get blanks of their own.
        internal static readonly HashSet<GameObject> Prefabs = new HashSet<GameObject>();
        static bool InPrefab(Transform t) => t != null && (Prefabs.Contains(t.gameObject) || InPrefab(t.parent));

        // An element of a sized array is an object of its own, never the one that a field of its type reuses.
        static readonly HashSet<Object> s_elements = new HashSet<Object>();
        // The elements are children of one blank named after the field (a list's items under their container).
        static object Element(Component owner, string field, int index, Type type)
        {
            var items = owner.transform.m_children.FirstOrDefault(t => t.name == field) ?? Child(owner.transform, field).transform;
            var made = type == typeof(GameObject) ? Child(items, index.ToString()) : type == typeof(Transform) ? Child(items, index.ToString()).transform
                : typeof(Component).IsAssignableFrom(type) ? Add(Child(items, index.ToString()), type) : Resources.Blank(type, "");
            if (made is Object o) s_elements.Add(o);
            return made;
        }

        static object Blank(Component owner, string name, Type type, List<GameObject> made)
        {
            if (type == typeof(GameObject)) return Child(owner.transform, name);
            if (type == typeof(Transform)) return Child(owner.transform, name).transform;
            if (typeof(Component).IsAssignableFrom(type))
            {
                // One of the game's own components is one object of the scene, named after its type, as the code finds it by name.
                // A scene's controller is made by the host for its own scene only: elsewhere such a field stays null.
                if (Concrete(type) == null) return null;
                if (GameOwn(type))
                {
                    var found = InPrefab(owner.transform) ? null : Engine.AllObjects(type, true).FirstOrDefault(o => !s_elements.Contains(o));
                    if (found != null || Engine.SceneControllers.Contains(type)) return found;
                }
                var go = Child(owner.transform, GameOwn(type) ? type.Name : name);
                go.SetActive(false);
                made.Add(go);
                // Its own fields are filled once this component's all are.
                s_making.Add(go);
                try { return Add(go, type, false); }
                finally { s_making.Remove(go); }
            }
            return Resources.Blank(type, "");
        }
    }
}
