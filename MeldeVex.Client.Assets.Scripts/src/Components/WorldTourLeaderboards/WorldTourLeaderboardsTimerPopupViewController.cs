/*
 * Shows the season-ending reminder popup. On load it creates and initialises the timer body. Each
 * time it appears, it builds a clock timer and a days-left timer from the active season and
 * subscribes to them, then unsubscribes when it disappears. Clock ticks refresh the countdown
 * label, days-left ticks refresh the warning message, and expiry of the clock dismisses the popup.
 * The accept button leaves for the leaderboards menu.
 */
using System;

using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class WorldTourLeaderboardsTimerPopupViewController : WorldTourLeaderboardsPopupViewController
    {
        #region Properties

        WorldTourLeaderboardsTimerPopupComponentViewController TimerPopupComponentVC { get; set; }
        WorldTourLeaderboardsTimer ClockTimer { get; set; }
        WorldTourLeaderboardsDaysLeftTimer DaysLeftTimer { get; set; }

        #endregion

        #region Overrides

        protected override string AcceptButtonText { get { return "LEADERBOARDS"; } }

        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();

            var view = GetView<WorldTourLeaderboardsPopupView>();
            TimerPopupComponentVC = ViewControllerExtensions.InstantiateUiViewController<WorldTourLeaderboardsTimerPopupComponentViewController>(null);
            AddChild(TimerPopupComponentVC, view.BodyContainer);
            TimerPopupComponentVC.Init();
        }

        protected override void ViewWillAppear()
        {
            base.ViewWillAppear();

            var seasonTimeRemaining = WorldTourLeaderboardsService.Instance.ActiveSeason;
            // No prefix and lower-case units, so the clock reads e.g. "3 Days" rather than "Season
            // ends in: 3 DAYS".
            ClockTimer = new WorldTourLeaderboardsTimer(seasonTimeRemaining.EndDate, false, false);
            DaysLeftTimer = new WorldTourLeaderboardsDaysLeftTimer(seasonTimeRemaining);

            ClockTimer.TimerTick += ClockTimerTickHandler;
            ClockTimer.TimerExpired += ClockTimerExpiredHandler;
            DaysLeftTimer.TimerTick += DaysLeftTimerTickHandler;
        }

        protected override void ViewDidDisappear()
        {
            base.ViewDidDisappear();

            // Unsubscribes from the timers made in the latest ViewWillAppear; each appearance
            // creates new ones.
            ClockTimer.TimerTick -= ClockTimerTickHandler;
            ClockTimer.TimerExpired -= ClockTimerExpiredHandler;
            DaysLeftTimer.TimerTick -= DaysLeftTimerTickHandler;
        }

        protected override void AcceptButtonPressedHandler(object sender, EventArgs args)
        {
            // Dismisses first, then opens the leaderboards menu and records the engage event.
            CoEx.SafeCall(DismissView);
            GameManager.Instance.StartWorldTourLeaderboardsMenu();

            WorldTourLeaderboardsService.Instance.TrackPopup("time_awareness", WorldTourNotificationAction.Engage);
        }

        protected override void BackButtonPressedHandler(object sender, EventArgs args)
        {
            // The close event is recorded after the base back handling.
            base.BackButtonPressedHandler(sender, args);
            WorldTourLeaderboardsService.Instance.TrackPopup("time_awareness", WorldTourNotificationAction.Close);
        }

        #endregion

        void ClockTimerTickHandler(object sender, EventArgs args)
        {
            // Reformats the whole remaining time on every tick, because the band (clock, days or
            // weeks) can change between ticks.
            TimerPopupComponentVC.UpdateClockTimer(ClockTimer.FormattedTimeRemaining());
        }

        void ClockTimerExpiredHandler(object sender, EventArgs args)
        {
            // Reaching the season end date closes the popup.
            CoEx.SafeCall(DismissView);
        }

        void DaysLeftTimerTickHandler(object sender, EventArgs args)
        {
            TimerPopupComponentVC.UpdateWarningMessage(DaysLeftTimer.FormattedTimeRemaining());
        }
    }
}
