/*
 * Notification kinds as protobuf enum values, grouped by hundreds: general, games, messages and
 * gifts, friend activity, promos, tournaments, sit-and-go, admin, then leagues.
 */
namespace MeldeVex.Common.Models.Notifications
{
    using ProtoBuf;

    [ProtoContract]
    public enum NotificationType
    {
        /// <summary>
        /// TicketRefill is 0, the C# default, so an unset type reads as TicketRefill.
        /// </summary>
        [ProtoEnum]
        TicketRefill = 0,
        [ProtoEnum]
        TodaysPuzzle = 1,
        [ProtoEnum]
        Other = 2,
        [ProtoEnum]
        GameTurn = 100,
        [ProtoEnum]
        GameInvite = 101,
        [ProtoEnum]
        GameForfeit = 102,
        [ProtoEnum]
        GameNudge = 103,
        [ProtoEnum]
        GameExpiring = 104,
        [ProtoEnum]
        ChallengeComplete = 105,
        [ProtoEnum]
        MessageNew = 200,
        [ProtoEnum]
        FriendRequestReceived = 201,
        [ProtoEnum]
        FriendRequestAccepted = 202,
        /// <summary>
        /// Added in version 3.12, part of the Gifting Feature
        /// </summary>
        [ProtoEnum]
        GiftReceived= 203,
        /// <summary>
        /// Added in version 3.12, part of the Gifting Feature
        /// </summary>
        [ProtoEnum]
        GiftRequestReceived = 204,
        /// <summary>
        /// Inbox kinds continue the 200 block after the gifting values, at 205 to 207.
        /// </summary>
        [ProtoEnum]
        InboxNewMessage = 205,
        [ProtoEnum]
        InboxNewRewards = 206,
        [ProtoEnum]
        InboxMessageExpiring = 207,
        [ProtoEnum]
        FriendJoin = 300,
        [ProtoEnum]
        FriendWin = 301,
        [ProtoEnum]
        FriendGameStart = 302,
        /// <summary>
        /// PuzzleShare sits at 310, apart from the 300 to 302 friend values.
        /// </summary>
        [ProtoEnum]
        PuzzleShare = 310,
        [ProtoEnum]
        Promo = 400,
        [ProtoEnum]
        PromoMessage = 401,
        [ProtoEnum]
        PromoReferralReward = 402,
        [ProtoEnum]
        PassportExpiringStarted = 403,
        [ProtoEnum]
        Tournament = 500,
        [ProtoEnum]
        TournamentInvite = 501,
        [ProtoEnum]
        TournamentPremiumInvite = 502,
        [ProtoEnum]
        TournamentWin = 503,
        [ProtoEnum]
        TournamentWarn = 504,
		/// <summary>
		/// SitAndGoResults alone uses the 600 block.
		/// </summary>
		[ProtoEnum]
		SitAndGoResults = 600,
        /// <summary>
        /// Admin and account kinds use 1000 to 1003; LeagueUpdate alone takes 2000.
        /// </summary>
        [ProtoEnum]
        AdminBroadcast = 1000,
        [ProtoEnum]
        AdminMaintenance = 1001,
        [ProtoEnum]
        AdminTest = 1002,
        [ProtoEnum]
        AccountWasReset = 1003,

        [ProtoEnum]
        LeagueUpdate = 2000
    }
}
