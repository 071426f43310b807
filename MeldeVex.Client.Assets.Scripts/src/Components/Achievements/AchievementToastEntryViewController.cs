/*
 * Shows one achievement entry inside a toast: Init fills the view with the description, first
 * reward, progress and the fitting button, and stores the achievement. Init's work runs through
 * ExecuteWhenLoaded, so Achievement must be set before ViewDidAppear reads it. When the view
 * appears, the bar animates from the stored previous progress to the current MetricProgress, and
 * the button handlers are attached only once that finishes; ViewWillDisappear removes them and the
 * domain event registration. Buttons open a deep link, claim the rewards, or play an incentive ad
 * and then claim. Claims raise AchievementClaimed with the prizes and the view's position.
 * Progress events for the same achievement replay the animation, and for the daily-reward
 * achievement they can claim automatically.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.DeepLink;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Models.Achievements;
using MeldeVex.Common.Models.Game;
using TorneVik.Client.Services;
using TorneVik.Common;
using Achievement = MeldeVex.Common.Models.Achievements.Achievement;

namespace MeldeVex.Client.Assets.Scripts.Components.Achievements {
    /// <summary>
    /// Receives AchievementProgressMadeEvent through DomainEvents only while registered, from
    /// ViewDidAppear to ViewWillDisappear.
    /// </summary>
    public class AchievementToastEntryViewController : ViewController, IDomainEventHandler, IDomainEventHandler<AchievementProgressMadeEvent> {
        /// <summary>
        /// Raised once a claim has been queued or completed; the args carry the prizes and the
        /// entry view's world position.
        /// </summary>
        internal event EventHandler<AchievementClaimedEventArgs> AchievementClaimed;

        private Achievement Achievement { get; set; }
        /// <summary>
        /// Progress shown when the toast opens; the opening animation starts from this value.
        /// </summary>
        private long PreviousProgress { get; set; }
        /// <summary>
        /// Read from the "deepLink" metadata, and only for Incomplete achievements; the Go button
        /// uses it.
        /// </summary>
        private string Uri { get; set; }

        /// <summary>
        /// Buttons are wired in the animation's completion callback, so presses during the
        /// animation do nothing. They are wired at once if the progress did not change.
        /// </summary>
        protected override void ViewDidAppear() {
            UpdateProgress(PreviousProgress, Achievement.MetricProgress, Achievement.MetricQuantity, SetupButtons);

            DomainEvents.RegisterDomainEventHandler<AchievementProgressMadeEvent>(this);
        }

        /// <summary>
        /// Undoes SetupButtons; removing a handler that was never added does nothing, so this also
        /// works if the animation never finished.
        /// </summary>
        protected override void ViewWillDisappear() {
            var view = GetView<AchievementToastEntryView>();
            view.GoButtonPressed -= GoButtonPressedHandler;
            view.ClaimButtonPressed -= ClaimButtonPressedHandler;
            view.WatchAdButtonPressed -= WatchAdButtonPressedHandler;

            DomainEvents.UnregisterDomainEventHandler<AchievementProgressMadeEvent>(this);
        }

        internal void Init(Achievement achievement, long previousProgress) {
            ExecuteWhenLoaded(() => {
                Achievement = achievement;
                PreviousProgress = previousProgress;
                var view = GetView<AchievementToastEntryView>();
                // Falls back to the title when there is no description.
                var achievementDescription = (Achievement.Description ?? Achievement.Title);
                var hasReward = !Achievement.AchievementRewards.IsNullOrEmpty();
                // Only the first reward is shown; quantity and key stay null when there are no
                // rewards.
                int? achievementQuantity = hasReward ? Achievement.AchievementRewards[0].Quantity : null;
                var achievementKey = hasReward ? Achievement.AchievementRewards[0].CommodityKey : null;
                var progress = previousProgress;
                var total = Achievement.MetricQuantity;
                // Uses previousProgress rather than MetricProgress, so the bar starts where the
                // opening animation begins; e.g. 3 of 10 shows 0.3.
                var percent = (float)progress / (float)total;
                var status = Achievement.Status;

                view.Init(achievementDescription, achievementQuantity, achievementKey);
                view.SetProgress(percent);
                view.SetProgressLabel(progress, total);

                // An ad achievement wins over any status. An Incomplete one with no deep link
                // keeps a disabled Go button.
                if (Achievement.IsWatchIncentAd()) {
                    view.ShowWatchAdButton();
                } else if (status == AchievementStatus.ReadyForCompletion) {
                    view.ShowClaimButton();
                } else if (status == AchievementStatus.Incomplete) {
                    Uri = Achievement.GetMetadataItem("deepLink");

                    if (string.IsNullOrEmpty(Uri)) {
                        view.DisableGoButton();
                    }
                }
            });
        }

        /// <summary>
        /// Clamps the target to total, then animates from current; when nothing changes, onComplete
        /// runs at once. E.g. current 8, progress 12, total 10: progress becomes 10 and the bar
        /// goes from 0.8 to 1.0.
        /// </summary>
        private void UpdateProgress(long current, long progress, int total, Action onComplete) {
            if (progress > total) {
                progress = total;
            }

            if (progress == current) {
                // Callers may pass null here, as Handle does.
                onComplete.SafeCall();
                return;
            }

            var view = GetView<AchievementToastEntryView>();
            StartCoroutine(Co_AnimateProgress(current, progress, total, view.Duration, onComplete));
        }

        /// <summary>
        /// Lerps the bar over duration seconds of frame time, then snaps it to the end value; the
        /// text label changes only at the end.
        /// </summary>
        private IEnumerator Co_AnimateProgress(long start, long end, int total, float duration, Action onComplete) {
            var view = GetView<AchievementToastEntryView>();
            var elapsedTime = 0.0f;
            var startPercent = (float)start / (float)total;
            var endPercent = (float)end / (float)total;

            while (elapsedTime < duration) {
                var t = elapsedTime / duration;
                var value = Mathf.Lerp(startPercent, endPercent, t);
                view.SetProgress(value);

                // Time is added after the yield, so the first frame shows startPercent.
                yield return null;
                elapsedTime += Time.deltaTime;
            }

            view.SetProgress(endPercent);
            view.SetProgressLabel(end, total);
            // At the total, the completion effect is handed onComplete; otherwise onComplete runs
            // directly.
            if (end == total) {
                view.AnimateCompletionEffect(onComplete);
            }
            else {
                onComplete.SafeCall();
            }
        }

        /// <summary>
        /// Validation is asynchronous. Analytics and opening the link happen only on success; a
        /// failed validation does nothing here.
        /// </summary>
        private void GoButtonPressedHandler(object sender, EventArgs args) {
            Singleton<DeepLinkService>.Instance.ValidateDeepLink(Uri, success => {
                if (success) {
                    TrackDeeplinkRedirection(Uri);
                    Singleton<DeepLinkService>.Instance.OpenDeepLinkUri(Uri, false);
                }
            });
        }

        /// <summary>
        /// Builds one Prize per reward that has a quantity and skips the rest. It notes whether any
        /// reward's commodity is a VanityFrame, which decides how ClaimAchievement proceeds.
        /// </summary>
        private void ClaimButtonPressedHandler(object sender, EventArgs args)
        {
            if (Achievement.AchievementRewards.IsNullOrEmpty())
                return;

            var prizes = new List<Prize>();
            var hasVanityFrame = false;
            foreach (var reward in Achievement.AchievementRewards)
            {
                if (!reward.Quantity.HasValue)
                    continue;
                Prize prize = new Prize(reward.CommodityKey, (int) reward.Quantity);
                prizes.Add(prize);
                var vanityFrame = Singleton<InventoryService>.Instance.FindCommodity(prize.CommodityKey)
                    as VanityFrame;
                if (vanityFrame != null)
                {
                    hasVanityFrame = true;
                }
            }
            ClaimAchievement(Achievement, prizes, hasVanityFrame);
        }

        /// <summary>
        /// On success, prizes are built as in ClaimButtonPressedHandler, skipping rewards without a
        /// quantity; when the ad fails, nothing happens.
        /// </summary>
        private void WatchAdButtonPressedHandler(object sender, EventArgs args) {
            Singleton<AchievementService>.Instance.WatchIncentAd(Achievement, success => {
                if (success)
                {
                    var prizes = new List<Prize>();
                    foreach (var reward in Achievement.AchievementRewards)
                    {
                        if (!reward.Quantity.HasValue)
                            continue;
                        Prize prize = new Prize(reward.CommodityKey, (int) reward.Quantity);
                        prizes.Add(prize);
                    }
                    ClaimIncentAdAchievement(prizes);
                }
            });
        }
        
        /// <summary>
        /// On error, a retry alert is shown; Accept calls this method again with the same prizes,
        /// so it can repeat until a claim succeeds or the player declines.
        /// </summary>
        private void ClaimIncentAdAchievement(List<Prize> prizes)
        {
            ClaimPendingAchievements(prizes,
                claimError => {
                    WoFDebug.Log($"[ADS] AchievementToastVC.AdCompletedSuccessfully(): ClaimPendingCallback({claimError})", null);
                    if (claimError != null) {
                        Singleton<AlertService>.Instance.AlertGenericNetworkErrorWithRetryDecision(claimError, response => {
                            if (response.ButtonTypePressed == AlertButtonType.Accept) {
                                ClaimIncentAdAchievement(prizes);
                            }
                        }, false);
                    }
                    else
                    {
                        var view = GetView<AchievementToastEntryView>();
                        AchievementClaimed.InvokeIfNotNull(this, new AchievementClaimedEventArgs(prizes, view.transform.position));
                    }
                });
        }

        /// <summary>
        /// Both paths queue the claim. With a vanity frame, pending claims are processed right away
        /// and the event waits for the result; otherwise the event fires right after queuing.
        /// </summary>
        private void ClaimAchievement(Achievement achievement, List<Prize> prizes, bool hasVanityFrame)
        {            
            // This view is also used inside the async callback to read the position.
            var view = GetView<AchievementToastEntryView>();
            if (hasVanityFrame)
            {
                Singleton<AchievementService>.Instance.QueueClaimAchievement(achievement.Metric, achievement.Id);
                ClaimPendingAchievements(prizes,
                    error =>
                    {
                        if (error != null)
                        {
                            // Unlike the ad path, an error here shows an alert without retry, and
                            // AchievementClaimed is not raised.
                            Singleton<AlertService>.Instance.AlertGenericNetworkError(error, null);
                        }
                        else
                        {
                            AchievementClaimed.InvokeIfNotNull(this, new AchievementClaimedEventArgs(prizes, view.transform.position));
                        }
                    });
            }
            else
            {
                Singleton<AchievementService>.Instance.QueueClaimAchievement(achievement.Metric, achievement.Id);
                AchievementClaimed.InvokeIfNotNull(this,
                    new AchievementClaimedEventArgs(prizes, view.transform.position));
            }
        }

        /// <summary>
        /// Shows the activity indicator for the service call and hides it before passing on the
        /// error; callers treat null as success.
        /// </summary>
        private void ClaimPendingAchievements(List<Prize> prizes, Action<Error> onComplete = null) {
            var view = GetView<AchievementToastEntryView>();
            Singleton<UIService>.Instance.ShowActivityIndicator("Claiming", true, false);
            Singleton<AchievementService>.Instance.ClaimPendingAchievements(error => {
                Singleton<UIService>.Instance.HideActivityIndicator(null);
                onComplete.SafeCall(error);
            });
        }

        /// <summary>
        /// Ignores events for other achievements. For the daily-reward achievement, reaching
        /// MetricQuantity claims automatically after the animation unless Status is already
        /// Complete; e.g. previous 4 plus 1 made, with quantity 5, fills the bar and then claims.
        /// </summary>
        public void Handle(AchievementProgressMadeEvent evt) {
            if (evt.Achievement.Id == Achievement.Id) {
                if (evt.Achievement.Id == Achievement.DailyRewardAchievementId && evt.PreviousProgress + evt.ProgressMade >= Achievement.MetricQuantity) {
                    UpdateProgress(evt.PreviousProgress, evt.PreviousProgress + evt.ProgressMade, Achievement.MetricQuantity, () => {
                        if (Achievement.Status != AchievementStatus.Complete) {
                            // Called with null args; the handler uses neither sender nor args.
                            ClaimButtonPressedHandler(this, null);
                        }
                    });
                    
                } else {
                    UpdateProgress(evt.PreviousProgress, evt.PreviousProgress + evt.ProgressMade, Achievement.MetricQuantity, null);
                }
            }
        }

        /// <summary>
        /// Runs as the completion callback of the opening animation in ViewDidAppear.
        /// </summary>
        private void SetupButtons() {
            var view = GetView<AchievementToastEntryView>();
            view.GoButtonPressed += GoButtonPressedHandler;
            view.ClaimButtonPressed += ClaimButtonPressedHandler;
            view.WatchAdButtonPressed += WatchAdButtonPressedHandler;
        }

        /// <summary>
        /// Checks the link kinds in this order and takes the first match; an unmatched link is
        /// reported as Close.
        /// </summary>
        private void TrackDeeplinkRedirection(string uri) {
            var achievementContext = AchievementToastCloseContext.Close;
            if (Singleton<DeepLinkService>.Instance.IsPremiumTournamentUri(uri)) {
                achievementContext = AchievementToastCloseContext.PremiumTournament;
            } else if (Singleton<DeepLinkService>.Instance.IsTournamentUri(uri)) {
                achievementContext = AchievementToastCloseContext.DailyTournament;
            } else if (Singleton<DeepLinkService>.Instance.IsSocialChallengeMenuUri(uri)) {
                achievementContext = AchievementToastCloseContext.SocialMenu;
            } else if (Singleton<DeepLinkService>.Instance.IsSocialChallengeGameUri(uri)) {
                achievementContext = AchievementToastCloseContext.SocialGame;
            }

            Singleton<AnalyticsService>.Instance.TrackAchievementToastClosed(achievementContext);
        }
    }
}
