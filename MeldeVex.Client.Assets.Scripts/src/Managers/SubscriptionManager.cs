/*
 * Drives every subscription-related popup and decides which one the world tour menu should show
 * next. Each popup kind has one view-controller property that is non-null while that popup is on
 * screen. Show methods create the controller, wire its callbacks and add it to ViewManager, while
 * close methods remove it and clear the property. GetSubscriptionBannerDescription turns a user
 * subscription into the listing and plan data most popups need, and PurchaseFromPopup hands
 * purchases to SubscriptionsService. As a menu prompt provider, GetPromptsReady refreshes periodic
 * grants, then each ShowPrompt call shows at most one popup, checked in the order offer, rewards,
 * expiry, reminder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Subscriptions;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Subscriptions;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Inventory;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Components.Analytics;

namespace MeldeVex.Client.Assets.Scripts.Managers
{
    /// <summary>
    /// Used through the Singleton base's Instance, and registered as a world tour menu prompt
    /// provider so the menu can ask it for one popup at a time.
    /// </summary>
    public class SubscriptionManager : Singleton<SubscriptionManager>, IWorldTourMenuPromptProvider
    {
        /// <summary>
        /// User subscriptions that have had a reminder or expiry popup during this instance's
        /// lifetime. Expired subscriptions are added here too, so a subscription is never reminded
        /// after its expiry popup. Whether a refreshed DTO counts as already seen depends on
        /// UserSubscriptionDto's equality.
        /// </summary>
        private HashSet<TorneVik.Common.Subscriptions.UserSubscriptionDto> RemindedSubscriptions = new HashSet<TorneVik.Common.Subscriptions.UserSubscriptionDto>();
        /// <summary>
        /// User subscriptions whose expiry popup has already been shown by ShowPrompt, so each
        /// expiry is announced once per instance.
        /// </summary>
        private HashSet<TorneVik.Common.Subscriptions.UserSubscriptionDto> ExpiredSubscriptions = new HashSet<TorneVik.Common.Subscriptions.UserSubscriptionDto>();

        /// <summary>
        /// Each popup property doubles as an "is showing" flag, and its show method refuses to open
        /// a second copy while it is set.
        /// </summary>
        private SubscriptionAfterPurchasePopupViewController SubscriptionAfterPurchasePopupVC { get; set; }
        private SubscriptionExpiredPopupViewController SubscriptionExpiredPopupVC { get; set; }
        private SubscriptionRenewedPopupViewController SubscriptionRenewedPopupVC { get; set; }
        private SubscriptionRenewalReminderPopupViewController SubscriptionRenewalReminderPopupVC { get; set; }
        private SubscriptionManagementPopupViewController SubscriptionManagementPopupVC { get; set; }
        private SubscriptionAccumulatedRewardsPopupViewController SubscriptionAccumulatedRewardsPopupVC { get; set; }
        private SubscriptionOneTimeRewardsPopupViewController SubscriptionOneTimeRewardsPopupVC { get; set; }
        private SubscriptionOfferPopupViewController SubscriptionOfferPopupVC { get; set; }

        private Dictionary<string, Texture2D> LoadedPopupTextures { get; set; }
        
        /// <summary>
        /// Because the Obsolete error flag is set, writing new SubscriptionManager() anywhere fails
        /// to compile, so callers have to go through Instance.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public SubscriptionManager() {
            LoadedPopupTextures = new Dictionary<string, Texture2D>();
        }

        /// <summary>
        /// If this popup is already open, the call returns at once and onDismiss is not invoked.
        /// </summary>
        public void ShowAfterPurchasePopup(Models.Common.Subscription subscription, Action onDismiss = null) {
            if (SubscriptionAfterPurchasePopupVC != null) {
                return;
            }

            SubscriptionAfterPurchasePopupVC = ViewControllerExtensions.InstantiateUiViewController<SubscriptionAfterPurchasePopupViewController>();
            // Init runs before the controller is added to ViewManager. The dismiss callback goes
            // through the close method so the property is cleared.
            SubscriptionAfterPurchasePopupVC.Init(subscription, () => {
                CloseAfterPurchasePopup(onDismiss);
            });

            ViewManager.Instance.AddViewController(SubscriptionAfterPurchasePopupVC);
        }
        
        /// <summary>
        /// Hands onComplete to RemoveViewController rather than calling it directly. If no popup is
        /// open, onComplete is not invoked.
        /// </summary>
        private void CloseAfterPurchasePopup(Action onComplete = null) {
            if (SubscriptionAfterPurchasePopupVC == null) {
                return;
            }
            ViewManager.Instance.RemoveViewController(SubscriptionAfterPurchasePopupVC, onComplete);
            SubscriptionAfterPurchasePopupVC = null;
        }

        /// <summary>
        /// When an expiry popup is already showing, onDismiss fires immediately. When no banner
        /// description can be built, nothing is shown and onDismiss is not called.
        /// </summary>
        public void ShowSubscriptionExpiredPopup(TorneVik.Common.Subscriptions.UserSubscriptionDto userSubscription, Action onDismiss = null) {
            if (SubscriptionExpiredPopupVC == null) {
                var bannerDescription = GetSubscriptionBannerDescription(userSubscription);
                if (bannerDescription != null) {
                    // For a trial that has a full plan, the popup describes the full subscription,
                    // so its buy button buys the full plan's store listing.
                    if (bannerDescription.Subscription.IsTrial && bannerDescription.FullSubscriptionDescription != null) {
                        bannerDescription = bannerDescription.FullSubscriptionDescription;
                    }
                    
                    SubscriptionExpiredPopupVC = ViewControllerExtensions.InstantiateUiViewController<SubscriptionExpiredPopupViewController>();
                    SubscriptionExpiredPopupVC.Init(bannerDescription, () => {
                        CloseSubscriptionExpiredPopup(onDismiss);
                    }, () => {
                        // A purchase error calls onDismiss but leaves the popup open. A successful
                        // purchase closes the popup without calling onDismiss.
                        PurchaseFromPopup(bannerDescription.SubscriptionStoreListing, (error) => { onDismiss.SafeCall(); }, () => { CloseSubscriptionExpiredPopup(); });
                    });
                    
                    ViewManager.Instance.AddViewController(SubscriptionExpiredPopupVC);
                }
            }
            else {
                onDismiss.SafeCall();
            }
        }

        /// <summary>
        /// When the popup is open, onComplete goes to RemoveViewController. Otherwise it is called
        /// directly, so the caller is still notified.
        /// </summary>
        private void CloseSubscriptionExpiredPopup(Action onComplete = null) {
            if (SubscriptionExpiredPopupVC != null) {
                ViewManager.Instance.RemoveViewController(SubscriptionExpiredPopupVC, onComplete);
                SubscriptionExpiredPopupVC = null;
            }
            else {
                onComplete.SafeCall();
            }
        }

        /// <summary>
        /// Shows nothing when the user subscription has no store listing, and in that case
        /// onDismiss is not called.
        /// </summary>
        public void ShowSubscriptionRenewedPopup(TorneVik.Common.Subscriptions.UserSubscriptionDto userSubscription, Action onDismiss = null) {
            if (SubscriptionRenewedPopupVC == null) {
                var bannerDescription = GetSubscriptionBannerDescription(userSubscription);
                
                if (bannerDescription != null) {
                    SubscriptionRenewedPopupVC = ViewControllerExtensions.InstantiateUiViewController<SubscriptionRenewedPopupViewController>();
                    SubscriptionRenewedPopupVC.Init(bannerDescription, () => {
                        CloseSubscriptionRenewedPopup(onDismiss);
                    });
                    
                    ViewManager.Instance.AddViewController(SubscriptionRenewedPopupVC);
                }
            }
            else {
                onDismiss.SafeCall();
            }
        }

        /// <summary>
        /// Calls onComplete right after asking for removal instead of passing it to
        /// RemoveViewController, and also when no popup is open.
        /// </summary>
        private void CloseSubscriptionRenewedPopup(Action onComplete) {
            if (SubscriptionRenewedPopupVC != null) {
                ViewManager.Instance.RemoveViewController(SubscriptionRenewedPopupVC);
                SubscriptionRenewedPopupVC = null;
            }
            
            onComplete.SafeCall();
        }

        /// <summary>
        /// The popup gets two callbacks. The first is a plain dismiss. The second is a renew choice
        /// that opens the management popup for the same subscription once the reminder closes.
        /// </summary>
        public void ShowSubscriptionRenewalReminderPopup(TorneVik.Common.Subscriptions.UserSubscriptionDto userSubscription, Action onDismiss = null) {
            if (SubscriptionRenewalReminderPopupVC == null) {
                var bannerDescription = GetSubscriptionBannerDescription(userSubscription);

                if (bannerDescription != null) {
                    SubscriptionRenewalReminderPopupVC = ViewControllerExtensions.InstantiateUiViewController<SubscriptionRenewalReminderPopupViewController>();
                    SubscriptionRenewalReminderPopupVC.Init(bannerDescription, () => {
                        // Passing null as the subscription tells the close method this was a plain
                        // dismissal.
                        CloseSubscriptionRenewalReminderPopup(null, onDismiss);
                    }, () => {
                        CloseSubscriptionRenewalReminderPopup(userSubscription, onDismiss);
                    });
                

                    ViewManager.Instance.AddViewController(SubscriptionRenewalReminderPopupVC);
                }
            }
            else {
                onDismiss.SafeCall();
            }
        }

        /// <summary>
        /// With a subscription to renew, onComplete is forwarded to the management popup and fires
        /// only when that popup closes. Otherwise it runs immediately.
        /// </summary>
        private void CloseSubscriptionRenewalReminderPopup(TorneVik.Common.Subscriptions.UserSubscriptionDto subscriptionForRenew, Action onComplete) {
            if (SubscriptionRenewalReminderPopupVC != null) {
                ViewManager.Instance.RemoveViewController(SubscriptionRenewalReminderPopupVC);
                SubscriptionRenewalReminderPopupVC = null;
            }
            if (subscriptionForRenew != null) {
                ShowManagementPopup(subscriptionForRenew, onComplete);
            }
            else {
                onComplete.SafeCall();
            }
        }
    
        public void ShowManagementPopup(TorneVik.Common.Subscriptions.UserSubscriptionDto subscription, Action onDismiss = null) {
            if (SubscriptionManagementPopupVC == null) {
                SubscriptionManagementPopupVC = ViewControllerExtensions.InstantiateUiViewController<SubscriptionManagementPopupViewController>();
                // Unlike the expired, renewed and reminder popups, the banner description is
                // passed without a null check, so Init can receive null when the subscription has
                // no store listing.
                SubscriptionManagementPopupVC.Init(GetSubscriptionBannerDescription(subscription), () => {
                    CloseManagementPopup(onDismiss);
                });
                
                ViewManager.Instance.AddViewController(SubscriptionManagementPopupVC);
            }
            else {
                onDismiss.SafeCall();
            }
        }

        private void CloseManagementPopup(Action onComplete) {
            if (SubscriptionManagementPopupVC != null) {
                ViewManager.Instance.RemoveViewController(SubscriptionManagementPopupVC);
                SubscriptionManagementPopupVC = null;
            }
            onComplete.SafeCall();
        }

        /// <summary>
        /// Here the controller is added to ViewManager before Init, the reverse of the
        /// after-purchase, expired and offer popups.
        /// </summary>
        public void ShowSubscriptionAccumulatedRewardsPopup(PeriodicGrantsResponse periodicGrants, Action onDismiss = null) {
            if (SubscriptionAccumulatedRewardsPopupVC == null) {
                SubscriptionAccumulatedRewardsPopupVC = ViewControllerExtensions.InstantiateUiViewController<SubscriptionAccumulatedRewardsPopupViewController>();
                ViewManager.Instance.AddViewController(SubscriptionAccumulatedRewardsPopupVC);
                SubscriptionAccumulatedRewardsPopupVC.Init(periodicGrants, () => {
                    CloseSubscriptionAccumulatedRewardsPopup(onDismiss);
                });
            }
            else {
                onDismiss.SafeCall();
            }
        }

        private void CloseSubscriptionAccumulatedRewardsPopup(Action onComplete) {
            if (SubscriptionAccumulatedRewardsPopupVC != null) {
                ViewManager.Instance.RemoveViewController(SubscriptionAccumulatedRewardsPopupVC);
                SubscriptionAccumulatedRewardsPopupVC = null;
            }
            onComplete.SafeCall();
        }

        /// <summary>
        /// Copies each plan grant's commodity key and quantity into an adjustment, so a plan with
        /// two grants gives a two-item list, then reuses the list-based overload.
        /// </summary>
        public void ShowSubscriptionOneTimeRewardsPopup(Models.Common.Subscription subscription, Action onDismiss = null) {
            var adjustments = new List<TorneVik.Common.LineItemAdjustmentDto>();
            foreach (var grants in subscription.Grants) {
                var adjustment = new TorneVik.Common.LineItemAdjustmentDto() { CommodityKey = grants.CommodityKey, Quantity = grants.Quantity };
                adjustments.Add(adjustment);
            }

            ShowSubscriptionOneTimeRewardsPopup(adjustments, onDismiss);
        }

        /// <summary>
        /// Also used by ShowPrompt when the collected periodic grants come to exactly one
        /// adjustment.
        /// </summary>
        public void ShowSubscriptionOneTimeRewardsPopup(List<TorneVik.Common.LineItemAdjustmentDto> adjustments, Action onDismiss = null) {
            if (SubscriptionOneTimeRewardsPopupVC == null) {
                SubscriptionOneTimeRewardsPopupVC = ViewControllerExtensions.InstantiateUiViewController<SubscriptionOneTimeRewardsPopupViewController>();
                ViewManager.Instance.AddViewController(SubscriptionOneTimeRewardsPopupVC);
                SubscriptionOneTimeRewardsPopupVC.Init(adjustments, () => {
                    CloseSubscriptionOneTimeRewardsPopup(onDismiss);
                });
            }
            else {
                onDismiss.SafeCall();
            }
        }

        private void CloseSubscriptionOneTimeRewardsPopup(Action onComplete) {
            if (SubscriptionOneTimeRewardsPopupVC != null) {
                ViewManager.Instance.RemoveViewController(SubscriptionOneTimeRewardsPopupVC);
                SubscriptionOneTimeRewardsPopupVC = null;
            }
            onComplete.SafeCall();
        }
        
        /// <summary>
        /// Returns null when userSubscription is null or the plan has no store listing. A listing
        /// is expected to imply that GetSubscriptionById finds the plan, because IsTrial is read
        /// without a check.
        /// </summary>
        protected SubscriptionBannerDescription GetSubscriptionBannerDescription(TorneVik.Common.Subscriptions.UserSubscriptionDto userSubscription) {
            if (userSubscription != null) {
                var subscriptionId = userSubscription.SubscriptionId;

                var subscription = SubscriptionsService.Instance.GetSubscriptionById(subscriptionId);
                var subscriptionStoreListing = SubscriptionsService.Instance.GetSubscriptionStoreListing(subscriptionId);

                if (subscriptionStoreListing != null) {
                    var bannerDescription = new SubscriptionBannerDescription { SubscriptionStoreListing = subscriptionStoreListing, Subscription = subscription, UserSubscription = userSubscription};

                    // For a trial, a nested description of the full plan is attached, built from
                    // its plan, the user's subscription to it and its listing. The expiry popup
                    // switches to this nested description.
                    if (subscription.IsTrial) {
                        var fullGuid = subscription.FullSubscriptionId;
                        var fullSubscription = SubscriptionsService.Instance.GetSubscriptionById(fullGuid);
                        var fullUserSubscription = SubscriptionsService.Instance.GetUserSubscription(fullGuid);
                        var fullStoreListing = SubscriptionsService.Instance.GetSubscriptionStoreListing(fullGuid);
                        bannerDescription.FullSubscriptionDescription = new SubscriptionBannerDescription { SubscriptionStoreListing = fullStoreListing, Subscription = fullSubscription, UserSubscription = fullUserSubscription};
                    }
                    
                    return bannerDescription;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Returns without calling onDismiss if an offer popup is already open. The first Init
        /// callback is the buy action and the second is dismissal.
        /// </summary>
        internal void ShowSubscriptionOfferPopup(Models.Store.SubscriptionStoreListing storeListing, Action onDismiss = null)
        {
            if (SubscriptionOfferPopupVC != null)
            {
                return;
            }

            SubscriptionOfferPopupVC = ViewControllerExtensions.InstantiateUiViewController<SubscriptionOfferPopupViewController>();
            SubscriptionOfferPopupVC.Init(storeListing, () =>
            {
                // On a purchase error only onDismiss runs, and the popup stays open. On success
                // the popup closes without onDismiss, so the prompt flow's callback is not reached
                // on that path.
                PurchaseFromPopup(storeListing, (error) =>
                {
                    onDismiss.SafeCall();
                }, () =>
                {
                    CloseSubscriptionOfferPopup(storeListing);
                });
            }, () =>
            {
                CloseSubscriptionOfferPopup(storeListing, onDismiss);
            });

            ViewManager.Instance.AddViewController(SubscriptionOfferPopupVC);
        }

        /// <summary>
        /// Records the offer as shown before removing the popup, so both dismissing and buying mark
        /// it. Nothing is recorded if no offer popup is open.
        /// </summary>
        private void CloseSubscriptionOfferPopup(Models.Store.SubscriptionStoreListing storeListing, Action onComplete = null)
        {
            if (SubscriptionOfferPopupVC == null)
            {
                return;
            }
            SubscriptionsService.Instance.SaveShownSubscriptionOffer(storeListing);
            ViewManager.Instance.RemoveViewController(SubscriptionOfferPopupVC, onComplete);
            SubscriptionOfferPopupVC = null;
        }

        /// <summary>
        /// The activity indicator stays up while the buy sound plays. The indicator is hidden and
        /// the purchase begins only in the sound's onFinished callback, so the purchase starts
        /// after the sound ends.
        /// </summary>
        public void PurchaseFromPopup(Models.Store.SubscriptionStoreListing storeListing, Action<Error> onComplete = null, Action onPurchaseSuccess = null) {
            UIService.Instance.ShowActivityIndicator("Subscribing");
            
            AudioManager.Instance.PlaySound(AudioClipName.Effects.IapBuyButton, onFinished: (audioRef) =>
            {
                UIService.Instance.HideActivityIndicator();
                
                SubscriptionsService.Instance.PurchaseSubscription(storeListing, onComplete, onPurchaseSuccess);
            });
        }

        #region IWorldTourMenuPromptProvider

        /// <summary>
        /// Critical priority is passed to the menu's prompt ordering.
        /// </summary>
        public WorldTourMenuPromptProviderPriority Priority => WorldTourMenuPromptProviderPriority.Critical;

        /// <summary>
        /// Any error from refreshing periodic grants is ignored, and onComplete is always called so
        /// the menu can continue.
        /// </summary>
        public void GetPromptsReady(Action onComplete) {
            SubscriptionsService.Instance.UpdateInventoryPeriodicGrants(error => {
                onComplete.SafeCall();
            });
        }
        
        /// <summary>
        /// Shows at most one popup per call and returns right after starting it, passing results
        /// with all three flags true when that popup's dismissal completes. If nothing qualifies,
        /// it reports false, true, false.
        /// </summary>
        public void ShowPrompt(Action<WorldTourMenuPromptProviderResults> onComplete) {
            // A pending subscription offer comes first and stops the rest of the checks.
            var autoRenewPopup = SubscriptionsService.Instance.SubscriptionForPopup;
            if (autoRenewPopup != null) {
                ShowSubscriptionOfferPopup(autoRenewPopup, () => onComplete.SafeCall(new WorldTourMenuPromptProviderResults(true, true, true)));
                return;
            }

            var periodicGrantsResponse = SubscriptionsService.Instance.InventoryPeriodicGrants;
            if (periodicGrantsResponse != null) {
                // The stored grants are reset before anything is shown, so the same grants are not
                // shown again on the next call. This also happens when the response holds no grant
                // items.
                SubscriptionsService.Instance.ResetInventoryPeriodicGrants();
                if (periodicGrantsResponse.Grants != null && periodicGrantsResponse.Grants.Count > 0) {
                    // All grant items' adjustments are flattened into one list. For example, items
                    // with one and two adjustments give three, which picks the accumulated popup.
                    // Exactly one adjustment picks the one-time popup, and grant items with no
                    // adjustments at all also fall to the accumulated popup.
                    var adjustments = periodicGrantsResponse.Grants.SelectMany(periodicGrantItems => periodicGrantItems.Adjustments).ToList();
                    if (adjustments.Count == 1) {
                        ShowSubscriptionOneTimeRewardsPopup(adjustments, () => onComplete.SafeCall(new WorldTourMenuPromptProviderResults(true, true, true)));    
                    }
                    else {
                        ShowSubscriptionAccumulatedRewardsPopup(periodicGrantsResponse, () => onComplete.SafeCall(new WorldTourMenuPromptProviderResults(true, true, true)));
                    }
                    return;
                }
            }
            
            var userSubscriptions = SubscriptionsService.Instance.UserSubscriptions;
            if (userSubscriptions != null) {
                // Only subscriptions without auto-renewal are checked, in list order, and the
                // first one that needs a popup wins.
                foreach (var x in userSubscriptions.FindAll(x => !x.AutoRenewal)) {
                    if (x.IsUserSubscriptionExpired()) {
                        if (!ExpiredSubscriptions.Contains(x)) {
                            // Adding an expired subscription to both sets stops it from getting a
                            // later reminder popup as well as a repeat expiry popup.
                            ExpiredSubscriptions.Add(x);
                            RemindedSubscriptions.Add(x);
                            ShowSubscriptionExpiredPopup(x, () => onComplete.SafeCall(new WorldTourMenuPromptProviderResults(true, true, true)));
                            Singleton<AnalyticsService>.Instance.TrackSubscription(x, AnalyticModels.SubscriptionInfo.Status.Expired);
                            return;
                        }
                    } else if (x.IsUserSubscriptionReminderRequired()) {
                        var subscription = SubscriptionsService.Instance.GetSubscriptionById(x.SubscriptionId);
                        // Trial subscriptions never get a renewal reminder, and each non-trial
                        // subscription is reminded once per instance.
                        if (!RemindedSubscriptions.Contains(x) && !subscription.IsTrial) {
                            RemindedSubscriptions.Add(x);
                            ShowSubscriptionRenewalReminderPopup(x, () => onComplete.SafeCall(new WorldTourMenuPromptProviderResults(true, true, true)));
                            Singleton<AnalyticsService>.Instance.TrackSubscription(x, AnalyticModels.SubscriptionInfo.Status.NotAutoRenew);
                            return;
                        }
                    }
                }
            }
            
            // Reached when there is no offer, no grant items and no subscription needing an expiry
            // or reminder popup.
            onComplete.SafeCall(new WorldTourMenuPromptProviderResults(false, true, false));
        }
        #endregion
    }
}
