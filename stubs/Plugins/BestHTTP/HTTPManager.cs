// Stands in for BestHTTP's HTTPManager: the shared HttpClient and the main-thread dispatch of results.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace BestHTTP
{
    public static class HTTPManager
    {
        internal static readonly HttpRequestOptionsKey<TimeSpan> ConnectTimeoutKey = new HttpRequestOptionsKey<TimeSpan>("ConnectTimeout");

        private static readonly object clientLock = new object();
        private static readonly ConcurrentQueue<Action> mainThreadQueue = new ConcurrentQueue<Action>();
        private static HttpClient client;
        private static int requestsInFlight;

        // Read when the shared client is made (on the first Send).
        public static int MaxConnectionPerServer { get; set; } = 6;

        // Requests sent whose result OnUpdate has not yet published.
        public static int RequestsInFlight
        {
            get { return Volatile.Read(ref requestsInFlight); }
        }

        // Called once a frame on the main thread: publishes finished requests and runs their callbacks
        // and progress events, in the order they happened.
        public static void OnUpdate()
        {
            int count = mainThreadQueue.Count;
            Action action;
            while (count-- > 0 && mainThreadQueue.TryDequeue(out action))
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                }
            }
        }

        internal static void RunOnMainThread(Action action)
        {
            mainThreadQueue.Enqueue(action);
        }

        internal static void RequestSent()
        {
            Interlocked.Increment(ref requestsInFlight);
        }

        internal static void RequestPublished()
        {
            Interlocked.Decrement(ref requestsInFlight);
        }

        internal static HttpClient Client
        {
            get
            {
                lock (clientLock)
                {
                    if (client == null) client = CreateClient();
                    return client;
                }
            }
        }

        private static HttpClient CreateClient()
        {
            var handler = new SocketsHttpHandler
            {
                MaxConnectionsPerServer = Math.Max(1, MaxConnectionPerServer),
                ConnectCallback = ConnectAsync,
                UseProxy = false,
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };
            handler.SslOptions.RemoteCertificateValidationCallback = ValidateCertificate;
            return new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        }

        // Opens the TCP connection within the request's ConnectTimeout; running out of it throws a
        // TimeoutException, which the request reports as ConnectionTimedOut.
        private static async System.Threading.Tasks.ValueTask<System.IO.Stream> ConnectAsync(SocketsHttpConnectionContext context, CancellationToken token)
        {
            TimeSpan limit;
            if (!context.InitialRequestMessage.Options.TryGetValue(ConnectTimeoutKey, out limit)) limit = TimeSpan.FromSeconds(20);
            var socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                if (limit > TimeSpan.Zero) cts.CancelAfter(limit);
                try
                {
                    await socket.ConnectAsync(context.DnsEndPoint, cts.Token).ConfigureAwait(false);
                    return new NetworkStream(socket, true);
                }
                catch (OperationCanceledException) when (!token.IsCancellationRequested)
                {
                    socket.Dispose();
                    throw new TimeoutException("Connection to " + context.DnsEndPoint.Host + ":" + context.DnsEndPoint.Port + " timed out");
                }
                catch
                {
                    socket.Dispose();
                    throw;
                }
            }
        }

        // A certificate that fails validation is accepted only from a loopback host.
        private static bool ValidateCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            if (errors == SslPolicyErrors.None) return true;
            var ssl = sender as SslStream;
            return ssl != null && IsLoopbackHost(ssl.TargetHostName);
        }

        internal static bool IsLoopbackHost(string host)
        {
            if (string.IsNullOrEmpty(host)) return false;
            host = host.Trim('[', ']');
            if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)) return true;
            IPAddress address;
            return IPAddress.TryParse(host, out address) && IPAddress.IsLoopback(address);
        }
    }
}
