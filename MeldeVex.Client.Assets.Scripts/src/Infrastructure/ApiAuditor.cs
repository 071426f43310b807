using System.Collections.Generic;
using TorneVik.Client.Services;
using TorneVik.Common.Network;

namespace TorneVik.Common.Api
{
    /// <summary>
    /// Development builds' record of the server calls, written to the log as they finish: the
    /// route, the HTTP status, whether it timed out, and the bytes sent and received.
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
            _methodNamesByRequestId[args.Request.Id] = args.Request.MethodName;
        }

        private void RequestFinished(NetworkRequestFinishedEventArgs args)
        {
            string methodName;
            if (!_methodNamesByRequestId.TryGetValue(args.RequestId ?? string.Empty, out methodName))
            {
                methodName = args.RequestId;
            }
            _methodNamesByRequestId.Remove(args.RequestId ?? string.Empty);

            WoFDebug.Log(string.Format("[API] {0}: HTTP {1}{2}, {3} bytes sent, {4} received", methodName, args.HttpStatusCode,
                args.TimedOut ? " (timed out)" : string.Empty, args.SentLength, args.PayloadLength));
        }
    }
}
