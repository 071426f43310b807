/*
 * Holds transaction-type strings for analytics; the first six are constants, the rest are static
 * fields, and several distinct fields share one value.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.Analytics
{
    public static class GameTransactionType
    {
        public const string GiftBox = "GiftBox";

        public const string UpdateEmail = "UpdateEmail";

        public const string CraftToken = "CraftToken";

        public const string CraftUpgrade = "CraftUpgrade";

        /// <summary>
        /// The stored value is "Gift", not the field name.
        /// </summary>
        public const string InboxGift = "Gift";

        public const string CraftingGachaPurchase = "CraftingGacha";

        /// <summary>
        /// From here on the fields are static, not const, so they can't be switch case labels and
        /// can be reassigned at run time.
        /// </summary>
        public static string InitialBalance = "InitialBalance";

        public static string SoftCurrencyPurchase = "SoftCurrencyPurchase";

        public static string TicketsPurchase = "TicketsPurchase";

        public static string IAPPurchase = "IAP";

        public static string IncentVideo = "IncentVideo";

        public static string VanityFramePurchase = "VanityFrames";

        /// <summary>
        /// This and the social challenge and three tournament start fields all hold "ShowStart", so
        /// the value alone doesn't tell which mode began.
        /// </summary>
        public static string StartWorldTourShow = "ShowStart";

        /// <summary>
        /// Shares "ShowEnd" with SocialChallengeShowComplete.
        /// </summary>
        public static string WorldTourShowComplete = "ShowEnd";

        public static string StartSocialChallenge = "ShowStart";

        public static string SocialChallengeShowComplete = "ShowEnd";

        public static string StartDailyTournament = "ShowStart";

        public static string StartPremiumTournament = "ShowStart";

        public static string StartFastTournament = "ShowStart";

        public static string EnterPremiumTournament = "EnterPremiumTournament";

        public static string TournamentObjective = "TournamentObjective";

        /// <summary>
        /// Holds "EventEnd", unrelated to the field name.
        /// </summary>
        public static string TournamentRank = "EventEnd";

        public static string BonusRoundAccess = "BonusRoundAccess";

        public static string BonusRoundReplay = "BonusRoundReplay";

        public static string LevelUp = "LevelUp";

        public static string FacebookConnect = "FacebookConnect";

        public static string FriendGift = "FriendGift";

        /// <summary>
        /// Distinct from IncentVideo: the two fields hold different strings despite similar names.
        /// </summary>
        public static string IncentivizedVideo = "IncentivizedVideo";

        public static string CollectionRedeem = "CollectionRedeem";

        public static string AchievementClaim = "AchievementClaim";

        public static string VanityFrameCollect = "VanityFrameCollect";

        public static string WorldTourSeasonEnd = "WorldTourSeasonEnd";

        public static string LiveEventResult = "LiveEventResult";

        public static string IncentFacebookInvite = "IncentFacebookInvite";
    }
}
