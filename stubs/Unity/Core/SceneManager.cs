// Stand-in of the Unity engine's scene management. Scene files are not written: a scene's content comes
// from a builder that the host registers under the scene's name (Player.RegisterScene). Loads, like
// Unity's, take effect at the end of the frame; a single load unloads the other scenes first.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        /// <summary>
        /// Never read in this stub: a queued load still completes at the next ProcessPending when
        /// this is false, whereas Unity holds the load at 0.9 progress until it is set back to
        /// true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// Ignored here: pending operations always run in the order they were queued, while Unity
        /// uses priority to order its async operations.
        /// </summary>
        public int priority { get; set; }
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else _completed += value; }
            remove { _completed -= value; }
        }
        Action<AsyncOperation> _completed;
        internal void Complete()
        {
            if (isDone) return;
            isDone = true; progress = 1f;
            var c = _completed; _completed = null;
            try { c?.Invoke(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    internal sealed class SceneData
    {
        public string name;
        public readonly List<GameObject> roots = new List<GameObject>();
        public bool isLoaded;
        public int handle;
    }

    public static partial class Player
    {
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        /// <summary>Registers the builder that makes a scene's objects when the scene is loaded.</summary>
        public static void RegisterScene(string name, Action builder) => sceneBuilders[name] = builder;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public enum UnloadSceneOptions { None, UnloadAllEmbeddedSceneObjects }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData d) { data = d; }
        public string name => data?.name;
        public bool isLoaded => data != null && data.isLoaded;
        public bool IsValid() => data != null;
        public int handle => data?.handle ?? 0;
        public int rootCount => data?.roots.Count ?? 0;
        public GameObject[] GetRootGameObjects() => data?.roots.ToArray() ?? new GameObject[0];
    }

    public static class SceneManager
    {
        static readonly List<SceneData> scenes = new List<SceneData>();
        static readonly List<(string name, LoadSceneMode mode, bool unload, AsyncOperation op)> pending = new List<(string, LoadSceneMode, bool, AsyncOperation)>();
        internal static SceneData dontDestroyScene, activeSceneData, buildTarget;
        static int nextHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        internal static SceneData targetScene => buildTarget ?? activeSceneData;

        internal static void ResetAll()
        {
            scenes.Clear(); pending.Clear();
            dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", isLoaded = true, handle = ++nextHandle };
            activeSceneData = new SceneData { name = "Untitled", isLoaded = true, handle = ++nextHandle };
            scenes.Add(activeSceneData);
            buildTarget = null;
        }

        internal static IEnumerable<GameObject> AllLiveObjects()
        {
            IEnumerable<GameObject> Walk(GameObject g)
            {
                yield return g;
                foreach (var c in g._transform._children.ToList())
                    foreach (var x in Walk(c.gameObject)) yield return x;
            }
            foreach (var s in scenes.Concat(new[] { dontDestroyScene }).ToList())
                if (s != null && s.isLoaded)
                    foreach (var r in s.roots.ToList())
                        foreach (var g in Walk(r)) if (!g._destroyed) yield return g;
        }

        internal static void MoveToScene(GameObject root, SceneData to)
        {
            var from = root._scene;
            if (from == to || root._transform._parent != null) return;
            from?.roots.Remove(root);
            to.roots.Add(root);
            root._scene = to;
        }

        public static int sceneCount => scenes.Count(s => s.isLoaded);
        public static Scene GetActiveScene() => new Scene(activeSceneData);
        public static Scene GetSceneByName(string name) => new Scene(scenes.FirstOrDefault(s => s.name == name));

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Queue(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Queue(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Queue(sceneName, mode);

        static AsyncOperation Queue(string sceneName, LoadSceneMode mode)
        {
            if (!Player.sceneBuilders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation();
            pending.Add((sceneName, mode, false, op));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(sceneName, UnloadSceneOptions.None);
        public static AsyncOperation UnloadSceneAsync(string sceneName, UnloadSceneOptions options)
        {
            // Unity refuses to unload the last loaded scene. This stub queues that unload anyway,
            // and Unload then keeps activeSceneData pointing at the scene it has just unloaded.
            if (!scenes.Any(s => s.name == sceneName && s.isLoaded)) { Debug.LogError("Scene to unload is invalid"); return null; }
            var op = new AsyncOperation();
            pending.Add((sceneName, LoadSceneMode.Additive, true, op));
            return op;
        }

        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                var p = pending[0];
                pending.RemoveAt(0);
                if (p.unload)
                {
                    var s = scenes.FirstOrDefault(x => x.name == p.name && x.isLoaded);
                    if (s != null) Unload(s);
                }
                else Load(p.name, p.mode);
                p.op.Complete();
            }
        }

        static void Unload(SceneData s)
        {
            foreach (var r in s.roots.ToList()) Player.DestroyNow(r);
            s.isLoaded = false;
            scenes.Remove(s);
            if (activeSceneData == s) activeSceneData = scenes.FirstOrDefault(x => x.isLoaded) ?? activeSceneData;
            sceneUnloaded?.Invoke(new Scene(s));
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in scenes.ToList()) Unload(s);
            var data = new SceneData { name = name, handle = ++nextHandle };
            scenes.Add(data);
            if (mode == LoadSceneMode.Single || activeSceneData == null || !activeSceneData.isLoaded) activeSceneData = data;
            Debug.Log("[Scene] load " + name + (mode == LoadSceneMode.Additive ? " (additive)" : ""));
            buildTarget = data;
            try { Player.sceneBuilders[name](); }
            catch (Exception e) { Debug.LogException(e); }
            finally { buildTarget = null; }
            data.isLoaded = true;
            foreach (var r in data.roots.ToList()) Player.RefreshLife(r);
            sceneLoaded?.Invoke(new Scene(data), mode);
        }
    }
}
