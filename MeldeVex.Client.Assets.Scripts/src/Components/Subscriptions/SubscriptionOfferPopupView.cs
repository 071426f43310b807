/*
 * Renders a subscription offer popup whose content is pushed in through write-only properties:
 * title, image, optional vanity frame, granted buffs, badge, prices, discount and an optional
 * expiry countdown. Each setter updates its widgets directly, hiding a widget when its value is
 * null or empty and repositioning the surrounding layout where needed. Init must be called to wire
 * the subscribe and cancel buttons, which only raise events. When the offer's DayLeftTimer runs
 * out, the popup raises the same cancel event as pressing the cancel button, and CleanUp stops
 * that timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common.Subscriptions;
using Object = UnityEngine.Object;

namespace MeldeVex.Client.Assets.Scripts.Components.Subscriptions
{
    internal class SubscriptionOfferPopupView : SubscriptionBasePopupView
    {
        [SerializeField] private UITexture _imageTexture;
        [SerializeField] private UILabel _titleLabel;

        [SerializeField] private UITable _buffsContainer;

        [SerializeField] private UIWidget _badgeContainer;
        [SerializeField] private UILabel _badgeLabel;

        [SerializeField] private UIGrid _priceGrid;
        [SerializeField] private UILabel _priceLabel;
        [SerializeField] private UILabel _oldPriceLabel;

        [SerializeField] private UIWidget _discountContainer;
        [SerializeField] private UILabel _discountLabel;

        [SerializeField] private UIWidget _timerContainer;
        [SerializeField] private UILabel _timerLabel;

        [SerializeField] private UIButton _subscribeButton;
        [SerializeField] private UIButton _cancelButton; 
        [SerializeField] private UILabel _cancelButtonLabel;

        [SerializeField] private UITexture _vanityFrameTexture;
       
        internal event EventHandler SubscribeButtonPressed;
        internal event EventHandler CancelButtonPressed;

        public override HardwareBackButtonSupport HardwareBackButtonResponse => HardwareBackButtonSupport.Respond;

        internal string Title
        {
            set { _titleLabel.SafeSetText(value); }
        }

        internal Texture ImageTexture
        {
            set { _imageTexture.SafeSetTextureAndAdjustAspectRatio(value); }
        }

	    internal Texture VanityFrameTexture
	    {
		    set
		    {
			    if (value == null)
			    {
				    _vanityFrameTexture.SafeDeactivate();
			    }
			    else
			    {
				    _vanityFrameTexture.SafeActivate();
					_vanityFrameTexture.SafeSetTexture(value);
			    }
		    }
	    }

        internal List<SubscriptionGrantDto> Buffs
        {
            set
            {
                // Stores the list through the inherited Prizes member, then repositions the table
                // that holds the buffs.
                Prizes = value;
                _buffsContainer.SafeReposition();
            }
        }

        internal string Badge
        {
            set
            {
                // A null or empty badge hides the whole container rather than showing an empty
                // label.
                _badgeContainer.SafeSetActive(!string.IsNullOrEmpty(value));
                _badgeLabel.SafeSetText(value);
            }
        }

        internal string Price
        {
            set
            {
                _priceLabel.SafeSetTextOrDeactivate(value);
                // The grid is repositioned after each price change because the label may have just
                // been hidden or resized, and the grid lays out the price row.
                _priceGrid.Reposition();
            }
        }

        internal string OldPrice
        {
            set
            {
                _oldPriceLabel.SafeSetTextOrDeactivate(value);
                _priceGrid.Reposition();
            }
        }

        internal string Discount
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _discountContainer.SafeDeactivate();
                }
                else
                {
                    _discountContainer.SafeActivate();
                    _discountLabel.SafeSetText(value);
                }
            }
        }

        internal DateTime? Expiry
        {
            set
            {
                // A value shows the timer container and starts a new countdown; null hides the
                // container.
                if (value != null)
                {
                    _timerContainer.SafeActivate();
                    _timerLabel.SafeSetText(string.Empty);
                    StartExpiryTimer(value.Value);
                }
                else
                {
                    _timerContainer.SafeDeactivate();
                }
            }
        }

		private DayLeftTimer ExpiryTimer { get; set; }

        /// <summary>
        /// Sets the cancel label and binds both buttons; until this runs, neither button raises
        /// this view's events.
        /// </summary>
        internal void Init()
        {
            _cancelButtonLabel.SafeSetText("NO THANKS");
            _cancelButton.RegisterOnClickDelegate(OnBackButtonPressed);
            _subscribeButton.RegisterOnClickDelegate(OnSubscribeButtonPressed);
        }

        /// <summary>
        /// Stops the expiry countdown and detaches its handlers.
        /// </summary>
        internal void CleanUp()
        {
            CleanUpExpiryTimer();
        }

        private void StartExpiryTimer(DateTime endTime)
        {
            // Any previous timer is released first, so only one countdown drives the label.
            CleanUpExpiryTimer();
            ExpiryTimer = new DayLeftTimer(24, null, null, " : ");
            ExpiryTimer.TimerTick += ExpiryTimerTickHandler;
            ExpiryTimer.TimerExpired += ExpiryTimerExpiredHandler;
            ExpiryTimer.Start(endTime);
        }

        private void CleanUpExpiryTimer()
        {
            if (ExpiryTimer == null) return;
            ExpiryTimer.TimerTick -= ExpiryTimerTickHandler;
            ExpiryTimer.TimerExpired -= ExpiryTimerExpiredHandler;
            ExpiryTimer.Reset();
            ExpiryTimer = null;
        }

        private void ExpiryTimerTickHandler(object sender, EventArgs eventArgs)
        {
            _timerLabel.SafeSetText($"{ExpiryTimer.FormattedTimeRemaining()} left");
        }

        private void ExpiryTimerExpiredHandler(object sender, EventArgs eventArgs)
        {
            // An expired offer is handled exactly like declining it, raising CancelButtonPressed.
            OnBackButtonPressed();
        }

        /// <summary>
        /// Both the cancel button and the hardware back button end here, because the view responds
        /// to back presses.
        /// </summary>
        public override void OnBackButtonPressed()
        {
            CancelButtonPressed.InvokeIfNotNull(this);
        }

        private void OnSubscribeButtonPressed()
        {
            SubscribeButtonPressed.InvokeIfNotNull(this);
        }
    }
}
