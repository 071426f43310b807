/*
 * One recurring challenge period: start and end dates, an optional WarningDate, the CurrentScore
 * measured against a Goal, a featured item, and milestones that each name a score and prize box
 * ids.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common.RecurringChallenges
{
    [ProtoContract]
    public class RecurringChallengeDto
    {
        [ProtoMember(1)]
        public int Id { get; set; }
        
        [ProtoMember(2)]
        public DateTime PeriodStartDate { get; set; }
        
        [ProtoMember(3)]
        public DateTime PeriodEndDate { get; set; }
    
        /// <summary>
        /// WarningDate is nullable, so a challenge can have no warning date at all, while both
        /// period dates are always present.
        /// </summary>
        [ProtoMember(4)]
        public DateTime? WarningDate { get; set; }
    
        [ProtoMember(5)]
        public int CurrentScore { get; set; }
    
        [ProtoMember(6)]
        public int Goal { get; set; }
    
        [ProtoMember(7)]
        public RecurringChallengeFeaturedItemDto FeaturedItem { get; set; }
    
        [ProtoMember(8)]
        public List<RecurringChallengeMilestoneDto> Milestones { get; set; }
    }
}
