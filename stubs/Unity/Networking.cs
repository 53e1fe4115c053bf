// Stand-in for Unity's web transport (UnityWebRequest and its handlers, WWW, WWWForm) over
// HttpClient. UNITY_SERVER (by default http://127.0.0.1:5080, the game server stand-in) replaces
// scheme, host and port of every http(s) address; while internetReachability is NotReachable
// every http(s) request fails as a network error; file:// addresses and plain paths read local files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal class Reply
    {
        public long code;
        public byte[] data = new byte[0];
        public string error;
        public bool networkError;
    }

    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
        string fileName { get; }
        string contentType { get; }
    }

    public class MultipartFormDataSection : IMultipartFormSection
    {
        public MultipartFormDataSection(string name, string data) { sectionName = name; sectionData = Encoding.UTF8.GetBytes(data); }
        public string sectionName { get; }
        public byte[] sectionData { get; }
        public string fileName => null;
        public string contentType => "text/plain; encoding=utf-8";
    }

    public class DownloadHandler
    {
        internal byte[] bytes;
        public byte[] data => bytes;
        public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);
        internal virtual void Receive(Reply r) => bytes = r.data;
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    /// <summary>Writes a successful answer's body to its path.</summary>
    public class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;
        public DownloadHandlerFile(string path) { this.path = path; }
        internal override void Receive(Reply r) { if (r.error == null) File.WriteAllBytes(path, r.data); }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>
        /// readable is ignored here. In Unity, false leaves the texture's pixels unreadable from
        /// script.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { }
        public Texture2D texture { get { var t = new Texture2D(0, 0); t.LoadImage(bytes); return t; } }
    }

    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        /// <summary>
        /// url and crc are ignored. Unity checks a nonzero crc against the downloaded bundle and
        /// fails on a mismatch.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint crc) { }
        public AssetBundle assetBundle => new AssetBundle { bytes = bytes };
    }

    public class DownloadHandlerAudioClip : DownloadHandler
    {
        /// <summary>
        /// audioType is ignored and the clip only holds the raw bytes, while Unity decodes them
        /// according to that type.
        /// </summary>
        public DownloadHandlerAudioClip(string url, AudioType audioType) { }
        public AudioClip audioClip => new AudioClip { bytes = bytes };
    }

    public class UploadHandler
    {
        internal byte[] bytes;
        public byte[] data => bytes;
        public string contentType { get; set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { bytes = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest request;
        public override bool isDone { get => request.Poll(); internal set { } }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT";
        /// <summary>
        /// Every HTTP request times out after 15 seconds and then counts as a network error.
        /// Unity's default timeout of 0 sets no limit.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        static readonly List<Task> pending = new List<Task>();

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public bool isDone { get; private set; }
        internal HttpContent content;
        Task<Reply> task;

        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };

        /// <summary>The data goes as application/x-www-form-urlencoded.</summary>
        public static UnityWebRequest Post(string uri, string postData) => new UnityWebRequest(uri, kHttpVerbPOST)
        {
            downloadHandler = new DownloadHandlerBuffer(),
            content = new StringContent(postData ?? "", Encoding.UTF8, "application/x-www-form-urlencoded"),
        };

        public static UnityWebRequest Post(string uri, WWWForm formData) =>
            new UnityWebRequest(uri, kHttpVerbPOST) { downloadHandler = new DownloadHandlerBuffer(), content = formData.Content() };

        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections)
        {
            var body = new MultipartFormDataContent();
            foreach (IMultipartFormSection s in multipartFormSections)
            {
                var part = new ByteArrayContent(s.sectionData);
                if (s.fileName == null) body.Add(part, s.sectionName); else body.Add(part, s.sectionName, s.fileName);
            }
            return new UnityWebRequest(uri, kHttpVerbPOST) { downloadHandler = new DownloadHandlerBuffer(), content = body };
        }

        public UnityWebRequestAsyncOperation Send()
        {
            HttpContent body = content;
            if (uploadHandler != null)
            {
                body = new ByteArrayContent(uploadHandler.bytes ?? new byte[0]);
                if (!string.IsNullOrEmpty(uploadHandler.contentType)) body.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
            }
            task = Fetch(method, url, body);
            return new UnityWebRequestAsyncOperation { request = this };
        }

        internal bool Poll()
        {
            if (isDone || task == null || !task.IsCompleted) return isDone;
            Reply r = task.Result;
            error = r.error;
            isNetworkError = r.networkError;
            isHttpError = !r.networkError && r.code >= 400;
            downloadHandler?.Receive(r);
            return isDone = true;
        }

        /// <summary>
        /// This does nothing here, while Unity frees the request's native side and, by default, its
        /// handlers.
        /// </summary>
        public void Dispose() { }

        /// <summary>Waits (15 s at most) for the requests under way, so each answer is in by the next frame.</summary>
        internal static void AwaitPending()
        {
            Task[] tasks;
            lock (pending) { tasks = pending.ToArray(); pending.Clear(); }
            try { Task.WaitAll(tasks, TimeSpan.FromSeconds(15)); } catch (AggregateException) { }
        }

        internal static Task<Reply> Fetch(string method, string url, HttpContent body)
        {
            Task<Reply> t = Start(method, url, body);
            lock (pending) pending.Add(t);
            return t;
        }

        static Task<Reply> Start(string method, string url, HttpContent body)
        {
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                    return Task.FromResult(new Reply { networkError = true, error = "Cannot resolve destination host" });
                string server = Environment.GetEnvironmentVariable("UNITY_SERVER");
                var s = new Uri(string.IsNullOrEmpty(server) ? "http://127.0.0.1:5080" : server);
                url = new UriBuilder(new Uri(url)) { Scheme = s.Scheme, Host = s.Host, Port = s.Port }.Uri.AbsoluteUri;
                return Http(method, url, body);
            }
            string path = url.StartsWith("file://") ? Uri.UnescapeDataString(url.Substring(7)) : url;
            return Task.FromResult(File.Exists(path)
                ? new Reply { code = 200, data = File.ReadAllBytes(path) }
                : new Reply { networkError = true, error = "Cannot connect to destination host" });
        }

        static async Task<Reply> Http(string method, string url, HttpContent body)
        {
            try
            {
                var request = new HttpRequestMessage(new HttpMethod(method), url) { Content = body };
                using HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);
                var r = new Reply { code = (long)response.StatusCode, data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false) };
                if (r.code >= 400) r.error = "HTTP/1.1 " + r.code + " " + response.ReasonPhrase;
                return r;
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                return new Reply { networkError = true, error = "Cannot connect to destination host" };
            }
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    /// <summary>A field form; with binary data it goes as multipart/form-data.</summary>
    public class WWWForm
    {
        readonly List<(string name, byte[] data, string file, string mime)> fields = new List<(string, byte[], string, string)>();

        public void AddField(string fieldName, string value) => fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null));

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = "file.dat", string mimeType = "application/octet-stream") =>
            fields.Add((fieldName, contents, fileName, mimeType));

        internal HttpContent Content()
        {
            if (fields.All(f => f.file == null))
                return new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.name, Encoding.UTF8.GetString(f.data))));
            var body = new MultipartFormDataContent();
            foreach (var f in fields)
            {
                var part = new ByteArrayContent(f.data);
                if (f.file == null) body.Add(part, f.name);
                else { part.Headers.TryAddWithoutValidation("Content-Type", f.mime); body.Add(part, f.name, f.file); }
            }
            return body;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly System.Threading.Tasks.Task<Reply> task;
        Reply reply;

        public WWW(string url)
        {
            this.url = url;
            task = UnityWebRequest.Fetch("GET", url, null);
        }

        public string url { get; }
        public bool isDone => reply != null || (task.IsCompleted && (reply = task.Result) != null);
        public override bool keepWaiting => !isDone;
        public byte[] bytes => isDone ? reply.data : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public string error => isDone ? reply.error : null;
        public Texture2D texture { get { var t = new Texture2D(0, 0); t.LoadImage(bytes); return t; } }
        public void Dispose() { }

        public static string EscapeURL(string s, Encoding e) => System.Web.HttpUtility.UrlEncode(s, e);
    }
}
