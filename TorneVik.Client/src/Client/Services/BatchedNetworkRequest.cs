/*
 * Bundles queued network requests into one POST to the "$batch" route and fans the reply back out.
 * The constructor serializes each inner request up front and copies its fields into a
 * BatchedRequest entry, and SerializeRequest turns that entry list into this request's body. When
 * the reply arrives, NetworkRequestFinished parses it in a scheduled work delegate, then in the
 * second delegate gives each inner request the reply data at its own index along with one shared
 * error. Requests and the entry list are built in the same order, which is what lets replies be
 * matched to requests by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TorneVik.Common;

namespace TorneVik.Client.Services
{
    public class BatchedNetworkRequest : NetworkRequest
    {
        private IList<NetworkRequest> Requests { get; }

        private readonly List<BatchedRequest> _batchedRequests;

        /// <summary>
        /// Serializes each queued request and carries it, in queue order, as one batch entry.
        /// </summary>
        public BatchedNetworkRequest(Queue<NetworkRequest> requests)
            : base(NetworkService.Routes["$batch"], null, HttpMethod.Post)
        {
            // LINQ copies the queue into an indexable list without dequeuing it; index i here
            // later receives entry i of the batch reply.
            Requests = requests.ToList();
            _batchedRequests = new List<BatchedRequest>();
            foreach (var request in Requests)
            {
                // Each inner request serializes first so that the Content read just below holds
                // its current body.
                request.SerializeRequest();
                _batchedRequests.Add(new BatchedRequest
                {
                    MethodName = request.MethodName,
                    Method = request.Method,
                    Content = request.Content?.ToList(),
                    Headers = request.Headers,
                    QueryParams = request.QueryParams
                });
            }
        }

        public override void SerializeRequest()
        {
            // The body is the serialized entry list, replacing the null content passed to the base
            // constructor.
            Content = Serializer.Serialize(_batchedRequests);

            // The per-entry summary string is only built at Debug level or lower, so it costs
            // nothing otherwise.
            if (LogManager.Instance.LogLevel <= LogLevel.Debug)
            {
                var debug = $"Serialized batch request into {Content.Length} bytes with requests:\n";
                foreach (var r in _batchedRequests)
                {
                    // An entry with no content is reported as length 0.
                    var len = r.Content?.Count ?? 0;
                    debug += $"\t{r.MethodName} Content Length {len}\n";
                }
                Logger.Debug(debug);
            }
        }

        public override void NetworkRequestFinished(int httpResponseCode, bool timedOut, int sentLength, byte[] data, int length, Error error, Action onFinished = null)
        {
            // With no payload, each inner request finishes with the same code and error and no
            // data, and the callback runs straight away without any background work.
            if (data == null)
            {
                foreach (var request in Requests)
                {
                    request.NetworkRequestFinished(httpResponseCode, timedOut, sentLength, null, 0, error);
                }

                onFinished?.Invoke();

                return;
            }

            BatchedResponse response = null;
            Response vanillaResponse = null;
            // The first delegate only parses; the second fans out and reads response,
            // vanillaResponse and error through the variables the first assigned.
            CommonServiceFactory.GetService<BackgroundWork>().ScheduleBackgroundWork(() =>
            {
                try
                {
                    response = Serializer.Deserialize<BatchedResponse>(data, length);
                }
                catch (Exception ex)
                {
                    try
                    {
                        // If the bytes are not a batch, they are tried as a plain Response, whose
                        // Error, if present, replaces the incoming error.
                        vanillaResponse = Serializer.Deserialize<Response>(data, length);
                        if (vanillaResponse?.Error != null)
                        {
                            error = vanillaResponse.Error;
                        }
                    }
                    catch (Exception)
                    {
                        Logger.Debug($"Failed to deserialize batch response and also failed to deserialize it as a vanilla Response");
                    }

                    if (vanillaResponse == null)
                    {
                        // Protobuf bytes are dumped as UTF8 text only at Debug level; for any
                        // other mime type the text goes straight into the warning.
                        if (Serializer.MimeType == "application/x-protobuf")
                        {
                            Logger.Warn($"BatchedNetworkRequest failed to deserialize buffer of length {length}");
                            if (LogManager.Instance.LogLevel <= LogLevel.Debug)
                            {
                                Logger.Debug("UTF8 version of response was: " + Encoding.UTF8.GetString(data, 0, length));
                            }
                        }
                        else
                        {
                            Logger.Warn("BatchedNetworkRequest failed to deserialize [" + Encoding.UTF8.GetString(data, 0, length) + "]");
                        }
                    }

                    // Any other batch parse failure ends as a serialization error for all inner
                    // requests.
                    if (vanillaResponse?.Error == null)
                    {
                        error = new Error(Errors.General.SerializationError.ErrorCode, ex.Message, System.Net.HttpStatusCode.BadRequest, ex.StackTrace);
                    }
                }
            }, () =>
                {
                    // A plain error reply read as a batch carries its error to every request.
                    error = error ?? response?.Error;

                    for (var i = 0; i < Requests.Count; i++)
                    {
                        var request = Requests[i];
                        // With fewer reply entries than requests, the extra requests get null
                        // data; for example, 3 requests and 2 entries leave the third with null
                        // and length 0, as does a failed parse.
                        var buff = i < (response?.Data?.Count ?? 0) ? response.Data[i] : null;
                        // Each request is given the length of its own entry, not the total length
                        // of the batch.
                        request.NetworkRequestFinished(httpResponseCode, timedOut, sentLength, buff, buff != null ? buff.Length : 0, error);
                    }

                    onFinished?.Invoke();
                });
        }
    }
}
