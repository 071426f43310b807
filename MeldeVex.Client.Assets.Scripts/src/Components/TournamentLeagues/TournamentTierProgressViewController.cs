using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Tournaments.Leagues;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeagues
{
    /// <summary>
    /// Fills the medal progress bars for Bronze through Gold from the season and user progress.
    /// </summary>
    public class TournamentTierProgressViewController : ViewController
    {
        public TournamentLeagueSeasonAndProgress TournamentLeagueSeasonAndProgress
        {
            set
            {
                // The first tier is always shown as achieved.
                GetView<TournamentTierProgressView>().SetAchievedForTier(1, true);
                for (LeagueMedalTier rank = LeagueMedalTier.Bronze; rank <= LeagueMedalTier.Gold; ++rank)
                {
                    ConfigureRank(rank, value);
                }
            }
        }

        void ConfigureRank(LeagueMedalTier medalTier, TournamentLeagueSeasonAndProgress seasonAndProgress)
        {
            // Find out the low and high end of the current tier
            TournamentLeagueTier low = seasonAndProgress.Season.FirstTierForMedalTier(medalTier);
            TournamentLeagueTier high = seasonAndProgress.Season.HighestTierForMedalTier(medalTier);

            TournamentTierProgressView view = GetView<TournamentTierProgressView>();
            // The medal enum value is used as the 1-based tier index of the view.
            int tier = (int)medalTier;

            // Set achieved rank
            view.SetAchievedForTier(tier, low.Achieved(seasonAndProgress.UserProgress.Progress, seasonAndProgress.UserProgress.Rank));

            // Do not show progress for Gold tier
            if (medalTier == LeagueMedalTier.Gold)
            {
                return;
            }

            // Check if the user has any progress
            if (seasonAndProgress.UserProgress.Progress <= 0 || high.ScoreThreshold <= 0)
            {
                view.SetProgressForTier(tier, 0f);
                return;
            }

            // User.Progress is somewhere in the range of the lower and higher tier
            float userScore = seasonAndProgress.UserProgress.Progress - low.ScoreThreshold;
            // e.g. low 1000, high 5000 and progress 3000 give 2000 / 4000 = 0.5.
            float scorePerTier = high.ScoreThreshold - low.ScoreThreshold;

            // Progress is a percentage of where User.Progress is located from Low to High
            view.SetProgressForTier(tier, userScore / scorePerTier);
        }
    }
}
