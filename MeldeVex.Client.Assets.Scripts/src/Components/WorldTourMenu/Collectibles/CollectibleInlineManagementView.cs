/*
 * Holds the collection's claim button, hidden from OnAwake until ShowClaimButton activates it, and
 * re-raises its presses as ClaimButtonPressed. The hardware back button is ignored on this panel.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles {
    public class CollectibleInlineManagementView : View {
        [SerializeField] UIButton _claimButton;

        [SerializeField]
        TweenAnimatic _showClaimButtonAnimatic;

        public override HardwareBackButtonSupport HardwareBackButtonResponse {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        internal event EventHandler ClaimButtonPressed;

        protected override void OnAwake() {
            _claimButton.RegisterOnClickDelegate(OnClaimButtonPressed);
            _claimButton.SafeDeactivate();
        }

        internal void ShowClaimButton(bool show, bool animated = false, Action onComplete = null) {
            _claimButton.SafeSetActive(show);

            // Only showing can animate. Hiding, or showing without animation, runs onComplete
            // immediately.
            if (show && animated) {
                _showClaimButtonAnimatic.Play(onComplete);
            }
            else {
                onComplete.SafeCall();
            }
        }

        private void OnClaimButtonPressed() {
            ClaimButtonPressed.InvokeIfNotNull(this);
        }
    }
}
