/*
 * Prize paired with an integer weight for weighted drops.
 */
using ProtoBuf;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Common.Models.Shows.Prizes
{
    [ProtoContract]
    public class WeightedPrizeDrop
    {
        [ProtoMember(1)]
        public Prize Prize { get; set; }

        [ProtoMember(2)]
        public int Weight { get; set; }
    }
}
