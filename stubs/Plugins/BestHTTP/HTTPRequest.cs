// Stands in for BestHTTP's HTTPRequest: a GET sent through the shared HttpClient, awaitable from a coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
    public class HTTPRequest : IEnumerator
    {
        private readonly OnRequestFinishedDelegate callback;

        public HTTPRequest(Uri uri) : this(uri, null)
        {
        }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
        {
            if (uri == null) throw new ArgumentNullException("uri");
            Uri = uri;
            this.callback = callback;
            State = HTTPRequestStates.Initial;
            Timeout = TimeSpan.FromSeconds(60);
            ConnectTimeout = TimeSpan.FromSeconds(20);
        }

        public Uri Uri { get; private set; }

        // Time allowed for the whole request, from sending to the last byte of the answer.
        public TimeSpan Timeout { get; set; }

        // Time allowed to open the connection.
        public TimeSpan ConnectTimeout { get; set; }

        public HTTPRequestStates State { get; private set; }

        // Null when there was no answer at all.
        public HTTPResponse Response { get; private set; }

        // Why there was no answer; null otherwise.
        public Exception Exception { get; private set; }

        public event OnDownloadProgressDelegate OnProgress;

        // Starts the request on the thread pool. Its result is published by HTTPManager.OnUpdate.
        public HTTPRequest Send()
        {
            if (State != HTTPRequestStates.Initial) return this;
            // This stub goes straight from Initial to Processing and never sets Queued, unlike
            // BestHTTP, which marks a request Queued while it waits for a connection.
            State = HTTPRequestStates.Processing;
            HTTPManager.RequestSent();
            TimeSpan timeout = Timeout;
            TimeSpan connectTimeout = ConnectTimeout;
            Task.Run(() => RunAsync(timeout, connectTimeout));
            return this;
        }

        private async Task RunAsync(TimeSpan timeout, TimeSpan connectTimeout)
        {
            HTTPRequestStates state;
            HTTPResponse response = null;
            Exception error = null;
            using (var cts = new CancellationTokenSource())
            {
                if (timeout > TimeSpan.Zero) cts.CancelAfter(timeout);
                try
                {
                    response = await FetchAsync(connectTimeout, cts.Token).ConfigureAwait(false);
                    state = HTTPRequestStates.Finished;
                }
                catch (OperationCanceledException e) when (cts.IsCancellationRequested)
                {
                    state = HTTPRequestStates.TimedOut;
                    error = new TimeoutException("Request to " + Uri + " timed out after " + timeout.TotalSeconds + " s", e);
                }
                catch (Exception e)
                {
                    state = IsConnectTimeout(e) ? HTTPRequestStates.ConnectionTimedOut : HTTPRequestStates.Error;
                    error = e;
                }
            }
            HTTPManager.RunOnMainThread(() => Publish(state, response, error));
        }

        private async Task<HTTPResponse> FetchAsync(TimeSpan connectTimeout, CancellationToken token)
        {
            // Every request in this stub is a GET, unlike BestHTTP's HTTPRequest, which can also
            // be built with other methods such as POST.
            using (var message = new HttpRequestMessage(HttpMethod.Get, Uri))
            {
                message.Options.Set(HTTPManager.ConnectTimeoutKey, connectTimeout);
                using (HttpResponseMessage answer = await HTTPManager.Client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait(false))
                {
                    var headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
                    foreach (var header in answer.Headers) headers[header.Key] = new List<string>(header.Value);
                    foreach (var header in answer.Content.Headers) headers[header.Key] = new List<string>(header.Value);
                    long length = answer.Content.Headers.ContentLength ?? -1;
                    var body = new MemoryStream();
                    using (Stream stream = await answer.Content.ReadAsStreamAsync(token).ConfigureAwait(false))
                    {
                        var buffer = new byte[64 * 1024];
                        int read;
                        while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, token).ConfigureAwait(false)) > 0)
                        {
                            body.Write(buffer, 0, read);
                            ReportProgress(body.Length, length);
                        }
                    }
                    return new HTTPResponse((int)answer.StatusCode, answer.ReasonPhrase, body.ToArray(), headers);
                }
            }
        }

        private void ReportProgress(long downloaded, long length)
        {
            if (OnProgress == null) return;
            HTTPManager.RunOnMainThread(() =>
            {
                OnDownloadProgressDelegate handler = OnProgress;
                if (handler != null) handler(this, downloaded, length);
            });
        }

        private static bool IsConnectTimeout(Exception e)
        {
            for (; e != null; e = e.InnerException)
            {
                if (e is TimeoutException) return true;
            }
            return false;
        }

        // Runs on the main thread: makes the result visible, then calls the callback.
        private void Publish(HTTPRequestStates state, HTTPResponse response, Exception error)
        {
            Response = response;
            Exception = error;
            State = state;
            HTTPManager.RequestPublished();
            if (callback != null) callback(this, response);
        }

        // IEnumerator, so that a coroutine can wait with "yield return request.Send();".
        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return State == HTTPRequestStates.Queued || State == HTTPRequestStates.Processing;
        }

        public void Reset()
        {
        }
    }
}
