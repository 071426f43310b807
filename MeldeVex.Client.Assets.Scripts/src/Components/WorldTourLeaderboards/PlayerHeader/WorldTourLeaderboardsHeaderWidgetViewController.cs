/*
 * Drives the player-header widget that shows the player's World Tour league badge, a countdown, a
 * promotion or demotion notice and a button that opens the leaderboards. The lifecycle hooks come
 * in pairs. ViewWillAppear registers for domain events and ViewDidDisappear unregisters them.
 * ViewDidAppear subscribes to the view's button and ViewWillDisappear unsubscribes. So each
 * appearance leaves exactly one subscription of each kind. Data flows from the
 * WorldTourLeaderboardsService singleton through UpdateDisplayedData into the view, and the
 * handled domain events re-run parts of that refresh.
 */
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.Stats;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using System;
using UnityEngine;
using MeldeVex.Common.Models.WorldTourLeague;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Services.Leaderboards;
using MeldeVex.Common.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards.PlayerHeader
{
    public class WorldTourLeaderboardsHeaderWidgetViewController :
        ViewController,
        IDomainEventHandler,
        IDomainEventHandler<ShowEndEvent>,
        IDomainEventHandler<PlayerStatusUpdatedEvent>,
        IDomainEventHandler<ActiveSeasonUpdatedEvent>,
        IDomainEventHandler<SocialChallengeMetaGameStatusUpdatedEvent>
    {
        /// <summary>
        /// Backing value for CurrentPromotionState, written only through that property's setter.
        /// </summary>
        private WorldTourLeaderboardsPromotionType _currentPromotionState;

        public WorldTourLeaderboardsHeaderWidgetViewController()
        {
        }

        #region events

        /// <summary>
        /// Raised only from LeaderboardsButtonPressedHandler, and only while
        /// LeaderboardsCanBeOpened is true. The args carry the current league and the promotion
        /// state that was pending at the press.
        /// </summary>
        internal event EventHandler<WorldTourLeaderboardsHeaderEventArgs> WorldTourLeaderboardsButtonPressed;

        #endregion

        #region properties

        /// <summary>
        /// Null when there is no active season or after the view has disappeared; SetupLeagueTimer
        /// replaces it.
        /// </summary>
        private WorldTourLeaderboardsTimer LeagueTimer { get; set; }

        private bool LeaderboardsCanBeOpened { get; set; }

        private WorldTourLeaderboardsPromotionType CurrentPromotionState
        {
            get { return _currentPromotionState; }
            set {
                // The view update is handed to ExecuteWhenLoaded, while the field below is set at
                // once. So the getter returns the new value even before the view shows it.
                ExecuteWhenLoaded (() => {
                    var view = GetView<WorldTourLeaderboardsHeaderWidgetView> ();
                    if (view.IsInvalidOrDestroyed ())
                        return;
                    view.SetPromotionNotification (value);
                });

                _currentPromotionState = value;
                
                // Clearing the state asks the service to save the previous player data.
                // UpdateDisplayedData reads PreviousPlayerData to find the league it compares
                // against.
                if (value == WorldTourLeaderboardsPromotionType.None) {
                    Singleton<WorldTourLeaderboardsService>.Instance.SavePreviousPlayerData ();
                }
            }
        }

        #endregion

        #region ViewController methods

        protected override void ViewDidAppear ()
        {
            // The timer and access state are set up on every appearance. The full data refresh is
            // skipped while the service reports Updating.
            InitSeasonDisplay ();
            if (!Singleton<WorldTourLeaderboardsService>.Instance.Updating)
                UpdateDisplayedData ();

            var view = GetView<WorldTourLeaderboardsHeaderWidgetView> ();
            view.ButtonClickedEvent += LeaderboardsButtonPressedHandler;
        }

        protected override void ViewDidLoad ()
        {
            var view = GetView<WorldTourLeaderboardsHeaderWidgetView> ();
            view.Init ();
        }

        protected override void ViewWillDisappear ()
        {
            var view = GetView<WorldTourLeaderboardsHeaderWidgetView> ();
            view.ButtonClickedEvent -= LeaderboardsButtonPressedHandler;
        }

        protected override void ViewDidDisappear ()
        {
            if (LeagueTimer != null) {
                LeagueTimer.TimerTick -= LeagueTimerTickHandler;
                LeagueTimer.TimerExpired -= LeagueTimerExpiredHandler;
                LeagueTimer = null;
            }
                
            // Paired with the registration in ViewWillAppear, so a hidden widget receives no
            // domain events.
            DomainEvents.UnregisterDomainEventHandler (this);
        }

        protected override void ViewWillAppear ()
        {
            DomainEvents.RegisterDomainEventHandler (this);
        }

        #endregion

        public void UpdateWidgetAccessState ()
        {
            var view = GetView<WorldTourLeaderboardsHeaderWidgetView> ();

            // Access needs the leaderboards service to allow any leaderboard and the header's
            // Leaderboards button state not to be Disabled. When access is refused, the widgets
            // keep their state and only the button is disabled.
            if (Singleton<LeaderboardsService>.Instance.IsAccessToLeaderboardsAllowed (AllowedLeaderboards.Any)) {
                LeaderboardsCanBeOpened = !(Singleton<UIService>.Instance.CurrentPlayerHeaderState [ButtonType.Leaderboards] == ButtonState.Disabled);
                view.SetWidgetsEnabled (LeaderboardsCanBeOpened);
            } else {
                LeaderboardsCanBeOpened = false;
            }

            view.SetButtonEnabled (LeaderboardsCanBeOpened);
        }

        private void UpdateDisplayedData ()
        {
            WorldTourLeague previousLeague = null;
            if (Singleton<WorldTourLeaderboardsService>.Instance.PreviousPlayerData != null) {
                previousLeague = Singleton<WorldTourLeaderboardsService>.Instance.GetLeagueByLeagueId (Singleton<WorldTourLeaderboardsService>.Instance.PreviousPlayerData.LeagueId);
            }

            var currentLeague = Singleton<WorldTourLeaderboardsService>.Instance.GetCurrentWorldTourLeague ();
            
            WorldTourLeaderboardsPromotionType promotionState = WorldTourLeaderboardsPromotionType.None;
            // A league change is reported only when both leagues are known, the player's cycle
            // changed and the season did not. For example, previous Order 2 and current Order 3
            // give Promotion, 3 to 2 gives Demotion, and equal orders leave None.
            if (currentLeague != null && previousLeague != null && Singleton<WorldTourLeaderboardsService>.Instance.IsPlayerCycleChanged
                && !Singleton<WorldTourLeaderboardsService>.Instance.IsPlayerSeasonChanged) {
                if (currentLeague.Order > previousLeague.Order) {
                    promotionState = WorldTourLeaderboardsPromotionType.Promotion;
                } else if (currentLeague.Order < previousLeague.Order) {
                    promotionState = WorldTourLeaderboardsPromotionType.Demotion;
                }
            }

            CurrentPromotionState = promotionState;
            
            var view = GetView<WorldTourLeaderboardsHeaderWidgetView>();
            var playerStatus = Singleton<WorldTourLeaderboardsService>.Instance.PlayerStatusForActiveSeason;
            // The badge image is shown only for the Qualified, NotQualified and WaitingUpdate
            // statuses; any other status clears it to null.
            view.LeagueBadge = playerStatus.EqualsAny(PlayerStatusInWTSeason.Qualified, PlayerStatusInWTSeason.NotQualified, PlayerStatusInWTSeason.WaitingUpdate) ? Singleton<WorldTourLeaderboardsService>.Instance.LeagueBadgeImage : null;
            view.UpdateDisplayedData (playerStatus);
            view.UpdatePromotionSign(Singleton<WorldTourLeaderboardsService>.Instance.GetCurrentPlayerPromotionType());

            UpdateWidgetAccessState ();
        }

        private void InitSeasonDisplay ()
        {
            SetupLeagueTimer ();
            UpdateWidgetAccessState ();
        }
        
        private void LeaderboardsButtonPressedHandler (object sender, EventArgs evt)
        {
            if (LeaderboardsCanBeOpened) {
                // The event is raised before the reset, so the receiver still gets the pending
                // promotion or demotion. The reset then clears the notification and triggers the
                // save of previous player data in the setter.
                WorldTourLeaderboardsButtonPressed.InvokeIfNotNull (this, new WorldTourLeaderboardsHeaderEventArgs (Singleton<WorldTourLeaderboardsService>.Instance.GetCurrentWorldTourLeague (), CurrentPromotionState));
                CurrentPromotionState = WorldTourLeaderboardsPromotionType.None;
            }
        }

        // handle events

        public void Handle (PlayerStatusUpdatedEvent evt)
        {
            UpdateDisplayedData ();
        }

        public void Handle (ActiveSeasonUpdatedEvent evt)
        {
            // A new season needs a new countdown target, so this re-runs the timer setup as well
            // as the access check.
            InitSeasonDisplay ();
        }	

        public void Handle (ShowEndEvent evt)
        {
            CurrentPromotionState = WorldTourLeaderboardsPromotionType.None;
        }

        public void Handle (SocialChallengeMetaGameStatusUpdatedEvent evt)
        {
            UpdateWidgetAccessState ();
        }

        // helper methods

        private void SetupLeagueTimer ()
        {
            // The old timer's handlers are detached first. This stops a replaced timer from
            // writing to the view and keeps handlers from being attached twice.
            if (LeagueTimer != null) {
                LeagueTimer.TimerTick -= LeagueTimerTickHandler;
                LeagueTimer.TimerExpired -= LeagueTimerExpiredHandler;
                LeagueTimer = null;
            }
            // Outside an active season no timer is created and LeagueTimer stays null.
            if (Singleton<WorldTourLeaderboardsService>.Instance.InActiveSeason) {
                var cycleSchedule = Singleton<WorldTourLeaderboardsService>.Instance.CurrentCycleSchedule;
                // While the current cycle runs, the countdown targets the cycle's end; once the
                // cycle has ended, it targets the season's end date instead.
                if (!cycleSchedule.IsCycleEnded ()) {
                    LeagueTimer = new WorldTourLeaderboardsTimer (cycleSchedule.EndDateTime, false, true);
                } else {
                    LeagueTimer = new WorldTourLeaderboardsTimer (Singleton<WorldTourLeaderboardsService>.Instance.ActiveSeason.EndDate, false, true);
                }
                if (LeagueTimer != null) {
                    LeagueTimer.TimerTick += LeagueTimerTickHandler;
                    LeagueTimer.TimerExpired += LeagueTimerExpiredHandler;
                }
            }
        }

        private void LeagueTimerTickHandler (object sender, EventArgs args)
        {
            // On each tick, writes the timer's own formatting of the remaining time into the view.
            GetView<WorldTourLeaderboardsHeaderWidgetView> ().LeagueTimeRemaining = LeagueTimer.FormattedTimeRemaining ();
        }

        private void LeagueTimerExpiredHandler (object sender, EventArgs args)
        {
            // Expiry only asks the service to update; this handler changes nothing in the view
            // itself.
            Singleton<WorldTourLeaderboardsService>.Instance.Update ();
        }
    }
}
