/*
 * NGUI view for one row of the gift request list. A row shows a player name, a container for the
 * player's avatar, a checkmark toggle button, a gift-received label, a gray overlay and a timer.
 * Setters go through the Safe* extension helpers, and a button click raises ToggleButtonPressed
 * for the controller. Timer text is cached, so a hidden timer shows the latest text when it is
 * made visible.
 */
using System;

using UnityEngine;

using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    public class SocialSuiteRequestGiftEntryView : View
    {
        #region Private Properties

        [SerializeField]
        private UIWidget _viewWidget;

        [SerializeField]
        private UILabel _playerNameLabel;

        [SerializeField]
        private Transform _playerViewContainer;

        [SerializeField]
        private UILabel _giftReceivedLabel;

        [SerializeField]
        private UIButton _button;

        [SerializeField]
        private UISprite _checkmarkSprite;

        [SerializeField]
        private UISprite _grayedSprite;

        [SerializeField]
        private GameObject _timerRoot;

        [SerializeField]
        private UILabel _timerLabel;

        private PlayDefaultButtonSound ButtonSound { get; set; }

        /// <summary>
        /// The last value given to TimerText, kept so it can be applied when the timer becomes
        /// visible.
        /// </summary>
        private string CachedTimerText { get; set; }

        #endregion

        #region Events

        /// <summary>
        /// Raised on a button click; SocialSuiteRequestGiftEntryViewController subscribes while
        /// visible.
        /// </summary>
        internal event EventHandler ToggleButtonPressed;

        #endregion

        #region View

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            // Ignore, so a back press is left to the screen that holds the list rather than taken
            // by a row.
            get { return HardwareBackButtonSupport.Ignore; }
        }

        #endregion

        #region Properties
        internal string PlayerName
        {
            set
            {
                _playerNameLabel.SafeSetText(value);
            }
        }

        /// <summary>
        /// The getter uses activeInHierarchy, so it reads false while any parent is inactive, even
        /// after the timer was set visible. The setter checks activeSelf instead.
        /// </summary>
        internal bool TimerVisible
        {
            get
            {
                return _timerRoot != null &&  _timerRoot.activeInHierarchy;
            }

            set
            {
                // Cached text is written only on a hidden-to-shown change; a timer that is already
                // visible keeps its current label.
                if (value && _timerRoot != null && !_timerRoot.activeSelf)
                {
                    _timerLabel.SafeSetTextOrDeactivate(CachedTimerText);
                }
                _timerRoot.SafeSetActive(value);
            }
        }

        /// <summary>
        /// Example: while the timer is hidden, setting "X" only updates the cache; setting
        /// TimerVisible to true later writes "X" to the label.
        /// </summary>
        internal string TimerText
        {
            set
            {
                if (TimerVisible)
                {
                    _timerLabel.SafeSetTextOrDeactivate(value);
                }
                CachedTimerText = value;
            }
        }

        /// <summary>
        /// Enabling toggles the whole button object, so a disabled row has no clickable button. The
        /// getter reads false when _button is not assigned.
        /// </summary>
        internal bool IsCheckmarkEnabled
        {
            get
            {
                return _button != null ? _button.gameObject.activeSelf : false;
            }

            set
            {
                _button.SafeSetActive(value);
            }
        }

        /// <summary>
        /// Separate from IsCheckmarkEnabled: this shows the checkmark sprite, and the button may be
        /// present while the checkmark is off.
        /// </summary>
        internal bool IsCheckmarkOn
        {
            get
            {
                return _checkmarkSprite != null ? _checkmarkSprite.gameObject.activeSelf : false;
            }

            set
            {
                _checkmarkSprite.SafeSetActive(value);
            }
        }

        internal bool IsGiftReceived
        {
            set
            {
                _giftReceivedLabel.SafeSetActive(value);
            }
        }

        internal bool IsGrayed
        {
            set
            {
                _grayedSprite.SafeSetActive(value);
            }
        }

        internal Transform PlayerViewContainer { get { return _playerViewContainer; } }

        #endregion

        #region View Overrides

        protected override void OnAwake()
        {
            // The click delegate is registered once here, not on each appearance.
            BaseDepth = 41;

            _button.RegisterOnClickDelegate(OnButtonClicked);
        }

        #endregion

        #region Button Actions

        private void OnButtonClicked()
        {
            EventHandler handler = ToggleButtonPressed;
            handler.InvokeIfNotNull(this);
        }

        #endregion
    }
}
