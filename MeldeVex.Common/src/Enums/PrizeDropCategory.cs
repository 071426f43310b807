/*
 * Two drop categories: unknown collectible at 0 and unknown commodity at 1.
 */
using ProtoBuf;

namespace MeldeVex.Common.Enums
{
    [ProtoContract]
    public enum PrizeDropCategory
    {
        [ProtoEnum]
        UnknownCollectible = 0,
        [ProtoEnum]
        UnknownCommodity = 1
    }
}
