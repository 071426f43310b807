using ProtoBuf;

namespace TorneVik.Common
{
    /// <summary>
    /// Flag names marking features that still use obsolete packed properties.
    /// </summary>
    public static class ObsoleteFeatures
    {
        /// <summary>
        /// Do Over promotion in footer promotions
        ///
        /// PromoConfig Packed property is obsolete, but there are some promos that
        /// still serialize and use it. This flag identifies them so that DO NOT
        /// use the Packed property.
        /// </summary>
        public const string MsgPackPromoConfig = "MsgPackPromoConfig";

        /// <summary>
        /// This is the second in a series of flags that identify areas of
        /// our APIs that are obsolete. In this case, the APIs still use/return
        /// the ApnsNotification.Packed property.
        /// </summary>
        public const string ApnsNotificationPacking = "ApnsNotificationPacking";
    }
}
