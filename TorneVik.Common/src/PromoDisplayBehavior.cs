/*
 * Protobuf enum for when a promo displays: None as zero, then FirstEntry and Always.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [JsonNumeric]
    [ProtoContract]
    public enum PromoDisplayBehavior
    {
        [ProtoEnum]
        None = 0,

        [ProtoEnum]
        FirstEntry = 1,

        [ProtoEnum]
        Always = 2
    }
}
