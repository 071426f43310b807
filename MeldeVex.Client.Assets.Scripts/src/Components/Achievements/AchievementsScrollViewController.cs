/*
 * Shows a scrolling list of achievement entries for either the main tab or the daily missions tab,
 * with one child entry controller per metric built from the achievement service's data. Domain
 * events and timer callbacks are registered when the view is about to appear and removed when it
 * has disappeared, so data updates, focus changes and timer ticks are handled only while it is
 * shown. Each refresh passes the chosen collection to the view, adds entries only for metrics that
 * have none yet, and on the daily tab points the timer at the first daily achievement. When the
 * timer expires, every entry is removed and the lookup is cleared, so the next refresh builds them
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.ViewController;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Achievements;
using Achievement = MeldeVex.Common.Models.Achievements.Achievement;
using TorneVik.Common;
using TorneVik.Client.Services;

namespace MeldeVex.Client.Assets.Scripts.Components.Achievements
{
    public class AchievementsScrollViewController : ViewController, IDomainEventHandler, IDomainEventHandler<AchievementsUpdatedEvent>, IDomainEventHandler<ApplicationGainedFocusEvent>, IDomainEventHandler<ApplicationFastGainedFocusEvent>, ITabContents
    {
        /// <summary>
        /// Metric keys containing this substring are treated as reach-location metrics.
        /// </summary>
        private const string ReachLocationKeyword = "ReachLocation";
        /// <summary>
        /// Seconds to wait after the app regains focus before the Google Play button is refreshed.
        /// </summary>
        private const float GooglePlayButtonUpdateDelay = 0.2f;

        public AchievementsScrollViewController()
        {
        }

        bool ITabContents.IsViewVisible
        {
            get { return IsViewVisible; }
        }

        /// <summary>
        /// Becomes true once a reach-location metric whose last achievement is Incomplete has been
        /// added, and nothing here sets it back to false.
        /// </summary>
        private bool SkipReachLocationAchievements { get; set; }
        public AchievementsView.AchievementTabType TabType { get; set; }
        /// <summary>
        /// Created only for the daily missions tab and left null on the main tab, which is why
        /// every timer hook checks for null first.
        /// </summary>
        private AchievementTimer AchievementTimer { get; set; }
        /// <summary>
        /// Keyed by metric key, so a metric that already has an entry is not added again on later
        /// refreshes; it is emptied only when the timer expires.
        /// </summary>
        private Dictionary<string, AchievementEntryViewController> AchievementEntryControllers { get; set; }
        /// <summary>
        /// Raised with the completing entry as sender after the grid has been repositioned.
        /// </summary>
        public EventHandler AchievementCompletedAndClaimed { get; set; }

        protected override void ViewDidLoad()
        {
            AchievementEntryControllers = new Dictionary<string, AchievementEntryViewController>();

            // The timer must exist before ViewWillAppear runs, because that is where its events
            // are subscribed.
            if (TabType == AchievementsView.AchievementTabType.DailyMissions)
                AchievementTimer = new AchievementTimer();

            // The Google Play state passed here is only the starting value; focus events refresh
            // it later.
            GetView<AchievementsScrollView>()
                .Init(TabType, Singleton<DeviceManagement>.Instance.IsGooglePlayAuthenticated);
        }

        protected override void ViewWillAppear()
        {
            DomainEvents.RegisterDomainEventHandler(this);

            if (AchievementTimer != null)
            {
                AchievementTimer.TimerExpired += TimerExpiredHandler;
                AchievementTimer.TimerTick += TimerTickHandler;
            }
        }

        protected override void ViewDidAppear()
        {
            var scrollView = GetView<AchievementsScrollView>();
            // Subscribed here and removed in ViewDidDisappear, so each showing of the view adds
            // exactly one handler.
            scrollView.GoogleAchievementButtonClicked += OpenGoogleAchievement;
            
            // The list is refreshed every time the view appears, not only when an update event
            // arrives.
            UpdateAchievementsData();
        }

        protected override void ViewDidDisappear()
        {
            var scrollView = GetView<AchievementsScrollView>();
            scrollView.GoogleAchievementButtonClicked -= OpenGoogleAchievement;

            DomainEvents.UnregisterDomainEventHandler(this);

            if (AchievementTimer != null)
            {
                AchievementTimer.TimerExpired -= TimerExpiredHandler;
                AchievementTimer.TimerTick -= TimerTickHandler;
            }
        }

        public void TabContentsWillShow()
        {
        }

        public void TabContentsDidHide()
        {
        }

        public void Handle(AchievementsUpdatedEvent evt)
        {
            UpdateAchievementsData();
        }

        private void UpdateAchievementsData()
        {
            // Null data means nothing is available yet; the method returns with the list and the
            // timer unchanged.
            var achievementsData = Singleton<AchievementService>.Instance.AchievementData;
            if (achievementsData == null)
                return;

            AchievementCollection achievements = null;
            // Any tab type other than these two leaves achievements null, so only the timer step
            // below runs.
            switch (TabType)
            {
                case AchievementsView.AchievementTabType.Main:
                    achievements = achievementsData.Achievements;
                    break;
                case AchievementsView.AchievementTabType.DailyMissions:
                    achievements = achievementsData.DailyAchievements;
                    break;
            }
            if (achievements != null)
            {
                GetView<AchievementsScrollView>().SetAchievements(achievements);
                // New entries are added after the view has received the full collection.
                AddAchievementComponents(achievements);
            }

            // Runs even when the collection for this tab is null.
            SetAchievementTimer(achievementsData);
        }

        private void AddAchievementComponents(AchievementCollection achievementCollection)
        {
            var addedToGrid = false;
            foreach (var achievementDecode in achievementCollection.Meta)
            {
                // The first achievement of each metric drives the expiry check; an empty list has
                // none and gets no entry.
                var achievement = achievementDecode.Value.FirstOrDefault();
                var isReachLocationAchievement = IsReachLocationAchievement(achievementDecode.Key);

                // cannot add achievemnets that are already added, or if skipping reach location and next level is not incomplete
                if (achievement == null
                    || AchievementEntryControllers.ContainsKey(achievementDecode.Key) 
                    || (isReachLocationAchievement && CanSkipReachLocationAchievement(achievementDecode.Value))
                    || (achievement.ValidTo.HasValue && (achievement.ValidTo.Value < DateTime.UtcNow)))
                    continue;

                // The skip check above runs before the flag is raised here, so the first
                // incomplete reach-location metric is still added. For example, with metrics A and
                // B both ending Incomplete, A is added and sets the flag, then B is skipped; if
                // A's last achievement is not Incomplete, B is added as well.
                if (isReachLocationAchievement)
                    SetSkipReachLocationAchievement(achievementDecode.Value);

                var scrollGridTransform = GetView<AchievementsScrollView>().ScrollGrid.transform;
                // Each entry is created, placed under the scroll grid's transform and registered
                // as a child before its data is assigned.
                var achievementEntry = ViewControllerExtensions.InstantiateUiViewController<AchievementEntryViewController>(null, true);
                achievementEntry.gameObject.InitTransform(scrollGridTransform);
                achievementEntry.AchievementCompletedAndClaimedHandler += AchievementCompletedAndClaimedHandler;
                AddChild(achievementEntry, achievementEntry.transform);
                achievementEntry.AchievementsForMetric = achievementDecode.Value;

                AchievementEntryControllers[achievementDecode.Key] = achievementEntry;

                addedToGrid = true;
            }

            if (addedToGrid)
            {
                // The grid is repositioned once per call at the end of the frame, however many
                // entries were added, so the new children are in place first.
                GameManager.Instance.DeferToEndOfFrame(() => GetView<AchievementsScrollView>().ScrollGrid.Reposition());
            }
        }

        private bool IsReachLocationAchievement(string key)
        {
            // Uses string.Contains, which compares ordinally and is case-sensitive.
            return key.Contains(ReachLocationKeyword);
        }

        private bool CanSkipReachLocationAchievement(List<Achievement> achievementsForMetric)
        {
            var lastAchievement = achievementsForMetric.LastOrDefault();

            // With the flag set, a metric is skippable when its last achievement is Incomplete or
            // it has none.
            return SkipReachLocationAchievements && (lastAchievement == null || lastAchievement.Status == AchievementStatus.Incomplete);
        }

        private void SetSkipReachLocationAchievement(List<Achievement> achievementsForMetric)
        {
            var lastAchievement = achievementsForMetric.LastOrDefault();

            // The OR assignment keeps the flag true once any metric has set it.
            SkipReachLocationAchievements |= (lastAchievement != null && lastAchievement.Status == AchievementStatus.Incomplete);
        }

        private void SetAchievementTimer(AchievementResponse achievementsData)
        {
            switch (TabType)
            {
                case AchievementsView.AchievementTabType.Main:
                    break;

                case AchievementsView.AchievementTabType.DailyMissions:
                {
                    if (achievementsData.DailyAchievements != null && !achievementsData.DailyAchievements.Meta.IsNullOrEmpty())
                    {
                        // Picks the first metric that has at least one achievement; when there is
                        // none, the default pair has a null Value, which the next line checks.
                        var achievementCategory = achievementsData.DailyAchievements.Meta.Where(kvp => kvp.Value.Count > 0).FirstOrDefault();
                        if (achievementCategory.Value != null)
                            AchievementTimer.Achievement = achievementCategory.Value[0];
                    }
                    break;
                }
            }
        }

        protected void TimerExpiredHandler(object sender, EventArgs args)
        {
            // The dictionary is cleared here, so the same metrics can be re-added on later
            // updates.
            this.RemoveChildren(AchievementEntryControllers.Values.ToList());
            AchievementEntryControllers.Clear();

            // update the timer
            AchievementsScrollView view = GetView<AchievementsScrollView>();
            // The dictionary has already been cleared, so a missing view still leaves the
            // controller ready to rebuild its entries.
            if (view != null)
            {
                view.OnTimerExpired();
            }
        }

        private void AchievementCompletedAndClaimedHandler(object sender, EventArgs args)
        {
            AchievementsScrollView view = GetView<AchievementsScrollView>();
            if (view != null)
            {
                // Repositions straight away, unlike the end-of-frame deferral used when entries
                // are added.
                view.ScrollGrid.Reposition();
            }

            AchievementCompletedAndClaimed.InvokeIfNotNull(sender);
        }

        private void TimerTickHandler(object sender, EventArgs args)
        {
            AchievementsScrollView view = GetView<AchievementsScrollView>();
            if (view == null || AchievementTimer == null)
                return;

            // Each tick writes the timer's formatted remaining time into the view.
            view.SetAchievementTimer(AchievementTimer.FormattedTimeRemaining());
        }

        private void OpenGoogleAchievement(object sender, EventArgs args)
        {
            if (Singleton<DeviceManagement>.Instance.IsGooglePlayAuthenticated)
            {
                // A click while Google Play is not authenticated does nothing.
                Social.ShowAchievementsUI();
            }
        }

        public void Handle(ApplicationGainedFocusEvent evt)
        {
            UpdateGooglePlayAchievementButton();
        }

        public void Handle(ApplicationFastGainedFocusEvent evt)
        {
            UpdateGooglePlayAchievementButton();
        }

        private void UpdateGooglePlayAchievementButton()
        {
            // Both focus events share this delay, and each one schedules its own callback.
            CoEx.WaitAndCallback(this, GooglePlayButtonUpdateDelay, () =>
            {
                var scroll = GetView<AchievementsScrollView>();
                // The view may have been destroyed during the delay, so it is checked before use.
                if (!scroll.IsInvalidOrDestroyed())
                {
                    // NOTE: It's possible the status has changed since this delayed call was scheduled.
                    //       Update it based on latest and greatest status.
                    scroll.UpdateGooglePlayAchievementButton(Singleton<DeviceManagement>.Instance.IsGooglePlayAuthenticated);
                }
            });
        }
    }
}
