/*
 * Shows a full-screen claim panel for a batch of prizes. Init consolidates the prizes and builds
 * one reward child controller for each, and when the view appears a skippable coroutine starts
 * each reward's intro in turn and then reveals the dismiss button. Pressing dismiss adds every
 * prize to the local inventory, raises one inventory-updated event and runs the completion
 * callback at most once. Init must run before the view appears, because the animation and dismiss
 * paths read the Prizes and RewardVCs lists that Init creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Components.Analytics;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Inbox;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using Prize = MeldeVex.Common.Models.Game.Prize;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using TorneVik.Common;
using TorneVik.Client.Services;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.Inbox
{
    public class InboxClaimAllViewController : ViewController
    {
        #region Public_Methods

        public InboxClaimAllViewController()
        {
        }

        #endregion

        #region Private_Properties

        /// <summary>
        /// Consolidated prize list, which is never null after Init because a null consolidation
        /// result falls back to an empty list; the animation loop and the inventory update then
        /// simply do nothing.
        /// </summary>
        private List<Prize> Prizes { get; set; }
        private List<InboxClaimAllRewardViewController> RewardVCs { get; set; }
        private SkippableCoroutine RewardsCoroutine { get; set; }
        private Action OnDismissAction { get; set; }
        /// <summary>
        /// Gate for DismissView. It is false from Init until the reward animation completes, and
        /// false again after the first dismissal.
        /// </summary>
        private bool CanDismiss { get; set; }
        #endregion

        public override NavigationContentType NavigationContentType
        {
            get { return NavigationContentType.ClaimControl; }
        }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            // Asks navigation to hide the header while this panel is shown.
            return new NavigationHeaderStateRequest(HeaderConfig.Hidden(), true);
        }
        public void Init(List<Prize> prizes, Action onComplete = null)
        {
            // Consolidate the list
            Prizes = RewardsHelper.ConsolidatePrizeList(prizes) ?? new List<Prize>();

            RewardVCs = new List<InboxClaimAllRewardViewController>();

            var view = GetView<InboxClaimAllView>();

            view.Init();

            OnDismissAction = onComplete;
            CanDismiss = false;

            // Rewards get animation varieties in turn, starting at Left.
            var variety = InboxService.ClaimAnimationVariety.Left;

            foreach (var reward in Prizes)
            {
                var vc = ViewControllerExtensions.InstantiateUiViewController<InboxClaimAllRewardViewController>(null);
                vc.Init(reward, variety);

                RewardVCs.Add(vc);

                // Registers vc as a child controller under the reward table and also places its
                // transform in the grid layout.
                AddChild(vc, view.RewardTableTransform, false);
                view.RewardGrid.AddChild(vc.transform);

                // Advances by one and wraps modulo the number of enum values, so the result always
                // lies in 0..count-1. For example, with three values, starting from 2 the next is
                // (2+1)%3 = 0.
                variety =
                    (InboxService.ClaimAnimationVariety) (((int) variety + 1)%Enum.GetValues(typeof(InboxService.ClaimAnimationVariety)).Length);
            }
        }

        #region Lifecycle

        protected override void ViewDidLoad()
        {
            // The panel is added at the inbox claim-all depth, and BasePanelDepth is set to the
            // same value.
            var depth = UISettings.BaseDepths.InboxDepths.ClaimAllPanelDepth;
            AddViewControllerPanel(depth, true);
            BasePanelDepth = depth;
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<InboxClaimAllView>();

            // This callback enables dismissal and removes the tap-to-skip cell before the dismiss
            // button is shown.
            AnimateRewardViews(() =>
            {
                Action action = () =>
                {
                    view.DismissButtonTransform.SafeActivate();
                };

                CanDismiss = true;
                view.TurnOffTapToSkipCell();

                // Small batches play the extra animation, which reveals the dismiss button when it
                // finishes; larger batches show the button at once. For example, with
                // MaxItemCountToPlayAnimation at 4, three rewards play it and six do not.
                if (RewardVCs != null && RewardVCs.Count <= view.MaxItemCountToPlayAnimation)
                {
                    view.PlayExtraAnimation(action);
                }
                else
                {
                    action.SafeCall();
                }
            });

            // Subscribed here and removed in ViewWillDisappear, so repeated appearances do not
            // stack handlers.
            view.DismissButtonPressed += DismissButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<InboxClaimAllView>();
            view.DismissButtonPressed -= DismissButtonPressedHandler;
        }

        #endregion


        #region Private_Methods

        private void AnimateRewardViews(Action onComplete)
        {
            var view = GetView<InboxClaimAllView>();

            // Init tap to skip if necessary
            view.SetUpTapToSkipCell(() =>
            {
                if (RewardsCoroutine != null)
                {
                    RewardsCoroutine.Skip();
                }
            });

            // Start the rewards coroutine
            RewardsCoroutine = this.StartSkippableCoroutine(Co_AnimateRewardViews(onComplete));
        }

        private IEnumerator Co_AnimateRewardViews(Action onComplete)
        {
            var view = GetView<InboxClaimAllView>();

            var rewardCount = 0;
            // Intros are started with plain StartCoroutine and not awaited, so they overlap. Only
            // the delays between starts and the final wait use skippable waits.
            foreach (var vc in RewardVCs)
            {
                rewardCount++;

                // If this is not the first reward, wait for the specified delay time before starting the next reward intro
                if (rewardCount > 1)
                {
                    yield return Co_WaitForIntroCallbackTime(view.DelayBetweenAnimations);
                }

                // Start the reward intro
                StartCoroutine(Co_PlayRewardIntro(vc));
            }

            // Wait for the total reward remover time before calling the onComplete
            yield return new SkippableWaitForSeconds(view.TotalRewardsRemoverTimeInSeconds);
            // The final wait is measured from the last intro's start, not its end, so when
            // onComplete fires depends on TotalRewardsRemoverTimeInSeconds.
            onComplete.SafeCall();
        }

        private IEnumerator Co_WaitForIntroCallbackTime(float delay)
        {
            yield return new SkippableWaitForSeconds(delay);
        }

        private IEnumerator Co_PlayRewardIntro(InboxClaimAllRewardViewController vc)
        {
            yield return vc.PlayIntroAnimation();
        }

        /// <summary>
        /// The prizes are applied only by a press that dismisses, and CanDismiss is then cleared so
        /// later presses do not add them again.
        /// </summary>
        private void DismissView()
        {
            if (CanDismiss)
            {
                CanDismiss = false;
                AdjustPrizesLocally();
                // The callback is taken and cleared before it is invoked, so it cannot run a
                // second time.
                var action = OnDismissAction;
                OnDismissAction = null;

                action.SafeCall();

                WoFDebug.Log("Dismissing view?");
            }
        }

        private void DismissButtonPressedHandler(object sender, EventArgs e)
        {
            DismissView();
        }

        private void AdjustPrizesLocally()
        {
            foreach (var prize in Prizes)
            {
                // Each entry of the consolidated list adds its quantity under its commodity key. A
                // single EntireInventoryUpdatedEvent follows the loop rather than one per prize.
                Singleton<InventoryService>.Instance.AdjustInventoryLocally(prize.CommodityKey, prize.Quantity);
            }

            DomainEvents.Raise(new EntireInventoryUpdatedEvent());
        }

        #endregion
    }

}
