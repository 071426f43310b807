/*
 * Runs the tournament menu's navigation stack. The push methods create a view controller with the
 * inherited PushViewController, initialize it and hand it to ViewManager to show. The details,
 * rewards and leaderboard screens have their navigation events wired back to private handlers
 * here, which call the push methods again, so those screens can open one another. The event-args
 * classes carry the header and the return target for these events. A fast-play tier screen is
 * shown only after its tier list is fetched. A reset event sends the game to its root state,
 * refreshes tournament data and reopens the menu only if the tournament is still playable.
 */
namespace MeldeVex.Client.Assets.Scripts.Managers
{
    using System;
    using System.Collections.Generic;
    using MeldeVex.Client.Assets.Scripts.Components.Alert;
    using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
    using MeldeVex.Client.Assets.Scripts.Components.TournamentEntryScreen;
    using MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboardRewards;
    using MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboards;
    using MeldeVex.Client.Assets.Scripts.Enums;
    using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;
    using MeldeVex.Client.Assets.Scripts.Services.Achievements;
    using MeldeVex.Client.Assets.Scripts.Services.Inventory;
    using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
    using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
    using MeldeVex.Client.Assets.Scripts.Services.UI;
    using MeldeVex.Common;
    using MeldeVex.Common.Models.FastPlay;
    using MeldeVex.Common.Models.Game;
    using MeldeVex.Common.Models.Shows;
    using MeldeVex.Common.Models.Tournaments;
    using MeldeVex.Common.Models.Tournaments.PrizeTiers;
    using MeldeVex.Client.Assets.Scripts.Models.Commodities;
    using MeldeVex.Client.Assets.Scripts.Utilities;
    using UnityEngine.Assertions;
    using UnityEngine;
    using TMPro;
    using TorneVik;
    using TorneVik.Client.Services;

    /// <summary>
    /// Event data holding only a tournament header; raised for going to details, going to
    /// leaderboards and reset.
    /// </summary>
    public class BasicTournamentInfoEventArgs : EventArgs
    {
        public BasicTournamentInfoEventArgs(TournamentHeader header)
        {
            TournamentHeader = header;
        }

        public TournamentHeader TournamentHeader { get; private set; }
    }

    /// <summary>
    /// Event data for opening the rewards screen; GoBackScreen tells that screen which view to
    /// return to.
    /// </summary>
    public class GoToLeaderboardRewardsEventArgs : EventArgs
    {
        public GoToLeaderboardRewardsEventArgs(TournamentHeader header, TournamentLeaderboardRewardsViewController.GoBackType goBackScreen)
        {
            TournamentHeader = header;
            GoBackScreen = goBackScreen;
        }

        public TournamentHeader TournamentHeader { get; private set; }
        public TournamentLeaderboardRewardsViewController.GoBackType GoBackScreen { get; private set; }
    }

    public class TournamentMenuManager : StackManager
    {
        public TournamentMenuManager()
        {

        }

        private int? MusicPlaybackId 
        {
            get;
            set;
        }

        public void PushTournamentDetails(TournamentHeader header, ShowEndResponseBase showResponse = null, Action<Action> onDidAppear = null, bool bigTransition = false)
        {
            TournamentDetailsViewController tournamentEntry = PushViewController<TournamentDetailsViewController>(false);
            // Stays false when no show response is given, and becomes true only if the prizes won
            // in that show caused a level-up.
            bool suppressShowTutorial = false;
            if (showResponse != null)
            {
                LevelUpInfo levelInfo = AchievementService.Instance.GetLevelUpInfo(showResponse.PrizesWon);
                if (levelInfo.LeveledUp)
                {
                    suppressShowTutorial = true;
                }
            }
            // The flag goes to Init before the event handlers are attached, so the controller is
            // set up before it can raise navigation events.
            tournamentEntry.Init(header, showResponse, suppressShowTutorial);
            // Routes this screen's buttons back into the push methods, so for example a rewards
            // request here pushes a rewards screen on the same stack.
            tournamentEntry.GoToLeaderboardRewards += GoToLeaderboardRewardsHandler;
            tournamentEntry.GoToTournamentLeaderboards += GoToTournamentLeaderboardsHandler;
            tournamentEntry.TournamentReset += TournamentResetHandler;

            // Runs once the view appears: it collapses the header, then passes onDidAppear and a
            // continuation to CoEx.SafeCall; that continuation shows tutorial prompts only when
            // the level-up flag was set.
            Action revealHeaderAction = () =>
            {
                UIService.Instance.ConfigureHeaderState(HeaderConfig.Collapsed());
                CoEx.SafeCall(onDidAppear, () =>
                {
                    if (suppressShowTutorial)
                    {
                        tournamentEntry.ShowTutorialPrompts();
                    }
                });
            };

            // A big transition replaces the visible view; otherwise the controller is added over
            // the current one. Both receive the same appear action.
            if (bigTransition)
            {
                ViewManager.Instance.TransitionToViewController(tournamentEntry, revealHeaderAction);
            }
            else
            {
                ViewManager.Instance.AddViewController(tournamentEntry, revealHeaderAction);
            }
        }

        public void PushFastTournamentDetails(int tierId, bool bigTransition = false)
        {
            // The indicator is hidden at the start of the callback, so it goes away on every path,
            // including failure.
            UIService.Instance.ShowActivityIndicator("Loading");
            TournamentService.Instance.GetFastPlayListTiers((FastPlayTiersResponse fastPlayTiersResponse) => 
            {
                UIService.Instance.HideActivityIndicator();
                // A null tier list is treated as a failed fetch, and the player is sent back home.
                if (fastPlayTiersResponse == null)
                {
                    GameManager.Instance.ReturnToHome();
                    return;
                }
                // Takes the first tier whose TierId matches; null means the requested tier is no
                // longer offered.
                FastPlayTierDto tierInfo = fastPlayTiersResponse.Tiers.Find((FastPlayTierDto tier) => tier.TierId == tierId);
                if (tierInfo == null)
                {
                    // Hides and pops the current top view, and only after that pop finishes does
                    // the event lobby start.
                    ViewManager.Instance.ManualTransition(() =>
                    {
                        SetTopViewIsVisible(false, false);
                        PopViewController(() =>
                        {
                            GameManager.Instance.BeginEventLobbyForTournamentMenu();

                        });
                    });
                    return;
                }
                // Every controller is popped first, so the fast tier screen is pushed onto an
                // emptied stack.
                PopAll();
                FastTournamentDetailsViewController fastTierEntry = PushViewController<FastTournamentDetailsViewController>(false);
                fastTierEntry.Init(tierInfo);
                if (bigTransition)
                {
                    ViewManager.Instance.TransitionToViewController(fastTierEntry);
                }
                else
                {
                    ViewManager.Instance.AddViewController(fastTierEntry);
                }
            });
        }

        public void PushLeaderboardRewards(TournamentHeader header, TournamentLeaderboardRewardsViewController.GoBackType goBackType)
        {
            // goBackType tells the rewards screen which view its back action should lead to.
            TournamentLeaderboardRewardsViewController leaderboardRewards = PushViewController<TournamentLeaderboardRewardsViewController>(false);
            leaderboardRewards.Init(header, goBackType);
            leaderboardRewards.GoToTournamentDetails += GoToTournamentDetailsHandler;
            leaderboardRewards.GoToLeaderboards += GoToTournamentLeaderboardsHandler;
            ViewManager.Instance.AddViewController(leaderboardRewards);
        }

        public void PushTournamentLeaderboards(TournamentHeader header)
        {
            // This controller takes its header through a property rather than Init, and it also
            // listens for tournament resets.
            TournamentLeaderboardsViewController tournamentLeaderboards = PushViewController<TournamentLeaderboardsViewController>(false);
            tournamentLeaderboards.TournamentHeader = header;
            tournamentLeaderboards.GoToTournamentDetails += GoToTournamentDetailsHandler;
            tournamentLeaderboards.GoToLeaderboardRewards += GoToLeaderboardRewardsHandler;
            tournamentLeaderboards.TournamentReset += TournamentResetHandler;
            ViewManager.Instance.AddViewController(tournamentLeaderboards);
        }

        private static AlertModel GetObjectivesRewardAlertModel(List<PrizeTier> objectiveRewards)
        {
            // Builds an acknowledgment alert that pairs each prize quantity with its commodity
            // icon. Prizes whose commodity key is not found in inventory are skipped.
            AlertModel alertModel = new AlertModel(AlertType.Acknowledgment, string.Empty, string.Empty);
            alertModel.ViewResourceName = "RewardAlertView";
            alertModel.DismissButtonText = "GREAT!";

            foreach (PrizeTier tier in objectiveRewards)
            {
                foreach (Prize prize in tier.Prizes)
                {
                    WheelCommodity prizeCommodity = InventoryService.Instance.FindCommodity(prize.CommodityKey);
                    if (prizeCommodity == null)
                    {
                        continue;
                    }
                    alertModel.ListText.Add(prize.Quantity.ToString());
                    alertModel.SpriteNames.Add(prizeCommodity.IconName);
                }
            }

            alertModel.RewardAlertViewType = RewardAlertViewType.ObjectiveComplete;
            // Sorts the caller's list in place before reading index 0, so the caller sees the new
            // order. An empty list throws at the index.
            objectiveRewards.Sort(TournamentService.ObjectiveRewardsComparator);
            PrizeTier firstMilestone = objectiveRewards[0];
            alertModel.ObjectiveCompleteHeaderText = "MILESTONE COMPLETED!";
            // Score tiers are labelled as a show score and every other type as cumulative. With a
            // threshold of 12500, "N0" gives "12,500" under comma-grouping cultures, so the text
            // is "Show Score: 12,500".
            string threshold = (firstMilestone.Type == PrizeTierType.Score) ? "Show Score: " : "Cumulative Score: ";
            alertModel.ObjectiveCompleteText = threshold + firstMilestone.Threshold.ToString("N0");
            return alertModel;
        }

        /// <summary>
        /// Reopens details with only the header; there is no show response, so no level-up check
        /// runs.
        /// </summary>
        private void GoToTournamentDetailsHandler(object sender, BasicTournamentInfoEventArgs args)
        {
            PushTournamentDetails(args.TournamentHeader);
        }

        private void GoToLeaderboardRewardsHandler(object sender, GoToLeaderboardRewardsEventArgs args)
        {
            PushLeaderboardRewards(args.TournamentHeader, args.GoBackScreen);
        }

        private void GoToTournamentLeaderboardsHandler(object sender, BasicTournamentInfoEventArgs args)
        {
            PushTournamentLeaderboards(args.TournamentHeader);
        }

        /// <summary>
        /// Starts from the root state, then forces a refresh (true) before the tournament is looked
        /// up again.
        /// </summary>
        private void TournamentResetHandler(object sender, BasicTournamentInfoEventArgs args)
        {
            GameManager.Instance.ReturnToRootState();
            UIService.Instance.ShowActivityIndicator("Loading Tournament");
            TournamentService.Instance.RefreshTournamentStateIfNeeded(true, (TorneVik.Common.Error refreshError) =>
            {
                // If the refresh fails, only the indicator is hidden and the player stays at the
                // root state.
                if (refreshError != null)
                {
                    UIService.Instance.HideActivityIndicator();
                    return;
                }

                TournamentService.Instance.GetTournament(args.TournamentHeader.Id, (response, error) =>
                {
                    UIService.Instance.HideActivityIndicator();

                    // The error check runs first, so response is read only after a successful
                    // fetch. If the tournament's time is no longer playable, nothing reopens.
                    if (error == null && TournamentService.IsTournamentTimePlayable(response.TournamentHeader))
                    {
                        GameManager.Instance.BeginTournamentMenuFromDeepLink(response.TournamentHeader.Id, null);
                    }
                });
            });
        }
    }
}
