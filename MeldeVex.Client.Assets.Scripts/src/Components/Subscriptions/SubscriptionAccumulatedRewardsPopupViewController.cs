/*
 * Drives the accumulated subscription rewards popup. It gathers every item adjustment from the
 * periodic grants and builds one reward item view controller for each. Once the popup's own intro
 * ends, it plays their intros in turn. On dismiss, it credits the items to the local inventory and
 * steps through them with reward summaries before it runs the caller's callback. ItemAdjustments
 * and RewardVCs are matched by position, and the dismiss sequence consumes both from the front.
 * CanDismiss becomes true only after the reward intros finish, and IsAnimationInProgress keeps a
 * second dismiss sequence from starting while one is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Inventory;
using TorneVik.Client.Services;
using TorneVik.Common;
using UnityEngine;
using TorneVik;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;

namespace MeldeVex.Client.Assets.Scripts.Components.Subscriptions
{
    public class SubscriptionAccumulatedRewardsPopupViewController : ViewController
    {
        #region Private Fields

        private bool _isAnimationInProgress;

        #endregion

        #region Setter / Getter Properties

        private List<LineItemAdjustmentDto> ItemAdjustments { get; set; }

        private List<SubscriptionAccumulatedRewardItemViewController> RewardVCs { get; set; }

        private SkippableCoroutine RewardsCoroutine { get; set; }

        private Action OnDismissAction { get; set; }

        private bool CanDismiss { get; set; }

        /// <summary>
        /// Besides storing the flag, the setter disables the view's dismiss button while the flag
        /// is true and enables it again when it is false.
        /// </summary>
        private bool IsAnimationInProgress
        {
            get { return _isAnimationInProgress; }
            set { _isAnimationInProgress = value; SubscriptionAccumulatedRewardsPopupView view = GetView<SubscriptionAccumulatedRewardsPopupView>(); if (view != null) { view.DismissButtonEnabled = (!value); } }
        }

        public override NavigationContentType NavigationContentType { get { return NavigationContentType.ClaimControl; } }

        #endregion

        #region Public Methods

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(HeaderConfig.Hidden(), true);
        }

        /// <summary>
        /// Grants are flattened in order, so two grants with two and three adjustments give five
        /// rewards. CanDismiss starts false, so DismissView ignores the stored onComplete until the
        /// reward intros have ended.
        /// </summary>
        public void Init(PeriodicGrantsResponse periodicGrants, Action onComplete = null)
        {
            ItemAdjustments = new List<LineItemAdjustmentDto>();
            foreach (PeriodicGrantDto grant in periodicGrants.Grants)
            {
                foreach (var adjustment in grant.Adjustments)
                {
                    ItemAdjustments.Add(adjustment);
                }
            }

            RewardVCs = new List<SubscriptionAccumulatedRewardItemViewController>();

            var view = GetView<SubscriptionAccumulatedRewardsPopupView>();
            view.HeaderLabelText = MenuUISettings.SubscriptionUI.SubscriptionRewardHeader;
            view.DescriptionLabelText = MenuUISettings.SubscriptionUI.SubscriptionDailyRewardDescription;

            view.Init();

            OnDismissAction = onComplete;
            CanDismiss = false;

            var claimVariety = AccumulatedRewardsClaimAnimationVariety.Left;

            //Create a reward entry for each item in the ItemAdjustments list
            foreach (var adjustmentDto in ItemAdjustments)
            {
                var itemVC = ViewControllerExtensions.InstantiateUiViewController<SubscriptionAccumulatedRewardItemViewController>();
                itemVC.Init(adjustmentDto, claimVariety);
                RewardVCs.Add(itemVC);
                AddChild(itemVC, view.RewardTableTransform);
                view.RewardGrid.AddChild(itemVC.transform);

                // Advances the animation variety to the next integer value and wraps at the enum's
                // member count. For example, with three members numbered 0 to 2 and a start at 0,
                // five rewards get 0, 1, 2, 0, 1.
                claimVariety = (AccumulatedRewardsClaimAnimationVariety)(((int)claimVariety + 1) % Enum.GetValues(typeof(AccumulatedRewardsClaimAnimationVariety)).Length);
            }
        }

        #endregion

        protected override void ViewDidLoad()
        {
            int depth = 1050;
            AddViewControllerPanel(depth);
            BasePanelDepth = depth;
        }

        /// <summary>
        /// Starts the reward sequence, then subscribes to dismiss presses; ViewWillDisappear
        /// removes the subscription. When the sequence ends, the dismiss button appears after the
        /// extra animation if the reward count is within the view's limit, otherwise at once. With
        /// a limit of 4, three rewards play the animation first and six skip it.
        /// </summary>
        protected override void ViewDidAppear()
        {
            var view = GetView<SubscriptionAccumulatedRewardsPopupView>();

            AnimateRewardViews(() =>
            {
                var extraAnimationCallback = new Action(() =>
                {
                    view.DismissButtonTransform.SafeActivate();
                });

                CanDismiss = true;
                view.TurnOffTapToSkipCell();

                if (RewardVCs != null && RewardVCs.Count <= view.MaxItemCountToPlayAnimation)
                {
                    view.PlayExtraAnimation(extraAnimationCallback);
                }
                else
                {
                    extraAnimationCallback.SafeCall();
                }
            });

            view.DismissButtonPressed += DismissButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            SubscriptionAccumulatedRewardsPopupView view = GetView<SubscriptionAccumulatedRewardsPopupView>();
            view.DismissButtonPressed -= DismissButtonPressedHandler;
        }

        #region Helpers

        /// <summary>
        /// The tap-to-skip callback checks RewardsCoroutine for null because the cell is set up
        /// before the coroutine handle is stored.
        /// </summary>
        private void AnimateRewardViews(Action onComplete)
        {
            var view = GetView<SubscriptionAccumulatedRewardsPopupView>();

            view.SetUpTapToSkipCell(() =>
            {
                if (RewardsCoroutine != null)
                {
                    RewardsCoroutine.Skip();
                }
            });

            RewardsCoroutine = this.StartSkippableCoroutine(Co_AnimateRewardViews(onComplete));
        }

        /// <summary>
        /// Polls every 0.1 seconds until the view's own intro is done. Each reward intro is started
        /// without waiting for it to finish; only the delay between starts is awaited, so intros
        /// overlap when they run longer than DelayBetweenAnimations.
        /// </summary>
        private IEnumerator Co_AnimateRewardViews(Action onComplete)
        {
            var view = GetView<SubscriptionAccumulatedRewardsPopupView>();

            view.RepositionTable();

            while (view.IsAnimating)
            {
                yield return new SkippableWaitForSeconds(0.1f);
            }

            foreach (var vc in RewardVCs.ToList())
            {
                StartCoroutine(Co_PlayRewardIntro(vc));

                yield return StartCoroutine(Co_WaitForIntroCallbackTime(view.DelayBetweenAnimations));
            }

            onComplete.SafeCall();
        }

        private IEnumerator Co_WaitForIntroCallbackTime(float delay)
        {
            yield return new SkippableWaitForSeconds(delay);
        }

        private IEnumerator Co_PlayRewardIntro(SubscriptionAccumulatedRewardItemViewController vc)
        {
            yield return vc.PlayIntroAnimation();
        }

        /// <summary>
        /// Runs the stored callback at most once, because the field is cleared before the call and
        /// a second dismissal finds null. Nothing happens before CanDismiss is set.
        /// </summary>
        private void DismissView()
        {
            if (CanDismiss == true)
            {
                var callback = OnDismissAction;
                OnDismissAction = null;

                callback.SafeCall();
            }
        }

        /// <summary>
        /// Ignored while a dismiss sequence is running. The inventory is credited before any
        /// animation starts.
        /// </summary>
        private void DismissButtonPressedHandler(object sender, EventArgs e)
        {
            if (!IsAnimationInProgress)
            {
                IsAnimationInProgress = true;

                AdjustItemsLocally();
                // A copy is passed because AnimateItemAdjustments removes entries as it goes;
                // ItemAdjustments is then cleared so the credited items are not credited again.
                AnimateItemAdjustments(new List<LineItemAdjustmentDto>(ItemAdjustments));
                ItemAdjustments.Clear();
            }
        }

        /// <summary>
        /// Credits each adjustment's quantity under its commodity key on the client. It then raises
        /// one event for the whole inventory rather than one per item.
        /// </summary>
        private void AdjustItemsLocally()
        {
            foreach (var itemAdjustment in ItemAdjustments)
                Singleton<InventoryService>.Instance.AdjustInventoryLocally(itemAdjustment.CommodityKey, itemAdjustment.Quantity);

            DomainEvents.Raise(new EntireInventoryUpdatedEvent());
        }

        /// <summary>
        /// Returns an empty list for null or empty input; otherwise it returns one Prize per
        /// adjustment, in order.
        /// </summary>
        private List<Prize> GetClaimedGiftPrizes(List<LineItemAdjustmentDto> adjustments)
        {
            List<Prize> prizeList = new List<Prize>();

            if (!adjustments.IsNullOrEmpty())
            {
                prizeList = adjustments.Select(a => new Prize(a.CommodityKey, a.Quantity)).ToList();
            }

            return prizeList;
        }

        /// <summary>
        /// With no prizes, the callback runs at once so the recursive sequence keeps going.
        /// </summary>
        private void ShowClaimedGifts(List<LineItemAdjustmentDto> adjustments, Vector3 giftSpawnPoint, Action onComplete)
        {
            List<Prize> prizeList = GetClaimedGiftPrizes(adjustments);

            if (prizeList.Count > 0)
            {
                GameManager.Instance.ShowQuickRewardSummary(prizeList, giftSpawnPoint, onComplete);
            }
            else
            {
                onComplete.SafeCall();
            }
        }

        /// <summary>
        /// Handles one reward per call: it shows a summary for the first adjustment at the first
        /// reward view's item position, hides that view, drops the head of both lists and recurses.
        /// RewardVCs must have at least as many entries as items, and Init builds them one for one.
        /// Once items is empty, DismissView runs first and only then is IsAnimationInProgress
        /// cleared, which re-enables the button.
        /// </summary>
        private void AnimateItemAdjustments(List<LineItemAdjustmentDto> items)
        {
            if (items.Count > 0)
            {
                ShowClaimedGifts(items.First().ConvertElementToList(), RewardVCs.First().RewardItemParent.position, () =>
                {
                    RewardVCs.First().SetViewIsVisible(false, true, onComplete: () =>
                    {
                        RewardVCs.RemoveFirst();
                        items.RemoveFirst();

                        AnimateItemAdjustments(items);
                    });
                });
            }
            else
            {
                DismissView();
                IsAnimationInProgress = false;
            }
        }

        #endregion
    }
}
