using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    /// <summary>
    /// Consolidated handling of Notification Badges
    /// </summary>
    public static class NotificationBadgeHelper
    {
        /// <summary>
        /// For the given count, returns null if the count is zero, or a count string that has a value cap,
        /// so counts greater than 9 don't blow out the badge size.
        /// </summary>
        /// <param name="count">The number of notifications</param>
        /// <returns>Appropriately formatted string representing the badge value</returns>
        public static string GetCappedNotificationBadgeString(int count)
        {
            // Zero gives null so no badge text is shown; other counts, including negatives, go
            // through ToStringWithCap with a cap of 9.
            return count == 0 ? null : count.ToStringWithCap(cap: 9);
        }

    }   // class NotificationBadgeHelper

}    // namespace MeldeVex.Client.Assets.Scripts.Utilities 
