using System.Collections.Generic;
using TorneVik.Client.Services;
using TorneVik.Common.Network;

namespace TorneVik.Common.Api
{
    /// <summary>
    /// Development builds' record of the server calls: how often each route was called, and how
    /// often a call timed out or came back with an HTTP error status, written to the log as they
    /// finish.
    /// </summary>
    public class ApiAuditor
    {
        private static readonly ApiAuditor _instance = new ApiAuditor();

        private readonly Dictionary<string, string> _methodNamesByRequestId = new Dictionary<string, string>();
        private bool _isInitialized;

        public static ApiAuditor Instance
        {
            get { return _instance; }
        }

        public Dictionary<string, int> CallCounts { get; } = new Dictionary<string, int>();
        public Dictionary<string, int> FailureCounts { get; } = new Dictionary<string, int>();

        /// <summary>
        /// Starts listening to the network service; calling it again changes nothing.
        /// </summary>
        public void Initialize()
        {
            if (_isInitialized)
            {
                return;
            }

            _isInitialized = true;
            NetworkService.NetworkRequestStarted += RequestStarted;
            NetworkService.NetworkRequestFinished += RequestFinished;
        }

        private void RequestStarted(NetworkRequestStartedEventArgs args)
        {
            var methodName = args.Request.MethodName;
            _methodNamesByRequestId[args.Request.Id] = methodName;
            CallCounts[methodName] = Count(CallCounts, methodName) + 1;
        }

        private void RequestFinished(NetworkRequestFinishedEventArgs args)
        {
            string methodName;
            if (!_methodNamesByRequestId.TryGetValue(args.RequestId ?? string.Empty, out methodName))
            {
                methodName = args.RequestId;
            }
            _methodNamesByRequestId.Remove(args.RequestId ?? string.Empty);

            var failed = args.TimedOut || args.HttpStatusCode >= 400;
            if (failed)
            {
                FailureCounts[methodName ?? string.Empty] = Count(FailureCounts, methodName ?? string.Empty) + 1;
            }

            WoFDebug.Log(string.Format("[API] {0}: HTTP {1}{2}, {3} bytes sent, {4} received", methodName, args.HttpStatusCode,
                args.TimedOut ? " (timed out)" : string.Empty, args.SentLength, args.PayloadLength));
        }

        private static int Count(Dictionary<string, int> counts, string key)
        {
            int count;
            return counts.TryGetValue(key, out count) ? count : 0;
        }
    }
}
