/*
 * Commodity model that requires category "Coins" and throws ArgumentException for any other, after
 * WheelCommodity has rejected a null DTO; it adds no members.
 */
using System;
using MeldeVex.Common.Models.Inventory;

namespace MeldeVex.Client.Assets.Scripts.Models.Commodities
{
    public class Dollar : WheelCommodity
    {
        public Dollar(WheelCommodityDto commodityDto) : base(commodityDto)
        {
            if (commodityDto.CategoryKey != "Coins")
            {
                throw new ArgumentException(
                    String.Format("Dollar commodity key ({0}) must be of category DollarsCategory",
                        commodityDto.Key));
            }
        }
    }
}
