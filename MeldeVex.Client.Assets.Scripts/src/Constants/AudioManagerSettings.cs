namespace MeldeVex.Client.Assets.Scripts.Constants
{
    /// <summary>
    /// AudioManager Settings
    /// </summary>
    public static class AudioManagerSettings
    {
        /// <summary>
        /// Audio Constants for the Bonus Mode
        /// </summary>
        public static class Bonus
        {
            /// <summary>
            /// Bonus music fades down to 30% volume over 5 seconds.
            /// </summary>
            public const float FadeTargetVolume = 0.3f;
            public const float FadeOutTime = 5f;
        }

        /// <summary>
        /// Audio Constants for Collections
        /// </summary>
        public static class Collection
        {
            public const float CollectionCompleteDelayTime = 0.5f;
        }

        /// <summary>
        /// Audio Constants for Fanfare
        /// </summary>
        public static class Fanfare
        {
            /// <summary>
            /// Durations here are in seconds.
            /// </summary>
            public const float ClapFadeOutTime = 2f;
            public const float ClapDelayTime = 1f;
        }
    }
}
