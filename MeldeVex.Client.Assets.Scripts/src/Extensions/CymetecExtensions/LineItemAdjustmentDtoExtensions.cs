/*
 * Converts line item adjustments into display strings and Prize lists. Formatting is delegated to
 * the commodity key's GetDisplayQuantity, and null inputs come back as null.
 */
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class LineItemAdjustmentDtoExtensions
    {
        public static string GetDisplayQuantity(this LineItemAdjustmentDto lineItem, bool needAbbreviate = false)
        {
            return lineItem == null
                ? null
                : lineItem.CommodityKey.GetDisplayQuantity(lineItem.Quantity, needAbbreviate);
        }

        public static List<Prize> ToPrizesList(this List<LineItemAdjustmentDto> lineItems)
        {
            return lineItems == null
                ? null
                : lineItems.Select(item => new Prize(item.CommodityKey, item.Quantity)).ToList();
        }

        public static string GetDisplayQuantityWithPercent(this LineItemAdjustmentDto lineItem, int percent)
        {
            if (lineItem == null)
                return null;

            if (percent == 0)
                return lineItem.GetDisplayQuantity();

            // Scales a copy so the caller's line item stays unchanged. For example, quantity 250
            // with percent 20 becomes 250 * 120 / 100 = 300. The multiplication happens before the
            // division, and a negative percent lowers the quantity.
            var copy = new LineItemAdjustmentDto
            {
                CommodityKey = lineItem.CommodityKey,
                Quantity = lineItem.Quantity * (percent + 100) / 100
            };

            return copy.GetDisplayQuantity(false);
        }
    }
}
