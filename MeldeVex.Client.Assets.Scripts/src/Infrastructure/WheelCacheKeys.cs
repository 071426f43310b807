/*
 * Central table of cache keys, each a shared static readonly CacheKey built from a name string and
 * an integer. Top-level fields cover inventory, store, social, stats, location, tournament and
 * world-tour data, plus several shown-or-seen flags. Three nested classes group social-challenge,
 * subscription and social-suite keys. Code that uses a field gets the string it was built with, so
 * renaming a field leaves that string unchanged.
 */
using TorneVik.Client.Services;

namespace MeldeVex.Client.Assets.Scripts.Infrastructure
{
    /// <summary>
    /// Static fields are created once when the class is initialized and are shared by every user.
    /// Readonly stops any field from being reassigned.
    /// </summary>
    public static class WheelCacheKeys
    {
        /// <summary>
        /// Like every field here whose name ends in Key, its string drops that suffix. Inventory is
        /// one of the keys built with 2 rather than 1; the others are UnownedVanityFrames, Rewards,
        /// LocalOldOwnedVanityFrames, FacebookFriends, BuddyList, and GameListItems and
        /// UnreadMessageCounts in SocialChallenges.
        /// </summary>
        public static readonly CacheKey InventoryKey = new CacheKey("Inventory", 2);
        public static readonly CacheKey AllCommoditiesKey = new CacheKey("AllCommodities", 1);
        /// <summary>
        /// Here the string ends in Count where the field name has Key.
        /// </summary>
        public static readonly CacheKey UnseenCollectiblesKey = new CacheKey("UnseenCollectiblesCount", 1);
        public static readonly CacheKey UnownedVanityFramesKey = new CacheKey("UnownedVanityFrames", 2);
        public static readonly CacheKey Rewards = new CacheKey("Rewards", 2);
        public static readonly CacheKey LocalOldOwnedVanityFramesKey = new CacheKey("LocalOldOwnedVanityFrames", 2);        
        public static readonly CacheKey BuffInventoryKey = new CacheKey("BuffInventory", 1);
        public static readonly CacheKey BuffsManifestKey = new CacheKey("BuffsManifest", 1);
        public static readonly CacheKey AchievementKey = new CacheKey("Achievement", 1);
        /// <summary>
        /// Store is the only key in the table built with 3.
        /// </summary>
        public static readonly CacheKey Store = new CacheKey("Store", 3);
        public static readonly CacheKey StoreMapping = new CacheKey("StoreMapping", 1);
        public static readonly CacheKey PendingTransactions = new CacheKey("PendingTransactions", 1);
        public static readonly CacheKey FacebookFriends = new CacheKey("FacebookFriends", 2);
        public static readonly CacheKey FacebookAccessToken = new CacheKey("FacebookAccessToken", 1);
        public static readonly CacheKey BuddyList = new CacheKey("BuddyList", 2);
        public static readonly CacheKey BlockList = new CacheKey("BlockList", 1);
        public static readonly CacheKey Notifications = new CacheKey("Notifications", 1);
        public static readonly CacheKey Tutorial = new CacheKey("Tutorial", 1);
        public static readonly CacheKey AppLaunchedData = new CacheKey("AppLaunchedData", 1);
        public static readonly CacheKey TodaysPuzzleKey = new CacheKey("TodaysPuzzle", 1);
        public static readonly CacheKey WinStreakRewardsKey = new CacheKey("WinStreakRewards", 1);
        public static readonly CacheKey PlayerProfile = new CacheKey("PlayerProfile", 1);
        public static readonly CacheKey EditNamePopupShowedTimes = new CacheKey("EditNamePopupShowedTimes", 1);
        public static readonly CacheKey UserStats = new CacheKey("UserStats", 1);
        public static readonly CacheKey DailyUserStats = new CacheKey("DailyUserStats", 1);
        public static readonly CacheKey DLCManifest = new CacheKey("DLCManifest", 1);
        public static readonly CacheKey Locations = new CacheKey("Locations", 1);
        public static readonly CacheKey SpecialLocations = new CacheKey("SpecialLocations", 1);
        public static readonly CacheKey DebugLocations = new CacheKey("DebugLocations", 1);
        public static readonly CacheKey Configuration = new CacheKey("Configuration", 1);
        public static readonly CacheKey WorldTourLeaderboardsPopupShowTriggerModel = new CacheKey("WorldTourLeaderboardsPopupShowTriggerModel", 1);
        public static readonly CacheKey WorldTourLeaderboardsLeagueBadgeImage = new CacheKey("WorldTourLeaderboardsLeagueBadgeImage", 1);
        public static readonly CacheKey WorldTourLeaderboardsPlayerDataModel = new CacheKey("WorldTourLeaderboardsPlayerDataModel", 1);
        public static readonly CacheKey SpecialDestinationPopupTriggerModel = new CacheKey("SpecialDestinationPopupTriggerModel", 1);
        public static readonly CacheKey ShownOTO = new CacheKey("ShownOTO", 1);
        public static readonly CacheKey ShownStarterPacks = new CacheKey("ShownStarterPacks", 1);
        public static readonly CacheKey UnlockedPrizePlans = new CacheKey("UnlockedPrizePlans", 1);
        public static readonly CacheKey ShownPrizePlans = new CacheKey("ShownPrizePlans", 1);
        public static readonly CacheKey LastWinStreaksAnalyticsInfo = new CacheKey("LastWinStreaksAnalyticsInfo", 1);
        public static readonly CacheKey ShownRedeemablePrizePlansRecipes = new CacheKey("ShownRedeemablePrizePlansRecipes", 1);
        public static readonly CacheKey ShownSubscriptionOffers = new CacheKey("ShownSubscriptionOffers", 1);
        /// <summary>
        /// The tournament keys in this block are all built with 1.
        /// </summary>
        public static readonly CacheKey TournamentHeaders = new CacheKey("TournamentHeaders", 1);
        public static readonly CacheKey Tournaments = new CacheKey("Tournaments", 1);
        public static readonly CacheKey PendingTournamentResults = new CacheKey("PendingTournamentResults", 1);
        public static readonly CacheKey Leaderboards = new CacheKey("Leaderboards", 1);
        public static readonly CacheKey BuddiesLeaderboard = new CacheKey("BuddiesLeaderboard", 1);
        public static readonly CacheKey TournamentStandings = new CacheKey("TournamentStandings", 1);
        public static readonly CacheKey CurrentTournamentSeasons = new CacheKey("CurrentTournamentSeasons", 1);
        public static readonly CacheKey UserTournamentLeagueProgress = new CacheKey("UserTournamentLeagueProgress", 1);
        public static readonly CacheKey TournamentSeasonLeaderboards = new CacheKey("TournamentSeasonLeaderboards", 1);
        /// <summary>
        /// The string capitalizes it as "UnClaimed" while the field name uses "Unclaimed". The
        /// string, not the field name, is what CacheKey receives.
        /// </summary>
        public static readonly CacheKey TournamentUnclaimedPrizes = new CacheKey("TournamentUnClaimedPrizes", 1);
        public static readonly CacheKey TournamentHeadersRefreshDue = new CacheKey("TournamentHeadersRefreshDue", 1);
        public static readonly CacheKey EventLobbyLocalInfo = new CacheKey("EventLobbyLocalInfo", 1);
        public static readonly CacheKey FirstPuzzleShareShow = new CacheKey("FirstPuzzleShareShow", 1);
        public static readonly CacheKey BotServiceLocalInfo = new CacheKey("BotServiceLocalInfo", 1);
        public static readonly CacheKey PassportOrLevelRequiredAlertShowed = new CacheKey("PassportOrLevelRequiredAlertShowed", 1);
        public static readonly CacheKey PuzzleShareViewedPendingPuzzlesList = new CacheKey("PuzzleShareViewedPendingPuzzlesList", 1);
        public static readonly CacheKey AdsLocalInfo = new CacheKey("AdsLocalInfo", 1);

        /// <summary>
        /// The nested classes only group related keys. They are not static, but their fields are,
        /// and a nested type's static fields are initialized separately from the outer class's.
        /// </summary>
        public class SocialChallenges
        {
            /// <summary>
            /// GameListItemsOld and GameListItems share the name "GameListItems" and differ only in
            /// the integer, 1 versus 2. This is the only name used twice in the table.
            /// </summary>
            public static readonly CacheKey GameListItemsOld = new CacheKey("GameListItems", 1);
            public static readonly CacheKey GameListItems = new CacheKey("GameListItems", 2);
            public static readonly CacheKey UnreadMessageCounts = new CacheKey("UnreadMessageCounts", 2);
            public static readonly CacheKey Players = new CacheKey("Players", 1);
            public static readonly CacheKey PhantomPlayers = new CacheKey("PhantomPlayers", 1);
            public static readonly CacheKey YourTurnAcknowledgedGameIds = new CacheKey("YourTurnAcknowledgedGameIds", 1);
            public static readonly CacheKey TutorialFakePlayerId = new CacheKey("TutorialFakePlayerId", 1);
            public static readonly CacheKey CurrentSocialGame = new CacheKey("CurrentSocialGame", 1);
            public static readonly CacheKey SuggestedUsers = new CacheKey("SuggestedUsers", 1);
            /// <summary>
            /// The string ends in State, which the field name omits.
            /// </summary>
            public static readonly CacheKey LocalPlayerLastChangedRank = new CacheKey("LocalPlayerLastChangedRankState", 1);
            public static readonly CacheKey SocialSuiteFriendAnalyticsInfo = new CacheKey("SocialSuiteFriendAnalyticsInfo", 1);
        }

        /// <summary>
        /// Both subscription keys are built with 1.
        /// </summary>
        public class Subscriptions
        {
            public static readonly CacheKey SubscriptionsManifest = new CacheKey("SubscriptionsManifest", 1);
            public static readonly CacheKey UserSubscriptions = new CacheKey("UserSubscriptions", 1);            
        }

        public class SocialSuite
        {
            /// <summary>
            /// The string has a WB prefix that the field name lacks.
            /// </summary>
            public static readonly CacheKey FriendsList = new CacheKey("WBFriendsList", 1);
            public static readonly CacheKey InboxPromoConfigs = new CacheKey("InboxPromoConfigs", 1);
        }
    }
}
