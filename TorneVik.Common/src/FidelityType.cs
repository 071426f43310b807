/*
 * Protobuf enum of fidelity levels; ExtraHigh is 2, after Low, so values don't follow quality
 * order.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public enum FidelityType
    {
        [ProtoEnum]
        High,
        [ProtoEnum]
        Low,
        [ProtoEnum]
        ExtraHigh,
    }
}
