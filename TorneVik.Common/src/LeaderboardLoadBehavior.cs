/*
 * Protobuf enum of leaderboard load modes with explicit values, from None at 0 through Top to
 * TopAndAroundMe.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public enum LeaderboardLoadBehavior
    {
        [ProtoEnum]
        None = 0,
        [ProtoEnum]
        Top = 1,  // Standard Top X% / Player pct[0,1]
        [ProtoEnum]
        TopAndAroundMe = 2,
    }
}
