// Part of the engine stand-in's runtime: the object registry, script lifecycle, frame loop, destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Runtime
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();        // every live GameObject, creation order
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<MonoBehaviour> deferredAwake = new List<MonoBehaviour>();
        static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();

        internal static string activeScene = "";
        internal static bool inFrame;
        internal static bool pastEndOfFrame;
        internal static bool building;
        internal static int fixedStepCount;
        static bool loading;
        static string pendingScene;
        static AsyncOperation pendingOperation;

        public static GameObject[] SceneObjects() { return objects.Where(go => go.InScene).ToArray(); }

        // ---- lifecycle ----

        /// <summary>A script was added: it wakes now, or when the scene being built is complete.</summary>
        public static void Added(MonoBehaviour mb)
        {
            behaviours.Add(mb);
            if (building)
            {
                mb.deferred = true;
                deferredAwake.Add(mb);
            }
            else Refresh(mb);
        }

        /// <summary>Brings a script's Awake/OnEnable/OnDisable up to date with its object's state.</summary>
        public static void Refresh(MonoBehaviour mb)
        {
            if (mb.deferred || mb.gameObject == null) return;
            GameObject go = mb.gameObject;
            bool running = !mb.destroyed && go.InScene && go.activeInHierarchy;
            if (!go.activeInHierarchy) Coroutines.Stop(c => ReferenceEquals(c.owner, mb));
            if (running && !mb.awakened)
            {
                mb.awakened = true;
                Messages.Send(mb, "Awake");
                running = !mb.destroyed && go.InScene && go.activeInHierarchy;
            }
            bool shouldLive = running && mb.enabled;
            if (shouldLive && !mb.live)
            {
                mb.live = true;
                Messages.Send(mb, "OnEnable");
            }
            else if (!shouldLive && mb.live)
            {
                mb.live = false;
                Messages.Send(mb, "OnDisable");
            }
        }

        public static void RefreshTree(GameObject root)
        {
            foreach (GameObject go in root.transform.SelfAndDescendants().ToArray())
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                    Refresh(mb);
        }

        /// <summary>Wakes the scripts held back while building (or while an Instantiate copied them).</summary>
        public static void Release(IEnumerable<MonoBehaviour> held)
        {
            MonoBehaviour[] list = held.ToArray();
            if (building)
            {
                deferredAwake.AddRange(list);
                return;
            }
            foreach (MonoBehaviour mb in list) mb.deferred = false;
            foreach (MonoBehaviour mb in list) Refresh(mb);
        }

        static void CallStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.live || mb.started || mb.destroyed) continue;
                mb.started = true;
                if (Messages.Send(mb, "Start") is IEnumerator routine) Coroutines.Start(mb, routine, "Start");
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.live && mb.started && !mb.destroyed) Messages.Send(mb, message);
        }

        // ---- the frame ----

        public static void Frame()
        {
            inFrame = true;
            pastEndOfFrame = false;
            Time.frameCountValue++;
            Time.unscaledDeltaTimeValue = EngineHost.FrameTime;
            Time.unscaledTimeValue += EngineHost.FrameTime;
            Time.deltaTimeValue = EngineHost.FrameTime * Time.timeScale;
            Time.timeValue += Time.deltaTimeValue;
            Input.BeginFrame();

            CallStarts();
            // No cap on steps per frame, unlike Unity, which limits catch-up with
            // Time.maximumDeltaTime: a 1-second FrameTime with fixedDeltaTime 0.02 runs 50
            // FixedUpdate and physics steps in one frame.
            while (Time.fixedDeltaTime > 0f && Time.fixedTimeValue + Time.fixedDeltaTime <= Time.timeValue + Time.Tolerance)
            {
                Time.fixedTimeValue += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                CallAll("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                fixedStepCount++;
                Coroutines.Resume(Coroutine.Wait.Fixed);
                Time.inFixedStep = false;
            }

            CallStarts();
            CallAll("Update");
            Invocations.Run();
            Coroutines.Resume(Coroutine.Wait.Frame);
            CallAll("LateUpdate");
            pastEndOfFrame = true;
            Coroutines.Resume(Coroutine.Wait.EndOfFrame);
            RunDestroys();
            inFrame = false;
            LoadPendingScene();
        }

        // ---- destroying ----

        public static void QueueDestroy(Object obj, float delay)
        {
            if (obj is GameObject go)
            {
                if (go.destroyQueued && delay <= 0f) return;
                if (delay <= 0f) go.destroyQueued = true;
            }
            destroyQueue.Add((obj, Time.timeValue + delay));
        }

        static void RunDestroys()
        {
            foreach (var entry in destroyQueue.ToArray())
            {
                if (entry.due > Time.timeValue + Time.Tolerance) continue;
                destroyQueue.Remove(entry);
                if (!Object.IsNull(entry.obj)) DestroyNow(entry.obj);
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        public static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                List<GameObject> tree = go.transform.SelfAndDescendants().ToList();
                List<MonoBehaviour> scripts = tree.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
                foreach (MonoBehaviour mb in scripts) Disable(mb);
                foreach (MonoBehaviour mb in scripts) if (mb.awakened) Messages.Send(mb, "OnDestroy");
                Transform t = go.transform;
                if (t.parentValue != null) t.parentValue.children.Remove(t);
                t.parentValue = null;
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components) Forget(c);
                    g.destroyed = true;
                }
                objects.RemoveAll(g => g.destroyed);
            }
            else if (obj is Component c)
            {
                if (c is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
                    return;
                }
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    if (mb.awakened) Messages.Send(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                Forget(c);
            }
            else obj.destroyed = true;
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.live) return;
            mb.live = false;
            Messages.Send(mb, "OnDisable");
        }

        static void Forget(Component c)
        {
            if (c.destroyed) return;
            c.destroyed = true;
            c.Detached();
            if (c is MonoBehaviour mb)
            {
                Coroutines.Stop(co => ReferenceEquals(co.owner, mb));
                Invocations.Cancel(mb, null);
            }
        }

        // ---- scenes ----

        public static AsyncOperation LoadScene(string name)
        {
            // An unregistered scene throws here, whereas Unity's SceneManager.LoadScene logs an
            // error and loads nothing.
            if (!sceneBuilders.ContainsKey(name)) throw new InvalidOperationException("Scene '" + name + "' is not registered with EngineHost.RegisterScene.");
            pendingScene = name;
            pendingOperation = new AsyncOperation();
            AsyncOperation op = pendingOperation;
            // Outside a frame the scene is torn down and built before this returns, so op.isDone
            // is already true; inside a frame the load waits until Frame has run its destroys.
            if (!inFrame && !loading) LoadPendingScene();
            return op;
        }

        static void LoadPendingScene()
        {
            loading = true;
            try
            {
                while (pendingScene != null)
                {
                    string name = pendingScene;
                    AsyncOperation op = pendingOperation;
                    pendingScene = null;
                    pendingOperation = null;
                    foreach (GameObject go in objects.ToArray())
                    {
                        if (!go.destroyed && go.transform.parent == null && go.InScene && !go.dontDestroyOnLoad) DestroyNow(go);
                    }
                    behaviours.RemoveAll(b => b.destroyed);
                    activeScene = name;
                    building = true;
                    try
                    {
                        sceneBuilders[name]();
                    }
                    finally
                    {
                        building = false;
                    }
                    List<MonoBehaviour> held = new List<MonoBehaviour>(deferredAwake);
                    deferredAwake.Clear();
                    Release(held);
                    op.isDone = true;
                }
            }
            finally
            {
                loading = false;
            }
        }

        // ---- reset (tests) ----

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            deferredAwake.Clear();
            destroyQueue.Clear();
            sceneBuilders.Clear();
            Coroutines.running.Clear();
            Invocations.pending.Clear();
            activeScene = "";
            inFrame = pastEndOfFrame = building = loading = false;
            fixedStepCount = 0;
            pendingScene = null;
            pendingOperation = null;
        }
    }

    /// <summary>The runtime's Invoke/InvokeRepeating queue.</summary>
    internal static class Invocations
    {
        internal sealed class Entry
        {
            public MonoBehaviour target;
            public string methodName;
            public double due;
            public float repeatRate;    // below zero: once
        }

        internal static readonly List<Entry> pending = new List<Entry>();

        public static void Add(MonoBehaviour target, string methodName, float time, float repeatRate)
        {
            pending.Add(new Entry { target = target, methodName = methodName, due = Time.timeValue + time, repeatRate = repeatRate });
        }

        public static void Cancel(MonoBehaviour target, string methodName)
        {
            pending.RemoveAll(e => ReferenceEquals(e.target, target) && (methodName == null || e.methodName == methodName));
        }

        public static void Run()
        {
            foreach (Entry e in pending.ToArray())
            {
                if (!pending.Contains(e)) continue;
                if (Object.IsNull(e.target)) { pending.Remove(e); continue; }
                if (Time.timeValue + Time.Tolerance < e.due) continue;
                if (e.repeatRate < 0f) pending.Remove(e);
                else e.due = e.repeatRate > 0f ? e.due + e.repeatRate : Time.timeValue;
                Messages.Send(e.target, e.methodName);
            }
        }
    }
}
