/*
 * Specializes NetworkRequest for replies that carry a typed body. The constructor only forwards to
 * the base, and the overridden finishing step parses the bytes as Response<T> instead of Response.
 * When typed parsing fails, it retries as a plain Response, so an error reply without the typed
 * body can still reach the callback. There, the factory's adapter converts it. Completion still
 * goes through the base OnComplete.
 */
using System;
using System.Text;
using TorneVik.Common;

namespace TorneVik.Client.Services
{
    public class NetworkRequest<T> : NetworkRequest
    {
        public NetworkRequest(string methodName, Action<Response> callback, HttpMethod method,  Request request, NetworkRequestPriority priority = NetworkRequestPriority.High, System.Collections.Generic.Dictionary<string, string> headers = null, System.Collections.Generic.Dictionary<string, string> queryParams = null, bool obfuscated = false) : base(methodName, callback, method, request, priority, headers, queryParams, obfuscated) { }

        /// <summary>
        /// Follows the base method step for step. With no data it completes immediately without the
        /// finished event. Otherwise the event is raised, and parsing and completion are scheduled
        /// as two actions that share response and error.
        /// </summary>
        public override void NetworkRequestFinished(int httpResponseCode, bool timedOut, int sentLength, byte[] data, int length, Error error, Action onFinished = null)
        {
            if (data == null)
            {
                OnComplete(error == null ? Response.Success() : Response.Failure(error));
                onFinished?.Invoke();
                return;
            }

            var eventArgs = new NetworkRequestFinishedEventArgs
            {
                RequestId = Id,
                PayloadLength = length,
                TimedOut = timedOut,
                SentLength = sentLength,
                HttpStatusCode = httpResponseCode,
                Payload = data
            };

            NetworkService.NetworkRequestFinished?.Invoke(eventArgs);

            Response response = null;

            var action = new Action(() =>
            {
                try
                {
                    if (length == 2 && data[0] == 10 && data[1] == 0)
                    {
                        response = Response.Success();
                    }
                    else if (Obfuscated)
                    {
                        using (var deflatedStream = new ObfuscatedStream(data, 0, length))
                        {
                            response = Serializer.Deserialize<Response<T>>(deflatedStream);
                        }
                    }
                    else
                    {
                        response = Serializer.Deserialize<Response<T>>(data, length);
                    }
                }
                catch (Exception e)
                {
                    // Fallback parse as a plain Response. If it succeeds, response holds that
                    // plain Response and the error passed in is kept. Only if it also fails is a
                    // serialization error built, from the first exception e.
                    try
                    {
                        response = Serializer.Deserialize<Response>(data, length);
                    }
                    catch (Exception)
                    {
                        Logger.Warn($"Failed to deserialize for request {Method} to {MethodName} for type {typeof(T)} due to { e.Message}");

                        // The raw body is decoded as UTF-8 and logged only when the log level is
                        // Debug or lower.
                        if (LogManager.Instance.LogLevel <= LogLevel.Debug)
                        {
                            Logger.Debug(
                                $"The raw response that failed to deserialize as UTF8 was: [{Encoding.UTF8.GetString(data, 0, length)}]");
                        }

                        error = new Error(Errors.General.SerializationError.ErrorCode, e.Message,
                            System.Net.HttpStatusCode.BadRequest, e.StackTrace);
                    }
                }
            });

            var main = new Action(() =>
            {
                if (response == null && error == null)
                {
                    error = Errors.General.NetworkingError;
                }

                // Failures are wrapped with Response.Failure<T>, so the factory's typed adapter
                // receives a Response<T> directly and passes it through unchanged.
                OnComplete(error == null ? response : Response.Failure<T>(error));
                onFinished?.Invoke();
            });

            CommonServiceFactory.GetService<BackgroundWork>().ScheduleBackgroundWork(action, main);
        }
    }
}
