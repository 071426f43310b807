/*
 * Answers ownership and description queries for wheel commodity models. Ownership comes from the
 * inventory count looked up by the commodity's Key. The description is taken from whichever of two
 * subtypes the object is.
 */
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class WheelCommodityExtensions
    {
        public static bool IsOwned(this WheelCommodity wheelCommodity)
        {
            // Owned means the count is strictly greater than zero, and a null commodity is never
            // owned.
            return wheelCommodity != null && wheelCommodity.OwnedCount() > 0;
        }

        public static int OwnedCount(this WheelCommodity wheelCommodity)
        {
            return wheelCommodity != null ? InventoryService.Instance.FindInventoryItemRef(wheelCommodity.Key).SafeGetCount() : 0;
        }

        public static string GetDescription(this WheelCommodity wheelCommodity)
        {
            // The Collectible check runs before the VanityFrame check. A null commodity or any
            // other type falls through to return null.
            Collectible wheelCollectible = wheelCommodity as Collectible;
            if ( wheelCollectible != null )
            {
                return wheelCollectible.Description;
            }
            VanityFrame wheelVanityFrame = wheelCommodity as VanityFrame;
            if ( wheelVanityFrame != null )
            {
                return wheelVanityFrame.Description;
            }
            return null;
        }
    }
}
