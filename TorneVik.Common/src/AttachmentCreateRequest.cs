/*
 * Protobuf contract for uploading an attachment inline as a Base64 string with its MIME type;
 * MessageCreateRequest embeds it.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class AttachmentCreateRequest
    {
        [ProtoMember(1)]
        public string Base64Payload { get; set; }

        [ProtoMember(2)]
        public string MimeType { get; set; }
    }
}
