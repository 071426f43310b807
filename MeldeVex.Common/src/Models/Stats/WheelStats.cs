/*
 * Catalogue of the stat key strings used in WheelUserStats dictionaries, grouped into nested
 * classes by area. Helpers build further keys by joining a base name with a location, letter,
 * tier, category family or commodity key, using dots. Lookups match the exact string, so changing
 * a value or a format changes which stored counter is read.
 */
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Locations;

namespace MeldeVex.Common.Models.Stats
{
    public static class WheelStats
    {
        /// <summary>
        /// Scale factor between float stats and the long values kept in Stats; the WheelUserStats
        /// comment says floats are multiplied by this, so 1.5 is stored as 150000.
        /// </summary>
        public const int Precision = 100000;
        /// <summary>
        /// Shared prefix for stat names; none of the helpers here add it themselves.
        /// </summary>
        public const string StatsDefaultPrefix = "stats.";

        /// <summary>
        /// These two keys also drive the daily win streak in WheelUserStats: a ShowsWon update adds
        /// to it, and a ShowsCompleted update without ShowsWon resets it to 0.
        /// </summary>
        public const string ShowsCompleted = "ShowsCompleted";
        public const string ShowsWon = "ShowsWon";
        public const string TournamentPuzzleCompleted = "TournamentPuzzleCompleted";

        public const string StandardRoundStats = "StandardRoundStats";
        public const string StandardRoundWon = "StandardRoundWon";
        public const string StandardRoundCompleted = "StandardRoundCompleted";
        public const string StandardRoundTurnsToSolve = "StandardRoundTurnsToSolve";

        public const string BonusRoundWon = "BonusRoundWon";
        public const string BonusRoundCompleted = "BonusRoundCompleted";
        public const string BuyCollectible = "BuyCollectible";
        public const string Collectible = "Collectible";
        public const string RedeemCollection = "RedeemCollection";

        public const string EnterTournament = "EnterTournament";
        public const string EnterFreeTournament = "EnterFreeTournament";
        public const string EnterPremiumTournament = "EnterPremiumTournament";

        public const string TournamentMedals = "TournamentMedals";
        public const string VanityFrame = "VanityFrame";
        public const string TotalMoney = "TotalMoney";
        public const string TotalLetters = "TotalLetters";
        public const string SpinGachaWheel = "SpinGachaWheel";
        public const string SpinWinnerWheel = "SpinWinnerWheel";
        public const string WatchIncentAd = "WatchIncentAd";
        public const string MaxTierLeague = "MaxTierLeague";
        /// <summary>
        /// Base name for the per-streak-type, per-location keys that GetSpecialBonusRoundStreak
        /// builds.
        /// </summary>
        public const string BonusRoundStreak = "BonusRoundStreak";
        public const string PuzzleVotesCast = "PuzzleVotesCast";
        public const string TournamentMoney = "TournamentMoney";

        public const string DailyAchievementsCompleted = "DailyAchievementsCompleted";

        public const string H2hRankUp = "H2hRankUp";
        public const string H2hRankMax = "H2hRankMax";

        public const string ForceQuitGameCount = "ForceQuitGameCount";
        public const string ForceQuitGameNoOpenCount = "ForceQuitGameNoOpenCount";

        public const string CraftingRecipesRedeemed = "CraftingRecipesRedeemed";
        public const string PrizePlans = "PrizePlans";

        /// <summary>
        /// This value is also the start of CalculatedStats.OpenGiftBoxAll, so a prefix query on it
        /// returns that total along with every per-commodity entry.
        /// </summary>
        public const string OpenGiftBoxPrefix = "GiftBox.Open";

        /// <summary>
        /// Joins the base name, the streak type and the location with dots; for example, WorldTour
        /// gives "BonusRoundStreak.WorldTour." followed by the location's string form.
        /// </summary>
        public static string GetSpecialBonusRoundStreak(StreakLocationType streakType, LocationKey locationKey)
        {
            return $"{BonusRoundStreak}.{streakType}.{locationKey}";
        }

        /// <summary>
        /// Uses the "TurnBased" prefix when pvp is true and "Show" otherwise, then appends
        /// ".Guess." and the letter's string form. These keys differ from Show.LetterGuessed, which
        /// has no ".Guess." part.
        /// </summary>
        public static string ForGuessLetter(Letter letter, bool pvp)
        {
            return $"{(pvp ? "TurnBased" : "Show")}.Guess.{letter}";
        }

        /// <summary>
        /// Follows the same scheme as ForGuessLetter but with a "Correct" segment.
        /// </summary>
        public static string ForCorrectLetter(Letter letter, bool pvp)
        {
            return $"{(pvp ? "TurnBased" : "Show")}.Correct.{letter}";
        }

        /// <summary>
        /// Because these keys start with "ShowsCompleted.", a prefix query on ShowsCompleted also
        /// returns every per-location entry.
        /// </summary>
        public static string ShowsCompletedFor(LocationKey locationKey)
        {
            return $"{ShowsCompleted}.{locationKey}";
        }

        public static string RedeemCollectionFor(LocationKey locationKey)
        {
            return $"{RedeemCollection}.{locationKey}";
        }

        public static string ReachLocationFor(LocationKey locationKey)
        {
            return $"ReachLocation.{locationKey}";
        }

        public static string TournamentMedalsFor(int leagueTier)
        {
            return $"{TournamentMedals}.{leagueTier}";
        }

        public static string CategoryFamily(string categoryFamilyName)
        {
            return $"CategoryFamily.{categoryFamilyName}";
        }

        public static string OpenGiftBox(string giftBoxCommodityKey)
        {
            return $"{OpenGiftBoxPrefix}.{giftBoxCommodityKey}";
        }

        public static class CalculatedStats
        {
            public const string OpenGiftBoxAll = "GiftBox.Open.All";
            public const string TotalShowsCompleted = "TotalShowsCompleted";
            public const string PlaceInTournament = "PlaceInTournament";
        }

        public static class PuzzleShare
        {
            public const string PuzzlesShared = "PuzzleShare.PuzzlesShared";
            public const string PuzzlesCompleted = "PuzzleShare.PuzzlesCompleted";
            public const string Players = "PuzzleShare.Players";
        }

        public static class Show
        {
            public const string LandOnBankrupt = "Show.LandOnBankrupt";
            public const string LoseATurn = "Show.LoseATurn";
            /// <summary>
            /// This value has no trailing dot, so a caller that appends a letter must add any
            /// separator it wants.
            /// </summary>
            public const string LetterGuessed = "Show.LetterGuessed"; // append desired letter
            public const string LetterGuessedCorrect = "Show.LetterGuessedCorrect"; // append desired letter
            public const string SolvePuzzle = "Show.SolvePuzzle";
            public const string SpinWheel = "Show.SpinWheel";
            public const string WinBonusRound = "Show.WinBonusRound";
            public const string PlayBonusRound = "Show.PlayBonusRound";
            /// <summary>
            /// Several keys here are prefixes of others (BuyVowel of BuyVowelCorrect, HintUsed of
            /// HintUsedCorrect, 10K of 10KCorrect), so GetStats with the shorter key returns both.
            /// </summary>
            public const string BuyVowel = "Show.BuyVowel";
            public const string BuyVowelCorrect = "Show.BuyVowelCorrect";
            public const string HintsUsed = "Show.HintUsed";
            public const string HintsUsedCorrect = "Show.HintUsedCorrect";
            public const string TenK = "Show.10K";
            public const string TenKCorrect = "Show.10KCorrect";
            /// <summary>
            /// WheelUserStats.ApplyStreakLogicToStats updates this from ShowsWon and ShowsCompleted
            /// updates.
            /// </summary>
            public const string DailyWinStreak = "Show.DailyWinStreak";
        }

        public static class StandardStats
        {
            public static class Tournaments
            {
                public const string WinnerCircle = "WinnerCircleTournament";
                public const string WinnerCirclePremium = "WinnerCirclePremiumTournament";
                public const string Win = "WinTournament";
                public const string WinPremium = "WinPremiumTournament";
                public const string FastPlaysCompleted = "FastPlaysCompleted";
            }
        }

        public static class TurnBased
        {
            public const string Invite = "TurnBased.Invite";
            public const string Start = "TurnBased.Start";
            /// <summary>
            /// Since this key starts with "TurnBased.Start", a prefix query for Start also matches
            /// it.
            /// </summary>
            public const string VanityFramesStart = "TurnBased.Start.VanityFrame";
            public const string Play = "TurnBased.Play";
            public const string Win = "TurnBased.Win";
            public const string Tie = "TurnBased.Tie";
            public const string MatchOfTheDay = "TurnBased.MatchOfTheDay";
            public const string SocialMatch = "TurnBased.SocialMatch";
            public const string TurnsTaken = "TurnBased.TurnsTaken";
            public const string HintsUsed = "TurnBased.HintsUsed";
        }
    }
}
