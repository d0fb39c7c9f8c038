// Stand-in for the Unity player loop (engine not rebuilt): frames, messages, lifecycle, cloning, scenes and prefabs for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<InvokeCall> invokes = new List<InvokeCall>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static List<Tuple<double, Object>> destroyQueue = new List<Tuple<double, Object>>();
        static List<Tuple<double, Action>> timers = new List<Tuple<double, Action>>();
        static int deferActivation, pendingScene = -1;
        static AsyncOperation pendingOp;
        static bool inFrame, inEndOfFrame, quitRequested;
        internal static bool quitCancelled;
        internal static double now, unscaledNow;
        const float Frame = 1f / 60f;

        public static string DataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "data");
        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static TextWriter LogWriter { get; set; } = Console.Out;
        public static List<string> Logs = new List<string>();
        public static bool HasQuit { get; private set; }
        internal static bool InFrame { get { return inFrame; } }

        internal static void Log(string line)
        {
            Logs.Add(line);
            LogWriter?.WriteLine(line);
        }

        // ---- host contract ----
        public static void Reset()
        {
            for (int i = 0; i < 3 && objects.Count > 0; i++)
                foreach (var g in objects.Where(g => g.transform.parentT == null).ToList()) DestroyNow(g);
            foreach (var g in objects) { g.destroyed = true; g.comps.ForEach(c => c.destroyed = true); }
            objects.Clear(); invokes.Clear(); coroutines.Clear(); destroyQueue.Clear(); timers.Clear();
            prefabs.Clear(); scenes.Clear(); Resources.cache.Clear();
            now = unscaledNow = 0;
            Time.timeScale = 1f; Time.frameCount = 0; Time.deltaTime = Time.unscaledDeltaTime = 0;
            Input.Clear(); PlayerPrefs.Drop(); Physics2D.Reset(); Logs.Clear();
            deferActivation = 0; pendingScene = -1; pendingOp = null;
            quitRequested = quitCancelled = HasQuit = false;
            // Unity seeds Random differently on each launch; resetting here always reseeds with 0,
            // so every run repeats the same numbers.
            Random.InitState(0);
        }

        public static void RegisterScene(int buildIndex, Action build) { scenes[buildIndex] = build; }

        public static void LoadScene(int buildIndex)
        {
            foreach (var g in objects.Where(g => g.transform.parentT == null && !g.ddol && !g.prefab).ToList()) DestroyNow(g);
            deferActivation++;
            try { scenes[buildIndex](); }
            finally { deferActivation--; }
            foreach (var g in objects.Where(g => g.transform.parentT == null).ToList())
                if (g.activeInHierarchy) Activate(g);
        }

        public static GameObject NewPrefab(string name)
        {
            var g = new GameObject(name, true) { prefab = true };
            g.AddComponent(typeof(Transform));
            return g;
        }
        public static void RegisterPrefab(string resourcesPath, GameObject prefab) { prefab.prefab = true; prefabs[resourcesPath] = prefab; }

        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds * 60f);
            for (int i = 0; i < n && !HasQuit; i++) Step();
        }

        public static void PressKey(KeyCode key) { Input.pending.Add(key); }
        public static void Seed(int seed) { Random.InitState(seed); }

        public static void ApplicationPause(bool paused)
        {
            foreach (var mb in Behaviours().Where(m => m.awoken && m.go.activeInHierarchy).ToList())
                if (!mb.destroyed) Send(mb, "OnApplicationPause", paused);
        }

        static bool quitting;
        public static void Quit()
        {
            if (HasQuit || quitting) return;
            quitting = true;
            quitCancelled = false;
            foreach (var mb in Behaviours().Where(m => m.awoken && m.go.activeInHierarchy).ToList())
                if (!mb.destroyed) Send(mb, "OnApplicationQuit");
            quitting = false;
            if (quitCancelled) { quitCancelled = false; return; }
            foreach (var g in objects.Where(g => g.transform.parentT == null && !g.prefab && g.activeInHierarchy).ToList()) Deactivate(g);
            foreach (var g in objects.Where(g => g.transform.parentT == null && !g.prefab).ToList()) DestroyNow(g);
            PlayerPrefs.Flush();
            HasQuit = true;
        }
        internal static void RequestQuit() { if (inFrame) quitRequested = true; else Quit(); }

        public static void AddAnimatorClip(Animator animator, string trigger, string stateName, float length, params (float time, string method)[] events)
        {
            animator.clips.RemoveAll(c => c.trigger == trigger);
            animator.clips.Add(new AnimClip { trigger = trigger, state = stateName, length = length, events = events.OrderBy(e => e.time).ToArray() });
        }

        public static IEnumerable<GameObject> AllObjects() { return objects.Where(g => !g.destroyed && !g.transform.root.go.prefab).ToList(); }

        internal static void After(float seconds, Action a) { timers.Add(Tuple.Create(unscaledNow + seconds, a)); }

        internal static AsyncOperation QueueScene(int index)
        {
            pendingScene = index;
            return pendingOp = new AsyncOperation();
        }

        // ---- the frame ----
        public static void Step()
        {
            if (HasQuit) return;
            inFrame = true;
            Time.frameCount++;
            Time.unscaledDeltaTime = Frame;
            Time.deltaTime = Frame * Time.timeScale;
            unscaledNow += Frame;
            now += Time.deltaTime;
            if (pendingScene >= 0)
            {
                int s = pendingScene; var op = pendingOp;
                pendingScene = -1;
                Guard(() => LoadScene(s));
                if (op != null) op.isDone = true;
            }
            Input.BeginFrame();
            foreach (var t in timers.Where(t => t.Item1 <= unscaledNow).ToList()) { timers.Remove(t); Guard(t.Item2); }

            foreach (var mb in Live().Where(m => !m.started).ToList())
                if (IsLive(mb) && !mb.started) { mb.started = true; Send(mb, "Start"); }
            if (Time.deltaTime > 0)
            {
                // Unity runs FixedUpdate on its own fixed time step, zero or several times per
                // frame; here it runs exactly once per 1/60-second frame with the frame's scaled
                // delta.
                Each("FixedUpdate");
                Guard(() => Physics2D.Step(Time.deltaTime));
            }
            foreach (var inv in invokes.Where(i => i.due <= now + 1e-6).ToList())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.mb.destroyed) { invokes.Remove(inv); continue; }
                invokes.Remove(inv);
                var m = Find(inv.mb.GetType(), inv.name, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.mb.GetType().Name + "." + inv.name + " couldn't be called.");
                else Call(inv.mb, m, new object[0]);
            }
            Each("Update");
            RunCoroutines(false);
            foreach (var g in objects.Where(g => g.activeInHierarchy).ToList())
                foreach (var c in g.comps.ToList())
                {
                    if (c is Animator an) Guard(an.Advance);
                    else if (c is AudioSource au) au.Advance();
                }
            Each("LateUpdate");
            // Unity sends OnWillRenderObject once for each camera that renders the object; here
            // every live behaviour on an object with an enabled Renderer gets it once a frame,
            // seen or not.
            foreach (var mb in Live())
                if (IsLive(mb) && mb.go.GetComponent<Renderer>() is Renderer r && r.enabled) Send(mb, "OnWillRenderObject");
            // Unity calls OnGUI several times a frame, once per GUI event such as layout and
            // repaint; here it is called once.
            Each("OnGUI");
            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;
            // Unity destroys objects after the Update loop and before rendering; here queued
            // destroys run only after OnGUI and the end-of-frame coroutines.
            for (int pass = 0; pass < 10; pass++)
            {
                var due = destroyQueue.Where(d => d.Item1 <= now).ToList();
                if (due.Count == 0) break;
                foreach (var d in due) { destroyQueue.Remove(d); DestroyNow(d.Item2); }
            }
            inFrame = false;
            PlayerPrefs.Flush();
            if (quitRequested) { quitRequested = false; Quit(); }
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
        }

        static IEnumerable<MonoBehaviour> Behaviours() { return objects.ToList().SelectMany(g => g.comps.OfType<MonoBehaviour>()); }
        static bool IsLive(MonoBehaviour mb) { return !mb.destroyed && mb.live && mb.go.activeInHierarchy; }
        static List<MonoBehaviour> Live() { return Behaviours().Where(IsLive).ToList(); }

        static void Each(string message)
        {
            foreach (var mb in Live())
                if (IsLive(mb) && mb.started) Send(mb, message);
        }

        // ---- messages ----
        static Dictionary<Tuple<Type, string, int>, MethodInfo> methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argc)
        {
            var key = Tuple.Create(type, name, argc);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.ContainsGenericParameters);
            return methods[key] = m;
        }

        internal static bool Send(MonoBehaviour mb, string name, params object[] args)
        {
            var m = args.Length > 0 ? Find(mb.GetType(), name, args.Length) : null;
            if (m != null) { Call(mb, m, args); return true; }
            m = Find(mb.GetType(), name, 0);
            if (m == null) return false;
            Call(mb, m, new object[0]);
            return true;
        }

        static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                var r = m.Invoke(mb, args);
                if (r is IEnumerator e && m.Name == "Start") mb.StartCoroutine(e);
                return r;
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        // ---- lifecycle ----
        internal static void Wake(MonoBehaviour mb)
        {
            if (deferActivation > 0 || mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.live && !mb.destroyed && mb.go.activeInHierarchy) { mb.live = true; Send(mb, "OnEnable"); }
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (active) Activate(go); else Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            if (deferActivation > 0) return;
            foreach (var an in go.comps.OfType<Animator>()) an.Rebind();
            foreach (var mb in go.comps.OfType<MonoBehaviour>().ToList())
            {
                if (!go.activeInHierarchy) return;
                Wake(mb);
            }
            foreach (var ch in go.transform.children.ToList())
                if (go.activeInHierarchy && ch.go.activeInHierarchy) Activate(ch.go);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var mb in go.comps.OfType<MonoBehaviour>().ToList())
            {
                Kill(c => c.mb == (object)mb);
                if (mb.live) { mb.live = false; Send(mb, "OnDisable"); }
            }
            foreach (var ch in go.transform.children.ToList())
                if (ch.go.self) Deactivate(ch.go);
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            // A prefab destroyed outside a frame with no delay goes at once here, whereas Unity
            // refuses to destroy assets through Destroy and logs an error.
            if (obj is GameObject g && g.prefab && t <= 0 && !inFrame) { DestroyNow(obj); return; }
            destroyQueue.Add(Tuple.Create(now + t, obj));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                var tree = go.Tree(true).ToList();
                foreach (var g in tree)
                    foreach (var mb in g.comps.OfType<MonoBehaviour>().ToList())
                        if (mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
                go.transform.parentT?.children.Remove(go.transform);
                foreach (var g in tree)
                {
                    g.destroyed = true;
                    foreach (var c in g.comps) Drop(c);
                    objects.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
                if (c is MonoBehaviour mb)
                {
                    if (mb.live) { mb.live = false; Send(mb, "OnDisable"); }
                    if (mb.awoken) Send(mb, "OnDestroy");
                }
                c.go.comps.Remove(c);
                Drop(c);
            }
            else obj.destroyed = true;
        }

        static void Drop(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                mb.live = false;
                invokes.RemoveAll(i => i.mb == (object)mb);
                Kill(k => k.mb == (object)mb);
            }
        }

        // ---- coroutines ----
        internal static void Kill(Predicate<Coroutine> which)
        {
            foreach (var c in coroutines.Where(c => which(c)).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        internal static void Resume(Coroutine c)
        {
            if (c.done) return;
            bool more;
            try { more = c.e.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (c.done) return;
            if (!more)
            {
                c.done = true;
                coroutines.Remove(c);
                var w = c.waiter;
                if (w != null && !w.done) Resume(w);
                return;
            }
            var y = c.e.Current;
            c.frame = Time.frameCount;
            c.late = inEndOfFrame;
            if (y is IEnumerator ie && !(y is Coroutine)) y = c.mb.StartCoroutine(ie);
            if (y is Coroutine inner && !inner.done) inner.waiter = c;
            if (y is WaitForSeconds ws) c.until = now + ws.seconds;
            c.wait = y;
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            var y = c.wait;
            if (y is WaitForEndOfFrame) return endOfFrame && !(c.frame == Time.frameCount && c.late);
            if (endOfFrame) return false;
            if (y is Coroutine inner) return inner.done && c.frame < Time.frameCount;
            if (y is AsyncOperation op) return op.isDone;
            if (y is WaitForSeconds) return now >= c.until - 1e-6;
            return c.frame < Time.frameCount;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.mb.destroyed || !c.mb.go.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
                if (Ready(c, endOfFrame)) Resume(c);
            }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Tuple<Vector3, Quaternion> at)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var rootGo = original as GameObject ?? (original as Component)?.go;
            if (rootGo == null)
            {
                // Objects that are neither GameObjects nor components get a shallow
                // MemberwiseClone, so their lists and arrays stay shared with the original; Unity
                // copies their serialized data instead.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.id = new Object().id;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(rootGo, map);
            foreach (var p in map.ToList())
                if (p.Key is Component oc) CopyFields(oc, (Component)p.Value, map);
            clone.name = rootGo.name + "(Clone)";
            deferActivation++;
            try
            {
                if (at != null) { clone.transform.position = at.Item1; clone.transform.rotation = at.Item2; }
            }
            finally { deferActivation--; }
            if (clone.activeInHierarchy) Activate(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, true) { self = src.self, tag = src.tag };
            map[src] = g;
            foreach (var c in src.comps.Where(c => !c.destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.comps.Add(n);
                map[c] = n;
            }
            foreach (var ch in src.transform.children)
            {
                var cg = CloneTree(ch.go, map);
                cg.transform.parentT = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        static Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var t = type; t != null; t = t.BaseType)
                if (t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object))
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NoCloneAttribute))) continue;
                    // Fields declared in a type that has a namespace are copied whatever their
                    // access or attributes, unlike Unity, which copies only serialized fields;
                    // other types get the public-or-SerializeField, not readonly, not
                    // NonSerialized test.
                    if (t.Namespace == null && (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType))) continue;
                    l.Add(f);
                }
            return fieldCache[type] = l.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, CloneValue(f.GetValue(src), map, 0));
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            // Unity does not copy plain delegates on Instantiate; here each one is copied, with
            // any target inside the cloned tree swapped for its clone.
            if (v is Delegate d)
            {
                Delegate r = null;
                foreach (var x in d.GetInvocationList())
                    r = Delegate.Combine(r, x.Target is Object t && map.TryGetValue(t, out var nt) ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x);
                return r;
            }
            var type = v.GetType();
            if (type.IsValueType || depth > 8) return v;
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                for (int i = 0; i < na.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var x in (IList)v) nl.Add(CloneValue(x, map, depth + 1));
                return nl;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), true)) return v;
            var copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, CloneValue(f.GetValue(v), map, depth + 1));
            return copy;
        }
    }
}
