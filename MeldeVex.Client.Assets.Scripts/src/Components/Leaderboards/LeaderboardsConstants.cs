/*
 * Gathers the leaderboard screen's tab labels, its title and message strings, and its tab enums.
 * The subtype and view-option arrays list labels in display order and are built from the string
 * constants declared beside them.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Leaderboards
{
    public static class LeaderboardsConstants
    {
        public static class LeaderboardsUI
        {
            /// <summary>
            /// These arrays may refer to the const fields declared below them, because consts are
            /// compile-time values and are available during static initialisation.
            /// </summary>
            public static string[] WorldTourSubtypeNames   = new string[]{ TabSubtypeMyLeague, TabSubtypeAllPlayers, TabSubtypeMyFriends };
            public static string[] HeadToHeadSubtypeNames  = new string[]{ TabSubtypeMyTitle, TabSubtypeAllPlayers, TabSubtypeMyFriends };
            public static string[] TabViewOptionNames      = new string[]{ TabViewOptionMyScore, TabViewOptionTopScores };
            public static string[] TabViewOptionNamesWithGoal = new string[]{ TabViewOptionMyScore, TabViewOptionTopScores, TabViewOptionMyGoal };

            public const string TabSubtypeMyLeague      = "MY LEAGUE";
            public const string TabSubtypeMyTitle       = "MY TITLE";

            public const string TabSubtypeAllPlayers    = "ALL PLAYERS";
            public const string TabSubtypeMyFriends     = "MY FRIENDS";

            public const string TabViewOptionMyGoal     = "MY GOAL";
            public const string TabViewOptionMyScore    = "MY SCORE";
            public const string TabViewOptionTopScores  = "TOP SCORES";

            /// <summary>
            /// Strings containing {0} are format patterns that need one argument, for example
            /// String.Format(LeagueTitle, "GOLD") gives "GOLD LEAGUE".
            /// </summary>
            public const string WorldTourLeagueScrollFrameTitle = "{0} League Standings";
            public const string WorldTourScrollFrameTitle = "Championship Standings";
            public const string RankTitleScrollFrameTitle = "{0} Standings";
            public const string HeadToHeadScrollFrameTitle = "Head To Head Standings";

            public const string LeagueTitle = "{0} LEAGUE";
            public const string MyGoalTitle = "Finish in the top {0} to be promoted";

            /// <summary>
            /// Shown by LeaderboardsTabViewController on the placeholder tab when the matching
            /// leaderboard is not allowed.
            /// </summary>
            public const string ThereIsNoChampionship = "Sorry, there is no Championship running right now.";
            public const string ThereIsNoHeadToHead = "Sorry, Head To Head is not available now.";

            public const string ChampionshipIsUpdating = "The Championship is currently being updated. Please check back soon.";

        }

        /// <summary>
        /// LeaderboardsTabViewController casts these values to int and uses them as tab indexes.
        /// WheelChampionship is 0 and HeadToHead is 1, which must match the order in which it adds
        /// the tabs.
        /// </summary>
        public enum LeaderboardsTabCategory
        {
            WheelChampionship,
            HeadToHead
        }

        /// <summary>
        /// Values follow the same order as TabViewOptionNamesWithGoal: MyScore 0, TopScores 1,
        /// MyGoal 2.
        /// </summary>
        public enum LeaderboardsTabViewOption
        {
            MyScore,
            TopScores,
            MyGoal
        }
    }
}
