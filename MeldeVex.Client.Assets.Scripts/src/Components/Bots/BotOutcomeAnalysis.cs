/*
 * Sorts a finished show into a ShowOutcome. It first checks whether the device player is winning,
 * then compares the money gap between the leading and second-place players with the current show's
 * BotTuning score threshold.
 */
using MeldeVex.Client.Assets.Scripts.Components.Results;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Common.Models.Shows;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Bots
{
    public class BotOutcomeAnalysis
    {
        public static ShowOutcome DeduceActualOutcome(ShowResultBase showResult)
        {
            WoFDebug.Assert(showResult.PlayerStandings().Count > 1, "Why so few players?");

            /// We care about diff between first and second place.
            var secondPlace = showResult.PlayerStandings()[1];
            // The gap is LeadingPlayer money minus the second entry of PlayerStandings, so at
            // least two standings must exist.
            var margin = showResult.LeadingPlayer.Money - secondPlace.Money;

            var botTuning = Singleton<ShowService>.Instance.CurrentShow.Show.BotTuning;
            if (botTuning == null)
            {
                WoFDebug.LogWarning("DeduceActualOutcome botTuning is null");
                // Without tuning there is no threshold to compare against, so the enum's default
                // value is returned.
                return default(ShowOutcome);
            }
            
            var scoreThreshold = botTuning.ScoreThreshold;
            
            if (showResult.IsDevicePlayerWinning)
            {
                if (margin > -scoreThreshold)
                {
                    return ShowOutcome.UserBeatsBot;
                }
                
                return ShowOutcome.UserBarelyWins;
            }

            // Bot-led case: with a threshold of 500, a gap of 300 gives BotBarelyWins and a gap of
            // 700 gives BotBeatsUser.
            if (margin < scoreThreshold)
            {
                return ShowOutcome.BotBarelyWins;
            }

            return ShowOutcome.BotBeatsUser;
        }
    }
}
