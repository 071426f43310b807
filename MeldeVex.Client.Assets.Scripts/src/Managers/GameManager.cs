/*
 * Runs the client's top-level screen flow as a state machine keyed by string state names.
 * InitStateOpeners and InitStateClosers map every name in States to an opener and a closer, and
 * most of these create or tear down the manager or view controller for one screen: world tour map,
 * shows, tournament, social, event lobby and other menus. Startup goes PostInit, then Launching,
 * then StartGameLifecycle (service setup and login), then the tutorial or the map. Deep links and
 * notification taps go through one handler, which either runs the action now or keeps it as
 * pending until after login. Work can be deferred to the end of this frame or the next through two
 * closure lists, which the HandleEndOfFrame coroutine drains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading;
using UnityEngine.Purchasing;
using TorneVik.Common;
using MeldeVex.Common;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Achievements;
using MeldeVex.Common.Models.FastPlay;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Inventory;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.Notifications;
using MeldeVex.Common.Models.Profiles;
using MeldeVex.Common.Models.PuzzleShare;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.Tournaments;
using MeldeVex.Common.Models.Tutorial;
using MeldeVex.Common.Models.TurnBasedAsync;
using MeldeVex.Client.Assets.Scripts.Components.Achievements;
using MeldeVex.Client.Assets.Scripts.Components.Alert;
using MeldeVex.Client.Assets.Scripts.Components.Analytics;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using static MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.TransactionInfo;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.CraftingGacha;
using MeldeVex.Client.Assets.Scripts.Components.DeepLink;
using MeldeVex.Client.Assets.Scripts.Components.EventLobby;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.Preloader;
using MeldeVex.Client.Assets.Scripts.Components.RewardMoments;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Components.SpecialDestination;
using MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Menu;
using MeldeVex.Client.Assets.Scripts.Components.Store;
using MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase;
using MeldeVex.Client.Assets.Scripts.Components.Transitions;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Ads;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Asset;
using MeldeVex.Client.Assets.Scripts.Services.Chat;
using MeldeVex.Client.Assets.Scripts.Services.Crafting;
using MeldeVex.Client.Assets.Scripts.Services.DeepLink;
using MeldeVex.Client.Assets.Scripts.Services.DownloadableContent;
using MeldeVex.Client.Assets.Scripts.Services.EventLobby;
using MeldeVex.Client.Assets.Scripts.Services.Inbox;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.Messaging;
using MeldeVex.Client.Assets.Scripts.Services.Notifications;
using MeldeVex.Client.Assets.Scripts.Services.OTO;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.StarterPack;
using MeldeVex.Client.Assets.Scripts.Services.Subscriptions;
using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Client.Services;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using EventLobbyService = MeldeVex.Client.Assets.Scripts.Services.EventLobby.EventLobbyService;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Models;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Managers
{
    
    /// <summary>
    /// The singleton is registered in PostInit as a domain event handler for the five event types
    /// listed. It also acts as a world tour prompt provider at blocking priority, and uses that
    /// hook to run a pending deep link once the map's prompt sequence reaches it.
    /// </summary>
    public class GameManager : StateManager, IDomainEventHandler,
        IWorldTourMenuPromptProvider,
        IDomainEventHandler<DidOpenNotificationEvent>,
        IDomainEventHandler<UserLoggedInEvent>,
        IDomainEventHandler<DeepLinkActionTakenEvent>,
        IDomainEventHandler<UserReceivedFacebookConnectAwardsEvent>,
        IDomainEventHandler<TorneVikServicesInitializedEvent>
    {
        /// <summary>
        /// Because the attribute is marked as an error, any direct `new GameManager()` in source
        /// fails to compile, so callers must go through Instance.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public GameManager()
        {
        }

        public static GameManager Instance
        {
            // Looked up in CommonServiceFactory on every access. No reference is cached in this
            // class.
            get { return CommonServiceFactory.GetService<GameManager>(); }
        }

        /// <summary>
        /// Reset to 0 in PostInit and again when HandleEndOfFrame starts. It goes up by one after
        /// each end-of-frame drain, so it counts drained frames, not rendered frames since launch.
        /// </summary>
        public long FrameNumber { get; private set; }

        /// <summary>
        /// These are the six states that own a live ShowManager. IsRequiredStateValidForNow uses
        /// this to let deep links run during a show only when they need no state change.
        /// </summary>
        public bool IsCurrentStateInShow { get { return CurrentState.EqualsAny(States.TutorialShow, States.WorldTourShow, States.Tournament, States.SocialChallengeShow, States.PuzzleShareShow, States.SpecialDestinationShow); } }
        public bool IsCurrentStateBeforeWorldTourMap { get { return CurrentState.EqualsAny(States.Launching, States.TutorialShow); } }
        public bool IsAccountsSwitchInProgress { get { return CurrentState == States.BeginAccountSwitch || CurrentState == States.EndAccountSwitch; } }
        public bool IsLaunching
        {
            get
            {
                // Also true before the first state is entered (CurrentState null), and when
                // Launching has been requested but is not yet current.
                return CurrentState == null || RequestedState == States.Launching || CurrentState == States.Launching;
            }
        }
        public bool IsInWorldTourMenu { get { return CurrentState == States.WorldTourMenu; } }
        public bool IsInWorldTourShowRewards { get { return CurrentState == States.WorldTourShowRewards; } }

        /// <summary>
        /// Null-checked because SocialChallengeMenuManager exists only between
        /// BeginSocialChallengeMenu and EndSocialChallengeMenu.
        /// </summary>
        public bool IsOnSocialChallengeMenuGameList { get { return SocialChallengeMenuManager != null && SocialChallengeMenuManager.OnSocialChallengeGameList; } }

        public bool IsInSpecialDestination { get { return CurrentState.EqualsAny(States.SpecialDestinationMenu, States.SpecialDestinationShow); } }
        public bool IsInWorldTourLeaderboardsMenu { get { return CurrentState == States.WorldTourLeaderboardsMenu; } }
        public bool IsInTournamentMenu { get { return CurrentState == States.TournamentMenu; } }

        public FullStateTracker FullStateTracker { get; } = new FullStateTracker();

        public bool IsInSocialLandingMenu { get { return CurrentState == States.SocialLandingMenu; } }

        /// <summary>
        /// Closures for the end of the current frame. HandleEndOfFrame replaces this list on every
        /// drain, so closures added while a drain runs land in the fresh list and run one frame
        /// later.
        /// </summary>
        private List<DeferToEndOfFrameClosure> EndOfFrameClosures { get; set; }
        /// <summary>
        /// Closures for the end of the next frame. On each drain they move into EndOfFrameClosures,
        /// so they run one drain after anything passed to DeferToEndOfFrame.
        /// </summary>
        private List<DeferToEndOfFrameClosure> NextFrameClosures { get; set; }
        /// <summary>
        /// Holds at most one deferred deep link: the full original URI plus its resolved action. A
        /// newer link arriving before this one runs overwrites it. CheckPendingDeepLinkAndCallback
        /// clears it before running the action.
        /// </summary>
        private KeyValuePair<Uri, DeepLinkAction>? PendingDeepLinkAction { get; set; }
        private EventLobbyViewController EventLobbyVC { get; set; }
        private WorldTourMenuManager WorldTourMenuManager { get; set; }
        private WorldTourMenuPromptsManager WorldTourMenuPromptsManager { get; set; }
        private ShowRewardSummaryViewController WorldTourShowEndRewardViewController { get; set; }
        private ShowRewardSummaryViewController RewardViewController { get; set; }
        private ShowManager ShowManager { get; set; }
        private TournamentMenuManager TournamentMenuManager { get; set; }
        private SocialChallengeMenuManager SocialChallengeMenuManager { get; set; }
        private SpecialDestinationMenuViewController SpecialDestinationMenuVC { get; set; }
        private AchievementsViewController AchievementsViewController { get; set; }
        private Components.SocialSuite.SocialLandingManager SocialLandingManager { get; set; }
        /// <summary>
        /// Exposes the private map manager to other code in the assembly without widening the
        /// private property.
        /// </summary>
        internal WorldTourMenuManager __WorldTourMenuManager { get { return WorldTourMenuManager; } }

        /// <summary>
        /// Dormant is the default, since the property is never assigned before BeginLaunching.
        /// ReadyToStart is set by BeginLaunching and EndAccountSwitch. Started is set at the top of
        /// StartGameLifecycle and makes any later call to it return at once.
        /// </summary>
        private enum GameLifecycleState
        {
            Dormant,
            ReadyToStart,
            Started,
        }



        /// <summary>
        /// Tracks launch readiness separately from the screen state. BeginLaunching and the
        /// services-initialized event can arrive in either order, and this field lets whichever
        /// comes second start the lifecycle exactly once.
        /// </summary>
        private GameLifecycleState GameLifecycleStatus { get; set; }

        #region Unity lifetime

        /// <summary>
        /// The order matters. The culture is set before any service formats text, and deep link and
        /// domain event handlers are attached before Launching, so links that arrive during launch
        /// are kept as pending. The closure lists are created before BeginState(Launching), because
        /// the lifecycle started from that opener can defer closures.
        /// </summary>
        protected override void PostInit()
        {
            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.PostInit()");

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.PostInit()::CurrentCultureSetup");            
            SetupCurrentCulture();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.PostInit()::DeepLinkSetup");            
            // This timing metric covers the deep link hook plus the starter pack, one-time offer,
            // purchase and subscription service initialisations.
            TimingHelper.Instance.StartMetric(Components.Analytics.AnalyticModels.AppPerformance.Metric.CymetecPlatformInit);
            Cymetec.CymetecPlatform.Instance.OnDeepLinkRequested += DeepLinkRequestedHandler;
            StarterPackService.Instance.Initialize();
            OTOService.Instance.Initialize();
            PurchaseService.Instance.Initialize();
            SubscriptionsService.Instance.Initialize();
            TimingHelper.Instance.EndMetric(Components.Analytics.AnalyticModels.AppPerformance.Metric.CymetecPlatformInit);
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.PostInit()::DomainEvents");
            // Registration must come before BeginState(Launching). If the TorneVik services finish
            // after this point, Handle(TorneVikServicesInitializedEvent) is called. If they
            // finished earlier, BeginLaunching finds them already initialised instead.
            DomainEvents.RegisterDomainEventHandler(this);
            WoFDebug.Profiler.EndSample();        

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.PostInit():FramesSetup");
            FrameNumber = 0;
            EndOfFrameClosures = new List<DeferToEndOfFrameClosure>();
            NextFrameClosures = new List<DeferToEndOfFrameClosure>();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.PostInit()::TimingHelper");
            TimingHelper.Instance.LogGameManagerTime();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.PostInit()::BeginState(Launching)");
            BeginState(States.Launching);
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.EndSample();
        }

        /// <summary>
        /// WorldTourShow, Tournament, SocialChallengeShow and SpecialDestinationShow share
        /// BeginShow. TutorialShow and PuzzleShareShow have their own openers, because the tutorial
        /// asserts there is no prior ShowManager and puzzle share reuses an existing one. The None
        /// opener does nothing.
        /// </summary>
        protected override void InitStateOpeners()
        {
            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.InitStateOpeners()");

            StateOpeners.Add(States.None, () => { });
            StateOpeners.Add(States.Launching, BeginLaunching);
            StateOpeners.Add(States.TutorialShow, BeginTutorial);
            StateOpeners.Add(States.WorldTourMenu, BeginWorldTourMenu);
            StateOpeners.Add(States.WorldTourShow, BeginShow);
            StateOpeners.Add(States.WorldTourShowRewards, BeginWorldTourShowRewards);
            StateOpeners.Add(States.TournamentMenu, BeginTournamentMenu);
            StateOpeners.Add(States.Tournament, BeginShow);
            StateOpeners.Add(States.SocialChallengeMenu, BeginSocialChallengeMenu);
            StateOpeners.Add(States.SocialChallengeShow, BeginShow);
            StateOpeners.Add(States.EventLobby, BeginEventLobby);
            StateOpeners.Add(States.PuzzleShareMenu, BeginPuzzleShareMenu);
            StateOpeners.Add(States.PuzzleShareShow, BeginPuzzleShareShow);
            StateOpeners.Add(States.SpecialDestinationMenu, BeginSpecialDestinationMenu);
            StateOpeners.Add(States.SpecialDestinationShow, BeginShow);
            StateOpeners.Add(States.BeginAccountSwitch, BeginAccountSwitch);
            StateOpeners.Add(States.EndAccountSwitch, EndAccountSwitch);
            StateOpeners.Add(States.AchievementsMenu, BeginAchievementsMenu);
            StateOpeners.Add(States.WorldTourLeaderboardsMenu, BeginWorldTourLeaderboardsMenu);
            StateOpeners.Add(States.SocialLandingMenu, BeginSocialLandingMenu);
            StateOpeners.Add(States.CraftingMenu, BeginCraftingMenu);

            WoFDebug.Profiler.EndSample();
        }

        /// <summary>
        /// Each closer receives the name of the state being entered next, which EndWorldTourMenu
        /// and EndEventLobby use to pick how they clean up. None, Launching and both account-switch
        /// states close with no work.
        /// </summary>
        protected override void InitStateClosers()
        {
            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.InitStateClosers()");

            StateClosers.Add(States.None, (x) => { });
            StateClosers.Add(States.Launching, (x) => { });
            StateClosers.Add(States.TutorialShow, EndTutorial);
            StateClosers.Add(States.WorldTourMenu, EndWorldTourMenu);
            StateClosers.Add(States.WorldTourShow, EndShow);
            StateClosers.Add(States.WorldTourShowRewards, EndWorldTourShowRewards);
            StateClosers.Add(States.TournamentMenu, EndTournamentMenu);
            StateClosers.Add(States.Tournament, EndShow);
            StateClosers.Add(States.SocialChallengeMenu, EndSocialChallengeMenu);
            StateClosers.Add(States.SocialChallengeShow, EndShow);
            StateClosers.Add(States.EventLobby, EndEventLobby);
            StateClosers.Add(States.PuzzleShareMenu, EndPuzzleShareMenu);
            StateClosers.Add(States.PuzzleShareShow, EndPuzzleShareShow);
            StateClosers.Add(States.SpecialDestinationMenu, EndSpecialDestinationMenu);
            StateClosers.Add(States.SpecialDestinationShow, EndShow);
            StateClosers.Add(States.BeginAccountSwitch, (x) => { });
            StateClosers.Add(States.EndAccountSwitch, (x) => { });
            StateClosers.Add(States.AchievementsMenu, EndAchievementsMenu);
            StateClosers.Add(States.WorldTourLeaderboardsMenu, EndWorldTourLeaderboardsMenu);
            StateClosers.Add(States.SocialLandingMenu, EndSocialLandingMenu);
            StateClosers.Add(States.CraftingMenu, EndCraftingMenu);

            WoFDebug.Profiler.EndSample();
        }
        #endregion

        #region Unity-like Callbacks
        /// <summary>
        /// Changes the culture only when the runtime reports the invariant culture. The device
        /// locale uses underscores, which are turned into hyphens, so "pt_BR" becomes "pt-BR". An
        /// ArgumentException from an unknown or malformed name is logged and replaced with en-US.
        /// Only the current thread's CurrentCulture is set. The UI culture is left as it was.
        /// </summary>
        private void SetupCurrentCulture()
        {
            var currentCulture = CultureInfo.CurrentCulture;
            if (currentCulture == CultureInfo.InvariantCulture) // mono defaults to "invariant" when no locale is set on the OS
            {
                try
                {
                    currentCulture = new CultureInfo(NativeInfo.GetLocale(true).Replace('_', '-'));
                }
                catch (ArgumentException ex)
                {
                    WoFDebug.LogError("Error converting device locale to Culture: " + ex);
                    currentCulture = new CultureInfo("en-US");
                }
                
                Thread.CurrentThread.CurrentCulture = currentCulture;
            }
        }

        /// <summary>
        /// Closer for TutorialShow. It refreshes world tour leaderboards before the shared show
        /// cleanup, so the map opened after the tutorial works from updated standings.
        /// </summary>
        private void EndTutorial(string nextState)
        {
            WorldTourLeaderboardsService.Instance.Update();
            EndShow(nextState);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// The closure runs in HandleEndOfFrame after this frame has rendered. If it is added from
        /// inside a closure that is already running, it runs at the following frame's end, because
        /// the list was swapped before the drain started.
        /// </summary>
        public void DeferToEndOfFrame(DeferToEndOfFrameClosure lambda)
        {
            EndOfFrameClosures.Add(lambda);
        }

        /// <summary>
        /// The closure runs one drain later than DeferToEndOfFrame. If it is added from inside a
        /// running closure, it runs two drains later, because NextFrameClosures was cleared and
        /// promoted before that closure started.
        /// </summary>
        public void DeferToEndOfNextFrame(DeferToEndOfFrameClosure lambda)
        {
            NextFrameClosures.Add(lambda);
        }

        /// <summary>
        /// Does nothing if the lobby is already open, so the opener's assert on EventLobbyVC is not
        /// hit. Entry is tracked with the world tour path only when the state actually changes.
        /// </summary>
        public void BeginEventLobbyForTournamentMenu()
        {
            if (CurrentState != States.EventLobby)
            {
                BeginState(States.EventLobby);
                AnalyticsService.Instance.TrackEventLobbyEnter(Components.Analytics.AnalyticModels.EventLobby.Path.WorldTour);
            }
        }

        /// <summary>
        /// The FastPlay departure method is stored on EventLobbyService before BeginState, so the
        /// value is in place when BeginEventLobby runs.
        /// </summary>
        public void BeginEventLobbyForResultsScreen()
        {
            if (CurrentState != States.EventLobby)
            {
                EventLobbyService.Instance.DepartureMethod = DepartureMethod.FastPlay;
                BeginState(States.EventLobby);
            }
        }

        /// <summary>
        /// A non-null tierId sends this to the fast tournament details. Otherwise the tournament id
        /// is looked up in the cached tournaments, with the event lobby as the fallback.
        /// </summary>
        public void BeginTournamentMenuFromShowAbort(string tournamentId, int? tierId)
        {
            PushTournamentMenuStartScreen(tournamentId, tierId);

            AnalyticsService.Instance.TrackMainTournamentHubEntry();
        }

        /// <summary>
        /// Reads false in any state other than WorldTourMenu. Writes in other states are ignored,
        /// so WorldTourMenuManager is only touched while the map state owns it.
        /// </summary>
        public bool WorldTourMenuUiActive
        {
            get { return CurrentState == States.WorldTourMenu && WorldTourMenuManager.WorldTourMenuUiActive; }
            set { if (CurrentState == States.WorldTourMenu) WorldTourMenuManager.WorldTourMenuUiActive = value; }
        }

        public void OpenFastTournamentLeaderboard(string roomId, DepartureMethod departureMethod = DepartureMethod.Unknown)
        {
            // The leaderboard popup hands back a tier id. That tier's fast tournament details are
            // then pushed with a big transition and no tournament id.
            UIService.Instance.OpenFastPlayLeaderboardsPopup(roomId, departureMethod, tierId => PushTournamentMenuStartScreen(null, tierId, bigTransition: true), true);
        }

        /// <summary>
        /// The tier id takes priority: with tournamentId "t1" and tierId 3, fast tier 3 opens. With
        /// only a tournament id, the regular details open, after an optional fetch. With both null,
        /// nothing happens. For the refresh path, the fetch callback ignores both its response and
        /// its error and goes on to the overload, which reads TournamentService.Tournaments.
        /// </summary>
        private void PushTournamentMenuStartScreen(string tournamentId, int? tierId, ShowEndResponseBase showResponse = null,
            bool bigTransition = false, bool refreshTournament = false)
        {
            if (tierId != null)
            {
                // fast tournament
                if (CurrentState != States.TournamentMenu)
                    BeginState(States.TournamentMenu);

                // The nullable is unwrapped after the null check above.
                TournamentMenuManager.PushFastTournamentDetails((int)tierId, bigTransition);
            }
            else if (tournamentId != null)
            {
                if (refreshTournament)
                {
                    UIService.Instance.ShowActivityIndicator("Loading Tournament");
                    TournamentService.Instance.GetTournament(tournamentId, (tournamentResponse, error) =>
                    {
                        UIService.Instance.HideActivityIndicator();
                        PushTournamentMenuStartScreen(tournamentId, showResponse, bigTransition);
                    });
                }
                else
                {
                    PushTournamentMenuStartScreen(tournamentId, showResponse, bigTransition);
                }
            }
        }

        /// <summary>
        /// Enters TournamentMenu and pushes the details for a cached tournament. The onDidAppear
        /// callback gets an onComplete that must be invoked exactly once on every branch below,
        /// whether right away or after a reward summary is dismissed.
        /// </summary>
        private void PushTournamentMenuStartScreen(string tournamentId, ShowEndResponseBase showResponse = null, bool bigTransition = false)
        {
            if (TournamentService.Instance.Tournaments.ContainsKey(tournamentId))
            {
                BeginState(States.TournamentMenu);
                TournamentMenuManager.PushTournamentDetails(TournamentService.Instance.Tournaments[tournamentId].TournamentHeader, showResponse, onDidAppear: onComplete =>
                {
                    // Only a show result with prizes can trigger the level-up check. With no show
                    // response, or an empty prize list, the details finish at once.
                    if (showResponse != null && !showResponse.PrizesWon.IsNullOrEmpty())
                    {
                        var levelUpInfo = AchievementService.Instance.GetLevelUpInfo(showResponse.PrizesWon, false);
                        // A summary is shown for a real level-up, except when it grants 0 XP while
                        // the player is at the level cap without a passport. For example,
                        // LeveledUp with RewardXpQuantity 0 and AtLevelCapWithoutPassport true is
                        // skipped, while LeveledUp with 50 XP shows the summary.
                        if (levelUpInfo.LeveledUp && !(levelUpInfo.RewardXpQuantity == 0 && levelUpInfo.AtLevelCapWithoutPassport))
                        {
                            ShowRewardMenuManager.Instance.CreateView<ShowRewardSummaryViewController>(showResponse, null, null, false, levelUpInfo,
                                (giftBoxInfo, showRewardsVC) =>
                                {
                                    ViewManager.Instance.AddViewController(showRewardsVC);
                                    // The summary is owned by the view manager, not stored in a
                                    // field here. Dismissing it removes the view, and removal
                                    // finishing completes the details transition.
                                    showRewardsVC.ViewDismissed = isLevelGateUnlocked => ViewManager.Instance.RemoveViewController(showRewardsVC, onComplete);
                                });
                        }
                        else
                        {
                            // For a level-up skipped above or no level-up at all, progress is
                            // cached and onComplete is then called directly on this path.
                            AchievementService.Instance.CacheLevelAchievementsProgressMade(levelUpInfo.RewardXpQuantity);
                            onComplete.SafeCall();
                        }
                    }
                    else
                    {
                        onComplete.SafeCall();
                    }
                }, bigTransition);
            }
            else
            {
                // If the id is missing from the cache, the player is sent to the event lobby
                // instead of an empty tournament screen.
                WoFDebug.LogError("Can't find tournament ID for completed show. Tournament either long-expired or otherwise FUBAR'd :(");
                BeginEventLobbyForTournamentMenu();
            }
        }

        public void StartAchievementsMenu()
        {
            RequestState(States.AchievementsMenu);
        }

        public void StartWorldTourLeaderboardsMenu()
        {
            RequestState(States.WorldTourLeaderboardsMenu);
        }

        /// <summary>
        /// Centralized function to guarantee player lands on world tour menu regardless of where the player started, including completed rounds
        /// </summary>
        public void ReturnToHome(bool showIntroAnimation = true, Action onComplete = null, Action onMidpoint = null)
        {
            // Open child views and the player profile are closed first on every path, so none is
            // left over the map.
            CloseUIViews();

            switch (CurrentState)
            {
                // The map is already active, so no state change happens. After the souvenirs
                // interface closes, one GoBack pops the topmost visible view that answers the back
                // button, unless that view is the map UI. Both callbacks run inside that
                // completion, and the early return skips the calls at the bottom.
                case States.WorldTourMenu:
                    UIService.Instance.ConfigureHeaderState(HeaderConfig.WorldTourMenu());
                    WorldTourMenuManager.CloseSouvenirsInterface(() =>
                    {
                        var topView = UIService.Instance.GetTopView(requireIsVisible : true, predicate : view => view.HardwareBackButtonResponse == View.HardwareBackButtonSupport.Respond);
                        if (topView.GetType() != typeof(WorldTourMenuUIView))
                            UIService.Instance.GoBack();
                        
                        onMidpoint.SafeCall();
                        onComplete.SafeCall();
                    });
                    return;
                case States.SocialChallengeMenu:
                    if (SocialChallengeMenuManager != null)
                    {
                        // Inside the transition, the social menu stack is hidden and popped, and
                        // the map state begins once popping finishes. onMidpoint runs as soon as
                        // the pop starts. onComplete is passed as the transition's completion.
                        ViewManager.Instance.ManualTransition(
                            () =>
                            {
                                SocialChallengeMenuManager.SetTopViewIsVisible(false, false);
                                SocialChallengeMenuManager.PopViewController(() =>
                                {
                                    BeginWorldTourMenu(true, null, showIntroAnimation);
                                });

                                onMidpoint.SafeCall();
                            }, onComplete); // Technically we don't need the TransitionConfiguration here because off-screen --> offscreen
                        return;
                    }
                    // With no manager, this break leads to the final callbacks without changing
                    // state.
                    break;
                case States.TournamentMenu:
                    if (TournamentMenuManager != null)
                    {
                        // Same sequence as the social challenge menu: hide, pop, then begin the
                        // map once the pop completes.
                        ViewManager.Instance.ManualTransition(
                            () =>
                            {
                                TournamentMenuManager.SetTopViewIsVisible(false, false);
                                TournamentMenuManager.PopViewController(() =>
                                {
                                    BeginWorldTourMenu(true, null, showIntroAnimation);
                                });

                                onMidpoint.SafeCall();
                            }, onComplete); // Technically we don't need the TransitionConfiguration here because off-screen --> offscreen
                        return;
                    }
                    break;
                case States.EventLobby:
                    if (EventLobbyVC != null)
                    {
                        ViewManager.Instance.ManualTransition(
                            () =>
                            {
                                // The lobby view is removed and the field cleared before the map
                                // state begins, so EndEventLobby then finds EventLobbyVC already
                                // null.
                                ViewManager.Instance.RemoveViewController(EventLobbyVC);
                                EventLobbyVC = null;
                                BeginWorldTourMenu(true, null, showIntroAnimation);

                                onMidpoint.SafeCall();

                            }, onComplete);
                        return;
                    }
                    break;
                case States.PuzzleShareMenu:
                    // Returns to the social landing menu when puzzle share was opened from it. Any
                    // other origin goes through ReturnToRootState, without the map intro
                    // animation.
                    if (PreviousState == States.SocialLandingMenu)
                        EnterSocialLandingMenu(false);
                    else
                        ReturnToRootState(null, false);
                    return;
                default:
                    // All other states, including shows, stop their music and go straight to the
                    // map. The callbacks then run below.
                    AudioManager.Instance.StopAllMusic();
                    BeginWorldTourMenu(true, null, showIntroAnimation);
                    break;
            }

            onMidpoint.SafeCall();
            onComplete.SafeCall();
        }

        public void LaunchPuzzleShareShow(Show show, SharedPuzzle sharedPuzzle)
        {
            // Checked before any state change, so an offline player stays on the current screen
            // with a network failure event raised.
            if (!NetworkService.HasNetworkConnectivity)
            {
                DomainEvents.Raise(new NetworkRequestFailEvent("Could not connect to the internet. Please check your connection."));
                return;
            }

            UIService.Instance.HidePlayerHeader();
            // BeginPuzzleShareShow creates ShowManager if it is missing, so it is ready for the
            // launch call that follows.
            BeginState(States.PuzzleShareShow);
            ShowManager.LaunchPuzzleShareShow(show, sharedPuzzle);
        }

        public void TryCreateWorldTourShow(Location location, Action<bool> onComplete = null)
        {
            // The entry cost is the location's energy cost, under the "Energy" currency key. The
            // currency adjustment is skipped, so the confirm dialog only reports the player's
            // choice.
            var cost = new Cost("Energy", location.EnergyCost);

            var purchaseInfo = new PurchaseInfo(cost, PurchaseInfo.CurrencyAdjustmentType.Skip, PurchaseInfo.StoreTriggerSource.ShowStart_WorldTour);

            // A null price option means the player declined, and onComplete gets false. On
            // confirmation, the tutorial prompt is hidden first and the show is created in its
            // completion.
            UIService.Instance.ConfirmPurchase(purchaseInfo, priceOption =>
            {
                if (priceOption != null)
                {
                    TutorialService.Instance.HidePrompt(() =>
                    {
                        CreateWorldTourShow(location, onComplete);
                    });
                }
                else
                {
                    onComplete.SafeCall(false);
                }
            });
        }

        private void CreateWorldTourShow(Location location, Action<bool> onComplete = null)
        {
            // Connectivity is checked here, after the purchase confirmation, and a failure reports
            // false to the caller.
            if (!NetworkService.HasNetworkConnectivity)
            {
                DomainEvents.Raise(new NetworkRequestFailEvent("Could not connect to the internet. Please check your connection."));
                onComplete.SafeCall(false);
                return;
            }

            UIService.Instance.HidePlayerHeader();

            // When the map is present, show creation waits for the map's own transition to finish.
            // Without a map, it starts at once.
            if (WorldTourMenuManager != null)
            {
                WorldTourMenuManager.TransitionToWorldTourShow(() =>
                {
                    DoCreateWorldTourShow(location, onComplete);
                });
            }
            else
            {
                DoCreateWorldTourShow(location, onComplete);
            }
        }

        private void DoCreateWorldTourShow(Location location, Action<bool> onComplete)
        {
            // The state must change first, because the BeginShow opener creates the ShowManager
            // used on the next line.
            BeginState(States.WorldTourShow);
            ShowManager.CreateWorldTourShow(location, onComplete);
        }

        public void CreateTournamentShow(GetTournamentResponse response, FastPlayTierDto fastPlayTierDto)
        {
            if (!NetworkService.HasNetworkConnectivity)
            {
                DomainEvents.Raise(new NetworkRequestFailEvent("Could not connect to the internet. Please check your connection."));
                return;
            }
            UIService.Instance.HidePlayerHeader();
            BeginState(States.Tournament);

            // Unlike the other show starts, tournament show creation runs at the end of the
            // current frame, after BeginShow has created ShowManager during BeginState.
            DeferToEndOfFrame(() => ShowManager.CreateTournamentShow(response, fastPlayTierDto));
        }

        public void CreateSocialChallengeShow(TurnBasedGameListItem game, Action<bool> onComplete = null)
        {
            if (!NetworkService.HasNetworkConnectivity)
            {
                DomainEvents.Raise(new NetworkRequestFailEvent("Could not connect to the internet. Please check your connection."));
                onComplete.SafeCall(false);
                return;
            }

            UIService.Instance.HidePlayerHeader();
            BeginState(States.SocialChallengeShow);
            ShowManager.CreateSocialChallengeShow(game, onComplete);
        }

        public void CreateSpecialDestinationShow(Location location)
        {
            if (!NetworkService.HasNetworkConnectivity)
            {
                // Special destination reports lost connectivity through the generic network alert,
                // not a NetworkRequestFailEvent, and it has no completion callback.
                AlertService.Instance.AlertGenericNetworkError(Errors.General.NetworkingError);
                return;
            }

            UIService.Instance.HidePlayerHeader();
            BeginState(States.SpecialDestinationShow);
            ShowManager.CreateSpecialDestinationShow(location);
        }

        /// <summary>
        /// When initWorldTourMenu is set, a map manager is created (without intro) if none exists,
        /// so the reward summary can work with it. Dismissal clears RewardViewController, runs
        /// prompts if the level gate was unlocked, and then calls onComplete.
        /// </summary>
        public void ShowRewardScreen(bool initWorldTourMenu, List<Prize> prizesWon, LocationInfo location, Action onComplete, GiftBoxRewardsInfo giftBoxInfo = null)
        {
            if (initWorldTourMenu)
            {
                InitWorldTourMenu(false);
                WoFDebug.Assert(WorldTourMenuManager != null, "World tour menu manager is null");
            }

            CreateRewardScreenInternal(prizesWon, isLevelGateUnlocked =>
            {
                // do final check to see if allowed to run prompts / announcements
                NonShowEndRewardsViewDismissed(isLevelGateUnlocked);
                onComplete.SafeCall();
            }, location, giftBoxInfo: giftBoxInfo);
        }

        /// <summary>
        /// Shows claim collection screen
        /// </summary>
        /// <param name="onComplete">Called after rewards view dismissed</param>
        public void ShowClaimCollectionRewardScreen(LocationInfo collectionLocation, Action onComplete)
        {
            // Preconditions: the collection must be complete, a map manager must exist unless this
            // is a special destination, and no other reward summary may be open, since
            // RewardViewController holds only one.
            WoFDebug.Assert(collectionLocation.CollectionComplete, "Collection must be claimable!");
            WoFDebug.Assert(WorldTourMenuManager != null || IsInSpecialDestination, "World tour menu manager is null and it is not Special Destination");
            WoFDebug.Assert(RewardViewController == null, "Already have a RewardViewController. Run to the hills!");

            // WorldTourMenuManager may be null here when called inside a special destination.
            RewardViewController = ShowRewardMenuManager.Instance.CreateViewForClaimCollection<ShowRewardSummaryViewController>(collectionLocation, WorldTourMenuManager,
                isLevelGateUnlocked =>
                {
                    // do final check to see if allowed to run prompts / announcements
                    NonShowEndRewardsViewDismissed(isLevelGateUnlocked);
                    onComplete.SafeCall();
                });

            ViewManager.Instance.AddViewController(RewardViewController);
        }

        public void ShowQuickRewardSummary(List<Prize> prizesWon, Vector3 rewardStartPosition, Action onComplete = null, bool suppressAdjustInventoryLocally = false, bool reduceAnimationDelay = false)
        {
            // The quick reward view is not kept in a field, so nothing in this class removes it.
            // Its own animation and onComplete handle the lifetime.
            var quickRewardVC = ViewControllerExtensions.InstantiateUiViewController<QuickRewardViewController>();
            ViewManager.Instance.AddViewController(quickRewardVC, null, null, false);
            quickRewardVC.AnimateRewards(prizesWon, rewardStartPosition, onComplete, suppressAdjustInventoryLocally, reduceAnimationDelay);
        }

        private void CreateRewardScreenInternal(List<Prize> prizesWon, Action<bool> onComplete, LocationInfo location = null,
            bool updateInventoryOnComplete = true, GiftBoxRewardsInfo giftBoxInfo = null)
        {
            // RewardViewController is a single slot. It is filled here and emptied only by
            // HideRewardsSummary when the view is dismissed.
            WoFDebug.Assert(RewardViewController == null, "Already have a RewardViewController. Run to the hills!");
            RewardViewController = ShowRewardMenuManager.Instance.CreateView<ShowRewardSummaryViewController>(prizesWon, location, giftBoxInfo: giftBoxInfo, worldTourManager: WorldTourMenuManager, onViewDismissed: onComplete, updateInventoryOnComplete: updateInventoryOnComplete);
            ViewManager.Instance.AddViewController(RewardViewController);
        }

        // called when reward summary screen is dismissed and more prompts / animations can start updating
        void NonShowEndRewardsViewDismissed(bool isLevelGateUnlocked)
        {
            HideRewardsSummary();

            if (isLevelGateUnlocked)
                RunPromptsManager();
        }

        public void CreateSocialChallengeResultsShow(TurnBasedGame game)
        {
            if (!NetworkService.HasNetworkConnectivity)
            {
                DomainEvents.Raise(new NetworkRequestFailEvent("Could not connect to the internet. Please check your connection."));
                return;
            }

            UIService.Instance.HidePlayerHeader();
            // Uses the same show state as a live challenge, so BeginShow creates the ShowManager
            // that builds the results show.
            BeginState(States.SocialChallengeShow);
            ShowManager.CreateSocialChallengeResultsShow(game);
        }

        /// <summary>
        /// Decision order: a previous EventLobby or SpecialDestinationMenu is re-entered whatever
        /// the current state. From TournamentMenu, the map opens if the player came from it,
        /// otherwise the event lobby. Everything else goes to the map, with a warning when the
        /// previous state was neither the map nor the challenge modal case. For example, current
        /// PuzzleShareMenu with previous SocialLandingMenu takes the map branch and logs a warning.
        /// </summary>
        public void ReturnToRootState(LocationInfo locationToScrollTo = null, bool showIntroAnimation = true)
        {
            if (PreviousState.In(States.EventLobby, States.SpecialDestinationMenu))
                BeginState(PreviousState);
            else if (CurrentState == States.TournamentMenu)
                if (PreviousState == States.WorldTourMenu)
                    BeginWorldTourMenu(true, locationToScrollTo, showIntroAnimation);
                else
                    BeginState(States.EventLobby);
            else
            {
                // explicitly catching this special state for safety; also, can't simply return to the socialLandingMenu if we received the challenge from it, since we've already cleaned it up
                var isFromChallengeModal = CurrentState == States.PuzzleShareMenu && PreviousState != States.SocialLandingMenu; 
                var isOther = PreviousState != States.WorldTourMenu && !isFromChallengeModal;
                if (isOther)
                    WoFDebug.LogWarning("Unexpected previous state when returning to root state: " + PreviousState);

                BeginWorldTourMenu(true, locationToScrollTo, showIntroAnimation);
            }                
        }

        /// <summary>
        /// The map manager is created here with the caller's intro flag, before BeginState. The
        /// private opener's InitWorldTourMenu then finds it already set and does not create another
        /// with the default intro.
        /// </summary>
        public void BeginWorldTourMenu(bool scrollToLocation, LocationInfo locationToScrollTo = null, bool showIntroAnimation = true)
        {
            WorldTourLeaderboardsService.Instance.Update();
            SocialChallengeLeaderboardsService.Instance.Update();

            InitWorldTourMenu(showIntroAnimation);

            BeginState(States.WorldTourMenu);
            
            if (scrollToLocation)
            {
                if (locationToScrollTo == null)
                {
                    // With no explicit target, the map scrolls to the local player's current
                    // location from their profile.
                    locationToScrollTo = InventoryManager.Instance.GetLocationInfo(PlayerProfileService.Instance.GetLocationForLocalPlayer().Key);
                }                

                WorldTourMenuManager.ScrollToLocation(locationToScrollTo);
            }
        }

        public void BeginWorldTourMenuFromShowEnd(ShowModel showModel, Response<ShowEndResponseBase> showResponse)
        {
            var response = showResponse.Data;
            WoFDebug.Assert(response != null, "showResponse is not of type ShowEndRespose: " + showResponse.GetType());

            bool hasAdsReward = false;

            if (showModel != null)
            {
                AnalyticsService.Instance.LastTransactionContext = TransactionInfo.TransactionContext.ShowEnd;
                AnalyticsService.Instance.TrackShowEnd(showResponse, showModel);

                //if the player watched an ad after the show, their reward got added to the ShowModel
                var adsBonusPrizes = showModel.BonusPrizesWonFromAds;
                hasAdsReward = !adsBonusPrizes.IsNullOrEmpty();
                if (hasAdsReward)
                {
                    if (response.BonusPrizesWon.IsNullOrEmpty())
                        response.BonusPrizesWon = adsBonusPrizes;
                    else
                        response.BonusPrizesWon.AddRange(adsBonusPrizes);
                }
            }           
            
            var locationInfo = InventoryManager.Instance.GetLocationInfo(response.LocationId);

            if (!locationInfo.Location.IsSpecialLocation())
            {    
                // The input blocker stays up until the WorldTourShowRewards state change
                // completes, covering the gap while the map and reward view are built inside the
                // transition.
                var inputBlockerVC = ViewControllerExtensions.InstantiateUiViewController<InputBlockerViewController>();
                
                ViewManager.Instance.AddViewController(inputBlockerVC);
                var transitionCategory = ViewTransitionCategory.Default;

                // only the curtain is mapped with the category FinishedWTShowWithoutBonus
                // so I check the most straightway way to see if it will be shown
                if (showModel != null && !showModel.EnteredBonusRound)
                {
                    transitionCategory = ViewTransitionCategory.FinishedWTShowWithoutBonus;
                }

                // Inside the transition, the map is built with the show end response and current
                // location, scrolled there, and then the reward view is created. Its ready
                // callback stores the view, which the WorldTourShowRewards opener then adds, and
                // that state change removes the blocker.
                ViewManager.Instance.ManualTransition(() =>
                        {
                            UIService.Instance.EndScreenTransition();

                            InitWorldTourMenu(false, showResponse.Data, locationInfo);

                            WorldTourMenuManager.ScrollToLocation(locationInfo);

                            WoFDebug.Assert(WorldTourShowEndRewardViewController == null, "Already have a WorldTourShowEndRewardViewController. Run to the hills!");

                            ShowRewardMenuManager.Instance.CreateView<ShowRewardSummaryViewController>(response, WorldTourMenuManager, WorldTourShowRewardsViewDismissed, false, null,
                                (giftBoxInfo, showRewardsVC) =>
                                {
                                    WorldTourShowEndRewardViewController = showRewardsVC;

                                    AnalyticsService.Instance.TrackGiftBoxOpen(showModel, showResponse, giftBoxInfo);

                                    BeginState(States.WorldTourShowRewards, result => ViewManager.Instance.RemoveViewController(inputBlockerVC));
                                }, hasAdsReward);
                        },
                        null,
                        transitionCategory);
            }
            else // Special Destination
            {
                WoFDebug.Assert(WorldTourShowEndRewardViewController == null, "Already have a WorldTourShowEndRewardViewController. Run to the hills!");
                // Special destinations have no map behind them. The menu state is entered first,
                // and the reward view is created and added only after that state change reports
                // back. Dismissing it removes the view without any other state change.
                BeginState(States.SpecialDestinationMenu, delegate(bool result)
                    {
                        ShowRewardMenuManager.Instance.CreateView<ShowRewardSummaryViewController>(response, null, isLevelGateUnlocked =>
                        {
                            HideShowEndRewardsSummary();
                        }, false, null, delegate(GiftBoxRewardsInfo giftBoxInfo, ShowRewardSummaryViewController showRewardsVC)
                        {
                            WorldTourShowEndRewardViewController = showRewardsVC;

                            AnalyticsService.Instance.TrackGiftBoxOpen(showModel, showResponse, giftBoxInfo);

                            ViewManager.Instance.AddViewController(WorldTourShowEndRewardViewController);
                        }, hasAdsReward);
                    }
                );
            }            
        }

        public void BeginWorldTourMenuFromGiveUp(int? scrollToLocationId)
        {
            // A null id makes BeginWorldTourMenu scroll to the player's own location.
            LocationInfo loc = scrollToLocationId == null ? null : InventoryManager.Instance.GetLocationInfo(scrollToLocationId.Value);

            ViewManager.Instance.ManualTransition(
                () => BeginWorldTourMenu(true, loc, false),
                null,
                ViewTransitionCategory.GaveUpRound);
        }

        public void ShowSocialChallengeMenuGamesList(SocialChallengeMenuSettings.AnalyticsChallengeMenuOpen analyticsOpenType, ShowEndResponseBase showEndResponse = null)
        {
            // Does nothing if the games list is already showing. Otherwise the app icon badge is
            // cleared to 0 and the open is tracked unless DontTrack is passed.
            if (!IsOnSocialChallengeMenuGameList)
            {
                AppManager.Instance.ApplicationBadge = 0;

                if (analyticsOpenType != SocialChallengeMenuSettings.AnalyticsChallengeMenuOpen.DontTrack)
                    AnalyticsService.Instance.TrackSocialChallengeMenu(analyticsOpenType);

                // An existing manager is emptied and the menu pushed again, passing false. Without
                // one, entering the state creates the manager, which then gets the menu with true.
                if (SocialChallengeMenuManager != null)
                {                  
                            SocialChallengeMenuManager.PopAll(() =>
                            {
                                SocialChallengeMenuManager.PushSocialChallengeMenu(false, showEndResponse:showEndResponse);
                            });                    
                }
                else
                {
                    BeginState(States.SocialChallengeMenu);

                    SocialChallengeMenuManager.PushSocialChallengeMenu(true, showEndResponse: showEndResponse);
                }
            }
        }

        public void ShowSocialChallengeMenuNewGame(SocialChallengeMenuSettings.AnalyticsChallengeMenuOpen analyticsOpenType, Action<Action> overrideBackButton = null)
        {
            // Unlike the games list, this always runs: it has no check for the new-game screen
            // already showing.
            if (analyticsOpenType != SocialChallengeMenuSettings.AnalyticsChallengeMenuOpen.DontTrack)
                AnalyticsService.Instance.TrackSocialChallengeMenu(analyticsOpenType);

            if (SocialChallengeMenuManager != null)
            {
                    SocialChallengeMenuManager.PopAll(() =>
                    {
                        SocialChallengeMenuManager.PushRequestSocialChallenge(false, overrideBackButton);
                    });             
            }
            else
            {
                BeginState(States.SocialChallengeMenu);
                SocialChallengeMenuManager.PushRequestSocialChallenge(true, overrideBackButton);
            }
        }

        public void StartSocialChallengeMatch(TurnBasedGameCreateRequest request, AnalyticsStartContext startContext, Action<bool> onComplete = null,
            bool forceFree = false)
        {
            UIService.Instance.ShowActivityIndicator("Preparing Show Set", true);
            // Success means the service returned a game. The show is started with no callback of
            // its own, and onComplete reports success right after the show start is requested.
            SocialChallengeGamesService.Instance.CreateGame(request, startContext, game =>
            {
                UIService.Instance.HideActivityIndicator();
                var success = game != null;
                if (success)
                {
                    CreateSocialChallengeShow(game);
                }
                onComplete.SafeCall(success);
            },
            forceFree);
        }

        public void BeginTournamentMenuFromShowEnd(ShowModel showModel, Response<ShowEndResponseBase> showResponse)
        {
            // Both ids are read from the show end response and go to
            // PushTournamentMenuStartScreen, where a fast-play tier id takes priority. The push
            // waits until the end-of-show screen transition finishes.
            var tournamentId = showResponse.Data.TournamentId;
            var tierId = showResponse.Data.FastPlayTierId;
            UIService.Instance.EndScreenTransition(()=>PushTournamentMenuStartScreen(tournamentId, tierId, showResponse.Data, true), enforceReadability: true);

            AnalyticsService.Instance.LastTransactionContext = TransactionInfo.TransactionContext.ShowEnd;
            AnalyticsService.Instance.TrackShowEnd(showResponse, showModel);
        }

        public void BeginPuzzleShareMenuFromShowEnd(ShowModel showModel, Response<ShowEndResponseBase> showResponse)
        {
            BeginState(States.PuzzleShareMenu);
        }

        /// <summary>
        /// Passes straight to ShowManager, so this is only valid while a show state holds one.
        /// </summary>
        public void ShowEnvironmentSetActive(bool value)
        {
            ShowManager.SetShowSetActive(value);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Preloaded objects are cleared on every call, even when the map manager already exists.
        /// The manager is created only if missing, and it is told whether this is the launch path:
        /// no current state, or Launching.
        /// </summary>
        private void InitWorldTourMenu(bool showMapIntro = true, ShowEndResponseBase showEndResponse = null, LocationInfo currentLocation = null)
        {
            if (PreloadContainer.Instance != null)
                PreloadContainer.Instance.CleanupAllPreloadedObjects();

            if (WorldTourMenuManager == null)
            {
                WorldTourMenuManager = new WorldTourMenuManager(showMapIntro, CurrentState == null || CurrentState.Equals(States.Launching),
                                                                showEndResponse, currentLocation);
            }
        }

        /// <summary>
        /// If a prompts manager is still running it is left alone, and the call ends. A finished
        /// manager is destroyed and replaced by a new one with ten providers, this class among
        /// them, and then its prompts are shown.
        /// </summary>
        private void RunPromptsManager()
        {
            if (WorldTourMenuPromptsManager != null)
            {
                if (WorldTourMenuPromptsManager.IsRunning)
                {
                    WoFDebug.Log("GameManager: Prompts manager is already running...");
                    return;
                }

                DestroyPromptsManager();
            }

            WorldTourMenuPromptsManager = new WorldTourMenuPromptsManager(WorldTourMenuManager);
            WorldTourMenuPromptsManager.RegisterProvider(this);
            WorldTourMenuPromptsManager.RegisterProvider(WorldTourMenuManager);
            WorldTourMenuPromptsManager.RegisterProvider(StoreManager.Instance);
            WorldTourMenuPromptsManager.RegisterProvider(SubscriptionManager.Instance);
            WorldTourMenuPromptsManager.RegisterProvider(SpecialDestinationManager.Instance);
            WorldTourMenuPromptsManager.RegisterProvider(WorldTourLeaderboardsManager.Instance);
            WorldTourMenuPromptsManager.RegisterProvider(StarterPackManager.Instance);
            WorldTourMenuPromptsManager.RegisterProvider(OTOManager.Instance);
            WorldTourMenuPromptsManager.RegisterProvider(CraftingManager.Instance);
            WorldTourMenuPromptsManager.RegisterProvider(NotificationService.Instance);

            WorldTourMenuPromptsManager.ShowPrompts();
        }

        /// <summary>
        /// Idempotent: the manager is destroyed at most once and the field is cleared, so a later
        /// RunPromptsManager builds a new one.
        /// </summary>
        private void DestroyPromptsManager()
        {
            if (WorldTourMenuPromptsManager != null)
            {
                WorldTourMenuPromptsManager.Destroy();
                WorldTourMenuPromptsManager = null;
            }
        }

        private void BeginLaunching()
        {
            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.BeginLaunching()");

            // The launch-style screen transition starts with no intro animation and stays until a
            // later EndScreenTransition, for example from RequestStateAndDismissLoadingScreen or a
            // deep link.
            UIService.Instance.StartScreenTransition(animateIntro: false, transitionType: UIService.ScreenTransitionType.Launch);

            WoFDebug.Profiler.EndSample();

            // Launch needs both this state opener and the TorneVik services to be ready.
            // Whichever of the two comes second starts the lifecycle: this line when the services
            // are already up, otherwise Handle(TorneVikServicesInitializedEvent).
            GameLifecycleStatus = GameLifecycleState.ReadyToStart;
            if (TorneVik.Client.Services.TorneVikServices.IsInitialized)
                StartGameLifecycle(false);
        }

        /// <summary>
        /// Opener for the first account-switch state. It clears tutorial progress and open views
        /// behind a launch-style transition. Lifecycle restart happens later, in the
        /// EndAccountSwitch opener.
        /// </summary>
        private void BeginAccountSwitch()
        {
            TutorialService.Instance.Reset();
            CloseUIViews();

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.BeginLaunching()");

            UIService.Instance.StartScreenTransition(animateIntro: false, transitionType: UIService.ScreenTransitionType.Launch);

            WoFDebug.Profiler.EndSample();
        }

        private void EndAccountSwitch()
        {
            // Moving from Started back to ReadyToStart is what lets StartGameLifecycle pass its
            // guard again. Server data is force-reloaded for the new account.
            GameLifecycleStatus = GameLifecycleState.ReadyToStart;
            StartGameLifecycle(true);
        }

        private void StartGameLifecycle(bool forceReloadServerData)
        {
            // The guard makes repeat calls no-ops once the lifecycle has started. Only
            // EndAccountSwitch resets the status to allow a second run.
            if (GameLifecycleStatus == GameLifecycleState.Started)
                return;

            // The collector gathers callbacks that must finish before the launch analytics event.
            // Only the Facebook service initialisation takes a callback from it below.
            var callbackCollector = new CoEx.CallbackCollector();
            
            // Mark the lifecycle as started before any service starts. A
            // TorneVikServicesInitializedEvent that arrives during this run then finds Started
            // and cannot start a second lifecycle.
            GameLifecycleStatus = GameLifecycleState.Started;

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.StartGameLifecycle()");

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.StartGameLifecycle()::ConfigureForDevice");
            DeviceManagement.Instance.ConfigureForDevice();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.StartGameLifecycle()::AssetBundleManagerInit");
            AssetBundleManager.Instance.Init();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.StartGameLifecycle()::ShowServiceInit");
            ShowService.Instance.Initialize();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.StartGameLifecycle()::NotificationServiceInit");
            NotificationService.Instance.Initialize();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.StartGameLifecycle()::UserServiceInit");
            UserService.Instance.Initialize();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.StartGameLifecycle()::MessageServiceInit");
            MessageService.Instance.Initialize();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.StartGameLifecycle()::ChatServiceInit");
            ChatService.Instance.Initialize();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.StartGameLifecycle()::InventoryServiceInit");
            InventoryService.Instance.Initialize();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.StartGameLifecycle()::CraftingServiceInit");
            CraftingService.Instance.Initialize();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.StartGameLifecycle()::CraftingGachaServiceInit");
            CraftingGachaService.Instance.Initialize();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.StartGameLifecycle()::FacebookServiceInit");
            TimingHelper.Instance.StartMetric(Components.Analytics.AnalyticModels.AppPerformance.Metric.FacebookServiceInit);
            FacebookService.Instance.Initialize(callbackCollector.AddCallback());
            TimingHelper.Instance.EndMetric(Components.Analytics.AnalyticModels.AppPerformance.Metric.FacebookServiceInit);
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.StartGameLifecycle()::AnalyticsServiceInit");
            TimingHelper.Instance.StartMetric(Components.Analytics.AnalyticModels.AppPerformance.Metric.AnalyticsServiceInit);
            AnalyticsService.Instance.Initialize();
            TimingHelper.Instance.EndMetric(Components.Analytics.AnalyticModels.AppPerformance.Metric.AnalyticsServiceInit);
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.StartGameLifecycle()::AdsServiceInit");
            TimingHelper.Instance.StartMetric(Components.Analytics.AnalyticModels.AppPerformance.Metric.AdsServiceInit);
            AdsService.Instance.Initialize();
            TimingHelper.Instance.EndMetric(Components.Analytics.AnalyticModels.AppPerformance.Metric.AdsServiceInit);
            WoFDebug.Profiler.EndSample();

            // Auto login
            if (UserService.Instance.IsLoggedIn)
            {
                // Three login paths. An existing session goes straight to post-login setup with
                // the caller's reload flag. A session needing migration migrates and then forces a
                // full reload. No session tries auto-login, which leads to the welcome alert or
                // the tutorial.
                StartGameLifecyclePostLoginCheck(forceReloadServerData);
            }
            else if (UserService.Instance.NeedToMigrate)
            {
                UserService.Instance.Migrate();
                StartGameLifecyclePostLoginCheck(true);
            }
            else
            {
                PerformAutoLogin();
            }

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.StartGameLifecycle()::RewardMomentManagerInit");
            // Reward moment setup runs after the login path has been started. Asynchronous login
            // work may still be in progress at this point.
            RewardMomentManager.Instance.Init();
            WoFDebug.Profiler.EndSample();

            TimingHelper.Instance.SubmitInitialMetrics();
            // App launch is tracked at the end of the frame after the collector becomes ready, not
            // inside the collector callback itself.
            callbackCollector.SetReady(() => DeferToEndOfNextFrame(() =>
            {
                WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.StartGameLifecycle()::TrackAppLaunch");
                AnalyticsService.Instance.TrackAppLaunch();
                WoFDebug.Profiler.EndSample();
            }));

            WoFDebug.Profiler.EndSample();
        }

        private void PerformAutoLogin()
        {
            WoFDebug.Log(">>>>> calling autologin");
            // Any status of 500 or above makes another auto-login attempt and skips everything
            // else in this callback. For example, 503 retries, while 404 falls through to the
            // tutorial. Only a null error with a non-null response counts as success.
            UserService.Instance.AutoLogin((authResponse, error) =>
            {
                //this is for some cases like the Service Unavailable error:
                //on a 5xx server error the autologin is requested again
                if (error != null && (int)error.StatusCode >= 500)
                {
                    PerformAutoLogin();
                    return;
                }

                WoFDebug.Log(">>>>> autologin response error" + error);
                if (error == null && authResponse != null)
                {
                    DidAutoLogin(authResponse);
                }
                else
                {
                    BeginPreShowTutorial();
                }

                //don't wait for the auto auth results
                if (DeviceManagement.Instance.IsAutoAuthenticationEnabled)
                {
                    WoFDebug.Log(">>>>> auto auth on");
                    DeviceManagement.Instance.AuthenticateGameService(true);
                }
            });
        }

        private void StartGameLifecyclePostLoginCheck(bool forceReloadServerData)
        {
            // Pre-show tutorial prompts are marked complete for a logged-in player, unless the
            // social connect prompt is already done.
            if (!TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.SocialFacebookConnect))
            {
                TutorialService.Instance.CompletePreShowPrompts();
            }

            WoFDebug.Log("user is logged in");

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.StartGameLifecycle()::Authenticate");
            DeviceManagement.Instance.AuthenticateGameService();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.StartGameLifecycle()::NotificationServicePostLoginInit");
            NotificationService.Instance.PostLoginSetup();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.StartGameLifecycle()::Crashlytics");
            // The crash reporter gets the device user id as soon as the session is known.
            // Handle(UserLoggedInEvent) sets it again on later logins.
            Crashlytics.SetCustomUserId(UserService.Instance.DeviceUserDtoId.ToString());
            WoFDebug.Profiler.EndSample();

            if (forceReloadServerData)
            {
                // After a forced reload, a player who just switched accounts and logged into this
                // game for the first time gets every tutorial marked complete. Otherwise the
                // cached profile stats decide per feature. The map opens right away, without
                // waiting for that profile lookup.
                ForceReloadServerData(() =>
                {
                    if (UserService.Instance.SwitchAccountInfo.SwitchedAccountAndFirstLoginForGame)
                    {
                        TutorialService.Instance.MarkAllTutorialsComplete();
                    }
                    else
                    {
                        // let's check via profile endpoint if the user finish
                        // any show for a specific puzzle to filter tutorial data locally
                        PlayerProfileService.Instance.GetPlayerProfileCached((profileResponse, error) =>
                        {
                            if (profileResponse != null && profileResponse.UserStats != null)
                            {
                                // A stat above 0 marks that feature's tutorial prompts complete.
                                // One finished tournament puzzle completes the tournament prompts,
                                // and one started turn-based game completes the social prompts.
                                var tournamentShows = (int)profileResponse.UserStats.GetStat("TournamentPuzzleCompleted");
                                var socialGames = (int) profileResponse.UserStats.GetStat("TurnBased.Start");

                                if (tournamentShows > 0)
                                {
                                    TutorialService.Instance.CompletePrompts(TutorialPromptExtensions.TournamentPrompts);
                                }

                                if (socialGames > 0)
                                {
                                    TutorialService.Instance.CompletePrompts(TutorialPromptExtensions.SocialPrompts);
                                }
                            }
                        });
                    }

                    VanityFrameService.Instance.MarkAllOwnedFramesAsSeen();
                    BeginWorldTourMenu(true);
                    UserService.Instance.ResetSwitchedAccountInfo();
                });
            }
            else
            {
                WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.StartGameLifecycle()::DeepLink");
                // A pending deep link runs first. Its callback reports whether it changed state,
                // and the end-of-frame reload opens the map only when it did not, so a deep link's
                // destination is not replaced by the map.
                CheckPendingDeepLinkAndCallback(invokedStateChange => DeferToEndOfFrame(() => ReloadServerDataAndDoPostLoginTasks(!invokedStateChange, null)));
                WoFDebug.Profiler.EndSample();
                UserService.Instance.ResetSwitchedAccountInfo();
            }
        }

        /// <summary>
        /// Second half of the launch handshake. If the Launching opener already ran, the lifecycle
        /// starts now. If not, BeginLaunching starts it once it sees the services initialised.
        /// </summary>
        public void Handle(TorneVikServicesInitializedEvent evnt)
        {
            if (GameLifecycleStatus == GameLifecycleState.ReadyToStart)
                StartGameLifecycle(false);
        }

        private void BeginPreShowTutorial()
        {
            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.BeginPreShowTutorial()::TutorialServiceReset");
            // Tutorial progress is reset before entering the tutorial show, so it replays from the
            // start for a player without a session.
            TutorialService.Instance.Reset();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.BeginPreShowTutorial()::SwitchToTutorialShow");
            WoFDebug.Log("loading tutorial");
            // Requested rather than begun directly, and the loading transition is ended at the end
            // of the next frame.
            RequestStateAndDismissLoadingScreen(States.TutorialShow);
            WoFDebug.Profiler.EndSample();
        }

        private void SkipTutorial()
        {
            // All tutorials are marked done before login. On a login error, the decision alert
            // retries the whole skip if the player accepts. Any other choice leaves the player
            // where they are.
            TutorialService.Instance.MarkAllTutorialsComplete();
            if (!UserService.Instance.IsLoggedIn)
            {
                UserService.Instance.Login(error =>
                {
                    if (error == null)
                        RequestStateAndDismissLoadingScreen(States.WorldTourMenu);
                    else
                    {
                        DomainEvents.Raise(new NetworkRequestFailDecisionEvent(error, response =>
                        {
                            if (response.ButtonTypePressed == AlertButtonType.Accept)
                            {
                                SkipTutorial();
                            }
                        }));
                    }
                });
            }
            else
            {
                RequestStateAndDismissLoadingScreen(States.WorldTourMenu);
            }

        }

        private void BeginTutorial()
        {
            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.BeginTutorial()");

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.BeginTutorial()::GoingToShow");
            GoingToShow();
            WoFDebug.Profiler.EndSample();
            // The tutorial is expected to be the first show of a run, so a ShowManager left over
            // from an earlier show trips this assert.
            WoFDebug.Assert(ShowManager == null, "ShowManager already exists.");

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.BeginTutorial()::new ShowManager");
            ShowManager = new ShowManager();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.BeginTutorial()::ShowManager.InitForTutorialShow");
            ShowManager.InitForTutorialShow();
            WoFDebug.Profiler.EndSample();

            TimingHelper.Instance.LogTimeToTutorialShow();
            WoFDebug.Profiler.EndSample();
        }

        /// <summary>
        /// used when no world tour map UI is showing anywhere e.g. series of events from prompts manager, tutorial show 
        /// </summary>
        public void RequestStateAndDismissLoadingScreen(string state)
        {
            // The screen transition is ended at the end of the next frame, giving the requested
            // state a frame to appear. Readability is enforced for every state except the tutorial
            // show.
            RequestState(state);

            DeferToEndOfNextFrame(
                () =>
                {
                    UIService.Instance.EndScreenTransition(enforceReadability: state != States.TutorialShow);
                });
        }

        /// <summary>
        /// Opener for WorldTourMenu. It creates the map only if the public BeginWorldTourMenu has
        /// not already done so, preloads an incentivized ad and the offer wall, and starts the
        /// map's prompt sequence.
        /// </summary>
        private void BeginWorldTourMenu()
        {
            TimingHelper.Instance.StartMetric(Components.Analytics.AnalyticModels.AppPerformance.Metric.InitWorldTour);
            InitWorldTourMenu();
            TimingHelper.Instance.EndMetric(Components.Analytics.AnalyticModels.AppPerformance.Metric.InitWorldTour);

            // Preload ads
            AdsService.Instance.LoadIncentivizedAd();
            AdsService.Instance.LoadOfferWall();

            TimingHelper.Instance.LogTimeToWorldTour();

            RunPromptsManager();
        }

        private void EndWorldTourMenu(string nextState)
        {
            // The prompts manager is stopped before the map is cleaned up, so no prompt runs
            // against a map being torn down.
            DestroyPromptsManager();

            // A full cleanup is requested unless the next state is TutorialShow, PuzzleShareShow
            // or BeginAccountSwitch. The field is cleared only in the cleanup's completion, so
            // WorldTourMenuManager can stay non-null until that completes.
            WorldTourMenuManager.Cleanup(!nextState.EqualsAny(States.TutorialShow, States.PuzzleShareShow, States.BeginAccountSwitch), 
                () => { WorldTourMenuManager = null; });
        }

        private void BeginShow()
        {
            // Unused assets are unloaded before the new ShowManager is created and initialised for
            // the incoming show.
            GoingToShow();
            ShowManager = new ShowManager();
            ShowManager.Init();
        }

        private void EndShow(string nextState)
        {
            // Shared closer for every show state except puzzle share. It cleans up and drops the
            // ShowManager and then unloads unused assets, so the next show opener starts with
            // none.
            ShowManager.Cleanup();
            ShowManager = null;
            ReturningFromShow();
        }

        private void BeginWorldTourShowRewards()
        {
            // Requires the reward view to have been created before the state change, as
            // BeginWorldTourMenuFromShowEnd does. This opener only adds that view.
            WoFDebug.Assert(WorldTourShowEndRewardViewController != null, "WorldTourShowEndRewardViewController should have been initialised before the call to change state");

            ViewManager.Instance.AddViewController(WorldTourShowEndRewardViewController);
        }

        private void WorldTourShowRewardsViewDismissed(bool isLevelGateUnlocked)
        {
            // The map is told that the end-of-show reward sequence is over. Entering the map state
            // then runs EndWorldTourShowRewards, which removes the reward view.
            WorldTourMenuManager.ShowEndRewardsSequenceHasCompleted();
            BeginWorldTourMenu(false);
        }

        /// <summary>
        /// Public closer for WorldTourShowRewards. It removes the end-of-show reward view and
        /// clears its field.
        /// </summary>
        public void EndWorldTourShowRewards(string nextState)
        {
            HideShowEndRewardsSummary();
        }

        private void HideShowEndRewardsSummary()
        {
            // Removes whatever view the slot holds and then clears the slot, so the "already have"
            // asserts pass on the next reward screen.
            ViewManager.Instance.RemoveViewController(WorldTourShowEndRewardViewController);
            WorldTourShowEndRewardViewController = null;
        }

        private void HideRewardsSummary()
        {
            ViewManager.Instance.RemoveViewController(RewardViewController);
            RewardViewController = null;
        }

        private void BeginTournamentMenu()
        {
            // Each entry into TournamentMenu builds a fresh manager. EndTournamentMenu cleans it
            // up and clears it.
            WoFDebug.Assert(TournamentMenuManager == null, "Already have a TournamentMenuManager!");
            TournamentMenuManager = new TournamentMenuManager();
        }

        private void EndTournamentMenu(string nextState)
        {
            TournamentMenuManager.CleanUp();
            TournamentMenuManager = null;
        }

        private void BeginSocialChallengeMenu()
        {
            // The manager's lifetime matches the SocialChallengeMenu state. EndSocialChallengeMenu
            // cleans it up and sets the field to null.
            WoFDebug.Assert(SocialChallengeMenuManager == null, "Already have a SocialChallengeMenuManager!");
            SocialChallengeMenuManager = new SocialChallengeMenuManager();
        }

        private void BeginEventLobby()
        {
            WoFDebug.Assert(EventLobbyVC == null, "Shouldn't already have an Event Lobby");
            EventLobbyVC = ViewControllerExtensions.InstantiateUiViewController<EventLobbyViewController>();
                        
            // Coming from the map, the lobby opens with a view transition. From anywhere else it
            // is added directly and told to load its content only after it appears.
            if (PreviousState == States.WorldTourMenu)
            {
                ViewManager.Instance.TransitionToViewController(EventLobbyVC);
            }
            else
            {
                EventLobbyVC.LoadContentAfterViewAppears = true;
                ViewManager.Instance.AddViewController(EventLobbyVC);
            }
        }

        private void EndEventLobby(string nextState)
        {
            // An account switch removes the lobby at once. Other exits remove it after the running
            // transition, so it stays visible during that transition.
            if (nextState == States.BeginAccountSwitch)
                ViewManager.Instance.RemoveViewController(EventLobbyVC);
            else
            ViewManager.Instance.RemoveViewControllerPostTransition(EventLobbyVC);
            EventLobbyVC = null;
        }

        private void EndSocialChallengeMenu(string nextState)
        {
            WoFDebug.Assert(SocialChallengeMenuManager != null, "Can't destroy SocialChallengeMenuManager because it does not exist!");
            SocialChallengeMenuManager.CleanUp();
            SocialChallengeMenuManager = null;
        }

        private void BeginPuzzleShareMenu()
        {
            // Passes true unless the menu was opened from the social landing menu.
            PuzzleShareManager.Instance.OpenPuzzleShareMenu(PreviousState != States.SocialLandingMenu);
        }

        private void EndPuzzleShareMenu(string newState)
        {
            PuzzleShareManager.Instance.ClosePuzzleShareMenu();
        }

        /// <summary>
        /// Puzzle share keeps an existing ShowManager instead of replacing it.
        /// LaunchPuzzleShareShow relies on one being present after BeginState.
        /// </summary>
        private void BeginPuzzleShareShow()
        {
            GoingToShow();

            if (ShowManager == null)
            {
                ShowManager = new ShowManager();
                ShowManager.Init();
            }
        }

        private void EndPuzzleShareShow(string newState)
        {
            ShowManager.Cleanup();
            ShowManager = null;
            ReturningFromShow();
        }

        private void BeginSpecialDestinationMenu()
        {
            // Counts as arriving from the world tour when the previous state was the map or a
            // special destination show.
            var fromWT = PreviousState.In(States.WorldTourMenu, States.SpecialDestinationShow);
            SpecialDestinationManager.Instance.OpenSpecialDestinationMenu(fromWT);
        }

        private void EndSpecialDestinationMenu(string newState)
        {
            SpecialDestinationManager.Instance.RemoveSpecialDestinationMenu(true);
        }

        private void BeginAchievementsMenu()
        {
            // Only one achievements view is created. Its dismissal leads through ReturnToHome to
            // the map, whose state change runs EndAchievementsMenu to remove it.
            if (AchievementsViewController == null)
            {
                AchievementsViewController = ViewControllerExtensions.InstantiateUiViewController<AchievementsViewController>();
                AchievementsViewController.ViewDismissed = () => CloseAchievementsMenu();
                ViewManager.Instance.TransitionToViewController(AchievementsViewController);
            }
        }

        private void BeginWorldTourLeaderboardsMenu()
        {
            WorldTourLeaderboardsManager.Instance.OpenLeaderboardsMenu();
        }

        private void EndWorldTourLeaderboardsMenu(string newState)
        {
            WorldTourLeaderboardsManager.Instance.CloseLeaderboardsMenu();
        }

        private void BeginCraftingMenu()
        {            
            // The crafting menu is told whether it was opened from the map, along with the exact
            // previous state.
            CraftingManager.Instance.OpenCraftingMenu(PreviousState == States.WorldTourMenu, PreviousState);
        }

        private void EndCraftingMenu(string nextState)
        {
            CraftingManager.Instance.CloseCraftingMenu();
        }
        
        private void CloseAchievementsMenu()
        {
            WoFDebug.Assert(AchievementsViewController != null, "Trying to close Achievements menu but AchievementsViewController is null!");
            // ReturnToHome has no case for AchievementsMenu, so its default branch opens the map
            // without the intro animation.
            ViewManager.Instance.ManualTransition(() => ReturnToHome(false));
        }

        private void EndAchievementsMenu(string newState)
        {
            if (AchievementsViewController != null)
            {
                ViewManager.Instance.RemoveViewController(AchievementsViewController);
                AchievementsViewController = null;
            }
        }

        public void EnterSocialLandingMenu(bool bigTransition = true)
        {
            // The state changes before the landing manager's transition, as Head to Head's does, so the
            // map's closer queues the map's removal for that transition's end.
            BeginState(States.SocialLandingMenu);
            // The landing manager is created after the state change, which makes the
            // BeginSocialLandingMenu opener empty. The manager is given the dismissal callback and
            // the transition size.
            SocialLandingManager = new Components.SocialSuite.SocialLandingManager(SocialLandingMenuDismissed, bigTransition);
        }

        public void EnterSocialLandingMenuPage(TargetSocialLandingMenuPage menuPage, bool bigTransition = true)
        {
            // The first call creates the manager already on the requested page and then requests
            // the state. Later calls only switch its sub-menu.
            if (SocialLandingManager == null)
            {
                SocialLandingManager = new Components.SocialSuite.SocialLandingManager(SocialLandingMenuDismissed, bigTransition, menuPage);
                RequestState(States.SocialLandingMenu);
            }
            else
            {
                SocialLandingManager.OpenSubMenu(menuPage);
            }
        }

        public void DismissSocialLandingMenuPage()
        {
            if (SocialLandingManager != null)
            {
                // Safe to call when no landing menu exists: nothing happens.
                SocialLandingManager.CloseSubMenu();
            }
        }

        private void BeginSocialLandingMenu()
        {
        }

        private void SocialLandingMenuDismissed()
        {
            // Goes back to the map through ReturnToHome's default branch, without intro. The
            // resulting state change runs EndSocialLandingMenu.
            ViewManager.Instance.ManualTransition(() => ReturnToHome(false));
        }

        private void EndSocialLandingMenu(string newState)
        {
            WoFDebug.Assert(SocialLandingManager != null, "Trying to dispose of null SocialLandingManager!");
            SocialLandingManager.CleanUp();
            SocialLandingManager = null;
        }

        /// <summary>
        /// Must be run as a coroutine on a MonoBehaviour. Each pass waits for the end of the frame,
        /// runs a snapshot of the current closures, and moves the next-frame closures into the
        /// current list. For example, with A deferred to this frame and B to the next, drain N runs
        /// A and moves B, and drain N+1 runs B.
        /// </summary>
        internal IEnumerator HandleEndOfFrame() // Coroutine, not OnEndOfFrame -> IEnumerator !!!
        {
            FrameNumber = 0;
            // A single WaitForEndOfFrame instance is reused for every yield, so none is allocated
            // per frame.
            var endOfFrame = new WaitForEndOfFrame(); // got to do this in the Coroutine so it's attached to the monobehaviour

            while (true)
            {
                yield return endOfFrame;

                WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.HandleEndOfFrame()::copying lists (" + EndOfFrameClosures.Count + ", " + NextFrameClosures.Count + ")");
                // The snapshot and list swap happen before any closure runs, so closures may defer
                // more work without changing the list being iterated.
                var closures = EndOfFrameClosures.ToList();
                EndOfFrameClosures = NextFrameClosures.ToList();
                NextFrameClosures.Clear();
                WoFDebug.Profiler.EndSample();

                WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.HandleEndOfFrame()::calling closures");
                foreach (var closure in closures)
                {
                    WoFDebug.Profiler.BeginSample("CUSTOM:GameManager.HandleEndOfFrame()::calling closure " + closure.Target + ":" + closure.Method);
                    // Each closure has its own try block, so an exception is logged and the
                    // remaining closures in the snapshot still run.
                    try
                    {
                        closure();
                    }
                    catch (Exception ex)
                    {
                        WoFDebug.LogException(ex);
                    }
                    WoFDebug.Profiler.EndSample();
                }
                WoFDebug.Profiler.EndSample();

                // Incremented after every drain, including drains with no closures.
                FrameNumber++;
            }
        }
        #endregion

        private void DidAutoLogin(UserLoginResponse userLoginResponse)
        {
            // A null response does nothing. Otherwise a welcome alert shows the player's display
            // name, and only the Dismiss button completes the auto-login and continues.
            if (userLoginResponse != null)
            {
                var alert = new MeldeVex.Client.Assets.Scripts.Components.Alert.AlertModel(
                        AlertType.Acknowledgment,
                        string.Empty,
                        string.Format("Welcome Back {0}!", userLoginResponse.GetDisplayName()))
                {
                    ViewResourceName = "DefaultAlertView",
                    DismissButtonText = "OK"
                };
                AlertService.Instance.AlertUser(alert, response =>
                {
                    if (response.ButtonTypePressed == AlertButtonType.Dismiss)
                    {
                        UserService.Instance.CompleteAutoLogin(userLoginResponse);
                        ForceReloadServerData(() =>
                        {
                            // Below level 2, the player goes through the pre-show tutorial. For
                            // example, level 1 leads to the tutorial and level 2 to the map.
                            var isTutorial = AchievementService.Instance.AchievementData.Level < 2;
                            if (isTutorial)
                            {
                                BeginPreShowTutorial();
                            }
                            else
                            {
                                BeginWorldTourMenu(true);
                            }

                        });
                    }
                });
            }
        }

        private void ForceReloadServerData(Action callback)
        {
            // The activity indicator stays up until the reload reports back. On error, the generic
            // network alert retries the whole reload, so the callback runs only after a successful
            // reload.
            UIService.Instance.ShowActivityIndicator("Loading");

            ReloadServerDataAndDoPostLoginTasks(false, error =>
            {
                UIService.Instance.HideActivityIndicator();
                if (error == null)
                {
                    callback();
                }
                else
                {
                    AlertService.Instance.AlertGenericNetworkError(Errors.General.NetworkingError, () => ForceReloadServerData(callback));
                }
            });
        }

        /// <summary>
        /// onComplete runs whether the reload succeeded or not. The error is not examined.
        /// </summary>
        public void FinishedTutorial(Action onComplete)
        {
            ReloadServerDataAndDoPostLoginTasks(false, error =>
            {
                VanityFrameService.Instance.MarkAllOwnedFramesAsSeen();
                PlayerProfileService.Instance.AssignRandomDefaultAvatar();
                onComplete.SafeCall();
            });
        }

        /// <summary>
        /// Handles ReloadServerData and the post-login tasks
        /// </summary>
        private void ReloadServerDataAndDoPostLoginTasks(bool beginWorldTourMenu, Action<Error> onServerDataReloaded)
        {
            // Every post-login task below runs even when the critical reload failed. The error
            // goes only to onServerDataReloaded, which is called last.
            AppManager.Instance.ReloadServerDataCritical(error =>
            {
                TutorialService.Instance.ProcessLogin();
                
                //check if the player has a show in progress
                var showActiveCheck = WheelNetworkRequestFactory.ShowActiveCheck(null, priority:NetworkRequestPriority.Alone);
                // Queued with the Alone priority to check whether the player has a show still in
                // progress on the server.
                WheelNetworkService.QueueNetworkRequest(showActiveCheck);
                
                TournamentService.Instance.ClaimUnclaimedPrizes();

                // precaching everywhere is a good idea because time to be ready / show the button / start prompts may vary
                EventLobbyService.Instance.PrecacheEventLobby();
                InboxService.Instance.PrecacheInbox();
                GiftingService.Instance.RefreshData();
                FriendsService.Instance.RefreshData(err => PlayerProfileService.Instance.RefreshVipStatuses());
                ChatService.Instance.RefreshData();
                CraftingService.Instance.RefreshData();
                SubscriptionsService.Instance.RefreshData();

                // League view parameters are updated only while the player has not passed the
                // leaderboard level gate.
                if (!WorldTourLeaderboardsService.Instance.HasPassedLevelGate)
                {
                    WorldTourLeaderboardsService.Instance.UpdatePlayerLeagueViewParams(false);
                }

                AppManager.Instance.ReloadServerDataOptional();

                if (beginWorldTourMenu)
                {
                    BeginWorldTourMenu(true);
                }
                // BeginWorldTourMenu above creates the map manager, so this refresh follows
                // directly whenever the flag was set.
                if (beginWorldTourMenu && WorldTourMenuManager != null)
                {
                    WorldTourMenuManager.Refresh(true);
                }

                PlayerProfileService.Instance.ReplaceEmptyVanityFrameToRandomDefaultFrame();

                onServerDataReloaded.SafeCall(error);
            });
        }

        private static void GoingToShow()
        {
            // Runs on the way into a show. ReturningFromShow does the same on the way out, so
            // assets from the screen being left can be released.
            AssetService.Instance.UnloadUnusedAssets();
        }

        private static void ReturningFromShow()
        {
            AssetService.Instance.UnloadUnusedAssets();
        }

        public void CloseUIViews()
        {
            // Closes every child view and the player profile. Screen changes such as ReturnToHome
            // and BeginAccountSwitch call this first.
            UIService.Instance.CloseAllChildViews();    
            PlayerProfileManager.Instance.ClosePlayerProfile();
        }

        public void RefreshLocalPlayerOnWorldTourMap(Action playerAnimationComplete = null)
        {
            // Without a map, there is nothing to animate, so the callback runs at once.
            if (WorldTourMenuManager == null)
            {
                playerAnimationComplete.SafeCall();
                return;
            }

            WorldTourMenuManager.RefreshLocalPlayerOnWorldTourMap(playerAnimationComplete);
        }
        
        public Transform GetWorldTourMenuPanelButtonTransform(WorldTourMenuPanelButtonType buttonType)
        {
            if (WorldTourMenuManager != null)
            {
                // Returns null when the map manager does not exist, and callers must handle that.
                return WorldTourMenuManager.GetWorldTourMenuPanelButtonTransform(buttonType);
            }

            return null;
        }

        public void ScrollToLocationFromDeepLink(int locationId)
        {
            // jump straight to map, don't transition from world tour menu's current location
            var locationInfo = InventoryManager.Instance.GetLocationInfo(locationId);
            // Calls the map manager without a null check, so this is only meant to run while the
            // map exists.
            WorldTourMenuManager.ScrollToLocation(locationInfo);
        }

        public void BeginTournamentMenuFromDeepLink(string tournamentId, int? tierId = null)
        {
            // Deep links always refresh the tournament from the server before pushing its screen,
            // and use a big transition.
            PushTournamentMenuStartScreen(tournamentId, tierId, showResponse: null, bigTransition: true, refreshTournament: true);
            AnalyticsService.Instance.TrackMainTournamentHubEntry();
        }

        #region DeepLinks

        private void DeepLinkRequestedHandler(Uri originUri)
        {
            WoFDebug.Log("[DEEPLINK] checking action for " + originUri);
            // The query string and fragment are removed for the lookup, so links that differ only
            // in parameters resolve to the same action. The action still receives originUri with
            // its parameters.
            var uri = new Uri(originUri.GetLeftPart(UriPartial.Path));
            DeepLinkAction action = null;
            
            DeepLinkActionFactory.DeepLinkActionDictionary.TryGetValue(uri, out action);
            //if the game was not launched yet or if the player is not logged yet,
            //we postpone running the action requested by the deeplink until the game finishes loading
            if (action != null && (!action.RequiresAuthentication || UserService.Instance.IsLoggedIn) && (CurrentState != States.Launching) && (CurrentState != States.None))
            {
                var requiredState = action.RequiredState;

                // Even when otherwise allowed, an action is dropped with a breadcrumb rather than
                // stored if the current screen forbids it right now.
                if (IsRequiredStateValidForNow(requiredState))
                {
                    WoFDebug.LogFormatted("[DEEPLINK] triggering action {0}, required state is {1} ", originUri, requiredState);
                    action.Action(originUri, null);
                }
                else
                {
                    WoFDebug.LogFormatted("[DEEPLINK] invalid action {0}, required state is {1}, current state is {2}", originUri, requiredState, CurrentState);
                    WoFDebug.LeaveBreadcrumb("GameManager.DeepLink: trying to enter state " + requiredState + " from " + CurrentState + ", which is not allowed");
                }
            }
            else if (action != null)
            {
                WoFDebug.Log("[DEEPLINK] scheduling as pending: " + originUri);
                PendingDeepLinkAction = new KeyValuePair<Uri, DeepLinkAction>(originUri, action);
            }
            else
            {
                WoFDebug.Log("[DEEPLINK] action not found for " + originUri);
            }
        }

        private bool IsRequiredStateValidForNow(string requiredState)
        {
            //transitioning is the first thing that happens when going to WorldTourShowRewards, however I noticed some animations, guides, and prompts are launched before.
            //Trigger a deeplink under this conditions could result in a crash
            if (CurrentState == States.WorldTourShowRewards || RewardService.Instance.IsCollectiblesScreenActive ||
                (WorldTourMenuManager != null && WorldTourMenuManager.ShowRewardsActive))
            {
                return false;
            }

            if (IsCurrentStateInShow)
            {
                // During a show, only actions needing no state change (RequiredState None) are
                // allowed.
                return requiredState == States.None;
            }

            return true;
        }

        private void CheckPendingDeepLinkAndCallback(Action<bool> onComplete = null)
        {
            // With nothing pending, the callback gets false, which the post-login path reads as
            // "no state change" and so opens the map itself.
            if (PendingDeepLinkAction == null)
            {
                onComplete.SafeCall(false);
                return;
            }

            var actionPair = PendingDeepLinkAction.Value;
            PendingDeepLinkAction = null;
            
            WoFDebug.Log("[DEEPLINK] triggering pending action " + actionPair.Key);
            if (actionPair.Value.RequiredState == States.None)
            {
                // Actions needing no state change report false, so callers still open their own
                // destination afterwards.
                actionPair.Value.Action(actionPair.Key, success => onComplete.SafeCall(false));
            }
            else
            {
                // hides a bug/weirdness when advancing show level crosses a level threshold, and the subsequent deep link results in a redirect
                // because we switch states twice within a single frame, and a bunch of things should have been dismissed
                DeferToEndOfNextFrame(() =>
                {
                    // State-changing actions run at the end of the next frame. Their success is
                    // reported only after the screen transition ends, with readability enforced.
                    actionPair.Value.Action(actionPair.Key, success => // retry logic will be executed here, if deep link flow dismissed itself 
                    {
                        UIService.Instance.EndScreenTransition(()=>onComplete.SafeCall(success), enforceReadability: true);
                    });
                });
               
            }
        }

        public void Handle(DeepLinkActionTakenEvent evt)
        {
            // Deep link events raised inside the app take the same path as links from the
            // platform, including the pending rules.
            DeepLinkRequestedHandler(evt.Uri);
        }

        #endregion

        public void Handle(UserReceivedFacebookConnectAwardsEvent evt)
        {
            // Shows an alert listing the adjustments that came with the Facebook connect awards.
            AlertService.Instance.ShowReceivedFacebookAwards(evt.Adjustments);
        }

        public void Handle(UserLoggedInEvent evt)
        {
            Crashlytics.SetCustomUserId(UserService.Instance.DeviceUserDtoId.ToString());
        }

        public void Handle(DidOpenNotificationEvent evt)
        {
            var notification = evt.Notification;

            HandleNotificationDeepLink(notification);
        }

        private void HandleNotificationDeepLink(WheelNotification notification)
        {
            WoFDebug.LogFormatted("[DEEPLINK] handling deep link for notification: type = {0}", notification.NotificationType);

            // An open chat is closed for any notification other than a new message, so the deep
            // link's destination is not hidden behind it.
            if (MessageService.Instance.IsChatOpened() && notification.NotificationType != NotificationType.MessageNew)
            {
                WoFDebug.Log("[DEEPLINK] Closing current chat due to a different notification type.");
                MessageService.Instance.CloseChat();
            }

            if (notification.IsTurnBasedGameNotification())
            {
                // Turn-based game notifications open the challenge list unless it is already
                // showing. The type switch below then runs as well.
                if (SocialChallengeMenuManager == null || !SocialChallengeMenuManager.OnSocialChallengeGameList)
                {
                    WoFDebug.LogDebugMenu("~-~-~-~-LAUNCHING NOTIFICATION: Entering friend games list from launching notification");
                    DeepLinkRequestedHandler(new Uri(DeepLinks.OpenChallenge.AbsoluteUri));
                }
            }

            switch (notification.NotificationType)
            {
                case NotificationType.MessageNew:
                {
                    var recipientUserId = notification.SenderUserId;

                    // A MessageNew notification without a sender id cannot open a chat. It is
                    // logged and dropped.
                    if (recipientUserId == null)
                    {
                        WoFDebug.LogError("[DEEPLINK] Error handling MessageNew deep link: notification has no SenderUserId property set.");
                        return;
                    }

                    PlayerProfileService.Instance.GetPlayerProfile((int)recipientUserId, (response, error) =>
                    {
                        if (error != null)
                        {
                            WoFDebug.LogError("[DEEPLINK] Error handling MessageNew deep link: " + error);
                            return;
                        }

                        if (response != null)
                        {
                            // Builds the open-chat deep link with the recipient's id and profile
                            // display name as query values, then sends it back through the
                            // handler, which drops the query only for the lookup.
                            DeepLinkRequestedHandler(new Uri(
                                new StringBuilder(DeepLinks.OpenChat.AbsoluteUri)
                                    .AppendFormat("?{0}={1}", DeepLinks.QueryKeys.RecipientUserId, recipientUserId.Value)
                                    .AppendFormat("&{0}={1}", DeepLinks.QueryKeys.RecipientDisplayName, response.Player.DisplayName)
                                    .ToString()));
                        }
                    });
                    break;
                }

                case NotificationType.PuzzleShare:
                    DeepLinkRequestedHandler(new Uri(DeepLinks.FindSharedPuzzle.AbsoluteUri));
                    break;

                case NotificationType.TournamentWin:
                    DeepLinkRequestedHandler(new Uri(DeepLinks.OpenEventLobbyResultsScreen.AbsoluteUri));
                    break;

                case NotificationType.FriendRequestReceived:
                    DeepLinkRequestedHandler(new Uri(DeepLinks.OpenFriendList.AbsoluteUri));
                    break;

                case NotificationType.InboxNewMessage:
                case NotificationType.InboxNewRewards:
                case NotificationType.InboxMessageExpiring:
                    DeepLinkRequestedHandler(new Uri(DeepLinks.OpenInbox.AbsoluteUri));
                    break;

            	case NotificationType.LeagueUpdate:
                    DeepLinkRequestedHandler(new Uri(DeepLinks.OpenWorldTourLeaderboard.AbsoluteUri));
                    break;

                case NotificationType.PassportExpiringStarted:
                    DeepLinkRequestedHandler(new Uri(DeepLinks.OpenInbox.AbsoluteUri));
                    break;

                case NotificationType.TournamentWarn:
                    DeepLinkRequestedHandler(new Uri(DeepLinks.OpenEventLobby.AbsoluteUri));
                    break;
            }
        }
        #region IWorldTourMenuPromptProvider
        public WorldTourMenuPromptProviderPriority Priority
        {
            get
            {
                // Blocking priority, so the deep link work in ShowPrompt takes part in the prompt
                // sequence and its result is reported through onComplete.
                return WorldTourMenuPromptProviderPriority.Blocking;
            }
        }
        public void GetPromptsReady(Action onComplete)
        {
            // Nothing to prepare, so readiness is reported at once.
            onComplete.SafeCall();
        }

        public void ShowPrompt(Action<WorldTourMenuPromptProviderResults> onComplete)
        {
            // Pending deep links run from the map prompts only after the tutorial's second show.
            // Before that, the results report false as their first value.
            if (TutorialService.Instance.AfterSecondShow)
            {
                Action checkPendingDeepLink = () =>
                {
                    UIService.Instance.HideActivityIndicator();
                    CheckPendingDeepLinkAndCallback(success => onComplete.SafeCall(new WorldTourMenuPromptProviderResults(success, true, false)));
                };

                UIService.Instance.ShowActivityIndicator("Loading");

                // Straight after launch, the check waits one second. Otherwise it runs at the end
                // of the next frame. Either way, the activity indicator is hidden before the
                // pending link runs.
                if (PreviousState == States.Launching)
                    MeldeVex.Client.Assets.Scripts.Utilities.CoEx.WaitAndCallback(CoEx.Instance, 1f, checkPendingDeepLink);
                else
                    DeferToEndOfNextFrame(() => checkPendingDeepLink.SafeCall());
            }
            else
            {
                onComplete.SafeCall(new WorldTourMenuPromptProviderResults(false, true, false));
            }
        }
        #endregion IWorldTourMenuPromptProvider
        /// <summary>
        /// State names are plain strings compared by value. The same constants key the opener and
        /// closer tables and are passed to closers as the next state.
        /// </summary>
        public class States
        {
            public const string None = "None";
            public const string Launching = "Launching";
            public const string TutorialShow = "TutorialShow";
            public const string WorldTourMenu = "WorldTourMenu";
            public const string WorldTourShow = "WorldTourShow";
            public const string WorldTourShowRewards = "WorldTourShowRewards";
            public const string TournamentMenu = "TournamentMenu";
            public const string Tournament = "Tournament";
            public const string SocialChallengeMenu = "SocialChallengeMenu";
            public const string SocialChallengeShow = "SocialChallengeShow";
            public const string EventLobby = "EventLobby";
            public const string PuzzleShareMenu = "PuzzleShareMenu";
            public const string PuzzleShareShow = "PuzzleShareShow";
            public const string SpecialDestinationMenu = "SpecialDestinationMenu";
            public const string SpecialDestinationShow = "SpecialDestinationShow";
            public const string BeginAccountSwitch = "BeginAccountSwitch";
            public const string EndAccountSwitch = "EndAccountSwitch";
            public const string AchievementsMenu = "AchievementsMenu";
            public const string WorldTourLeaderboardsMenu = "WorldTourLeaderboardsMenu";
            public const string SocialLandingMenu = "SocialLandingMenu";
            public const string CraftingMenu = "CraftingMenu";
        }

        /// <summary>
        /// Signature for work queued through DeferToEndOfFrame and DeferToEndOfNextFrame. The drain
        /// loop logs its Target and Method under profiling.
        /// </summary>
        public delegate void DeferToEndOfFrameClosure();
    }
}
