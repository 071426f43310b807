/*
 * Commodity is one store offer as serialized with protobuf: its price in cents, its denomination,
 * its category, the item granted and a metadata map set by designers. The helper methods build
 * display values from these fields, and a sale variant finds the price entry it replaces through
 * the "OriginalCommodityPriceId" metadata key. Cost is a plain key and quantity pair.
 */
using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Commodity
{
    [ProtoContract]
    public class Commodity : ICommodityBase
    {
        [ProtoMember(1)]
        public int PriceInCents { get; set; }
        /// <summary>
        /// Derived through float division, so for example a PriceInCents of 199 becomes 1.99f and
        /// then decimal 1.99.
        /// </summary>
        public decimal Price { get { return (decimal)(PriceInCents / 100f); } }

        [ProtoMember(2)]
        public int SortOrder { get; set; }
        
        [ProtoMember(3)]
        public bool OnSale { get; set; }
        
        /// <summary>
        /// When the store started supporting categories, designers assigned fixed IDs to the three main categories.
        /// Those IDs were already used programmatically to identify the categories.
        /// </summary>
        [ProtoMember(4)]
        public int PriceCategoryId { get; set; }

        [ProtoMember(5)]
        public int DenominationCommodityId { get; set; }
        [ProtoMember(6)]
        public string DenominationCommodityKey { get; set; }
        [ProtoMember(7)]
        public string DenominationCommodityName { get; set; }
        [ProtoMember(8)]
        public string Sku { get; set; }
        [ProtoMember(9)]
        public CommodityItemType ItemType { get; set; }

        [ProtoMember(10)]
        public int CommodityId { get; set; }
        [ProtoMember(11)]
        public int Quantity { get; set; }
        [ProtoMember(12)]
        public string Name { get; set; }
        [ProtoMember(13)]
        public string CommodityKey { get; set; }

        /// <summary>
        /// Metadata table, driven by designers, is used by client to drive store asset selection and display.
        /// </summary>
        [ProtoMember(14)]
        public Dictionary<string, string> Metadata { get; set; }

        /// <summary>
        /// Protobuf field number 16 is not used by any member of this class.
        /// </summary>
        [ProtoMember(15)]
        public int? MappedValue { get; set; }

        [ProtoMember(17)]
        public string CategoryKey { get; set; }
        [ProtoMember(18)]
        public int CommodityCategoryId { get; set; }
        [ProtoMember(19)]
        public string CommodityCategoryName { get; set; }
        [ProtoMember(20)]
        public bool IsConsumable { get; set; }
        [ProtoMember(21)]
        public int? MaxPurchasesPerUser { get; set; }

        [ProtoMember(22)]
        public int CommodityPriceId { get; set; }

        [ProtoMember(23)]
        public string LocalizedPrice { get; set; }

        [ProtoMember(24)]
        public double PriceInLocalCurrency { get; set; }

        [ProtoMember(25)]
        public string CurrencyCode { get; set; }
        
        [ProtoMember(26)]
        public string Subtitle { get; set; }
        
        [ProtoMember(27)]
        public int? VariantId { get; set; }

        [ProtoMember(28)]
        public string BannerText { get; set; }

        public string GetDisplayPrice()
        {
            // With DenominationCommodityId equal to 1, the result is LocalizedPrice when it is
            // set, or otherwise "$" followed by Price, such as "$1.99". Any other denomination
            // formats Price with "N0", which uses group separators and no decimals, so 150000
            // cents gives "1,500" in an en-US culture.
            return DenominationCommodityId == 1 ? LocalizedPrice ?? "$" + Price : Price.ToString("N0");
        }

        public int? GetOriginalCommodityPriceId()
        {
            var id = 0;
            // A missing key gives null metadata, and int.TryParse fails on that, so the method
            // returns null. A value such as "42" returns 42.
            if (!int.TryParse(GetMetadataItem("OriginalCommodityPriceId"), out id))
            {
                return null;
            }
            return id;
        }

        public string GetIconName()
        {
            return GetMetadataItem("Icon");
        }

        protected string GetMetadataItem(string key)
        {
            // Returns null when Metadata itself is null or when the key is not present.
            return Metadata != null && Metadata.ContainsKey(key) ? Metadata[key] : null;
        }

        public Commodity Clone()
        {
            // MemberwiseClone is shallow, so the clone and the original share the same Metadata
            // dictionary instance.
            return (Commodity)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// A protobuf pair of a commodity key and a quantity.
    /// </summary>
    [ProtoContract]
    public class Cost
    {
        [ProtoMember(1)]
        public string CommodityKey { get; set; }
        [ProtoMember(2)]
        public int Quantity { get; set; }
    }
}
