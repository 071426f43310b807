/*
 * Commodity model that only accepts DTOs of category "Diamonds", throwing ArgumentException
 * otherwise after the base null check; it adds no members beyond WheelCommodity.
 */
using System;
using MeldeVex.Common.Models.Inventory;

namespace MeldeVex.Client.Assets.Scripts.Models.Commodities
{
    public class Diamond : WheelCommodity
    {
        public Diamond(WheelCommodityDto commodityDto) : base(commodityDto)
        {
            if (commodityDto.CategoryKey != "Diamonds")
            {
                throw new ArgumentException(
                    String.Format("Diamond commodity key ({0}) must be of category DiamondsCategory",
                        commodityDto.Key));
            }
        }
    }
}
