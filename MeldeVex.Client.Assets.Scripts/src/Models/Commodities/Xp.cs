/*
 * Commodity model that checks the exact key rather than the category: only a DTO whose Key is
 * "Stars" is accepted, and any other throws ArgumentException.
 */
using System;
using MeldeVex.Common.Models.Inventory;

namespace MeldeVex.Client.Assets.Scripts.Models.Commodities
{
    public class XP : WheelCommodity
    {
        public XP(WheelCommodityDto commodityDto) : base(commodityDto)
        {
            if (commodityDto.Key != "Stars")
            {
                throw new ArgumentException(
                    String.Format("XP commodity key ({0}) must be XP",
                        commodityDto.Key));
            }
        }
    }
}
