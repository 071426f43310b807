/*
 * Adds the ends-soon and rewards-description labels to the shared popup view and turns clicks on
 * the accept button into the AcceptButtonPressed event, which the controller listens to while the
 * popup is shown.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Popups
{
    public class SpecialDestinationTimerPopupView : SpecialDestinationBasePopupView
    {
        [UnityEngine.Header("Timer popup specific")]
        [UnityEngine.SerializeField]
        private UIButton _acceptButton;
        [UnityEngine.SerializeField]
        private UILabel _eventEndsSoonLabel;
        [UnityEngine.SerializeField]
        private UILabel _rewardsDescriptionLabel;

        internal event EventHandler AcceptButtonPressed;

        internal string EventEndsSoonText
        {
            set
            {
                _eventEndsSoonLabel.SafeSetText(value);
            }
        }

        internal string RewardsDescriptionText
        {
            set
            {
                _rewardsDescriptionLabel.SafeSetText(value);
            }
        }

        internal override void Init()
        {
            base.Init();
            // The click hook is wired only here, so the event cannot fire until Init has run; the
            // extension call skips registration when no button is assigned.
            _acceptButton.RegisterOnClickDelegateIfButtonNotNull(OnAcceptButtonPressed);
        }

        private void OnAcceptButtonPressed()
        {
            AcceptButtonPressed.InvokeIfNotNull(this);
        }
    }
}
