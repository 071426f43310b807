/*
 * Lower-case incentivized video placement names, numbered 0 to 5. Hint at 0 is what an unset field
 * reads as.
 */
using ProtoBuf;

namespace MeldeVex.Common.Enums
{
    [ProtoContract]
    public enum IncentivizedVideoPlacement
    {
        [ProtoEnum]
        hint = 0,
        [ProtoEnum]
        worldmap = 1,
        [ProtoEnum]
        store = 2,
        [ProtoEnum]
        bronzebox = 3,
        [ProtoEnum]
        ticket = 4,
        [ProtoEnum]
        unknown = 5,
    }
}
