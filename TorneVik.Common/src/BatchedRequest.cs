/*
 * Describes one call carried inside a batch: the target method name, HTTP verb, raw body bytes,
 * and header and query-string maps. It derives from Request, so it validates through
 * Request.IsValid.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class BatchedRequest : Request
    {
        [ProtoMember(1)]
        public string MethodName { get; set; }

        [ProtoMember(2)]
        public HttpMethod Method { get; set; }

        [ProtoMember(3)]
        public List<byte> Content { get; set; } // bytes hack to make protogen always include a list implementation

        [ProtoMember(4)]
        public Dictionary<string, string> Headers { get; set; }

        [ProtoMember(5)]
        public Dictionary<string, string> QueryParams { get; set; }
    }
}
