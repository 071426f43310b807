/*
 * Derives collection requirements and display data from collectibles. The quantity needed is
 * picked by how many times the collectible's location has been completed, as reported by
 * CollectionRewardsHelper, and the progress text is built by UISettings from owned and total
 * counts. Collectibles can also be mapped to the inventory's commodity DTOs.
 */
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Common.Models.Inventory;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{

    public static class CollectibleExtensions
    {
        public static int GetQuantityNeededForCollection(this Collectible collectible)
        {
            var locationKey = collectible.LocationKey;
            int completionIndex = CollectionRewardsHelper.Instance.GetNumberCompletions(locationKey);
            return GetQuantityNeededForCollection(collectible, completionIndex);
        }

        /// <summary>
        /// Indexes the quantity list by completionIndex clamped to its range: with quantities 3, 5
        /// and 8, an index of 5 uses 8 and a negative index uses 3. A null or empty list is logged
        /// and treated as needing 1.
        /// </summary>
        public static int GetQuantityNeededForCollection(this Collectible collectible, int completionIndex)
        {
            if (collectible.QuantityNeededForCollection.IsNullOrEmpty())
            {
                WoFDebug.LogError("Could not parse QuantityNeededForCollection string for: " + collectible.Name);
                return 1;
            }

            return collectible.QuantityNeededForCollection[
                Mathf.Clamp(completionIndex, 0, collectible.QuantityNeededForCollection.Count - 1)];
        }

        public static string GetCollectionProgressText(this CollectibleCollection collection)
        {
            return UISettings.CollectibleCollection.GetCollectionProgressText(collection.GetOwnedCountTowardsProgress(),
                collection.GetTotalQuantityCount());
        }

        /// <summary>
        /// Returns a new list, empty for null or empty input; keys for which the inventory has no
        /// DTO are skipped, so the result can be shorter than the input.
        /// </summary>
        public static List<WheelCommodityDto> ToWheelCommodityDtos(this IList<Collectible> collectibles)
        {
            var dtos = new List<WheelCommodityDto>();
            if (!collectibles.IsNullOrEmpty())
            {
                foreach (var collectible in collectibles)
                {
                    WheelCommodityDto dto = InventoryService.Instance.FindCommodityDtoRef(collectible.Key);
                    if (dto != null)
                    {
                        dtos.Add(dto);
                    }
                }
            }

            return dtos;
        }
    }
}
