/*
 * Defines the string keys that name entries in a statistics store. Fixed names are const strings,
 * grouped into nested static classes per game mode or feature. Helper methods build parameterized
 * names by appending a category, commodity, tier or level to a fixed prefix. A few inverse helpers
 * cut that prefix off again to recover the suffix. Changing a value means lookups no longer find
 * entries written under the old value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TorneVik.Common
{
    public static class StandardStats
    {
        #region General
        /// <summary>
        /// General counters. Stats exposes each key from Ties to AverageScore as a long property
        /// that reads and writes under exactly this key.
        /// </summary>
        public const string Ties = "Ties";
        public const string Wins = "Wins";
        public const string Losses = "Losses";
        public const string Resigns = "Resigns";
        public const string GamesPlayed = "GamesPlayed";
        public const string GamesCompleted = "GamesCompleted";
        public const string HighScore = "HighScore";
        public const string LowScore = "LowScore";
        public const string TotalScore = "TotalScore";
        public const string AverageScore = "AverageScore";
        public const string TotalStarsEarned = "TotalStarsEarned";
        public const string CommunityEventQualifications = "CommunityEventQualifications";
        public const string SeasonCommunityEventCurrency = "SeasonCommunityEventCurrency";
        /// <summary>
        /// Builds a per-category key by appending a fixed suffix, e.g. "Hats" gives
        /// "HatsCategoryOwned". A null key yields just "CategoryOwned".
        /// </summary>
        public static string GetCategoryOwnedStat(string commodityCategoryKey)
        {
            return $"{commodityCategoryKey}CategoryOwned";
        }

        #endregion

        #region Dice

        /// <summary>
        /// Names for the dice game. Several of them also appear with Tournament, Pvp, Dms and
        /// FastPlay suffixes, so each play mode has its own distinct key.
        /// </summary>
        public static class Dice
        {
            public const string HighestScore = "HighestScore";
            public const string LastTenGames = "LastTenGames";
            public const string LowestScore = "LowestScore";
            public const string NumberOfGamesPlayed = "NumberOfGamesPlayed";
            public const string NumberOfGamesCompleted = "NumberOfGamesCompleted";
            public const string Rank = "Rank";
            public const string ResetGames = "ResetGames";
            public const string TotalGames = "TotalGames";
            public const string WinRatio = "WinRatio";

            /// <summary>
            /// These are the base keys; the mode variants below add a suffix to the same stem. A
            /// prefix search on "TurnsPerWeek", as Stats.GetLongs does, therefore also matches
            /// every mode's key.
            /// </summary>
            public const string BonusRollUsedWeek = "BonusRollUsedWeek";
            public const string TurnsPerWeek = "TurnsPerWeek";

            // Tourney Stats ---
            public const string BonusRollUsedWeekTournament = "BonusRollUsedWeekTournament";
            public const string TurnsPerWeekTournament = "TurnsPerWeekTournament"; 

            // PVP Stats ---
            public const string BonusRollUsedWeekPvp = "BonusRollUsedWeekPvp";
            public const string TurnsPerWeekPvp = "TurnsPerWeekPvp"; 

            // DMS Stats ---
            public const string BonusRollUsedWeekDms = "BonusRollUsedWeekDms";
            public const string TurnsPerWeekDms = "TurnsPerWeekDms";

            // Fast Play Stats
            public const string BonusRollUsedWeekFastPlay = "BonusRollUsedWeekFastPlay";
            public const string TurnsPerWeekFastPlay = "TurnsPerWeekFastPlay";

            
            public const string GamesCompletedPerWeekPvp = "GamesCompletedPerWeekPvp";
            public const string GamesForfeitedPerWeekPvp = "GamesForfeitedPerWeekPvp";
            public const string GamesAcceptedPerWeekPvp = "GamesAcceptedPerWeekPvp";
            public const string GamesDeclinedPerWeekPvp = "GamesDeclinedPerWeekPvp";
            
            public const string UpperBonuses = "UpperBonuses";
            public const string ThreeOfAKinds = "ThreeOfAKinds";
            public const string FourOfAKinds = "FourOfAKinds";
            public const string FullHouses = "FullHouses";
            public const string SmallStraights = "SmallStraights";
            public const string LargeStraights = "LargeStraights";
            public const string Yahtzees = "Yahtzees";
            public const string Chances = "Chances";

            /// <summary>
            /// Each Pct key is the matching count key above plus a "Pct" suffix. Chances has no Pct
            /// key in this list.
            /// </summary>
            public const string UpperBonusesPct = "UpperBonusesPct";
            public const string ThreeOfAKindsPct = "ThreeOfAKindsPct";
            public const string FourOfAKindsPct = "FourOfAKindsPct";
            public const string FullHousesPct = "FullHousesPct";
            public const string SmallStraightsPct = "SmallStraightsPct";
            public const string LargeStraightsPct = "LargeStraightsPct";
            public const string YahtzeesPct = "YahtzeesPct";
            
            public const string MultiFiveOfAKindGames = "MultiFiveOfAKindGames";

            /// <summary>
            /// The OverallAverage names follow the Total, Games, Score triple that the DmsAverage
            /// names in MasterShowdown also use.
            /// </summary>
            public const string OverallAverageTotal = "OverallAverageTotal";
            public const string OverallAverageGames = "OverallAverageGames";
            public const string OverallAverageScore = "OverallAverageScore";

            /// <summary>
            /// Builds a dot-separated per-tier key, e.g. tier "gold" gives
            /// "PvPWageringWinStreak.gold".
            /// </summary>
            public static string GetPvPWageringWinStreakStat(string tierKey)
            {
                return $"PvPWageringWinStreak.{tierKey}";
            }

            public const string RecurringChallengeHighestScore = "RecurringChallengeHighestScore";
            public const string RecurringChallengeCompletions = "RecurringChallengeCompletions";

            public const string PvPWageringTotalScore = "PvPWageringTotalScore";
            public const string PvPWageringTotalGames = "PvPWageringTotalGames";
            public const string PvPWageringGamesWon = "PvPWageringGamesWon";

            public const string ActiveRivalCount = "ActiveRivalCount";

            /// <summary>
            /// Concatenates the prefix and the level with no separator, e.g. level 3 gives
            /// "BiggestWinnerLevel3". GetLevelFromBiggestWinnerStat reverses this.
            /// </summary>
            public static string GetBiggestWinnerLevelStat(int level)
            {
                return $"{GetBiggestWinnerLevelPrefix()}{level}";
            }

            /// <summary>
            /// Keeping the prefix in one method means the builder and the parser share it. Its
            /// length decides how many characters the parser cuts.
            /// </summary>
            public static string GetBiggestWinnerLevelPrefix()
            {
                return "BiggestWinnerLevel";
            }

            /// <summary>
            /// Drops as many leading characters as the prefix has, without checking that they
            /// match, and returns the rest as a string. For example, "BiggestWinnerLevel12" gives
            /// "12". Input shorter than the prefix throws ArgumentOutOfRangeException.
            /// </summary>
            public static string GetLevelFromBiggestWinnerStat(string stat)
            {
                return stat.Remove(0, GetBiggestWinnerLevelPrefix().Length);
            }

            /// <summary>
            /// Builds a dot-separated key, e.g. level 5 gives "RivalsAboveLevel.5".
            /// </summary>
            public static string GetRivalsAboveLevel(int level)
            {
                return $"RivalsAboveLevel.{level}";
            }
        }

        #endregion

        #region Master Showdown

        /// <summary>
        /// Master-showdown names. The max-defeated-tier key is built from a public prefix plus a
        /// tier number.
        /// </summary>
        public static class MasterShowdown
        {
            public const string DmsMaxDefeatedMasterTierPrefix = "DmsMaxDefeatedMasterTier";
            public const string DmsGamesPlayed = "DmsGamesPlayed";
            public const string DmsGamesWon = "DmsGamesWon";
            public const string DmsTotalScore = "DmsTotalScore";
            public const string DmsAverageGames = "DmsAverageGames";
            public const string DmsAverageTotal = "DmsAverageTotal";
            public const string DmsAverageScore = "DmsAverageScore";

            public const string LifetimeDmsSeasonEventCurrency = "LifetimeDmsSeasonEventCurrency";

            /// <summary>
            /// Inverse of GetDmsMaxDefeatedMasterTierStat: it cuts the prefix length off the front,
            /// so "DmsMaxDefeatedMasterTier2" gives "2". It does not verify the prefix and throws
            /// ArgumentOutOfRangeException on shorter input.
            /// </summary>
            public static string GetTierFromDmsMaxDefeatedMasterTierStat(string stat)
            {
                return stat.Remove(0, DmsMaxDefeatedMasterTierPrefix.Length);
            }

            public static string GetDmsMaxDefeatedMasterTierStat(int tier)
            {
                return $"{DmsMaxDefeatedMasterTierPrefix}{tier}";
            }
        }

        #endregion

        #region Tournaments

        /// <summary>
        /// Tournament and fast-play names. The tier helpers append a tier name to WinFastPlay or
        /// FastPlaysCompleted, so those two base keys are also prefixes of every tier key.
        /// </summary>
        public static class Tournaments
        {
            public const string WinnerCircle = "WinnerCircleTournament";
            public const string WinnerCirclePremium = "WinnerCirclePremiumTournament";

            public const string HonorableMention = "HonorableMentionTournament";
            public const string HonorableMentionPremium = "HonorableMentionPremiumTournament";

            public const string Win = "WinTournament";
            public const string WinPremium = "WinPremiumTournament";
            public const string WinFastPlay = "WinFastPlay";
     
            public const string FastPlaysCompleted = "FastPlaysCompleted";
            public const string TournamentsCompleted = "TournamentsCompleted";

            public const string VanityFrameWinFastPlay = "VanityFrameWinFastPlay";
            public const string VanityFrameWinTournament = "VanityFrameWinTournament";

            public const string RankedPlayLegendary = "RankedPlayLegendary";
            public const string RankedPlayHighestLevelReached = "RankedPlayHighestLevel";
            public const string RankedPlayReachedMaster = "RankedPlayReachedMaster";

            public const string LifetimeTournamentSeasonEventCurrency = "LifetimeTournamentSeasonEventCurrency";
            
            /// <summary>
            /// Builds per-commodity prize keys with a dot separator, e.g. "coins" gives
            /// "TournamentPrize.coins". The fast-play helper below builds "FastPlayPrize." keys the
            /// same way.
            /// </summary>
            public static string TotalTournamentPrizesWonOf(string commodityKey)
            {
                return $"TournamentPrize.{commodityKey}";
            }

            public static string TotalFastPlayPrizesWonOf(string commodityKey)
            {
                return $"FastPlayPrize.{commodityKey}";
            }

            /// <summary>
            /// Concatenates without a separator, e.g. tier index 4 gives "RankedPlayTier4".
            /// </summary>
            public static string GetRankedPlayTierStat(int tierIndex)
            {
                return $"{GetRankedPlayTierPrefix()}{tierIndex}";
            }

            public static string GetRankedPlayTierPrefix()
            {
                return "RankedPlayTier";
            }

            /// <summary>
            /// Removes only space characters from the tier name before appending it, e.g. "Gold
            /// Tier" gives "WinFastPlayGoldTier". A null tier name throws NullReferenceException,
            /// and the completed-tier helper below behaves the same.
            /// </summary>
            public static string GetWinFastPlayTierStat(string tierName)
            {
                return $"{WinFastPlay}{tierName.Replace(" ", "")}";
            }

            public static string GetFastPlaysCompletedTierStat(string tierName)
            {
                return $"{FastPlaysCompleted}{tierName.Replace(" ", "")}";
            }
        }

        #endregion

        #region PrizeBoxes

        /// <summary>
        /// Prize-box names built from private prefixes that already end in a dot, so callers pass
        /// only the commodity key or the box type.
        /// </summary>
        public static class PrizeBoxes
        {
            private const string TimesCommodityReceived = "PrizeBox.TimesCommodityReceived.";
            private const string TimesClaimed = "PrizeBox.TimedClaimed.";

            /// <summary>
            /// For example, "coins" gives "PrizeBox.TimesCommodityReceived.coins".
            /// </summary>
            public static string GetTimesCommodityReceivedStat(string commodityKey)
            {
                return $"{TimesCommodityReceived}{commodityKey}";
            }

            public static string GetTimesClaimedStat(string prizeBoxType)
            {
                return $"{TimesClaimed}{prizeBoxType}";
            }
        }

        #endregion

        #region GiftingGame

        /// <summary>
        /// Gifting counters, each namespaced with a "GiftingGame." prefix.
        /// </summary>
        public static class GiftingGame
        {
            public const string GiftsSent = "GiftingGame.GiftsSent";
            public const string GiftsReceived = "GiftingGame.GiftsReceived";
        }

        #endregion

        #region PvPWagering

        public static class PvPWagering
        {
            public const string NumberOfGamesCompleted = "PvPWagering.NumberOfGamesCompleted";
        }

        #endregion

        #region RankedPlay

        public static class RankedPlay
        {
            public const string LifetimeRankedPlaySeasonEventCurrency = "LifetimeRankedPlaySeasonEventCurrency";
            public const string LifetimeRankedPlaySeasonGamesPlayed = "LifetimeRankedPlaySeasonGamesPlayed";
            public const string LifetimeRankedPlaySeasonScore = "LifetimeRankedPlaySeasonScore";
        }

        #endregion

        #region TypeCollector

        /// <summary>
        /// Reflects over the public static string fields of the given type and keeps only const
        /// ones. IsLiteral together with not IsInitOnly excludes static readonly fields. It returns
        /// their values as an array. Fields of nested classes are not included, so each nested
        /// class must be passed on its own.
        /// </summary>
        private static IEnumerable<string> GetConstants(Type type)
        {
            var fieldInfos = type.GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.FieldType == typeof(string));
            return fieldInfos.Where(fi => fi.IsLiteral && !fi.IsInitOnly)
                    .Select(f => (string)f.GetRawConstantValue())
                    .ToArray();
        }

        #endregion
    }
}
