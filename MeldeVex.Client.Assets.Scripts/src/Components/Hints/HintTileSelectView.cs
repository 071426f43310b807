/*
 * Displays the remaining hint count and a cancel button. Both that button and the hardware back
 * button raise CancelButtonPressed. The intro and outro animation depends on whether the view was
 * opened from a purchase.
 */
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Hints
{
    using System;

    using UnityEngine;

    public class HintTileSelectView : View
    {
        [SerializeField]
        private UIButton _cancelButton;

        [SerializeField]
        private UILabel _hintCountLabel;

        [SerializeField]
        private UIAnimation _uiAnimation;

        [SerializeField]
        private UIAnimation _fromPurchaseAnimation;

        internal event EventHandler CancelButtonPressed;

        internal bool IsFromPurchase { get; set; }
        
        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get
            {
                // IsFromPurchase must be set before the animation is requested, or the purchase
                // variant will not be used.
                return IsFromPurchase ? _fromPurchaseAnimation : _uiAnimation;
            }
        }

        public override View.HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Respond;
            }
        }
        
        internal int HintsRemaining
        {
            set
            {
                // The count is only pushed into the label and never read back.
                _hintCountLabel.text = value.ToString();
            }
        }
        
        internal bool CancelButtonVisible
        {
            set
            {
                _cancelButton.SafeSetActive(value);
            }
        }

        protected override void OnAwake()
        {
            // Wired once at awake. The controller subscribes to CancelButtonPressed separately
            // while the view is visible.
            _cancelButton.RegisterOnClickDelegate(OnCancelButtonPressed);
        }
        
        public override void OnBackButtonPressed()
        {
            // Back is treated exactly like cancel.
            OnCancelButtonPressed();
        }

        private void OnCancelButtonPressed()
        {
            CancelButtonPressed.InvokeIfNotNull(this);
        }
    }
}
