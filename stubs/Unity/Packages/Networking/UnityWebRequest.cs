// Stand-in for UnityEngine.Networking.UnityWebRequest: real HTTP through HttpClient, finished on a StandIn frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// The request runs on a Task; its AsyncOperation becomes done (and the results readable) on the first frame
    /// after the Task ends, from StandIn.onFrame. If the environment variable UNITY_WEB_BASE is set
    /// (e.g. http://127.0.0.1:5080), its scheme, host and port replace the request URL's; path and query stay.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        UnityWebRequestAsyncOperation operation;
        CancellationTokenSource cancel;
        Task<Response> task;
        internal string reasonPhrase;

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        /// <summary>
        /// Unity throws InvalidOperationException when a header is set after the request has been
        /// sent. This stub accepts the call, but the header never goes out, because BuildMessage
        /// has already run.
        /// </summary>
        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; a request can be sent only once.");
            operation = new UnityWebRequestAsyncOperation(this);
            cancel = new CancellationTokenSource();
            HttpRequestMessage message;
            try { message = BuildMessage(); }
            catch (Exception e) when (e is UriFormatException || e is ArgumentException || e is InvalidOperationException)
            {
                task = Task.FromResult(new Response { networkError = "Cannot resolve destination host" });
                WebRequests.Add(this);
                return operation;
            }
            task = Run(message, cancel.Token);
            WebRequests.Add(this);
            return operation;
        }

        /// <summary>Stops a running request: it ends with isNetworkError and error "Request aborted".</summary>
        public void Abort()
        {
            if (isDone || cancel == null) return;
            try { cancel.Cancel(); } catch (ObjectDisposedException) { }
        }

        /// <summary>
        /// Unity by default disposes both handlers here. This stub only drops uploadHandler, so
        /// downloadHandler and its data stay readable.
        /// </summary>
        public void Dispose()
        {
            Abort();
            uploadHandler = null;
        }

        internal static string Redirect(string url)
        {
            string baseUrl = Environment.GetEnvironmentVariable("UNITY_WEB_BASE");
            if (string.IsNullOrEmpty(baseUrl) || !Uri.TryCreate(baseUrl, UriKind.Absolute, out var target)) return url;
            var builder = new UriBuilder(url) { Scheme = target.Scheme, Host = target.Host, Port = target.Port };
            return builder.Uri.AbsoluteUri;
        }

        HttpRequestMessage BuildMessage()
        {
            var message = new HttpRequestMessage(new HttpMethod(string.IsNullOrEmpty(method) ? "GET" : method), Redirect(url));
            byte[] body = uploadHandler?.data;
            if (body != null)
            {
                message.Content = new ByteArrayContent(body);
                if (!headers.ContainsKey("Content-Type"))
                    message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType ?? "application/octet-stream");
            }
            foreach (var h in headers)
            {
                if (message.Headers.TryAddWithoutValidation(h.Key, h.Value)) continue;
                if (message.Content == null) message.Content = new ByteArrayContent(Array.Empty<byte>());
                message.Content.Headers.Remove(h.Key);
                message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            return message;
        }

        sealed class Response
        {
            public long code;
            public string reason;
            public string version;
            public byte[] body;
            public string networkError;
        }

        static async Task<Response> Run(HttpRequestMessage message, CancellationToken token)
        {
            try
            {
                using (message)
                using (var response = await client.SendAsync(message, token).ConfigureAwait(false))
                {
                    var body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    return new Response { code = (long)response.StatusCode, reason = response.ReasonPhrase, version = response.Version.ToString(), body = body };
                }
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested) { return new Response { networkError = "Request aborted" }; }
            catch (OperationCanceledException) { return new Response { networkError = "Request timeout" }; }
            catch (HttpRequestException e) when (e.InnerException is SocketException s && (s.SocketErrorCode == SocketError.HostNotFound || s.SocketErrorCode == SocketError.TryAgain || s.SocketErrorCode == SocketError.NoData))
            { return new Response { networkError = "Cannot resolve destination host" }; }
            catch (Exception) { return new Response { networkError = "Cannot connect to destination host" }; }
        }

        internal bool InFlight => task != null && !task.IsCompleted;

        /// <summary>Called on the frame thread once the Task has ended: copies its results in and finishes the operation.</summary>
        internal bool TryFinish()
        {
            if (isDone) return true;
            if (task == null || !task.IsCompleted) return false;
            var r = task.Result;
            if (r.networkError != null)
            {
                isNetworkError = true;
                error = r.networkError;
                responseCode = 0;
            }
            else
            {
                responseCode = r.code;
                reasonPhrase = r.reason;
                downloadHandler?.SetData(r.body);
                if (r.code >= 400) error = "HTTP/" + r.version + " " + r.code + " " + r.reason;
            }
            isDone = true;
            cancel.Dispose();
            operation.Finish();
            return true;
        }

        internal void Drop()
        {
            try { cancel?.Cancel(); } catch (ObjectDisposedException) { }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }
        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest) { this.webRequest = webRequest; }
    }

    /// <summary>Host helpers for tests: web requests are real, so frames can run faster than the server answers.</summary>
    public static class WebStandIn
    {
        /// <summary>Requests sent and not yet finished on a frame.</summary>
        public static int pendingCount => WebRequests.Count;

        /// <summary>Blocks (real time, up to seconds) until every request in flight has its answer; the next frame then finishes them.</summary>
        public static bool WaitForPending(float seconds = 10f) => WebRequests.WaitAll(TimeSpan.FromSeconds(seconds));
    }

    /// <summary>The requests in flight, checked from StandIn.onFrame; StandIn.Reset drops them.</summary>
    static class WebRequests
    {
        static readonly List<UnityWebRequest> pending = new List<UnityWebRequest>();
        static int seenGeneration;

        static void Sync()
        {
            if (seenGeneration == StandIn.generation) return;
            seenGeneration = StandIn.generation;
            foreach (var r in pending) r.Drop();
            pending.Clear();
        }

        internal static int Count { get { Sync(); return pending.Count; } }

        internal static void Add(UnityWebRequest request)
        {
            Sync();
            StandIn.onFrame -= Tick;
            StandIn.onFrame += Tick;
            pending.Add(request);
        }

        internal static bool WaitAll(TimeSpan timeout)
        {
            Sync();
            var until = DateTime.UtcNow + timeout;
            while (pending.Exists(r => r.InFlight))
            {
                if (DateTime.UtcNow >= until) return false;
                Thread.Sleep(5);
            }
            return true;
        }

        static void Tick()
        {
            Sync();
            foreach (var r in pending.ToArray())
            {
                bool finished = true;
                try { finished = r.TryFinish(); }
                catch (Exception e) { StandIn.Report(e); }
                if (finished) pending.Remove(r);
            }
        }
    }
}
