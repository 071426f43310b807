/*
 * One leaderboard row: user id, the Player, a 64-bit rank and a 64-bit score. It is also
 * registered for dictionaries that map strings to lists of entries.
 */
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Leaderboards
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Dictionary<string, List<LeaderboardEntry>>))]
    public partial class LeaderboardEntry
    {
        [ProtoMember(1)]
        public int UserId { get; set; }

        [ProtoMember(2)]
        public Player Player { get; set; }

        [ProtoMember(3)]
        public long Rank { get; set; }

        [ProtoMember(4)]
        public long Score { get; set; }
    }
}
