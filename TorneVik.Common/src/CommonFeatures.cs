using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TorneVik.Common
{
    /// <summary>
    /// Static class that documents and references all feature names used by the
    /// service and the client.
    /// </summary>
    public static class CommonFeatures
    {
        /// <summary>
        /// For internal testing only. isToggleOn("TestingFeature") permits toggling by testing UI.
        /// </summary>
        public const string TestingFeature = "TestingFeature";

        /// <summary>
        /// Enables full functionality of the tournaments feature.
        /// </summary>
        public const string Tournaments = "Tournaments";

        /// <summary>
        /// When enabled, forces checking of the request signature.
        /// </summary>
        public const string RequestSigning = "RequestSigning";

        /// <summary>
        /// Enables leaderboards.
        /// </summary>
        public const string Leaderboards = "Leaderboards";

        /// <summary>
        /// Enables tournament standings.
        /// </summary>
        public const string TournamentStandings = "TournamentStandings";

        /// <summary>
        /// Enables phantom seek functionality behind QA toggle. Used by QA server tool
        /// to test the functionality for buddy match improvement.
        /// </summary>
        public const string PhantomGames = "PhantomGames";

        /// <summary>
        /// Phantom seeks end-of-turn suggestions
        /// </summary>
        public const string PhantomEndOfTurnSuggestions = "PhantomEndOfTurnSuggestions";

        /// <summary>
        /// Players will accumulate in-game Star Levels
        /// </summary>
        public const string StarLevels = "StarLevels";

        /// <summary>
        /// Achievements are inspected on the server.
        /// </summary>
        public const string ServerInspectedAchievements = "ServerInspectedAchievements";

        /// <summary>
        /// Enables in-game GameCenter challenges and friends
        /// </summary>
        public const string GameCenter = "GameCenter";

        /// <summary>
        /// Enables localization of strings
        /// </summary>
        public const string Localization = "Localization";

        /// <summary>
        /// Enables the ranked matchmaking functionality
        /// </summary>
        public const string RankedMatchMaking = "RankedMatchMaking";

        /// <summary>
        /// Enables the sit and go tourney functionality
        /// </summary>
        public const string SitAndGo = "SitAndGo";

        /// <summary>
        /// Enables promoted buddy functionality
        /// </summary>
        public const string PromotedBuddy = "PromotedBuddy";

        /// <summary>
        /// Enables the Match of the Day Daily Challenge functionality
        /// </summary>
        public const string MatchOfTheDay = "MatchOfTheDay";

        /// <summary>
        /// Always display user's display name rather than Facebook name
        /// </summary>
        public const string AlwaysShowDisplayName = "AlwaysShowDisplayName";

        /// <summary>
        /// Enables the RewardInbox features that allow buddies to send gifts to other buddies
        /// </summary>
        public const string RewardInbox = "RewardInbox";

        /// <summary>
        /// Enables the Community Event System (CES) that controls when a community event 
        /// happens and automate how community event data is reflected in the game (e.g. spawn buddies, award star levels, etc...)
        /// </summary>
        public const string CommunityEvents = "CommunityEvents";

        /// <summary>
        /// Enables the vanity frames feature
        /// </summary>
        public const string VanityFrames = "VanityFrames";

        /// <summary>
        /// Enables ranked play functionality
        /// </summary>
        public const string RankedPlay = "RankedPlay";

        /// <summary>
        /// Enables end game reward functionality
        /// </summary>
        public const string EndGameReward = "EndGameReward";

        /// <summary>
        /// Enables logic for gifting new users with coins for connecting Facebook to their account
        /// </summary>
        public const string FacebookConnectIncentive = "FacebookConnectIncentive";

        /// <summary>
        /// Enables newer version of ranked play that allows for progressive key acquisition
        /// </summary>
        public const string RankedPlayV2 = "RankedPlayV2";

        /// <summary>
        /// Enables the ability for admins to toggle player's availability to play games.
        /// </summary>
        public const string Presence = "Presence";

        /// <summary>
        /// Allows granting daily bonus achievement if no games were played.
        /// </summary>
        public const string DailyAchievementUpdate = "DailyAchievementUpdate";

        /// <summary>
        /// Enables recurring challenges mode
        /// </summary>
        public const string RecurringChallenges = "RecurringChallenges";

        /// <summary>
        /// Enables logic for gifting new users with coins for enabling push notifications
        /// </summary>
        public const string PushNotificationIncentive = "PushNotificationIncentive";

        /// <summary>
        /// Enables new dice UX functionality
        /// </summary>
        public const string DiceUXV5 = "DiceUXV5";

        /// <summary>
        /// Enables real-time services using pusher
        /// </summary>
        public const string Pusher = "Pusher";

        /// <summary>
        /// Enables the system to pass along client-specific and user-specific features and variables to leanplum.
        /// </summary>
        public const string ClientSuppliedLeanplumVariables = "ClientSuppliedLeanplumVariables";

        /// <summary>
        /// Enables the use of MessageIDs greater than zero in the SendingState
        /// </summary>
        public const string LongMessageIDs = "LongMessageIDs";

        /// <summary>
        /// Valid values for use in client-server feature negotiation.
        /// </summary>
        public static readonly ReadOnlyCollection<string> Features =
            new ReadOnlyCollection<string>(new List<string>
                                               {
                                                   TestingFeature, 
                                                   Tournaments,
                                                   RequestSigning,
                                                   Leaderboards,
                                                   TournamentStandings,
                                                   PhantomGames,
                                                   PhantomEndOfTurnSuggestions,
                                                   StarLevels,
                                                   ServerInspectedAchievements,
                                                   GameCenter,
                                                   Localization,
                                                   RankedMatchMaking,
                                                   SitAndGo,
                                                   PromotedBuddy,
                                                   MatchOfTheDay,
                                                   AlwaysShowDisplayName,
                                                   RewardInbox,
                                                   CommunityEvents,
                                                   VanityFrames,
                                                   RankedPlay,
                                                   EndGameReward,
                                                   FacebookConnectIncentive,
                                                   RankedPlayV2,
                                                   Presence,
                                                   DailyAchievementUpdate,
                                                   RecurringChallenges,
                                                   PushNotificationIncentive,
                                                   DiceUXV5,
                                                   Pusher,
                                                   ClientSuppliedLeanplumVariables,
                                                   LongMessageIDs
                                               });
    }
}
