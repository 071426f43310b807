/*
 * Defines the protobuf wire contract for an achievement definition and its rewards. Achievement
 * carries the descriptive, tracking and scheduling data, and each AchievementReward names a
 * commodity with an optional quantity. The ProtoMember numbers, not the property names, identify
 * fields on the wire, so renumbering any of them breaks payloads already exchanged.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class Achievement
    {
        [ProtoMember(1)]
        public virtual int Id { get; set; }

        [ProtoMember(2)]
        public virtual string Title { get; set; }

        [ProtoMember(3)]
        public virtual string Description { get; set; }

        [ProtoMember(4)]
        public virtual AchievementType Type { get; set; }

        [ProtoMember(5)]
        public virtual AchievementScope Scope { get; set; }

        [ProtoMember(6)]
        public virtual AchievementTrackingMethod TrackingMethod { get; set; }

        [ProtoMember(7)]
        public virtual AchievementIncrementMode IncrementMode { get; set; }

        [ProtoMember(8)]
        public virtual string Metric { get; set; }

        [ProtoMember(9)]
        public virtual int MetricQuantity { get; set; }

        [ProtoMember(10)]
        public virtual bool ShowProgress { get; set; }

        [ProtoMember(11)]
        public virtual int Order { get; set; }

        [ProtoMember(12)]
        public virtual DateTime? DailyAchievementDate { get; set; }
    
        [ProtoMember(13)]
        public virtual int? DailyAchievementSequence { get; set; }

        /// <summary>
        /// Unlike the other members this list is not virtual, and it has no initializer, so a new
        /// instance starts with null here.
        /// </summary>
        [ProtoMember(14)]
        public List<AchievementReward> AchievementRewards { get; set; }

        [ProtoMember(15)]
        public virtual string Metadata { get; set; }

        [ProtoMember(16)]
        public virtual DateTime? StartDate { get; set; }

        [ProtoMember(17)]
        public virtual DateTime? EndDate { get; set; }

        [ProtoMember(18)]
        public virtual int TimeStamp { get; set; }
    }

    /// <summary>
    /// Tags run 1, 2 and 4, with 3 left unassigned.
    /// </summary>
    [ProtoContract]
    public class AchievementReward
    {
        [ProtoMember(1)]
        public virtual string CommodityKey { get; set; }

        /// <summary>
        /// Nullable, so a reward may omit its quantity; AchievementWithProgress.RewardQuantity
        /// passes that null through.
        /// </summary>
        [ProtoMember(2)]
        public virtual int? Quantity { get; set; }

        [ProtoMember(4)]
        public virtual CommodityItemType ItemType { get; set; }
    }
}
