/*
 * Turns wheel commodity DTOs into client-side models, choosing the model by the DTO's CategoryKey
 * string. Every conversion returns null, or an empty list for sequences, when the input is null or
 * its category does not match. Building Tickets also reads current counts and a recharge date from
 * the InventoryService singleton.
 */
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Common.Models.Inventory;
using MeldeVex.Common.Models.Locations;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class WheelCommodityDtoExtensions
    {
        #region Location

        /// <summary>
        /// A null DTO and a null key both map to LocationKey.Unknown, so this never returns null.
        /// </summary>
        public static LocationKey LocationKey(this WheelCommodityDto wheelCommodity)
        {
            return wheelCommodity == null || wheelCommodity.LocationKey == null
                ? MeldeVex.Common.Models.Locations.LocationKey.Unknown
                : wheelCommodity.LocationKey;
        }

        #endregion

        #region Types

        public static Tickets ToTickets(this WheelCommodityDto wheelCommodity)
        {
            // Only the "Energy" category becomes Tickets. If the cap-increase item is not in
            // inventory, its count falls back to 0, and if the "Energy" item is missing, the
            // recharge date is null.
            return wheelCommodity != null && wheelCommodity.CategoryKey == "Energy" ? new Tickets(wheelCommodity, InventoryService.Instance.FindInventoryItemRef(wheelCommodity.CapIncreaseCommodityKey)?.Count ?? 0, InventoryService.Instance.FindInventoryItemRef("Energy").SafeGetCount(), InventoryService.Instance.FindInventoryItemRef("Energy")?.RechargeDate) : null;
        }

        public static Passport ToPassport(this WheelCommodityDto wheelCommodity)
        {
            return wheelCommodity != null && wheelCommodity.CategoryKey == "Passports" ? new Passport(wheelCommodity) : null;
        }

        #endregion

        #region VanityFrame

        public static List<VanityFrame> ToVanityFrames(this IEnumerable<WheelCommodityDto> wheelCommodities)
        {
            // Null elements are also handled, because the extension call on a null receiver
            // returns null. The Where filter then drops them along with every non-"VanityFrames"
            // DTO.
            return wheelCommodities != null
                ? wheelCommodities.Select(commodity => commodity.ToVanityFrame()).Where(frame => frame != null).ToList()
                : new List<VanityFrame>();
        }

        private static VanityFrame ToVanityFrame(this WheelCommodityDto wheelCommodity)
        {
            return wheelCommodity != null && wheelCommodity.CategoryKey == "VanityFrames" ? new VanityFrame(wheelCommodity) : null;
        }

        #endregion
    }
}
