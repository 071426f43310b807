/*
 * Formats a tournament prize's rank threshold for display, as a top percentage for percentile
 * ranks or through IntegerExtensions.RankFormat otherwise.
 */
using MeldeVex.Common.Enums;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Tournaments;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class TournamentRankPrizeExtensions
    {
        public static string GetFormattedRankThreshold(this TournamentRankPrize rankPrize)
        {
            // A percentile threshold of 10 is shown as "TOP 10%".
            if (rankPrize.RankType == TournamentRankType.Percentile)
            {
                // We don't want to translate mathematical symbols - "%"
                return $"{"TOP"} {rankPrize.RankThreshold}{"%"}";
            }

            return IntegerExtensions.RankFormat(rankPrize.RankThreshold);
        }
    }
}
