/*
 * Response payload mapping integer keys to progress snapshots, plus the user's achievement
 * summary.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract, ProtobufGenericType(typeof(Response<>))]
    public class AchievementProgressResponse
    {
        /// <summary>
        /// Progress starts as an empty dictionary so entries can be added right after construction;
        /// UserAchievements starts null.
        /// </summary>
        public AchievementProgressResponse()
        {
            Progress = new Dictionary<int, AchievementProgressDto>();
        }

        [ProtoMember(1)]
        public Dictionary<int, AchievementProgressDto> Progress { get; set; }

        [ProtoMember(2)]
        public UserAchievementsV4Dto UserAchievements { get; set; }
    }
}
