/*
 * Commodity model that checks the exact commodity key, not the category: only a DTO whose Key is
 * "NoAds" is accepted, and any other throws ArgumentException.
 */
using System;
using MeldeVex.Common.Models.Inventory;

namespace MeldeVex.Client.Assets.Scripts.Models.Commodities
{
    public class RemoveAds : WheelCommodity
    {
        public RemoveAds(WheelCommodityDto commodityDto) : base(commodityDto)
        {
            if (commodityDto.Key != "NoAds")
            {
                throw new ArgumentException(
                    String.Format("RemoveAds commodity key ({0}) must be RemoveAds",
                        commodityDto.Key));
            }
        }
    }
}
