/*
 * Request whose only payload is the image bytes in ImageStream.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class ImageUpload : Request
    {
        [ProtoMember(1)]
        public byte[] ImageStream { get; set; }
    }
}
