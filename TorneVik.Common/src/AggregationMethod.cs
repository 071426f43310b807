/*
 * Protobuf enum of combining methods numbered implicitly from 0; reordering renumbers members.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [JsonNumeric]
    [ProtoContract]
    public enum AggregationMethod
    {
        Add,
        Min,
        Max,
        Set
    }
}
