/*
 * Returns a user's resulting inventory together with the adjustments that produced it, and
 * converts those adjustments into granted reward or line item models. Both converters walk
 * Adjustments.Adjustments in order, copy the key and quantity, and attach instance ids looked up
 * by commodity key.
 */
using System.Collections.Generic;

using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class InventoryTransactionResponse
    {
        [ProtoMember(1)]
        public InventoryResponse Inventory { get; set; }

        [ProtoMember(2)]
        public InventoryAdjustmentDto Adjustments { get; set; }

        /// <summary>
        /// Returns null, not an empty list, when there are no adjustments at all; an empty
        /// adjustment list gives an empty result.
        /// </summary>
        public List<GrantedRewardDto> ToGrantedRewardModels()
        {
            if (Adjustments == null || Adjustments.Adjustments == null)
                return null;

            var rewardModels = new List<GrantedRewardDto>();

            foreach (var adjustment in Adjustments.Adjustments)
            {
                var reward = new GrantedRewardDto
                {
                    CommodityKey = adjustment.CommodityKey,
                    Quantity = adjustment.Quantity
                };

                // Instance ids are matched by key alone, so two adjustments for the same commodity
                // key both receive the same ids. A null lookup leaves the field at its default.
                if(Adjustments.CommodityInstanceIds != null)
                {
                    var instanceId = Adjustments.CommodityInstanceIds.Get(adjustment.CommodityKey);
                    if (instanceId != null)
                        reward.CommodityInstanceIds = instanceId;
                }

                rewardModels.Add(reward);
            }

            return rewardModels;
        }

        /// <summary>
        /// Mirrors ToGrantedRewardModels but builds GrantedLineItemAdjustmentDto items, with the
        /// same null and lookup rules.
        /// </summary>
        public List<GrantedLineItemAdjustmentDto> ToGrantedLineItemAdjustmentModels()
        {
            if(Adjustments == null || Adjustments.Adjustments == null)
                return null;

            var models = new List<GrantedLineItemAdjustmentDto>();

            foreach (var adjustment in Adjustments.Adjustments)
            {
                var lineItem = new GrantedLineItemAdjustmentDto
                {
                    CommodityKey = adjustment.CommodityKey,
                    Quantity = adjustment.Quantity
                };

                if (Adjustments.CommodityInstanceIds != null)
                {
                    var instanceId = Adjustments.CommodityInstanceIds.Get(adjustment.CommodityKey);
                    if (instanceId != null)
                        lineItem.CommodityInstanceIds = instanceId;
                }

                models.Add(lineItem);
            }

            return models;
        }
    }
}
