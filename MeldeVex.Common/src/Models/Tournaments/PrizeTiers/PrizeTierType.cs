/*
 * Protobuf enum of prize tier kinds: Score (0) or CumulativeEarnings (1).
 */
using ProtoBuf;

namespace MeldeVex.Common.Models.Tournaments.PrizeTiers
{
    [ProtoContract]
    public enum PrizeTierType
    {
        [ProtoEnum]
        Score = 0,
        [ProtoEnum]
        CumulativeEarnings = 1
    }
}
