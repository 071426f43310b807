// Stand-in for the game's server: the HTTP side. Requests are checked and replies signed as the client's
// NetworkService does (RequestSigningUtility), bodies are protobuf Response envelopes through the game's generated
// serializer, obfuscated calls go through ObfuscatedStream, batches are answered per inner request, and the heartbeat
// is the JSON the client looks for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using ProtoBuf.Meta;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace GameServer
{
    /// <summary>One call as a route handler sees it.</summary>
    internal sealed class Call
    {
        public string Verb;
        public string Route;
        public string[] Args;
        public Dictionary<string, string> Query;
        public byte[] Body;
        public bool Obfuscated;
        public Account User;
        public TypeModel Model;

        public string Arg(int i) => Args[i];

        public string QueryValue(string key) => Query.TryGetValue(key, out var value) ? value : null;

        /// <summary>The request body as T; an empty body is a fresh T. A request that fails its own checks is refused.</summary>
        public T Read<T>() where T : class, new()
        {
            var value = Body == null || Body.Length == 0 ? new T() : Wire.Decode<T>(Model, Body, Obfuscated);
            var validation = (value as Request)?.IsValid();
            if (validation != null && !validation.IsValid)
                throw new CallFailed(new Error(Errors.General.ParameterValidationFailed.ErrorCode, string.Join("; ", validation.Messages), HttpStatusCode.BadRequest));
            return value;
        }
    }

    /// <summary>Ends a call with the error it carries.</summary>
    internal sealed class CallFailed : Exception
    {
        public CallFailed(Error error) : base(error.Message) { Error = error; }
        public Error Error { get; }
    }

    internal sealed class Wire
    {
        private const string SignatureHeaderKey = "X-TorneVik-Signature";
        private const string SessionTokenHeaderKey = "X-TorneVik-SessionToken";
        private const string NonceKey = "&c_nonce=";

        private readonly TypeModel _model;
        private readonly Routes _routes;
        private readonly Accounts _accounts;

        public Wire(TypeModel model, Routes routes, Accounts accounts)
        {
            _model = model;
            _routes = routes;
            _accounts = accounts;
        }

        /// <summary>Answers one HTTP exchange. Exchanges are answered one at a time (the signing utility shares a buffer).</summary>
        public void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var raw = request.RawUrl;
            var queryStart = raw.IndexOf('?');
            var path = Uri.UnescapeDataString(queryStart < 0 ? raw : raw.Substring(0, queryStart)).Substring(1);
            var query = queryStart < 0 ? string.Empty : raw.Substring(queryStart + 1);
            var verb = request.HttpMethod.ToUpperInvariant();

            if (path.TrimStart('/') == "heartbeat")
            {
                Log(verb, "heartbeat", null, null);
                Send(context, 200, System.Text.Encoding.UTF8.GetBytes("{\"Error\":null,\"IsSuccess\":true}"), null, "application/json");
                return;
            }
            if (path.StartsWith("pictures/") && int.TryParse(path.Substring(9), out var pictureOwner))
            {
                // A player's uploaded picture, at the address its UserPicture names (fetched like any image, unsigned).
                var picture = _routes.Picture(pictureOwner);
                Log(verb, path, null, picture == null ? "no picture" : null);
                Send(context, picture == null ? 404 : 200, picture ?? new byte[0], null, "image/png");
                return;
            }

            if (path.StartsWith(DownloadableContent.Prefix))
            {
                // A bundle collection's zip, at the address the content manifest names (downloaded as a file, unsigned).
                var zip = DownloadableContent.Zip(path.Substring(DownloadableContent.Prefix.Length));
                Log(verb, path, null, zip == null ? "no such package" : null);
                Send(context, zip == null ? 404 : 200, zip ?? new byte[0], null, "application/zip");
                return;
            }

            byte[] body;
            using (var input = new MemoryStream())
            {
                request.InputStream.CopyTo(input);
                body = input.ToArray();
            }
            // The Cymetec platform's hosts: unsigned, in their own formats.
            if (path.StartsWith(Routes.CymetecPrefix))
            {
                var answer = _routes.Platform(verb, path.Substring(Routes.CymetecPrefix.Length), request.Headers, body);
                Log(verb, path, null, answer.Note);
                Send(context, answer.Status, answer.Body, null, answer.ContentType);
                return;
            }
            // The experiment service's host (LEANPLUM_URL): unsigned JSON.
            if (path.StartsWith(Routes.ExperimentsPrefix))
            {
                var answer = _routes.Experiments(verb, path.Substring(Routes.ExperimentsPrefix.Length), ParseQuery(query));
                Log(verb, path, null, answer.Note);
                Send(context, answer.Status, answer.Body, null, answer.ContentType);
                return;
            }
            var sessionToken = request.Headers[SessionTokenHeaderKey];
            var obfuscated = IsObfuscated(request.Headers[CommonConstants.Api.EncryptedHeaderKey]);
            var user = sessionToken == null ? null : _accounts.BySession(sessionToken);

            // The client signs the query as it built it; on the wire the address may have escaped what it held raw.
            var signedQuery = ClientQueries(query).FirstOrDefault(q =>
                request.Headers[SignatureHeaderKey] == Sign(verb, path, q, obfuscated, body, sessionToken));

            int status;
            byte[] reply;
            if (signedQuery == null)
            {
                Log(verb, path, user, "request signature missing or wrong");
                signedQuery = ClientQueries(query).First();
                reply = Encode(Response.Failure(Errors.General.RequestMustBeSigned), obfuscated);
                status = 400;
            }
            else if (path == "$batchproto" || path == "$batch" || path == "$batchparallelproto" || path == "$batchparallel")
            {
                Log(verb, path, user, null);
                var inner = body.Length == 0 ? new List<BatchedRequest>() : Decode<List<BatchedRequest>>(_model, body, obfuscated);
                var answers = inner.Select(r => Dispatch(r.Method.ToString().ToUpperInvariant(), r.MethodName, r.QueryParams ?? new Dictionary<string, string>(),
                    r.Content?.ToArray(), IsObfuscated(r.Headers != null && r.Headers.TryGetValue(CommonConstants.Api.EncryptedHeaderKey, out var v) ? v : null), user, out _)).ToList();
                reply = Encode(new BatchedResponse { Data = answers }, obfuscated);
                status = 200;
            }
            else
            {
                reply = Dispatch(verb, path, ParseQuery(query), body, obfuscated, user, out status);
            }

            Send(context, status, reply, Sign(verb, path, signedQuery, obfuscated, reply, sessionToken), "application/x-protobuf");
        }

        /// <summary>Runs the route for one call and returns the reply body: a Response envelope, obfuscated like the request.</summary>
        private byte[] Dispatch(string verb, string path, Dictionary<string, string> query, byte[] body, bool obfuscated, Account user, out int status)
        {
            var route = path.TrimStart('/');
            Response response;
            var found = _routes.Find(verb, route, out var args);
            if (found == null)
            {
                Log(verb, route, user, "unknown route");
                response = Response.Failure(new Error(Errors.General.EntityNotFound.ErrorCode, $"The stand-in server has no route {verb} {route}", HttpStatusCode.NotFound));
            }
            else if (!found.Anonymous && user == null)
            {
                Log(verb, route, null, "no valid session token");
                response = Response.Failure(Errors.Sessions.SessionTokenInvalid);
            }
            else
            {
                var call = new Call { Verb = verb, Route = route, Args = args, Query = query, Body = body, Obfuscated = obfuscated, User = user, Model = _model };
                try
                {
                    response = found.Handle(call);
                    Log(verb, route, call.User, response.Error == null ? null : "error " + response.Error.ErrorCode + " " + response.Error.Message);
                }
                catch (CallFailed e)
                {
                    Log(verb, route, call.User, "error " + e.Error.ErrorCode + " " + e.Error.Message);
                    response = Response.Failure(e.Error);
                }
                catch (Exception e)
                {
                    Log(verb, route, call.User, "failed: " + e);
                    response = Response.Failure(Errors.General.InternalServerError);
                }
            }
            var code = response.Error == null ? 200 : (int)response.Error.StatusCode;
            status = code >= 400 && code < 500 ? code : code >= 500 ? 500 : 200;
            return Encode(response, obfuscated);
        }

        private byte[] Encode(object value, bool obfuscated)
        {
            using (var stream = obfuscated ? new ObfuscatedStream() : new MemoryStream())
            {
                _model.Serialize(stream, value);
                return stream.ToArray();
            }
        }

        public static T Decode<T>(TypeModel model, byte[] body, bool obfuscated)
        {
            using (var stream = obfuscated ? new ObfuscatedStream(body, 0, body.Length) : new MemoryStream(body))
            {
                return (T)model.Deserialize(stream, null, typeof(T));
            }
        }

        private static bool IsObfuscated(string header) => bool.TryParse(header, out var value) && value;

        private static string Sign(string verb, string path, string query, bool obfuscated, byte[] body, string sessionToken)
        {
            var message = RequestSigningUtility.BuildMessageString(verb, path, query, obfuscated, body.Length == 0 ? null : body, body.Length);
            var key = RequestSigningUtility.DeriveSigningKey(sessionToken ?? RequestSigningUtility.GetDefaultSessionToken());
            return RequestSigningUtility.ComputeSignature(key, message);
        }

        /// <summary>
        /// The query strings the client may have signed: the device part before the nonce goes out unescaped by the
        /// client (the address escapes it on the way), the request's own parameters after it escaped by the client.
        /// </summary>
        private static IEnumerable<string> ClientQueries(string query)
        {
            var nonce = query.IndexOf(NonceKey, StringComparison.Ordinal);
            if (nonce >= 0)
                yield return Uri.UnescapeDataString(query.Substring(0, nonce)) + query.Substring(nonce);
            yield return query;
        }

        public static Dictionary<string, string> ParseQuery(string query)
        {
            var values = new Dictionary<string, string>();
            foreach (var pair in query.Split('&').Where(p => p.Length > 0))
            {
                var eq = pair.IndexOf('=');
                var key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                values[key] = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            return values;
        }

        private static void Send(HttpListenerContext context, int status, byte[] body, string signature, string contentType)
        {
            var response = context.Response;
            response.StatusCode = status;
            response.ContentType = contentType;
            if (signature != null) response.Headers[SignatureHeaderKey] = signature;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        private static void Log(string verb, string route, Account user, string note)
        {
            Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {verb} {route} user={(user == null ? "-" : user.Id.ToString())}{(note == null ? "" : " " + note)}");
        }
    }
}
