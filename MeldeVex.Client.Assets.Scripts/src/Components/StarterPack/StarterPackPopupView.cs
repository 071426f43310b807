/*
 * Displays the starter-pack offer popup. The controller pushes texts, a texture and an optional
 * end time through write-only setters; setting Timer shows the countdown container and starts a
 * DayLeftTimer, while null hides it. Init sets the cancel label and wires both buttons. The buy
 * button raises StarterPackAccepted. The cancel button, the hardware back button and countdown
 * expiry all raise StarterPackCancelled. UnregisterEventHandlers only stops and releases the
 * countdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.StarterPack;
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.StarterPack
{
    internal class StarterPackPopupView : View
    {
        [Header("Popup elements")]
        [SerializeField] private UITexture _background;
        [SerializeField] private UILabel _titleLabel;
        [SerializeField] private GameObject _timerContainer;
        [SerializeField] private UILabel _timerLabel;
        [SerializeField] private GameObject _discountContainer;
        [SerializeField] private UILabel _discountLabel;
        [SerializeField] private UILabel _priceOldLabel;
        [SerializeField] private UILabel _priceNewLabel;
        [SerializeField] private List<UILabel> _buffLabels;
        [SerializeField] private UITable _buffsContainer;
        [SerializeField] private UIButton _buyButton;
        [SerializeField] private UIButton _cancelButton;
        [SerializeField] private UILabel _cancelButtonLabel;
        /// <summary>
        /// Both events are raised with this view as sender; the controller subscribes while the
        /// view is shown.
        /// </summary>
        internal event EventHandler StarterPackAccepted;
        internal event EventHandler StarterPackCancelled;
        private DayLeftTimer DayLeftTimer
        {
            get;
            set;
        }

        /// <summary>
        /// Returns Respond; this view's OnBackButtonPressed override treats the back button as
        /// cancelling the offer.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Respond;
            }
        }

        internal string Title
        {
            set
            {
                _titleLabel.SafeSetText(value);
            }
        }

        /// <summary>
        /// A null or empty value hides the whole discount container, not just the label.
        /// </summary>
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

        internal string OldPrice
        {
            set
            {
                _priceOldLabel.SafeSetTextOrDeactivate(value);
            }
        }

        internal string NewPrice
        {
            set
            {
                _priceNewLabel.SafeSetTextOrDeactivate(value);
            }
        }

        /// <summary>
        /// Shows one label per text in order and hides the rest; extra texts are dropped. The table
        /// is re-laid out after visibility changes.
        /// </summary>
        internal List<string> Buffs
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
        /// Assigns the texture straight to the UITexture's mainTexture.
        /// </summary>
        internal Texture2D Background
        {
            set
            {
                _background.mainTexture = value;
            }
        }

        /// <summary>
        /// The label is cleared before the timer starts, so no stale text shows before the first
        /// tick. Null only hides the container and leaves any running timer alone.
        /// </summary>
        internal DateTime? Timer
        {
            set
            {
                if (value.HasValue)
                {
                    _timerContainer.SafeActivate();
                    _timerLabel.SafeSetText(String.Empty);
                    StartTimer(value.Value);
                }
                else
                {
                    _timerContainer.SafeDeactivate();
                }
            }
        }

        /// <summary>
        /// The controller calls this after all the setters have run.
        /// </summary>
        internal void Init()
        {
            _cancelButtonLabel.SafeSetText("NO THANKS");
            _cancelButton.RegisterOnClickDelegate(OnBackButtonPressed);
            _buyButton.RegisterOnClickDelegate(OnBuyButtonPressed);
        }

        internal void UnregisterEventHandlers()
        {
            CleanUpTimer();
        }

        /// <summary>
        /// Replaces any running countdown, so setting Timer again never leaves two timers ticking.
        /// </summary>
        internal void StartTimer(DateTime endTime)
        {
            CleanUpTimer();

            DayLeftTimer = new DayLeftTimer(24, null, null, " : ", false);
            DayLeftTimer.TimerTick += TimerTickHandler;
            DayLeftTimer.TimerExpired += TimerExpiredHandler;
            DayLeftTimer.Start(endTime);
        }

        /// <summary>
        /// Does nothing when no timer exists, so repeated calls are harmless.
        /// </summary>
        private void CleanUpTimer()
        {
            if (DayLeftTimer == null)
            {
                return;
            }

            DayLeftTimer.TimerTick -= TimerTickHandler;
            DayLeftTimer.TimerExpired -= TimerExpiredHandler;
            DayLeftTimer.Reset();
            DayLeftTimer = null;
        }

        private void TimerTickHandler(object sender, EventArgs eventArgs)
        {
            _timerLabel.SafeSetText(string.Format("{0} left", DayLeftTimer.FormattedTimeRemaining()));
        }

        /// <summary>
        /// An expired offer is handled exactly like the player declining it.
        /// </summary>
        private void TimerExpiredHandler(object sender, EventArgs e)
        {
            OnBackButtonPressed();
        }

        public override void OnBackButtonPressed()
        {
            StarterPackCancelled.InvokeIfNotNull(this);
        }

        private void OnBuyButtonPressed()
        {
            StarterPackAccepted.InvokeIfNotNull(this);
        }
    }
}
