/*
 * Alert view shown after a successful purchase, with one dismiss button and an intro/outro
 * animatic. Both the dismiss button and the hardware back button raise DismissButtonClickedEvent,
 * which its controller subscribes to.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;

namespace MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase
{
    public class PurchaseConfirmationAlertView : ViewManagement.View
    {
        #region inspector

        [SerializeField]
        private UIButton _dismissButton;

        [SerializeField]
        private AnimaticCollection _animaticCollection;

        #endregion

        #region events

        /// <summary>
        /// A plain delegate property rather than an event, so any code inside the assembly can
        /// assign or invoke it directly.
        /// </summary>
        internal EventHandler DismissButtonClickedEvent { get; set; }

        #endregion

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Respond; }
        }

        #region View

        public override void OnBackButtonPressed()
        {
            OnDismissButtonClick();
        }

        #endregion

        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get { return _animaticCollection; }
        }

        protected override void OnAwake()
        {
            // The handler is registered in OnAwake, so it exists before the controller subscribes
            // in ViewDidAppear.
            _dismissButton.RegisterOnClickDelegateIfButtonNotNull(OnDismissButtonClick);
        }

        private void OnDismissButtonClick()
        {
            DismissButtonClickedEvent.InvokeIfNotNull(this);
        }
    }
}
