// Stand-in for Unity's UnityWebRequest: real HTTP through System.Net.Http on a worker task (file paths and file://
// URLs read the file); received data reaches the download handler on the frame loop and the request finishes on a
// later frame than the one that sent it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Runs each transfer on a worker task that shares only the chunk queue and the interlocked
    /// length and byte counters with the frame loop. Step, called by the pump, moves the chunks
    /// into the download handler and then copies the task's result into responseCode, error and
    /// isDone. Those fields therefore change only when a frame runs the pump, so code that spins on
    /// isDone without running frames never sees it turn true. In Unity, a request advances on its
    /// own, off the main thread.
    /// </summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
        string fileName { get; }
        string contentType { get; }
    }

    // Drives the running requests each frame; lives on a hidden object made on the first send.
    sealed class WebRequestPump : MonoBehaviour
    {
        internal static WebRequestPump instance;
        void Update() { UnityWebRequest.Pump(); }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbHEAD = "HEAD", kHttpVerbDELETE = "DELETE";

        static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        internal static readonly List<UnityWebRequest> running = new List<UnityWebRequest>();

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        readonly ConcurrentQueue<byte[]> chunks = new ConcurrentQueue<byte[]>();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        UnityWebRequestAsyncOperation op;
        Task<(long code, string error, bool network)> task;
        long contentLength = -1, received;
        int sentFrame;

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }
        public ulong downloadedBytes { get { return (ulong)Interlocked.Read(ref received); } }

        public float downloadProgress
        {
            get
            {
                if (isDone) return 1f;
                long len = Interlocked.Read(ref contentLength);
                return len > 0 ? Mathf.Clamp01((float)Interlocked.Read(ref received) / len) : 0f;
            }
        }

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
            r.uploadHandler.contentType = formData.headers["Content-Type"];
            return r;
        }

        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections)
        {
            string boundary = Guid.NewGuid().ToString("N");
            var body = new MemoryStream();
            foreach (var s in multipartFormSections)
            {
                var head = new StringBuilder("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + s.sectionName + "\"");
                if (s.fileName != null) head.Append("; filename=\"" + s.fileName + "\"");
                head.Append("\r\nContent-Type: " + (s.contentType ?? "application/octet-stream") + "\r\n\r\n");
                WWWForm.Write(body, head.ToString());
                body.Write(s.sectionData ?? new byte[0]);
                WWWForm.Write(body, "\r\n");
            }
            WWWForm.Write(body, "--" + boundary + "--\r\n");
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(body.ToArray()));
            r.uploadHandler.contentType = "multipart/form-data; boundary=" + boundary;
            return r;
        }

        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        }

        /// <summary>
        /// This stub accepts a null or empty name, a null value, and a call made after sending.
        /// Unity throws ArgumentException for the first two and InvalidOperationException for the
        /// last.
        /// </summary>
        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (op != null) throw new InvalidOperationException("UnityWebRequest has already been sent");
            op = new UnityWebRequestAsyncOperation { webRequest = this };
            sentFrame = Time.frameCount;
            if (timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            var body = uploadHandler != null ? uploadHandler.data : null;
            var type = uploadHandler != null ? uploadHandler.contentType : null;
            task = Task.Run(() => Run(body, type));
            running.Add(this);
            if (!WebRequestPump.instance)
            {
                var go = new GameObject("UnityWebRequest") { hideFlags = HideFlags.HideAndDontSave };
                Object.DontDestroyOnLoad(go);
                WebRequestPump.instance = go.AddComponent<WebRequestPump>();
            }
            return op;
        }

        public void Abort() { cancel.Cancel(); }

        async Task<(long, string, bool)> Run(byte[] body, string contentType)
        {
            try
            {
                if (IsFile(url, out var path))
                {
                    if (!File.Exists(path)) return (0, "Cannot open file: " + path, true);
                    using (var fs = File.OpenRead(path)) { Interlocked.Exchange(ref contentLength, fs.Length); await Pour(fs); }
                    return (200, null, false);
                }
                using (var req = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (body != null)
                    {
                        req.Content = new ByteArrayContent(body);
                        if (!string.IsNullOrEmpty(contentType)) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    foreach (var h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using (var resp = await client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                    {
                        if (resp.Content.Headers.ContentLength is long len) Interlocked.Exchange(ref contentLength, len);
                        using (var s = await resp.Content.ReadAsStreamAsync(cancel.Token)) await Pour(s);
                        long code = (long)resp.StatusCode;
                        return (code, code >= 400 ? "HTTP/1.1 " + code + " " + resp.ReasonPhrase : null, false);
                    }
                }
            }
            catch (OperationCanceledException) { return (0, cancel.IsCancellationRequested && timeout > 0 ? "Request timeout" : "Request aborted", true); }
            catch (Exception e) { return (0, e.InnerException?.Message ?? e.Message, true); }
        }

        async Task Pour(Stream s)
        {
            var buf = new byte[64 * 1024];
            int n;
            while ((n = await s.ReadAsync(buf, 0, buf.Length, cancel.Token)) > 0)
            {
                var chunk = new byte[n];
                Buffer.BlockCopy(buf, 0, chunk, 0, n);
                chunks.Enqueue(chunk);
                Interlocked.Add(ref received, n);
            }
        }

        static bool IsFile(string url, out string path)
        {
            path = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = Uri.UnescapeDataString(url.Substring(7));
                if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
                return true;
            }
            return !url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
        }

        // Each frame: hands received data to the download handler, then finishes requests whose transfer ended.
        // While transfers run, a frame lasts at most its own time in real time, as a frame on a device would.
        internal static void Pump()
        {
            var pending = running.Where(r => !r.task.IsCompleted).Select(r => (Task)r.task).ToArray();
            if (pending.Length > 0) Task.WaitAny(pending, TimeSpan.FromSeconds(Headless.FrameTime));
            foreach (var r in running.ToArray()) r.Step();
        }

        void Step()
        {
            var dh = downloadHandler;
            if (dh != null && Interlocked.Read(ref contentLength) >= 0 && !dh.lengthSent)
            {
                dh.lengthSent = true;
                dh.ReceiveContentLength((ulong)Interlocked.Read(ref contentLength));
            }
            while (chunks.TryDequeue(out var c)) if (dh != null && !dh.Receive(c)) { Abort(); break; }
            op.progress_ = downloadProgress;
            if (!task.IsCompleted || Time.frameCount <= sentFrame || !chunks.IsEmpty) return;
            running.Remove(this);
            var (code, err, network) = task.Result;
            responseCode = code;
            error = err;
            isNetworkError = network;
            if (dh != null) dh.Complete();
            isDone = true;
            op.Finish();
        }

        public void Dispose()
        {
            if (!isDone && op != null) { Abort(); running.Remove(this); }
            if (downloadHandler != null) downloadHandler.Dispose();
            if (uploadHandler != null) uploadHandler.Dispose();
        }
    }
}
