/*
 * Protobuf rule pairing a rank threshold and ranking method with a list of rewards.
 */
namespace TorneVik.Common
{
    using System.Collections.Generic;
    using ProtoBuf;

    [ProtoContract]
    public class SitAndGoRankReward
    {
        [ProtoMember(1)]
        public List<SitAndGoReward> Rewards { get; set; }

        [ProtoMember(2)]
        public int RankThreshold { get; set; }

        [ProtoMember(3)]
        public LeaderboardRankMethod RankMethod { get; set; }
    }
}
