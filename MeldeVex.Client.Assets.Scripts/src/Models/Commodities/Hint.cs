/*
 * Commodity model for category "Hints"; a DTO of any other category throws ArgumentException once
 * WheelCommodity has checked it for null. It adds no members.
 */
using System;
using MeldeVex.Common.Models.Inventory;

namespace MeldeVex.Client.Assets.Scripts.Models.Commodities
{
    public class Hint : WheelCommodity
    {
        public Hint(WheelCommodityDto commodityDto) : base(commodityDto)
        {
            if (commodityDto.CategoryKey != "Hints")
            {
                throw new ArgumentException(
                    String.Format("Hint commodity key ({0}) must be of category HintsCategory",
                        commodityDto.Key));
            }
        }
    }
}
