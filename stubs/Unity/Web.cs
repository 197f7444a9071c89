// Stand-in for Unity's web requests (WWW and UnityEngine.Networking), handing on to HttpClient.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Runs each request as a task on one shared HttpClient with a 60-second timeout; WWW and
    /// UnityWebRequest read that task's body, status code and error once it completes, a thrown
    /// failure giving code 0 and its message, and InFlight counts requests still running.
    /// </summary>
    static class WebClient
    {
        /// <summary>Posts a body (e.g. multipart/form-data) and returns as Get does.</summary>
        public static Task<(byte[] data, long code, string error)> Post(string url, HttpContent content)
        {
            Interlocked.Increment(ref InFlight);
            return Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage resp = await Client.PostAsync(url, content))
                    {
                        byte[] body = await resp.Content.ReadAsByteArrayAsync();
                        return (body, (long)resp.StatusCode, resp.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase);
                    }
                }
                catch (Exception e) { return ((byte[])null, 0L, e.Message); }
                finally { Interlocked.Decrement(ref InFlight); }
            });
        }

        static HttpClient client;
        public static int InFlight;

        public static HttpClient Client
        {
            get
            {
                if (client == null)
                {
                    var handler = new HttpClientHandler { UseProxy = false };
                    // The game servers here are local stand-ins with a certificate made at start.
                    handler.ServerCertificateCustomValidationCallback = (req, cert, chain, errors) =>
                        errors == System.Net.Security.SslPolicyErrors.None || (req.RequestUri != null && req.RequestUri.IsLoopback);
                    client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(60) };
                }
                return client;
            }
        }

        public static Task<(byte[] data, long code, string error)> Get(string url, Dictionary<string, string> headers)
        {
            Interlocked.Increment(ref InFlight);
            return Task.Run(async () =>
            {
                try
                {
                    var msg = new HttpRequestMessage(HttpMethod.Get, url);
                    if (headers != null) foreach (var h in headers) msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using (HttpResponseMessage resp = await Client.SendAsync(msg))
                    {
                        byte[] body = await resp.Content.ReadAsByteArrayAsync();
                        return (body, (long)resp.StatusCode, resp.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase);
                    }
                }
                catch (Exception e) { return ((byte[])null, 0L, e.Message); }
                finally { Interlocked.Decrement(ref InFlight); }
            });
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        public static string EscapeURL(string s) { return s == null ? null : System.Net.WebUtility.UrlEncode(s); }

        readonly Task<(byte[] data, long code, string error)> task;
        public WWW(string url) : this(url, null, null) { }
        /// <summary>
        /// postData is ignored and the request is always a GET, unlike Unity's WWW, which posts
        /// when postData is given.
        /// </summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) { task = WebClient.Get(url, headers); }
        public bool isDone { get { return task.IsCompleted; } }
        /// <summary>
        /// Progress here is only 0 or 1, while Unity reports fractions during the download.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? task.Result.error : null; } }
        public byte[] bytes { get { return isDone ? task.Result.data : null; } }
        public string text { get { return bytes != null ? System.Text.Encoding.UTF8.GetString(bytes) : null; } }
        public override bool keepWaiting { get { return !isDone; } }
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] body;
        public byte[] data { get { return body; } }
        public string text { get { return body != null ? System.Text.Encoding.UTF8.GetString(body) : null; } }
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
    }

    public class MultipartFormDataSection : IMultipartFormSection
    {
        readonly string name, data;
        public MultipartFormDataSection(string name, string data) { this.name = name; this.data = data ?? string.Empty; }
        public string sectionName { get { return name; } }
        public byte[] sectionData { get { return System.Text.Encoding.UTF8.GetBytes(data); } }
    }

    public class UnityWebRequest : IDisposable
    {
        List<IMultipartFormSection> form;

        /// <summary>A POST of the sections as multipart/form-data.</summary>
        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections)
        {
            return new UnityWebRequest(uri) { form = multipartFormSections };
        }

        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        Task<(byte[] data, long code, string error)> task;
        UnityWebRequestAsyncOperation op;
        public string url;
        public DownloadHandler downloadHandler = new DownloadHandler();
        /// <summary>
        /// timeout is never read in this stub, unlike Unity, where a nonzero value aborts the
        /// request after that many seconds.
        /// </summary>
        public int timeout;

        public UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            op = new UnityWebRequestAsyncOperation { webRequest = this };
            if (form != null)
            {
                var body = new MultipartFormDataContent();
                foreach (IMultipartFormSection f in form) body.Add(new ByteArrayContent(f.sectionData), f.sectionName);
                task = WebClient.Post(url, body);
            }
            else task = WebClient.Get(url, null);
            task.ContinueWith(t => { downloadHandler.body = t.Result.data; op.done = true; });
            return op;
        }

        public bool isDone { get { return task != null && task.IsCompleted && op.done; } }
        public float downloadProgress { get { return isDone ? 1f : 0f; } }
        public ulong downloadedBytes { get { return isDone && task.Result.data != null ? (ulong)task.Result.data.Length : 0UL; } }
        public long responseCode { get { return isDone ? task.Result.code : 0; } }
        public string error { get { return isDone ? task.Result.error : null; } }
        public Result result
        {
            get
            {
                if (!isDone) return Result.InProgress;
                if (task.Result.code == 0) return Result.ConnectionError;
                return task.Result.error == null ? Result.Success : Result.ProtocolError;
            }
        }
        public bool isNetworkError { get { return result == Result.ConnectionError; } }
        public bool isHttpError { get { return result == Result.ProtocolError; } }
        public void Dispose() { }
    }
}
