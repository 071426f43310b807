/*
 * Sorts StartContext values into categories (promoted, phantom, random, tournament, bot challenge)
 * through switch lookups. Each method returns true only for its listed cases and false for any
 * other enum value. No case name appears in more than one method, so the category sets are
 * disjoint as written.
 */
namespace TorneVik.Common
{
    public static class StartContextExtensions
    {
        /// <summary>
        /// Five contexts count as promoted: PromotedBuddy and MatchOfTheDay, their
        /// MainLobbyStartGames variants, and EotoMotd.
        /// </summary>
        public static bool IsPromoted(this StartContext context)
        {
            switch (context)
            {
                case StartContext.PromotedBuddy:
                case StartContext.MatchOfTheDay:
                case StartContext.MainLobbyStartGamesMotd:
                case StartContext.MainLobbyStartGamesPromotedBuddy:
                case StartContext.EotoMotd:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Seven phantom contexts: the two base ones plus the Facebook phantom variant for each
        /// entry point.
        /// </summary>
        public static bool IsPhantom(this StartContext context)
        {
            switch (context)
            {
                case StartContext.PhantomFacebookFriend:
                case StartContext.PhantomNUXGame:
                case StartContext.EotoNewGamePhantomFacebook:
                case StartContext.OverflowMenuNewGamePhantomFacebook:
                case StartContext.MainLobbyNewGamePhantomFacebook:
                case StartContext.MainLobbyStartGamesPhantomFacebook:
                case StartContext.FriendsNewGamePhantomFacebook:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Random matchmaking and its three MatchMe entry points.
        /// </summary>
        public static bool IsRandom(this StartContext context)
        {
            switch (context)
            {
                case StartContext.Random:
                case StartContext.EotoNewGameMatchMe:
                case StartContext.OverflowMenuNewGameMatchMe:
                case StartContext.MainLobbyNewGameMatchMe:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Fifteen tournament contexts, covering standings, leaderboards, menus, takeovers, promos,
        /// entry, reentry and event-lobby entry points.
        /// </summary>
        public static bool IsTournament(this StartContext context)
        {
            switch (context)
            {
                case StartContext.TournamentStandings:
                case StartContext.TournamentLeaderboards:
                case StartContext.TournamentNewGameMenu:
                case StartContext.TournamentTakeover:
                case StartContext.TournamentTakeoverMoreInfo:
                case StartContext.TournamentPostGame:
                case StartContext.TournamentDeepLink:
                case StartContext.TournamentMainMenu:
                case StartContext.TournamentAfterTurn:
                case StartContext.TournamentPromo:
                case StartContext.TournamentIncentivizedEntry:
                case StartContext.TournamentReentry:
                case StartContext.TournamentConcurrentList:
                case StartContext.TournamentEventLobby:
                case StartContext.TournamentEventLobbyDetails:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// A switch with a single case, equivalent to comparing against BotChallengeRequested.
        /// </summary>
        public static bool IsBotChallengeRequested(this StartContext context)
        {
            switch (context)
            {
                case StartContext.BotChallengeRequested:
                    return true;
            }

            return false;
        }
    }
}
