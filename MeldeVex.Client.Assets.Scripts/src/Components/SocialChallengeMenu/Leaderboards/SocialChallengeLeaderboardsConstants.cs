namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards
{
    /// <summary>
    /// Static class containing all constants related to the Social Challenge Leaderboards
    /// </summary>
    public static class SocialChallengeLeaderboardsConstants
    {
        /// <summary>
        /// Constants related to the Social Challenge Leaderboard Page
        /// </summary>
        public static class LeaderboardsPage
        {
            /// <summary>
            /// These values are localization keys for the page headings, not text shown as written.
            /// </summary>
            public const string Title = "title_leaderboard";
            public const string Global = "global_leaderboard";
            public const string Friends = "friends_leaderboard";
        }

        public static class LeaderboardsService
        {
            /// <summary>
            /// Keys for the leaderboard dictionary. They must match the keys the service fills in,
            /// or lookups find nothing.
            /// </summary>
            public const string LeaderboardDictKeyForTitle = "title";
            public const string LeaderboardDictKeyForGlobal = "global";
            public const string LeaderboardDictKeyForFriends = "friends";

            /// <summary>
            /// Name of the suffix of the game object display player default position (without ranking) in a page.
            /// Since it is a child of the PlayerRankedGameObject, we use the following suffix to distinguish them
            /// </summary>
            public const string PlayerRankedGameObjectSuffix = "Player";

            /// <summary>
            /// Name of the suffix of the game object display the Load More Ranked button
            /// </summary>
            public const string LoadMoreRankedButtonGameObjectSuffix = "LoadMore";
        }

        /// <summary>
        /// Constants related to the Social Challenge Leaderboard UI
        /// </summary>
        public static class LeaderboardsUI
        {
            /// <summary>
            /// Prefab and sprite names are looked up as strings, so renaming an asset breaks the
            /// lookup without any build error.
            /// </summary>
            public const string FriendScrollViewPrefabName = "SocialChallengeLeaderboardsFriendsScrollView";
            public const string GlowSpriteName = "panel_list_sml_highlighted";

            /// <summary>
            /// Must be kept up to date with prefab players_list_item_timer. Uses "ToPrettyString"
            /// There's a ignore rule about showing hours and seconds, so they are set to zero
            /// </summary>
            public const string TimerZeroDateTimeString = "00:00:00";
        }
    }
}
