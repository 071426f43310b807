/*
 * Commodity model that accepts only DTOs of category "EventCurrency"; any other category throws
 * ArgumentException after the base null check, and no members are added.
 */
using System;
using MeldeVex.Common.Models.Inventory;

namespace MeldeVex.Client.Assets.Scripts.Models.Commodities
{
    public class H2HCurrency : WheelCommodity
    {
        public H2HCurrency(WheelCommodityDto commodityDto) : base(commodityDto)
        {
            if (commodityDto.CategoryKey != "EventCurrency")
            {
                throw new ArgumentException(
                    String.Format("H2HCurrency commodity key ({0}) must be of category EventCurrency",
                        commodityDto.Key));
            }
        }
    }
}
