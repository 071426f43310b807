/*
 * View for the one-time subscription rewards popup. It exposes a write-only header text and
 * supplies its animatic collection as the intro and outro animation. It raises
 * DismissButtonPressed both from the on-screen dismiss button and from the hardware back button,
 * so the controller handles both the same way.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;
using TorneVik.Common.Subscriptions;

namespace MeldeVex.Client.Assets.Scripts.Components.Subscriptions
{
    public class SubscriptionOneTimeRewardsPopupView : View
    {
        [SerializeField]
        private UILabel _headerLabel;

        [SerializeField]
        private AnimaticCollection _animaticCollection;

        public SubscriptionOneTimeRewardsPopupView()
        {
        }

        internal event EventHandler DismissButtonPressed;

        /// <summary>
        /// Set by the controller before it calls Init.
        /// </summary>
        internal string HeaderLabelText
        {
            set
            {
                _headerLabel.SafeSetText(value);
            }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Respond;
            }
        }

        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get
            {
                return _animaticCollection;
            }
        }

        /// <summary>
        /// Has no body, but the controller still calls it after setting the header text.
        /// </summary>
        internal void Init()
        {
        }

        public void OnDismissButtonPressed()
        {
            DismissButtonPressed.InvokeIfNotNull(this);
        }

        public override void OnBackButtonPressed()
        {
            DismissButtonPressed.InvokeIfNotNull(this);
        }
    }
}
