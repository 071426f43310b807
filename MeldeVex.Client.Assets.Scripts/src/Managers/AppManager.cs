using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using MeldeVex.Client.Assets.Scripts.Components.Alert;
using MeldeVex.Client.Assets.Scripts.Components.Bots;
using MeldeVex.Client.Assets.Scripts.Components.Crafting;
using MeldeVex.Client.Assets.Scripts.Components.GameLoopDispatcher;
using MeldeVex.Client.Assets.Scripts.Components.Store;
using MeldeVex.Client.Assets.Scripts.Components.Threading;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.DomainEventHandlers;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Models;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.BuffInventory;
using MeldeVex.Client.Assets.Scripts.Services.Crafting;
using MeldeVex.Client.Assets.Scripts.Services.GiftBox;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.Locations;
using MeldeVex.Client.Assets.Scripts.Services.Localization;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.Notifications;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.Stats;
using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.Crafting;
using MeldeVex.Common.Models.GiftBox;
using MeldeVex.Common.Models.Profiles;
using TorneVik.Client.Services;
using TorneVik.Common;
using ProtoBuf.Meta;

namespace MeldeVex.Client.Assets.Scripts.Managers
{
    using System.Linq;
    using static MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.AppPerformance;
    using MeldeVex.Client.Assets.Scripts.Components.CraftingGacha;
    using MeldeVex.Client.Assets.Scripts.Components.Inbox;

    public class AppManager : MonoBehaviour, TorneVik.Common.IDomainEventHandler, TorneVik.Common.IDomainEventHandler<MeldeVex.Client.Assets.Scripts.Services.Notifications.NotificationInfoUpdatedEvent>, TorneVik.Common.IDomainEventHandler<TorneVik.Client.Services.UserLoggedInEvent>, TorneVik.Common.IDomainEventHandler<TorneVik.Client.Services.AppOpenEvent>
    {
        static AppManager()
        {
            LogManager.Instance.Factory = new WofDebugFactory();
        }

        private const int SecondsInBackgroundBeforeRefresh = 5*60; // 5 minutes

        public static AppManager Instance { get; private set; }
        public static readonly string BaseUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "https://game-api.example";

        [Header("https://www.guidgenerator.com/online-guid-generator.aspx")]
        [SerializeField]
        [Header("Set this to test auto-login in editor.")]
        [Header("Get a GUID from")]
        public string _debugGUID;

        [SerializeField] private bool _forceNetworkDisabled;
        public bool ForceNetworkDisabled { get { return _forceNetworkDisabled; } }

        [SerializeField] private RectTransform _bannerAdRoot = null;
        public RectTransform BannerAdRoot { get { return _bannerAdRoot; } }

        #region Properties
        private DateTime BackgroundTime { get; set; }
        private bool IsGameQuitting { get; set; }
        private bool IsApplicationPaused { get; set; }

        public int ApplicationBadge { get; set; } // bookmarking
        #endregion

        #region Unity methods
        public void Awake()
        {
            WoFDebug.Profiler.BeginSample("CUSTOM:AppManager.Awake()");
            Instance = this;
            IsGameQuitting = false;
            IsApplicationPaused = false;

            WoFDebug.Profiler.BeginSample("CUSTOM:AppManager.Awake()::DontDestroyOnLoad");
            DontDestroyOnLoad(this);
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:AppManager.Awake()::TorneVikServices.Initialize");
            
            // Dynamically load the serializer to ensure it doesn't get linked
            TypeModel model = (TypeModel)Activator.CreateInstance("MeldeVex.Client.Serializers", "MeldeVex.Client.Serializers").Unwrap();

            if (model == null)
            {
                Debug.LogError(
                    "Failed to load MeldeVex.Client.Serializers.dll - you should generate it with the Tools menu and rebuild - if this is a device build, then ensure it is being included in the build (e.g. check link.xml)");
            }
            TorneVikServices.ForceUnityPersistentDataPath = true;
            TorneVikServices.Initialize(() => new WheelDeviceInfo(), BaseUrl, model, this, new NetworkingRoutes(new Dictionary<string, string>() { { "$batch", "$batchproto" }, { "$batchparallel", "$batchparallelproto" }, { "me/profile/picture", "me/picture" } }));
            this.gameObject.AddComponent<NetworkServiceFlusher>();
            CommonServiceFactory.Register(GetComponent<BackgroundWork>());

            var networkRequestFactory = new WheelNetworkRequestFactory();
            CommonServiceFactory.Register(networkRequestFactory as NetworkRequestFactory);
            CommonServiceFactory.Register(networkRequestFactory);

            CommonServiceFactory.Register<IRandom>(new RandomProvider());

            DomainEvents.RegisterDomainEventHandlers(new[] { GetType().Assembly });

            Cymetec.AnalyticsService.OnDeviceTokenReceived += TorneVikServices.SetTitanToken;

            WoFDebug.Profiler.EndSample();

            Singleton<ThreadManager>.Instance.Init();

            WoFDebug.Profiler.BeginSample("CUSTOM:AppManager.Awake()::LocalizationService");
            Singleton<LocalizationService>.Instance.Init();
            WoFDebug.Profiler.EndSample();

            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            WoFDebug.Profiler.BeginSample("CUSTOM:AppManager.Awake()::DomainEvents");
            DomainEvents.EventObserver = new DomainEventConsoleLogger();
            DomainEvents.RegisterDomainEventHandler(this);
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:AppManager.Awake()::AlertService");
            AlertService alertService = Singleton<AlertService>.Instance;
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:AppManager.Awake()::GameManager");
            GameManager.Instance.Init();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:AppManager.Awake()::GameLoopDispatcher");
            gameObject.AddComponent<GameLoopDispatcher>();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:AppManager.Awake()::GameTransaction");
            new GameTransaction();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:AppManager.Awake()::BotService");
            Singleton<BotService>.Instance.Init();
            WoFDebug.Profiler.EndSample();

            if (UISettings.IsAdrenoGPU && UISettings.IsAdrenoGPUCrashedVersion)
            {
                Handheld.ClearShaderCache();
            }

            WoFDebug.Profiler.EndSample();
        }

        public IEnumerator Start()
        {
            return GameManager.Instance.HandleEndOfFrame();
        }

        public void Update()
        {
            Singleton<UIService>.Instance.OnUpdate();
        }

        #endregion
        
        #region pause&quit-related methods
        private void OnApplicationFocus(bool focusStatus)
        {
            bool isPaused = !focusStatus;
            this.OnApplicationPause(isPaused);
        }

        private void OnApplicationPause(bool isPaused)
        {
            WoFDebug.Log($"OnApplicationPause({isPaused})");

            if (this.IsGameQuitting)
            {
                WoFDebug.Log("OnApplicationPause: game is quitting, abort");
                return;
            }

            if (this.IsApplicationPaused == isPaused)
            {
                WoFDebug.Log("OnApplicationPause: application is already in requested pause state, abort");
                return;
            }

            this.IsApplicationPaused = isPaused;

            if (isPaused)
            {
                this.BackgroundTime = DateTime.UtcNow;
                DomainEvents.Raise(new ApplicationLostFocusEvent());
                UpdateApplicationBadge();
            }
            else
            {
                // Just in case resume screen orientation wen wrong, lock it to portrait. 
                // Core game will unclock screen orientation again if needed.
                if (Screen.orientation != ScreenOrientation.Portrait)
                {
                    Screen.orientation = ScreenOrientation.Portrait;
                }

                if ((DateTime.UtcNow - this.BackgroundTime).TotalSeconds > SecondsInBackgroundBeforeRefresh)
                {
                    WoFDebug.Log("OnApplicationPause: calling AppGainedFocus");
                    DomainEvents.Raise(new ApplicationGainedFocusEvent());
                    this.AppGainedFocus();
                }
                else
                {
                    DomainEvents.Raise(new ApplicationFastGainedFocusEvent());
                }
            }
        }

        public void AppGainedFocus()
        {
            if (!GameManager.Instance.IsLaunching && !GameManager.Instance.IsCurrentStateInShow && !GameManager.Instance.IsInWorldTourShowRewards)
            {
                this.ReloadServerDataCritical();
            }
        }

        private bool ReloadServerDataCriticalCallsPending { get; set; }

        public void ReloadServerDataCritical(Action<Error> onComplete = null)
        {
            WoFDebug.LogWarning("Reload server data call");

            Singleton<TimingHelper>.Instance.StartMetric(Metric.ReloadCriticalServerData);

            if (!Singleton<UserService>.Instance.IsLoggedIn || ReloadServerDataCriticalCallsPending)
            {
                CoEx.SafeCall(onComplete, null);
                return;
            }

            WoFDebug.LogWarning("Refreshing server data");
            ReloadServerDataCriticalCallsPending = true;

            CoEx.CallbackCollector callbackCollector = new CoEx.CallbackCollector();

            Singleton<LocationService>.Instance.RefreshLocationList(callbackCollector.AddNetworkCallback());

            Singleton<InventoryService>.Instance.UpdateAllPossibleInventory(callbackCollector.AddNetworkCallback());

            Singleton<BuffInventoryService>.Instance.UpdateAllPossibleBuffInventory(callbackCollector.AddNetworkCallback());

            Singleton<AchievementService>.Instance.UpdateAchievements(callbackCollector.AddNetworkCallback());

            Singleton<GiftBoxService>.Instance.GetGiftBoxList(callbackCollector.AddNetworkCallback<GiftBoxListResponse>());

            Cymetec.CymetecPlatform.Instance.ForceExperimentsContentUpdate();

            Singleton<PurchaseService>.Instance.GetStore(callbackCollector.AddNetworkCallback(), false);

            Singleton<CraftingGachaService>.Instance.UpdateUserGachas(callbackCollector.AddNetworkCallback());

            Singleton<PlayerProfileService>.Instance.GetPlayerProfile(callbackCollector.AddNetworkCallback<GetPlayerProfileResponse>());
            
            callbackCollector.SetReady(error =>
            {
                Singleton<TimingHelper>.Instance.EndMetric(Metric.ReloadCriticalServerData);
                ReloadServerDataCriticalCallsPending = false;
                CoEx.SafeCall(onComplete, error);
            });
        }

        // Used to reload data that wont have a immediate effect, if its been a while since app has be paused.
        public void ReloadServerDataOptional(Action<Error> onComplete = null)
        {
            CoEx.CallbackCollector callbackCollector = new CoEx.CallbackCollector();

            Singleton<TimingHelper>.Instance.StartMetric(Metric.ReloadOptionalServerData);
            Singleton<FacebookService>.Instance.RefreshPermissions();

            Cymetec.CymetecPlatform.Instance.UpdateHelpNotificationCount();
            Singleton<TournamentService>.Instance.RefreshTournamentStateIfNeeded(true, callbackCollector.AddNetworkCallback(), priority: NetworkRequestPriority.Low);
            
            callbackCollector.SetReady(error =>
            {
                Singleton<TimingHelper>.Instance.EndMetric(Metric.ReloadOptionalServerData);
                CoEx.SafeCall(onComplete, error);
            });
        }
        #endregion

        #region Helper methods
        private static void AlertUserOfUpdate(ClientUpdate clientUpdate)
        {
            AlertType type = clientUpdate.IsRequired ? AlertType.Acknowledgment : AlertType.Decision;
            AlertModel alertModel = new AlertModel(type, clientUpdate.UpdateTitle,
                clientUpdate.UpdateMessage);

            if (clientUpdate.IsRequired)
            {
                alertModel.DismissButtonText = "Ok";
            }
            else
            {
                alertModel.AcceptButtonText = "Update Now";
                alertModel.CancelButtonText = "Maybe Later";
            }

            Singleton<AlertService>.Instance.AlertUser(alertModel, response =>
            {
                if (response.ButtonTypePressed == AlertButtonType.Accept ||
                    response.ButtonTypePressed == AlertButtonType.Dismiss)
                {
                    string url = string.Format("{0}{1}{2}",
                        clientUpdate.UpdateUrl,
                        clientUpdate.UpdateUrl.Contains("?")
                            ? "&"
                            : "?",
                        NetworkService.DefaultQueryString);
                    Application.OpenURL(url);
                }
                if (clientUpdate.IsRequired)
                {
                    AlertUserOfUpdate(clientUpdate);
                }
            });
        }


        #endregion

        #region Exit function methods
        public void QuitGame()
        {
            WoFDebug.Log("AppManager.QuitGame(): Quitting game (duh)");
            IsGameQuitting = true;
            Application.Quit();
        }
        #endregion

        #region Initialization

        private void SetupAPIAuditing()
        {
            #if !PRODUCTION
            TorneVik.Common.Api.ApiAuditor.Instance.Initialize();
            #endif
        }

        #endregion

        #region Event Handlers

        public void Handle(TorneVik.Client.Services.AppOpenEvent evt)
        {
            if (evt.Response.ClientUpdate != null)
            {
                AlertUserOfUpdate(evt.Response.ClientUpdate);
            }
        }

        public void Handle(TorneVik.Client.Services.UserLoggedInEvent evt)
        {
        }

        public void Handle(NotificationInfoUpdatedEvent evt)
        {
            TorneVikServices.SetPushEnabled(MeldeVex.Client.Assets.Scripts.Services.Notifications.NotificationService.Instance.NotificationInfo.IsPushEnabled);
        }
        #endregion

        #region TEST FUNCTIONS
        private void UpdateApplicationBadge()
        {
            // leave blank for now - unity has unstable api support
            // app badging was only needed for account unlock so it'll be on hold
        }
        #endregion
    }
}
