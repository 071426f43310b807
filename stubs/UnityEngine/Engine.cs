// Stand-in for the Unity engine: the frame loop and the scene table, driven by the program's start.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Runs what the engine would: the program fills <see cref="Scenes"/> (scene name to builder), calls
    /// <see cref="LoadScene"/> for the first one, then <see cref="Run"/> (or <see cref="RunFrame()"/> one by one).
    /// </summary>
    public static class Engine
    {
        /// <summary>Scene builders by scene name: each makes the scene's root objects.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        /// <summary>
        /// The component a prefab holds, by its Resources path, for prefabs whose name does not give it (see Resources):
        /// the host fills it from the code that loads them.
        /// </summary>
        public static readonly Dictionary<string, Type> Prefabs = new Dictionary<string, Type>();

        /// <summary>
        /// What each prefab holding a component of the type holds beyond blank fields, for prefabs of several names (see
        /// Resources): the host fills it from the code that reads them.
        /// </summary>
        public static readonly Dictionary<Type, Action<Component>> PrefabContents = new Dictionary<Type, Action<Component>>();

        /// <summary>
        /// What a prefab of no component holds, by its name (the last part of its Resources path), for art of many paths
        /// whose parts the code finds by name (see Resources): the host fills it from the code that reads them.
        /// </summary>
        public static readonly Dictionary<string, Action<GameObject>> PrefabsNamed = new Dictionary<string, Action<GameObject>>();

        /// <summary>Set only by a test whose purchase may be paid: returns the store receipt for the product. Unset, every purchase fails unpaid.</summary>
        public static Func<Purchasing.Product, string> PaidPurchaseReceipt;

        /// <summary>The fingers on the touch screen (Input.touches): set by the host's touches, none when none is down.</summary>
        public static readonly List<Touch> Touches = new List<Touch>();

        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        internal static readonly List<AnimationState> s_Animating = new List<AnimationState>();
        static readonly List<(Object obj, float at)> s_Destroys = new List<(Object, float)>();
        static readonly Queue<Action> s_Posted = new Queue<Action>();
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        static double s_LastFrameClock;
        static (string name, AsyncOperation op)? s_PendingLoad;
        internal static string s_ActiveScene = "";

        internal sealed class InvokeEntry
        {
            public MonoBehaviour Owner; public string Method; public float At;
        }

        public static bool QuitRequested { get; internal set; }
        internal static float RealTime => (float)s_Clock.Elapsed.TotalSeconds;

        /// <summary>Runs an action on the main thread at the start of the next frame.</summary>
        public static void Post(Action action) { lock (s_Posted) s_Posted.Enqueue(action); }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay) =>
            s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, At = Time.time + delay });

        internal static void ScheduleDestroy(Object obj, float at) => s_Destroys.Add((obj, at));

        /// <summary>Loads a scene now: the old scene's objects go, except those kept by DontDestroyOnLoad; the builder makes the new ones.</summary>
        public static void LoadScene(string name)
        {
            if (!Scenes.TryGetValue(name, out var build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var go in GameObject.s_Live.ToArray())
                if (!go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroyOnLoad) go.DestroyHierarchy();
            s_ActiveScene = name;
            Time.s_LevelLoadTime = Time.time;
            build();
        }

        internal static AsyncOperation QueueLoad(string name)
        {
            var op = new AsyncOperation();
            s_PendingLoad = (name, op);
            return op;
        }

        /// <summary>Runs frames paced to Application.targetFrameRate (30 when unset) until Application.Quit or until returns true.</summary>
        public static void Run(Func<bool> until = null)
        {
            while (!QuitRequested && (until == null || !until()))
            {
                RunFrame();
                int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
                double wait = s_LastFrameClock + 1.0 / rate - s_Clock.Elapsed.TotalSeconds;
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        /// <summary>Runs one frame with the real time passed since the last one.</summary>
        public static void RunFrame()
        {
            double now = s_Clock.Elapsed.TotalSeconds;
            float dt = s_LastFrameClock == 0 ? 1f / 30f : (float)(now - s_LastFrameClock);
            RunFrame(Mathf.Min(dt, Time.maximumDeltaTime));
        }

        /// <summary>Runs one frame that advances game time by deltaTime (times Time.timeScale).</summary>
        public static void RunFrame(float deltaTime)
        {
            s_LastFrameClock = s_Clock.Elapsed.TotalSeconds;
            Time.s_DeltaTime = deltaTime * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;
            Time.s_FrameCount++;

            while (true)
            {
                Action a;
                lock (s_Posted) { if (s_Posted.Count == 0) break; a = s_Posted.Dequeue(); }
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }

            RunStarts();
            // The physics steps of fixed length that fit in the time passed, each calling FixedUpdate (deltaTime reads the
            // fixed step there); no bodies move here.
            var frameDelta = Time.s_DeltaTime;
            for (Time.s_DeltaTime = Time.fixedDeltaTime; Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time; Time.s_FixedTime += Time.fixedDeltaTime)
                foreach (var b in s_Behaviours.ToArray()) if (b.m_EnableCalled && b.m_Started) b.Call("FixedUpdate");
            Time.s_DeltaTime = frameDelta;
            foreach (var b in s_Behaviours.ToArray()) if (b.m_EnableCalled && b.m_Started) b.Call("Update");
            RunStarts();

            foreach (var inv in s_Invokes.ToArray())
            {
                if (inv.At > Time.time || !s_Invokes.Contains(inv)) continue;
                s_Invokes.Remove(inv);
                if (!inv.Owner.m_Destroyed) inv.Owner.Call(inv.Method);
            }

            foreach (var co in s_Coroutines.ToArray())
                if (!co.m_Done && !co.WaitsForEndOfFrame && co.Ready()) co.Run();

            foreach (var s in s_Animating.ToArray()) s.Animate();

            foreach (var b in s_Behaviours.ToArray()) if (b.m_EnableCalled && b.m_Started) b.Call("LateUpdate");

            foreach (var co in s_Coroutines.ToArray())
                if (!co.m_Done && co.WaitsForEndOfFrame) co.Run();

            foreach (var d in s_Destroys.ToArray())
                if (d.at <= Time.time) { s_Destroys.Remove(d); Object.DestroyNow(d.obj); }

            if (s_PendingLoad is var (name, op) && op != null)
            {
                s_PendingLoad = null;
                LoadScene(name);
                op.m_IsDone = true;
            }
        }

        static void RunStarts()
        {
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_EnableCalled && !b.m_Started) { b.m_Started = true; b.Call("Start"); }
        }

        /// <summary>Sends OnApplicationPause to every running behaviour.</summary>
        public static void Pause(bool paused) { foreach (var b in s_Behaviours.ToArray()) b.Call("OnApplicationPause", paused); }

        /// <summary>Sends OnApplicationFocus to every running behaviour.</summary>
        public static void Focus(bool focused) { foreach (var b in s_Behaviours.ToArray()) b.Call("OnApplicationFocus", focused); }

        internal static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (var b in s_Behaviours.ToArray()) b.Call("OnApplicationQuit");
            PlayerPrefs.Save();
        }
    }
}
