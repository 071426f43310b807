/*
 * Shows a popup for managing the player's subscription, choosing one of three layouts: a paid
 * active subscription, a trial, or no subscription at all. Init stores the banner description and
 * a fallback store listing, wires both buttons and calls UpdateActiveState. UpdateActiveState
 * rebuilds the containers, labels, fallback purchase banner and expiry countdown from that stored
 * state. A WeekLeftTimer drives the countdown label, and when it runs out it calls
 * UpdateActiveState again. Button presses, purchases and offer expiry are only forwarded as events
 * for an owner to handle, and CleanUp detaches the timer and banner handlers.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using Object = UnityEngine.Object;

namespace MeldeVex.Client.Assets.Scripts.Components.Subscriptions
{
	public class SubscriptionManagementPopupView : View
	{
        [Header("Subscription")]
        [SerializeField] private GameObject _subscriptionContainer;
        [SerializeField] private UITexture _imageTexture;

        [Header("No Subscription")]
        [SerializeField] private GameObject _noSubscriptionContainer;
        [SerializeField] private GameObject _subscriptionBannerCellContainer;
        [SerializeField] private SubscriptionBannerCell _subscriptionBannerCellPrefab;

        [Header("Texts")]
        [SerializeField] private UILabel _timerLabel;
        [SerializeField] private UILabel _messageLabel;
        [SerializeField] private UILabel _descriptionLabel;

        [Header("Buttons")]
        [SerializeField] private UILabel _actionButtonLabel;
        [SerializeField] private UIButton _actionButton;
        [SerializeField] private UIButton _cancelButton;

        internal event EventHandler SubscriptionTimerExpired;
        internal event EventHandler PurchaseMade;
        internal event EventHandler OfferTimerExpired;
        internal event EventHandler ActionButtonPressed;
        internal event EventHandler BackButtonPressed;

        /// <summary>
        /// Write-only switch for the countdown: a value clears the timer label and starts a fresh
        /// timer toward that time, while null hides the label and tears down any running timer.
        /// </summary>
        private DateTime? Expiry
        {
            set
            {
                if (value != null)
                {
                    _timerLabel.SafeSetText(string.Empty);
                    StartSubscriptionTimer(value.Value);
                }
                else
                {
                    _timerLabel.SafeDeactivate();
                    CleanUpSubscriptionTimer();
                }
            }
        }

        private WeekLeftTimer SubscriptionTimer { get; set; }
        private SubscriptionBannerCell SubscriptionBanner { get; set; }
        private SubscriptionBannerDescription SubscriptionDescription { get; set; }
        /// <summary>
        /// Active means a description with a user subscription that is not expired. A null
        /// description or null user subscription counts as inactive, so later code reads
        /// UserSubscription only when this is true.
        /// </summary>
        private bool IsSubscriptionActive => SubscriptionDescription != null && SubscriptionDescription.UserSubscription != null && !SubscriptionDescription.UserSubscription.IsUserSubscriptionExpired();
        /// <summary>
        /// A trial always implies active, so the UI treats a trial like no subscription for the
        /// containers and the action button, but still loads its image and shows its message.
        /// </summary>
        private bool IsSubscriptionTrial => IsSubscriptionActive && SubscriptionDescription.Subscription.IsTrial;
        private SubscriptionStoreListing FallbackStoreListing { get; set; }

        public override HardwareBackButtonSupport HardwareBackButtonResponse => HardwareBackButtonSupport.Respond;

        internal void Init(SubscriptionBannerDescription bannerDescription, SubscriptionStoreListing fallbackStoreListing)
        {
            // Matches the panel depth of 1040 that the controller adds in ViewDidLoad.
            BasePanelDepth = 1040;
            SubscriptionDescription = bannerDescription;
            FallbackStoreListing = fallbackStoreListing;
            _actionButton.RegisterOnClickDelegate(OnActionButtonPressed);
            _cancelButton.RegisterOnClickDelegate(OnBackButtonPressed);
            UpdateActiveState();
        }

        private void UpdateActiveState()
        {
            // Cleared first so a timer from an earlier pass never keeps ticking; it is started
            // again below only when auto-renewal is off.
            Expiry = null;

            //Display the correct container
            var isSubscriptionActive = IsSubscriptionActive;
            var isSubscriptionTrial = IsSubscriptionTrial;

            // Exactly one container is shown. For example, a trial gives active true and trial
            // true, so the subscription container is hidden and the no-subscription container is
            // shown.
            _subscriptionContainer.SafeSetActive(isSubscriptionActive && !isSubscriptionTrial);
            _noSubscriptionContainer.SafeSetActive(!isSubscriptionActive || isSubscriptionTrial);

            //If the player is not subscribed, show the fallback offer
            if (!isSubscriptionActive || isSubscriptionTrial)
            {
                // Releases the banner from an earlier pass before a new one may be created.
                if (SubscriptionBanner != null)
                {
                    Destroy(SubscriptionBanner);
                    SubscriptionBanner = null;
                }

                // With no fallback listing no banner is created, and the action button still reads
                // PURCHASE.
                if (FallbackStoreListing != null)
                {
                    SubscriptionBanner = _subscriptionBannerCellPrefab.InstantiateWithParent(_subscriptionBannerCellContainer.transform);
                    SubscriptionBanner.Init(FallbackStoreListing);
                    SubscriptionBanner.PurchaseMade += PurchaseMadeHandler;
                    SubscriptionBanner.OfferTimerExpired += OfferTimerExpiredHandler;
                }
            }

            if (isSubscriptionActive)
            {
                // The image loads asynchronously, and the callback checks that this view is still
                // valid because the popup may close before the download finishes.
                StartCoroutine(ImageService.GetImageFromUrl(SubscriptionDescription.Subscription.ImageUrl, asset =>
                {
                    if (this.IsInvalidOrDestroyed())
                        return;

                    _imageTexture.SafeSetTextureAndAdjustAspectRatio(asset);
                }));

                //Setup Texts
                var autoRenew = SubscriptionDescription.UserSubscription.AutoRenewal;

                // Only non-renewing subscriptions show a countdown to their end date.
                if (!autoRenew)
                {
                    Expiry = SubscriptionDescription.UserSubscription.ExpiresOn;
                }
                // There are three message cases: an auto-renewing paid subscription shows the
                // renewal note, any trial shows the trial note, and a paid non-renewing
                // subscription hides the label and relies on the countdown instead.
                if (autoRenew || isSubscriptionTrial)
                {
                    _messageLabel.SafeSetText(!isSubscriptionTrial
                        ? "This subscription will automatically renew until canceled."
                        : "You currently have a trial subscription that cannot be managed.");
                }
                else
                {
                    _messageLabel.SafeDeactivate();
                }

                _descriptionLabel.SafeSetText(!isSubscriptionTrial ? Constants.MenuUISettings.SubscriptionUI.SubscriptionActiveDescriptionText : string.Empty);
            }
            else
            {
                _messageLabel.SafeSetText("You currently have no subscriptions to manage.");
                _descriptionLabel.SafeDeactivate();
            }
            
            // Only a paid active subscription gets GOT IT, while trial and inactive both get
            // PURCHASE, matching the branches in the controller's ActionButtonPressedHandler.
            _actionButtonLabel.SafeSetText(isSubscriptionActive && !isSubscriptionTrial ? "GOT IT" : "PURCHASE");
        }

        private void StartSubscriptionTimer(DateTime endTime)
        {
            // Clearing first ensures that at most one timer holds these handlers.
            CleanUpSubscriptionTimer();
            SubscriptionTimer = new WeekLeftTimer(10, 72, null, null, " : ");
            SubscriptionTimer.TimerTick += SubscriptionTimerTickHandler;
            SubscriptionTimer.TimerExpired += SubscriptionTimerExpiredHandler;
            SubscriptionTimer.Start(endTime);
        }

        private void CleanUpSubscriptionTimer()
        {
            if (SubscriptionTimer == null) return;
            SubscriptionTimer.TimerTick -= SubscriptionTimerTickHandler;
            SubscriptionTimer.TimerExpired -= SubscriptionTimerExpiredHandler;
            SubscriptionTimer.Reset();
            SubscriptionTimer = null;
        }

        /// <summary>
        /// Called by the controller in ViewWillDisappear to stop the countdown and detach this view
        /// from the banner's events.
        /// </summary>
        internal void CleanUp()
        {
            CleanUpSubscriptionTimer();

            if (SubscriptionBanner != null)
            {
                SubscriptionBanner.PurchaseMade -= PurchaseMadeHandler;
                SubscriptionBanner.OfferTimerExpired -= OfferTimerExpiredHandler;
            }
        }

        private void SubscriptionTimerExpiredHandler(object sender, EventArgs eventArgs)
        {
            // Rebuilds the layout when the countdown ends, so the view reflects the subscription's
            // state at that moment, then tells listeners.
            UpdateActiveState();
            SubscriptionTimerExpired.InvokeIfNotNull(this);
        }

        private void SubscriptionTimerTickHandler(object sender, EventArgs eventArgs)
        {
            // Each tick rewrites the label from the current timer's formatted remaining time,
            // followed by the word left.
            _timerLabel.SafeSetTextOrDeactivate($"{SubscriptionTimer.FormattedTimeRemaining()} left");
        }

        private void PurchaseMadeHandler(object sender, EventArgs eventArgs)
        {
            // Re-raises the banner's purchase with this view as sender; the controller dismisses
            // the popup on it.
            PurchaseMade.InvokeIfNotNull(this);
        }

        private void OfferTimerExpiredHandler(object sender, EventArgs eventArgs)
        {
            OfferTimerExpired.InvokeIfNotNull(this);
        }

        public override void OnBackButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        internal void OnActionButtonPressed()
        {
            ActionButtonPressed.InvokeIfNotNull(this);
        }
	}
}
