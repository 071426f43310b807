/*
 * Displays one gift request in the inbox and turns its reject and gift button clicks into events
 * raised with this view as sender. Owners reach the loading-wheel and profile containers to place
 * content, and set PlayerName, which fills the description label. Content starts hidden on awake
 * and is shown when the owner calls ToggleContent(true).
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Inbox
{
    public class InboxGiftRequestEntryView : View
    {
        #region Events
        internal event EventHandler RejectButtonPressed;
        internal event EventHandler GiftButtonPressed;
        #endregion

        #region Editor Fields
        [SerializeField]
        private Transform _loadingWheelContainer;

        [SerializeField]
        private Transform _playerProfileSpawnContainer;
        
        [SerializeField]
        private UILabel _descriptionLabel;

        [SerializeField]
        private UIButton _rejectButton;

        [SerializeField]
        private UIButton _giftButton;
        #endregion

        #region Accessors
        internal Transform LoadingWheelContainer
        {
            get { return _loadingWheelContainer; }
        }

        internal Transform PlayerProfileSpawnContainer
        {
            get { return _playerProfileSpawnContainer; }
        }

        internal string PlayerName
        {
            // The name is wrapped in a fixed phrase: setting "X" shows "X needs your help!".
            set { _descriptionLabel.SafeSetText(string.Format("{0} needs your help!", value)); }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }
        #endregion

        #region View Lifecycle
        protected override void OnAwake()
        {
            // Starting hidden keeps the profile and description off screen until the owner enables
            // them.
            ToggleContent(false);

            _rejectButton.RegisterOnClickDelegateIfButtonNotNull(OnRejectButtonPressed);
            _giftButton.RegisterOnClickDelegateIfButtonNotNull(OnGiftButtonPressed);
        }

        #endregion
        #region Public Methods
        /// <summary>
        /// Affects only the profile container and description label; the loading wheel container
        /// and both buttons keep their state.
        /// </summary>
        internal void ToggleContent(bool isEnabled)
        {
            _playerProfileSpawnContainer.SafeSetActive(isEnabled);
            _descriptionLabel.SafeSetActive(isEnabled);
        }
        #endregion

        #region Private Methods
        private void OnRejectButtonPressed()
        {
            // The sender is this view, so a shared handler can tell which request was rejected.
            RejectButtonPressed.InvokeIfNotNull(this);
        }

        private void OnGiftButtonPressed()
        {
            GiftButtonPressed.InvokeIfNotNull(this);
        }
        #endregion
    }
}
