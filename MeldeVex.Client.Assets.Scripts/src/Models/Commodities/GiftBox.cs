/*
 * Commodity model that requires category "GiftBoxes", throwing ArgumentException for any other
 * after the base null check; it adds nothing to WheelCommodity.
 */
using System;
using MeldeVex.Common.Models.Inventory;

namespace MeldeVex.Client.Assets.Scripts.Models.Commodities
{
    public class GiftBox : WheelCommodity
    {
        public GiftBox(WheelCommodityDto commodityDto) : base(commodityDto)
        {
            if (commodityDto.CategoryKey != "GiftBoxes")
            {
                throw new ArgumentException(
                    String.Format("GiftBoxe commodity key ({0}) must be of category GiftBoxes",
                        commodityDto.Key));
            }
        }
    }
}
