using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions.EnumerableExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Crafting;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.Utilities.ViewController;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Crafting;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    /// <summary>
    /// Represents the controller for the redeemed prizes tab of the crafting screen.
    /// </summary>
    public class CraftingRedeemedPrizesTabViewController : CraftingTabViewController,
        IDomainEventHandler<CraftingPrizePlanPrizesUpdatedEvent>
    {
        /// <summary>
        /// Gets or sets the child view controllers for the redeemed prizes.
        /// </summary>
        private List<CraftingRedeemedPrizeViewController> RedeemedPrizeViewControllers { get; set; }

        /// <summary>
        /// Handles the view being loaded.
        /// </summary>
        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();

            RedeemedPrizeViewControllers = new List<CraftingRedeemedPrizeViewController>();
        }

        /// <summary>
        /// Handles the view about to appear.
        /// </summary>
        protected override void ViewWillAppear()
        {
            base.ViewWillAppear();

            if (!Singleton<CraftingService>.Instance.FeatureUnlocked)
            {
                // If the feature is unlocked we don't have to add the Try Next Destination Transform.
                AddNextDestinationTransformToScrollView();
            }

            DomainEvents.RegisterDomainEventHandler(this);
            UpdateRedeemedPrizes();
        }

        /// <summary>
        /// Handles the view about to disappear.
        /// </summary>
        protected override void ViewWillDisappear()
        {
            base.ViewWillDisappear();

            DomainEvents.UnregisterDomainEventHandler(this);
        }

        protected override void ViewDidDisappear()
        {
            base.ViewDidDisappear();

            // We want to reset the redeemed scroll view so that when we come back to this tab
            // The prizes are re-ordered to correctly show the newest redeemed prizes first
            RemoveRedeemedPrizeViewControllers();
        }

        /// <summary>
        /// Answers whether the current filter would show anything, which decides if the
        /// next-destination prompt sits in the list. Once view controllers exist they are the only
        /// source checked; the service's prize list is consulted only before any have been built.
        /// </summary>
        private bool HasRedeemedPrizePlansForPrizePlanType(PrizePlanType prizePlanType)
        {
            // If we already loaded the CraftingRedeemedPrizeViewControllers we should check if there's any with the matching
            // PrizePlanType.
            if (RedeemedPrizeViewControllers != null && RedeemedPrizeViewControllers.Count > 0)
            {
                // With the All filter, any existing view controller counts as a match.
                var matchingPrizePlan = RedeemedPrizeViewControllers.Find(vc =>
                        PrizePlanTypeMatchesFilter(prizePlanType, vc.PrizePlanType));

                return matchingPrizePlan != null;
            }

            // We want to check if we still have redeemed prizes that haven't been added to scroll view
            if (Singleton<CraftingService>.Instance.PrizePlanPrizes.Count > 0)
            {
                // This path runs before the first build, such as when the view appears before the
                // list has been populated.
                var captured = Singleton<CraftingService>.Instance.PrizePlanPrizes;
                var matchingPrizePlanPrizes =
                    captured.Find(prizePlanPrize => PrizePlanTypeMatchesFilter(prizePlanType, prizePlanPrize.PrizePlanType));

                return matchingPrizePlanPrizes != null;
            }

            // No prizes at all means the filter can never match, so the caller shows the
            // next-destination prompt.
            return false;
        }

        /// <summary>
        /// Updates the list of prize plans shown in the scroll view.
        /// </summary>
        /// <param name="prizePlanType">Prize plan type.</param>
        /// <param name="forceUpdate">If true will re-create CraftingRedeemedPrizeViewController.</param>
        protected override void UpdateScrollViewItems(PrizePlanType prizePlanType, bool forceUpdate = false)
        {
            // The prompt is toggled before the list is rebuilt. The check therefore sees the old
            // view controllers when forceUpdate is set, because they are removed only after this
            // point.
            if (HasRedeemedPrizePlansForPrizePlanType(prizePlanType))
            {
                RemoveNextDestinationTransformFromScrollView();
            }
            else
            {
                AddNextDestinationTransformToScrollView();
            }

            // Clearing the list here makes the Count check below rebuild every item in fresh
            // order, not just toggle the existing ones.
            if (forceUpdate)
            {
                // For every prize plan we should be re-organizing it so that the prize that we finished recently
                // it's on top of the scrollview
                RemoveRedeemedPrizeViewControllers();
            }

            // A filter change alone never recreates items. It only activates and deactivates the
            // ones already built, so their order stays whatever it was at build time.
            if (RedeemedPrizeViewControllers.Count == 0)
            {
                // Every redeemed prize gets a CraftingRedeemedPrizeViewController regardless of the filter;
                // only those matching the filter are activated.

                // Create CraftingRedeemedPrizeViewController.
                var prizePlanPrizesCaptured = Singleton<CraftingService>.Instance.PrizePlanPrizes;

                // Sort the list in place by date, latest redeemed first
                prizePlanPrizesCaptured.Sort((planPrizesDto1,
                    planPrizesDto2) => planPrizesDto2.RedeemedDate.CompareTo(planPrizesDto1.RedeemedDate));

                // OrderBy is a stable sort, so the newest-first order from Sort survives inside
                // each group. Prizes with no buffs, or whose first buff is permanent, get key 1
                // and go last. For example, dates [3 permanent, 2 timed, 1 timed] become [2, 1,
                // 3].
                prizePlanPrizesCaptured = prizePlanPrizesCaptured.OrderBy(dto =>
                    dto.Buffs.IsNullOrEmpty() || dto.Buffs.First().IsPermanent
                        ? 1
                        : 0).ToList();

                // Items are parented in this loop order, and the scroll table lays them out in
                // that order after the deferred reposition.
                foreach (var prizePlanPrize in prizePlanPrizesCaptured)
                {
                    CraftingRedeemedPrizeViewController redeemedPrizeViewController = CreateRedeemedPrizeViewController(prizePlanPrize);
                    ActivateRedeemedPrizeViewController(redeemedPrizeViewController, prizePlanType);
                }
            }
            else
            {
                // Update CraftingRedeemedPrizeViewController based on filter type.
                foreach (var redeemedPrizeViewController in RedeemedPrizeViewControllers)
                {
                    ActivateRedeemedPrizeViewController(redeemedPrizeViewController, prizePlanType);
                }
            }
        }

        /// <summary>
        /// Creates a redeemed prize view controller and sets it up.
        /// </summary>
        /// <param name="prizePlanPrize">Prize plan prizes.</param>
        private CraftingRedeemedPrizeViewController CreateRedeemedPrizeViewController(PrizePlanPrizesDto prizePlanPrize)
        {
            // Instantiate..
            CraftingRedeemedPrizeViewController redeemedPrizeViewController = ViewControllerExtensions.InstantiateUiViewController<CraftingRedeemedPrizeViewController>();
            // Init runs before parenting, so the view controller already knows its prize and
            // PrizePlanType when it is activated.
            redeemedPrizeViewController.Init(prizePlanPrize);
            // Parent it..
            AddItemToScrollView(redeemedPrizeViewController);
            // Store it..
            RedeemedPrizeViewControllers.Add(redeemedPrizeViewController);
            return redeemedPrizeViewController;
        }

        /// <summary>
        /// Method that activates or deactivates the appropriate CraftingRedeemedPrizeViewController.
        /// </summary>
        /// <param name="redeemedPrizeViewController">Redeemed prize view controller.</param>
        /// <param name="prizePlanType">Prize plan type.</param>
        private void ActivateRedeemedPrizeViewController(CraftingRedeemedPrizeViewController redeemedPrizeViewController, PrizePlanType prizePlanType)
        {
            // Activate or deactivate as needed
            bool active = PrizePlanTypeMatchesFilter(prizePlanType, redeemedPrizeViewController.PrizePlanType);
            // Items that don't match are hidden rather than destroyed, so cycling the filter back
            // needs no rebuild.
            redeemedPrizeViewController.SafeSetActive(active);
        }

        /// <summary>
        /// Checks if the given prizePlanType matches a given filter.
        /// </summary>
        /// <returns><c>true</c>, if the prize plan type matched the filter, <c>false</c> otherwise.</returns>
        /// <param name="prizePlanFilter">Prize plan filter.</param>
        /// <param name="prizePlanToCompare">Prize plan to compare.</param>
        private bool PrizePlanTypeMatchesFilter(PrizePlanType prizePlanFilter, PrizePlanType prizePlanToCompare)
        {
            // All is a wildcard filter. Any other filter must equal the item's type exactly.
            return (prizePlanFilter == PrizePlanType.Undefined) || (prizePlanToCompare == prizePlanFilter);
        }

        /// <summary>
        /// Method that deletes all CraftingRedeemedPrizeViewController.
        /// </summary>
        private void RemoveRedeemedPrizeViewControllers()
        {
            // Each item is detached as a child here, and the list is cleared afterwards. An empty
            // list is what tells UpdateScrollViewItems to rebuild.
            foreach (var craftingRedeemedPrizeViewController in RedeemedPrizeViewControllers)
            {
                RemoveItemFromScrollView(craftingRedeemedPrizeViewController);
            }

            RedeemedPrizeViewControllers.Clear();
        }

        /// <summary>
        /// Updates the list of redeeemed prizes.
        /// </summary>
        private void UpdateRedeemedPrizes()
        {
            // The indicator is hidden in the callback whether or not the call fails, so every
            // request shows exactly one indicator and hides it once.
            Singleton<UIService>.Instance.ShowActivityIndicator("Loading");

            Singleton<CraftingService>.Instance.UpdateRedeemedPrizes(
                (Error error) =>
                {
                    Singleton<UIService>.Instance.HideActivityIndicator();

                    if (error != null)
                    {

                        // Only Accept retries. Any other button leaves the list as it is, with no
                        // further request.
                        Singleton<AlertService>.Instance.AlertGenericNetworkErrorWithRetryDecision(error,
                            (response) => {
                                if (response.ButtonTypePressed == AlertButtonType.Accept)
                                {
                                    // A retry re-enters this method, so it shows the indicator
                                    // again and can prompt again if it fails.
                                    UpdateRedeemedPrizes();
                                }
                            },
                            false);
                    }

                });
        }

        /// <summary>
        /// Prize updates come in through this handler. It is registered only between ViewWillAppear
        /// and ViewWillDisappear, so hidden tabs don't rebuild.
        /// </summary>
        public void Handle(CraftingPrizePlanPrizesUpdatedEvent evt)
        {
            // forceUpdate rebuilds the list so that a newly redeemed prize is placed by date
            // instead of at the end.
            UpdateScrollView(forceUpdate: true);
        }
    }
}
