/*
 * A labelled feature button that forwards clicks as ButtonPressed. It also has an optional
 * notification badge and a widget slot where custom content can be attached.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    using System;

    using UnityEngine;

    using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;

#pragma warning disable 0108

    public class SocialLandingButtonView : View
    {
        [SerializeField]
        private UIButton _featureButton = null;

        [SerializeField]
        private UILabel _featureButtonLabel = null;

        [SerializeField]
        private NotificationBadgeCell _notificationBadgeCell = null;

        [SerializeField]
        private UIWidget _customContentParent = null;

        internal event EventHandler ButtonPressed;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        internal string FeatureButtonLabel
        {
            set { _featureButtonLabel.SafeSetText(value); }
        }

        /// <summary>
        /// Parent widget for attached content; the controller also uses its depth as the content's
        /// base depth.
        /// </summary>
        internal UIWidget CustomContentParent
        {
            get { return _customContentParent; }
        }

        protected override void OnAwake()
        {
            _featureButton.RegisterOnClickDelegateIfButtonNotNull(OnButtonPressed);
            // Base depth is fixed at 150 when the view wakes.
            BaseDepth = 150;
        }

        internal void UpdateNotificationBadge(int value, bool playAnimation = true)
        {
            // The badge cell is optional; without it, badge updates do nothing.
            if (_notificationBadgeCell != null)
            {
                _notificationBadgeCell.SetNotificationDisplayAmount(value, playAnimation);
            }
        }

        private void OnButtonPressed()
        {
            ButtonPressed.InvokeIfNotNull(this);
        }
    }
}
