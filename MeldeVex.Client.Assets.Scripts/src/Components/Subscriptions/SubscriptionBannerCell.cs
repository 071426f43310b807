/*
 * Shows one subscription offer as a store banner and switches it between an inactive state, which
 * offers the purchase with price, sale and offer-countdown details, and an active state, which
 * counts down to the end of the user's subscription. Init stores the listing, looks up the
 * matching subscription through SubscriptionsService, fills in the fixed text and then calls
 * UpdateActiveState, which reads the user's subscription to choose the state. The cell owns two
 * countdowns: each Start method replaces any running timer, and each CleanUp method detaches and
 * resets one. When a countdown expires, UpdateActiveState runs again before the matching event is
 * raised. Purchases go through SubscriptionsService for the stored listing.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Subscriptions
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using UnityEngine;
    using MeldeVex.Client.Assets.Scripts.Components.Store;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions.EnumerableExtensions;
    using MeldeVex.Client.Assets.Scripts.Models.Common;
    using MeldeVex.Client.Assets.Scripts.Models.Store;
    using MeldeVex.Client.Assets.Scripts.Services.Subscriptions;
    using MeldeVex.Client.Assets.Scripts.Utilities;
    using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;

    using TorneVik.Common;
    using TorneVik.Common.Subscriptions;

    using Assert = WoFDebug;

    public class SubscriptionBannerCell : StoreMarqueeCell
    {
        #region Event Handlers

        /// <summary>
        /// Raised after the subscription countdown ends, once the banner has already re-evaluated
        /// its state; the sender is this cell.
        /// </summary>
        internal event EventHandler SubscriptionTimerExpired;

        /// <summary>
        /// Raised after the sale offer countdown ends, also after the state refresh, with this cell
        /// as sender.
        /// </summary>
        internal event EventHandler OfferTimerExpired;

        #endregion

        [SerializeField]
        [Header("1. Subscription info")]
        private UILabel _titleLabel;

        [SerializeField]
        private UITexture _backgroundTexture;

        [SerializeField]
        private UITable _buffsContainer;

        [SerializeField]
        private List<UILabel> _buffLabels;

        [SerializeField]
        private GameObject _badgeContainer;

        [SerializeField]
        private UILabel _badgeLabel;

        [Header("2. Subscription inactive")]
        [SerializeField]
        private GameObject _inactiveContainer;

        [SerializeField]
        private UIButton _buyButton;

        [SerializeField]
        private UIGrid _priceGrid;

        [SerializeField]
        private UILabel _priceLabel;

        [SerializeField]
        private UILabel _durationLabel;

        [SerializeField]
        private UILabel _oldPriceLabel;

        [SerializeField]
        private GameObject _saleStickerContainer;

        [SerializeField]
        private UILabel _discountLabel;

        [SerializeField]
        private GameObject _offerTimerContainer;

        [SerializeField]
        private UILabel _offerTimerLabel;

        [Header("3. Subscription active")]
        [SerializeField]
        private GameObject _activeContainer;

        [SerializeField]
        private UILabel _subscriptionTimerLabel;

        #region Properties

        /// <summary>
        /// Set in Init; while it is still null, BannerUrl returns null.
        /// </summary>
        private SubscriptionStoreListing StoreItem
        {
            get;
            set;
        }

        /// <summary>
        /// Found by the commodity key of the listing's first credited item; if the lookup fails,
        /// Init stops before any text is filled in.
        /// </summary>
        private Subscription Subscription
        {
            get;
            set;
        }

        /// <summary>
        /// Counts down to the end date of a subscription that does not auto-renew, while the cell
        /// is active; null when no countdown runs.
        /// </summary>
        private WeekLeftTimer SubscriptionTimer
        {
            get;
            set;
        }

        /// <summary>
        /// Counts down to the listing's offer expiry while the cell is inactive; null when no
        /// countdown runs.
        /// </summary>
        private DayLeftTimer OfferTimer
        {
            get;
            set;
        }

        private string Title
        {
            set
            {
                _titleLabel.SafeSetText(value);
            }
        }

        /// <summary>
        /// Fills the labels in order and hides the unused ones. For example, with four labels and
        /// two texts, labels 0 and 1 show the texts and labels 2 and 3 are hidden; texts beyond the
        /// label count are dropped. The table is repositioned afterwards so hidden rows leave no
        /// gaps.
        /// </summary>
        private List<string> Buffs
        {
            set
            {
                for (var i = 0; i < _buffLabels.Count; i++)
                {
                    if (i < value.Count)
                    {
                        _buffLabels[i].SafeActivate();
                        _buffLabels[i].SafeSetText(value[i]);
                    }
                    else
                    {
                        _buffLabels[i].SafeDeactivate();
                    }
                }

                _buffsContainer.SafeReposition();
            }
        }

        /// <summary>
        /// A null or empty value hides the whole badge container.
        /// </summary>
        private string Badge
        {
            set
            {
                _badgeContainer.SafeSetActive(!string.IsNullOrEmpty(value));
                _badgeLabel.SafeSetText(value);
            }
        }

        private string Price
        {
            set
            {
                // The duration suffix is read from Subscription, so this setter needs Init to have
                // found one.
                if (!value.IsNullOrEmpty())
                {
                    _priceLabel.SafeSetText(value);
                    _durationLabel.SafeSetText(string.Format("/{0}", Subscription.GetDurationDisplayName()));
                }
                else
                {
                    _priceLabel.SafeDeactivate();
                    _durationLabel.SafeDeactivate();
                }
            }
        }

        /// <summary>
        /// A null value hides the old price, and the grid is repositioned so the remaining price
        /// labels close up.
        /// </summary>
        private string OldPrice
        {
            set
            {
                _oldPriceLabel.SafeSetTextOrDeactivate(value);
                _priceGrid.Reposition();
            }
        }

        /// <summary>
        /// A null or empty value hides both the sale sticker and its label.
        /// </summary>
        private string Discount
        {
            set
            {
                _saleStickerContainer.SafeSetActive(!value.IsNullOrEmpty());
                _discountLabel.SafeSetTextOrDeactivate(value);
            }
        }

        /// <summary>
        /// A value shows the offer countdown container, blanks the label until the first tick fills
        /// it and starts a new timer; null hides the container and stops the timer.
        /// </summary>
        private DateTime? OfferExpiry
        {
            set
            {
                if (value.HasValue)
                {
                    _offerTimerContainer.SafeActivate();
                    _offerTimerLabel.SafeSetText(string.Empty);
                    StartOfferTimer(value.Value);
                }
                else
                {
                    _offerTimerContainer.SafeDeactivate();
                    CleanUpOfferTimer();
                }
            }
        }

        /// <summary>
        /// Same pattern for the active subscription: a value starts the countdown, and null hides
        /// its label and stops the timer.
        /// </summary>
        private DateTime? Expiry
        {
            set
            {
                if (value.HasValue)
                {
                    _subscriptionTimerLabel.SafeSetText(string.Empty);
                    StartSubscriptionTimer(value.Value);
                }
                else
                {
                    _subscriptionTimerLabel.SafeDeactivate();
                    CleanUpSubscriptionTimer();
                }
            }
        }

        protected override Texture2D Background
        {
            set
            {
                _backgroundTexture.SafeSetTexture(value);
            }
        }

        protected override string BannerUrl
        {
            get
            {
                return StoreItem == null ? null : StoreItem.StoreBannerImageUrl;
            }
        }

        #endregion

        /// <summary>
        /// Detaches this cell's handlers from both timers and resets them when the cell is
        /// destroyed.
        /// </summary>
        private void OnDestroy()
        {
            CleanUpSubscriptionTimer();
            CleanUpOfferTimer();
        }

        internal void Init(SubscriptionStoreListing storeItem)
        {
            Assert.Assert(storeItem != null, "storeItem must not be null here!");
            StoreItem = storeItem;

            // The buy button is wired before the subscription lookup, so it stays registered even
            // if Init returns early.
            _buyButton.RegisterOnClickDelegate(OnBuyButtonPressed);

            Subscription = Singleton<SubscriptionsService>.Instance.GetSubscription(storeItem.FirstCreditedItem.CommodityKey);
            if (Subscription == null)
            {
                Assert.Assert(false, "Subscription can't be null!");
                return;
            }

            Title = storeItem.Title;
            Badge = storeItem.BannerBadgeText;
            Buffs = Subscription.GetGrantsTexts();

            UpdateActiveState();
        }

        private void UpdateActiveState()
        {
            // The service is queried again on every call, so a timer expiry re-runs this against
            // current data.
            var userSubscription = Singleton<SubscriptionsService>.Instance.GetUserSubscription(Subscription.Id);

            // Active means the user holds the subscription and it has not expired; a missing
            // record counts as inactive.
            var isActive = userSubscription != null && !userSubscription.IsUserSubscriptionExpired();
            // Called before the per-state setters because it resets OfferExpiry and Expiry to
            // null, which stops both timers; the branch below then restarts only the timer that
            // applies.
            SetSubscriptionActive(isActive);

            if (!isActive)
            {
                var onSale = StoreItem.IsOnSale;
                Price = StoreItem.GetDisplayPriceFormatted(true);
                OldPrice = onSale ? StoreItem.OriginalListing.GetDisplayPriceFormatted(true) : null;
                // For example, a DiscountPercentage of 25 gives 25% on one line and OFF! on the
                // next, for the sale sticker.
                Discount = onSale ? string.Format("{0}% \nOFF!", StoreItem.DiscountPercentage) : null;
                // A null Expiry on the listing hides the offer countdown.
                OfferExpiry = StoreItem.Expiry;
            }
            else
            {
                // An auto-renewing subscription shows no countdown; otherwise the timer runs until
                // ExpiresOn.
                Expiry = userSubscription.AutoRenewal ? (DateTime?)null : userSubscription.ExpiresOn;
            }
        }

        private void SetSubscriptionActive(bool isActive)
        {
            _inactiveContainer.SafeSetActive(!isActive);
            _activeContainer.SafeSetActive(isActive);

            OfferExpiry = null;
            Expiry = null;
        }

        private void StartSubscriptionTimer(DateTime endTime)
        {
            // Clearing first keeps at most one subscription timer, and so one set of handlers, per
            // cell.
            CleanUpSubscriptionTimer();

            SubscriptionTimer = new WeekLeftTimer(10, 72, deliminator: " : ");
            SubscriptionTimer.TimerTick += SubscriptionTimerTickHandler;
            SubscriptionTimer.TimerExpired += SubscriptionTimerExpiredHandler;
            SubscriptionTimer.Start(endTime);
        }

        private void CleanUpSubscriptionTimer()
        {
            // Returns at once when no timer exists, so Expiry = null and OnDestroy can call it
            // unconditionally.
            if (SubscriptionTimer == null)
            {
                return;
            }

            // The handlers are removed before Reset and the reference is cleared, so this cell
            // stops reacting to the old timer.
            SubscriptionTimer.TimerTick -= SubscriptionTimerTickHandler;
            SubscriptionTimer.TimerExpired -= SubscriptionTimerExpiredHandler;
            SubscriptionTimer.Reset();
            SubscriptionTimer = null;
        }

        private void StartOfferTimer(DateTime endTime)
        {
            // Same replace-then-start order as the subscription timer.
            CleanUpOfferTimer();

            OfferTimer = new DayLeftTimer(24, deliminator: " : ");
            OfferTimer.TimerTick += OfferTimerTickHandler;
            OfferTimer.TimerExpired += OfferTimerExpiredHandler;
            OfferTimer.Start(endTime);
        }

        private void CleanUpOfferTimer()
        {
            if (OfferTimer == null)
            {
                return;
            }

            OfferTimer.TimerTick -= OfferTimerTickHandler;
            OfferTimer.TimerExpired -= OfferTimerExpiredHandler;
            OfferTimer.Reset();
            OfferTimer = null;
        }

        #region UI Listeners

        protected void OnBuyButtonPressed()
        {
            // Hands the stored listing to the inherited purchase flow.
            PurchaseStoreItem(StoreItem);
        }

        #endregion

        #region Cymetec SDK methods

        /// <summary>
        /// Buys StoreItem through SubscriptionsService, and the storeListing argument is only
        /// passed back to onComplete. The first callback reports only non-null errors, and the
        /// success callback reports a null error.
        /// </summary>
        protected override void Purchase(StoreListingSku storeListing, Action<Error, StoreListingSku> onComplete)
        {
            Singleton<SubscriptionsService>.Instance
                .PurchaseSubscription(StoreItem,
                                      error =>
                                      {
                                          if (error != null)
                                          {
                                              onComplete.SafeCall(error, storeListing);
                                          }
                                      },
                                      () => onComplete.SafeCall(null, storeListing));
        }

        #endregion

        #region Timer Handlers

        /// <summary>
        /// Refreshes the layout first so listeners see the new state, for example an ended
        /// subscription that now shows its buy price.
        /// </summary>
        protected void SubscriptionTimerExpiredHandler(object sender, EventArgs eventArgs)
        {
            UpdateActiveState();
            SubscriptionTimerExpired.InvokeIfNotNull(this);
        }

        private void SubscriptionTimerTickHandler(object sender, EventArgs eventArgs)
        {
            // On every tick, rewrites the label with the remaining time followed by "left".
            _subscriptionTimerLabel.SafeSetTextOrDeactivate(string.Format("{0} left", SubscriptionTimer.FormattedTimeRemaining()));
        }

        /// <summary>
        /// Mirrors the subscription expiry: refresh the state, then notify listeners.
        /// </summary>
        protected void OfferTimerExpiredHandler(object sender, EventArgs eventArgs)
        {
            UpdateActiveState();
            OfferTimerExpired.InvokeIfNotNull(this);
        }

        protected void OfferTimerTickHandler(object sender, EventArgs eventArgs)
        {
            // Rewrites the offer label with the remaining time on every tick.
            _offerTimerLabel.SafeSetTextOrDeactivate(OfferTimer.FormattedTimeRemaining());
        }
        #endregion
    }
}
