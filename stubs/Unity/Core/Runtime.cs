// Stand-in of the Unity engine's runtime services: Time, Debug (the console), Application, PlayerPrefs
// (kept in a JSON file under persistentDataPath), Input (fed by the typed `key` command), Screen,
// SystemInfo, Resources (blank placeholders and host-registered prefabs) and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// This follows the stepped unscaled clock, so it moves only when frames run. In Unity it
        /// is real wall-clock time since startup.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        /// <summary>
        /// Unlike Unity, this never resets on a scene load; it returns to zero only when
        /// Player.Reset clears Time.
        /// </summary>
        public static float timeSinceLevelLoad => time;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; frameCount = 0; timeScale = 1; }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt; unscaledTime += dt;
            deltaTime = dt * timeScale; time += deltaTime;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context)
        {
            // Only the first stack-trace line is kept, and logMessageReceived gets an empty stack
            // trace. Unity passes the full trace.
            var frame = exception.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + (frame != null ? "\n  " + frame : ""));
        }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void DrawLine(Vector3 a, Vector3 b) { }

        static void Write(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            Application.RaiseLog(text, type);
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English = 10, Vietnamese = 40, Thai = 36, Unknown = 43 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        /// <summary>Every Debug message; the host prints them (Unity's console) and tests read them.</summary>
        public static event LogCallback logMessageReceived;
        /// <summary>Where the console lines go; null keeps them off the screen.</summary>
        public static System.IO.TextWriter consoleOut = Console.Out;

        internal static void RaiseLog(string text, LogType type)
        {
            var prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "" : "Error: ";
            consoleOut?.WriteLine("[log] " + prefix + text);
            logMessageReceived?.Invoke(text, "", type);
        }

        static string persistentPath;
        /// <summary>The folder of PlayerPrefs and downloads: UNITY_PERSISTENT_DATA_PATH, or ./appdata.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                {
                    persistentPath = Path.GetFullPath(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? "appdata");
                    Directory.CreateDirectory(persistentPath);
                }
                return persistentPath;
            }
            // Unity's persistentDataPath has no setter. This one also creates the folder and drops
            // the cached PlayerPrefs, so they load from the new place.
            set { persistentPath = value; Directory.CreateDirectory(value); PlayerPrefs.Reload(); }
        }
        public static string temporaryCachePath => Path.Combine(persistentDataPath, "cache");
        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static bool isEditor => false;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static string version { get; set; } = "1.0.0";
        public static string identifier => "com.learnapp.example";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static SystemLanguage systemLanguage => SystemLanguage.Vietnamese;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>URLs the app asked to open, newest last (no browser here: each is logged).</summary>
        public static readonly List<string> openedUrls = new List<string>();
        public static void OpenURL(string url) { openedUrls.Add(url); Debug.Log("[OpenURL] " + url); }
        /// <summary>
        /// Unity ends the player here. This stub only sets Player.QuitRequested, which stops
        /// Player.Wait.
        /// </summary>
        public static void Quit() { Debug.Log("[Application] Quit"); Player.QuitRequested = true; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Reload() => values = null;
        static Dictionary<string, object> V
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }
        /// <summary>
        /// Every change is written to the file at once. Unity keeps changes in memory until Save or
        /// quit.
        /// </summary>
        static void Set(string key, object value) { V[key] = value; Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(V, Formatting.Indented));

        public static bool HasKey(string key) => V.ContainsKey(key);
        public static void DeleteKey(string key) { V.Remove(key); Save(); }
        public static void DeleteAll() { V.Clear(); Save(); }
        public static void SetInt(string key, int value) => Set(key, (long)value);
        public static void SetFloat(string key, float value) => Set(key, (double)value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => V.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0);
        public static float GetFloat(string key, float defaultValue) => V.TryGetValue(key, out var v) && (v is double || v is long) ? Convert.ToSingle(v) : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => V.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector2 mouseScrollDelta { get; internal set; }
        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount => 0;
        public static bool anyKeyDown => down.Count > 0;
        public static string inputString { get; internal set; } = "";

        /// <summary>Presses a key: GetKeyDown and GetKey answer true during the next frame.</summary>
        public static void PressKey(KeyCode key) => queued.Add(key);
        /// <summary>Scrolls the mouse wheel during the next frame.</summary>
        public static void Scroll(float y) => nextScroll = new Vector2(0, y);
        static Vector2 nextScroll;
        internal static void Reset() { queued.Clear(); down.Clear(); mouseScrollDelta = Vector2.zero; }
        internal static void BeginFrame()
        {
            down.Clear(); down.UnionWith(queued); queued.Clear();
            mouseScrollDelta = nextScroll; nextScroll = Vector2.zero;
        }
        internal static void EndFrame() { }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// True only in the frame after PressKey, the same as GetKeyDown, so no key stays held
        /// across frames. Unity's GetKey stays true while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Always false here; Unity answers true in the frame a key is released.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButton(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => false;
        public static float GetAxis(string axisName) => 0f;
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; }
        public static float dpi => 96f;
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
            Debug.Log($"[Screen] {width}x{height}" + (fullscreen ? " full screen" : ""));
        }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public sealed class Display
    {
        public static Display main { get; } = new Display();
        public static Display[] displays => new[] { main };
        public int systemWidth => 1920;
        public int systemHeight => 1080;
        public int renderingWidth => Screen.width;
        public int renderingHeight => Screen.height;
    }

    public static class SystemInfo
    {
        /// <summary>This device's id: UNITY_DEVICE_ID, or one kept under persistentDataPath.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("UNITY_DEVICE_ID");
                if (!string.IsNullOrEmpty(env)) return env;
                var f = Path.Combine(Application.persistentDataPath, "device-id");
                // Unity derives this id from the device. Here a random id is made once and kept in
                // the file, so deleting the file gives a new id.
                if (!File.Exists(f)) File.WriteAllText(f, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(f).Trim();
            }
        }
        public static string deviceModel => "Desktop PC";
        public static string deviceName => Environment.MachineName;
        public static string operatingSystem => "Windows 10 (stand-in on " + Environment.OSVersion.Platform + ")";
        public static int systemMemorySize => 8192;
    }

    public static class QualitySettings { public static int vSyncCount { get; set; } }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        /// <summary>The host registers the prefabs and assets that the code loads by path.</summary>
        public static void Register(string path, Object asset) => registered[path] = asset;

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out var o) && type.IsInstanceOfType(o)) return o;
            // An unregistered path still gives a blank Sprite, Texture2D or AudioClip here, where
            // Unity's Resources.Load returns null for a missing asset.
            var name = Path.GetFileName(path);
            if (type == typeof(Sprite)) return Sprite.Blank(name);
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2) { name = name };
            if (type == typeof(AudioClip)) return AudioClip.Blank(name, 1f);
            return null;
        }
        public static T[] LoadAll<T>(string path) where T : Object
            => registered.Where(p => p.Key.StartsWith(path + "/") && p.Value is T).Select(p => (T)p.Value).ToArray();
        /// <summary>
        /// This completes at once and frees nothing, unlike Unity, which unloads unreferenced
        /// assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
        public static void UnloadAsset(Object asset) { }
    }

    public static class JsonUtility
    {
        // Unity's serializer: public fields and [SerializeField] fields, no properties, no dictionaries.
        sealed class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
                => objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                    .Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };
        /// <summary>
        /// Json.NET also writes and reads Dictionary fields, which Unity's JsonUtility skips.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
        public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type, settings);
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);
        public static string ToJson(object obj, bool prettyPrint) => JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, settings);
    }
}
