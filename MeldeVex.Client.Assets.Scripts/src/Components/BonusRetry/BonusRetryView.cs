/*
 * Shows the bonus-retry purchase popup and turns its button clicks into PurchaseButtonPressed and
 * CancelButtonPressed events for a controller. The cancel button is wired to the
 * OnBackButtonPressed override, so it raises CancelButtonPressed. Intro and outro animation come
 * from the serialized animatic collection.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.BonusRetry {
    public class BonusRetryView : View {
        internal event EventHandler PurchaseButtonPressed;

        internal event EventHandler CancelButtonPressed;

        [SerializeField] private AnimaticCollection _animaticCollection;
        [SerializeField] private PurchaseButton _purchaseButton;
        [SerializeField] private UIButton _cancelButton;
        [SerializeField] private UIWidget _playerAvatarHolder;
        [SerializeField] private UILabel _textLabel;

        public override HardwareBackButtonSupport HardwareBackButtonResponse {
            get {
                return HardwareBackButtonSupport.Respond;
            }
        }

        /// <summary>
        /// Write-only. Passes the cost straight to the purchase button for display.
        /// </summary>
        internal Cost PurchaseCost {
            set {
                _purchaseButton.Cost = value;
            }
        }

        internal UIWidget PlayerAvatarHolder {
            get {
                return _playerAvatarHolder;
            }
        }

        internal string Text {
            set {
                _textLabel.text = value;
            }
        }

        /// <summary>
        /// Registers both click handlers when the view awakens. The cancel button reuses the
        /// back-button override.
        /// </summary>
        protected override void OnAwake() {
            _purchaseButton.Button.RegisterOnClickDelegate( OnPurchaseButtonPressed );
            _cancelButton.RegisterOnClickDelegate( OnBackButtonPressed );
        }

        public override void OnBackButtonPressed() {
            CancelButtonPressed.InvokeIfNotNull( this );
        }

        private void OnPurchaseButtonPressed() {
            PurchaseButtonPressed.InvokeIfNotNull( this );
        }

        public override ISkippableIntroOutro IntroOutroAnimation {
            get { return _animaticCollection; }
        }
    }
}
