/*
 * A single string key and value pair, serialized by protobuf-net.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class CommodityMetadata
    {
        [ProtoMember(1)]
        public string Key { get; set; }

        [ProtoMember(2)]
        public string Value { get; set; }
    }
}
