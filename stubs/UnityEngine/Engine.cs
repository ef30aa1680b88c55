// Stand-in for the engine's player loop (UnityEngine): the frame clock (Time), the live-object registry,
// lifecycle calls (Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy/OnApplicationQuit), coroutine
// scheduling, deferred Destroy and scene switching. Engine is the host's handle: it steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)Engine.clock;
    }

    /// <summary>
    /// The frame driver for the host and tests. Step(dt) runs one frame: time advances, input edges are computed,
    /// Start runs for new scripts, Update for active and enabled ones (creation order), coroutines resume,
    /// LateUpdate, then <see cref="Ticked"/> (tweens), WaitForEndOfFrame coroutines, the deferred Destroys, and
    /// finally a scene load requested by SceneManager.LoadScene.
    /// </summary>
    public static class Engine
    {
        public static float DefaultStep = 1f / 30f;
        /// <summary>Raised once per frame after Update/coroutines/LateUpdate with Time.deltaTime (tweens hook it).</summary>
        public static event Action<float> Ticked;
        /// <summary>Raised by Reset before anything is destroyed (other stand-ins clear their state).</summary>
        public static event Action Resetting;
        /// <summary>Exceptions thrown by scripts during lifecycle calls, coroutines and Ticked handlers (logged, as
        /// the engine does). Set ThrowExceptions to rethrow them instead.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool ThrowExceptions;

        internal static int frame;
        internal static double clock;
        internal static bool inStep;
        internal enum Phase { Idle, Update, EndOfFrame }
        internal static Phase phase;

        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<(int frame, Action action)> nextFrame = new List<(int, Action)>();

        /// <summary>Runs the action in a later frame, before the tweens: an outside service answering a call.</summary>
        public static void NextFrame(Action action) => nextFrame.Add((frame, action));
        internal static string pendingScene;

        // ================= frame loop =================
        public static void Step() => Step(DefaultStep);
        public static void Step(float dt)
        {
            if (inStep) throw new InvalidOperationException("Engine.Step called from inside a frame");
            inStep = true;
            try
            {
                frame++;
                Time.deltaTime = dt;
                clock += dt;
                phase = Phase.Update;
                Input.BeginFrame();

                var snapshot = behaviours.ToArray();
                foreach (var b in snapshot)
                    if (!b.started && CanRun(b)) { b.started = true; CallLifecycle(b, "Start"); }
                foreach (var b in snapshot)
                    if (b.started && CanRun(b)) { if (b.updateCall == null) b.updateCall = MakeCall(b, "Update"); if (b.updateCall != NoOp) Guard(b.updateCall); }
                foreach (var co in coroutines.ToArray())
                    if (co.ReadyInUpdatePhase()) co.Advance();
                foreach (var b in snapshot)
                    if (b.started && CanRun(b)) { if (b.lateUpdateCall == null) b.lateUpdateCall = MakeCall(b, "LateUpdate"); if (b.lateUpdateCall != NoOp) Guard(b.lateUpdateCall); }
                foreach (var due in nextFrame.FindAll(q => q.frame < frame)) { nextFrame.Remove(due); Guard(due.action); }
                if (Ticked != null)
                    foreach (Action<float> h in Ticked.GetInvocationList()) Guard(() => h(Time.deltaTime));

                phase = Phase.EndOfFrame;
                foreach (var co in coroutines.ToArray())
                    if (!co.done && co.wait == Coroutine.Wait.EndOfFrame && frame >= co.readyFrame) co.Advance();
                FlushDestroys();
                if (pendingScene != null)
                {
                    var s = pendingScene; pendingScene = null;
                    SwitchScene(s);
                }
            }
            finally { inStep = false; phase = Phase.Idle; }
        }

        /// <summary>Runs frames of dt for the given seconds (at least one frame when seconds &gt; 0).</summary>
        public static void Run(float seconds, float dt = 0)
        {
            if (dt <= 0) dt = DefaultStep;
            int n = (int)Math.Ceiling(seconds / dt - 1e-4);
            for (int i = 0; i < n; i++) Step(dt);
        }

        /// <summary>Destroys every object (OnDestroy runs), clears caches, clock, input and pending work: a fresh engine for a test.
        /// Host settings (Application, Screen, Resources root, Random seed) are kept.</summary>
        public static void Reset()
        {
            Resetting?.Invoke();
            foreach (var r in LiveRoots().ToArray()) Guard(() => DestroyNow(r));
            live.Clear(); behaviours.Clear(); coroutines.Clear(); pendingDestroy.Clear(); nextFrame.Clear();
            pendingScene = null;
            frame = 0; clock = 0;
            Time.deltaTime = 0;
            Input.ResetState();
            Resources.ClearCache();
            Camera.allCamerasList.Clear();
            Collider2D.all.Clear();
            SceneManagement.SceneManager.activeSceneName = "";
            Errors.Clear();
        }

        /// <summary>Calls OnApplicationQuit on the scripts of active objects, as the engine does on shutdown.</summary>
        public static void Quit()
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.gameObjectRaw.activeInHierarchy) CallLifecycle(b, "OnApplicationQuit");
        }

        /// <summary>The live root objects of the scene, in creation order (for the host's "show").</summary>
        public static IEnumerable<GameObject> AllRoots => LiveRoots();

        internal static IEnumerable<GameObject> LiveRoots()
        {
            foreach (var go in live.ToArray()) if (!go.destroyed && go.transform.parentRaw == null) yield return go;
        }
        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (var go in live.ToArray()) if (!go.destroyed) yield return go;
        }

        // ================= registry & lifecycle =================
        /// <summary>Makes a subtree part of the running scene: registers it, then Awake/OnEnable on what is active.</summary>
        internal static void MakeLive(GameObject root) => MakeLive(new[] { root });
        internal static void MakeLive(IEnumerable<GameObject> roots)
        {
            var list = roots.ToList();
            foreach (var r in list) RegisterTree(r);
            foreach (var r in list) RefreshTree(r);
        }
        static void RegisterTree(GameObject go)
        {
            if (!go.isLive)
            {
                go.isLive = true;
                live.Add(go);
                foreach (var c in go.components) Register(c);
            }
            foreach (var ch in go.transform.children) RegisterTree(ch.gameObjectRaw);
        }
        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
        }

        /// <summary>Brings every component under go in line with its active/enabled state (pre-order).</summary>
        internal static void RefreshTree(GameObject go)
        {
            if (!go.isLive || go.destroyed) return;
            foreach (var c in go.components.ToArray()) Refresh(c);
            foreach (var ch in go.transform.children.ToArray()) RefreshTree(ch.gameObjectRaw);
        }

        internal static void Refresh(Component c)
        {
            var go = c.gameObjectRaw;
            if (c.destroyed || go == null || !go.isLive) return;
            bool active = go.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true;
                Guard(c.EngineAwake);
                if (c is MonoBehaviour) CallLifecycle(c, "Awake");
                if (c.destroyed || !go.activeInHierarchy) return;
            }
            bool want = active && (!(c is Behaviour b) || b.enabledRaw);
            if (want && !c.enabledState)
            {
                c.enabledState = true;
                if (c is MonoBehaviour) CallLifecycle(c, "OnEnable");
            }
            else if (!want && c.enabledState)
            {
                c.enabledState = false;
                if (c is MonoBehaviour) CallLifecycle(c, "OnDisable");
            }
            if (!active && c is MonoBehaviour mb) StopCoroutinesOf(mb);
        }

        static bool CanRun(MonoBehaviour b) =>
            !b.destroyed && b.enabledRaw && b.awoken && b.gameObjectRaw.isLive && b.gameObjectRaw.activeInHierarchy;

        static void StopCoroutinesOf(MonoBehaviour mb)
        {
            foreach (var co in coroutines.ToArray()) if (co.owner == mb) co.Stop();
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            bool wantGo = type.IsAssignableFrom(typeof(GameObject));
            foreach (var go in live.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (wantGo) yield return go;
                foreach (var c in go.components.ToArray())
                    if (type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ================= destroy =================
        internal static void RequestDestroy(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        /// <summary>Runs the Destroys requested so far (the engine does this at the end of each frame).</summary>
        internal static void FlushDestroys()
        {
            bool any = false;
            while (pendingDestroy.Count > 0)
            {
                var batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in batch) { DestroyNow(o); any = true; }
            }
            if (any)
            {
                live.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null || obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    var all = new List<GameObject>();
                    CollectTree(go, all);
                    foreach (var g in all) foreach (var c in g.components.ToArray()) TearDown(c);
                    go.transform.AttachRaw(null);
                    foreach (var g in all)
                    {
                        foreach (var c in g.components) c.destroyed = true;
                        g.destroyed = true;
                    }
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
                    break;
                case Component comp:
                    TearDown(comp);
                    comp.gameObjectRaw?.components.Remove(comp);
                    comp.destroyed = true;
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }
        static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var ch in go.transform.children.ToArray()) CollectTree(ch.gameObjectRaw, into);
        }
        static void TearDown(Component c)
        {
            if (c.destroyed) return;
            if (c.enabledState)
            {
                c.enabledState = false;
                if (c is MonoBehaviour) CallLifecycle(c, "OnDisable");
            }
            if (c is MonoBehaviour mb) StopCoroutinesOf(mb);
            if (c.awoken)
            {
                if (c is MonoBehaviour) CallLifecycle(c, "OnDestroy");
                Guard(c.EngineDestroy);
            }
        }

        // ================= scenes =================
        static void SwitchScene(string name)
        {
            foreach (var r in LiveRoots().ToArray())
                if (!r.dontDestroyOnLoad) DestroyNow(r);
            FlushDestroys();
            live.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            SceneManagement.SceneManager.activeSceneName = name;
            SceneLoader.Load(name);
        }

        // ================= reflection calls =================
        static readonly Dictionary<(Type, string), MethodInfo> lifecycleCache = new Dictionary<(Type, string), MethodInfo>();
        static readonly Action NoOp = () => { };

        /// <summary>A parameterless instance method of that name declared on the type or a base class (any visibility).</summary>
        internal static MethodInfo FindLifecycle(Type type, string name)
        {
            if (lifecycleCache.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (m != null) break;
            }
            lifecycleCache[(type, name)] = m;
            return m;
        }

        static Action MakeCall(MonoBehaviour b, string name)
        {
            var m = FindLifecycle(b.GetType(), name);
            if (m == null) return NoOp;
            if (m.ReturnType == typeof(void)) return (Action)Delegate.CreateDelegate(typeof(Action), b, m);
            return () => Call(b, m, null);
        }

        static void CallLifecycle(Component c, string name)
        {
            var m = FindLifecycle(c.GetType(), name);
            if (m != null) Call(c, m, null);
        }

        /// <summary>Invokes a script method; an IEnumerator result is started as a coroutine; exceptions are reported.</summary>
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            object result = null;
            try { result = m.Invoke(target, args); }
            catch (TargetInvocationException ex) { ReportException(ex.InnerException ?? ex); return null; }
            if (result is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            return result;
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception ex) { ReportException(ex); }
        }

        internal static void ReportException(Exception ex)
        {
            Debug.LogException(ex);
            if (ThrowExceptions) ExceptionDispatchInfo.Capture(ex).Throw();
        }
    }
}
