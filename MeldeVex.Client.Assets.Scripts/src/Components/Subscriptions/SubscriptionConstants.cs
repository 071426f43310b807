/*
 * Text and format strings for the subscriptions store banner and popup, plus metadata key names.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Subscriptions
{
    /// <summary>
    /// Constants for Subscriptions feature
    /// </summary>
    public static class SubscriptionConstants
    {
        public const string DefaultTitleText = "VIP BACKSTAGE PASS";

        /// <summary>
        /// Constants for Subscriptions Store Banner
        /// </summary>
        public static class Banner
        {
            /// <summary>
            /// The {0} placeholders here are filled with string.Format-style formatting.
            /// DiscountFormatted breaks the line after the percent sign, so 25 shows 25% on one
            /// line and OFF! on the next.
            /// </summary>
            public const string OneTimeReward = "+ {0}";
            public const string TimerDaysLeft = "{0} left";
            public const string DiscountFormatted = "{0}% \nOFF!";
            /// <summary>
            /// Each ImageConfigFormat string inserts one subscription's key into a dotted
            /// configuration path; the Banner and Popup versions differ only in their last segment.
            /// </summary>
            public const string ImageConfigFormat = "StoreConfigurations.Subscriptions.{0}.StoreBanner";
        }

        /// <summary>
        /// Subscription metadata constants
        /// </summary>
        public static class MetadataKeys
        {
            /// <summary>
            /// Each metadata key string equals its constant's name. The string is the lookup key,
            /// so renaming a constant should leave its string unchanged.
            /// </summary>
            public const string AfterPurchasePopupOneTimeRewardsDescription = "AfterPurchasePopupOneTimeRewardsDescription";
            public const string FullSubscriptionId = "FullSubscriptionId";
        }

        /// <summary>
        /// Constants for Subscriptions Popup
        /// </summary>
        public static class Popup
        {
            public const string SubscriptionAfterPurchasePopupVanityFrameDefaultDescription = "PLUS YOU'VE EARNED AN EXCLUSIVE FRAME!";
            public const string TrialSubscribeButtonDefaultText = "FREE TRIAL";
            public const string CancelButtonDefaultText = "NO THANKS";
            public const string ImageConfigFormat = "StoreConfigurations.Subscriptions.{0}.Popup";               
        }
    }
}
