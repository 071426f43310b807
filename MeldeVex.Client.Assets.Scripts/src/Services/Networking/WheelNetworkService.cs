/*
 * Adds retries on top of NetworkService. When NetworkRetries is -1, requests go straight to
 * NetworkService. Otherwise the singleton sets itself as each request's InterceptHandler, queues
 * the request and drains the queue into NetworkService. Each response comes back to
 * ResponseHandlerIntercept, which either delivers it through FinalCallback or uses up one retry,
 * waits NetworkRetryDelay and queues the same request again. It retries when the response is null
 * or its error NeedsRetrying. When retries run out, the last response goes to FinalCallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Networking
{
    public class WheelNetworkService : Singleton<WheelNetworkService>
    {
        private readonly Queue<WheelNetworkRequest> WheelNetworkRequestQueue;

        [Obsolete("Use instance property to access singleton", true)]
        public WheelNetworkService()
        {
            WheelNetworkRequestQueue = new Queue<WheelNetworkRequest>();
        }

        public static void QueueNetworkRequest(WheelNetworkRequest request)
        {
            if (GameConfigurations.NetworkRetries == -1)
            {
                NetworkService.QueueNetworkRequest(request.NetworkRequest);
            }
            else
            {
                WheelNetworkService.Instance.QueueWheelNetworkRequest(request);
            }
        }

        private void QueueWheelNetworkRequest(WheelNetworkRequest request)
        {
            // This is set on every queue, including re-queues after a retry delay, so the inner
            // request's delegate has a handler by the time a response comes back.
            request.InterceptHandler = ResponseHandlerIntercept;
            WheelNetworkRequestQueue.Enqueue(request);
            ProcessQueue();
        }

        private void ResponseHandlerIntercept(WheelNetworkRequest request, Response response)
        {
            // Because && binds before ||, a null response retries and so does an error that
            // NeedsRetrying. A response with no error, or with an error that does not need
            // retrying, is final.
            if (response == null || response.Error != null && response.Error.NeedsRetrying())
            {
                RetryRequest(request);
                return;
            }

            request.FinalCallback(response);
        }

        private void RetryRequest(WheelNetworkRequest request)
        {
            if (request.AttemptRetry())
            {
                // Retries always run at High priority, whatever priority the request started
                // with.
                request.NetworkRequest.Priority = NetworkRequestPriority.High;
                CoEx.Instance.WaitAndCallback(GameConfigurations.NetworkRetryDelay, delegate
                {
                    if (request.OriginalResponse != null)
                    {
                        WoFDebug.LogFormatted("()()()()()() Retrying ({0} left): Network request {1} failed because of error {2}",
                            request.RetriesLeft, request.NetworkRequest.MethodName, request.OriginalResponse.Error);
                        AnalyticsService.Instance.TrackNetworkRetry(request.OriginalResponse.Error, request.NetworkRequest.MethodName, request.RetriesLeft);
                    }
                    QueueWheelNetworkRequest(request);
                });
            }
            else
            {
                WoFDebug.LogFormatted("()()()()()() Failing network request {0} because of error {1}", request.NetworkRequest.MethodName,
                    request.OriginalResponse == null ? null : request.OriginalResponse.Error);
                // OriginalResponse may be null here when the last attempt got no response at all.
                request.FinalCallback(request.OriginalResponse);
            }
        }

        private void ProcessQueue()
        {
            // Each enqueue is followed by this drain, so requests pass to NetworkService at once;
            // the bound of 100 caps a single pass.
            for (int index = 0; index < 100; index++)
            {
                if (!WheelNetworkRequestQueue.Any()) break;
                WheelNetworkRequest request = WheelNetworkRequestQueue.Dequeue();
                NetworkService.QueueNetworkRequest(request.NetworkRequest);
            }
        }
    }

}
