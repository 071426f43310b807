/*
 * Flat, non-virtual protobuf form of an achievement definition that mirrors Achievement field for
 * field, using the same tags 1 to 18, and adds IsShowable at tag 19. Because the shared tags and
 * types line up, the two types can read each other's payloads for those fields, so a numbering
 * change in one must be made in the other too.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract, ProtobufGenericType(typeof(List<AchievementDto>))]
    public class AchievementDto
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public string Title { get; set; }

        [ProtoMember(3)]
        public string Description { get; set; }

        [ProtoMember(4)]
        public AchievementType Type { get; set; }

        [ProtoMember(5)]
        public AchievementScope Scope { get; set; }

        [ProtoMember(6)]
        public AchievementTrackingMethod TrackingMethod { get; set; }

        [ProtoMember(7)]
        public AchievementIncrementMode IncrementMode { get; set; }

        [ProtoMember(8)]
        public string Metric { get; set; }

        [ProtoMember(9)]
        public int MetricQuantity { get; set; }

        [ProtoMember(10)]
        public bool ShowProgress { get; set; }

        [ProtoMember(11)]
        public int Order { get; set; }

        [ProtoMember(12)]
        public DateTime? DailyAchievementDate { get; set; }
    
        [ProtoMember(13)]
        public int? DailyAchievementSequence { get; set; }

        /// <summary>
        /// Reuses the AchievementReward contract from Achievement, so rewards have one wire shape
        /// in both types.
        /// </summary>
        [ProtoMember(14)]
        public List<AchievementReward> AchievementRewards { get; set; }

        [ProtoMember(15)]
        public string Metadata { get; set; }

        [ProtoMember(16)]
        public DateTime? StartDate { get; set; }

        [ProtoMember(17)]
        public DateTime? EndDate { get; set; }

        [ProtoMember(18)]
        public int TimeStamp { get; set; }

        /// <summary>
        /// Tag 19 has no counterpart in Achievement, so reading this payload as an Achievement
        /// skips it.
        /// </summary>
        [ProtoMember(19)]
        public bool IsShowable { get; set; }

    }
}
