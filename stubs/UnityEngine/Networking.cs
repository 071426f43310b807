// Stand-in for the Unity engine: UnityWebRequest with its upload/download handlers, and WWW. Both do real HTTP through
// the framework's HttpWebRequest on a worker thread; the response reaches the handlers on the thread that polls isDone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    // One HTTP exchange run on the thread pool.
    internal sealed class HttpExchange
    {
        public long Code;
        public string Error;
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string StatusLine;
        public byte[] Body;
        public long ContentLength = -1;
        public volatile bool Finished;
        WebRequest m_Request;
        volatile bool m_Aborted;

        public HttpExchange(string url, string method, IEnumerable<KeyValuePair<string, string>> headers, byte[] body, int timeoutSeconds)
        {
            ThreadPool.QueueUserWorkItem(_ => Run(url, method, headers, body, timeoutSeconds));
        }

        public void Abort()
        {
            m_Aborted = true;
            try { m_Request?.Abort(); } catch (Exception) { }
        }

        void Run(string url, string method, IEnumerable<KeyValuePair<string, string>> headers, byte[] body, int timeoutSeconds)
        {
            try
            {
                var req = WebRequest.Create(url);
                m_Request = req;
                req.Method = method;
                if (timeoutSeconds > 0) req.Timeout = timeoutSeconds * 1000;
                var http = req as HttpWebRequest;
                if (http != null) http.AllowAutoRedirect = true;
                foreach (var h in headers) SetHeader(req, http, h.Key, h.Value);
                if (body != null && body.Length > 0)
                {
                    if (string.IsNullOrEmpty(req.ContentType)) req.ContentType = "application/octet-stream";
                    req.ContentLength = body.Length;
                    using (var s = req.GetRequestStream()) s.Write(body, 0, body.Length);
                }
                else if (string.Equals(method, "POST", StringComparison.OrdinalIgnoreCase) || string.Equals(method, "PUT", StringComparison.OrdinalIgnoreCase)) req.ContentLength = 0;
                WebResponse resp;
                try { resp = req.GetResponse(); }
                catch (WebException e) when (e.Response != null) { resp = e.Response; }
                using (resp)
                {
                    if (resp is HttpWebResponse hr)
                    {
                        Code = (long)hr.StatusCode;
                        StatusLine = $"HTTP/{hr.ProtocolVersion} {Code} {hr.StatusDescription}";
                    }
                    else Code = 200;
                    foreach (string key in resp.Headers.AllKeys) Headers[key] = resp.Headers[key];
                    ContentLength = resp.ContentLength;
                    using (var s = resp.GetResponseStream())
                    using (var ms = new MemoryStream())
                    {
                        s.CopyTo(ms);
                        Body = ms.ToArray();
                    }
                }
            }
            catch (WebException e)
            {
                Error = m_Aborted ? "Request aborted" :
                    e.Status == WebExceptionStatus.NameResolutionFailure ? "Cannot resolve destination host" :
                    e.Status == WebExceptionStatus.Timeout ? "Request timeout" :
                    e.Status == WebExceptionStatus.ConnectFailure ? "Cannot connect to destination host" : e.Message;
            }
            catch (Exception e) { Error = m_Aborted ? "Request aborted" : e.Message; }
            finally { Finished = true; }
        }

        static void SetHeader(WebRequest req, HttpWebRequest http, string name, string value)
        {
            switch (name.ToLowerInvariant())
            {
                case "content-type": req.ContentType = value; return;
                case "content-length": return;
            }
            if (http == null) { req.Headers[name] = value; return; }
            switch (name.ToLowerInvariant())
            {
                case "accept": http.Accept = value; break;
                case "user-agent": http.UserAgent = value; break;
                case "referer": http.Referer = value; break;
                case "connection": if (value.Equals("keep-alive", StringComparison.OrdinalIgnoreCase)) http.KeepAlive = true; else if (value.Equals("close", StringComparison.OrdinalIgnoreCase)) http.KeepAlive = false; else http.Connection = value; break;
                case "expect": http.Expect = value; break;
                case "host": http.Host = value; break;
                case "date": http.Date = DateTime.Parse(value); break;
                case "if-modified-since": http.IfModifiedSince = DateTime.Parse(value); break;
                case "transfer-encoding": http.SendChunked = true; http.TransferEncoding = value; break;
                default: req.Headers[name] = value; break;
            }
        }
    }

    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        readonly HttpExchange m_Exchange;
        Texture2D m_Texture;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            m_Exchange = new HttpExchange(url, postData == null ? "GET" : "POST", headers ?? new Dictionary<string, string>(), postData, 0);
        }

        public string url { get; }
        public override bool keepWaiting => !isDone;
        public bool isDone => m_Exchange.Finished;
        /// <summary>
        /// This jumps from 0 to 1 when the exchange finishes, while Unity's WWW reports a fraction
        /// as data arrives.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public int bytesDownloaded => isDone && m_Exchange.Body != null ? m_Exchange.Body.Length : 0;
        public string error
        {
            get
            {
                if (!isDone) return null;
                if (m_Exchange.Error != null) return m_Exchange.Error;
                if (m_Exchange.Code >= 400) return m_Exchange.StatusLine?.Substring(m_Exchange.StatusLine.IndexOf(' ') + 1) ?? m_Exchange.Code.ToString();
                return null;
            }
        }
        public byte[] bytes => isDone ? m_Exchange.Body ?? new byte[0] : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public Dictionary<string, string> responseHeaders
        {
            get
            {
                var d = new Dictionary<string, string>();
                if (!isDone) return d;
                foreach (var kv in m_Exchange.Headers) d[kv.Key.ToUpperInvariant()] = kv.Value;
                if (m_Exchange.StatusLine != null) d["STATUS"] = m_Exchange.StatusLine;
                return d;
            }
        }
        public Texture2D texture
        {
            get
            {
                if (m_Texture != null) return m_Texture;
                var t = new Texture2D(2, 2);
                if (isDone && m_Exchange.Error == null) t.LoadImage(bytes);
                return m_Texture = t;
            }
        }
        public void Dispose() { if (!isDone) m_Exchange.Abort(); }
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }
}

namespace UnityEngine.Experimental.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }

    public class DownloadHandler : IDisposable
    {
        internal readonly byte[] m_Buffer;
        internal DownloadHandler() { }
        internal DownloadHandler(byte[] buffer) { m_Buffer = buffer; }

        public bool isDone { get; internal set; }
        public byte[] data => GetData();
        public string text => GetText();

        protected virtual byte[] GetData() => null;
        protected virtual string GetText() { var d = GetData(); return d == null ? null : Encoding.UTF8.GetString(d); }
        protected virtual bool ReceiveData(byte[] data, int dataLength) => true;
        protected virtual void ReceiveContentLength(int contentLength) { }
        protected virtual void CompleteContent() { }
        public virtual void Dispose() { }

        // Feeds a finished response in, chunk by chunk through the handler's own buffer when it has one.
        internal void Deliver(byte[] body, long contentLength)
        {
            ReceiveContentLength((int)Math.Min(contentLength, int.MaxValue));
            int chunk = m_Buffer != null && m_Buffer.Length > 0 ? m_Buffer.Length : 64 * 1024;
            for (int off = 0; body != null && off < body.Length; off += chunk)
            {
                int n = Math.Min(chunk, body.Length - off);
                var buf = m_Buffer ?? new byte[n];
                Array.Copy(body, off, buf, 0, n);
                if (!ReceiveData(buf, n)) break;
            }
            CompleteContent();
            isDone = true;
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        readonly MemoryStream m_Stream = new MemoryStream();
        public DownloadHandlerBuffer() { }
        protected override byte[] GetData() => m_Stream.ToArray();
        protected override bool ReceiveData(byte[] data, int dataLength) { m_Stream.Write(data, 0, dataLength); return true; }
    }

    public class DownloadHandlerScript : DownloadHandler
    {
        public DownloadHandlerScript() { }
        public DownloadHandlerScript(byte[] preallocatedBuffer) : base(preallocatedBuffer) { }
    }

    public sealed class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbDELETE = "DELETE", kHttpVerbHEAD = "HEAD";

        readonly List<KeyValuePair<string, string>> m_Headers = new List<KeyValuePair<string, string>>();
        HttpExchange m_Exchange;
        bool m_Delivered;

        public UnityWebRequest() : this(null, kHttpVerbGET) { }
        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;

        public void SetRequestHeader(string name, string value)
        {
            m_Headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            m_Headers.Add(new KeyValuePair<string, string>(name, value));
        }

        sealed class SendOperation : AsyncOperation
        {
            internal UnityWebRequest m_Request;
            internal override bool Poll() => m_Request.isDone;
        }

        public AsyncOperation Send()
        {
            if (m_Exchange != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            var headers = new List<KeyValuePair<string, string>>(m_Headers);
            if (uploadHandler?.contentType != null && !headers.Exists(h => string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)))
                headers.Add(new KeyValuePair<string, string>("Content-Type", uploadHandler.contentType));
            m_Exchange = new HttpExchange(url, method, headers, uploadHandler?.data, timeout);
            return new SendOperation { m_Request = this };
        }

        public void Abort() => m_Exchange?.Abort();

        public bool isDone
        {
            get
            {
                if (m_Exchange == null || !m_Exchange.Finished) return false;
                if (!m_Delivered)
                {
                    m_Delivered = true;
                    // The handler gets the whole body at once, and only on the first read of
                    // isDone after the exchange ends. Unity feeds ReceiveData piece by piece as
                    // the response arrives.
                    if (m_Exchange.Error == null) downloadHandler?.Deliver(m_Exchange.Body, m_Exchange.ContentLength);
                }
                return true;
            }
        }
        public bool isError => isDone && m_Exchange.Error != null;
        public string error => isDone ? m_Exchange.Error : null;
        public long responseCode => isDone && m_Exchange.Error == null ? m_Exchange.Code : 0;

        public string GetResponseHeader(string name) => isDone && m_Exchange.Headers.TryGetValue(name, out var v) ? v : null;

        public void Dispose()
        {
            if (m_Exchange != null && !m_Exchange.Finished) m_Exchange.Abort();
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
        }
    }
}
