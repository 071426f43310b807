/*
 * Queues, batches, signs and sends the client's HTTP requests through Unity coroutines, retrying
 * when connectivity is lost. QueueNetworkRequest serializes an Alone request at once, or parks
 * other requests in PendingRequestsForBatch until a flush. Flush happens on a High request, or on
 * the next Update after one, and wraps the parked requests into one batch on a background thread.
 * Serialized requests land in RequestsToSend, which the SendRequests coroutine started by
 * Initialize drains one at a time through DoNetworkRequest. That method builds the URL, headers
 * and signature off the main thread, sends, retries when ShouldReconnect allows, checks the
 * response signature and hands the result to the request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;
using UnityEngine.Experimental.Networking;

using NetworkReachability = UnityEngine.NetworkReachability;

using TorneVik.Common;

using ILogger = TorneVik.Common.ILogger;

namespace TorneVik.Client.Services
{
    /// <summary>
    /// Entry point of the client.  All networking calls should be performed through this service
    /// </summary>
    public static class NetworkService
    {
        #region Constants / Static Members

        private static readonly ISerializer Serializer = CommonServiceFactory.GetService<ISerializer>();

        private static readonly ILogger Logger = LogManager.Instance.GetLogger();

        private const string SignatureHeaderKey = "X-TorneVik-Signature";
        internal const string SessionTokenHeaderKey = "X-TorneVik-SessionToken";

        /// <summary>
        /// Requests waiting to be batched; only Flush empties it.
        /// </summary>
        private static readonly Queue<NetworkRequest> PendingRequestsForBatch = new Queue<NetworkRequest>();

        /// <summary>
        /// Requests already serialized and ready to send, filled by EnqueueNetworkRequest and
        /// drained first-in first-out by SendRequests.
        /// </summary>
        private static readonly Queue<NetworkRequest> RequestsToSend = new Queue<NetworkRequest>();
        internal static float NetworkTimeoutSeconds;
        /// <summary>
        /// Starts at the local UTC clock and is replaced by each parseable Date response header.
        /// </summary>
        private static ServerDateTime _lastKnownServerTime = DateTime.UtcNow;


        public static NetworkRequestStartedHandler NetworkRequestStarted;

        public static NetworkRequestFinishedHandler NetworkRequestFinished;

        #endregion

        #region Network Status Management

        /// <summary>
        /// Get the current network status
        /// </summary>
        public static NetworkReachability NetworkStatus => Application.internetReachability;

        /// <summary>
        /// Default query string
        /// </summary>
        public static string DefaultQueryString { get; private set; }

        /// <summary>
        /// Toggle whether network offline should raise an error or not
        /// </summary>
        public static bool OfflineIsError { get; set; }

        private static string BaseUrl { get; set; }


        private static MonoBehaviour CoroutineRunner { get; set; }

        internal static Dictionary<string, string> DefaultHeaders { get; set; }

        internal static NetworkingRoutes Routes { get; private set; }

        #endregion

        /// <summary>
        /// Should be called once at the start of the Application
        /// </summary>
        /// <param name="baseUrl">baseurl for all network calls</param>
        /// <param name="platform"></param>
        /// <param name="coroutineRunner">Monobehavior that can run our coroutine when needed</param>
        internal static void Initialize(string baseUrl, Platform platform, MonoBehaviour coroutineRunner, NetworkingRoutes routes, float timeout)
        {
            NetworkTimeoutSeconds = timeout;
            // Responses of up to 5000 bytes get their signature checked; longer ones skip the
            // check.
            MaxSizeToCheckSignature = 5 * 1000;
            // While this is true, ShouldReconnect never asks for a retry, so network failures go
            // straight to the request as errors.
            OfflineIsError = true;
            Routes = routes;
            BaseUrl = baseUrl;
            CoroutineRunner = coroutineRunner;
            UpdateDefaultQueryString();

            AutoFlush = true; // Autoflush by default
            // Starts the single loop that sends everything in RequestsToSend; nothing queued is
            // sent before this call.
            CoroutineRunner.StartCoroutine(SendRequests());
        }

        internal static void UpdateDefaultQueryString()
        {
            DefaultQueryString = DeviceInfo.Instance.ToQueryString();
        }

        internal static void BuildDefaultHeaders(DeviceUserDto user)
        {
            // Replaces the whole dictionary, so any earlier default headers are dropped; with a
            // user, the session token becomes the user's SecretKey.
            DefaultHeaders = new Dictionary<string, string>();


            if (user != null)
            {
                DefaultHeaders[SessionTokenHeaderKey] = user.SecretKey;
            }
            else
            {
                DefaultHeaders.Remove(SessionTokenHeaderKey);
            }
        }

        public static int MaxSizeToCheckSignature { get; set; }
        public static bool DisableResponseSignatures { get; set; }
        /// <summary>
        /// Enable/Disable whether to flush pending requests immediately after a High priority request (Default Enabled)
        /// Calling this to true will immediately flush pending high priority requests, otherwise requests will wait until next flush call
        /// </summary>
        public static bool AutoFlush { get; set; }

        /// <summary>
        /// Approximate server time based on the Date response header from the last request
        /// </summary>
        public static DateTime ApproximateServerTime
        {
            get { return _lastKnownServerTime; }
        }

        public static void QueueNetworkRequest(NetworkRequest networkRequest)
        {
            if (networkRequest == null)
            {
                Logger.Warn("null network request....");
                return;
            }
            NetworkRequestStarted?.Invoke(new NetworkRequestStartedEventArgs { Request = networkRequest });
            // Alone requests skip batching and are serialized and queued on their own. Other
            // priorities wait in the batch queue. A High one flushes the whole queue now when
            // AutoFlush is on, otherwise on the next Update; the remaining priorities only leave
            // the queue when some flush happens.
            if (networkRequest.Priority == NetworkRequestPriority.Alone)
            {
                // Send Alone now
                SendNetworkRequest(networkRequest);
            }
            else
            {
                PendingRequestsForBatch.Enqueue(networkRequest);

                if (networkRequest.Priority == NetworkRequestPriority.High)
                {
                    if (AutoFlush)
                    {
                        Flush();
                    }
                    else
                    {
                        _isReadyToFlush = true;
                    }
                }
            }
        }

        static bool _isReadyToFlush = false;

        /// <summary>
        /// Runs at most one deferred flush per call, for a High request queued while AutoFlush was
        /// off; NetworkServiceFlusher calls it at the end of every frame.
        /// </summary>
        public static void Update()
        {
            if (_isReadyToFlush)
            {
                Flush();
                _isReadyToFlush = false;
            }
        }

        static void Flush()
        {
            NetworkRequest batchNetworkRequest = null;

            // The pending queue is copied and cleared on the calling thread before the background
            // work starts, so requests queued meanwhile go into the next batch instead of this
            // one.
            var requestsForBatch = new Queue<NetworkRequest>(PendingRequestsForBatch);
            PendingRequestsForBatch.Clear();

            // The batch is built and serialized in the background, and its completion then queues
            // it for SendRequests.
            CommonServiceFactory.GetService<BackgroundWork>().ScheduleBackgroundWork(() =>
            {
                // Run on background thread
                batchNetworkRequest = BuildBatchNetworkRequest(requestsForBatch);

                // Serialize
                batchNetworkRequest.SerializeRequest();
            }, () => EnqueueNetworkRequest(batchNetworkRequest));
        }

        /// <summary>
        /// Checks once per frame while idle; when requests exist, it sends them strictly one after
        /// another, waiting for each DoNetworkRequest to finish before starting the next.
        /// </summary>
        private static IEnumerator SendRequests()
        {
            while (true)
            {
                if (RequestsToSend.Count == 0)
                {
                    yield return null;
                    continue;
                }

                while (RequestsToSend.Count > 0)
                {
                    yield return DoNetworkRequest(RequestsToSend.Dequeue());
                }
            }
        }

        /// <summary>
        /// This validates the network status.  Follow this example:
        /// http://answers.unity3d.com/questions/56958/how-can-i-test-if-my-app-has-internet-access.html
        /// </summary>
        public static bool HasNetworkConnectivity => NetworkStatus != NetworkReachability.NotReachable;

        internal static string SessionTokenHeader
        {
            get
            {
                string sessionToken = null;
                // Null when no default headers exist yet or no session token is set.
                DefaultHeaders?.TryGetValue(SessionTokenHeaderKey, out sessionToken);
                return sessionToken;
            }
        }

        /// <summary>
        /// Keys and values are escaped and null values become empty. Example: a default string of
        /// a=1 with params {x: "b c", y: null} gives a=1&amp;c_nonce=&lt;new
        /// guid&gt;&amp;x=b%20c&amp;y=. The fresh GUID makes every query string, and so every
        /// signature, different.
        /// </summary>
        internal static string GetQueryString(NetworkRequest networkRequest)
        {
            // Create the connection string                
            var queryString = $"{DefaultQueryString}&c_nonce={Guid.NewGuid()}";
            if (networkRequest.QueryParams != null)
            {
                queryString += "&" + string.Join("&", networkRequest.QueryParams.Select(kvp => $"{Uri.EscapeDataString(kvp.Key)}={Uri.EscapeDataString(kvp.Value ?? string.Empty)}").ToArray());
            }
            return queryString;
        }

        // Get request for getting bundles from CDN
        public static IEnumerator DownloadRawContent(string url, Action<byte[]> handler)
        {
            // Retries the same URL until it succeeds or fails in a way ShouldReconnect won't
            // retry; the handler then gets the body, or null on any error.
            while (true)
            {
                using (var webRequest = UnityWebRequest.Get(url))
                {
                    // Create and send the new web request
                    var timeout = new TimeOutYieldInstruction(webRequest, NetworkTimeoutSeconds);
                    webRequest.Send();

                    yield return timeout;
                    Error error;
                    // While OfflineIsError stays true this never asks for a retry, so errors reach
                    // the handler at once.
                    if (ShouldReconnect(webRequest, out error))
                    {
                        Logger.Warn("We appear to be offline; reconnecting...");
                        // If we timed out, just wait until regain network connectivity
                        yield return CoroutineRunner.StartCoroutine(Reconnect());
                        Logger.Warn("Reconnected, will try request again...");
                    }
                    else
                    {
                        handler(error == null ? webRequest.downloadHandler.data : null);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Announces offline, then waits until the device reports reachability and polls
        /// BaseUrl/heartbeat. After any failed or unexpected reply it waits one second and tries
        /// again, and it announces online only once a reply passes the check.
        /// </summary>
        private static IEnumerator Reconnect()
        {

            // We use a data driven routes so, we need to use url string insted
            var urlString = $"{BaseUrl}/heartbeat";

            // We broadcast a disconnect event so that no dialog will appear
            DomainEvents.Raise(new ConnectivityChangedEvent { IsOnline = false });

            while (true)
            {
                // Try to heartbeat us to check for connectivity

                yield return new WaitWhile(() => !HasNetworkConnectivity);

                using (var webRequest = UnityWebRequest.Get(urlString))
                {
                    // Create and send the new web request
                    var timeout = new TimeOutYieldInstruction(webRequest, NetworkTimeoutSeconds);
                    webRequest.Send();

                    yield return timeout;

                    var error = GetNetworkError(webRequest);
                    if (error == null)
                    {
                        // HACK: Pass in the expected format of the heartbeat response
                        var json = webRequest.downloadHandler.text;

                        // The body is matched as plain text: it must contain both exact
                        // substrings, with no spaces around the colons.
                        if (json != null &&
                            json.Contains("\"Error\":null") &&
                            json.Contains("\"IsSuccess\":true"))
                        {
                            // yay!  we are reconnected
                            break;
                        }
                    }
                }

                // Poll every once in a while
                yield return new WaitForSeconds(1);
            }

            DomainEvents.Raise(new ConnectivityChangedEvent { IsOnline = true });
        }

        private static IEnumerator DoNetworkRequest(NetworkRequest networkRequest)
        {
            string queryString = null;
            string urlString = null;
            Dictionary<string, string> headers = null;
            // Cleared by the background work's completion callback; the coroutine waits on it
            // before using the built URL and headers.
            var isBuildingRequest = true;

            // Offload from main thread
            var backgroundWork = CommonServiceFactory.GetService<BackgroundWork>();

            // Query string, URL, headers and signature are built once, so every retry below
            // resends the same nonce and signature.
            backgroundWork.ScheduleBackgroundWork(() =>
            {
                queryString = GetQueryString(networkRequest);
                urlString = $"{BaseUrl}/{networkRequest.MethodName}?{queryString}";

                headers = new Dictionary<string, string>
                {
                    ["Accept"] = Serializer.MimeType,
                    ["Content-Type"] = Serializer.MimeType
                };

                // Allow for default header overrides
                if (DefaultHeaders != null)
                {
                    // Header precedence is serializer MIME types first, then DefaultHeaders, then
                    // the request's own headers, each overwriting the earlier. The signature is
                    // set last, so none of them can replace it.
                    foreach (var header in DefaultHeaders)
                    {
                        headers[header.Key] = header.Value;
                    }
                }
                // HACK: Allow for custom header overrides
                if (networkRequest.Headers != null)
                {
                    foreach (var header in networkRequest.Headers)
                    {
                        headers[header.Key] = header.Value;
                    }
                }
                // The signature covers the outgoing body, with a length of 0 when there is no
                // content.
                headers[SignatureHeaderKey] = GenerateSignatureHeader(networkRequest, queryString, networkRequest.Content, networkRequest.Content?.Length ?? 0);

                if (LogManager.Instance.LogLevel <= LogLevel.Debug)
                {
                    // Log the raw bytes for debugging
                    var rawBytes = networkRequest.Content == null ? "null" : Encoding.UTF8.GetString(networkRequest.Content);

                    // The session token value is masked as *** in this log.
                    Logger.Debug(
                        $"Sending Request {networkRequest.Method} {urlString}\n" +
                        $"size:{networkRequest.Content?.Length ?? 0}\n" +
                        $"raw bytes: {rawBytes}\n" +
                        $"headers{string.Join("\n", headers.Select(kvp => $"{kvp.Key}:{(kvp.Key == SessionTokenHeaderKey ? "***" : kvp.Value)}").ToArray())}");
                }
            }, () => isBuildingRequest = false);

            yield return new WaitWhile(() => isBuildingRequest);

            while (true)
            {
                // See if we have network connectivity
                while (!OfflineIsError && !HasNetworkConnectivity)
                {
                    // Reached only when OfflineIsError is false and the device reports no
                    // reachability; it repeats until reachability holds after a confirmed
                    // heartbeat.
                    yield return CoroutineRunner.StartCoroutine(Reconnect());
                }

                // Create the network download handler so we can access the raw response
                var networkDownloadHandler = new NetworkDownloadHandler();
                using (var webRequest = new UnityWebRequest(urlString, networkRequest.Method.ToString()))
                {
                    Error error;

                    // Set the request content
                    if (networkRequest.Content != null)
                    {
                        // A zero-length payload is sent with no upload handler at all, only a
                        // warning.
                        if (networkRequest.Content.Length == 0)
                        {
                            Logger.Warn("Attempting to send 0 byte payload in request to " + networkRequest.MethodName);
                        }
                        else
                        {
                            webRequest.uploadHandler = new UploadHandlerRaw(networkRequest.Content);
                        }
                    }

                    // Disposing the web request at the end of the using block then leaves the
                    // download handler untouched, and its buffer is passed on as the response
                    // content.
                    webRequest.disposeDownloadHandlerOnDispose = false;
                    webRequest.downloadHandler = networkDownloadHandler;

                    // Inject the headers into the request
                    foreach (var header in headers)
                    {
                        // Headers with an empty key or value are skipped with a warning rather
                        // than set.
                        if (!string.IsNullOrEmpty(header.Key) && !string.IsNullOrEmpty(header.Value))
                        {
                            webRequest.SetRequestHeader(header.Key, header.Value);
                        }
                        else
                        {
                            Logger.Warn($"Empty header pair {header.Key}={header.Value}"); ;
                        }
                    }

                    // Create and send the new web request
                    var timeout = new TimeOutYieldInstruction(webRequest, NetworkTimeoutSeconds);

                    webRequest.Send();

                    yield return timeout;

                    // Any error is captured here. A retry-worthy one restarts the loop with a
                    // fresh web request; any other is carried into the finish call.
                    var shouldReconnect = ShouldReconnect(webRequest, out error);

                    // Sometimes the userID changes between now and the time we dispatched the request
                    // We can't change it so we have to wait until all connections timeout
                    if (shouldReconnect)
                    {
                        Logger.Warn("We appear to be offline; reconnecting...");
                        // If we timed out, just wait until regain network connectivity
                        yield return CoroutineRunner.StartCoroutine(Reconnect());
                        Logger.Warn("Reconnected, will try request again...");
                        continue;

                    }

                    if (LogManager.Instance.LogLevel <= LogLevel.Debug)
                    {
                        // Log the raw bytes for debugging
                        var rawBytes = "";
                        if (networkDownloadHandler.ReceivedLength > 0)
                        {
                            rawBytes = Encoding.UTF8.GetString(networkDownloadHandler.ReceivedContent, 0, networkDownloadHandler.ReceivedLength);
                        }
                        Logger.Debug($"Finish sending {urlString}\n" +
                                    $"Total time {timeout.TotalTime}\n" +
                                    $"size:{networkDownloadHandler.ReceivedLength}\n" +
                                    $"raw bytes: {rawBytes}"
                                     );
                    }

                    byte[] responseContent = networkDownloadHandler.ReceivedContent;
                    int responseLength = networkDownloadHandler.ReceivedLength;
                    DateTime responseDate;
                    // An absent or unparseable Date header leaves the last known server time
                    // unchanged.
                    if (DateTime.TryParse(webRequest.GetResponseHeader("Date"), out responseDate))
                    {
                        _lastKnownServerTime = responseDate.ToUniversalTime();
                    }
                    // With the default limit of 5000, a 4000-byte response is checked and a
                    // 6000-byte one is passed on unchecked.
                    if (!DisableResponseSignatures && responseLength <= MaxSizeToCheckSignature)
                    {
                        var isCheckingSignature = true;
                        var responseSignature = webRequest.GetResponseHeader(SignatureHeaderKey);

                        backgroundWork.ScheduleBackgroundWork(() =>
                        {
                            // Only a response with no earlier error is checked, by recomputing the
                            // signature over the received bytes with the same request and query
                            // string. On a mismatch the error becomes
                            // ResponseSignatureValidationFailed and the content is dropped to
                            // null.
                            if (error == null &&
                                responseSignature != GenerateSignatureHeader(
                                    networkRequest, queryString, responseContent, responseLength))
                            {
                                error = Errors.General.ResponseSignatureValidationFailed;
                                responseContent = null;
                            }
                        }, () => isCheckingSignature = false);

                        // error and responseContent are shared with the background lambda, so the
                        // coroutine must wait here before reading them.
                        yield return new WaitWhile(() => isCheckingSignature);
                    }

                    bool isFinishing = true;
                    // The timed-out flag comes from the error alone. The coroutine then waits for
                    // the request's completion callback before the next queued request is sent.
                    networkRequest
                        .NetworkRequestFinished((int)webRequest.responseCode, error == Errors.General.NetworkRequestTimedOut, networkRequest.Content?.Length ?? 0, responseContent, responseLength, error,
                            () => isFinishing = false);
                    yield return new WaitWhile(() => isFinishing);
                }

                break;
            }
        }


        /// <summary>
        /// Serialization runs off the main thread, and the request joins RequestsToSend only once
        /// it finishes.
        /// </summary>
        private static void SendNetworkRequest(NetworkRequest networkRequest)
        {
            // Offload from main thread
            CommonServiceFactory.GetService<BackgroundWork>().ScheduleBackgroundWork(networkRequest.SerializeRequest, () => EnqueueNetworkRequest(networkRequest));
        }

        private static void EnqueueNetworkRequest(NetworkRequest networkRequest)
        {
            RequestsToSend.Enqueue(networkRequest); // Just Queue for now and we will handle it later
        }

        /// <summary>
        /// Signs with a key derived from the session token in DefaultHeaders, or from
        /// RequestSigningUtility's default token when none is set. The encrypted flag comes from
        /// the request's encrypted header. A missing or unparseable value counts as false, so
        /// "True" or "true" sets it and "yes" does not.
        /// </summary>
        private static string GenerateSignatureHeader(NetworkRequest networkRequest, string queryparams, byte[] content, int length)
        {
            var encrypted = false;
            if (networkRequest.Headers?.ContainsKey(CommonConstants.Api.EncryptedHeaderKey) ?? false)
            {
                bool.TryParse(networkRequest.Headers[CommonConstants.Api.EncryptedHeaderKey], out encrypted);
            }

            var message = RequestSigningUtility.BuildMessageString(networkRequest.Method.ToString(),
                networkRequest.MethodName,
                queryparams,
                encrypted,
                content,
                length);

            string sessionToken = null;
            if (DefaultHeaders == null || !DefaultHeaders.TryGetValue(NetworkService.SessionTokenHeaderKey, out sessionToken))
            {
                sessionToken = RequestSigningUtility.GetDefaultSessionToken();
            }
            var key = RequestSigningUtility.DeriveSigningKey(sessionToken);
            return RequestSigningUtility.ComputeSignature(key, message);
        }

        /// <summary>
        /// A queue of one is sent as that request itself, unwrapped; any other count becomes a
        /// BatchedNetworkRequest.
        /// </summary>
        private static NetworkRequest BuildBatchNetworkRequest(Queue<NetworkRequest> requests)
        {
            // Only send one request
            if (requests.Count == 1)
            {
                return requests.Dequeue();
            }

            return new BatchedNetworkRequest(requests);
        }

        /// <summary>
        /// Gives lower-case hex with two digits per byte: {0x0A, 0xFF} gives "0aff".
        /// </summary>
        public static string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }

        /// <summary>
        /// Determines whether the Web request is an error
        /// </summary>
        /// <param name="webRequest"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        private static bool ShouldReconnect(UnityWebRequest webRequest, out Error error)
        {
            error = GetNetworkError(webRequest);

            if (error == null)
            {
                return false;
            }

            Logger.Warn((error == Errors.General.NetworkRequestTimedOut
                ? $"Request to {webRequest.url} timed out"
                : $"Network Error {webRequest.responseCode}: {webRequest.error}"));

            // A retry is requested only when OfflineIsError is false and the error is a timeout or
            // networking error; maintenance and server errors are always reported instead.
            return ((!OfflineIsError)
                && error != Errors.General.Maintenance
                && error != Errors.General.InternalServerError);
        }

        /// <summary>
        /// Determines whether the Web request is an error
        /// </summary>
        /// <param name="webRequest"></param>
        /// <returns></returns>
        private static Error GetNetworkError(UnityWebRequest webRequest)
        {
            // The checks run in this order, so a 569 response is Maintenance rather than
            // InternalServerError, and an unreachable device is a networking error only when no
            // server error came back.
            if (!webRequest.isDone)
            {
                return Errors.General.NetworkRequestTimedOut;
            }

            // Maintenance response code
            if (webRequest.responseCode == 569)
            {
                return Errors.General.Maintenance;
            }

            if (webRequest.responseCode >= 500)
            {
                return Errors.General.InternalServerError;
            }

            // A transport failure shows as isError with response code 0; codes below 500, such as
            // 404, pass through as no error.
            if ((webRequest.isError && webRequest.responseCode == 0)
                || NetworkStatus == NetworkReachability.NotReachable)
            {
                return Errors.General.NetworkingError;
            }

            return null;
        }
    }
}
