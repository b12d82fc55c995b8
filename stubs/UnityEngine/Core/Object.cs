// Stands in for UnityEngine.Object: names, the destroyed-is-null rule, Destroy, Instantiate (hierarchy clone with Unity's field-copy rules). A small working replacement.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Treats an object as null once its destroyed flag is set, through ==, != and the bool
    /// conversion, and passes Destroy calls to Engine's queue. Instantiate goes through Cloner,
    /// which builds the whole copied hierarchy first and copies fields afterwards. Because one map
    /// serves both steps, references inside the copied hierarchy point to the new objects.
    /// </summary>
    public class Object
    {
        [NonSerialized] internal string m_Name;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] internal HideFlags m_HideFlags;

        public string name
        {
            get { var c = this as Component; return c != null && c.go != null ? c.go.m_Name : m_Name; }
            set { var c = this as Component; if (c != null && c.go != null) c.go.m_Name = value; else m_Name = value; }
        }

        public HideFlags hideFlags { get { return m_HideFlags; } set { m_HideFlags = value; } }

        public override string ToString() { return (name ?? "") + " (" + GetType().FullName + ")"; }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public static void Destroy(Object obj) { Engine.QueueDestroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.go;
            if (IsNull(go)) return;
            // Marks the root of whatever hierarchy the object sits in, unlike Unity, which only
            // warns and does nothing when the target is not a root GameObject or a component on
            // one.
            go.RootObject.m_Kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)Engine.FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return Engine.FindObjectOfType(type); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, false, false, default(Vector3), default(Quaternion)); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, false, false, default(Vector3), default(Quaternion)); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Clone(original, parent, worldPositionStays, false, default(Vector3), default(Quaternion)); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, true, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, true, true, position, rotation); }
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, false, default(Vector3), default(Quaternion)); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, true, true, position, rotation); }
    }

    // Deep clone of objects and GameObject hierarchies, following Unity's serialization rules.
    internal static class Cloner
    {
        static readonly Assembly StubAsm = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, bool setPose, Vector3 pos, Quaternion rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                var copy = (Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, typeof(Object), map, 0);
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = Structure(src, map, pairs);
            foreach (var p in pairs) CopyComponent(p.Key, p.Value, map);
            root.m_Name = src.m_Name + "(Clone)";
            Transform rt = root.tr;
            if (parent == null)
            {
                rt.localPosition = setPose ? pos : src.tr.position;
                rt.localRotation = setPose ? rot : src.tr.rotation;
            }
            else if (setPose)
            {
                rt.SetParentNoNotify(parent, false);
                rt.position = pos; rt.rotation = rot;
            }
            else rt.SetParentNoNotify(parent, worldStays);
            Engine.Activated(root);
            return (Object)map[original];
        }

        static GameObject Structure(GameObject s, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var g = new GameObject(s.m_Name, s.tr is RectTransform);
            g.m_ActiveSelf = s.m_ActiveSelf; g.m_Tag = s.m_Tag; g.m_Layer = s.m_Layer; g.m_HideFlags = s.m_HideFlags;
            map[s] = g;
            foreach (var c in s.comps)
            {
                if (c.m_Destroyed) continue;
                Component d = c is Transform ? g.tr : (Component)New(c.GetType());
                if (!(c is Transform)) g.AttachRaw(d);
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            foreach (var ch in s.tr.children)
            {
                var cg = Structure(ch.go, map, pairs);
                cg.tr.parentT = g.tr; g.tr.children.Add(cg.tr);
            }
            return g;
        }

        static void CopyComponent(Component s, Component d, Dictionary<object, object> map)
        {
            if (s is Behaviour sb) ((Behaviour)d).m_Enabled = sb.m_Enabled;
            d.m_HideFlags = s.m_HideFlags;
            Type stop = s is MonoBehaviour ? typeof(MonoBehaviour) : s is Behaviour ? typeof(Behaviour) : typeof(Component);
            CopyFields(s, d, stop, map, 0);
        }

        internal static object New(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        static bool IsFramework(Assembly a)
        {
            if (a == typeof(object).Assembly) return true;
            string n = a.GetName().Name;
            return n.StartsWith("System") || n.StartsWith("Microsoft") || n == "netstandard" || n == "mscorlib";
        }

        static void CopyFields(object s, object d, Type stop, Dictionary<object, object> map, int depth)
        {
            for (Type t = s.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
            {
                bool stub = t.Assembly == StubAsm;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsLiteral) continue;
                    if (!stub && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !GameSerializable(f.FieldType))) continue;
                    f.SetValue(d, Value(f.GetValue(s), map, depth + 1));
                }
            }
        }

        static bool GameSerializable(Type t)
        {
            // Any struct passes here, while Unity serializes a custom struct only when it is
            // marked Serializable.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            // Element types are checked recursively, so jagged arrays and lists of lists get
            // copied, which Unity's serializer does not support.
            if (t.IsArray) return t.GetArrayRank() == 1 && GameSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return GameSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || IsFramework(t.Assembly)) return false;
            return t.Assembly == StubAsm || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Value(object v, Dictionary<object, object> map, int depth)
        {
            // A null field stays null, whereas Unity's serializer fills a null field of a
            // serializable class with a new instance.
            if (v == null) return null;
            object m;
            if (v is Object o) return map.TryGetValue(o, out m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            // An object reached twice maps to one copy, so shared references stay shared, whereas
            // Unity without SerializeReference gives each field its own copy.
            if (map.TryGetValue(v, out m)) return m;
            if (depth > 16) return v;
            if (v is Delegate del) return Remap(del, map);
            if (v is Array a)
            {
                if (a.Rank != 1) return a.Clone();
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(Value(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)v;
                var nl = (IList)Activator.CreateInstance(t, src.Count);
                map[v] = nl;
                foreach (var e in src) nl.Add(Value(e, map, depth + 1));
                return nl;
            }
            if (IsFramework(t.Assembly)) return v;
            if (t.Assembly != StubAsm && !t.IsDefined(typeof(SerializableAttribute), false)) return v;
            var copy = New(t);
            map[v] = copy;
            CopyFields(v, copy, typeof(object), map, depth);
            return copy;
        }

        static Delegate Remap(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (var part in d.GetInvocationList())
            {
                object nt;
                Delegate np = part.Target is Object o && map.TryGetValue(o, out nt) ? Delegate.CreateDelegate(part.GetType(), nt, part.Method) : part;
                result = Delegate.Combine(result, np);
            }
            return result;
        }
    }
}
