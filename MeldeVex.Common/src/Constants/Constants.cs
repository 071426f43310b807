/*
 * Groups shared game constants into nested classes by area: naming defaults, show costs, sentinel
 * user ids, timing, notification settings, a licensing key and buff category names. Nearly all
 * members are compile-time constants. CommonLibraryClientVersion is the exception: it is a static
 * field built once when the class is initialised. BuffCategories inherits the TorneVik base
 * category class, so lookups through it reach both the base names and the ones added here.
 */
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Commodity;
using MeldeVex.Common.Models.Inventory;
using MeldeVex.Common.Models.Stats;
using MeldeVex.Common.Net45Ports;
using TorneVik.Common;

namespace MeldeVex.Common.Constants
{
    public static class Constants
    {
        public static class General
        {
            public const string DefaultPlayerName = "You";

            /// <summary>
            /// A mutable static field rather than a const, because a ClientVersion object cannot be
            /// a compile-time constant. It holds 1.1.0.
            /// </summary>
            public static ClientVersion CommonLibraryClientVersion = new ClientVersion(1, 1, 0);
        }

        public const string DefaultDisplayName = "Guest";

        public static class Show
        {
            public const int BuyVowelCost = 250;
        }

        public static class UserConstants
        {
            /// <summary>
            /// Both ids are negative, marking special placeholder users rather than stored
            /// accounts.
            /// </summary>
            public const int SearchingUserId = -1;
            public const int PhantomUserId = -3;
        }
        public static class GameSettings
        {
            /// <summary>
            /// Given in seconds as a float, so 0.8 means eight tenths of a second.
            /// </summary>
            public const float TossUpRevealSeconds = .8f;
        }

        public static class Notifications
        {
            /// <summary>
            /// BlackoutBegin is larger than BlackoutEnd, so a window running from 22 to 8 wraps
            /// past the maximum value and back to the start.
            /// </summary>
            public const int BlackoutBegin = 22;
            public const int BlackoutEnd = 8;

            public const int NotificationPermissionSeperation = 60; // shows
            public const int ShowsBetweenPermissionPrompt = 5;

            public const string NotificationPermissionView = "NotificationPermissionView";
            public const string NotificationsContextPath = "Contexts/NotificationsContextView";
            public const string AndroidNotificationTitle = "MeldeVex";
        }

        public static class LicenseKey
        {
            public const string GooglePublicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
        }

        /// <summary>
        /// Not static, because a static class cannot inherit. Inheriting lets callers write
        /// BuffCategories.X for both the inherited names and the added ones.
        /// </summary>
        public class BuffCategories : TorneVik.Common.Constants.Constants.BuffCategories
        {
            public const string TurnTimeBonus = "TurnTimeBonus";
            public const string H2HCashBonus = "H2HCashBonus";
            public const string QuickSolveBonus = "QuickSolveBonus";
            public const string WedgeProtection = "WedgeProtection";
            public const string WedgePrizeSticker = "WedgePrizeSticker";
            public const string WedgeCashValue = "WedgeCashValue";
            public const string GiftboxPartIncrease = "GiftboxPartIncrease";
            public const string RechargeModifier = "RechargeModifier";
            public const string PeriodicCommoditiesGrant = "PeriodicCommoditiesGrant";
            public const string StoreExtraCredit = "StoreExtraCredit";
            public const string LuckyCoin = "LuckyCoin";
        }
    }
}
