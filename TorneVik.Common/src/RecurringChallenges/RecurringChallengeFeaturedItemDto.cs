/*
 * A commodity key and quantity held as the FeaturedItem of a RecurringChallengeDto.
 */
using ProtoBuf;

namespace TorneVik.Common.RecurringChallenges
{
    [ProtoContract]
    public class RecurringChallengeFeaturedItemDto
    {
        [ProtoMember(1)]
        public string CommodityKey { get; set; }
        
        [ProtoMember(2)]
        public int Quantity { get; set; }
    }
}
