/*
 * Lists the public cache keys used by the services, each a name plus a version number folded into
 * the key string.
 */
namespace TorneVik.Client.Services
{
    public static class CacheKeys
    {
        public static readonly CacheKey UserKey = new CacheKey("User", 1);
        public static readonly CacheKey InventoryKey = new CacheKey("Inventory", 1);
        public static readonly CacheKey AchievementKey = new CacheKey("Achievement", 1);
        public static readonly CacheKey Store = new CacheKey("Store", 1);
        public static readonly CacheKey Messages = new CacheKey("Messages", 1);
        public static readonly CacheKey FacebookAccessToken = new CacheKey("FacebookAccessToken", 1);
        /// <summary>
        /// Raising a version changes the key string, here to "CommodityManifest.2", so entries
        /// stored under an earlier version's key are not read back.
        /// </summary>
        public static readonly CacheKey CommodityManifestKey = new CacheKey("CommodityManifest", 2);
        public static readonly CacheKey CommodityManifestVersionKey = new CacheKey("CommodityManifestVersion", 1);
        public static readonly CacheKey FeatureManifestResponseKey = new CacheKey("FeatureManifestResponse", 1);
    }
}
