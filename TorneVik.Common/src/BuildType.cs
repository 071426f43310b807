/*
 * Protobuf enum of build kinds with implicit values 0 to 3, so Unknown is the default.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [JsonNumeric]
    [ProtoContract]
    public enum BuildType
    {
        [ProtoEnum]
        Unknown,
        [ProtoEnum]
        Debug,
        [ProtoEnum]
        Production,
        [ProtoEnum]
        Internal,
    }
}
