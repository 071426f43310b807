/*
 * Protobuf contract pairing a URL with a MIME type; Message carries one as its attachment.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class Attachment
    {
        [ProtoMember(1)]
        public string Url { get; set; }

        [ProtoMember(2)]
        public string MimeType { get; set; }
    }
}
