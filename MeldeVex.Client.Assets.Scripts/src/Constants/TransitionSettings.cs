namespace MeldeVex.Client.Assets.Scripts.Constants
{
    /// <summary>
    /// General Constants for Transitions
    /// </summary>
    public static class TransitionSettings
    {
        /// <summary>
        /// Durations here are in seconds.
        /// </summary>
        public const float SummaryTransitionDelay = 1f; //in seconds

        /// <summary>
        /// Duration for counter transition
        /// </summary>
        public const float CommodityCounterAnimationDuration = 1f;

        /// <summary>
        /// Duration in seconds of the XP Bar sliding animation when when it is filled till the end of the meter
        /// </summary>
        public const float FullXpBarAnimationDuration = 0.75f;

        /// <summary>
        /// Duration in seconds of the XP Bar sliding animation when it's already at the end of the meter
        /// </summary>
        public const float CurrentFullXpBarAnimationDuration = 1f;
    }
}
