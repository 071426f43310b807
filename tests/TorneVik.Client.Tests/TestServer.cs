/*
 * Runs a small HTTP server on the loopback address for the client tests. A background thread
 * accepts one request at a time and records it along with the result of checking its signature. It
 * then asks the current Handler for a status and body and sends that back, signed with the same
 * scheme. Encode and Decode use the TypeModel given to the constructor. Test threads read Requests
 * while the serving thread appends, hence the lock around the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ProtoBuf.Meta;
using TorneVik.Common;

/// <summary>
/// The platform's server as the tests need it: an HTTP listener on 127.0.0.1 that checks each
/// request's signature, records it, and answers with what the test's handler returns, signed the
/// way the client checks replies.
/// </summary>
internal sealed class TestServer : IDisposable
{
    private const string SignatureHeaderKey = "X-TorneVik-Signature";
    private const string SessionTokenHeaderKey = "X-TorneVik-SessionToken";

    private readonly HttpListener _listener = new HttpListener();
    private readonly Thread _thread;
    private readonly TypeModel _model;
    private readonly List<ServerRequest> _requests = new List<ServerRequest>();

    public TestServer(TypeModel model)
    {
        _model = model;
        // Binding to port 0 lets the system pick a free port, and the probe is stopped so
        // HttpListener can claim that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        BaseUrl = $"http://127.0.0.1:{port}";
        _listener.Prefixes.Add(BaseUrl + "/");
        _listener.Start();
        // The thread is a background thread, so one still blocked in GetContext does not keep the
        // test process alive.
        _thread = new Thread(Serve) { IsBackground = true, Name = "TestServer" };
        _thread.Start();
    }

    public string BaseUrl { get; }

    /// <summary>What to answer: status code and body for each request.</summary>
    public Func<ServerRequest, Reply> Handler { get; set; } = request => new Reply(404, null);

    /// <summary>When set, replies go out with a signature that does not match them.</summary>
    public bool SignRepliesWrongly { get; set; }

    public ServerRequest[] Requests
    {
        // Returns a copy taken under the lock, so callers can enumerate it while new requests
        // arrive.
        get { lock (_requests) return _requests.ToArray(); }
    }

    public byte[] Encode<T>(T value)
    {
        using (var stream = new MemoryStream())
        {
            _model.Serialize(stream, value);
            return stream.ToArray();
        }
    }

    public T Decode<T>(byte[] body)
    {
        // A null body is decoded from an empty stream.
        using (var stream = new MemoryStream(body ?? new byte[0]))
        {
            return (T)_model.Deserialize(stream, null, typeof(T));
        }
    }

    /// <summary>
    /// Success and Failure always use status 200, so an error travels inside the Response envelope
    /// rather than as an HTTP status.
    /// </summary>
    public Reply Success<T>(T data) => new Reply(200, Encode(Response.Success(data)));

    public Reply Failure<T>(Error error) => new Reply(200, Encode(Response.Failure<T>(error)));

    public Reply Failure(Error error) => new Reply(200, Encode(Response.Failure(error)));

    private void Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                // GetContext blocks until a request arrives and throws once the listener is
                // closed, which ends this thread.
                context = _listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }

            try
            {
                Answer(context);
            }
            catch (Exception)
            {
                // The client gave up on this exchange (a timeout): nothing to answer.
            }
        }
    }

    private void Answer(HttpListenerContext context)
    {
        {
            var raw = context.Request.RawUrl;
            // RawUrl is split at its first question mark, so "/a/b?x=1" gives path "/a/b" and
            // query "x=1"; without a question mark the query is empty.
            var query = raw.Contains("?") ? raw.Substring(raw.IndexOf('?') + 1) : string.Empty;
            var path = raw.Contains("?") ? raw.Substring(0, raw.IndexOf('?')) : raw;
            byte[] body;
            using (var input = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(input);
                body = input.ToArray();
            }
            var headers = context.Request.Headers.AllKeys.ToDictionary(k => k, k => context.Request.Headers[k]);
            string sessionToken;
            headers.TryGetValue(SessionTokenHeaderKey, out sessionToken);
            string signature;
            headers.TryGetValue(SignatureHeaderKey, out signature);

            var request = new ServerRequest
            {
                Verb = context.Request.HttpMethod,
                Path = path.TrimStart('/'),
                Query = query,
                Headers = headers,
                Body = body,
                SessionToken = sessionToken,
                SignatureValid = signature == Sign(context.Request.HttpMethod, path, query, body, sessionToken)
            };
            lock (_requests) _requests.Add(request);

            // The request is logged before the handler runs, so it is recorded even if the handler
            // throws.
            var reply = Handler(request);
            var response = context.Response;
            response.StatusCode = reply.Status;
            var replyBody = reply.Body ?? new byte[0];
            // The reply is signed over the request's verb, path and query, together with the reply
            // body and the request's session token.
            var replySignature = Sign(context.Request.HttpMethod, path, query, replyBody, sessionToken);
            // Dropping the first character leaves a signature that cannot match.
            response.Headers[SignatureHeaderKey] = SignRepliesWrongly ? replySignature.Substring(1) : replySignature;
            response.ContentLength64 = replyBody.Length;
            response.OutputStream.Write(replyBody, 0, replyBody.Length);
            response.Close();
        }
    }

    private static string Sign(string verb, string path, string query, byte[] body, string sessionToken)
    {
        // An empty body is passed as null with a length of 0.
        var message = RequestSigningUtility.BuildMessageString(verb, path, query, false, body.Length == 0 ? null : body, body.Length);
        // Requests without a session token are signed with the key derived from the default token.
        var key = RequestSigningUtility.DeriveSigningKey(sessionToken ?? RequestSigningUtility.GetDefaultSessionToken());
        return RequestSigningUtility.ComputeSignature(key, message);
    }

    public void Dispose()
    {
        // Closing the listener makes the blocked GetContext throw, so Serve returns.
        _listener.Close();
    }
}

/// <summary>
/// One recorded request; SessionToken and the signature are null inputs when their headers are
/// missing.
/// </summary>
internal sealed class ServerRequest
{
    public string Verb { get; set; }
    public string Path { get; set; }
    public string Query { get; set; }
    public Dictionary<string, string> Headers { get; set; }
    public byte[] Body { get; set; }
    public string SessionToken { get; set; }
    public bool SignatureValid { get; set; }
}

/// <summary>
/// Body may be null, and Answer then sends an empty body.
/// </summary>
internal sealed class Reply
{
    public Reply(int status, byte[] body)
    {
        Status = status;
        Body = body;
    }

    public int Status { get; }
    public byte[] Body { get; }
}
