namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    internal enum EntryHeaderType
    {
        /// <summary>
        /// The trailing comments give the heading shown for each type.
        /// </summary>
        PendingResults, // Your Turn
        ActiveGames,    // Active Games
        GameHistory,     // Game History
        SpecialContestant
    }
}
