/*
 * Shows the out-of-tickets purchase popup on top of the confirm-purchase popup. Setup shows or
 * hides the refill button, routes cancel to the back handler, and shows either the sad or the
 * happy character. Intro and outro animations both block button input; only the intro turns it
 * back on.
 */
using System;
using UnityEngine;

using MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.Localization;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;

namespace MeldeVex.Client.Assets.Scripts.Components.Store.OutOfTicket {
    public class OutOfTicketPopupView : ConfirmPurchasePopupView {

        [Header("Button")]
        [SerializeField] private UIButton _refillButton;
        [SerializeField] private UIWidget _watchAdsButtonWidget;

        [SerializeField] private AnimaticCollection _animaticCollection;

        [SerializeField]
        private GameObject _sadPat;
        [SerializeField]
        private GameObject _happyPat;

        private int _minEntryCost;
        internal UIWidget WatchAdsButtonWidget { get { return _watchAdsButtonWidget; } }
        internal int MinEntryCost {
            set {
                // Clamps to at least 1, so 0 or -3 is stored as 1. Until set, the field is 0.
                _minEntryCost = Math.Max(value, 1);
            }
            get {
                return _minEntryCost;
            }
        }

        public override bool BlockInputWhileAnimating { get { return true; } }

        /// <summary>
        /// With happyPat false (the default), the sad character is shown and the happy one hidden.
        /// </summary>
        public void Setup(PurchasePopupInfo data, bool allowRefill, bool happyPat = false) {
            base.Setup(data);

            _refillButton.SafeSetActive(allowRefill);

            _cancelButton.RegisterOnClickDelegateIfButtonNotNull(this.OnBackButtonPressed);

            _sadPat.SetActive(!happyPat);
            _happyPat.SetActive(happyPat);
        }

        public override void PlayIntroAnimations(Action onComplete) {
            this.AllowButtonInput = false;
            // onComplete runs before button input is re-enabled.
            _animaticCollection.PlayIntros(() => {
                CoEx.SafeCall(onComplete);
                this.AllowButtonInput = true;
            });
        }

        public override void PlayOutroAnimations(Action onComplete) {
            // Input stays disabled after the outro, since nothing here turns it back on.
            this.AllowButtonInput = false;
            _animaticCollection.PlayOutros(onComplete);
        }
    }
}
