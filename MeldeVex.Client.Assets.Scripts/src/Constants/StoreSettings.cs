/*
 * Holds store UI constants: tab and popup-outcome enums, button and price labels, crafting gacha
 * and marquee banner formats, and purchase-complete text. The only logic is in OutOfTicket. There
 * GetTitle and GetBody both call one private helper, which picks its text from how the refill
 * amount compares with the cap.
 */
using UnityEngine.UI;

namespace MeldeVex.Client.Assets.Scripts.Constants
{
    public static class StoreSettings
    {
        public enum StoreTabCategory
        {
            Diamonds,
            Gachas
        }

        /// <summary>
        /// The three outcomes of the popup shown when an item runs out: cancel, go to the store or
        /// buy directly.
        /// </summary>
        public enum OutOfItemPopupContext
        {
            Cancel,
            GoToStore,
            DirectBuy
        }

        public static class PriceLabel
        {
            public const string Free = "FREE";
        }

        public static class OutOfTicket
        {
            public const string RefillActivityIndicatorText = "Refilling Your Tickets";
            public const string CheckTicketActivityIndicatorText = "Checking Your Tickets";
            public const string AlertButtonLabel = "OK";

            /// <summary>
            /// The refill indicator's close delay, kept as a float.
            /// </summary>
            public const float AutoCloseDelay = 1f;

            public static string GetTitle(int refillAmount, int cap)
            {
                return GetTextBasedOnRefillAmount(refillAmount, cap, isTitle: true);
            }

            public static string GetBody(int refillAmount, int cap)
            {
                return GetTextBasedOnRefillAmount(refillAmount, cap);
            }

            /// <summary>
            /// The checks run in order, so a zero refill wins even when cap is also 0. With cap 5:
            /// refill 0 gives "TICKETS FULL!", refill 5 gives "OUT OF TICKETS!", and refill 2 gives
            /// "GET MORE TICKETS". The body text follows the same three cases.
            /// </summary>
            private static string GetTextBasedOnRefillAmount(int refillAmount, int cap, bool isTitle = false)
            {
                if (refillAmount == 0)
                {
                    return isTitle ? "TICKETS FULL!" : "Your Tickets are full.";
                }
                if (refillAmount == cap)
                {
                    return isTitle ? "OUT OF TICKETS!" : "Refill your Tickets now.";
                }

                return isTitle ? "GET MORE TICKETS" : "You have enough Tickets.";
            }

        }

        public static class BuyButton
        {
            public const string Buy = "Buy";
            public const string Watch = "Watch";
        }

        public static class CraftingGacha
        {
            public const string TimerFormatString = "{0} {1}";
            /// <summary>
            /// Quantity 3 and price "50" give "x3 50".
            /// </summary>
            public const string ItemQuantityAndPriceFormatString = "x{0} {1}";
            public const string DefaultFooterText = "Limited time!";
        }

        public static class Marquee
        {
            public const float DefaultTime = 30f;

            public static class Banner
            {
                public const string FrameBuff = "Exclusive VIP Frame";
                /// <summary>
                /// The {0} placeholders here are filled through string.Format. CommonBuffFormat
                /// joins two values with a space.
                /// </summary>
                public const string CashBuff = "{0} cash";
                public const string TicketCapBuff = "Increase Max Tickets by {0}";
                public const string NoAdsBuff = "No More Ads";
                public const string CommonBuffFormat = "{0} {1}";
            }
        }

        public static class IncentivizedItem
        {
            public const string IncentivizedItemKey = "IncentivizedItemKey";

            /// <summary>
            /// Equals bool.TrueString, so it matches true.ToString().
            /// </summary>
            public const string True = "True";
        }

        public static class PurchaseComplete
        {
            public const string Title = "Success!";
            public const string Body = "Your purchase is complete! Enjoy!";
            public const string Button = "OK!";
        }
    }
}
