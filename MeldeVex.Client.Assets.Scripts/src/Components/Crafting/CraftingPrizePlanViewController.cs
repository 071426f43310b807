/*
 * Drives a single prize plan card. Init stores the plan and starts the buff timer, and RefreshView
 * pushes the plan, its recipe ingredients and whether it can be redeemed into the
 * CraftingPrizePlanView. Domain event and view button subscriptions are added in ViewDidAppear and
 * removed in ViewWillDisappear, so inventory changes refresh the card only while it is showing. A
 * redeem press first hides the tutorial prompt, then redeems. On success,
 * CraftingPrizePlanViewManager plays the reward sequence, after which plans and buffs are
 * refetched and a popup appears if this plan now has a different recipe. PrizePlan must be set by
 * Init before RefreshView or any handler runs, because they all dereference it.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Crafting;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Crafting;
using TorneVik.Client.Services;
using TorneVik.Common;
using InventoryItemUpdatedEvent = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryItemUpdatedEvent;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    public class CraftingPrizePlanViewController : BaseCraftingPrizePlanViewController, IDomainEventHandler,
                                                   IDomainEventHandler<EntireInventoryUpdatedEvent>,
                                                   IDomainEventHandler<InventoryItemUpdatedEvent>
    {
        #region Properties

        /// <summary>
        /// Set by Init and read by the accessors and every handler. Reading it before Init throws a
        /// NullReferenceException.
        /// </summary>
        private PrizePlanDto PrizePlan { get; set; }

        /// <summary>
        /// The pending tooltip-hide coroutine, or null when none is scheduled. Keeping it lets a
        /// new letter press restart the delay instead of stacking several hides.
        /// </summary>
        private Coroutine ScheduledTooltipHideCoroutine { get; set; }

        #endregion

        #region Accessors

        public string PrizePlanId
        {
            get { return PrizePlan.Id; }
        }

        public PrizePlanType PrizePlanType
        {
            get { return PrizePlan.Type; }
        }

        public Transform RedeemButtonTransform
        {
            get
            {
                var craftingPrizePlanView = GetView<CraftingPrizePlanView>();
                // Returns null when no CraftingPrizePlanView is found, so callers must handle
                // null.
                return craftingPrizePlanView != null ? craftingPrizePlanView.RedeemButtonTransform : null;
            }
        }

        #endregion


        public void Init(PrizePlanDto prizePlan, PrizePlanPrizesDto prizePlanPrize)
        {
            WoFDebug.Assert(prizePlan != null, "prizePlan should not be null.");
            PrizePlan = prizePlan;

            // The tick handler below writes this timer's remaining time into the view, and the
            // expiry handler clears it.
            SetupBuffTimer(prizePlanPrize);
        }

        #region ViewController

        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();

            RefreshView();
        }

        protected override void ViewDidAppear()
        {
            base.ViewDidAppear();

            // Paired with the unregister in ViewWillDisappear. Inventory events raised while the
            // card is hidden do not refresh it.
            DomainEvents.RegisterDomainEventHandler(this);

            var prizePlanView = GetView<CraftingPrizePlanView>();
            prizePlanView.LetterButtonPressed += LetterButtonPressedHandler;
            prizePlanView.RedeemButtonPressed += RedeemButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            base.ViewWillDisappear();

            DomainEvents.UnregisterDomainEventHandler(this);

            var prizePlanView = GetView<CraftingPrizePlanView>();
            prizePlanView.LetterButtonPressed -= LetterButtonPressedHandler;
            prizePlanView.RedeemButtonPressed -= RedeemButtonPressedHandler;
        }

        private void RefreshView()
        {
            var prizePlanView = GetView<CraftingPrizePlanView>();
            // Queried again on every refresh, so an inventory change can turn redeemability on or
            // off.
            var canRedeem = CraftingService.Instance.IsPrizePlanRedeemable(PrizePlan.Id);
            
            prizePlanView.Init(PrizePlan, CraftingService.Instance.GetRecipeIngredients(PrizePlan), canRedeem);
        }

        #endregion

        #region Private Methods

        #region LetterButton

        private void LetterButtonPressedHandler(object sender, LetterPressedEventArgs args)
        {
            var prizePlanView = GetView<CraftingPrizePlanView>();

            prizePlanView.SetTooltipsActive = true;

            // Cancelling first keeps only one hide pending. With a delay of D, presses at t=0 and
            // t=1 keep the tooltips up until t=1+D.
            CancelScheduledTooltipHide();

            ScheduledTooltipHideCoroutine =
                this.StartCoroutine(CoEx.Co_WaitForSeconds(MenuUISettings.CraftingUI.TooltipHideDelay),
                                    () =>
                                    {
                                        // The view can be destroyed before the delay elapses.
                                        if (!prizePlanView.IsInvalidOrDestroyed())
                                        {
                                            prizePlanView.SetTooltipsActive = false;
                                        }
                                        // Clearing the field stops CancelScheduledTooltipHide from
                                        // later stopping a coroutine that has already finished.
                                        ScheduledTooltipHideCoroutine = null;
                                    });
        }

        void CancelScheduledTooltipHide()
        {
            if (ScheduledTooltipHideCoroutine != null)
            {
                StopCoroutine(ScheduledTooltipHideCoroutine);
                ScheduledTooltipHideCoroutine = null;
            }
        }

        #endregion

        #region RedeemButton

        private void RedeemButtonPressedHandler(object sender, EventArgs args)
        {
            UIService.Instance.ShowActivityIndicator("Redeeming");
            // The redeem request is sent only from the callback given to HidePrompt.
            TutorialService.Instance.HidePrompt(RedeemPrizePlanOnTutorialPromptComplete);
        }

        private void RedeemPrizePlanOnTutorialPromptComplete()
        {
            CraftingService.Instance.RedeemRecipe(
                PrizePlan.Id,
                PrizePlan.Recipe.Id,
                (error) =>
                     {
                         UIService.Instance.HideActivityIndicator();
                         // The button becomes active again only on error. After a success it stays
                         // inactive while the reward plays.
                         GetView<CraftingPrizePlanView>().RedeemButtonActive = error != null;

                         if (error == null)
                         {
                             // The view's letter animation is passed in as the first stage. The
                             // manager blocks input until both it and the reward moment finish.
                             CraftingPrizePlanViewManager.Instance.PlayRewardAnimation(PrizePlan, GetView<CraftingPrizePlanView>().PlayLetterAnimations, OnRewardAnimationCompleted);
                         }
                         else
                         {
                             AlertService.Instance.AlertGenericNetworkError(error);
                         }
                     });
        }

        private void OnRewardAnimationCompleted()
        {
            UIService.Instance.ShowActivityIndicator(CraftingConstants.CraftingScreen.CraftingPrizePlanLoadingText);

            CraftingService.Instance.UpdatePrizePlansAndBuffs(
                (error) =>
                    {
                        UIService.Instance.HideActivityIndicator();

                        // Check if we already have the next recipe unlocked, and prompt the user of it
                        var prizePlans = CraftingService.Instance.AvailablePrizePlans;
                        // Looks up the same plan id among the refreshed plans. If plan "A" had
                        // recipe 1 and now shows recipe 2, the plan advanced and the popup is
                        // shown.
                        var nextPlan = prizePlans.Find(item => PrizePlan.Id == item.Id);
                        if (nextPlan != null && PrizePlan.Recipe.Id != nextPlan.Recipe.Id)
                        {
                            CraftingManager.Instance.ShowPrizePlansPopup(nextPlan.ConvertElementToList());
                        }
                    });
        }

        #endregion

        #region Domain Event Handlers

        public void Handle(EntireInventoryUpdatedEvent evt)
        {
            RefreshView();
        }

        public void Handle(InventoryItemUpdatedEvent evt)
        {
            // Item events flagged as part of a whole-inventory update are skipped, leaving the
            // refresh to the EntireInventoryUpdatedEvent handler.
            if (evt.EntireInventoryUpdated)
            {
                return;
            }

            RefreshView();
        }

        #endregion

        #region Buff Timer

        protected override void BuffTimerTickHandler(object sender, EventArgs args)
        {
            // Guards against a tick arriving after the timer has been cleaned up.
            if (BuffTimer == null)
            {
                return;
            }

            var prizePlanView = GetView<CraftingPrizePlanView>();
            prizePlanView.TimeRemaining = BuffTimer.FormattedTimeRemaining();
        }

        protected override void BuffTimerExpiredHandler(object sender, EventArgs args)
        {
            var prizePlanView = GetView<CraftingPrizePlanView>();
            // Null clears the remaining-time display before the base class cleans up the timer.
            prizePlanView.TimeRemaining = null;
            CleanupBuffTimer();
        }

        #endregion

        #endregion
    }
}
