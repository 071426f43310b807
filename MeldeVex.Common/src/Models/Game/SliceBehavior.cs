/*
 * Marks a slice as neutral, good or bad, serialized by number 0 to 2.
 */
using TorneVik.Common;
using ProtoBuf;

namespace MeldeVex.Common.Models.Game
{
    [JsonNumeric]
    [ProtoContract]
    public enum SliceBehavior
    {
        [ProtoEnum]
        Neutral = 0,
        [ProtoEnum]
        Good = 1,
        [ProtoEnum]
        Bad = 2
    }
}
