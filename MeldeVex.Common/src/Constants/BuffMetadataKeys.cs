/*
 * Holds string keys naming buff metadata entries such as seconds, percent, amount, multiplier and
 * interval. In all nine keys the string is the same as the constant name.
 */
namespace MeldeVex.Common.Constants
{
    public static class BuffMetadataKeys
    {
        public const string Seconds = "Seconds";
        public const string Percent = "Percent";
        public const string BonusAmount = "BonusAmount";
        public const string SliceType = "SliceType";
        public const string SliceAmount = "SliceAmount";
        public const string Amount = "Amount";
        public const string Multiplier = "Multiplier";
        public const string CommodityKey = "CommodityKey";
        public const string Interval = "Interval";
    }
}
