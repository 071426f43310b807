/*
 * Runs the achievements screen. It asks the service for fresh data, then builds one scroll
 * controller per tab type, a tab controller, a hidden loading animation and a help button. On
 * appear it subscribes to view events and domain events, seeds the claim badges, shows the loader
 * while lifetime data is missing, and starts the tutorial prompt chain. On disappear it
 * unsubscribes, claims any pending rewards and hides the prompt. When a child tab reports a claim,
 * both badge counts are reread. Back presses are passed to ViewDismissed rather than closing the
 * screen here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Help;
using MeldeVex.Client.Assets.Scripts.Components.LoadingAnimation;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.ViewController;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Tutorial;

using TorneVik.Common;
using TorneVik.Client.Services;

namespace MeldeVex.Client.Assets.Scripts.Components.Achievements
{
    public class AchievementsViewController : ViewController,
            IDomainEventHandler, IDomainEventHandler<AchievementsUpdatedEvent>,
            IDomainEventHandler<UserClaimedWorldTourMenuControlEvent>
    {
        public AchievementsViewController()
        {
        }

        public override NavigationContentType NavigationContentType { get { return NavigationContentType.ClaimControl; } }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(HeaderConfig.Collapsed(), false);
        }

        /// <summary>
        /// Filled in enum order, so the list index equals the tab type's integer value that the tab
        /// controller uses.
        /// </summary>
        private List<AchievementsScrollViewController> TabbedScrollViewControllers { get; set; }
        private LoadingAnimationViewController LoadingAnimationVC { get; set; }
        private HelpButtonViewController HelpButtonVC { get; set; }
        private TabController<AchievementsScrollViewController> TabController { get; set; }

        /// <summary>
        /// Invoked on back press; whoever sets it is responsible for dismissing the screen.
        /// </summary>
        public Action ViewDismissed { get; set; }

        // ... ViewController overrides
        protected override void ViewDidLoad()
        {
            // Requested before the tabs exist; results arrive later through
            // AchievementsUpdatedEvent.
            Singleton<AchievementService>.Instance.UpdateAchievements();

            AddViewControllerPanel(UISettings.BaseDepths.PlayerHeaderDepths.AchievementsBasePanelDepth, true);

            TabbedScrollViewControllers = new List<AchievementsScrollViewController>();
            var achievementsView = GetView<AchievementsView>();

            achievementsView.Init();

            // One scroll controller per enum value, added in enum order so the list index matches
            // the tab index.
            foreach (AchievementsView.AchievementTabType tabType in Enum.GetValues(typeof(AchievementsView.AchievementTabType)))
                CreateScrollViewController(tabType);

            // Opens on the Daily Missions tab by default.
            TabController = new TabController<AchievementsScrollViewController>(
                TabbedScrollViewControllers,
                achievementsView.Tabs,
                (int)AchievementsView.AchievementTabType.DailyMissions,
                true);

            // Created hidden; ViewDidAppear shows it only while lifetime data is missing or empty.
            LoadingAnimationVC = this.InstantiateChildUiViewController<LoadingAnimationViewController>(
                    achievementsView.LoadingAnimAnchor, defaultViewVisibility: false);

            HelpButtonVC = this.InstantiateChildUiViewController<HelpButtonViewController>(
                achievementsView.HelpButtonSpawnContainer.transform);
            // The container widget is passed along with the transform it was spawned under.
            HelpButtonVC.Setup(HelpShiftSettings.AchievementsId,
                achievementsView.HelpButtonSpawnContainer);
        }

        private void CreateScrollViewController(AchievementsView.AchievementTabType tabType)
        {
            var scrollParentTransform = GetView<AchievementsView>().ScrollViewsSpawnContainer;
            // Each tab gets its own controller instance, with its TabType set before it is
            // parented.
            var scrollViewController = ViewControllerExtensions.InstantiateUiViewController<AchievementsScrollViewController>(null, false);
            scrollViewController.TabType = tabType;
            // Enum ToString plus a suffix gives, for example, "DailyMissionsScrollViewController".
            scrollViewController.gameObject.name = tabType + "ScrollViewController";

            // Claims in either tab route back here so that both badges refresh together.
            scrollViewController.AchievementCompletedAndClaimed += AchievementCompletedAndClaimedHandler;

            AddChild(scrollViewController, scrollParentTransform);
            // Must follow enum order; a different order would mismatch the tab indexes passed to
            // the TabController.
            TabbedScrollViewControllers.Add(scrollViewController);
        }

        protected override void ViewWillAppear()
        {
            // Tracked on every appearance, not only on the first load.
            Singleton<AnalyticsService>.Instance.TrackOpenAchievementsMenu();

            // Paired with the unregister in ViewWillDisappear so that a hidden screen gets no
            // update events.
            DomainEvents.RegisterDomainEventHandler(this);
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<AchievementsView>();
            // Removed again in ViewWillDisappear; subscribing here only once per appearance avoids
            // double handlers.
            view.BackButtonPressed += BackButtonPressedHandler;
            view.MainAchievementsTabPressed += MainAchievementsTabPressedHandler;
            view.DailyAchievementsTabPressed += DailyAchievementsTabPressedHandler;

            // Initialize the notification badges based on the current number of achievements ready to be claimed.
            view.MissionsToClaim = Singleton<AchievementService>.Instance.AchievementsMissonsToClaim;
            view.DailyToClaim = Singleton<AchievementService>.Instance.AchievementsDailyToClaim;

            // Runs the update handler once on appear to hide the loader if data is already
            // present.
            Handle(new AchievementsUpdatedEvent(null));

            // The loader is shown when lifetime data is missing or empty; a later update event
            // hides it again.
            if (Singleton<AchievementService>.Instance.AchievementData == null
                || Singleton<AchievementService>.Instance.AchievementData.Achievements == null
                || Singleton<AchievementService>.Instance.AchievementData.Achievements.Meta.IsNullOrEmpty())
            {
                // Example: if data is present but Achievements.Meta is empty, Handle first hides
                // the loader and this shows it again until the next update event.
                LoadingAnimationVC.SetViewIsVisible(true);
            }

            // Tutorial chain: the daily-tab prompt comes first, then the arrow toward the lifetime
            // tab once it is completed.
            if (!Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.OpenedAchievementDailyTab))
            {
                // The callback completes the daily prompt, then chains straight into the
                // lifetime-tab arrow.
                Singleton<TutorialService>.Instance.ShowPrompt("Tut_ShowDailyAchievementTab",
                    () =>
                    {
                        Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.OpenedAchievementDailyTab);
                        ShowOpenLifetimeTabArrowPrompt();
                    });
            }
            else
            {
                // The daily prompt is already done, so go straight to the arrow, which shows only
                // while the lifetime prompt is incomplete.
                ShowOpenLifetimeTabArrowPrompt();
            }
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<AchievementsView>();
            view.BackButtonPressed -= BackButtonPressedHandler;
            view.MainAchievementsTabPressed -= MainAchievementsTabPressedHandler;
            view.DailyAchievementsTabPressed -= DailyAchievementsTabPressedHandler;

            DomainEvents.UnregisterDomainEventHandler(this);

            // Rewards still pending are claimed whenever the screen closes, so nothing is left
            // unclaimed.
            Singleton<AchievementService>.Instance.ClaimPendingAchievements();

            // Hides whichever tutorial prompt or arrow is still on screen.
            Singleton<TutorialService>.Instance.HidePrompt();
        }

        // ... AchievementsUpdatedEvent
        public void Handle(AchievementsUpdatedEvent evt)
        {
            var achievementsData = Singleton<AchievementService>.Instance.AchievementData;

            // NOTE: On first load, this may end up empty. We'll get a second update later.
            if (achievementsData == null)
                return;

            // Any non-null data hides the loader, even if the lists in it are empty.
            LoadingAnimationVC.SetViewIsVisible(false);
        }

        /// <summary>
        /// Uses the same claim call as ViewWillDisappear, here triggered while the screen is still
        /// open.
        /// </summary>
        public void Handle(UserClaimedWorldTourMenuControlEvent evt)
        {
            Singleton<AchievementService>.Instance.ClaimPendingAchievements();
        }

        private void BackButtonPressedHandler(object sender, EventArgs args)
        {
            // Reports the dismissal only; this controller does not remove itself.
            ViewDismissed.SafeCall();
        }

        private void MainAchievementsTabPressedHandler(object sender, EventArgs args)
        {
            // Switches the tab first, so the lifetime prompt shows over the lifetime list.
            TabController.Activate((int)AchievementsView.AchievementTabType.Main);

            if (!Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.OpenedAchievementLifetimeTab))
            {
                Singleton<TutorialService>.Instance.ShowPrompt("Tut_ShowLifetimeAchievementTab");
                // Marked complete right after showing so the lifetime prompt appears only once.
                Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.OpenedAchievementLifetimeTab);
            }
        }

        private void DailyAchievementsTabPressedHandler(object sender, EventArgs args)
        {
            // The daily tab has no tutorial step on press; its prompt is handled in ViewDidAppear.
            TabController.Activate((int)AchievementsView.AchievementTabType.DailyMissions);
        }

        private void AchievementCompletedAndClaimedHandler(object sender, EventArgs args)
        {
            var view = GetView<AchievementsView>();
            // Counts are reread from the service after each claim so both badges stay in sync.
            view.MissionsToClaim = Singleton<AchievementService>.Instance.AchievementsMissonsToClaim;
            view.DailyToClaim = Singleton<AchievementService>.Instance.AchievementsDailyToClaim;
        }

        private void ShowOpenLifetimeTabArrowPrompt()
        {
            // Pressing the Main tab completes this prompt, so the arrow stops appearing once the
            // lifetime tab has been opened.
            if (!Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.OpenedAchievementLifetimeTab))
            {
                var view = GetView<AchievementsView>();
                // The target is the first tab's transform, or null if that button is missing.
                Singleton<TutorialService>.Instance.ShowPromptWithTarget("Tut_OpenLifetimeAchievementTab",
                                                                         view.GetTutorialTarget());
            }
        }
    }
}
