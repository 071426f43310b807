using System;

namespace MeldeVex.Common.Constants
{
#pragma warning disable 618
    [Obsolete("Use StoreListingDisplayDetailsKeys, remove after 3.16")]
    public static class StoreMetadataKeys
    {
        public const string OriginalCommodityPriceId = "OriginalCommodityPriceId";
        public const string CommodityTier = "Tier";
    }
#pragma warning restore 618
}
