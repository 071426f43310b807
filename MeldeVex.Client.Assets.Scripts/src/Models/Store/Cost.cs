/*
 * Immutable cost made of a commodity key and a quantity, built either directly or by copying those
 * two fields from a LineItemAdjustmentDto; both setters are private.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Models.Store
{
    public class Cost
    {
        public Cost(string commodityKey, int quantity)
        {
            CommodityKey = commodityKey;
            Quantity = quantity;
        }

        public Cost(LineItemAdjustmentDto lineItemAdjustment)
        {
            CommodityKey = lineItemAdjustment.CommodityKey;
            Quantity = lineItemAdjustment.Quantity;
        }

        public string CommodityKey { get; private set; }
        public int Quantity { get; private set; }
    }
}
