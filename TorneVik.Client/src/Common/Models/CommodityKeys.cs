/*
 * String keys that name commodities, plus a nested integer denomination constant. The names do not
 * always match their values; XP holds "Stars".
 */
namespace TorneVik.Common.Models
{
    public static class CommodityKeys
    {
        public const string XP = "Stars";
        public const string Icon = "Icon";
        public const string RemoveAds = "NoAds";

        public static class Denominations
        {
            public const int USD = 1;
        }
    }
}
