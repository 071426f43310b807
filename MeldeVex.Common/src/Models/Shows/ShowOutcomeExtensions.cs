/*
 * Classifies a show outcome as positive when it is one of three user-win values.
 */
using MeldeVex.Common.Extensions;

namespace MeldeVex.Common.Models.Shows
{
    public static class ShowOutcomeExtensions
    {
        /// <summary>
        /// UserBarelyWins, UserBeatsBot and UserCrushesBot give true, and every other outcome gives
        /// false.
        /// </summary>
        public static bool IsPositiveOutcome(this ShowOutcome outcome)
        {
            return outcome.EqualsAny(ShowOutcome.UserBarelyWins, ShowOutcome.UserBeatsBot, ShowOutcome.UserCrushesBot);
        }
    }
}
