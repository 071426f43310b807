using ProtoBuf;

namespace MeldeVex.Common.Models.Leaderboards
{
    /// <summary>
    /// This is the type of leaderboard to load.
    /// AroundMe is intended to show what users rank around the calling user.
    /// Standard is intended to show what users rank near the leader.
    /// </summary>
    [ProtoContract]
    public enum LeaderboardLoadType
    {
        /// <summary>
        /// Standard is zero, so a request that never sets the load type gets the board near the
        /// leader.
        /// </summary>
        [ProtoEnum]
        Standard = 0,
        [ProtoEnum]
        AroundMe = 1
    }
}
