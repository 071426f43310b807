/*
 * Serializes score thresholds for the grand prize, place and honorable mention tiers, along with
 * the player's optional high score.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class StandingsResponse
    {
        [ProtoMember(1)]
        public long? PlayerHighScore { get; set; }
        [ProtoMember(2)]
        public long GrandPrizeScore { get; set; }
        [ProtoMember(3)]
        public long PlaceScore { get; set; }
        [ProtoMember(4)]
        public long HonorableMentionScore { get; set; }
    }
}
