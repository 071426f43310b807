/*
 * A milestone Score with a PrizeBoxTypeId and a PrizeBoxId string attached to it.
 */
using ProtoBuf;

namespace TorneVik.Common.RecurringChallenges
{
    [ProtoContract]
    public class RecurringChallengeMilestoneDto
    {
        [ProtoMember(1)]
        public int Score { get; set; }
        
        [ProtoMember(2)]
        public string PrizeBoxTypeId { get; set; }
        
        [ProtoMember(3)]
        public string PrizeBoxId { get; set; }
    }
}
