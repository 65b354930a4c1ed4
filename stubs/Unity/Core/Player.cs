// Stand-in of the Unity engine's player loop: one Frame() runs Start, Update, Invoke, coroutines and
// LateUpdate like Unity's player, applies Destroy at the end of the frame and loads the scenes asked for.
// An exception thrown by a script is logged like Unity's console and the loop goes on.
// Time is virtual when the host steps frames itself (tests), or real in Run() (the interactive host).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Player
    {
        internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>Length of one frame when the host steps frames itself.</summary>
        public static float FrameTime = 1f / 30f;
        /// <summary>Set when Application.Quit was called.</summary>
        public static bool QuitRequested;
        /// <summary>Actions a plug-in runs once each frame, after Update (tweens, task continuations).</summary>
        public static event Action OnFrameUpdate;

        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<(Object obj, float due)> toDestroy = new List<(Object, float)>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static readonly FrameContext syncContext = new FrameContext();
        static Thread mainThread;

        class InvokeEntry { public MonoBehaviour owner; public string method; public float due, repeat; }

        /// <summary>Clears every scene, object and pending action, and starts the loop's clock at zero.</summary>
        public static void Reset()
        {
            if (SceneManager.dontDestroyScene != null)
                foreach (var go in SceneManager.AllLiveObjects().ToList())
                {
                    go._destroyed = true;
                    foreach (var c in go._components) c._destroyed = true;
                }
            behaviours.Clear(); toDestroy.Clear(); invokes.Clear();
            Coroutines.Clear();
            SceneManager.ResetAll();
            Time.Reset();
            Input.Reset();
            QuitRequested = false;
            mainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(syncContext);
            syncContext.Clear();
        }

        internal static void Register(Component c)
        {
            if (c is Behaviour b) behaviours.Add(b);
        }

        // ---- life cycle ----

        internal static void RefreshLife(GameObject go)
        {
            bool now = go.activeInHierarchy;
            if (now != go._lifeActive)
            {
                go._lifeActive = now;
                foreach (var c in go._components.ToList()) RefreshComponent(c, now);
            }
            foreach (var ch in go._transform._children.ToList()) RefreshLife(ch.gameObject);
        }

        internal static void RefreshComponent(Component c, bool goActive)
        {
            if (!(c is Behaviour b) || b._destroyed) return;
            if (goActive && !b._awoken)
            {
                b._awoken = true;
                Call(b, "Awake");
                if (b._destroyed) return;
            }
            bool on = goActive && b._enabled && b._gameObject._lifeActive;
            if (on && !b._onEnabled)
            {
                b._onEnabled = true;
                Call(b, "OnEnable");
            }
            else if (!on && b._onEnabled)
            {
                b._onEnabled = false;
                Call(b, "OnDisable");
                if (!goActive && b is MonoBehaviour mb) Coroutines.StopAll(mb);
            }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
                if (m != null) break;
            }
            return methodCache[(type, name)] = m;
        }

        /// <summary>Calls a Unity message by name; an IEnumerator result runs as a coroutine.</summary>
        internal static bool Call(Component c, string name)
        {
            var m = Find(c.GetType(), name);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(c, null);
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, c); }
            return true;
        }

        /// <summary>Sends OnApplicationPause(bool) to every live script that has it.</summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (var b in behaviours.ToList())
            {
                if (b._destroyed || !b._onEnabled) continue;
                var m = b.GetType().GetMethod("OnApplicationPause", AnyInstance, null, new[] { typeof(bool) }, null);
                if (m == null) continue;
                try { m.Invoke(b, new object[] { paused }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, b); }
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t) => toDestroy.Add((obj, Time.time + Math.Max(0, t)));

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            if (obj is GameObject go)
            {
                var tr = go._transform;
                if (tr._parent != null) tr._parent._children.Remove(tr);
                else tr.root.gameObject._scene?.roots.Remove(go);
                DestroyTree(go, go._lifeActive);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                KillComponent(c, c.gameObject._lifeActive);
                c.gameObject._components.Remove(c);
            }
            else obj._destroyed = true;
        }

        static void DestroyTree(GameObject go, bool wasActive)
        {
            foreach (var ch in go._transform._children.ToList()) DestroyTree(ch.gameObject, wasActive && ch.gameObject._lifeActive);
            foreach (var c in go._components.ToList()) KillComponent(c, wasActive);
            go._lifeActive = false;
            go._destroyed = true;
        }

        static void KillComponent(Component c, bool goActive)
        {
            if (c._destroyed) return;
            if (c is Behaviour b)
            {
                if (b._onEnabled) { b._onEnabled = false; Call(b, "OnDisable"); }
                if (b._awoken) Call(b, "OnDestroy");
                behaviours.Remove(b);
                if (b is MonoBehaviour mb) { Coroutines.StopAll(mb); invokes.RemoveAll(i => i.owner == mb); }
            }
            c._destroyed = true;
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
            => invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour owner, string method)
            => invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour owner, string method) => invokes.Any(i => i.owner == owner && i.method == method);

        // ---- the frame ----

        /// <summary>Runs one frame of the given length (virtual time).</summary>
        public static void Frame() => Frame(FrameTime, true);

        internal static void Frame(float dt, bool waitForNetwork)
        {
            if (mainThread == null) Reset();
            Time.Advance(dt);
            Input.BeginFrame();
            Networking.UnityWebRequest.Poll(waitForNetwork);
            syncContext.Drain();

            var snapshot = behaviours.ToList();
            foreach (var b in snapshot)
            {
                if (b._destroyed || b._started || !b._onEnabled) continue;
                b._started = true;
                Call(b, "Start");
            }
            foreach (var b in snapshot)
                if (!b._destroyed && b._started && b._onEnabled) Call(b, "Update");

            foreach (var inv in invokes.Where(i => i.due <= Time.time).ToList())
            {
                if (inv.owner._destroyed) { invokes.Remove(inv); continue; }
                if (inv.repeat > 0) inv.due += inv.repeat; else invokes.Remove(inv);
                if (!Call(inv.owner, inv.method)) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
            }
            Coroutines.Step(false);
            OnFrameUpdate?.Invoke();
            syncContext.Drain();

            foreach (var b in behaviours.ToList())
                if (!b._destroyed && b._started && b._onEnabled) Call(b, "LateUpdate");
            Coroutines.Step(true);

            foreach (var d in toDestroy.Where(d => d.due <= Time.time).ToList())
            {
                toDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            SceneManager.ProcessPending();
            Input.EndFrame();
        }

        /// <summary>Runs frames until the given span of virtual time has passed.</summary>
        public static void Wait(float seconds)
        {
            float end = Time.unscaledTime + seconds - FrameTime / 2;
            do Frame(); while (Time.unscaledTime < end && !QuitRequested);
        }

        /// <summary>Posts async continuations (UniTask, await) to the loop's thread, run once a frame.</summary>
        sealed class FrameContext : SynchronizationContext
        {
            readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) { lock (queue) queue.Enqueue((d, state)); }
            /// <summary>
            /// Send only queues the callback, the same as Post, and returns at once. Unity's
            /// UnitySynchronizationContext runs the callback straight away on the main thread, and
            /// from any other thread it blocks until the main thread has run it.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) => Post(d, state);
            public void Clear() { lock (queue) queue.Clear(); }
            public void Drain()
            {
                for (int n = 0; n < 10000; n++)
                {
                    (SendOrPostCallback d, object s) item;
                    lock (queue) { if (queue.Count == 0) return; item = queue.Dequeue(); }
                    try { item.d(item.s); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
    }
}
