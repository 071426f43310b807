/*
 * Protobuf-serializable pairing of a reward list with the rank threshold and ranking method it
 * applies to.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class RankRewardModel
    {
        [ProtoMember(1)]
        public List<RewardModel> Rewards { get; set; }

        [ProtoMember(2)]
        public int RankThreshold { get; set; }

        [ProtoMember(3)]
        public LeaderboardRankMethod RankMethod { get; set; }
    }
}
