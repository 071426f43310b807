/*
 * Summary of one user's achievement state: star counts, per-achievement progress, counts keyed by
 * achievement type, completion times and a version number.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class UserAchievementsV4Dto
    {
        [ProtoMember(1)]
        public int UserId { get; set; }

        [ProtoMember(2)]
        public int Stars { get; set; }
 
        [ProtoMember(3)]
        public Dictionary<int, int> Progress { get; set; }

        [ProtoMember(4)]
        public Dictionary<AchievementType, int> Pass { get; set; }

        /// <summary>
        /// Maps integer keys to completion times as DateTime values.
        /// </summary>
        [ProtoMember(5)]
        public Dictionary<int, DateTime> Complete { get; set; }

        [ProtoMember(6)]
        public int Version { get; set; }

        /// <summary>
        /// Alias for Stars with no ProtoMember, so it adds nothing to the payload.
        /// </summary>
        public int TotalStarsEarned => Stars;

        [ProtoMember(7)]
        public int StarsInInventory { get; set; }

        [ProtoMember(8)]
        public int TotalStarsPossible { get; set; }

        [ProtoMember(9)]
        public int MetaAchievementProgressPercentage { get; set; }
    }
}
