/*
 * Carries a month and two scores as a PvP stat for protobuf serialization, and can be flipped to
 * the opponent's point of view.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class ClosestGameStatDto : PvPCustomStatDto
    {
        [ProtoMember(1)]
        public int Month { get; set; }
        [ProtoMember(2)]
        public int Score { get; set; }
        [ProtoMember(3)]
        public int OpponentScore { get; set; }

        /// <summary>
        /// Swaps the two scores into a new object: Score 7 and OpponentScore 8 become 8 and 7, with
        /// Month kept.
        /// </summary>
        protected override PvPCustomStatDto Invert()
        {
            return new ClosestGameStatDto
            {
                Month = Month,
                Score = OpponentScore,
                OpponentScore = Score
            };
        }
    }
}
