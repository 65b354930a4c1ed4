// Stand-in of Unity's networking (UnityWebRequest, its download handlers, WWWForm and WWW), done on real
// HTTP. The host-name map (UNITY_HOST_MAP="name=127.0.0.1:port;...", or Player.MapHost) sends the host
// names the code names to the server stand-in, like a hosts file; https becomes http for mapped hosts.
// A request completes on the loop's thread; when the host steps frames itself, a frame waits for the
// requests in flight, so virtual time does not run ahead of the network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static partial class Player
    {
        static readonly Dictionary<string, string> hostMap = LoadHostMap();
        static Dictionary<string, string> LoadHostMap()
        {
            var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var pair in (Environment.GetEnvironmentVariable("UNITY_HOST_MAP") ?? "").Split(';', ',', StringSplitOptions.RemoveEmptyEntries))
            {
                var kv = pair.Split('=', 2);
                if (kv.Length == 2) map[kv[0].Trim()] = kv[1].Trim();
            }
            return map;
        }
        /// <summary>Sends requests for a host name to another address (host:port), like a hosts file.</summary>
        public static void MapHost(string hostName, string address) => hostMap[hostName] = address;

        internal static string MapUrl(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var u) || !hostMap.TryGetValue(u.Host, out var to)) return url;
            return "http://" + to + u.PathAndQuery;
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        /// <summary>
        /// Always a new empty dictionary, whereas Unity's holds the form's Content-Type header.
        /// Changes made to it are lost.
        /// </summary>
        public Dictionary<string, string> headers => new Dictionary<string, string>();
    }

    /// <summary>Downloads a URL; an old API kept beside UnityWebRequest.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Networking.UnityWebRequest req;
        public WWW(string url)
        {
            req = Networking.UnityWebRequest.Get(url);
            req.SendWebRequest();
        }
        public override bool keepWaiting => !req.isDone;
        public bool isDone => req.isDone;
        public string error => req.error;
        public byte[] bytes => req.downloadHandler.data;
        public string text => req.downloadHandler.text;
        public string url => req.url;
        public float progress => req.downloadProgress;
        public Texture2D texture { get { var t = new Texture2D(2, 2) { name = Path.GetFileName(url) }; t.LoadImage(bytes); return t; } }
        public void LoadImageIntoTexture(Texture2D texture) { texture.LoadImage(bytes); texture.name = Path.GetFileName(url); }
        public AudioClip GetAudioClip() => AudioClip.FromBytes(Path.GetFileName(url), bytes);
        public void Dispose() => req.Dispose();
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] bytes;
        public byte[] data => bytes;
        public string text => bytes == null ? null : Encoding.UTF8.GetString(bytes);
        public bool isDone { get; internal set; }
        internal virtual void Receive(byte[] b, bool ok) { bytes = b; isDone = true; }
        public void Dispose() { }
    }
    public class DownloadHandlerBuffer : DownloadHandler { }

    public class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;
        public bool removeFileOnAbort { get; set; }
        public DownloadHandlerFile(string path) { this.path = path; }
        /// <summary>
        /// append is ignored: Receive always overwrites the whole file with WriteAllBytes, while
        /// Unity's append mode adds to an existing file.
        /// </summary>
        public DownloadHandlerFile(string path, bool append) : this(path) { }
        internal override void Receive(byte[] b, bool ok)
        {
            isDone = true;
            if (!ok) { if (removeFileOnAbort && File.Exists(path)) File.Delete(path); return; }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllBytes(path, b);
        }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public DownloadHandlerTexture() { }
        public DownloadHandlerTexture(bool readable) { }
        public Texture2D texture { get; private set; }
        internal string name;
        internal override void Receive(byte[] b, bool ok)
        {
            base.Receive(b, ok);
            if (!ok) return;
            texture = new Texture2D(2, 2) { name = name };
            texture.LoadImage(b);
        }
        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }

    public class DownloadHandlerAudioClip : DownloadHandler
    {
        readonly string url;
        public DownloadHandlerAudioClip(string url, AudioType audioType) { this.url = url; }
        public AudioClip audioClip { get; private set; }
        internal override void Receive(byte[] b, bool ok)
        {
            base.Receive(b, ok);
            if (ok) audioClip = AudioClip.FromBytes(Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath), b);
        }
        public static AudioClip GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAudioClip)?.audioClip;
    }

    public class UploadHandler : IDisposable { internal byte[] data; public string contentType; public void Dispose() { } }
    public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { this.data = data; } }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST";

        /// <summary>
        /// This 60-second client limit applies to every request. A request whose timeout is 0
        /// therefore still fails after 60 s with "Request timeout", where Unity applies no timeout
        /// at all.
        /// </summary>
        static readonly HttpClient http = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(60) };
        static readonly List<UnityWebRequest> inFlight = new List<UnityWebRequest>();

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isDone { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        /// <summary>
        /// Only 0 until done and 1 after. Unity reports the partial progress of a transfer, and
        /// this stub never does.
        /// </summary>
        public float downloadProgress => isDone ? 1f : 0f;
        public float uploadProgress => isDone ? 1f : 0f;
        public ulong downloadedBytes { get; private set; }
        internal HttpContent content;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        Task<(long code, byte[] body, string error)> task;
        UnityWebRequestAsyncOperation op;
        bool aborted;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };
        public static UnityWebRequest Post(string uri, WWWForm formData)
            => new UnityWebRequest(uri, kHttpVerbPOST) { downloadHandler = new DownloadHandlerBuffer(), content = new FormUrlEncodedContent(formData.fields) };
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
            => new UnityWebRequest(uri, kHttpVerbPOST) { downloadHandler = new DownloadHandlerBuffer(), content = new FormUrlEncodedContent(formFields) };
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, "DELETE") { downloadHandler = new DownloadHandlerBuffer() };

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (op != null) throw new InvalidOperationException("UnityWebRequest has already been sent");
            op = new UnityWebRequestAsyncOperation { webRequest = this };
            if (downloadHandler is DownloadHandlerTexture t) t.name = Path.GetFileName(url ?? "");
            var msg = new HttpRequestMessage(new HttpMethod(method), Player.MapUrl(url));
            if (content != null) msg.Content = content;
            else if (uploadHandler?.data != null)
            {
                msg.Content = new ByteArrayContent(uploadHandler.data);
                if (uploadHandler.contentType != null) msg.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
            }
            foreach (var h in headers)
                if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value)) msg.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
            var cts = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            task = Send(msg, cts.Token);
            lock (inFlight) inFlight.Add(this);
            return op;
        }

        static async Task<(long, byte[], string)> Send(HttpRequestMessage msg, CancellationToken ct)
        {
            try
            {
                using var resp = await http.SendAsync(msg, ct).ConfigureAwait(false);
                var body = await resp.Content.ReadAsByteArrayAsync(ct).ConfigureAwait(false);
                return ((long)resp.StatusCode, body, null);
            }
            catch (OperationCanceledException) { return (0, null, "Request timeout"); }
            catch (HttpRequestException e) { return (0, null, "Cannot connect to destination host (" + e.Message + ")"); }
        }

        /// <summary>Completes the requests whose answer came (on the loop's thread, once a frame).</summary>
        internal static void Poll(bool waitForAll)
        {
            List<UnityWebRequest> list;
            lock (inFlight) list = inFlight.ToList();
            if (list.Count == 0) return;
            if (waitForAll) Task.WaitAll(list.Select(r => (Task)r.task).ToArray(), TimeSpan.FromSeconds(70));
            foreach (var r in list.Where(r => r.task.IsCompleted))
            {
                lock (inFlight) inFlight.Remove(r);
                r.Finish();
            }
        }

        void Finish()
        {
            if (aborted) return;
            var (code, body, err) = task.Result;
            responseCode = code;
            if (err != null) { result = Result.ConnectionError; error = err; }
            else if (code >= 400) { result = Result.ProtocolError; error = "HTTP/1.1 " + code + " " + ReasonPhrase(code); }
            else result = Result.Success;
            downloadedBytes = (ulong)(body?.Length ?? 0);
            // as Unity's, a file handler writes the body of an HTTP error too: only a failed transfer is not written
            downloadHandler?.Receive(body ?? new byte[0], result == Result.Success || err == null && downloadHandler is DownloadHandlerFile);
            isDone = true;
            op.Complete();
        }

        static string ReasonPhrase(long code) => code == 404 ? "Not Found" : code == 401 ? "Unauthorized" : code == 400 ? "Bad Request" : code >= 500 ? "Internal Server Error" : "Error";

        public void Abort()
        {
            if (isDone || op == null) return;
            aborted = true;
            lock (inFlight) inFlight.Remove(this);
            result = Result.ConnectionError; error = "Request aborted"; isDone = true;
            downloadHandler?.Receive(null, false);
            op.Complete();
        }

        /// <summary>
        /// Empty, unlike Unity's Dispose, which aborts a request still in flight. Here a disposed
        /// request stays in inFlight and still completes at a later Poll.
        /// </summary>
        public void Dispose() { }
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
            => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET) { downloadHandler = new DownloadHandlerAudioClip(uri, audioType) };
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => GetTexture(uri, false);
        /// <summary>
        /// nonReadable is ignored: the texture is always made readable by LoadImage, whereas
        /// Unity's true makes it unreadable from scripts.
        /// </summary>
        public static UnityWebRequest GetTexture(string uri, bool nonReadable)
            => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET) { downloadHandler = new DownloadHandlerTexture(true) };
    }
}
