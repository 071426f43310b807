/*
 * Runs the world tour map menu. It reads the available locations and the player's level from local
 * services, then builds a 3D map screen and three child controllers: a buttons panel, a navigation
 * footer and an achievement toast. While the view is shown, it keeps all of these in step with
 * touch input and domain events. Init must run before the view loads, because ViewDidLoad reads
 * Locations and the intro flag. ViewWillAppear subscribes to input and domain events,
 * ViewWillDisappear unsubscribes, and ViewDidDisappear destroys the map. The Locations index is
 * shared by the level lookups, map focusing and the per-frame footer update. SetNavigationVisible
 * is the single gate for showing the footer and panel while toasts, rewards or the collectibles
 * screen are active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.AppPerformance;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.GameLoopDispatcher;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite.Extensions;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NavigationFooter;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.PlayerPin;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.DownloadableContent;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.PuzzleShare;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.Stats;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Models.Tutorial;
using MeldeVex.Common.Models.Stats;
using MeldeVex.Client.Assets.Scripts.Components.Achievements;
using MeldeVex.Common.Models.Locations;
using TorneVik.Common;
using TorneVik.Client.Services;
using UnityEngine.UI;
using MeldeVex.Common.Models.Game;
using MeldeVex.Client.Assets.Scripts.Components.Login;
using Error = TorneVik.Common.Error;
using TurnBasedGameListItem = MeldeVex.Common.Models.TurnBasedAsync.TurnBasedGameListItem;
using MeldeVex.Common.Models.Achievements;
using MeldeVex.Common.Models.Profiles;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu
{
    /// <summary>
    /// The domain event handlers are registered in ViewWillAppear and removed in ViewWillDisappear,
    /// so events only reach the Handle methods during that window. FooterUpdateServerCalls also
    /// calls one of them directly.
    /// </summary>
    public class WorldTourMenuUIViewController : ViewController,
        IDomainEventHandler,
        IDomainEventHandler<AchievementsUpdatedEvent>,
        IDomainEventHandler<ApplicationGainedFocusEvent>,
        IDomainEventHandler<EntireInventoryUpdatedEvent>,
        IDomainEventHandler<ViewTransitionHitMidpointEvent>,
        IDomainEventHandler<EquippedVanityItemsEvent>,
        IDomainEventHandler<UserAvatarChangedEvent>,
        IDomainEventHandler<SocialChallengeGameListStateModelUpdatedEvent>,
        IDomainEventHandler<SuggestedFriendsListUpdatedEvent>,
        IDomainEventHandler<FriendsListUpdatedEvent>,
        IDomainEventHandler<UpdateEvent>,
        IDomainEventHandler<VanityFramesStateUpdated>,
        IDomainEventHandler<CollectibleScreenVisibilityChangedEvent>,
        IDomainEventHandler<XPSafetyValveAwardedEvent>,
        IDomainEventHandler<UpdatedVipStatusesEvent>

    {
        /// <summary>
        /// Raised by forwarding the footer's own event of the same name through
        /// NavigationFooterDidBecomeVisibleHandler, with this controller as sender.
        /// </summary>
        public event EventHandler NavigationFooterDidBecomeVisible;
        public EventHandler<LocationSelectedEventArgs> LocationTapped;
        /// <summary>
        /// Invoked with null event args when the map screen reports that the location detail was
        /// dismissed.
        /// </summary>
        public EventHandler LeaveLocationDetail;

        /// <summary>
        /// An ordered list whose positions are the location indices used by the map screen.
        /// InitFromLocalData replaces the whole list, and FocusOnLocation overwrites single entries
        /// at a matching key.
        /// </summary>
        private List<LocationInfo> Locations { get; set; }

        /// <summary>
        /// Holds the redeemed-collection stat for each location key. It is created in ViewDidLoad
        /// and filled by UpdateCollectibleCollections and CompleteLocation. OnLocationNeedsInit
        /// falls back to 0 for a missing key, but the direct indexer reads in Co_LevelUp and
        /// Co_CompleteLocation need the key to be present.
        /// </summary>
        private Dictionary<LocationKey, long> CompletionCounts { get; set; }

        bool _isWorldTourMenuReadyToShowToast = false;
        bool _shouldDisplayRematchToast = false;

        private WorldTourMenuMapScreen MapScreen { get; set; }

        private WorldTourMenuPanelViewController ButtonsPanelVC { get; set; }
        private NavigationFooterViewController NavigationFooterVC { get; set; }
        private SocialChallengeToastViewController SocialToastVC { get; set; }
        private AchievementToastViewController AchievementToastVC { get; set; }
        private FacebookLoginViewController FacebookLoginVC { get; set; }

        private bool UserInputEnabled { get; set; }

        /// <summary>
        /// Setting this re-runs CheckAchievementToast, so a toast that was held back only by this
        /// flag appears as soon as it becomes true.
        /// </summary>
        public bool IsWorldTourMenuReadyToShowToast
        {
            get { return _isWorldTourMenuReadyToShowToast; }
            set
            {
                _isWorldTourMenuReadyToShowToast = value;
                this.CheckAchievementToast();
            }
        }

        /// <summary>
        /// The setter reapplies the footer's current visibility without animation, so the rematch
        /// override inside SetNavigationVisible takes effect at once. It reads NavigationFooterVC,
        /// so it needs ViewDidLoad to have run.
        /// </summary>
        public bool ShouldDisplayRematchToast
        {
            get => _shouldDisplayRematchToast;
            set
            {
                _shouldDisplayRematchToast = value;
                this.SetNavigationVisible(NavigationFooterVC.IsViewVisible, false);
            }
        }

        public bool ShouldDisplayAchievementToast => Singleton<AchievementService>.Instance.HasNewCompletedDailyAchievements;

        private bool ShouldDisplayFriends => Singleton<TutorialService>.Instance.AfterSecondShow;

        /// <summary>
        /// Uses Unity's object-to-bool conversion, so this is false when the footer controller is
        /// missing or destroyed.
        /// </summary>
        public bool IsNavigationFooterVisible => NavigationFooterVC && NavigationFooterVC.IsViewVisible;

        /// <summary>
        /// Reports 0 unless the vanity frame service says the new-frames badge should show, so the
        /// avatar badge count stays at zero when the badge is off.
        /// </summary>
        private int NewUnlockedVanityFramesCount => Singleton<VanityFrameService>.Instance.ShouldDisplayNewFramesBadge
            ? Singleton<VanityFrameService>.Instance.GetNewUnlockedVanityFramesCount()
            : 0;

        /// <summary>
        /// Copied into the view in ViewDidLoad. When false, ViewWillAppear plays the map intro
        /// before starting music.
        /// </summary>
        private bool SkipIntro { get; set; }

        private bool FreshLaunch { get; set; }
        /// <summary>
        /// When true, ViewDidAppear skips FooterUpdateServerCalls and SetupUI skips the achievement
        /// toast check.
        /// </summary>
        private bool FromShowEnd { get; set; }

        /// <summary>
        /// The level the map currently shows. Co_LevelUp compares this cached value with the
        /// service's level to find the old and new locations before overwriting it.
        /// </summary>
        private int PlayerLevel { get; set; }

        /// <summary>
        /// True between RewardSummaryStarted and RewardSummaryCompleted. While true, it blocks
        /// showing the navigation, the achievement toast and level-up handling from
        /// AchievementsUpdatedEvent.
        /// </summary>
        internal bool ShowRewardsActive { get; set; }

        /// <summary>
        /// Set only after a successful UpdateAchievements callback. Until then,
        /// CheckAchievementToast never shows the toast.
        /// </summary>
        bool IsAchievementDataUpdated { get; set; }
        
        /// <summary>
        /// Stored by ScrollToLocation when the view does not exist yet. ViewDidLoad passes it to
        /// RefreshMapScreen and then clears it.
        /// </summary>
        private LocationInfo LocationToShowWhenLoaded { get; set; }

        internal WorldTourMenuMapScreen __MapScreen => MapScreen; 
        
        public override NavigationContentType NavigationContentType => NavigationContentType.ClaimControl;

        /// <summary>
        /// Hides or disables most header buttons while the tutorial has completed neither the
        /// LocalPlayer nor the StartFTUE block and is not forcing a destination activity. Otherwise
        /// it returns the standard world tour header.
        /// </summary>
        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            var tutorial = Singleton<TutorialService>.Instance;
            if (!tutorial.HasCompletedPrompt((TutorialPrompt)TutorialBlocks.LocalPlayer) && !tutorial.ForcingDestinationActivity &&
                !tutorial.HasCompletedPrompt((TutorialPrompt)TutorialBlocks.StartFTUE))
            {
                return new NavigationHeaderStateRequest(new HeaderConfig(new[]
                {
                    ButtonConfig.Back(ButtonState.Hidden),
                    ButtonConfig.Achievements(ButtonState.Hidden),
                    ButtonConfig.Leaderboards(ButtonState.Disabled),
                    ButtonConfig.Tickets(ButtonState.Disabled),
                    ButtonConfig.Diamonds(ButtonState.Disabled),
                    ButtonConfig.ProgressBar(ButtonState.Hidden)
                }), true);    
            }
            
            return new NavigationHeaderStateRequest(HeaderConfig.WorldTourMenu());
        }

        /// <summary>
        /// Must be called before the view loads. The flags are read in ViewDidLoad, ViewWillAppear
        /// and ViewDidAppear, and ViewDidLoad indexes Locations[0].
        /// </summary>
        public void Init(bool skipIntro, bool freshLaunch, bool fromShowEnd)
        {
            SkipIntro = skipIntro;
            FreshLaunch = freshLaunch;
            FromShowEnd = fromShowEnd;
            
            // Until we get fresh player state from the server, make sure to init the Locations from
            // existing local data so that the rest of the code can assume that Locations is initialized
            InitFromLocalData();
        }
        
        /// <summary>
        /// Reloads local data and rebuilds the map. Navigation, header and scrolling are only
        /// touched once the LocalPlayer tutorial block is complete. The whole refresh is wrapped in
        /// a timing metric.
        /// </summary>
        public void Refresh(bool scrollToCurrentLocation)
        {
            Singleton<TimingHelper>.Instance.StartMetric(Metric.RefreshWorldTourMap);
            
            InitFromLocalData();

            RefreshMapScreen();

            if (Singleton<TutorialService>.Instance.HasCompletedPrompt((TutorialPrompt)TutorialBlocks.LocalPlayer))
            {
                SetNavigationVisible(true);
                Singleton<UIService>.Instance.UpdatePlayerHeader();
                if (scrollToCurrentLocation)
                {
                    // GetLocationForLevel turns the cached level into a list index, falling back
                    // to the last location, so this scrolls to the player's current location.
                    ScrollToLocation(Locations[GetLocationForLevel(PlayerLevel)], true);
                }
            }

            Singleton<TimingHelper>.Instance.EndMetric(Metric.RefreshWorldTourMap);
        }

        /// <summary>
        /// Before the view exists, the location is only remembered for ViewDidLoad. Afterwards the
        /// map focuses on it, and one second later it is released back to free scrolling.
        /// </summary>
        public void ScrollToLocation(LocationInfo location, bool animated)
        {
            if (View == null)
            {
                LocationToShowWhenLoaded = location;
                return;
            }
            
            FocusOnLocation(location, animated);
            CoEx.WaitAndCallback(this, 1.0f, FreeScrollMap);
        }

        public void FreeScrollMap()
        {
            MapScreen.FreeScrollMap();
        }

        /// <summary>
        /// Switches the map to its general view and plays the view's zoom-out animation alongside
        /// it.
        /// </summary>
        public void ShowGeneralMap()
        {
            var view = GetView<WorldTourMenuUIView>();

            MapScreen.ShowGeneralMap();

            view.PlayZoomOutAnimation();
        }

        public void PlayTransitionToLocationGame(Action onComplete)
        {
            MapScreen.PlayGoToShow(onComplete);
        }
        
        /// <summary>
        /// Every touch and back-button handler checks this flag, so turning it off freezes map
        /// interaction without unsubscribing anything.
        /// </summary>
        public void SetUserInputEnabled(bool inputEnabled)
        {
            UserInputEnabled = inputEnabled;
        }

        /// <summary>
        /// Updates only the cached completion count for that location from the stats service, then
        /// calls onComplete synchronously. No map animation runs here.
        /// </summary>
        public void CompleteLocation(LocationInfo location, CollectibleCollection collection, Action onComplete)
        {
            CompletionCounts[location.Location.Key] = Singleton<UserStatsService>.Instance.DeviceUserDtoStats.GetStat(WheelStats.RedeemCollectionFor(location.Location.Key));

            CoEx.SafeCall(onComplete);
        }

        public void OpenCollectiblesScreen(LocationInfo locationInfo, Action onTransitionComplete)
        {
            NavigationFooterVC.OpenCollectiblesScreen(onTransitionComplete, locationInfo);
        }

        private bool IsCollectiblesScreenOpen => Singleton<RewardService>.Instance.IsCollectiblesScreenActive;

        public void CloseCollectiblesScreen(Action onComplete)
        {
            NavigationFooterVC.CloseCollectiblesScreen(onComplete);
        }

        /// <summary>
        /// Marks rewards as active before hiding the navigation, so later show requests are refused
        /// until RewardSummaryCompleted.
        /// </summary>
        public void RewardSummaryStarted()
        {
            ShowRewardsActive = true;
            SetNavigationVisible(false);
        }

        /// <summary>
        /// Runs on the shared CoEx runner rather than on this component, and onComplete fires after
        /// the full level-up sequence.
        /// </summary>
        public void RewardLevelUpSequenceCompleted(LevelUpInfo levelUpInfo, Action onComplete)
        {
            CoEx.Instance.StartCoroutine(Co_LevelUp(levelUpInfo, onComplete));
        }

        public void RewardSummaryCompleted()
        {
            ShowRewardsActive = false;
            // The flag must be cleared first, because SetNavigationVisible refuses to show
            // anything while rewards are active.
            SetNavigationVisible(true);

            // Gives a toast that was blocked during the summary another chance now that
            // ShowRewardsActive is false.
            CheckAchievementToast();

            // The header is only restored when the collectibles screen is not covering the menu
            // and onboarding has passed the LocalPlayer block.
            if(!IsCollectiblesScreenOpen && Singleton<TutorialService>.Instance.HasCompletedPrompt((TutorialPrompt)TutorialBlocks.LocalPlayer))
            {
                RequestHeaderState(new NavigationHeaderStateRequest(HeaderConfig.WorldTourMenu()));
            }
        }

        public Transform GetTutorialTarget(TutorialPrompt tutorialPrompt)
        {
            return ButtonsPanelVC.GetTutorialTarget(tutorialPrompt);
        }

        public Transform GetWorldTourMenuPanelButtonTransform(WorldTourMenuPanelButtonType buttonType)
        {
            return ButtonsPanelVC.GetButtonTransform(buttonType);
        }

        #region View Controller Lifecycle

        /// <summary>
        /// Builds the child controllers and the 3D map in a fixed order. Locations must already be
        /// filled by Init, CompletionCounts must exist before the map asks for location data, and
        /// the deferred location is applied last.
        /// </summary>
        protected override void ViewDidLoad()
        {
            WoFDebug.Log("WTMUIVC: ViewDidLoad");

            ResizeChildren = true;

            WorldTourMenuUIView view = GetView<WorldTourMenuUIView>();
            
            Singleton<LocationAssetHelper>.Instance.LoadCommonAssets(null, true);

            // Removed again in ViewWillDisappear. A reload clears and rebuilds the map locations
            // through ManifestReloadedEventHandler.
            Singleton<AssetBundleManager>.Instance.CollectionManager.ManifestReloadedEvent += ManifestReloadedEventHandler;

            view.SkipIntro = SkipIntro;

            ButtonsPanelVC = this.InstantiateChildUiViewController<WorldTourMenuPanelViewController>(view.ButtonsPanelSpawnContainer, false);
            // The panel gets its spawn container and the configured button order before anything
            // asks it for tutorial targets or button transforms.
            ButtonsPanelVC.Init(view.ButtonsPanelSpawnContainer, GameConfigurations.WorldTourButtonsPanel.ButtonsOrder);

            NavigationFooterVC = this.InstantiateChildUiViewController<NavigationFooterViewController>(view.NavigationFooterSpawnContainer, false);

            // This may leave AchievementToastVC null when toasts are disabled or the player's
            // level is below the unlock level. Later code checks for null.
            CreateAchievementToastVC();

            NavigationFooterVC.NavigationFooterDidBecomeVisible += NavigationFooterDidBecomeVisibleHandler;

            // This will only happen if the manifest update fails AND it erases files
            WoFDebug.Assert(Locations.Count > 0, "Cannot load Location Detail VC because there are no locations.");

            // Indexing the first element requires at least one location. The assertion above
            // reports the empty case.
            NavigationFooterVC.Init(Locations[0], FromShowEnd);
            // Created here, before UpdateCollectibleCollections fills it and before MapScreen.Init
            // triggers OnLocationNeedsInit, which reads it.
            CompletionCounts = new Dictionary<LocationKey, long>();

            UpdateCollectibleCollections();

            // Unity names instantiated prefab copies with a "(Clone)" suffix. The lookup checks
            // that no map from an earlier showing is still in the scene before a new one is made.
            string cloneName = view.Map3DViewPrefab.name + "(Clone)";
            GameObject leftoverClone = GameObject.Find(cloneName);
            WoFDebug.Assert(leftoverClone == null, "What seems to be a rogue copy of the World Tour 3D map was found in scene. This should never happen.");

            // Because we move this element to the MapRoot through the MapScreen, we need to stop the tracks manually here.
            Singleton<AudioManager>.Instance.StopAllMusic();
            
            WoFDebug.Assert(MapScreen == null, "MapScreen is not null - in case you're guessing, it should be.");
            // The map is created here and destroyed in ViewDidDisappear. The assertion above
            // expects no map to exist from before.
            MapScreen = view.Map3DViewPrefab.InstantiateThis<WorldTourMenuMapScreen>();
            WoFDebug.Assert(MapScreen != null, "WorldTourMenuMapScreen is null after instantiation");

            // The map reports location-detail dismissal and avatar taps back through these
            // handlers.
            MapScreen.LocationDetailDismissed += MapScreenLocationDetailDismissedHandler;
            MapScreen.PlayerAvatarTapped += PlayerAvatarTappedHandler;

            // A location requested before the view loaded is focused now without animation, then
            // cleared so it is not applied again.
            RefreshMapScreen(LocationToShowWhenLoaded);
            LocationToShowWhenLoaded = null;
        }

        /// <summary>
        /// Hooks up touch input and domain events, then starts either the intro or the music
        /// directly. PlayIntro receives PlayMenuMusic as its completion callback, so music starts
        /// after the intro.
        /// </summary>
        protected override void ViewWillAppear()
        {
            WoFDebug.Log("WTMUIVC: ViewWillAppear");

            WorldTourMenuUIView view = GetView<WorldTourMenuUIView>();

            view.TouchAreaPressEvent += TouchAreaPressEventHandler;
            view.TouchAreaDragEvent += TouchAreaDragEventHandler;
            view.TouchAreaReleaseEvent += TouchAreaReleaseEventHandler;
            view.TouchAreaTapEvent += TouchAreaTapEventHandler;

            DomainEvents.RegisterDomainEventHandler(this);

            if(SkipIntro == false)
            {
                MapScreen.PlayIntro(PlayMenuMusic);
            }
            else
            {
                PlayMenuMusic();
            }

            // Hands the map's camera to the UI service. ViewWillDisappear removes it while
            // MapScreen still exists.
            Singleton<UIService>.Instance.SetWorldSpaceCamera(MapScreen.SceneCamera);

            bool tutorialCompletedOnboarding = Singleton<TutorialService>.Instance.HasCompletedPrompt((TutorialPrompt)TutorialBlocks.EndFTUE); 
            // Navigation starts visible, without animation, only once the EndFTUE block is
            // complete. SetNavigationVisible can still refuse to show it.
            SetNavigationVisible(tutorialCompletedOnboarding, animated: false);
        }

        public void PlayMenuMusic()
        {
            Singleton<AudioManager>.Instance.PlayMusic(AudioClipName.Tracks.MapAmbient);
        }

        public void StopMenuMusic()
        {
            Singleton<AudioManager>.Instance.StopMusic(AudioClipName.Tracks.MapAmbient);
        }

        /// <summary>
        /// Subscribes the back button only once the view has appeared. The matching unsubscribe is
        /// in ViewWillDisappear.
        /// </summary>
        protected override void ViewDidAppear()
        {
            WoFDebug.Log("WTMUIVC: ViewDidAppear");

            WorldTourMenuUIView view = GetView<WorldTourMenuUIView>();
            view.BackButtonPressed += BackButtonPressedHandler;

            // Returning from a show skips the social, puzzle and achievement refresh requests.
            if (!FromShowEnd)
            {
                FooterUpdateServerCalls();
            }

            SetupUI();

            Singleton<LeanplumService>.Instance.Track("MapShown");
        }

        /// <summary>
        /// Before the LocalPlayer block is done, and when no destination activity is being forced,
        /// this completes the idle-arrow prompt. Otherwise, unless returning from a show, it checks
        /// whether the achievement toast should appear.
        /// </summary>
        private void SetupUI()
        {
            if (!Singleton<TutorialService>.Instance.HasCompletedPrompt((TutorialPrompt)TutorialBlocks.LocalPlayer) && !Singleton<TutorialService>.Instance.ForcingDestinationActivity)
            {
                Singleton<TutorialService>.Instance.CompletePrompt((TutorialPrompt)TutorialBlocks.PlayerIdleArrow);
            }
            else if (!FromShowEnd)
            {
                CheckAchievementToast();
            }
        }
        /// <summary>
        /// Pushes the cached social challenge state through its handler only on a non-fresh launch.
        /// It then requests the puzzle playlist and social data, and one second later refreshes
        /// achievements so the toast can be checked.
        /// </summary>
        public void FooterUpdateServerCalls()
        {
            //Deferring SCM load
            if (!FreshLaunch)
            {
                // Feeds the currently cached game list state through the same Handle method the
                // domain event uses.
                Handle(new SocialChallengeGameListStateModelUpdatedEvent(Singleton<SocialChallengeGamesService>.Instance.GetCurrentState()));
            }

            Singleton<PuzzleShareService>.Instance.GetPuzzlePlayList();
            Singleton<SocialChallengeGamesService>.Instance.RefreshData();

            // Wait to request achievement updates until all pack-level data is up to date
            CoEx.WaitAndCallback(this, 1, () =>
            {
                Singleton<AchievementService>.Instance.UpdateAchievements(error =>
                {
                    // On error nothing is marked as updated, so the achievement toast stays
                    // blocked until a later call succeeds.
                    if (error != null)
                    {
                        WoFDebug.LogErrorFormatted("Update Achievements Error: {0}", error);
                        return;
                    }

                    if (AchievementToastVC != null)
                    {
                        AchievementToastVC.CreateEntryViews();
                    }

                    // Opens the IsAchievementDataUpdated gate in CheckAchievementToast.
                    IsAchievementDataUpdated = true;

                    if (AchievementToastVC == null)
                    {
                        return;
                    }

                    AchievementToastVC.CreateEntryViews();

                    // The callback can arrive after the menu has been hidden or unloaded. The
                    // toast check only runs while the view exists and is visible.
                    if (View == null || !IsViewVisible)
                    {
                        return;
                    }

                    CheckAchievementToast();
                });
            });
        }

        /// <summary>
        /// Creates the toast controller once, and only when toasts are enabled and the player's
        /// level is at least the unlock level. For example, with an unlock level of 5 and a player
        /// at level 4, no controller is made and CheckAchievementToast does nothing.
        /// </summary>
        private void CreateAchievementToastVC()
        {
            if (GameConfigurations.Achievements.ToastEnabled == false) return;
            if (Singleton<AchievementService>.Instance.AchievementData.Level < GameConfigurations.Achievements.ToastUnlockLevel) return;

            var view = GetView<WorldTourMenuUIView>();

            if (AchievementToastVC == null)
            {
                AchievementToastVC = this.InstantiateChildUiViewController<AchievementToastViewController>(view.AchievementsToastSpawnContainer, false);
                AchievementToastVC.ResetTransforms();
                // When the toast is dismissed, AchievementsToastShouldCloseHandler hides it and
                // restores the navigation.
                AchievementToastVC.ViewDismissed += AchievementsToastShouldCloseHandler;
            }
        }
        
        /// <summary>
        /// The toast shows only when every gate passes. The toast controller must exist and be
        /// hidden, new daily achievements must be completed, rewards must be inactive, the
        /// collectibles screen must be closed, achievement data must be fresh, user input must be
        /// enabled and the menu must be ready for toasts.
        /// </summary>
        private void CheckAchievementToast()
        {
            if (AchievementToastVC != null && AchievementToastVC.IsViewVisible == false && ShouldDisplayAchievementToast && ShowRewardsActive == false)
            {
                if(IsCollectiblesScreenOpen == true)
                {
                    return;
                }

                if(IsAchievementDataUpdated == false)
                {
                    return;
                }

                if(UserInputEnabled == false)
                {
                    return;
                }

                //Check IsWorldTourMenuReadyToShowToast because the prompt might not have been skiped once data is ready
                if(IsWorldTourMenuReadyToShowToast == false)
                {
                    return;
                }

                // Navigation is hidden first and the toast is shown in its completion callback. A
                // hide request always reaches that callback, even when the footer or panel is
                // missing.
                SetNavigationVisible(false, true, () => AchievementToastVC.SetViewIsVisible(true, true));
            }
        }

        /// <summary>
        /// Reverses the subscriptions made in ViewDidLoad, ViewWillAppear and ViewDidAppear.
        /// MapScreen must still exist here for the camera removal.
        /// </summary>
        protected override void ViewWillDisappear()
        {
            WoFDebug.Log("WTMUIVC: ViewWillDisappear");

            WorldTourMenuUIView view = GetView<WorldTourMenuUIView>();

            view.BackButtonPressed -= BackButtonPressedHandler;
            view.TouchAreaDragEvent -= TouchAreaDragEventHandler;
            view.TouchAreaReleaseEvent -= TouchAreaReleaseEventHandler;
            view.TouchAreaTapEvent -= TouchAreaTapEventHandler;
            view.TouchAreaPressEvent -= TouchAreaPressEventHandler;
            
            if (NavigationFooterVC != null)
            {
                NavigationFooterVC.NavigationFooterDidBecomeVisible -= NavigationFooterDidBecomeVisibleHandler;
            }

            Singleton<AssetBundleManager>.Instance.CollectionManager.ManifestReloadedEvent -= ManifestReloadedEventHandler;
            // MapScreen is only destroyed later, in ViewDidDisappear, so its camera is still
            // available to remove.
            Singleton<UIService>.Instance.RemoveWorldSpaceCamera(MapScreen.SceneCamera);

            DomainEvents.UnregisterDomainEventHandler(this);
        }

        protected override void ViewDidDisappear()
        {
            WoFDebug.Log("WTMUIVC: ViewDidDisappear");

            // Unity's null checks also treat destroyed objects as null. Clearing the field lets
            // the next ViewDidLoad assertion find MapScreen empty.
            if (MapScreen != null && MapScreen.gameObject != null)
            {
                Destroy(MapScreen.gameObject);
                MapScreen = null;
            }

            StopMenuMusic();
        }

        #endregion

        #region Menu Events

        /// <summary>
        /// Reloads the location list and the cached level from the inventory manager and the
        /// achievement service. Nothing on screen changes until RefreshMapScreen runs.
        /// </summary>
        private void InitFromLocalData()
        {
            Locations = Singleton<InventoryManager>.Instance.GetAvailableLocations(true);
            PlayerLevel = Singleton<AchievementService>.Instance.AchievementData.Level;
        }

        // Optionally indicate which location we want to show
        private void RefreshMapScreen(LocationInfo focusOnLocation = null)
        {
            // Map input is enabled only after the LocalPlayer tutorial block. This is set before
            // the view check, so it applies even when the view is not loaded yet.
            SetUserInputEnabled(Singleton<TutorialService>.Instance.HasCompletedPrompt((TutorialPrompt)TutorialBlocks.LocalPlayer));

            WorldTourMenuUIView view = GetView<WorldTourMenuUIView>();
            // Without a loaded view there is no map to update. Refresh before load therefore only
            // updates the data fields.
            if (view == null)
            {
                return;
            }

            // Set up initial map data
            MapScreen.Init(Locations, OnLocationNeedsInit);
            // Places the local avatar and activates locations and level nodes up to the cached
            // level.
            SetLocalPlayerLevel(PlayerLevel);

            RefreshFriendsAndSuggested();

            // With a loaded view, this focuses on the location at once and schedules the return to
            // free scrolling a second later.
            if (focusOnLocation != null)
            {
                ScrollToLocation(focusOnLocation, false);
            }

            MapScreen.UpdateLocations(true);
        }

        /// <summary>
        /// Friend avatars only appear once the tutorial's AfterSecondShow flag is set. Both avatar
        /// modes are cleared before re-adding, so repeated refreshes do not duplicate pins.
        /// </summary>
        private void RefreshFriendsAndSuggested()
        {
            if (ShouldDisplayFriends)
            {
                MapScreen.CleanupFriendPlayers(AvatarMode.SuggestedFriend);
                MapScreen.CleanupFriendPlayers(AvatarMode.Friend);

                SetFriendsInMap(Singleton<FriendsService>.Instance.Friends.ToBasePlayers(), AvatarMode.Friend);
                SetFriendsInMap(Singleton<FriendsService>.Instance.SuggestedFriends.ToBasePlayers(), AvatarMode.SuggestedFriend);
            }
        }

        /// <summary>
        /// Like RefreshFriendsAndSuggested, but it leaves friend avatars in place and rebuilds only
        /// the suggested ones.
        /// </summary>
        private void RefreshSuggestedFriends()
        {
            if (ShouldDisplayFriends)
            {
                MapScreen.CleanupFriendPlayers(AvatarMode.SuggestedFriend);
                SetFriendsInMap(Singleton<FriendsService>.Instance.SuggestedFriends.ToBasePlayers(), AvatarMode.SuggestedFriend);
            }
        }

        /// <summary>
        /// Matches by location key rather than by reference, so a fresh LocationInfo for the same
        /// location is found. It returns null when no key matches.
        /// </summary>
        private int? GetLocationIndex(LocationInfo location)
        {
            for(int i = 0; i < Locations.Count; i++)
            {
                if(Locations[i].Location.Key == location.Location.Key)
                {
                    return i;
                }
            }

            return default(int?);
        }

        /// <summary>
        /// Null locations and keys not in Locations are logged and ignored. Otherwise the matching
        /// list entry is replaced and the map focuses on its index.
        /// </summary>
        private void FocusOnLocation(LocationInfo location, bool animated = true)
        {
            if (location == null)
            {
                WoFDebug.LogError("Failed to scroll to location, Location is null.");
                return;
            }

            int? locationIndex = GetLocationIndex(location);
            if (!locationIndex.HasValue)
            {
                WoFDebug.LogError("Failed to scroll to location " + location.Location.Name + ". Location key match not found.");
                return;
            }

            // Stores the caller's LocationInfo in place of the old entry with the same key, so
            // later reads use the passed data.
            Locations[locationIndex.Value] = location;
            MapScreen.FocusOnLocation(locationIndex.Value, animated);
        }

        /// <summary>
        /// Refreshes the completion count for every current location from the device user's stats,
        /// overwriting earlier values for the same key.
        /// </summary>
        private void UpdateCollectibleCollections()
        {
            foreach(LocationInfo location in Locations)
            {
                LocationKey key = location.Location.Key;

                CompletionCounts[key] = Singleton<UserStatsService>.Instance.DeviceUserDtoStats.GetStat(WheelStats.RedeemCollectionFor(key));
            }
        }

        /// <summary>
        /// Called back by MapScreen.Init for each location. A location is locked when its index is
        /// past the player's location. For example, if the player's level maps to index 2, then
        /// index 3 is locked and index 2 is not.
        /// </summary>
        private void OnLocationNeedsInit(int locationIndex, bool initializingMap)
        {
            LocationKey key = Locations[locationIndex].Location.Key;
            
            bool isLocked = GetLocationForLevel(PlayerLevel) < locationIndex;
            
            // A key with no count yet passes 0, the default for long.
            MapScreen.InitLocation(locationIndex, Locations[locationIndex], CompletionCounts.GetValueOrDefault(key), isLocked, initializingMap);
        }

        /// <summary>
        /// Steps the avatar one level at a time and waits for each step's callback before the next.
        /// Going from level 4 to 7 runs levels 5, 6 and 7; if newLevel is not above oldLevel,
        /// nothing runs.
        /// </summary>
        private IEnumerator Co_AnimatePlayerNewLevel(int newLevel, int oldLevel)
        {
            for(int level = oldLevel + 1; level <= newLevel; level++)
            {
                yield return CoEx.YieldForCallback<int>(this, SetLocalPlayerLevel, level);
            }
        }

        /// <summary>
        /// Re-reads the level from the achievement service and repositions the local avatar.
        /// Without achievement data it does nothing and never calls playerAnimationComplete.
        /// </summary>
        internal void RefreshLocalPlayerOnWorldTourMap(Action playerAnimationComplete = null)
        {
            AchievementResponse achievementResponse = Singleton<AchievementService>.Instance.AchievementData;
            if(achievementResponse != null)
            {
                PlayerLevel = achievementResponse.Level;
                SetLocalPlayerLevel(PlayerLevel, playerAnimationComplete);
            }
        }

        private void SetLocalPlayerLevel(int playerLevel, Action playerAnimationComplete = null)
        {
            int locForPlayer = GetLocationForLevel(playerLevel);
            // Activates map locations and level nodes up to the player's location and the node
            // within it before the avatar is placed.
            MapScreen.ActivateLocationsAndLevelNodesUpToCurrent(locForPlayer, GetRelativeLevelNode(locForPlayer, playerLevel));

            // A cached local profile is used directly. Without one, the profile is fetched from
            // the server and placed asynchronously.
            if(Singleton<PlayerProfileService>.Instance.LocalPlayerProfile != null)
            {
                WoFDebug.Log(">>>> WorldTourMap: using cached player profile: level " + playerLevel);
                
                // Use what player profile service knows for local player instead of reloading
                SetPlayerInMap(Singleton<PlayerProfileService>.Instance.LocalPlayerProfile.Player, 
                    AvatarMode.LocalPlayer,
                    playerLevel, 
                    playerAnimationComplete);
            }
            else 
            {            
                LoadProfileForPlayer(Singleton<UserService>.Instance.DeviceUserDtoId, 
                    AvatarMode.LocalPlayer, 
                    playerLevel, 
                    playerAnimationComplete);
            }
        }

        /// <summary>
        /// Returns the player's node offset inside the location's level range, clamped to that
        /// range. For a range of 10–19, level 14 gives 4, level 25 clamps to 9 and level 8 clamps
        /// to 0.
        /// </summary>
        private int GetRelativeLevelNode(int locForPlayer, int playerLevel)
        {
            Location loc = Locations[locForPlayer].Location;
            int relativeLevel = playerLevel - loc.LevelRangeStart;
            return Mathf.Clamp(relativeLevel, 0, loc.LevelRangeEnd - loc.LevelRangeStart);
        }

        /// <summary>
        /// Places an avatar using an explicit level if given, otherwise the player's own level.
        /// onComplete is always called: by the map for the local player, at once for friends, and
        /// at once when there is no map.
        /// </summary>
        private void SetPlayerInMap(BasePlayer player,
            AvatarMode avatarMode,
            int? playerLevel = null,
            Action onComplete = null)
        {
            int playerLevelToUse = playerLevel.HasValue ? playerLevel.Value : player.Level;
            int locForPlayer = GetLocationForLevel(playerLevelToUse);

            if(MapScreen != null)
            {
                int levelNodeForPlayer = GetRelativeLevelNode(locForPlayer, playerLevelToUse);
            
                if(avatarMode.IsLocalPlayer())
                {
                    MapScreen.SetLocalPlayer(player, playerLevelToUse, locForPlayer, levelNodeForPlayer, NewUnlockedVanityFramesCount, onComplete);
                }
                else
                {
                    MapScreen.SetFriendPlayer(player, locForPlayer, levelNodeForPlayer, avatarMode);
                    CoEx.SafeCall(onComplete);
                }
            }
            else
            {
                CoEx.SafeCall(onComplete);
            }
        }

        /// <summary>
        /// Returns the index of the first location whose inclusive level range contains the level.
        /// Levels outside every range return the last index. With ranges 1–9 and 10–19, level 25
        /// gives 1, and so does level 0. An empty list gives -1.
        /// </summary>
        private int GetLocationForLevel(int level)
        {
            for(int i = 0; i < Locations.Count; i++)
            {
                LocationInfo location = Locations[i];
                if(location.Location.LevelRangeStart <= level && level <= location.Location.LevelRangeEnd)
                {
                    return i;
                }
            }

            return Locations.Count - 1;
        }

        /// <summary>
        /// Fetches a profile asynchronously. On error it logs, shows the generic network alert and
        /// still calls onComplete, so a waiting level animation is not left hanging.
        /// </summary>
        private void LoadProfileForPlayer(int userid, 
            AvatarMode avatarMode, 
            int? playerLevel = null,
            Action onComplete = null)
        {
            Singleton<PlayerProfileService>.Instance.GetPlayerProfile(userid, (GetPlayerProfileResponse response, Error error) =>
            {
                if (error == null)
                {
                    Player player = response.Player;
                    SetPlayerInMap(player, avatarMode, playerLevel, onComplete);
                }
                else
                {
                    WoFDebug.LogError(error.Message);
                    Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
                    CoEx.SafeCall(onComplete);
                }
            });
        }

        /// <summary>
        /// A null list and null entries are skipped. Each friend is placed at their own level with
        /// no completion callback.
        /// </summary>
        private void SetFriendsInMap(List<BasePlayer> friends, AvatarMode friendAvatarMode)
        {
            if (friends == null) return;

            foreach (var player in friends)
            {
                if (player != null)
                {
                    SetPlayerInMap(player, friendAvatarMode, player.Level);
                }
            }
        }

        /// <summary>
        /// Shows or hides the footer and buttons panel together, then calls onComplete once both
        /// have finished. Show requests are refused, with onComplete called at once, while the
        /// achievement toast is visible, the collectibles screen is open or rewards are active. Any
        /// request is refused if either child is missing.
        /// </summary>
        private void SetNavigationVisible(bool show, bool animated = true, Action onComplete = null)
        {
            if(NavigationFooterVC == null || ButtonsPanelVC == null ||
                (show && AchievementToastVC != null && AchievementToastVC.IsViewVisible) ||
                (show && IsCollectiblesScreenOpen) ||
                (show && ShowRewardsActive))
            {
                CoEx.SafeCall(onComplete);
                return;
            }

            //Hide footer only when show is true because user is probably watching ResultsScreen
            if(ShouldDisplayRematchToast)
            {
                // Turns any show request into a hide while the rematch toast flag is set, so both
                // footer and panel stay hidden.
                show = false;
            }

            // Each AddCallback hands out one completion slot. SetReady runs the final action after
            // every slot has fired.
            CoEx.CallbackCollector callbackCollector = new CoEx.CallbackCollector();

            NavigationFooterVC.SetViewIsVisible(show, animated, callbackCollector.AddCallback());

            bool tutorialCompletedOnboarding = Singleton<TutorialService>.Instance.HasCompletedPrompt((TutorialPrompt)TutorialBlocks.LocalPlayer);
            // The buttons panel only appears after the LocalPlayer tutorial block. The footer
            // follows the request regardless of the tutorial.
            if(show && tutorialCompletedOnboarding)
            {
                ButtonsPanelVC.SetViewIsVisible(true, animated, callbackCollector.AddCallback());
            }
            else
            {
                ButtonsPanelVC.SetViewIsVisible(false, animated, callbackCollector.AddCallback());
            }

            callbackCollector.SetReady(() => CoEx.SafeCall(onComplete));
        }

        /// <summary>
        /// Animates the map from the cached level to the service's current level. It refocuses the
        /// old location if needed, walks the avatar up to the level before the next gate, completes
        /// and unlocks a newly reached location, walks the remaining levels, and then completes the
        /// EndFTUE prompt.
        /// </summary>
        private IEnumerator Co_LevelUp(LevelUpInfo levelUpInfo = null, Action onComplete = null)
        {
            int? oldLevel = levelUpInfo?.OldLevel;
            // The old location must be computed from the cached PlayerLevel before it is
            // overwritten on the next lines.
            int oldLocation = GetLocationForLevel(PlayerLevel);
            int newLocation = GetLocationForLevel(Singleton<AchievementService>.Instance.AchievementData.Level);

            PlayerLevel = Singleton<AchievementService>.Instance.AchievementData.Level;
            // The walk starts from the reported old level when one is given. Without LevelUpInfo
            // it starts at the new level, so the final walk has no steps.
            int playerLevelNode = (oldLevel != null) ? oldLevel.Value : PlayerLevel;

            if(levelUpInfo != null)
            {
                // Only an actual level-up on a map focused elsewhere triggers refocusing on the
                // old location, followed by a one-second pause.
                if(MapScreen.GetCurrentlySelectedLocation() != oldLocation)
                {
                    if (levelUpInfo.LeveledUp)
                    {
                        MapScreen.FocusOnLocation(oldLocation, true);
                        yield return new WaitForSeconds(1.0f);
                    }
                }
            }

            // animate to next level gate
            int? nextLevelGate = Singleton<AchievementService>.Instance.GetNextLevelGate(playerLevelNode);
            if(nextLevelGate != null)
            {
                // Walks up to the level just below the next gate only if the player is now past
                // it. From node 4 with gate 6 and level 8, it walks to level 5 and sets the node
                // to 5; the final walk then covers levels 6 to 8.
                if(nextLevelGate - 1 < PlayerLevel)
                {
                    yield return StartCoroutine(Co_AnimatePlayerNewLevel(nextLevelGate.Value - 1, playerLevelNode));
                    playerLevelNode = nextLevelGate.Value - 1;
                }
            }

            // Unlocking happens only when the new level maps to a later location index than the
            // old one.
            bool unlockNewLocation = newLocation > oldLocation;
            if(unlockNewLocation)
            {            
                SetNavigationVisible(false);

                yield return new WaitForSeconds(1.0f);

                // Focus on the newly unlocked location
                if(MapScreen != null)
                {
                    MapScreen.FocusOnLocation(newLocation, true);
                    // Waits for the location-completion animation, which runs on the shared CoEx
                    // runner, before the unlock step.
                    yield return CoEx.Instance.StartCoroutine(Co_CompleteLocation(newLocation));
                }

                yield return new WaitForSeconds(1.0f);

                if(MapScreen != null)
                {
                    // Reads the completion count through the indexer, which needs the new
                    // location's key to be in CompletionCounts. The map returns to free scrolling
                    // when the unlock finishes.
                    MapScreen.UnlockLocation(newLocation, Locations[newLocation], CompletionCounts[Locations[newLocation].Location.Key], () =>
                    {
                        MapScreen.FreeScrollMap();
                    });
                }
            }

            // animate to new location (will already be there)
            yield return StartCoroutine(Co_AnimatePlayerNewLevel(PlayerLevel, playerLevelNode));

            // Restores the navigation only when this coroutine hid it for the unlock.
            if (unlockNewLocation)
            {
                SetNavigationVisible(true);
            }

            // Completes the EndFTUE prompt every time the coroutine finishes, including runs with
            // no level change.
            Singleton<TutorialService>.Instance.CompletePrompt((TutorialPrompt)TutorialBlocks.EndFTUE);
            CoEx.SafeCall(onComplete);
        }
        
        /// <summary>
        /// Focuses on the location. If its asset bundle is not available, the coroutine ends right
        /// away and no completion animation runs.
        /// </summary>
        private IEnumerator Co_CompleteLocation(int location)
        {
            MapScreen.FocusOnLocation(location, true);
            bool complete = false;

            if (Singleton<LocationAssetHelper>.Instance.IsBundleForLocationAvailable(Locations[location].Location))
            {
                MapScreen.CompleteLocation(location, Locations[location], CompletionCounts[Locations[location].Location.Key],
                () =>
                {
                    MapScreen.FreeScrollMap();
                    complete = true;
                });

                // Polls once per frame until the map's completion callback sets the flag.
                while (!complete)
                {
                    yield return null;
                }
           }

        }

        #endregion /* MenuEvents */

        #region Button Events

        /// <summary>
        /// Forwards a press to the map only while input is enabled. The tooltip is hidden and the
        /// idle prompt completed regardless of that flag.
        /// </summary>
        private void TouchAreaPressEventHandler(object sender, EventArgs eventArgs)
        {
            if(UserInputEnabled)
            {
                MapScreen.Press();
            }

            if(ButtonsPanelVC != null)
            {
                ButtonsPanelVC.HideTooltip();
            }

            // After the second show, any press on the map hides the idle-arrow prompt and
            // completes the PlayerIdle prompt.
            if(Singleton<TutorialService>.Instance.AfterSecondShow)
            {
                Singleton<TutorialService>.Instance.HidePrompt("Tut_PlayerIdleArrow");
                Singleton<TutorialService>.Instance.CompletePrompt(TutorialPrompt.PlayerIdle);
            }
        }

        private void TouchAreaTapEventHandler(object sender, EventArgs eventArgs)
        {
            if(UserInputEnabled)
            {
                MapScreen.Tap();
            }
        }

        private void TouchAreaReleaseEventHandler(object sender, EventArgs eventArgs)
        {
            if(UserInputEnabled)
            {
                MapScreen.StopDrag();
            }
        }

        /// <summary>
        /// Friend pins are contracted before dragging starts, so expanded pins are closed during a
        /// drag.
        /// </summary>
        private void TouchAreaDragEventHandler(object sender, EventArgs eventArgs)
        {
            if(UserInputEnabled)
            {
                MapScreen.ContractAllFriendPlayerPins();
                MapScreen.StartDrag();
            }
        }

        private void ClaimWorldTourMenuControl()
        {
            DomainEvents.Raise(new UserClaimedWorldTourMenuControlEvent());
        }

        /// <summary>
        /// Claims menu control first, then opens the tapped player's profile. Challenges are
        /// allowed only for the local player and suggested friends, not for regular friends.
        /// </summary>
        private void PlayerAvatarTappedHandler(object sender, WorldTourMenuPlayerAvatarTappedEventArgs args)
        {
            ClaimWorldTourMenuControl();

            bool allowsChallenges = args.AvatarMode == AvatarMode.LocalPlayer ||
                                    args.AvatarMode == AvatarMode.SuggestedFriend;
            Singleton<PlayerProfileManager>.Instance.OpenPlayerProfile(args.PlayerId, Components.Analytics.AnalyticModels.PlayerProfileInfo.OpenContext.MainMenu, allowsChallenges);
        }

        /// <summary>
        /// After an asset manifest reload, the map's locations are cleared and rebuilt from the
        /// current Locations. This does nothing once the map is gone.
        /// </summary>
        private void ManifestReloadedEventHandler(object sender, EventArgs eventArgs)
        {
            if(MapScreen != null)
            {
                MapScreen.CleanLocations();
                RefreshMapScreen();
            }
        }

        public void Handle(FriendsListUpdatedEvent evt)
        {
            RefreshFriendsAndSuggested();
        }

        public void Handle(SuggestedFriendsListUpdatedEvent evt)
        {
            RefreshSuggestedFriends();
        }

        /// <summary>
        /// The quit prompt only appears while map input is enabled, so the back button does nothing
        /// during tutorial lock-outs.
        /// </summary>
        private void BackButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            if(UserInputEnabled)
            {
                Singleton<UIService>.Instance.PromptQuitGame();
            }
        }

        private void MapScreenLocationDetailDismissedHandler(object sender, EventArgs eventArgs)
        {
            if(LeaveLocationDetail != null)
            {
                LeaveLocationDetail(this, null);
            }
        }

        /// <summary>
        /// willShow true hides the navigation without animation. willShow false clears the rematch
        /// flag, whose setter already reapplies visibility without animation, then shows the
        /// navigation with animation. This method never sets the flag to true.
        /// </summary>
        public void RematchToastWillShow(bool willShow)
        {
            if(!willShow)
            {
                ShouldDisplayRematchToast = false;
            }
            SetNavigationVisible(!willShow, !willShow);
        }

        /// <summary>
        /// Hides the toast with animation and restores the navigation only after the hide finishes,
        /// because SetNavigationVisible refuses to show while the toast is visible.
        /// </summary>
        private void AchievementsToastShouldCloseHandler()
        {
            AchievementToastVC.SetViewIsVisible(false, true,
                () => SetNavigationVisible(true));
        }
            
        private void NavigationFooterDidBecomeVisibleHandler(object sender, EventArgs args)
        {
            this.NavigationFooterDidBecomeVisible.InvokeIfNotNull(this);
        }

        #endregion /* ButtonEvents */

        /// <summary>
        /// Runs every frame while registered. It syncs the footer with whichever location the map
        /// has selected and with the fade position toward the next location.
        /// </summary>
        public void Handle(UpdateEvent evt)
        {
            WoFDebug.Profiler.BeginSample("WorldTourMenuUIViewController.Handle(UpdateEvent)");

            WorldTourMenuUIView view = GetView<WorldTourMenuUIView>();
            if (view == null)
            {
                return;
            }

            // With no touches on screen, the drag is stopped, so a drag cannot outlast the
            // touches.
            if(Input.touchCount == 0)
            {
                MapScreen.StopDrag();
            }

            int locationIndex = MapScreen.GetCurrentlySelectedLocation();
            float currentLocationOffsetToThresholdFadeCurve = MapScreen.GetCurrentLocationOffsetToThresholdFadeCurve();

            // Clamps the selected index into the list range. For example, -1 becomes 0, and 5
            // becomes 3 when there are four locations.
            if(locationIndex < 0)
            {
                locationIndex = 0;
            }
            if (locationIndex > Locations.Count - 1)
            {
                locationIndex = Locations.Count - 1;
            }
            
            LocationInfo infoForLocationAtLocationIndex = Locations[locationIndex];

            WoFDebug.Profiler.BeginSample("WorldTourMenuUIViewController.Handle(UpdateEvent)::SetFooterVCLocationInfo");
            NavigationFooterVC.LocationInfo = infoForLocationAtLocationIndex;
            WoFDebug.Profiler.EndSample();
            WoFDebug.Profiler.BeginSample("WorldTourMenuUIViewController.Handle(UpdateEvent)::SetFooterVCFadePosition");
            NavigationFooterVC.LocationFadePosition = currentLocationOffsetToThresholdFadeCurve;
            WoFDebug.Profiler.EndSample();
            
            WoFDebug.Profiler.EndSample();
        }

        public void Handle(AchievementsUpdatedEvent evt)
        {

            //If player completed a show (when pass a level and claim the XP Summary)
            //Achievements are updated and we should*not* check console and show achievements as complete
            //RewardSummaryCompleted handle this automatically
            if(ShowRewardsActive == false)
            {
                LevelAchievementsUpdated();
            }
        }

        /// <summary>
        /// Starts Co_LevelUp without LevelUpInfo, so no old-location refocus happens. The unlock
        /// branch still runs if the new level maps to a later location.
        /// </summary>
        private void LevelAchievementsUpdated()
        {
            WorldTourMenuUIView view = GetView<WorldTourMenuUIView>();
            if (view == null)
            {
                return;
            }

            WoFDebug.Log(">>>>> achievements updated event received: user is level " + Singleton<AchievementService>.Instance.AchievementData.Level);

            CoEx.Instance.StartCoroutine(Co_LevelUp());
        }

        public void Handle(EntireInventoryUpdatedEvent evt)
        {
            WorldTourMenuUIView view = GetView<WorldTourMenuUIView>();
            if (view == null)
            {
                return;
            }

            // Recomputes every location's completion count after the whole inventory changes. This
            // only happens while the view exists.
            UpdateCollectibleCollections();
        }

        public void Handle(UserAvatarChangedEvent evt)
        {
            WorldTourMenuUIView view = GetView<WorldTourMenuUIView>();
            if (view == null)
            {
                return;
            }

            MapScreen.UpdateLocalPlayerAvatarTexture(evt.AvatarTexture);
        }

        public void Handle(SocialChallengeGameListStateModelUpdatedEvent evt)
        {
           
        }

        public void Handle(EquippedVanityItemsEvent evt)
        {
            WorldTourMenuUIView view = GetView<WorldTourMenuUIView>();
            if (view == null)
            {
                return;
            }

            MapScreen.UpdateLocalPlayerVanityItems(evt.EquippedVanityItems);
        }

        /// <summary>
        /// Restarting the ambient track when the app regains focus brings back music that stopped
        /// while it was in the background.
        /// </summary>
        public void Handle(ApplicationGainedFocusEvent evt)
        {
            StopMenuMusic();
            PlayMenuMusic();
        }

        public void Handle(ViewTransitionHitMidpointEvent evt)
        {
            if (ButtonsPanelVC != null)
            {
                ButtonsPanelVC.HideTooltip();
            }
        }

        /// <summary>
        /// When the collectibles screen opens, the map focuses on its location and the navigation
        /// hides. When it closes, free scrolling and the navigation come back unless rewards are
        /// still active.
        /// </summary>
        public void Handle(CollectibleScreenVisibilityChangedEvent evt)
        {
            if(evt.Visible)
            {
                FocusOnLocation(evt.Location);

                SetNavigationVisible(false);
            }
            else if(!ShowRewardsActive)
            {
                FreeScrollMap();
                
                SetNavigationVisible(true);
            }
        }
        
        public void Handle(XPSafetyValveAwardedEvent evt)
        {
            SetNavigationVisible(true);
        }

        #region Social Challenge

        /// <summary>
        /// Creates the social toast controller only once and wires its close and show-more events.
        /// </summary>
        private void CreateSocialChallengeToastVC()
        {
            WorldTourMenuUIView view = GetView<WorldTourMenuUIView>();

            if(SocialToastVC == null)
            {
                SocialToastVC = this.InstantiateChildUiViewController<SocialChallengeToastViewController>(view.SocialToastSpawnContainer, false);

                SocialToastVC.ResetTransforms();
                SocialToastVC.ToastShouldClose += ToastShouldCloseHandler;
                SocialToastVC.ToastShouldShowMore += ToastShouldShowMoreHandler;
            }
        }

        /// <summary>
        /// Decides through the callback whether the social challenge toast should show. The
        /// callback is called at most once, and not at all when the StartFTUE and EndFTUE blocks
        /// are incomplete or social challenges are disabled.
        /// </summary>
        private static void CheckDisplayToast(IEnumerable<TurnBasedGameListItem> gameListItems, bool freshLaunch, Action<bool> onShouldDisplayToast)
        {
            var tutorial = Singleton<TutorialService>.Instance;

            //Start FTUE and End FTUE
            if(tutorial.HasCompletedAll((TutorialPrompt)TutorialBlocks.StartFTUE, (TutorialPrompt)TutorialBlocks.EndFTUE) == false)
            {
                // Returns without calling onShouldDisplayToast, so the caller receives no answer
                // in this case.
                return;
            }
            
            if(GameConfigurations.SocialChallenge.Enabled == false)
            {
                return;
            }

            //When app starts (Not from already open in background)
            if(freshLaunch)
            {
                // Counts recent games where it is the device player's move. The count is only
                // checked after the whole list has been scanned.
                int count = 0;
                foreach (TurnBasedGameListItem listItem in gameListItems)
                {
                    //Auto played games are not supported in trail version but just in case 
                    if(listItem.LastTurnDate == null 
                        || listItem.DevicePlayerHasActionToPerform() == false 
                        || listItem.CurrentTurn == 1)
                    {
                        // Skips games with no last turn date, games without a pending action for
                        // the device player, and games still on turn 1.
                        continue;
                    }

                    // Uses a cutoff this many days in the past. With a value of 3, any qualifying
                    // game whose last turn is older than three days shows the toast at once.
                    DateTime cutoff = DateTime.UtcNow.AddDays(GameConfigurations.SocialChallenge.GameAgeToShowToast * -1);
                    if (cutoff > listItem.LastTurnDate)
                    {
                        //At least one game is old enough - do not check any further on the list
                        CoEx.SafeCall(onShouldDisplayToast, true);
                        return;
                    }

                    count++;
                }

                // If no game is old enough, enough recent actionable games also trigger the toast,
                // compared against the configured threshold.
                if(count >= GameConfigurations.SocialChallenge.TurnsToShowToast)
                {
                     CoEx.SafeCall(onShouldDisplayToast, true);
                     return;
                }
            }
            else
            {
                // On a non-fresh launch the toast is considered only when the player has no
                // tickets left.
                if(Singleton<InventoryService>.Instance.TicketQuantity == 0)
                {
                    foreach (TurnBasedGameListItem listItem in gameListItems)
                    {
                        if(listItem.DevicePlayerHasActionToPerform() == false)
                        {
                            continue;
                        }

                        //Always display toast if is our turn
                        if(listItem.PlayerIds[0] == Singleton<UserService>.Instance.DeviceUserDtoId)
                        {
                            CoEx.SafeCall(onShouldDisplayToast, true);
                            return;
                        }

                        // A pending game that is not waiting on a response to a game request also
                        // shows the toast.
                        if(listItem.MustRespondToGameRequest() == false)
                        {
                            CoEx.SafeCall(onShouldDisplayToast, true);
                            return;
                        }
                    }
                }
            }

            // Reached when no rule matched, or when the ticket rule did not apply, so the caller
            // always hears false in those cases.
            CoEx.SafeCall(onShouldDisplayToast, false);
        }


        /// <summary>
        /// Showing requires no pending rematch toast, a closed collectibles screen and an
        /// accessible friend game. The navigation hides before the toast appears. Any other case
        /// hides the toast without animation and then restores the navigation.
        /// </summary>
        private  void DisplaySocialChallengeToastHandler(bool show)
        {
            if(SocialToastVC)
            {
                if(ShouldDisplayRematchToast == false && show)
                {
                    if(IsCollectiblesScreenOpen == false
                        && Singleton<SocialChallengeGamesService>.Instance.IsFriendGameAccessible)
                    {
                        SetNavigationVisible(false, true, () => SocialToastVC.SetViewIsVisible(true, true));
                    }               
                }
                else
                {
                    SocialToastVC.SetViewIsVisible(false, false, () => SetNavigationVisible(true));
                }
            }
        }      

        private void ToastShouldCloseHandler(object sender, EventArgs eventArgs)
        {
            // Restores the navigation only after the toast has finished hiding, because
            // SetNavigationVisible refuses to show while the toast is still visible.
            SocialToastVC.SetViewIsVisible(false, true, () => SetNavigationVisible(true));
        }

        private void ToastShouldShowMoreHandler(object sender, EventArgs eventArgs)
        {
            // Hides the toast and opens the social challenge games list, tagging the opening with
            // the toast analytics context.
            SocialToastVC.SetViewIsVisible(false, true);
            GameManager.Instance.ShowSocialChallengeMenuGamesList(SocialChallengeMenuSettings.AnalyticsChallengeMenuOpen.Toast);
        }
        #endregion

        public void Handle(VanityFramesStateUpdated evt)
        {
            // Pushes the current badge count to the local avatar. It is 0 whenever the badge flag
            // is off.
            if(MapScreen)
            {
                MapScreen.SetLocalPlayerNewUnlockedVanityFramesCount(NewUnlockedVanityFramesCount);
            }
        }

        public void Handle(UpdatedVipStatusesEvent evt)
        {
            if(MapScreen)
            {
                MapScreen.UpdateVipStatuses();
            }
        }
    }
}
