/*
 * Response payload for fetching achievements: the catalogue grouped by scope and then type with
 * per-user progress, the user's achievement summary, and the rewards granted in this call, split
 * between regular and daily ones.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract, ProtobufGenericType(typeof(Response<>))]
    public class AchievementGetResponse
    {
        /// <summary>
        /// Starts Achievements as an empty map so code building a response can add scopes without a
        /// null check.
        /// </summary>
        public AchievementGetResponse()
        {
            Achievements = new Dictionary<AchievementScope, Dictionary<AchievementType, List<AchievementWithProgress>>>();
        }

        // achievements == type == scope
        [ProtoMember(1)]
        public Dictionary<AchievementScope, Dictionary<AchievementType, List<AchievementWithProgress>>> Achievements { get; set; }

        [ProtoMember(2)]
        public UserAchievementsV4Dto UserAchievements { get; set; }

        /// <summary>
        /// Kept alongside DailyAchievementRewards at tag 7, which holds a list of line-item
        /// adjustments instead of a single commodity and quantity.
        /// </summary>
        [Obsolete("Use plural DailyAchievementRewards")]
        [ProtoMember(3)]
        public DailyAchievementReward DailyAchievementReward { get; set; }

        [ProtoMember(4)]
        public bool UserReceivedDailyAchievementReward { get; set; }

        [ProtoMember(5)]
        public List<GrantedLineItemAdjustmentDto> RewardsReceived { get; set; }

        [ProtoMember(6)]
        public List<GrantedLineItemAdjustmentDto> DailyRewardsReceived { get; set; }

        [ProtoMember(7)]
        public List<LineItemAdjustmentDto> DailyAchievementRewards { get; set; }

        [ProtoMember(8)]
        public bool CompletedAllDailyAchievements { get; set; }
    }
}
