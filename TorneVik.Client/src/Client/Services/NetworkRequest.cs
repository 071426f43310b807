using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TorneVik.Common;

namespace TorneVik.Client.Services
{
    public class NetworkRequest
    {
        /// <summary>
        /// Set once per instance in the constructor from a new GUID, and copied into RequestId of
        /// the finished event args.
        /// </summary>
        public string Id { get; private set; }

        private readonly Request _request;

        public NetworkRequest DependsOn { get; set; }

        public NetworkRequestPriority Priority { get; set; }

        public object ResponseData { get; protected set; }

        public Dictionary<string, string> Headers { get; protected set; }
        public Dictionary<string, string> QueryParams { get; set; }

        public string MethodName { get; protected set; }
        public HttpMethod Method { get; protected set; }
        protected bool Obfuscated { get; }

        protected static readonly ILogger Logger = LogManager.Instance.GetLogger();

        protected static readonly ISerializer Serializer = CommonServiceFactory.GetService<ISerializer>();

        /// <summary>
        /// Called only from OnComplete, which catches and logs anything it throws.
        /// </summary>
        private Action<Response> CompletionHandler { get; }

        public byte[] Content { get; protected set; }

        public NetworkRequest(string methodName, Action<Response> callback, HttpMethod method = 0, Request request=null, NetworkRequestPriority priority = NetworkRequestPriority.High, Dictionary<string, string> headers = null, Dictionary<string, string> queryParams = null, bool obfuscated = false)
        {
            MethodName = methodName;
            Method = method;

            _request = request;

            Headers = headers;
            Priority = priority;
            Id = Guid.NewGuid().ToString();
            QueryParams = queryParams;
            CompletionHandler = callback;
            Obfuscated = obfuscated;
            if (Obfuscated)
            {
                if (Headers == null)
                {
                    Headers = new Dictionary<string, string>();
                }
                Headers[CommonConstants.Api.EncryptedHeaderKey] = "true";
            }
        }

        /// <summary>
        /// Funnels every outcome into CompletionHandler. A null response becomes a NetworkingError
        /// failure, and errors are logged as warnings with the route name. An exception from the
        /// handler is logged rather than rethrown, so it does not escape into the code that
        /// finished the request.
        /// </summary>
        internal void OnComplete(Response response)
        {
            if (response == null)
            {
                Logger.Debug("Null network response - probably offline?");
                response = Response.Failure(Errors.General.NetworkingError);
            }

            if (response.Error != null)
            {
                Logger.Warn("Error for request to " + MethodName + ": " + response.Error);
            }

            try
            {
                CompletionHandler?.Invoke(response);
            }
            catch (Exception e)
            {
                Logger.Error("Exception was thrown by network response handler: " + e);
            }
        }

        /// <summary>
        /// With no data, this completes at once on the calling thread, with success or with the
        /// given error, and does not raise the finished event. Otherwise, after the event, parsing
        /// runs in action and completion runs in main. Both lambdas share response and the captured
        /// error parameter, so main must run after action to see what it set.
        /// </summary>
        public virtual void NetworkRequestFinished(int httpResponseCode, bool timedOut, int sentLength, byte[] data, int length, Error error, Action onFinished = null)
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
                    // A payload of exactly two bytes, 10 then 0, is taken as success without
                    // calling the serializer.
                    if (length == 2 && data[0] == 10 && data[1] == 0)
                    {
                        response = Response.Success();
                    }
                    else if (Obfuscated)
                    {
                        using (var deflatedStream = new ObfuscatedStream(data, 0, length))
                        {
                            response = Serializer.Deserialize<Response>(deflatedStream);
                        }
                    }
                    else
                    {
                        response = Serializer.Deserialize<Response>(data, length);
                    }
                }
                catch (Exception e)
                {
                    // For protobuf the buffer is binary, so only its length is logged; other
                    // formats are logged as UTF-8 text.
                    if (Serializer.MimeType == "application/x-protobuf")
                    {
                        Logger.Warn("Failed to deserialize buffer of length " + length);
                    }
                    else
                    {
						Logger.Warn("Failed to deserialize [" + Encoding.UTF8.GetString(data, 0, length) + "]");
                    }
                    // Replaces any error that was passed in, so main reports the parse failure
                    // with BadRequest status and the exception's message and stack trace.
                    error = new Error(Errors.General.SerializationError.ErrorCode, e.Message, System.Net.HttpStatusCode.BadRequest, e.StackTrace);
                }
            });

            var main = new Action(() =>
            {
                // With neither a parsed response nor an error there is no usable reply, so it is
                // reported as a NetworkingError. If an error was passed in and parsing succeeded,
                // the passed error still wins and the parsed body is dropped.
                if (response == null && error == null)
                {
                    error = Errors.General.NetworkingError;
                }

                OnComplete(error == null ? response : Response.Failure(error));
                if (onFinished != null)
                {
                    onFinished();
                }

            });

            CommonServiceFactory.GetService<BackgroundWork>().ScheduleBackgroundWork(action, main);

        }

        /// <summary>
        /// Fills Content from the request body. With no body, Content is left as it was, which is
        /// null unless a subclass set it.
        /// </summary>
        public virtual void SerializeRequest()
        {
			if (_request == null) return;

            if (Obfuscated)
            {
                using (var stream = new ObfuscatedStream())
                {
                    Serializer.Serialize(stream, _request);
                    Content = stream.ToArray();
                }
            }
            else
            {
                Content = Serializer.Serialize(_request);
            }
        }
    }
}
