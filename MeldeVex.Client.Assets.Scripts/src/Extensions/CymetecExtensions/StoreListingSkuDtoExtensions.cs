/*
 * Reads string entries from a store SKU's DisplayDetails dictionary and parses them as bool or
 * int. When the SKU, the dictionary or the key is missing, or the value does not parse, the
 * caller's default is returned instead.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class StoreListingSkuDtoExtensions
    {
        public static string GetDisplayDetailsItem(this StoreListingSkuDto storeListingSkuDto, string key)
        {
            // The property pattern checks that both the SKU and its DisplayDetails are non-null
            // before the lookup, so neither null case throws.
            if (storeListingSkuDto is { DisplayDetails: { } } && storeListingSkuDto.DisplayDetails.TryGetValue(key, out string value))
            {
                return value;
            }
            
            return null;
        }

        public static bool GetMetaDataBool(this StoreListingSkuDto storeListingSkuDto, string key, bool defaultValue = false)
        {
            if (bool.TryParse(storeListingSkuDto.GetDisplayDetailsItem(key), out bool value))
            {
                return value;
            }

            return defaultValue;
        }

        /// <summary>
        /// The default of -1 works as a "not set" marker, which the player-level checks elsewhere
        /// compare against.
        /// </summary>
        public static int GetMetaDataInt(this StoreListingSkuDto storeListingSkuDto, string key, int defaultValue = -1)
        {
            if (int.TryParse(storeListingSkuDto.GetDisplayDetailsItem(key), out int value))
            {
                return value;
            }

            return defaultValue;
        }
    }
}
