/*
 * Commodity model for the "Passports" category that links a passport's commodity key to a location
 * key through the "Passports." prefix. SetLocation writes such a key into the DTO, and the static
 * helpers parse one back out.
 */
using System;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Inventory;
using MeldeVex.Common.Models.Locations;

namespace MeldeVex.Client.Assets.Scripts.Models.Commodities
{
    public class Passport : WheelCommodity
    {
        private const string LocationKeyPrefix = "Passports.";

        public Passport(WheelCommodityDto commodityDto) : base(commodityDto)
        {
            if (commodityDto.CategoryKey != "Passports")
            {
                throw new ArgumentException(
                    String.Format("Passport commodity key ({0}) must be of category Passports",
                        commodityDto.Key));
            }
        }

        public void SetLocation(LocationKey key)
        {
            // A key whose Value is 12 becomes "Passports.12", which TryGetLocationKey turns back
            // into a LocationKey of 12; the DTO's Key is overwritten in place.
            var newKey = LocationKeyPrefix + key.Value;
            if (!newKey.NullOrEmpty() && newKey.StartsWith("Passports"))
            {
                _commodityDto.Key = newKey;
            }
        }

        public static bool TryGetLocationKey(Passport passport, out LocationKey locationKey)
        {
            return TryGetLocationKey(passport.Key, out locationKey);
        }

        /// <summary>
        /// "Passports.abc", or a key with no dot after "Passports", returns false with a null
        /// locationKey; commodityKey must not be null.
        /// </summary>
        public static bool TryGetLocationKey(string commodityKey, out LocationKey locationKey)
        {
            if (commodityKey.StartsWith(LocationKeyPrefix))
            {
                var parsedKey = commodityKey.Remove(0, LocationKeyPrefix.Length);
                if (int.TryParse(parsedKey, out var levelKey))
                {
                    locationKey = new LocationKey(levelKey);
                    return true;
                }
            }

            locationKey = null;
            return false;
        }

        public static bool IsPassport(string commodityKey)
        {
            return commodityKey.StartsWith("Passports");
        }
    }
}
