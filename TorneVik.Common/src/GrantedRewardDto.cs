/*
 * Extends the reward and line-item adjustment models with the granted instance ids, which
 * InventoryTransactionResponse fills in by commodity key.
 */
using System.Collections.Generic;

using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class GrantedRewardDto : RewardModel
    {
        [ProtoMember(1)]
        public List<string> CommodityInstanceIds { get; set; }
    }

    [ProtoContract]
    public class GrantedLineItemAdjustmentDto : LineItemAdjustmentDto
    {
        [ProtoMember(1)]
        public List<string> CommodityInstanceIds { get; set; }
    }
}
