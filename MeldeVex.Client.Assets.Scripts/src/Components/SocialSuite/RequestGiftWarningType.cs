namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    /// <summary>
    /// Type of the warning displayed in the bottom bar of <see cref="RequestGiftScreenPopulator"/>
    /// </summary>
    public enum RequestGiftWarningType
    {
        None,
        /// <summary>
        /// The value is kept so the numbering of the other members does not shift.
        /// </summary>
        DailyMaximumReached, //Unused at this moment
        NoFriendsForRequest
    }
}
