/*
 * Legacy collectible item whose location comes from MappedValue. Its rarity, weight scale,
 * description, index and per-position collection quantities are parsed from string Metadata.
 * Nothing is cached, so every property read goes back to the dictionary. ToString combines several
 * of these reads.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Locations;
using ProtoBuf;
using System.Text;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Inventory
{
    [ProtoContract]
    public partial class LegacyCollectible : InventoryItem
    {
        public LocationKey LocationKey
        {
            // A missing MappedValue maps to LocationKey.Unknown, which matches the 0 that
            // LocationID returns.
            get { return MappedValue.HasValue ? new LocationKey(MappedValue.Value) : LocationKey.Unknown; }
        }

        public bool IsRare()
        {
            return Rarity == Rarity.Rare;
        }

        public Rarity Rarity
        {
            get
            {
                // Both a missing Rarity entry and any string that Enum.Parse rejects fall back to
                // Common. Enum.Parse also accepts numeric strings.
                var rarityMapping = GetMetadataItem("Rarity");
                if(rarityMapping != null)
                {
                    try
                    {
                        return (Rarity)Enum.Parse(typeof (Rarity), rarityMapping);
                    }
                    catch
                    {
                        return Rarity.Common;
                    }
                }

                return Rarity.Common;
            }
        }

        public int WeightScale
        {
            //We'll always return this as 10 if we can't find it
            get
            {
                var stringRep = GetMetadataItem("WeightScale");
                // An absent entry gives 10. A present value that is not an integer makes
                // Int32.Parse throw instead of falling back.
                return stringRep != null ? Int32.Parse(stringRep) : 10;
            }
        }

        public int LocationID
        {
            get { return MappedValue ?? 0; }
        }

        public string GetDescription()
        {
            return GetMetadataItem("Desc");
        }

        public string GetRelativeIndex()
        {
            return GetMetadataItem("Index");
        }

        public string QuantityNeededForCollection()
        {
            return GetMetadataItem("CollectibleQuantity");
        }

        /// <summary>
        /// Reads the CollectibleQuantity string, strips disallowed characters, splits on commas and
        /// parses each piece. Example: '[2, 4, 8]' becomes '2, 4, 8' and yields 2, 4, 8. Position 1
        /// returns 4, and position 5 is clamped to the last entry, 8. Throws when the entry is
        /// missing.
        /// </summary>
        public int QuantityNeededForCollectionByPosition(int position, ILogger logger = null)
        {
            var quantityStrings = QuantityNeededForCollection();
            if(quantityStrings == null)
                throw new Exception($"Quantity needed to complete collection not set for collectible: {this.CommodityKey}");

            // Keeps letters, digits, commas, spaces and hyphens. This removes brackets and other
            // punctuation, and int.Parse accepts the space left after each comma.
            var nonNumberRegex = new System.Text.RegularExpressions.Regex("[^a-zA-Z0-9, -]");
            var quantities = new List<int>(Array.ConvertAll(nonNumberRegex.Replace(quantityStrings, "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), int.Parse));

            // Reached when only commas or removed characters were present, for example '[]'. It
            // logs if a logger was passed and returns 1.
            if(quantities.Count <= 0)
            {
                logger?.Error("Collectible collection quantity improperly configured, key: {0}", this.CommodityKey);
                return 1;
            }

            return quantities[Math.Min(position, quantities.Count-1)];
        }

        public override string GetIconName()
        {
            //We don't use icons for collectibles
            return null;
        }

        /// <summary>
        /// Reads Rarity and WeightScale, so a non-numeric WeightScale entry makes ToString throw as
        /// well.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("{Name:").Append(Name).Append(',');
            sb.Append("CommodityKey:").Append(CommodityKey).Append(',');
            sb.Append("Location:").Append(LocationKey).Append(',');
            sb.Append("Rarity:").Append(Rarity).Append(',');
            sb.Append("WeightScale:").Append(WeightScale).Append('}');
            return sb.ToString();
        }
    }
}
