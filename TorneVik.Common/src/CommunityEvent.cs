/*
 * Two protobuf-net message contracts: a reward description that ties a community event key to a
 * commodity key, a category key and a decimal quantity, and a request that claims a single reward
 * by its string id.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class CommunityEventRewardInfoModel
    {
        [ProtoMember(1)]
        public string CommunityEventKey { get; set; }

        [ProtoMember(2)]
        public string CommodityKey { get; set; }

        [ProtoMember(3)]
        public string CategoryKey { get; set; }

        [ProtoMember(4)]
        public decimal Quantity { get; set; }
    }

    [ProtoContract]
    public class ClaimRewardRequest : Request
    {
        [ProtoMember(1)]
        public string RewardId { get; set; }
    }
}
