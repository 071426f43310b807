using System.Diagnostics;
using UnityEngine;
using UnityEngine.Experimental.Networking;

namespace TorneVik.Client.Services
{
    /// <summary>
    /// Waits in a coroutine until the web request is done or the timeout has passed, whichever
    /// comes first; the caller tells a timeout by the request not being done.
    /// </summary>
    public class TimeOutYieldInstruction : CustomYieldInstruction
    {
        private readonly UnityWebRequest _webRequest;
        private readonly float _timeoutSeconds;
        private readonly Stopwatch _stopwatch = Stopwatch.StartNew();

        public TimeOutYieldInstruction(UnityWebRequest webRequest, float timeoutSeconds)
        {
            _webRequest = webRequest;
            _timeoutSeconds = timeoutSeconds;
        }

        /// <summary>
        /// Seconds since the wait began.
        /// </summary>
        public float TotalTime => (float)_stopwatch.Elapsed.TotalSeconds;

        public override bool keepWaiting => !_webRequest.isDone && TotalTime < _timeoutSeconds;
    }
}
