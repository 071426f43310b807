namespace MeldeVex.Client.Assets.Scripts.Constants
{
    /// <summary>
    /// Text shown with the tips on loading and transition screens.
    /// </summary>
    public static class LoadingTips
    {
        /// <summary>
        /// Heading put in front of the quoted tip.
        /// </summary>
        public const string TipsOfTheDay = "Tip of the day: ";
    }
}
