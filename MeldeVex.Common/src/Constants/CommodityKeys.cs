/*
 * Gathers the string keys that identify commodities, with nested groups for category names, price
 * denominations and gift box names. Several keys differ from their constant names, so code that
 * reads the stored string must match the string: Dollars is "Coins", Tickets is "Energy" and XP is
 * "Stars". Keys ending in a dot come before a name to form a full key, as the two full keys shown
 * here are built.
 */
namespace MeldeVex.Common.Constants
{
    public static class CommodityKeys
    {
        public const string Diamonds = "Diamonds";
        public const string Dollars = "Coins";
        public const string Collectibles = "C.";
        public const string VanityFrames = "VF.";
        public const string Tickets = "Energy";
        public const string TicketCapIncrease = "EnergyCap_11";
        public const string XP = "Stars";
        public const string Icon = "Icon";
        public const string RemoveAds = "NoAds";
        public const string Passport = "Passports";
        public const string Hint = "Hints";
        public const string HelpingHand = "HelpingHand";
        public const string VowelDetector = "VowelDetector";
        public const string H2HCurrency = "H2HCurrency";
        /// <summary>
        /// Built from the VanityFrames prefix "VF." followed by "WheelStudio".
        /// </summary>
        public const string TutorialVanityFrame = "VF.WheelStudio";
        public const string PrizePlan = "PrizePlan.";
        public const string Letter = "Letter.";
        public const string Gacha = "Gacha.";
        public const string GiftBoxPrefix = "GiftBox.";

        /// <summary>
        /// Category names. Five of them (Diamonds, Coins, Energy, Passports, Hints) are the same
        /// strings as the matching commodity keys, so the string alone does not tell a key from a
        /// category.
        /// </summary>
        public static class CategoryKeys
        {
            public const string CollectiblesCategory = "Collectibles";
            public const string DiamondsCategory = "Diamonds";
            public const string DollarsCategory = "Coins";
            public const string TicketsCategory = "Energy";
            public const string VanityFramesCategory = "VanityFrames";
            public const string PassportsCategory = "Passports";
            public const string HintsCategory = "Hints";
            public const string GiftBoxes = "GiftBoxes";
            public const string EventCurrency = "EventCurrency";
            public const string PrizePlans = "PrizePlans";
            public const string Letters = "Letters";
            public const string Buffs = "Buffs";
            public const string Gachas = "Gachas";
        }
        
        public static class Denominations
        {
            /// <summary>
            /// Marked obsolete, so any use of USD raises a compiler warning; USP below is the
            /// string that replaces it.
            /// </summary>
            [System.Obsolete("Use USP, remove after 3.16")]
            public const int USD = 1;
            public const string USP = "USP";
        }

        public static class GiftBox
        {
            public const string BronzeBox = "Bronze";
            public const string SilverBox = "Silver";
            public const string GoldBox = "Gold";
            public const string HeadToHeadBox = "HeadToHead";
            /// <summary>
            /// Equals GiftBoxPrefix followed by BronzeBox: "GiftBox." + "Bronze" gives
            /// "GiftBox.Bronze".
            /// </summary>
            public const string FirstGiftBox = "GiftBox.Bronze";
        }
    }
}
