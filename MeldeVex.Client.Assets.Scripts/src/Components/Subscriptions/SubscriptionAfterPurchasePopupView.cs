/*
 * Shows the popup that follows a subscription purchase: title, description, action button label,
 * subscription icon, an optional vanity frame and a one-time reward line. The controller sets all
 * of these through write-only properties. The action button calls OnBackButtonPressed, so it and
 * the back button both raise BackButtonPressed and reach the controller's one handler.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.Subscriptions
{
    public class SubscriptionAfterPurchasePopupView : SubscriptionBasePopupView
    {
        #region Serialized Fields

        [SerializeField]
        private UILabel _titleLabel;

        [SerializeField]
        private UILabel _descriptionLabel;

        [SerializeField]
        private UIButton _actionButton;

        [SerializeField]
        private UILabel _actionButtonLabel;

        [SerializeField]
        private UITexture _subscriptionIcon;

        [SerializeField]
        private UITexture _vanityFrameTexture;

        [Header("One Time Rewards")]
        [SerializeField]
        private UILabel _oneTimeRewardDescriptionLabel;

        [Header("Buffs")]
        [SerializeField]
        private UIWidget _buffsContainer;

        #endregion

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Respond; } }

        internal string Title
        {
            set { _titleLabel.SafeSetText(value); }
        }
        
        internal string Description
        {
            set { _descriptionLabel.SafeSetText(value); }
        }

        internal string ActionButtonLabelText
        {
            set { _actionButtonLabel.SafeSetText(value); }
        }

        /// <summary>
        /// A null texture hides the frame widget; any other texture shows the widget and applies
        /// the texture. This lets the controller clear the frame first and fill it in when a
        /// texture loads.
        /// </summary>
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

        internal Texture SubscriptionIcon
        {
            set { _subscriptionIcon.SafeSetTextureAndAdjustAspectRatio(value); }
        }

        internal string OneTimeRewardDescription
        {
            set { _oneTimeRewardDescriptionLabel.SafeSetTextOrDeactivate(value); }
        }

        #region Setter / Getter Proeprties

        internal event EventHandler BackButtonPressed;

        #endregion

        /// <summary>
        /// Sets the panel depth and registers the action button; the button raises
        /// BackButtonPressed only after this runs.
        /// </summary>
        internal void Init()
        {
            BasePanelDepth = 1050;
            _actionButton.RegisterOnClickDelegate(OnBackButtonPressed);
        }

        public override void OnBackButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }
    }
}
