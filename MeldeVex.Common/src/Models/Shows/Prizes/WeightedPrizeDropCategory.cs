/*
 * Prize drop category paired with an integer weight.
 */
using ProtoBuf;
using MeldeVex.Common.Enums;

namespace MeldeVex.Common.Models.Shows.Prizes
{
    [ProtoContract]
    public class WeightedPrizeDropCategory
    {
        [ProtoMember(1)]
        public PrizeDropCategory Category { get; set; }

        [ProtoMember(2)]
        public int Weight { get; set; }
    }
}
