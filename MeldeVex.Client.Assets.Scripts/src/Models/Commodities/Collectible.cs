/*
 * Commodity model for the "Collectibles" category that exposes collectible display data, with
 * fallbacks for absent DTO values: Uncommon rarity, a weight scale of 10 and an Unknown location.
 * It also looks up how many copies a given collection position needs.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Inventory;
using MeldeVex.Common.Models.Locations;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Models.Commodities
{
    public class Collectible : WheelCommodity
    {
        public Collectible(WheelCommodityDto commodityDto) : base(commodityDto)
        {
            if (commodityDto.CategoryKey != "Collectibles")
            {
                throw new ArgumentException(
                    string.Format("Collectible commodity key ({0}) must be of category Collectibles",
                        commodityDto.Key));
            }
        }

        public bool IsRare
        {
            get { return Rarity == Rarity.Rare; }
        }

        public Rarity Rarity
        {
            get { return _commodityDto.Rarity ?? Rarity.Uncommon; }
        }

        public string Description
        {
            get { return _commodityDto.CollectibleDescription; }
        }

        public int WeightScale
        {
            get { return _commodityDto.WeightScale ?? 10; }
        }

        public LocationKey LocationKey
        {
            get { return _commodityDto.LocationKey ?? LocationKey.Unknown; }
        }

        public List<int> QuantityNeededForCollection
        {
            get { return _commodityDto.QuantityNeededForCollection; }
        }

        public int? RelativeIndex
        {
            get { return _commodityDto.RelativeIndex; }
        }

        /// <summary>
        /// Positions past the end reuse the last entry: with [3, 5, 8], position 7 is clamped to
        /// index 2 and returns 8. An empty list is logged as misconfigured when a logger is given,
        /// and the method returns 1. Position must not be negative.
        /// </summary>
        public int QuantityNeededForCollectionByPosition(int position, ILogger logger = null)
        {
            if (QuantityNeededForCollection.Count <= 0)
            {
                logger?.Error("Collectible collection quantity improperly configured, key: {0}", Key);
                return 1;
            }
            return QuantityNeededForCollection[Math.Min(position, QuantityNeededForCollection.Count - 1)];
        }
    }
}
