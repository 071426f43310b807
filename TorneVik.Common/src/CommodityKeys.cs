/*
 * Holds the string keys that name commodities as compile-time constants and exposes the whole set
 * through All.
 */
using System.Collections.Generic;
using System.Linq;

namespace TorneVik.Common
{
    public static class CommodityKeys
    {
        public const string USD = "USD";
        public const string USP = "USP";
        public const string Coins = "Coins";
        public const string Stars = "Stars";
        public const string NoAds = "NoAds";
        public const string Energy = "Energy";
        public const string FreeTournaments = "FreeTournaments";
        public const string DiceBonusRolls = "BonusRoll";
        public const string TournamentTokens = "TournamentToken";
        public const string DiamondDice = "DiamondDice";
        public const string UnknownScratcher = "UnknownScratcher";
        public const string UnknownWinningScratcher = "UnkwnWinnerScratcher";
        public const string EmptyScratcher = "EmptyScratcher";
        public const string Buffs = "BF.";
        public const string Subscription = "Subscription.";
        public const string Key = "Key";
        public const string SecretMachine = "SecretMachine";
        /// <summary>
        /// GetFields runs once at type initialization, but Where and Select are deferred, so each
        /// enumeration filters the field array again and reads every value. IsLiteral keeps only
        /// const fields, which excludes All itself. With the 17 constants above, All yields 17
        /// strings, and a newly added const is included automatically.
        /// </summary>
        public static readonly IEnumerable<string> All = typeof(CommodityKeys).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
            .Where(f => f.IsLiteral)
            .Select(f => (string)f.GetValue(null));
    }
}
