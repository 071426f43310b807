/*
 * Carries a month and two scores as a PvP stat for protobuf serialization, and can be flipped to
 * the opponent's point of view.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class BiggestBlowoutStatDto : PvPCustomStatDto
    {
        [ProtoMember(1)]
        public int Month { get; set; }
        [ProtoMember(2)]
        public int Score { get; set; }
        [ProtoMember(3)]
        public int OpponentScore { get; set; }

        /// <summary>
        /// Example: Score 10 and OpponentScore 3 become Score 3 and OpponentScore 10, with Month
        /// unchanged.
        /// </summary>
        protected override PvPCustomStatDto Invert()
        {
            return new BiggestBlowoutStatDto
            {
                Month = Month,
                Score = OpponentScore,
                OpponentScore = Score
            };
        }
    }
}
