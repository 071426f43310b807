namespace MeldeVex.Client.Assets.Scripts.Constants
{
    /// <summary>
    /// Providing constant values that are used in event lobby related methods/classes. 
    /// </summary>
    public static class EventLobbySettings
    {
        public const string DefaultMarqueeButton = "Enter";                 // Default Button Text for Marqueetiles.
        public const string TimerDescPrefix = "ENDS IN ";                   // Default Title Text for Marqueetiles.
        /// <summary>
        /// Regular event tiles are laid out two per row.
        /// </summary>
        public const int EventTilesPerRow = 2;                              // Default for setting regular tiles on grid.
        public const float DefaultMarqueeTime = 5f;                         // Default for how long slides receive focus if no duration is specified.
        /// <summary>
        /// Type values that mark a tile as an event tile or a world tour tile.
        /// </summary>
        public const string EventTileTypeKey = "wof_event";
        public const string EventTileTypeWorldTour = "worldtour";

        /// <summary>
        /// Constants for Fast Play
        /// </summary>
        public const string FastPlayTimeStampFormat = "{0}    {1}";      // 03/01/2016    03:08 PM Just in case we need to customize the timestamp here.
        public const string FastPlayRankFormat = "Rank {0}/{1}";
        /// <summary>
        /// Key used to find the tournament tier.
        /// </summary>
        public const string FastPlayTournamentKeyword = "tierId";
        public const string FacebookLoginRewardMessage = "Login with Facebook to earn {0} to use towards tournaments!";
        public const string FastPlayResultsTitle = "Fast Play Results";
    }
}
