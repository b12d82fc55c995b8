// Stands in for UnityEngine.GameObject: components, active state, tags, layers, Find and SendMessage. A small working replacement.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Keeps components, active state, tag and layer in plain fields, and registers each new object
    /// and component in Engine's lists. activeInHierarchy walks up the parent chain on every call.
    /// Objects whose root is marked as an asset never count as live, so FindWithTag and
    /// FindGameObjectsWithTag skip them along with destroyed and inactive ones.
    /// </summary>
    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> comps = new List<Component>();
        [NonSerialized] internal Transform tr;
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal string m_Tag = "Untagged";
        [NonSerialized] internal int m_Layer;
        [NonSerialized] internal bool m_Asset, m_Kept;

        public GameObject() : this("New Game Object", false) { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            m_Name = name;
            tr = rect ? new RectTransform() : new Transform();
            AttachRaw(tr);
            Engine.objects.Add(this);
        }

        internal void AttachRaw(Component c)
        {
            c.go = this;
            comps.Add(c);
            Engine.components.Add(c);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy { get { return m_ActiveSelf && (tr.parentT == null || tr.parentT.go.activeInHierarchy); } }
        /// <summary>
        /// Any string is stored as the tag here, unlike Unity, which throws when the tag is not
        /// defined in the tag manager.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public int layer { get { return m_Layer; } set { m_Layer = value; } }
        public bool CompareTag(string tag) { return m_Tag == tag; }

        internal GameObject RootObject { get { var t = tr; while (t.parentT != null) t = t.parentT; return t.go; } }
        internal bool IsAsset { get { return RootObject.m_Asset; } }
        // Receives messages and engine updates: alive, not an asset, active in the hierarchy.
        internal bool Live { get { return !m_Destroyed && activeInHierarchy && !IsAsset; } }

        public Scene scene
        {
            get
            {
                var r = RootObject;
                if (r.m_Asset) return default(Scene);
                if (r.m_Kept) return new Scene("DontDestroyOnLoad", -1);
                return SceneManager.GetActiveScene();
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activated(this);
            else if (was && !now) Engine.Deactivated(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1 })
                    if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(tr is RectTransform)) tr.ReplaceWith(new RectTransform());
                return tr;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            AttachRaw(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in comps) if (c is T t && !c.m_Destroyed) return t; return default(T); }
        public Component GetComponent(Type type) { foreach (var c in comps) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in comps) if (c is T t && !c.m_Destroyed) l.Add(t); return l.ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            var t = GetComponent<T>();
            if (t != null) return t;
            foreach (var ch in tr.children.ToArray())
            {
                if (!includeInactive && !ch.go.m_ActiveSelf) continue;
                t = ch.go.GetComponentInChildren<T>(includeInactive);
                if (t != null) return t;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            Collect(l, includeInactive);
            return l.ToArray();
        }
        void Collect<T>(List<T> l, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in comps) if (c is T t && !c.m_Destroyed) l.Add(t);
            foreach (var ch in tr.children.ToArray()) ch.go.Collect(l, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = tr; t != null; t = t.parentT)
            {
                if (!t.go.activeInHierarchy) continue;
                var c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            foreach (var c in comps.ToArray()) if (c is MonoBehaviour && !c.m_Destroyed) Engine.Send(c, methodName, value);
        }

        public static GameObject Find(string name) { return Engine.FindGameObject(name); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
        public static GameObject FindWithTag(string tag)
        {
            foreach (var g in Engine.objects) if (!g.m_Destroyed && g.m_Tag == tag && g.Live) return g;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            foreach (var g in Engine.objects) if (!g.m_Destroyed && g.m_Tag == tag && g.Live) l.Add(g);
            return l.ToArray();
        }
    }
}
