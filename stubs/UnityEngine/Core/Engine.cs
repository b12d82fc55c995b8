// Stands in for the Unity player loop: the frame loop, message dispatch, activation, destruction, scenes; host-facing Engine class. A small working replacement.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<string> Log = new List<string>(); // host
        public static bool QuitRequested; // host
        public static int Frame { get; private set; } // host
        public static event Action SceneLoaded; // host: after a scene's builder ran and its objects woke
        public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>(); // host: the project's Script Execution Order for Start (unlisted scripts are 0)

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> delayedDestroy = new List<KeyValuePair<Object, double>>();
        static readonly List<AsyncOperation> asyncOps = new List<AsyncOperation>();
        internal static readonly List<SceneEntry> scenes = new List<SceneEntry>();
        internal static SceneEntry activeScene, pendingLoad;
        static int building;

        sealed class InvokeEntry { public MonoBehaviour mb; public string name; public double due; public float rate; public bool dead; }
        internal sealed class SceneEntry { public string name; public int index; public Action build; }

        // ---- host API ----
        public static void RegisterScene(string name, int buildIndex, Action build) // host
        {
            scenes.RemoveAll(s => s.name == name || s.index == buildIndex);
            scenes.Add(new SceneEntry { name = name, index = buildIndex, build = build });
        }

        public static void LoadScene(string name) { LoadNow(FindScene(name, -1)); } // host: loads at once, outside the loop

        public static GameObject Prefab(string name) { return Prefab(name, null); } // host: an asset object (no messages, not in a scene)
        public static GameObject Prefab(string name, Transform parent) // host: a child object inside a prefab
        {
            var g = new GameObject(name);
            if (parent == null) g.m_Asset = true; else g.tr.SetParentNoNotify(parent, false);
            return g;
        }

        public static void Build(Action build) // host: runs build with Awake/OnEnable deferred until it returns (as in a scene build)
        {
            building++;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building--; }
            if (building == 0) Sweep();
        }

        public static GameObject[] Roots() // host: root objects of the loaded scene and the kept ones, active or not (no assets)
        {
            var l = new List<GameObject>();
            foreach (var g in objects) if (!g.m_Destroyed && g.tr.parentT == null && !g.m_Asset) l.Add(g);
            return l.ToArray();
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); } // host
        public static void RunSeconds(float realSeconds) { RunFrames((int)Math.Ceiling(realSeconds / 0.02 - 1e-6)); } // host: 50 frames a second

        public static void Reset(int seed = 0) // host: forgets every object, scene, resource and log; fresh time, random and PlayerPrefs
        {
            foreach (var g in objects) { g.m_Destroyed = true; foreach (var c in g.comps) c.m_Destroyed = true; }
            objects.Clear(); components.Clear(); coroutines.Clear(); invokes.Clear();
            pendingDestroy.Clear(); delayedDestroy.Clear(); asyncOps.Clear(); scenes.Clear();
            activeScene = null; pendingLoad = null; building = 0;
            Resources.registry.Clear();
            Time.ResetClock();
            Random.rng = new System.Random(seed);
            Log.Clear(); QuitRequested = false; Frame = 0;
            Application.ResetState();
            PlayerPrefs.Reload();
        }

        public static void Step() // host: one frame
        {
            Frame++;
            Time.Advance();
            RunStarts();
            // Unity may run FixedUpdate and the physics step several times or not at all in one
            // frame to keep up with fixed time; here they run exactly once in each frame while
            // timeScale is above zero.
            if (Time.timeScale > 0f)
            {
                foreach (var c in components.ToArray()) if (Runs(c, true)) Send(c, "FixedUpdate", null);
                foreach (var c in components.ToArray()) if (Runs(c, false)) Guard(c.EngineFixedUpdate);
                Guard(Physics.Step);
                RunStarts();
            }
            // This loop sends no LateUpdate; Unity sends LateUpdate to each enabled, started
            // script after Update and the coroutine step.
            foreach (var c in components.ToArray()) if (Runs(c, true)) Send(c, "Update", null);
            StepCoroutines();
            StepInvokes();
            foreach (var c in components.ToArray()) if (Runs(c, false)) Guard(c.EngineUpdate);
            Guard(Input.EndFrame);
            Guard(UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.EndFrame);
            EndOfFrame();
        }

        static void Guard(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }

        static bool Runs(Component c, bool script)
        {
            if (c.m_Destroyed || !c.go.Live) return false;
            if (c is Behaviour b && !b.m_Enabled) return false;
            return !script || (c is MonoBehaviour && c.m_Started);
        }

        // Lower execution order first, then creation order; what a Start creates starts before the scripts ordered after it.
        static void RunStarts()
        {
            for (Component next = null; ; next = null)
            {
                foreach (var c in components)
                    if (c is MonoBehaviour && !c.m_Started && c.m_Awoken && Runs(c, false) && (next == null || Order(c) < Order(next))) next = c;
                if (next == null) return;
                next.m_Started = true; Send(next, "Start", null);
            }
        }

        static int Order(Component c) { return ExecutionOrder.TryGetValue(c.GetType(), out int o) ? o : 0; }

        static void EndOfFrame()
        {
            for (int i = delayedDestroy.Count - 1; i >= 0; i--)
                if (Time.clock >= delayedDestroy[i].Value - 1e-6) { pendingDestroy.Add(delayedDestroy[i].Key); delayedDestroy.RemoveAt(i); }
            FlushDestroys();
            foreach (var op in asyncOps.ToArray())
            {
                // Progress is faked at 0.3 per frame and capped at 0.9, so a new operation reads
                // 0.3, 0.6 and 0.9 after three frames. At the end of the fourth frame, if
                // activation is allowed and no other load is queued, the scene loads. In Unity,
                // progress follows the real loading.
                if (op.m_Progress < 0.9f) op.m_Progress = Math.Min(0.9f, op.m_Progress + 0.3f);
                else if (op.allowSceneActivation && pendingLoad == null) { pendingLoad = op.m_Scene; op.m_Queued = true; }
            }
            if (pendingLoad != null)
            {
                var s = pendingLoad; pendingLoad = null;
                LoadNow(s);
                foreach (var op in asyncOps.ToArray()) if (op.m_Queued && op.m_Scene == s) { op.m_Progress = 1f; op.m_Done = true; asyncOps.Remove(op); }
            }
            objects.RemoveAll(g => g.m_Destroyed);
            components.RemoveAll(c => c.m_Destroyed);
        }

        static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var a = pendingDestroy.ToArray(); pendingDestroy.Clear();
                foreach (var o in a) DestroyNow(o);
            }
        }

        // ---- scenes ----
        internal static SceneEntry FindScene(string name, int index)
        {
            foreach (var s in scenes) if (name != null ? s.name == name : s.index == index) return s;
            throw new ArgumentException("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings");
        }

        internal static void QueueLoad(SceneEntry s) { pendingLoad = s; }

        internal static AsyncOperation QueueLoadAsync(SceneEntry s)
        {
            var op = new AsyncOperation { m_Scene = s };
            asyncOps.Add(op);
            return op;
        }

        static void LoadNow(SceneEntry s)
        {
            foreach (var g in objects.ToArray())
                if (!g.m_Destroyed && g.tr.parentT == null && !g.m_Asset && !g.m_Kept) DestroyNow(g);
            FlushDestroys();
            activeScene = s;
            Build(s.build);
            var h = SceneLoaded; if (h != null) Guard(h);
        }

        // ---- activation ----
        internal static void Activated(GameObject g)
        {
            if (building > 0 || !g.Live) return;
            WakeTree(g);
        }

        static void WakeTree(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) { if (!g.Live) return; Wake(c); }
            foreach (var ch in g.tr.children.ToArray()) if (ch.go.m_ActiveSelf && g.Live) WakeTree(ch.go);
        }

        static void Wake(Component c)
        {
            if (c.m_Destroyed) return;
            if (!c.m_Awoken) { c.m_Awoken = true; if (c is MonoBehaviour) Send(c, "Awake", null); }
            if (c is Behaviour b && b.m_Enabled && !c.m_OnEnabled && !c.m_Destroyed && c.go.Live)
            {
                c.m_OnEnabled = true;
                if (c is MonoBehaviour) Send(c, "OnEnable", null);
            }
        }

        static void Sweep()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                var g = objects[i];
                if (!g.Live) continue;
                foreach (var c in g.comps.ToArray()) { if (!g.Live) break; Wake(c); }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (building == 0 && c.go.Live) Wake(c);
        }

        internal static void Deactivated(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) Sleep(c);
            foreach (var ch in g.tr.children.ToArray()) Deactivated(ch.go);
        }

        static void Sleep(Component c)
        {
            if (c.m_OnEnabled) { c.m_OnEnabled = false; if (c is MonoBehaviour) Send(c, "OnDisable", null); }
            if (c is MonoBehaviour mb) StopCoroutines(mb, null);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_Enabled) { if (building == 0 && b.go != null && b.go.Live) Wake(b); }
            else if (b.m_OnEnabled) { b.m_OnEnabled = false; if (b is MonoBehaviour) Send(b, "OnDisable", null); }
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object o, float t)
        {
            if (Object.IsNull(o)) return;
            if (t <= 0f) pendingDestroy.Add(o);
            else delayedDestroy.Add(new KeyValuePair<Object, double>(o, Time.clock + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            if (o is GameObject g)
            {
                if (g.Live) Deactivated(g);
                DestroyTree(g);
                var p = g.tr.parentT;
                if (p != null) { p.children.Remove(g.tr); g.tr.parentT = null; }
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (o is Component c)
            {
                Sleep(c);
                if (c.m_Awoken && c is MonoBehaviour && !c.m_Destroyed) Send(c, "OnDestroy", null);
                c.m_Destroyed = true;
                c.go.comps.Remove(c);
                Forget(c);
            }
            else o.m_Destroyed = true;
        }

        static void DestroyTree(GameObject g)
        {
            if (g.m_Destroyed) return;
            foreach (var c in g.comps.ToArray())
                if (c.m_Awoken && c is MonoBehaviour && !c.m_Destroyed && !g.IsAsset) Send(c, "OnDestroy", null);
            foreach (var ch in g.tr.children.ToArray()) DestroyTree(ch.go);
            g.m_Destroyed = true;
            foreach (var c in g.comps) { c.m_Destroyed = true; Forget(c); }
        }

        static void Forget(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            StopCoroutines(mb, null);
            CancelInvoke(mb, null);
        }

        // ---- finding ----
        internal static GameObject FindGameObject(string name)
        {
            if (name.IndexOf('/') < 0)
            {
                foreach (var g in objects) if (g.m_Name == name && g.Live) return g;
                return null;
            }
            bool rooted = name.StartsWith("/");
            string path = name.TrimStart('/');
            int cut = path.IndexOf('/');
            string first = path.Substring(0, cut), rest = path.Substring(cut + 1);
            for (int pass = 0; pass < (rooted ? 1 : 2); pass++)
                foreach (var g in objects)
                {
                    if (g.m_Name != first || (pass == 0) != (g.tr.parentT == null) || !g.Live) continue;
                    var t = rest.Length == 0 ? g.tr : g.tr.Find(rest);
                    if (t != null && t.go.Live) return t.go;
                }
            return null;
        }

        internal static Object FindObjectOfType(Type t)
        {
            if (t == typeof(GameObject)) { foreach (var g in objects) if (g.Live) return g; return null; }
            foreach (var c in components) if (!c.m_Destroyed && t.IsInstanceOfType(c) && c.go.Live) return c;
            return null;
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo[]> messageCache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] FindMessage(Type type, string name)
        {
            MethodInfo[] found;
            if (messageCache.TryGetValue((type, name), out found)) return found;
            found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                var l = new List<MethodInfo>();
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) l.Add(m);
                if (l.Count > 0) { found = l.ToArray(); break; }
            }
            messageCache[(type, name)] = found;
            return found;
        }

        // Calls the most-derived declaration of a message on one component; exceptions are logged and swallowed.
        internal static void Send(Component c, string name, object arg)
        {
            var ms = FindMessage(c.GetType(), name);
            if (ms == null) return;
            MethodInfo pick = null, none = null;
            foreach (var m in ms)
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) none = none ?? m;
                else if (pick == null && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) pick = m;
            }
            if (arg == null && none != null || pick == null) pick = none;
            if (pick == null) return;
            try
            {
                object r = pick.Invoke(c, BindingFlags.DoNotWrapExceptions, null, pick.GetParameters().Length == 0 ? null : new[] { arg }, null);
                // Any message that returns an IEnumerator is run as a coroutine here, Awake and
                // Update included; Unity allows this only for some messages, such as Start.
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- invokes ----
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            if (Object.IsNull(mb)) return;
            invokes.Add(new InvokeEntry { mb = mb, name = name, due = Time.clock + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (var i in invokes) if (i.mb == (object)mb && (name == null || i.name == name)) i.dead = true;
        }

        internal static bool IsInvoking(MonoBehaviour mb, string name)
        {
            foreach (var i in invokes) if (!i.dead && i.mb == (object)mb && i.name == name) return true;
            return false;
        }

        static void StepInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.dead || Object.IsNull(i.mb)) { i.dead = true; continue; }
                if (Time.clock < i.due - 1e-6) continue;
                if (i.rate < 0f) i.dead = true;
                else i.due = Math.Max(i.due + i.rate, Time.clock + (i.rate > 0f ? 0 : 1e-4));
                Send(i.mb, i.name, null);
            }
            invokes.RemoveAll(i => i.dead);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (mb.go == null || mb.m_Destroyed || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, routine = routine };
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb, IEnumerator routine)
        {
            foreach (var co in coroutines) if (co.owner == (object)mb && (routine == null || co.routine == routine)) co.done = true;
        }

        static void Advance(Coroutine co)
        {
            co.frame = Frame;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); co.done = true; return; }
            if (!more || co.done) { co.done = true; return; }
            object y = co.routine.Current;
            co.wait = y;
            if (y is WaitForSeconds w) co.until = Time.clock + w.m_Seconds;
            else if (y is WaitForSecondsRealtime r) co.until = Time.realClock + r.waitTime;
            else if (y is IEnumerator nested && !(y is CustomYieldInstruction)) co.wait = StartCoroutine(co.owner, nested);
        }

        static bool Ready(Coroutine co)
        {
            if (co.frame == Frame) return false;
            object y = co.wait;
            if (y == null) return true;
            if (y is WaitForSeconds) return Time.clock >= co.until - 1e-6;
            if (y is WaitForSecondsRealtime) return Time.realClock >= co.until - 1e-6;
            if (y is Coroutine c) return c.done;
            if (y is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (y is AsyncOperation op) return op.isDone;
            // Any other yielded object resumes the routine on the next frame; Unity gives
            // WaitForFixedUpdate and WaitForEndOfFrame their own timing.
            return true;
        }

        static void StepCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (Object.IsNull(co.owner) || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }
    }
}
