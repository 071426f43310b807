/*
 * Wraps a version string in a protobuf contract so it can be stored in the disk cache.
 */
using ProtoBuf;

namespace TorneVik.Client.Services
{
    [ProtoContract]
    public class ResponseVersion
    {
        public ResponseVersion()
        {
        }

        public ResponseVersion(string value)
        {
            Value = value;
        }

        [ProtoMember(1)]
        public string Value { get; set; }
    }
}
