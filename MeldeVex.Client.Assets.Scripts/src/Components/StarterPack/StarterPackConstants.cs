namespace MeldeVex.Client.Assets.Scripts.Components.StarterPack
{
    /// <summary>
    /// Constants for Starter Pack feature
    /// </summary>
    public static class StarterPackConstants
    {
        /// <summary>
        /// Fallback title, used when no title is configured.
        /// </summary>
        public const string DefaultTitleText = "SAJAK'S STARTER PACK!";

        /// <summary>
        /// Constants for Starter Pack banner
        /// </summary>
        public static class Banner
        {
            /// <summary>
            /// {0} is a whole percent, so 25 gives "25% off!" split across two lines.
            /// </summary>
            public const string DiscountPercents = "{0}% \noff!";
            /// <summary>
            /// {0} - Days left. Must contain the word "day" or "days" to be capitalized
            /// </summary>
            public const string TimerDaysLeft = "{0} left";
        }

        public static class Popup
        {
            public const string CheckStarterPackActivityIndicatorText = "Checking Your Starter Pack";
            public const string CancelButtonText = "NO THANKS";
        }
        public static class RewardMoment
        {
            /// <summary>
            /// Must match the reward view's name.
            /// </summary>
            public const string RewardMomentViewName = "StarterPackPurchaseRewardView";
        }
    }
}
