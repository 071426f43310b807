/*
 * Drives the ends-soon popup. On load it builds the rewards and sets their description from
 * location metadata. Each time it appears it starts a fresh DayLeftTimer on the location's
 * remaining time, and each tick of that timer rewrites the countdown label. The accept button is
 * listened to only between appearing and disappearing; pressing it opens the special destination
 * show through SpecialDestinationManager and then dismisses the popup.
 */
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
using System;

namespace MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Popups
{
    public class SpecialDestinationTimerPopupViewController : SpecialDestinationBasePopupViewController
    {
        #region properties
        private DayLeftTimer LocationTimer
        {
            get;
            set;
        }
        #endregion

        #region ViewController
        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();

            SetupRewards();

            SpecialDestinationTimerPopupView view = GetView<SpecialDestinationTimerPopupView>();

            view.RewardsDescriptionText = SpecialLocation.GetMetadataItem("EndsSoonPopupRewardsDescription");
        }

        protected override void ViewWillAppear()
        {
            base.ViewWillAppear();

            // A new timer is made on every appearance, so the tick handler removed in
            // ViewWillDisappear belongs to the latest timer.
            LocationTimer = new DayLeftTimer(72);
            LocationTimer.TimerTick += TimerTickHandler;
            LocationTimer.Start(SpecialLocation.TimeLeft);

            // Writes the label at once rather than waiting for the first tick; UpdateTimerText
            // needs LocationTimer to be set, which is why this call comes after the timer is
            // created.
            UpdateTimerText();
        }

        protected override void ViewDidAppear()
        {
            base.ViewDidAppear();

            SpecialDestinationTimerPopupView view = GetView<SpecialDestinationTimerPopupView>();
            view.AcceptButtonPressed += AcceptButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
            SpecialDestinationTimerPopupView view = GetView<SpecialDestinationTimerPopupView>();
            view.AcceptButtonPressed -= AcceptButtonPressedHandler;
            
            LocationTimer.TimerTick -= TimerTickHandler;
        }
        #endregion

        #region events
        protected void AcceptButtonPressedHandler(object sender, EventArgs args)
        {
            Singleton<SpecialDestinationManager>.Instance.GotoSpecialDestinationShow(SpecialLocation);
            DismissView.SafeCall();
        }
        #endregion

        #region logic

        private void UpdateTimerText()
        {
            SpecialDestinationTimerPopupView view = GetView<SpecialDestinationTimerPopupView>();
            // For example, a location named Paris yields "Paris ends in " followed by the timer's
            // formatted remaining time.
            view.EventEndsSoonText = string.Format("{0} ends in {1}", SpecialLocation.Name, LocationTimer.FormattedTimeRemaining());
        }
        #endregion

        #region events
        void TimerTickHandler(object sender, EventArgs args)
        {
            UpdateTimerText();
        }
        #endregion
    }
}
