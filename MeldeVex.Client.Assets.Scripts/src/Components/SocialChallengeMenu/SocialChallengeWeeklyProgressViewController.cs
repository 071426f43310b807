/*
 * Feeds the weekly progress view from the leaderboards service. On each appearance it subscribes
 * to the bar press and requests the meta game status. When a non-null status arrives, it starts a
 * countdown to the cycle end, at most once per appearance, and shows the player's cycle earnings
 * against the current rank's challenge target. Setters that configure the view run through
 * ExecuteWhenLoaded, so they can be called before the view has loaded. After each progress update
 * the rank badges are refreshed, and the timer's handlers are dropped when the view disappears or
 * the timer expires.
 */
using System;
using UnityEngine;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.HeadToHead;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    public class SocialChallengeWeeklyProgressViewController : ViewController
    {
        public event EventHandler ProgressBarPressed;

        /// <summary>
        /// Created from the first status received after the view appears and null at other times.
        /// Each tick rewrites the header text.
        /// </summary>
        private Utilities.DateTimeTimer.DayLeftTimer WeeklyChallengeTimer { get; set; }

        /// <summary>
        /// Queued until the view loads, so it can be set right after the controller is created.
        /// </summary>
        public bool IsSimpleVersion
        {
            set
            {
                ExecuteWhenLoaded(delegate ()
                {
                    var view = GetView<SocialChallengeWeeklyProgressView>();
                    view.IsSimpleVersion = value;
                });
            }
        }

        public bool AlwaysShowTotalScore
        {
            set
            {
                ExecuteWhenLoaded(delegate ()
                {
                    var view = GetView<SocialChallengeWeeklyProgressView>();
                    view.AlwaysShowTotalScore = value;
                });
            }
        }

        /// <summary>
        /// Read from the service's cache on every access, never stored here.
        /// </summary>
        private SocialChallengeLeaderboardRank CurrentRank
        {
            get
            {
                return Singleton<SocialChallengeLeaderboardsService>.Instance.GetCachedLocalPlayerRank();
            }
        }

        /// <summary>
        /// Derived from the cached current rank's Rank through GetNextRank, so a cached local rank
        /// must already exist.
        /// </summary>
        private SocialChallengeLeaderboardRank NextRank
        {
            get
            {
                var currentRank = Singleton<SocialChallengeLeaderboardsService>.Instance.GetCachedLocalPlayerRank();
                return Singleton<SocialChallengeLeaderboardsService>.Instance.GetNextRank(currentRank.Rank);
            }
        }

        protected override void ViewDidLoad()
        {
            var view = GetView<SocialChallengeWeeklyProgressView>();
            view.Init();
        }

        protected override void ViewDidAppear()
        {
            SocialChallengeWeeklyProgressView view = GetView<SocialChallengeWeeklyProgressView>();
            view.ProgressBarPressed += ProgressBarPressedHandler;

            // A null status leaves the view unchanged and starts no timer.
            Singleton<SocialChallengeLeaderboardsService>.Instance.GetMetaGameStatusUpdated(delegate (MetaGameStatusResponse metaGameStatus)
            {
                if (metaGameStatus != null)
                {
                    // This guard keeps repeated status callbacks during one appearance from
                    // creating a second timer and a second set of handlers.
                    if (WeeklyChallengeTimer == null)
                    {
                        WeeklyChallengeTimer = new Utilities.DateTimeTimer.DayLeftTimer(24);
                        WeeklyChallengeTimer.TimerTick += WeeklyChallengeTimerTickHandler;
                        WeeklyChallengeTimer.TimerExpired += WeeklyChallengeTimerExpiredHandler;
                        // The countdown runs from the current UTC time to the cycle end that the
                        // server reported.
                        WeeklyChallengeTimer.Start(metaGameStatus.CycleEnd.Subtract(DateTime.UtcNow));
                    }

                    // Passing 0 as the start and 0.0 as the duration makes the bar jump straight
                    // to the current cycle earnings instead of animating.
                    ApplyProgressToView(CurrentRank.Rank,
                                        0,
                                        metaGameStatus.PlayerStatus.CycleEarnings,
                                        0.0f);
                }
            });


        }

        protected override void ViewWillDisappear()
        {
            SocialChallengeWeeklyProgressView view = GetView<SocialChallengeWeeklyProgressView>();
            view.ProgressBarPressed -= ProgressBarPressedHandler;

            // Handlers are detached and the reference is cleared, so the next ViewDidAppear builds
            // a fresh timer from fresh status.
            if (WeeklyChallengeTimer != null)
            {
                WeeklyChallengeTimer.TimerTick -= WeeklyChallengeTimerTickHandler;
                WeeklyChallengeTimer.TimerExpired -= WeeklyChallengeTimerExpiredHandler;
                WeeklyChallengeTimer = null;
            }
        }

        /// <summary>
        /// Does nothing if the view is not available.
        /// </summary>
        private void UpdateRank()
        {
            SocialChallengeWeeklyProgressView view = GetView<SocialChallengeWeeklyProgressView>();

            if (view != null)
            {
                view.UpdateRank(CurrentRank, NextRank);
            }
        }

        /// <summary>
        /// rank goes to the bar's level, the target is CurrentRank.Challenge, and the current-level
        /// XP is fixed at 0. The wrapper refreshes the rank badges before the caller's callback,
        /// and it runs even when there is no view.
        /// </summary>
        internal void ApplyProgressToView(int rank, int startingXp, int endingXp, float duration, System.Action onComplete = null)
        {
            SocialChallengeWeeklyProgressView view = GetView<SocialChallengeWeeklyProgressView>();

            var onCompleteWrapper = new System.Action(
                delegate ()
                {
                    UpdateRank();
                    CoEx.SafeCall(onComplete);
                }
            );

            if (view != null)
            {
                view.RefreshXP(rank,
                               startingXp,
                               endingXp,
                               0,
                               CurrentRank.Challenge,
                               duration,
                               onCompleteWrapper);
            }
            else
            {
                // Just alert the callee
                onCompleteWrapper();
            }
        }

        public void ResetHorizontalAnchorsToWidget(UIWidget widget)
        {
            // Deferred until the view is loaded, so it can be called right after creating the
            // controller.
            ExecuteWhenLoaded(delegate ()
                {
                    var view = GetView<SocialChallengeWeeklyProgressView>();
                    view.ResetHorizontalAnchorsToWidget(widget);
                });
        }

        private void ProgressBarPressedHandler(object sender, EventArgs args)
        {
            ProgressBarPressed.InvokeIfNotNull(this);
        }

        private void WeeklyChallengeTimerTickHandler(object sender, EventArgs args)
        {
            SocialChallengeWeeklyProgressView view = GetView<SocialChallengeWeeklyProgressView>();

            if (WeeklyChallengeTimer != null && view != null)
            {
                // The header shows the timer's formatted remaining time in upper case.
                view.HeaderText = WeeklyChallengeTimer.FormattedTimeRemaining().ToUpper();
            }
        }

        /// <summary>
        /// After expiry the header stops updating. Because the field is cleared, a later status
        /// callback during the same appearance would start a new timer.
        /// </summary>
        private void WeeklyChallengeTimerExpiredHandler(object sender, EventArgs args)
        {
            if (WeeklyChallengeTimer != null)
            {
                WeeklyChallengeTimer.TimerTick -= WeeklyChallengeTimerTickHandler;
                WeeklyChallengeTimer.TimerExpired -= WeeklyChallengeTimerExpiredHandler;
                WeeklyChallengeTimer = null;
            }
        }
    }
}
