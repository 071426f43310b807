/*
 * Runs the season-end popup. Init caches the pending results and prizes, then on load fills the
 * popup frame and adds the season-end component as a child. The prize list drives both the accept
 * button and what pressing it does: green "CONTINUE" dismisses, and blue "CLAIM REWARDS" claims.
 * Claiming goes through the leaderboards service, then an inventory refresh, then the reward
 * animation. On each failure path a network alert is shown, and the popup is dismissed when the
 * alert closes.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.WorldTourLeague;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class WorldTourLeaderboardsSeasonEndPopupViewController : WorldTourLeaderboardsPopupViewController
    {
        #region Properties

        WorldTourLeaderboardsSeasonEndPopupComponentViewController WorldTourLeaderboardsSeasonEndPopupComponentVC { get; set; }
        /// <summary>
        /// Kept for analytics tracking and for the season id used when claiming.
        /// </summary>
        WorldTourLeagueSeasonResults CachedPendingResults { get; set; }
        List<Prize> Prizes { get; set; }

        #endregion

        #region Overrides

        protected override AcceptButtonColor AcceptButtonColor { get { return Prizes.IsNullOrEmpty() ? AcceptButtonColor.Green : AcceptButtonColor.Blue; } }

        protected override string AcceptButtonText { get { return Prizes.IsNullOrEmpty() ? "CONTINUE" : "CLAIM REWARDS"; } }

        protected override string HeaderText { get { return "SEASON HAS ENDED!"; } }

        protected override void ViewDidLoad()
        {
            AddViewControllerPanel(UISettings.BaseDepths.WorldTourLeaderboardsDepths.WorldTourLeaderboardsPopupBasePanelDepth, true);
        }

        #endregion

        #region Methods

        internal void Init(WorldTourLeagueSeasonResults pendingResult, WorldTourLeague playerLeague, List<Prize> prizes)
        {
            WoFDebug.Assert(pendingResult != null && playerLeague != null, "Pending result or League is null!");
            CachedPendingResults = pendingResult;
            // Null is turned into an empty list, so the button properties, the accept handler and
            // the child all receive a list.
            Prizes = prizes ?? new List<Prize>();

            // Removes the child from an earlier Init, so a repeated Init doesn't leave two
            // component controllers in the body.
            if (WorldTourLeaderboardsSeasonEndPopupComponentVC != null)
            {
                RemoveChild(WorldTourLeaderboardsSeasonEndPopupComponentVC);
                WorldTourLeaderboardsSeasonEndPopupComponentVC = null;
            }

            ExecuteWhenLoaded(() =>
            {
                var view = GetView<WorldTourLeaderboardsPopupView>();
                view.Init(HeaderText, AcceptButtonText, AcceptButtonColor);

                // Created inside the loaded callback because it is attached to the popup view's
                // body container.
                WorldTourLeaderboardsSeasonEndPopupComponentVC = ViewControllerExtensions.InstantiateUiViewController<WorldTourLeaderboardsSeasonEndPopupComponentViewController>(null);
                WorldTourLeaderboardsSeasonEndPopupComponentVC.Init(pendingResult, playerLeague, Prizes);
                AddChild(WorldTourLeaderboardsSeasonEndPopupComponentVC, view.BodyContainer);
            });
        }

        /// <summary>
        /// Claims when there are prizes and otherwise just dismisses; the button text and colour
        /// follow the same test.
        /// </summary>
        protected override void AcceptButtonPressedHandler(object sender, EventArgs args)
        {
            if (!Prizes.IsNullOrEmpty())
            {
                ClaimPrizes();
                return;
            }

            CoEx.SafeCall(DismissView);
        }

        private void ClaimPrizes()
        {
            // The indicator must be hidden on every path below; the error and success callbacks
            // and the null-season return each hide it.
            UIService.Instance.ShowActivityIndicator("Claiming Your Rewards", true, false);
            WorldTourLeaderboardsService.Instance.TrackPopup("award_claim",
                WorldTourNotificationAction.Engage,
                CachedPendingResults,
                WorldTourLeaderboard.Global);

            // A missing season yields a null id, which is handled just below by logging, hiding
            // the indicator and dismissing.
            var seasonId = CachedPendingResults.Season != null ? CachedPendingResults.Season.Id : null;
            if (seasonId == null)
            {
                WoFDebug.LogError("Season Id is null when claiming prizes!");
                UIService.Instance.HideActivityIndicator();
                CoEx.SafeCall(DismissView);
                return;
            }

            // After a successful claim the inventory is refreshed, and only then do the rewards
            // animate.
            WorldTourLeaderboardsService.Instance.ClaimPrizes(seasonId, (WorldTourLeagueClaimPrizeResponse response, Error error) =>
            {
                if (error != null)
                {
                    UIService.Instance.HideActivityIndicator();
                    AlertService.Instance.AlertGenericNetworkError(error, () => CoEx.SafeCall(DismissView));
                    return;
                }

                InventoryService.Instance.UpdateInventory((Error inventoryError) =>
                {
                    UIService.Instance.HideActivityIndicator();
                    if (inventoryError != null)
                    {
                        AlertService.Instance.AlertGenericNetworkError(inventoryError, () => CoEx.SafeCall(DismissView));
                        return;
                    }

                    // The popup is dismissed only after the reward animation completes.
                    WorldTourLeaderboardsSeasonEndPopupComponentVC.AnimateRewards(() => CoEx.SafeCall(DismissView), false);
                });
            });
        }

        protected override void BackButtonPressedHandler(object sender, EventArgs args)
        {
            // Records the close event before the base handler runs.
            WorldTourLeaderboardsService.Instance.TrackPopup("award_claim",
                WorldTourNotificationAction.Close,
                CachedPendingResults,
                WorldTourLeaderboard.Global);

            base.BackButtonPressedHandler(sender, args);
        }

        #endregion
    }
}
