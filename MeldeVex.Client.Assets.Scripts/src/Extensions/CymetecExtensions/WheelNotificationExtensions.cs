/*
 * Two predicates that test a WheelNotification's type against a fixed set using EqualsAny. The
 * state-update set (GameInvite, GameTurn) is a subset of the turn-based set, so a notification
 * that passes the second check also passes the first.
 */
namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    using MeldeVex.Client.Assets.Scripts.Services.Notifications;
    using MeldeVex.Common.Extensions;
    using MeldeVex.Common.Models.Notifications;

    public static class WheelNotificationExtensions
    {
        public static bool IsTurnBasedGameNotification(this WheelNotification notification)
        {
            return notification.NotificationType.EqualsAny(new[]
            {
                NotificationType.GameInvite,
                NotificationType.GameTurn,
                NotificationType.GameForfeit,
                NotificationType.ChallengeComplete
            });
        }

        /// <summary>
        /// Narrower than the turn-based check: GameForfeit and ChallengeComplete return false here.
        /// </summary>
        public static bool IsTurnBasedGameStateUpdate(this WheelNotification notification)
        {
            return notification.NotificationType.EqualsAny(new[]
            {
                NotificationType.GameInvite,
                NotificationType.GameTurn
            });
        }
    }
}
