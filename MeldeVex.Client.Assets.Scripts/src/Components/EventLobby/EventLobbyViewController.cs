/*
 * Runs the event lobby screen. It builds the daily tab inside the tab container, loads lobby data
 * from EventLobbyService, lays that data out in each tab, and handles back navigation. On load it
 * also opens the inbox after a FastPlay departure and sets up a help button. Each time the view
 * appears it wires the back and tab events and the daily tab's NavigatingAway event, shows any
 * pending tutorial prompts, and listens for a Facebook connection. While a reload runs, the tabs
 * stay disabled and an activity indicator shows until the callback collector is ready.
 */
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Services.EventLobby;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using System.Collections.Generic;
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using TorneVik.Client.Services;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Common.Models.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Components.Help;
using MeldeVex.Client.Assets.Scripts.Managers;

namespace MeldeVex.Client.Assets.Scripts.Components.EventLobby
{
    public class EventLobbyViewController : ViewController, IDomainEventHandler<FacebookConnectedEvent>
    {
        /// <summary>
        /// How long back presses are ignored after the daily tab starts navigating away. The value
        /// is passed to CoEx.WaitAndCallback.
        /// </summary>
        private const float NavigationBlockingTime = 0.5f;
        
        private Utilities.ViewController.TabController<IEventLobbyTabContents> TabController { get; set; }
        private List<IEventLobbyTabContents>                         TabbedScrollViewControllers { get; set; }
        private HelpButtonViewController                             HelpButtonVC { get; set; }

        /// <summary>
        /// Set by NavigatingAwayHandler and cleared by the timed callback. While it is true, back
        /// presses are dropped.
        /// </summary>
        private bool                                                 NavigationInProgress { get; set; }
        private int                                                  InitialTabIndex { get; set; }
        /// <summary>
        /// When true, ViewDidAppear also starts a reload, on top of the one
        /// ViewTransitionInDidFinish always starts.
        /// </summary>
        public  bool                                                 LoadContentAfterViewAppears { get; set; }

        private int ResultsBadge
        {
            set
            {
                var view = GetView<EventLobbyView>();
                if (view != null)
                {
                    view.ResultsBadge = value;
                }
            }
        }

        public override NavigationContentType NavigationContentType { get { return NavigationContentType.ClaimControl; } }
        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(
                Components.PlayerHeader.HeaderConfig.Collapsed(),
                false);
        }

        protected override void ViewDidLoad()
        {
            AddViewControllerPanel(UISettings.BaseDepths.EventLobbyDepths.EventLobbyBasePanelDepth);

            TabbedScrollViewControllers = new List<IEventLobbyTabContents>();
            
            var view = GetView<EventLobbyView>();
            view.Init();
            var contentParent  = view.TabContentContainer.transform;


            InitialTabIndex = 0;

            
            // A FastPlay departure opens the inbox. The method is then reset to Unknown, so a
            // later load does not reopen the inbox unless the service is set to FastPlay again.
            if (Singleton<EventLobbyService>.Instance.DepartureMethod == DepartureMethod.FastPlay)
            {
                Singleton<Services.Inbox.InboxService>.Instance.ShowInboxScreen(DepartureMethod.FastPlay);
            }
            Singleton<EventLobbyService>.Instance.DepartureMethod = DepartureMethod.Unknown;
        
            // The daily tab is the only tab built, so TabbedScrollViewControllers[0] is always an
            // EventLobbyDailyViewController. The casts in ViewDidAppear and ViewWillDisappear and
            // the Facebook handler rely on that.
            var daily = ViewControllerExtensions.InstantiateUiViewController<EventLobbyDailyViewController>(null, InitialTabIndex == 0);
            AddChild(daily,   contentParent);

            
            TabbedScrollViewControllers.Add(daily);

            TabController = new Utilities.ViewController.TabController<IEventLobbyTabContents>(TabbedScrollViewControllers,
                view.Tabs,
                InitialTabIndex,
                true);

            HelpButtonVC = this.InstantiateChildUiViewController<HelpButtonViewController>(view.HelpButtonSpawnContainer.transform, true);
            HelpButtonVC.Setup(HelpShiftSettings.EventLobbyId, view.HelpButtonSpawnContainer);
        }

        protected override void ViewWillAppear()
        {
            Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.OpenedEventLobby);
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<EventLobbyView>();
            
            view.BackButtonPressed += BackButtonPressedHandler;
            view.TabPressed        += TabPressedHandler;
            var dailyTab	       = (EventLobbyDailyViewController)TabbedScrollViewControllers[0];
            // When the daily tab navigates away, the back button is blocked for a short time; see
            // NavigatingAwayHandler.
            dailyTab.NavigatingAway += NavigatingAwayHandler;        

            if (LoadContentAfterViewAppears)
            {
                ReloadContent();
            }

            ShowTutorialPrompts();

            // Registered only while the view is visible and unregistered in ViewWillDisappear, so
            // a Facebook connection while hidden triggers no layout.
            DomainEvents.RegisterDomainEventHandler<FacebookConnectedEvent>(this);
        }

        protected override void ViewTransitionInDidFinish()
        {
            ReloadContent();
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<EventLobbyView>();
            
            view.BackButtonPressed -= BackButtonPressedHandler;
            view.TabPressed        -= TabPressedHandler;
            var dailyTab	  = (EventLobbyDailyViewController)TabbedScrollViewControllers[0];
            dailyTab.NavigatingAway -= NavigatingAwayHandler;        

            DomainEvents.UnregisterDomainEventHandler<FacebookConnectedEvent>(this);
        }

        /// <summary>
        /// Shows at most one prompt at a time. If neither prompt is done, the daily prompt shows,
        /// and its callback marks it done and calls this method again, which then shows the premium
        /// prompt. Completing the premium prompt does not recurse, so the chain ends there.
        /// </summary>
        private void ShowTutorialPrompts()
        {
            if (!Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.DailyTournament))
            {					
                Singleton<TutorialService>.Instance.ShowPrompt("Tut_IntroduceDailyTournaments", () =>
                {
                    Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.DailyTournament);
                    ShowTutorialPrompts();
                });
            }
            else if (!Singleton<TutorialService>.Instance.HasCompletedPrompt(TutorialPrompt.PremiumTournament))
            {
                Singleton<TutorialService>.Instance.ShowPrompt("Tut_IntroducePremiumTournaments", () =>
                {
                    Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.PremiumTournament);
                });
            }
        }

        private void BackButtonPressedHandler(object sender, EventArgs args)
        {
            if (NavigationInProgress)
            {
                return;
            }

            GoBack();
        }
        
        private void TabPressedHandler(object sender, TabPressedEventArgs args)
        {
            TabController.Activate(args.TabIndex);
        }
        
        private void NavigatingAwayHandler(object sender, EventArgs args)
        {
            NavigationInProgress = true;
            // Back presses during NavigationBlockingTime are ignored rather than queued, so a back
            // press cannot compete with the daily tab's own navigation.
            CoEx.WaitAndCallback(this, NavigationBlockingTime, () => { NavigationInProgress = false; });
        }

        /// <summary>
        /// Refuses to leave while the lobby's loading holder is active. Otherwise it hands the move
        /// to the world tour menu to ViewManager as a manual transition.
        /// </summary>
        private void GoBack()
        {
            // Don't go back if currently loading tiles
            if (IsLoadingAnimationShown())
            {
                return;
            }

            // Move back to World Route
            Singleton<ViewManager>.Instance.ManualTransition(() =>
            {
                GameManager.Instance.BeginWorldTourMenu(true);
            });
        }

        private void ShowLoadingAnimation(bool show)
        {
            if (show)
            {
                Singleton<UIService>.Instance.ShowActivityIndicator("Loading", true);
            }
            else
            {
                Singleton<UIService>.Instance.HideActivityIndicator();
            }
        }

        /// <summary>
        /// Checks activeSelf, so the holder counts as shown by its own flag even when a parent
        /// object is inactive.
        /// </summary>
        private bool IsLoadingAnimationShown()
        {
            var view = GetView<EventLobbyView>();
            return view.LoadingParent.gameObject != null && view.LoadingParent.gameObject.activeSelf;
        }

        /// <summary>
        /// Called from ViewTransitionInDidFinish and also from ViewDidAppear when
        /// LoadContentAfterViewAppears is set. The tabs are told that loading has started and are
        /// disabled before the request, so no tab switch happens on half-loaded content.
        /// </summary>
        private void ReloadContent()
        {
            ShowLoadingAnimation(true);

            for (var i = 0; i < TabbedScrollViewControllers.Count; i++)
            {
                TabbedScrollViewControllers[i].ContentLoadDidStart();
            }

            GetView<EventLobbyView>().TabsEnabled = false;

            // Results are read from the service's Events and Marquees lists, not from the callback
            // argument, which carries only the error.
            Singleton<EventLobbyService>.Instance.FetchAllLobbyData((error) =>
            {
                List<EventModel> responseEvents = Singleton<EventLobbyService>.Instance.Events;
                List<MarqueeModel> responseMarquees = Singleton<EventLobbyService>.Instance.Marquees;

                // Any error or missing list counts as failure. If this controller is already
                // destroyed, no alert is raised. Otherwise, dismissing the alert closes an open
                // store, hides the indicator and leaves the lobby.
                if (error != null || responseEvents == null || responseMarquees == null)
                {
                    if (this.IsInvalidOrDestroyed())
                    {
                        return;
                    }

                    Singleton<AlertService>.Instance.AlertGenericNetworkError(error, () =>
                    {
                        if (Singleton<UIService>.Instance.IsStoreOpen)
                        {
                            Singleton<UIService>.Instance.CloseStore();
                        }
                        ShowLoadingAnimation(false);
                        GoBack();
                    });                    
                    return;
                }

                // Each tab's LayoutContent callback adds an entry to the collector. When SetReady
                // fires, the tabs are re-enabled and their buttons updated, and only the initial
                // tab fades in.
                var callbacks = new CoEx.CallbackCollector();

                // Each tab layout is responsible for calling its callback (or not if its not shown)
                for (var i = 0; i < TabbedScrollViewControllers.Count; i++)
                {
                    TabbedScrollViewControllers[i].LayoutContent(() =>
                    {
                        callbacks.AddCallback(null);
                    });
                }

                callbacks.SetReady(() =>
                {
                    GetView<EventLobbyView>().TabsEnabled = true;
                    TabController.UpdateTabButtons();
                    ShowLoadingAnimation(false);
                    TabbedScrollViewControllers[InitialTabIndex].FadeInContent();
                });
            }, TorneVik.Common.Network.NetworkRequestPriority.High);
        }
        
        /// <summary>
        /// Re-lays out the daily tab only if it is visible. It passes no completion callback, so
        /// the indicator and tab states are left untouched.
        /// </summary>
        public void Handle(FacebookConnectedEvent evt) 
        {
            if (TabbedScrollViewControllers[0].IsViewVisible)
            {
                TabbedScrollViewControllers[0].LayoutContent(null);
            }
        }
    }
}
