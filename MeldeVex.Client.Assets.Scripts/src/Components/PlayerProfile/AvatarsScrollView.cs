/*
 * Wraps the avatar carousel together with its cancel, confirm and Facebook-connect buttons. Init
 * passes the page-change callback and start page to the base carousel, then wires each button so a
 * click is re-raised as the matching event for the owning controller. The controller then calls
 * ShowConnectButton or ShowConfirmButton to choose which of the two action buttons is visible.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Controls.Menu;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class AvatarsScrollView : CarouselScrollView<AvatarViewController>
    {
        [SerializeField] UIButton _cancelButton;
        [SerializeField] UIButton _confirmButton;
        [SerializeField] UIButton _connectToFacebookButton;
        [SerializeField] AnimaticCollection _animaticCollection;

        internal event EventHandler ConfirmButtonPressed;
        internal event EventHandler CancelButtonPressed;
        internal event EventHandler ConnectToFacebookButtonPressed;

        /// <summary>
        /// The base carousel is set up first. The three buttons are then bound to the private
        /// handlers below, which re-raise them as the internal events.
        /// </summary>
        internal override void Init (Action<int> onPageChanged, Int32 startItemIndex)
        {
            base.Init(onPageChanged, startItemIndex);

            _confirmButton.RegisterOnClickDelegate(ConfirmButtonHandler);
            _cancelButton.RegisterOnClickDelegate(CancelButtonHandler);
            _connectToFacebookButton.RegisterOnClickDelegate(ConnectToFacebookButtonHandler);
        }

        /// <summary>
        /// Connect and confirm share one slot, so each Show method activates one button and
        /// deactivates the other. Cancel is left as it is.
        /// </summary>
        internal void ShowConnectButton ()
        {
            _connectToFacebookButton.SafeActivate();
            _confirmButton.SafeDeactivate();
        }

        internal void ShowConfirmButton ()
        {
            _confirmButton.SafeActivate();
            _connectToFacebookButton.SafeDeactivate();
        }

        void ConfirmButtonHandler ()
        {
            ConfirmButtonPressed.InvokeIfNotNull(this);
        }

        void CancelButtonHandler ()
        {
            CancelButtonPressed.InvokeIfNotNull(this);
        }

        void ConnectToFacebookButtonHandler ()
        {
            ConnectToFacebookButtonPressed.InvokeIfNotNull(this);
        }

        /// <summary>
        /// While the carousel is open, back-button presses are ignored. Input is also blocked
        /// during the intro and outro played by the serialized animatic collection.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        public override ISkippableIntroOutro IntroOutroAnimation {
            get { return _animaticCollection; }
        }

        public override bool BlockInputWhileAnimating {
            get { return true; }
        }
    }
}
