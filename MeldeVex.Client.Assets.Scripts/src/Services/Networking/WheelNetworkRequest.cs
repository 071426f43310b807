/*
 * Wraps a NetworkRequest so that a failed response can be retried before the caller sees it. Each
 * constructor builds the inner request with a delegate. When NetworkRetries is -1, that delegate
 * hands the response straight to the caller. Otherwise it stores the response in OriginalResponse
 * and passes it to InterceptHandler, which must be set before the response arrives and chooses
 * between AttemptRetry and FinalCallback. The generic subclass does the same for typed responses
 * and turns every failure into a typed failure response.
 */
global using TorneVik.Common.Network;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Networking
{
    public class WheelNetworkRequest
    {
        public NetworkRequest NetworkRequest { get; protected set; }
        /// <summary>
        /// Starts at GameConfigurations.NetworkRetries, read when the request is built. For
        /// example, 3 allows three retries, so up to four sends in all, while 0 makes the first
        /// failure final.
        /// </summary>
        public int RetriesLeft { get; private set; }
        /// <summary>
        /// Holds the latest raw response and is overwritten on each attempt. Once retries run out,
        /// this is what reaches FinalCallback, and it may be null.
        /// </summary>
        public Response OriginalResponse { get; protected set; }

        public Action<WheelNetworkRequest, Response> InterceptHandler { get; set; }

        private readonly Action<Response> _finalCompletionHandler;

        public WheelNetworkRequest DependsOn
        {
            set
            {
                // Links the inner requests, so the dependency is enforced at the NetworkRequest
                // level; assigning null clears it.
                NetworkRequest.DependsOn = value == null ? null : value.NetworkRequest;
            }
        }

        protected WheelNetworkRequest()
        {
            RetriesLeft = GameConfigurations.NetworkRetries;
        }

        public WheelNetworkRequest(string methodName, Action<Response> callback, HttpMethod method, Request request, [Optional, DefaultParameterValue(NetworkRequestPriority.High)] NetworkRequestPriority priority, Dictionary<string, string> headers = null, Dictionary<string, string> queryParams = null, bool obfuscated = false) : this()
        {
            _finalCompletionHandler = callback;

            NetworkRequest = new NetworkRequest(methodName, delegate(Response response)
            {
                if (GameConfigurations.NetworkRetries == -1)
                {
                    callback.SafeCall(response);
                    return;
                }

                OriginalResponse = response;
                InterceptHandler(this, response);
            }, method, request, priority, headers, queryParams, obfuscated);
        }

        public bool AttemptRetry()
        {
            // Uses up one retry per call and returns false, leaving the count unchanged, once it
            // has reached zero.
            if (RetriesLeft <= 0) return false;

            RetriesLeft--;
            return true;
        }

        public virtual void FinalCallback(Response response)
        {
            _finalCompletionHandler.SafeCall(response);
        }
    }

    public class WheelNetworkRequest<T> : WheelNetworkRequest
    {
        private readonly Action<Response<T>> _finalCompletionHandlerT;

        public WheelNetworkRequest(string methodName, Action<Response<T>> callback, HttpMethod method, Request request, [Optional, DefaultParameterValue(NetworkRequestPriority.High)] NetworkRequestPriority priority,
            Dictionary<string, string> headers = null, Dictionary<string, string> queryParams = null, bool obfuscated = false)
        {
            _finalCompletionHandlerT = callback;

            NetworkRequest = new NetworkRequest<T>(methodName, delegate(Response response)
            {
                if (GameConfigurations.NetworkRetries == -1)
                {
                    Response<T> specifiedResponse = response as Response<T>;
                    callback.SafeCall(specifiedResponse);
                    return;
                }

                OriginalResponse = response;
                InterceptHandler(this, response);
            }, method, request, priority, headers, queryParams, obfuscated);
        }

        public override void FinalCallback(Response response)
        {
            if (response != null && response.IsSuccess)
            {
                // The as cast yields null if the response is not a Response<T>.
                _finalCompletionHandlerT.SafeCall(response as Response<T>);
            }
            else
            {
                // A null response is reported as the general networking error, so the callback
                // gets a typed failure rather than null.
                Error error = response == null ? Errors.General.NetworkingError : response.Error;
                _finalCompletionHandlerT.SafeCall(Response.Failure<T>(error));
            }
        }
    }
}
