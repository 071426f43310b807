/*
 * Commodity model for the "Gachas" category that exposes a gacha pack's display fields.
 */
using System;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Inventory;

namespace MeldeVex.Client.Assets.Scripts.Models.Commodities
{
    public class CraftingGacha : WheelCommodity
    {
        public CraftingGacha(WheelCommodityDto commodityDto) : base(commodityDto)
        {
            if (commodityDto.CategoryKey != "Gachas")
            {
                throw new ArgumentException(
                    string.Format("Gacha Pack commodity key ({0}) must be of category Gachas",
                        commodityDto.Key));
            }
        }

        /// <summary>
        /// Returns the pack's own GachaPackCategory, which is separate from the inherited
        /// CategoryKey that the constructor checks to be "Gachas".
        /// </summary>
        public string Category
        {
            get { return _commodityDto.GachaPackCategory; }
        }

        public string ClosedIconHigh
        {
            get { return _commodityDto.GachaPackClosedIconHigh; }
        }

        /// <summary>
        /// Returns the low-resolution closed icon; ClosedIconHigh gives the high one.
        /// </summary>
        public string ClosedIcon
        {
            get { return _commodityDto.GachaPackClosedIconLow; }
        }

        public string Description
        {
            get { return _commodityDto.GachaPackDescription; }
        }
    }
}
