// Stand-in for the Unity engine: Instantiate's copy of a GameObject, its children and its components' serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? at)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var go = Build(srcGo, map);
            go.name = srcGo.name + "(Clone)";
            if (go.m_placeholder) Placeholders.Prefabs.Add(go);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                CopyFields(pair.Key, pair.Value, map);
            go.m_active = false;
            Register(go);
            if (parent != null) go.transform.SetParent(parent, worldStays);
            if (at.HasValue) { go.transform.position = at.Value.pos; go.transform.rotation = at.Value.rot; }
            bool was = go.activeInHierarchy;
            go.m_active = srcGo.m_active;
            Engine.ActiveChanged(go, was);
            return map[original];
        }

        static GameObject Build(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false) { layer = src.layer, tag = src.tag, m_active = src.m_active, m_placeholder = src.m_placeholder };
            map[src] = go;
            var t = go.transform;
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            map[src.transform] = t;
            foreach (var c in src.m_components.Where(c => !(c is Transform) && !c.m_destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = go;
                if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
                go.m_components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.m_children)
            {
                var cg = Build(child.gameObject, map);
                cg.transform.m_parent = t;
                t.m_children.Add(cg.transform);
            }
            return go;
        }

        static void Register(GameObject go)
        {
            Engine.Register(go);
            foreach (var c in go.transform.m_children) Register(c.gameObject);
        }

        static bool IsBase(Type t) => t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);

        // Serialized fields (public or [SerializeField], not static, readonly or [NonSerialized]); the engine's own placeholders keep all theirs.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); !IsBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && t.Assembly != typeof(Object).Assembly) continue;
                    if (Copy(f.GetValue(src), f.FieldType, map, 0, out var v)) f.SetValue(dst, v);
                }
        }

        static bool Copy(object v, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            // Null stays null here, while Unity fills a null array, list or serializable class
            // field with an empty one.
            if (v == null) return true;
            if (v is Object u) { if (map.TryGetValue(u, out var m)) result = m; return true; }
            var vt = v.GetType();
            // Structs are copied whole, unserialized fields too; Unity copies only their
            // serialized fields.
            if (vt.IsPrimitive || vt.IsEnum || vt.IsValueType || v is string) return true;
            if (depth > 7) return false;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(vt.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    if (!Copy(a.GetValue(i), vt.GetElementType(), map, depth + 1, out var e)) return false;
                    copy.SetValue(e, i);
                }
                result = copy;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(vt);
                foreach (var item in (IList)v)
                {
                    if (!Copy(item, vt.GetGenericArguments()[0], map, depth + 1, out var e)) return false;
                    list.Add(e);
                }
                result = list;
                return true;
            }
            if (!vt.IsSerializable || vt.Namespace?.StartsWith("System") == true || typeof(Delegate).IsAssignableFrom(vt) || vt.GetConstructor(Type.EmptyTypes) == null) return false;
            // The value's own type is built, not the field's declared type as in Unity without
            // SerializeReference.
            var obj = Activator.CreateInstance(vt);
            for (var t = vt; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)
                        && Copy(f.GetValue(v), f.FieldType, map, depth + 1, out var e)) f.SetValue(obj, e);
            result = obj;
            return true;
        }
    }
}
