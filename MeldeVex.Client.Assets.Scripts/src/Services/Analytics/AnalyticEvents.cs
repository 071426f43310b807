/*
 * Holds event-name strings for analytics; the stored value often differs from the field name in
 * wording and casing, so always use the value, not the name.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.Analytics
{
    public static class AnalyticEvents
    {
        public const string WheelSpun = "MainWheelSpun";
        public const string LetterSelected = "LetterSelected";
        public const string ShowStart = "ShowStart";
        public const string ShowEnd = "ShowEnd";
        public const string ShowEndError = "ShowEndError";
        public const string RoundEnd = "RoundEnd";
        /// <summary>
        /// The string for a category change is "puzzlechange", unrelated to the field's name.
        /// </summary>
        public const string CategoryChanged = "puzzlechange";
        public const string NotificationRegistrationPrompted = "NotificationRegistrationPrompted";

        /// <summary>
        /// Values mix PascalCase and snake_case, so the casing of the name says nothing about the
        /// casing of the string.
        /// </summary>
        public const string ClientCrash = "client_crash";

        public const string MainTournamentHubEntry = "MainTournamentHubEntry";

        public const string TournamentHubEntry = "TournamentHubEntry";

        public const string TournamentLeaderboardShow = "TournamentLeaderboardShow";

        public const string TournamentObjectiveComplete = "TournamentObjectiveComplete";

        public const string SocialChallengeMenuOpen = "SocialChallengeOpen";

        /// <summary>
        /// Shares the value "ToastClose" with AchievementChallengeToastClose, so the two events
        /// carry the same name and can't be told apart by it.
        /// </summary>
        public const string SocialChallengeToastClose = "ToastClose";

        public const string SocialChallengeNudge = "SocialChallengeNudge";

        public const string SocialChallengeRankChange = "SocialRankChange";

        public const string ChatOpen = "chat_open";

        public const string ChatMessage = "ChatMessage";

        public const string AchievementMenuOpen = "AchievementMenuOpen";

        public const string AchievementClaimed = "AchievementClaimed";

        public const string OutOfItemPopup = "OutOfItemPopup";

        public const string HintsPurchase = "HintsPurchase";

        public const string HintUse = "hint_use";

        public const string ChangeFrame = "ChangeFrame";

        /// <summary>
        /// The avatar change is sent as "change_photo".
        /// </summary>
        public const string ChangeAvatar = "change_photo";

        public const string IncentAd = "IncentAd";

        public const string OfferWallAd = "OfferWallAd";

        public const string OpenPlayerProfile = "OpenPlayerProfile";

        public const string LiveEventHub = "LiveEventHub";

        /// <summary>
        /// Opening the store is sent as "store_shown".
        /// </summary>
        public const string OpenStore = "store_shown";

        public const string PaymentInitiated = "payment_initiated";

        public const string PuzzleShare = "puzzleshare";

        public const string AppPerformance = "AppPerformance";

        public const string GiftBox = "GiftBox";

        public const string NetworkError = "NetworkError";

        public const string NetworkRetry = "NetworkRetry";

        public const string Collection = "collection";

        public const string AppAlert = "app_alert";

        public const string PuzzleVote = "PuzzleVote";

        public const string UpdateEmail = "update_email";

        /// <summary>
        /// Same string as SocialChallengeToastClose; distinguishing the two needs some other field.
        /// </summary>
        public const string AchievementChallengeToastClose = "ToastClose";

        public const string ViewCollection = "view_collection";

        public const string GiftboxPurchaseView = "giftbox_purchase_view";

        public const string StarterPackPopup = "starter_pack_popup";

        public const string SocialPageOpen = "social_page";

        public const string FriendSearch = "friend_search";

        public const string FriendList = "friend_list";

        public const string InboxOpen = "inbox";

        public const string GiftClaim = "gift_claim";

        public const string Gifting = "giftbox_gifting";

        public const string CraftingGachaStore = "gacha_store";

        public const string Subscription = "subscription";

        /// <summary>
        /// Declared static rather than const, so unlike the fields above it is not a compile-time
        /// constant: it can't be a switch case label or attribute argument, and it can be
        /// reassigned at run time.
        /// </summary>
        public static string CraftingScreen = "crafting_screen";
    }
}
