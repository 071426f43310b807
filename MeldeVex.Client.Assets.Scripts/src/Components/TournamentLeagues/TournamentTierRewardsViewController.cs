/*
 * Builds the season's reward list from its league tiers. It first removes cells from any earlier
 * build. It then adds a medal header for the first tier and a reward card per tier. A new medal
 * header goes before each tier whose sub-tier is 1. Finally it lays out the table. CellControllers
 * is created in ViewDidLoad, which must run before TournamentLeagueSeasonAndProgress is set.
 */
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Tournaments.Leagues;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeagues
{
    public class TournamentTierRewardsViewController : ViewController
    {
        protected override void ViewDidLoad()
        {
            // The cell list exists only after load; the season setter and RemoveAllCells both rely
            // on it.
            CellControllers = new List<TierRewardCellBase>();
        }

        public TournamentLeagueSeasonAndProgress TournamentLeagueSeasonAndProgress
        {
            set
            {
                // Cells from an earlier assignment are removed before new ones are built.
                RemoveAllCells();

                TournamentTierRewardsView view = GetView<TournamentTierRewardsView>();
                Transform tableTransform = view.TableTransform;

                // LeagueTiers must hold at least one tier, since index 0 is read unconditionally.
                // The opening header uses the first tier's medal.
                CreateMedalTierReward(tableTransform, value.Season.LeagueTiers[0], value.UserProgress);
                for (int i = 0; i < value.Season.LeagueTiers.Count; ++i)
                {
                    TournamentLeagueTier leagueTier = value.Season.LeagueTiers[i];
                    // The last tier gets a null next tier, which disables its progress bar.
                    TournamentLeagueTier nextTier = value.Season.LeagueTiers.Count > i + 1 ? value.Season.LeagueTiers[i + 1] : null;
                    CreateTierRewardCardViewController(tableTransform, leagueTier, nextTier, value.UserProgress);
                    // Tiers Bronze 1, Bronze 2, Silver 1 produce: Bronze header, Bronze 1 card,
                    // Bronze 2 card, Silver header, Silver 1 card.
                    if (nextTier != null && nextTier.Medal.LeagueSubTier == 1)
                    {
                        CreateMedalTierReward(tableTransform, nextTier, value.UserProgress);
                    }
                }

                // Layout runs once, after all cells are added.
                view.Reposition();
            }
        }

        List<TierRewardCellBase> CellControllers { get; set; }

        /// <summary>
        /// Each earlier cell controller is removed through RemoveChild.
        /// </summary>
        void RemoveAllCells()
        {
            foreach (TierRewardCellBase controller in CellControllers)
            {
                RemoveChild(controller);
            }
        }

        /// <summary>
        /// Sets up one reward card. Progress toward the next tier's threshold appears only while
        /// this tier is achieved; the top tier shows no progress bar.
        /// </summary>
        void CreateTierRewardCardViewController(Transform tableTransform, TournamentLeagueTier leagueTier, TournamentLeagueTier nextTier, LeagueUserProgress userProgress)
        {
            TierRewardCardViewController tierRewardCardViewController = this.InstantiateChildUiViewController<TierRewardCardViewController>(tableTransform);
            tierRewardCardViewController.ScoreThreshold = leagueTier.ScoreThreshold;
            tierRewardCardViewController.Medal = leagueTier.Medal;
            // Names look like TierRewardCard_<medal title>_<sub-tier>, with the title looked up by
            // medal tier in UISettings.TournamentMedalTierTitles.
            tierRewardCardViewController.Name = string.Format("TierRewardCard_{0}_{1}", 
                UISettings.TournamentMedalTierTitles[leagueTier.Medal.LeagueTier],
                leagueTier.Medal.LeagueSubTier);

            bool achieved = leagueTier.Achieved(userProgress.Progress, userProgress.Rank);
            tierRewardCardViewController.Achieved = achieved;
            tierRewardCardViewController.PassiveBonus = leagueTier.FirstBonus;
            tierRewardCardViewController.EndOfSeasonPrizes = leagueTier.Prizes;

            if (nextTier == null)
            {
                tierRewardCardViewController.EnableProgress = false;
                // The top tier's card copies this controller's current visibility, while other
                // cards are always shown.
                tierRewardCardViewController.SetViewIsVisible(View.IsVisible);
                CellControllers.Add(tierRewardCardViewController);
                return;
            }

            // Example: thresholds 1000 and 3000 with progress 2000 give (2000 - 1000) / (3000 -
            // 1000) = 0.5. An unachieved tier shows 0.
            float userScore = userProgress.Progress - leagueTier.ScoreThreshold;
            float scorePerTier = nextTier.ScoreThreshold - leagueTier.ScoreThreshold;

            tierRewardCardViewController.EnableProgress = true;
            tierRewardCardViewController.TierProgress = achieved ? userScore / scorePerTier : 0f;
            tierRewardCardViewController.SetViewIsVisible(true);

            CellControllers.Add(tierRewardCardViewController);
        }

        void CreateMedalTierReward(Transform tableTransform, TournamentLeagueTier leagueTier, LeagueUserProgress userProgress)
        {
            // A medal header is marked achieved when the tier passed in is achieved, which for
            // headers is the first tier of that medal.
            MedalTierRewardViewController rewardController = this.InstantiateChildUiViewController<MedalTierRewardViewController>(tableTransform);
            rewardController.Name = string.Format("MedalTierReward_{0}", UISettings.TournamentMedalTierTitles[leagueTier.Medal.LeagueTier]);
            rewardController.Tier = leagueTier.Medal.LeagueTier;
            rewardController.Achieved = leagueTier.Achieved(userProgress.Progress, userProgress.Rank);
            rewardController.SetViewIsVisible(true);

            CellControllers.Add(rewardController);
        }
    }
}
