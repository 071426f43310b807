namespace MeldeVex.Client.Assets.Scripts.Constants
{
    /// <summary>
    /// Settings for various reward moments.
    /// </summary>
    public static class RewardMomentSettings
    {
        /// <summary>
        /// Settings for H2H Reward Moment
        /// </summary>
        public static class H2HRewards
        {
            public const string RewardViewPrefabName = "RewardH2HView";
            /// <summary>
            /// {0} is the bonus percent, so 10 gives "10% REMATCH".
            /// </summary>
            public const string RematchBonusFormat = "{0}% REMATCH";
            public const string CashBonusFormat = "{0}% CASH";
        }

        /// <summary>
        /// Settings for League Tier Up Reward Moment
        /// </summary>
        public static class LeagueTierUpRewardMoment
        {
            public const string Title = "League Tier Up!";
            public const string DismissButtonText = "Awesome!";
        }

        /// <summary>
        /// Settings for Rsa Socket Reward Moment
        /// </summary>
        public static class RsaSocketRewardMoment
        {
            public const string Title = "New RSA Socket Unlocked!";
            public const string DismissButtonText = "Awesome!";
        }

        /// <summary>
        /// Settings for Show Reward Moment
        /// </summary>
        public static class ShowRewardMoment
        {
            public const string RedeemingActivityIndicator = "Redeeming Your Collection";
            public const string LevelingUpActivityIndicator = "Leveling You Up";
        }

        /// <summary>
        /// Settings for Vanity Frame Reward Moment
        /// </summary>
        public static class VanityFrameRewardMoment
        {
            /// <summary>
            /// {0} is the frame name.
            /// </summary>
            public const string VanityNameFormat = "{0} Frame";
        }

        public static class GeneralRewardSettings
        {
            public const string CollectionCompleteTitle = "COLLECTION COMPLETED!";
            public const string LevelUpTitle = "LEVEL UP!";
            public const string MilestoneTitle = "MILESTONE COMPLETED!";
        }

        /// <summary>
        /// Labels shown for collectible rarity.
        /// </summary>
        public const string CollectibleCommon = "COMMON";
        public const string CollectibleRare = "RARE";
        public const string CollectibleSuperRare = "SUPER RARE";
    }
}
