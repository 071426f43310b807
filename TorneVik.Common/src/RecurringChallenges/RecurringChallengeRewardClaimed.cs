/*
 * Domain event, marked ServerEventData, for a claimed recurring challenge reward. It holds the
 * PrizeBoxDto involved, the challenge id, the milestone score and the user's score.
 */
using ProtoBuf;
using TorneVik.Common.PrizeBoxes;

namespace TorneVik.Common.RecurringChallenges
{
    [ProtoContract]
    [ServerEventData]
    public class RecurringChallengeRewardClaimed : IDomainEvent
    {
        [ProtoMember(1)]
        public PrizeBoxDto PrizeBox { get; set; }
        
        [ProtoMember(2)]
        public int RecurringChallengeId { get; set; }
        
        [ProtoMember(3)]
        public int MilestoneScore { get; set; }
        
        [ProtoMember(4)]
        public int UserScore { get; set; }
    }
}
