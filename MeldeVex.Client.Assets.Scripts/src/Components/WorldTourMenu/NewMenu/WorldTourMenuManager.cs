/*
 * Builds the world tour menu view controller, hooks into domain events and the global screen-press
 * handler, and forwards most public calls straight to that controller. As a blocking prompt
 * provider, GetPromptsReady waits for the navigation footer to be visible. If the leaderboard
 * intro tutorial is pending, it also waits for leaderboard data to finish updating. ShowPrompt
 * then shows either a tutorial prompt or an offerwall reward prompt. Two one-shot callbacks,
 * NavigationFooterDidBecomeVisible and SeasonDataUpdated, carry those waits between handlers and
 * are cleared after firing. Most forwarding methods do not null-check the controller, so they
 * expect to run between construction and Cleanup, which undoes the registrations and clears the
 * controller reference.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Ads;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.Stats;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.Tutorial;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu
{
    public class WorldTourMenuManager : IDomainEventHandler, IWorldTourMenuPromptProvider, IDomainEventHandler<PlayerStatusUpdatedEvent>, IDomainEventHandler<WorldTourMenuPromptsFinishedEvent>
    {
        private WorldTourMenuUIViewController WorldTourMenuUiViewController { get; set; }
        private SocialChallengeRematchToastViewController RematchToastVC { get; set; }
        /// <summary>
        /// Null when the menu was not opened from a show end; the rematch toast reads its
        /// TurnBasedGame.
        /// </summary>
        [CanBeNull] private ShowEndResponseBase ShowEndResponse { get; set; }

        /// <summary>
        /// Set once in Init from whether a show-end response was passed.
        /// </summary>
        private bool FromShowEnd { get; set; }
        /// <summary>
        /// Starts as the inverse of FromShowEnd and is switched off and on around the reward
        /// summary.
        /// </summary>
        private bool AllowAllPrompts { get; set; }

        /// <summary>
        /// True only during the PlayerIdle delay window, so that a screen press in that window
        /// completes the PlayerIdle prompt.
        /// </summary>
        private bool CanCompletePlayerIdleTutorial { get; set; }
        /// <summary>
        /// Pending callback stored by GetPromptsReady while the footer is hidden; it runs once on
        /// the footer event and is then cleared.
        /// </summary>
        private Action NavigationFooterDidBecomeVisible { get; set; }
        /// <summary>
        /// Holds GetPromptsReady's completion while the leaderboard service is still updating; it
        /// is run and cleared by the PlayerStatusUpdatedEvent handler.
        /// </summary>
        private Action SeasonDataUpdated { get; set; }

        /// <summary>
        /// False once the controller is gone, such as after Cleanup.
        /// </summary>
        public bool ShowRewardsActive { get {return WorldTourMenuUiViewController != null && WorldTourMenuUiViewController.ShowRewardsActive; } }
        public bool WorldTourMenuUiActive
        {
            get
            {
                // A destroyed or invalid controller counts as inactive even if the reference is
                // still held.
                return WorldTourMenuUiViewController.IsInvalidOrDestroyed() == false &&
                    WorldTourMenuUiViewController.gameObject.activeSelf == true;
            }
            set
            {
                // Setting the value is ignored once the controller has been cleared.
                if (WorldTourMenuUiViewController != null)
                {
                    WorldTourMenuUiViewController.gameObject.SafeSetActive(value);
                }
            }
        }

        public bool IsPlayerHeaderReadyToShowPopup
        {
            get
            {
                return UIService.Instance.CurrentPlayerHeaderState.IsSimilarToLegacyExpandedPlayerHeaderState();
            }
        }

        /// <summary>
        /// Internal accessor to the private controller, for code outside this class in the same
        /// assembly.
        /// </summary>
        internal WorldTourMenuUIViewController __WorldTourMenuUiViewController { get { return WorldTourMenuUiViewController; } }


        /// <summary>
        /// A non-null showEndResponse is what marks the menu as opened from a show end.
        /// </summary>
        public WorldTourMenuManager(bool playMapIntro, bool freshLaunch, ShowEndResponseBase showEndResponse = null, LocationInfo currentLocation = null)
        {
            ShowEndResponse = showEndResponse;
            Init(playMapIntro, freshLaunch, showEndResponse != null, currentLocation);
        }

        private void Init(bool playMapIntro, bool freshLaunch, bool fromShowEnd, LocationInfo currentLocation)
        {
            // Registration here and the press subscription are both undone in Cleanup, so each
            // instance must be cleaned up once.
            DomainEvents.RegisterDomainEventHandler(this);
            UIService.Instance.UIGenericEventHandler.onPress += ScreenPressedHandler;
            CanCompletePlayerIdleTutorial = false;

            FromShowEnd = fromShowEnd;
            AllowAllPrompts = !fromShowEnd;
            // Init is expected to run only once per instance, before any controller exists.
            WoFDebug.Assert(WorldTourMenuUiViewController == null, "WorldTourMenuViewController should be null!");

            WorldTourMenuUiViewController = ViewControllerExtensions.InstantiateUiViewController<WorldTourMenuUIViewController>(null, true);
            // Subscribed before the controller's Init so the footer handler is already attached
            // when initialisation begins.
            WorldTourMenuUiViewController.NavigationFooterDidBecomeVisible += NavigationFooterDidBecomeVisibleHandler;

            // The first argument is the inverse of playMapIntro.
            WorldTourMenuUiViewController.Init(!playMapIntro, freshLaunch, fromShowEnd);

            // Scroll to the current location if one was given
            if (currentLocation != null)
            {
                WorldTourMenuUiViewController.ScrollToLocation(currentLocation, false);
            }

            // The controller is added to the view manager only after it is initialised and
            // scrolled.
            ViewManager.Instance.AddViewController(WorldTourMenuUiViewController, null, null, false);

            FriendsService.Instance.RefreshData(null, false);
            GiftingService.Instance.RefreshData(null, false);

            // wait a frame to ensure header extension has been initialized and displayed
            CoEx.Instance.WaitAndCallback(1, () =>
            {
                // The rematch toast needs both the service's approval and a player header state
                // that can host a popup.
                var shouldDisplayRematchToast = SocialChallengeGamesService.Instance.ShouldDisplayRematchToast(ShowEndResponse) &&
                    IsPlayerHeaderReadyToShowPopup;
                // The menu may have been cleaned up during the one-frame wait, so the controller
                // is checked again here.
                if (WorldTourMenuUiViewController != null)
                {
                    WorldTourMenuUiViewController.ShouldDisplayRematchToast = shouldDisplayRematchToast;
                }

                if (shouldDisplayRematchToast)
                {
                    // The toast is created and added here; DisplaySocialChallengeRematchToast
                    // later makes it visible.
                    RematchToastVC = ViewControllerExtensions.InstantiateUiViewController<SocialChallengeRematchToastViewController>(null, false);
                    RematchToastVC.Init(ShowEndResponse.TurnBasedGame);
                    RematchToastVC.ToastShouldClose += RematchToastShouldCloseHandler;

                    ViewManager.Instance.AddViewController(RematchToastVC, null, null, false);
                }
            });
        }

        public void Refresh(bool scrollToCurrentLocation)
        {
            if (WorldTourMenuUiViewController != null)
            {
                WorldTourMenuUiViewController.Refresh(scrollToCurrentLocation);
            }
        }

        /// <summary>
        /// Runs after the show-end rewards: it first tries to show the rematch toast, then starts
        /// the footer's server calls.
        /// </summary>
        public void ShowEndRewardsSequenceHasCompleted()
        {
            DisplaySocialChallengeRematchToast();
            WorldTourMenuUiViewController.FooterUpdateServerCalls();
        }

        private void DisplaySocialChallengeRematchToast()
        {
            // Rechecks the same conditions as Init and also requires that no achievement toast is
            // pending.
            bool canShow = SocialChallengeGamesService.Instance.ShouldDisplayRematchToast(ShowEndResponse) &&
                           IsPlayerHeaderReadyToShowPopup &&
                           WorldTourMenuUiViewController.ShouldDisplayAchievementToast == false;
            if(canShow)
            {
                // If Init did not create the toast, nothing is shown even when canShow is true.
                if(RematchToastVC != null)
                {
                    RematchToastVC.SetViewIsVisible(true, true);
                    WorldTourMenuUiViewController.RematchToastWillShow(true);
                }
            }
        }

        public void ScrollToLocation(LocationInfo location, bool animated = false)
        {
            WorldTourMenuUiViewController.ScrollToLocation(location, animated);
        }

        public void FreeScrollMap()
        {
            WorldTourMenuUiViewController.FreeScrollMap();
        }

        public void ShowSouvenirsInterface(LocationInfo locationInfo, Action onTransitionComplete = null)
        {
            WorldTourMenuUiViewController.OpenCollectiblesScreen(locationInfo, onTransitionComplete);
        }

        public void CloseSouvenirsInterface(Action onComplete = null)
        {
            WorldTourMenuUiViewController.CloseCollectiblesScreen(onComplete);
        }
        
        public void TransitionToWorldTourShow(Action onComplete)
        {
            WorldTourMenuUiViewController.PlayTransitionToLocationGame(onComplete);
        }

        public void CompleteLocation(LocationInfo location, CollectibleCollection collection, Action onComplete)
        {
            WorldTourMenuUiViewController.CompleteLocation(location, collection, onComplete);
        }

        public void RewardSummaryStarted()
        {
            // Prompts are held back while the reward summary plays; RewardSummaryCompleted turns
            // them back on.
            AllowAllPrompts = false;
            WorldTourMenuUiViewController.RewardSummaryStarted();
        }

        public void RewardLevelUpSequenceComplete(LevelUpInfo levelUpInfo, Action onComplete)
        {
            WorldTourMenuUiViewController.RewardLevelUpSequenceCompleted(levelUpInfo, onComplete);
        }
        
        public void RewardSummaryCompleted()
        {
            AllowAllPrompts = true;
            WorldTourMenuUiViewController.RewardSummaryCompleted();
        }

        /// <summary>
        /// Unsubscribes from everything first, then removes the toast immediately. The menu
        /// controller is removed either after the transition or straight away.
        /// </summary>
        public void Cleanup(bool willAnimateTransition, Action onDone)
        {
            WorldTourMenuUiViewController.NavigationFooterDidBecomeVisible -= NavigationFooterDidBecomeVisibleHandler;
            UIService.Instance.UIGenericEventHandler.onPress -= ScreenPressedHandler;
            DomainEvents.UnregisterDomainEventHandler(this);

            if (RematchToastVC != null)
            {
                ViewManager.Instance.RemoveViewController(RematchToastVC);
                RematchToastVC = null;
            }

            // In the deferred branch, the reference is cleared and onDone runs only when the view
            // manager calls back after the transition. In the immediate branch both happen before
            // this method returns.
            if (willAnimateTransition)
            {
                ViewManager.Instance.RemoveViewControllerPostTransition(WorldTourMenuUiViewController, 
                    () => 
                    {
                        WoFDebug.Log("WTMM: Removed World Tour menu (deferred)");
                        WorldTourMenuUiViewController = null;
                          
                        GameManager.Instance.CloseUIViews();
                          
                        onDone.SafeCall();
                    });
            }
            else
            {
                ViewManager.Instance.RemoveViewController(WorldTourMenuUiViewController, GameManager.Instance.CloseUIViews);
                WoFDebug.Log("WTMM: Removed World Tour menu");
                WorldTourMenuUiViewController = null;
                
                onDone.SafeCall();
            }
        }

        /// <summary>
        /// Hides the toast rather than removing it; Cleanup removes it later. The menu is also told
        /// the toast is no longer showing.
        /// </summary>
        private void RematchToastShouldCloseHandler(object sender, EventArgs eventArgs)
        {
            WoFDebug.Assert(RematchToastVC != null, "Should not be possible to get here without a Rematch Toast first being brought into existence!");
            RematchToastVC.SetViewIsVisible(false, true);
            WorldTourMenuUiViewController.RematchToastWillShow(false);
        }

        /// <summary>
        /// The leaderboard prompt points into the player header, while the three menu prompts point
        /// into the menu controller. Any other prompt has no target and gets null.
        /// </summary>
        private Transform GetTutorialPromptTarget(TutorialPrompt tutorialPrompt)
        {
            switch (tutorialPrompt)
            {
                case TutorialPrompt.OpenedWorldTourLeaderboard:
                    return UIService.Instance.GetPlayerHeaderTutorialTarget(tutorialPrompt);

                case TutorialPrompt.FooterBuyButtonTarget:
                case TutorialPrompt.WorldTourMenuLocationsTutorial:
                case TutorialPrompt.OpenedSocialChallenges:
                    return WorldTourMenuUiViewController.GetTutorialTarget(tutorialPrompt);
            }

            return null;
        }

        /// <summary>
        /// Example: a device with 3 shows completes PlayerIdle at once without showing it. With 2
        /// or fewer shows, or no stats, the prompt can still open if it is uncompleted and the
        /// second show has passed. The window is then opened for the configured delay.
        /// </summary>
        private void ShowPlayerIdleTutorialPrompt()
        {
            if (UserStatsService.Instance.DeviceUserDtoStats != null &&
                UserStatsService.Instance.DeviceUserDtoStats.GetTotalShow() > 2)
            {
                TutorialService.Instance.CompletePrompt(TutorialPrompt.PlayerIdle);
            }
            else
            {
                if (TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.PlayerIdle) == false &&
                    TutorialService.Instance.AfterSecondShow)
                {
                    CanCompletePlayerIdleTutorial = true;
                    CoEx.Instance.WaitAndCallback(GameConfigurations.Tutorial.PlayerIdleTutorialDelay,
                        () =>
                        {
                            // A screen press during the delay may already have completed the
                            // prompt, so it is rechecked before the arrow is shown.
                            if (TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.PlayerIdle) == false)
                            {
                                TutorialService.Instance.ShowPrompt("Tut_PlayerIdleArrow");
                            }

                            // The window closes after the delay whether or not the arrow was
                            // shown.
                            CanCompletePlayerIdleTutorial = false;
                        });
                }
            }
        }

        public Transform GetWorldTourMenuPanelButtonTransform(WorldTourMenuPanelButtonType buttonType)
        {
            return WorldTourMenuUiViewController.GetWorldTourMenuPanelButtonTransform(buttonType);
        }

        /// <summary>
        /// Null-safe, because prompt callbacks can arrive after Cleanup.
        /// </summary>
        private void SetUserInputEnabled(bool value)
        {
            if (WorldTourMenuUiViewController != null)
            {
                WorldTourMenuUiViewController.SetUserInputEnabled(value);
            }
        }

        private void NavigationFooterDidBecomeVisibleHandler(object sender, EventArgs args)
        {
            // Cleared after running so that a later footer show does not repeat the prompt check.
            NavigationFooterDidBecomeVisible.SafeCall();
            NavigationFooterDidBecomeVisible = null;
        }

        public void RefreshLocalPlayerOnWorldTourMap(Action playerAnimationComplete = null)
        {
            WorldTourMenuUiViewController.RefreshLocalPlayerOnWorldTourMap(playerAnimationComplete);
        }

        #region IPromptProvider implementation
        public WorldTourMenuPromptProviderPriority Priority
        {
            get
            {
                // Blocking priority.
                return WorldTourMenuPromptProviderPriority.Blocking;
            }
        }

        public void GetPromptsReady(Action onComplete)
        {
            // When the footer is hidden, the check is deferred to the footer event. A second call
            // before that event replaces the first pending callback.
            if(WorldTourMenuUiViewController.IsNavigationFooterVisible)
            {
                CheckWTLIsReadyForPrompting(onComplete);
            }
            else
            {
                NavigationFooterDidBecomeVisible =  (() =>
                    {
                        CheckWTLIsReadyForPrompting(onComplete);
                    });
            }
        }

        private void CheckWTLIsReadyForPrompting(Action onComplete)
        {
            // With the intro tutorial pending, onComplete is stored first. It is then released at
            // once if the leaderboard is not updating; otherwise it waits for
            // PlayerStatusUpdatedEvent.
            if(WorldTourLeaderboardsService.Instance.ShouldShowIntroTutorial)
            {
                SeasonDataUpdated = onComplete;
                if(!WorldTourLeaderboardsService.Instance.Updating)
                {
                    SeasonDataUpdated = null;
                    onComplete.SafeCall();
                }
            }
            else
            {
                onComplete.SafeCall();
            }
        }

        public void ShowPrompt(Action<WorldTourMenuPromptProviderResults> onComplete)
        {
            bool didLevelUp = false;
            // A level-up counts only when the menu came from a show end and previous level-up info
            // exists.
            if (FromShowEnd == true &&
                AchievementService.Instance.PreviousLevelUpInfo != null)
            {
                didLevelUp = AchievementService.Instance.PreviousLevelUpInfo.LeveledUp;
            }

            // Returns whether a tutorial prompt was shown. Its completion re-enables input and
            // reports results of (true, true, true).
            bool showedTutorialPrompt = TutorialService.Instance.ShowWorldTourMenuPrompt(WorldTourMenuUiViewController.ViewParentTransform, GetTutorialPromptTarget,
                    () =>
                    {
                        SetUserInputEnabled(true);
                        onComplete.SafeCall(new WorldTourMenuPromptProviderResults(true, true, true));
                    }, didLevelUp);

            // Input stays enabled only when no tutorial prompt is showing and the locations
            // tutorial has already been completed.
            SetUserInputEnabled(!showedTutorialPrompt && TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.WorldTourMenuLocationsTutorial));

            if(showedTutorialPrompt == false)
            {
                // Without a tutorial prompt, the offerwall prompt runs instead. Its callback
                // reports whether it showed and then marks the menu ready for toasts.
                AdsService.Instance.ShowOfferwallRewardPrompt((showedPrompt) =>
                    {
                        onComplete.SafeCall(new WorldTourMenuPromptProviderResults(showedPrompt, true, false));
                        WorldTourMenuUiViewController.IsWorldTourMenuReadyToShowToast = true;
                    });
            }
        }
        #endregion

        #region IDomainHandler implementation
        public void Handle(PlayerStatusUpdatedEvent evt)
        {
            // Releases a GetPromptsReady completion held by CheckWTLIsReadyForPrompting, then
            // clears it so it runs only once.
            SeasonDataUpdated.SafeCall();
            SeasonDataUpdated = null;
        }

        public void Handle(WorldTourMenuPromptsFinishedEvent evt)
        {
            // The player-idle tutorial logic starts only after all menu prompts have finished.
            ShowPlayerIdleTutorialPrompt();
        }
        #endregion

        private void ScreenPressedHandler(UnityEngine.GameObject go, bool state)
        {
            // Any press inside the delay window, pressed or released, hides the arrow and
            // completes PlayerIdle. The pending delayed callback then sees the prompt as completed
            // and does not show it.
            if (CanCompletePlayerIdleTutorial)
            {
                TutorialService.Instance.HidePrompt("Tut_PlayerIdleArrow");
                TutorialService.Instance.CompletePrompt(TutorialPrompt.PlayerIdle);
            }
        }
    }
}
