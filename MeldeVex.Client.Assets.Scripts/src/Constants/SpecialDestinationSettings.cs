/*
 * Text formats, prefab and view names, counts and metadata keys for the special destination event
 * screens.
 */
namespace MeldeVex.Client.Assets.Scripts.Constants
{
    /// <summary>
    /// Provide a set of special destination constants.
    /// </summary>
    public static class SpecialDestinationSettings
    {
        public const string TimerPopupVanityFrameTextFormat = "{0} Profile Frames are only available for a limited time!";
        /// <summary>
        /// These format strings use {0} and {1} placeholders; for example,
        /// RewardCollectionsTextFormat with 2 and 5 reads "2 of 5".
        /// </summary>
        public const string RewardCollectionsTextFormat = "{0} of {1}";
        public const string CollectibleManagementViewPrefabName = "SpecialDestinationCollectibleManagementView";
        public const string CollectiblesGetMoreSouvenirsText = "GET MORE";

        public const string SpecialDestinationPopupRewardDescriptionFormat = "{0} Collection";

        /// <summary>
        /// Set to 3. Separately, there are also three numbered reward description formats below
        /// (first, second and third).
        /// </summary>
        public const int InitialCollectionCompletionRewardsCount = 3;

        public const string RemainingTimeTextFormat = "ENDS IN {0}";

        public const string EventEndedText = "EVENT ENDED";

        public const string FirstRewardDescriptionFormat = "Complete this souvenir collection to earn a {0}";
        public const string SecondRewardDescriptionFormat = "Complete the collection again to collect {0}";
        public const string ThirdRewardDescriptionFormat = "Complete the collection again to collect {0}";

        public const string AdditionalRewardsDescriptionFormat = "Additional collection completion rewards {0}";

        /// <summary>
        /// LockedRewardDescriptionWithoutRewardNameText is the placeholder-free counterpart of this
        /// format.
        /// </summary>
        public const string LockedRewardDescriptionFormat = "Earn {0} to unlock this collection.";
        public const string LockedRewardDescriptionWithoutRewardNameText = "Earn previous reward to unlock this collection.";
        
        public const string CompletedRewardDescriptionFormat = "{0} obtained!";

        /// <summary>
        /// The two timer thresholds are 72 hours and 7 days; 72 hours is 3 days, so the hour
        /// threshold sits well below the day threshold.
        /// </summary>
        public const int TimerHoursToToggleDisplay = 72;
        public const int TimerDaysToToggleDisplay = 7;

        public const string EventHasEndedText = "{0} event has ended.";
        public const string EventEndsSoonText = "{0} ends in {1}";

        /// <summary>
        /// Each of these metadata key strings equals its constant name without the MetadataKey
        /// suffix. The strings are used as lookup keys, so they must stay as they are.
        /// </summary>
        public const string IntroPopupTitleMetadataKey = "IntroPopupTitle";
        public const string IntroPopupDescriptionMetadataKey = "IntroPopupDescription";
        public const string EndsSoonPopupRewardsDescriptionMetadataKey = "EndsSoonPopupRewardsDescription";

        public const string CustomRewardViewName = "RewardXPView";
    }
}
