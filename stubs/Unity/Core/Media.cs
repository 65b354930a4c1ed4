// Stand-in of the Unity engine's assets and media components. The renderer and the sound device are not
// rebuilt: sprites and textures are blank placeholders with a name and size; AudioSource, VideoPlayer,
// Animator and ParticleSystem hold their state and report the end of a clip or video after its length.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { RGBA32 = 4, ARGB32 = 5, RGB24 = 3 }

    public class Texture2D : Texture
    {
        public byte[] data;
        public Texture2D(int width, int height) { this.width = width; this.height = height; _name = "Texture2D"; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>Reads the size of a PNG or JPEG; the pixels are kept, not decoded.</summary>
        public bool LoadImage(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 24) return false;
            data = bytes;
            if (bytes[0] == 0x89 && bytes[1] == 'P')
            {
                width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
                height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
                return true;
            }
            if (bytes[0] == 0xFF && bytes[1] == 0xD8)
            {
                for (int i = 2; i + 8 < bytes.Length;)
                {
                    if (bytes[i] != 0xFF) return true;
                    int marker = bytes[i + 1], len = bytes[i + 2] << 8 | bytes[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC2) { height = bytes[i + 5] << 8 | bytes[i + 6]; width = bytes[i + 7] << 8 | bytes[i + 8]; return true; }
                    i += 2 + len;
                }
                return true;
            }
            return false;
        }
        public void Apply() { }
        /// <summary>
        /// Gives back the bytes last passed to LoadImage unchanged, even when they were a JPEG, or
        /// an empty array, unlike Unity, which encodes the texture's pixels as PNG.
        /// </summary>
        public byte[] EncodeToPNG() => data ?? new byte[0];
        /// <summary>
        /// The colors are dropped, and GetPixel below always gives white, unlike Unity, which
        /// stores the texture's pixels and returns them.
        /// </summary>
        public void SetPixels(Color[] colors) { }
        public Color GetPixel(int x, int y) => Color.white;
    }

    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data) => tex.LoadImage(data);
        public static byte[] EncodeToPNG(this Texture2D tex) => tex.EncodeToPNG();
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public void Release() { }
        public void DiscardContents() { }
        public bool Create() => true;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        internal static Sprite Blank(string name) => new Sprite { _name = name, texture = new Texture2D(2, 2) { name = name }, rect = new Rect(0, 0, 2, 2) };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
            => new Sprite { _name = texture?.name ?? "Sprite", texture = texture, rect = rect, pivot = pivot };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Color color { get; set; } = Color.white;
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
        public Material sharedMaterial { get => material; set => material = value; }
        public bool enabled = true;
        public int sortingOrder;
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public RenderMode renderMode;
        public int sortingOrder;
        public Camera worldCamera;
        public float planeDistance = 100;
    }
    public class CanvasGroup : Behaviour { public float alpha = 1; public bool interactable = true; public bool blocksRaycasts = true; }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns the first active, enabled camera found, with no check of its tag, unlike Unity,
        /// which returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
        public Color backgroundColor;
        public float orthographicSize = 5;
        public int depth;
        public RenderTexture targetTexture;
    }

    public static class GL { public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { } }

    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public int samples => (int)(length * frequency);
        /// <summary>
        /// Frequency and channel count are fixed, so Create's frequency only sets the length: 48000
        /// samples at 48000 Hz give length 1 and samples 44100, where Unity would report 48000.
        /// </summary>
        public int frequency => 44100;
        public int channels => 1;
        public byte[] data;
        internal static AudioClip Blank(string name, float length) => new AudioClip { _name = name, length = length };
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { _name = name, length = (float)lengthSamples / Math.Max(1, frequency) };
        /// <summary>An audio clip from file bytes: its length read from an MP3's frames or a WAV header.</summary>
        public static AudioClip FromBytes(string name, byte[] bytes) => new AudioClip { _name = name, length = AudioLength(bytes), data = bytes };
        /// <summary>
        /// Ignores the samples and always succeeds, unlike Unity, which writes them into the clip.
        /// </summary>
        public bool SetData(float[] data, int offsetSamples) => true;

        static float AudioLength(byte[] b)
        {
            if (b == null || b.Length < 44) return 1f;
            if (b[0] == 'R' && b[1] == 'I' && b[2] == 'F' && b[3] == 'F')
            {
                int byteRate = BitConverter.ToInt32(b, 28);
                return byteRate > 0 ? (b.Length - 44) / (float)byteRate : 1f;
            }
            // MP3: count frames (MPEG-1 layer III) from the first frame header
            int[] rates = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 0 };
            int[] freqs = { 44100, 48000, 32000, 0 };
            int i = 0, frames = 0, freq = 44100;
            if (b[0] == 'I' && b[1] == 'D' && b[2] == '3') i = 10 + (b[6] << 21 | b[7] << 14 | b[8] << 7 | b[9]);
            while (i + 4 <= b.Length)
            {
                if (b[i] != 0xFF || (b[i + 1] & 0xE0) != 0xE0) { i++; continue; }
                int br = rates[b[i + 2] >> 4], fr = freqs[(b[i + 2] >> 2) & 3], pad = (b[i + 2] >> 1) & 1;
                if (br == 0 || fr == 0) { i++; continue; }
                freq = fr; frames++;
                i += 144 * br * 1000 / fr + pad;
            }
            return frames > 0 ? frames * 1152f / freq : 1f;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool mute;
        public bool playOnAwake;
        public float pitch = 1;
        public float time { get => Time.unscaledTime - startedAt; set => startedAt = Time.unscaledTime - value; }
        [NonSerialized] float startedAt;
        [NonSerialized] bool playing, paused;
        [NonSerialized] float pausedAt;
        public bool isPlaying => playing && !paused && (loop || clip == null || Time.unscaledTime - startedAt < clip.length);
        public void Play()
        {
            playing = true; paused = false; startedAt = Time.unscaledTime;
            if (clip != null) Debug.Log("[Audio] play " + clip.name);
        }
        public void PlayOneShot(AudioClip c) { if (c != null) Debug.Log("[Audio] play " + c.name); }
        public void PlayOneShot(AudioClip c, float volumeScale) => PlayOneShot(c);
        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (playing && !paused) { paused = true; pausedAt = Time.unscaledTime; } }
        public void UnPause() { if (paused) { paused = false; startedAt += Time.unscaledTime - pausedAt; } }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { if (clip != null) Debug.Log("[Audio] play " + clip.name); }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
        public static bool pause { get; set; }
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string currentState;
        public float speed = 1;
        public RuntimeAnimatorController runtimeAnimatorController;
        public void Play(string stateName) { currentState = stateName; }
        public void Play(string stateName, int layer) => Play(stateName);
        public void Play(string stateName, int layer, float normalizedTime) => Play(stateName);
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        /// <summary>
        /// A trigger stays set until ResetTrigger, since no state machine runs to consume it,
        /// unlike Unity, which clears it when a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters.Remove(name);
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
    }
    public class RuntimeAnimatorController : Object { }
    /// <summary>
    /// Play reports success, yet isPlaying is always false, unlike Unity.
    /// </summary>
    public class Animation : Behaviour { public bool Play() => true; public bool Play(string name) => true; public bool isPlaying => false; }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing;
        public bool isPlaying => playing;
        public void Play() { playing = true; }
        public void Play(bool withChildren) => Play();
        public void Stop() { playing = false; }
        public void Stop(bool withChildren) => Stop();
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => Stop();
        /// <summary>
        /// Clear does nothing and Stop ignores its stop behavior, unlike Unity, which removes the
        /// live particles.
        /// </summary>
        public void Clear() { }
    }

    /// <summary>
    /// Clears nothing, yet reports success, unlike Unity, which empties the asset bundle cache.
    /// </summary>
    public static class Caching { public static bool ClearCache() => true; }

    /// <summary>A downloaded pack: its file lists the asset names it holds; each asset is a prefab the host registered.</summary>
    public class AssetBundle : Object
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        /// <summary>The host registers the prefab that a pack's asset name stands for.</summary>
        public static void RegisterAsset(string assetName, Object asset) => assets[assetName] = asset;
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        public string path;
        List<string> names = new List<string>();

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            if (loaded.Any(b => b.path == path)) { Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded."); return null; }
            var b = new AssetBundle { path = path, _name = Path.GetFileName(path), names = File.ReadAllLines(path).Select(l => l.Trim()).ToList() };
            loaded.Add(b);
            return b;
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            // Loads at once, so the request is already complete when it is returned, unlike Unity,
            // where it finishes on a later frame.
            var r = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            r.Complete();
            return r;
        }
        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        /// <summary>The asset the host registered under the name, when this pack (a list of asset names) holds it.</summary>
        public Object LoadAsset(string name, Type type) => names.Contains(name) && assets.TryGetValue(name, out var a) && type.IsInstanceOfType(a) ? a : null;
        public AssetBundleRequest LoadAssetAsync<T>(string name) => LoadAssetAsync(name, typeof(T));
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var r = new AssetBundleRequest { asset = LoadAsset(name, type) };
            r.Complete();
            return r;
        }
        public void Unload(bool unloadAllLoadedObjects) { loaded.Remove(this); _destroyed = true; }
        /// <summary>
        /// Empties the list without marking the packs destroyed, so they still compare as alive,
        /// unlike Unload above and unlike Unity, which unloads them all.
        /// </summary>
        public static void UnloadAllAssetBundles(bool unloadAllObjects) => loaded.Clear();
    }
    public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
    public class AssetBundleRequest : AsyncOperation { public Object asset { get; internal set; } }
}

namespace UnityEngine.Video
{
    public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }
    public enum VideoSource { VideoClip, Url }

    public class VideoClip : Object { public double length; }

    /// <summary>Plays nothing on screen: it keeps its state and reports the end after the video's length.</summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public event EventHandler loopPointReached;
        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event ErrorEventHandler errorReceived;
        public string url;
        public VideoClip clip;
        public VideoSource source;
        public bool isLooping;
        public bool playOnAwake;
        public bool waitForFirstFrame = true;
        public VideoRenderMode renderMode;
        public RenderTexture targetTexture;
        public float playbackSpeed = 1;
        /// <summary>Length of a video given by url; the stand-in cannot decode video, so it is a setting.</summary>
        public static double defaultLength = 5;
        [NonSerialized] bool playing, prepared;
        [NonSerialized] double position;
        public bool isPlaying => playing;
        public bool isPrepared => prepared;
        public bool isPaused => !playing && position > 0;
        public double time { get => position; set => position = value; }
        public double length => clip != null ? clip.length : defaultLength;
        /// <summary>
        /// Frame count and frame assume a fixed 30 frames per second, unlike Unity, which uses the
        /// video's own frame rate.
        /// </summary>
        public ulong frameCount => (ulong)(length * 30);
        public long frame => (long)(position * 30);

        /// <summary>
        /// Prepares at once and raises prepareCompleted before returning, unlike Unity, where
        /// preparing finishes later.
        /// </summary>
        public void Prepare() { prepared = true; prepareCompleted?.Invoke(this); }
        public void Play()
        {
            if (!prepared) Prepare();
            playing = true;
            Debug.Log("[Video] play " + (url ?? clip?.name));
            started?.Invoke(this);
        }
        public void Pause() { playing = false; }
        public void Stop() { playing = false; position = 0; }
        void Update()
        {
            if (!playing) return;
            position += Time.deltaTime * playbackSpeed;
            if (position >= length)
            {
                if (isLooping) position = 0; else { playing = false; position = length; }
                loopPointReached?.Invoke(this);
            }
        }
    }
}
