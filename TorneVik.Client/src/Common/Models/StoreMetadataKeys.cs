namespace TorneVik.Common.Models
{
    public static class StoreMetadataKeys
    {
		/// <summary>
        /// Configures the original commodity price identifier.
        /// </summary>
        public const string OriginalCommodityPriceId = "OriginalCommodityPriceId";
    }
}
