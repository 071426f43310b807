using System;
using System.Collections;
using System.Collections.Generic;

using Cymetec_SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

using HSMiniJSON;

namespace Cymetec
{
	/// <summary>
	/// Use this to access Cymetec platform features
	/// </summary>
	public class CymetecPlatform : MonoBehaviour
	{
		private const string playerLevelPrefKey = "CymetecProfile.Level";
		private const string emailPrefKey = "CymetecProfile.Email";
		private const string firstNamePrefKey = "CymetecProfile.FirstName";

		public const string userIdPrefKey = "CymetecProfile.UserId";
		/// <summary>
		/// Holds the running sum of amountUs over successful payments, stored as an int.
		/// </summary>
		public const string totalPaymentsPrefKey = "CymetecProfile.P";
		private const string usernamePrefKey = "CymetecProfile.Username";

		private CymetecPlatformConfig sdkConfig;

		private AdsManager adsManager;
		private BackgroundWork backgroundWork;

		/// <summary>
		/// Empty until the first analytics device token arrives, then replaced by each new token.
		/// </summary>
		private string deviceToken = string.Empty;
		/// <summary>
		/// Null until native code delivers a non-empty push token.
		/// </summary>
		private string pushToken;

		private static CymetecPlatform instance;

		public ExperimentService experimentsService;
		private AndroidManifestPermission androidManifestPermission;

		private static bool shouldTrackInstall = true;

		public delegate void CymetecSDKInitComplete();
		public static event CymetecSDKInitComplete OnCymetecSDKInitComplete;

		private bool isLeanplumActive = false;

		/// <summary>
		/// True only once the event has reached at least one listener. DeferredFireExperimentEvents
		/// checks it to avoid a second delivery.
		/// </summary>
		private bool firedVariablesLoaded;
		private bool firedContentDownloaded;

		/// <summary>
		/// Holds deep links until SetReadyForDeepLinks. Null afterwards.
		/// </summary>
		private List<Uri> pendingDeepLinkRequests = new List<Uri>();

		private HelpManager helpManager;

		/// <summary>
		/// One slot per kind of notification, filled only when no handler was attached on arrival.
		/// </summary>
		private Dictionary<string, object> pendingRemoteNotificationData;
		private Dictionary<string, object> pendingLocalNotificationData;
		private Dictionary<string, object> pendingNotificationReceivedData;

		private ErrorReporterManager errorReporterManager;

		private UserSegmentManager userSegmentManager;
		private PlayerInfoManager playerInfoManager;

		private HeartbeatManager heartbeatManager;
		private PerformanceReportingManager performanceReportingManager;

		private SPRemoteConfig remoteConfig;
		private bool remoteConfigLoaded;

		private bool internalInitComplete;

		public int HelpShiftNotificationCount
		{
			get; private set;
		}

		#region Events

        public event Action<Uri> OnDeepLinkRequested;
        public event Action<int> OnHelpNotificationCountReceived;

		public event Action<Dictionary<string, object>> OnRemoteNotificationDataReceived;
		public event Action<Dictionary<string, object>> OnLocalNotificationDataReceived;
		public event Action<Dictionary<string, object>> OnNotificationReceived;

		public event Action<string> OnPushTokenReceived;

		public event Action OnVariablesLoaded;
		public event Action OnContentDownloaded;

		#endregion

		#region Singleton-specific code

		/// <summary>
		/// The singleton's instance
		/// </summary>
		public static CymetecPlatform Instance
        {
			get
            {
                // Created lazily. An instance already in the scene is preferred. Otherwise a new
                // GameObject carries both CymetecPlatform and BackgroundWork. Adding the component
                // runs Awake at once, which also assigns instance.
                if (instance == null)
                {
					// Search existing instances just in case
					instance = FindObjectOfType(typeof(CymetecPlatform)) as CymetecPlatform;
					if (instance == null) 
					{
						instance = new GameObject("CymetecPlatform", typeof(CymetecPlatform), typeof(BackgroundWork)).GetComponent<CymetecPlatform>();

						// DontDestroyOnLoad is only allowed while playing. In edit mode the object
						// stays an ordinary scene object.
						if(Application.isPlaying)
	                        DontDestroyOnLoad(instance.gameObject);
					}
					
					instance.backgroundWork = instance.GetComponent<BackgroundWork>();
					if(instance.backgroundWork == null)
					{
						instance.backgroundWork = instance.gameObject.AddComponent<BackgroundWork>();
					}
					
					//Searching for the existing MobileAppTracker
					GameObject mobileAppTracker = GameObject.Find("MobileAppTracker");
					if(mobileAppTracker == null)
					{
						mobileAppTracker = new GameObject("MobileAppTracker", typeof(MATSDK.MATBinding), typeof(MATSDK.MATDelegate));
						if (Application.isPlaying)
						{
							DontDestroyOnLoad(mobileAppTracker);
						}
					}
                }

                return instance;
            }
        }

		public static bool ShouldTrackInstall
		{
			get { return shouldTrackInstall; }
			set { shouldTrackInstall = value; }
		}

		#endregion

		#region Main Thread Hooks

        private void Awake()
        {
            // The last CymetecPlatform to wake becomes the singleton, replacing any earlier one.
            instance = this;
			
			if(backgroundWork == null)
			{
				backgroundWork = GetComponent<BackgroundWork>();
			}
			
			SPBenchmarker.Instance.MarkMilestone("CymetecPlatform.Awake");

            sdkConfig = CymetecPlatformConfig.LoadFromResources();
			SPBenchmarker.Instance.MarkMilestone("CymetecPlatform.Awake - SDK config loaded");
			
			// Without a config, nothing below runs. The managers, services and components stay
			// unassigned.
			if(sdkConfig == null)
			{
                Debug.LogError(
                    "CymetecPlatform has not been configured. "
                    + "Please choose Window/Cymetec/Config Editor and paste your configuration string "
                    + "into the config window before attempting to use Cymetec services."
                );

				return;
			}

			helpManager = new HelpManager(this, sdkConfig);

			errorReporterManager = new ErrorReporterManager(sdkConfig);

			userSegmentManager = new UserSegmentManager();
			playerInfoManager = new PlayerInfoManager();

			// AdsManager lives on its own GameObject, kept across scene loads.
			adsManager = new GameObject("AdsManager", typeof(AdsManager)).GetComponent<AdsManager>();
			DontDestroyOnLoad(adsManager);
			
			// Lookup order: this GameObject first, then anywhere in the scene, then a new
			// component here.
			experimentsService = GetComponent<ExperimentService>();
			if (experimentsService == null)
			{
				experimentsService = FindObjectOfType<ExperimentService>();
				
				if (experimentsService == null)
				{
					experimentsService = gameObject.AddComponent<ExperimentService>();
				}
			}

			remoteConfig = GetComponent<SPRemoteConfig>();
			if (remoteConfig == null)
			{
				remoteConfig = gameObject.AddComponent<SPRemoteConfig>();
			}

			heartbeatManager = GetComponent<HeartbeatManager>();
			if (heartbeatManager == null)
			{
				heartbeatManager = gameObject.AddComponent<HeartbeatManager>();
			}

			performanceReportingManager = GetComponent<PerformanceReportingManager>();
			if (performanceReportingManager == null)
			{
				performanceReportingManager = gameObject.AddComponent<PerformanceReportingManager>();
			}

			androidManifestPermission = GetComponent<AndroidManifestPermission>();
			if (androidManifestPermission == null)
			{
				androidManifestPermission = gameObject.AddComponent<AndroidManifestPermission>();
			}

			// The components above exist even with an empty AppKey, but no service is started and
			// no init event is raised.
			if (!string.IsNullOrEmpty(sdkConfig.AppKey))
			{
				InternalInitialize(sdkConfig.AppKey);
			}
			else
			{
				SPLogger.LogError("The Cymetec platform has not been configured. Please use the Cymetec menu in the editor to configure it. Cymetec integrations will not work until that's done.");
			}
        }

		private void Start()
		{
			// The debug menu is built only when the config is not in production mode.
			if (!sdkConfig.ProductionMode)
			{
				new GameObject("CymetecDebugMenu", typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster), typeof(SPDebugMenu)).GetComponent<SPDebugMenu>();
			}
		}

		/// <summary>
		/// Access to any shared CymetecPlatform component 
		/// </summary>
		/// <value>The background work component.</value>
		public BackgroundWork BackgroundWork
		{
			get
			{
				return backgroundWork;
			}
		}

		public string PersistedPlayerLevel
		{
			// Null when no level has been stored yet.
			get { return PlayerPrefs.GetString(playerLevelPrefKey, null); }
			set
			{
				PlayerPrefs.SetString(playerLevelPrefKey, value);
				// Saved at once, so the level survives a crash right after a level-up.
				PlayerPrefs.Save();
			}
		}

		public string UserEmail
		{
			get
			{
				return PlayerPrefs.GetString(emailPrefKey, null);
			}
		}

		public string UserId
		{
			get
			{
				return PlayerPrefs.GetString(userIdPrefKey, null);
			}
		}

		public string UserName
		{
			get
			{
				return PlayerPrefs.GetString(usernamePrefKey, null);
			}
		}

		public string DeviceToken
		{
			get
			{
				return deviceToken;
			}
		}

		/// <summary>
		/// Returns bundle id to be used for cross-game events
		/// </summary>
		/// <value>The bundle identifier.</value>
		public string NonMobileBundleId
		{
			get
			{
				return sdkConfig.nonMobileBundleId;
			}
		}

		/// <summary>
		/// Provides access to the loaded SDK config
		/// </summary>
		/// <value>The SDK config.</value>
		public CymetecPlatformConfig SDKConfig
		{
			get { return sdkConfig; }
		}

		/// <summary>
		/// Empty until the native lookup succeeds. Holds "none" when the lookup failed.
		/// </summary>
		private string googlePlayAdId = string.Empty;
		private bool googlePlayLimitedAdTracking = false;
		public string GooglePlayAdId { get { return googlePlayAdId; } }
		public bool GooglePlayLimitedAdTracking { get { return googlePlayLimitedAdTracking; } }

		public Dictionary<string, object> AdAGL
		{
			get { return playerInfoManager.GetAGL(); }
		}

		public SPRemoteConfig RemoteConfig
		{
			get
			{
				return remoteConfig;
			}
		}

		public bool RemoteConfigLoaded
		{
			get
			{
				return remoteConfigLoaded;
			}
		}

		public void UninstallAnalytics()
		{
			AnalyticsService.Instance.Uninstall();
		}

		/// <summary>
		/// Heartbeat and performance reporting need the loaded remote config. The flag is set
		/// before ad tracking is configured, and from then on SegmentJsonUpdated also reconfigures
		/// ad tracking.
		/// </summary>
		private void RemoteConfigLoadedCallback()
		{
			heartbeatManager.Init(remoteConfig);
			performanceReportingManager.Init(remoteConfig);
			remoteConfigLoaded = true;

			if (this.adsManager != null)
			{
				this.adsManager.ConfigureAdTracking();
			}
		}

		private void InternalInitialize(string appConfigKey)
		{
			// On a missing or invalid config nothing is started and internalInitComplete stays
			// false, so StartupComplete keeps refusing.
			if(sdkConfig == null || !sdkConfig.IsValid) {
				SPLogger.LogError("Error parsing CymetecPlatform Config Key - please use the Cymetec menu in the editor to properly configure the Cymetec platform");
				return;
			}
			
			SPBenchmarker.Instance.MarkMilestone("CymetecPlatform.InternalInitialize started");

			isLeanplumActive = !string.IsNullOrEmpty(sdkConfig.LeanplumAppId);

			AnalyticsBuildType buildType = sdkConfig.ProductionMode ? AnalyticsBuildType.Production : AnalyticsBuildType.Debug;			

			AnalyticsService.ApiKey = sdkConfig.TitanKey;
			AnalyticsService.BuildType = buildType;
			// Subscribed before AnalyticsService.Instantiate, so a token delivered while the
			// service is being created still reaches the error reporter, experiments and help.
			// Each later token replaces the stored one and is forwarded again.
			AnalyticsService.OnDeviceTokenReceived += (string token) => {
				SPBenchmarker.Instance.MarkMilestone("CymetecPlatform.InternalInitialize - device token received");

				deviceToken = token;
				errorReporterManager.SetTitanToken(token);
				experimentsService.SetTitanToken(token);
				helpManager.SetDeviceToken(token);
			};

            AnalyticsService.Instantiate(gameObject);

			helpManager.Initialize();

			// Reset before the request, so RemoteConfigLoaded reads false until
			// RemoteConfigLoadedCallback runs.
			remoteConfigLoaded = false;
			remoteConfig.LoadRemoteConfiguration(false, RemoteConfigLoadedCallback);

			StartCoroutine(CheckForGooglAdInfo());

			// ADM support:
			// If the Amazon Device Messaging components are present, check if ADM is available on the device.
			// If it is, register the SP unity app with ADM just before unity app code is setup.
			using (AndroidJavaClass sActivity = new AndroidJavaClass("com.cymetec.unity.CymetecUnityActivity"))
			{
				if (sActivity.CallStatic<bool>("isAdmAvailable"))
				{
					sActivity.CallStatic("registerWithAdm");
				}
			}

			StartCoroutine(SetupDeferred());

			// These handlers are attached before experimentsService.Init so that events raised
			// during Init are not lost. The fired flag is set only when a listener existed. If
			// nobody was listening, DeferredFireExperimentEvents can replay the event later.
			experimentsService.OnVariablesLoaded += () =>
			{
				if (OnVariablesLoaded != null)
				{
					firedVariablesLoaded = true;
					OnVariablesLoaded();
				}
			};

			experimentsService.OnContentDownloaded += () =>
			{
				if (OnContentDownloaded != null)
				{
					firedContentDownloaded = true;
					OnContentDownloaded();
				}
			};

			// Marketing Experimentation
			experimentsService.Init(sdkConfig, sdkConfig.ProductionMode);

			// Started after Init, so the replay check sees whatever variables or content arrived
			// during the first frames.
			StartCoroutine(DeferredFireExperimentEvents());

			userSegmentManager.OnSegmentJsonUpdated += SegmentJsonUpdated;

			// Segments are fetched at start-up only for a user id stored by an earlier
			// SetProfileUserId. A fresh install waits for that call.
			if (!string.IsNullOrEmpty(instance.UserId))
			{
				userSegmentManager.UpdateSegmentJson(instance.UserId, sdkConfig.TitanKey);
			}

			// Hooked after the services above are set up, so errors logged earlier in
			// initialisation are not sent through HandleLog.
			Application.logMessageReceived += HandleLog;

			NativeServices.Instance.NotifyCymetecPlatformReady();
			NativeServices.Instance.GetStashedHockeyAppCrashes();

			// Set before the event is raised, so handlers of OnCymetecSDKInitComplete can already
			// call StartupComplete.
			internalInitComplete = true;
			if (CymetecPlatform.OnCymetecSDKInitComplete != null)
			{
				CymetecPlatform.OnCymetecSDKInitComplete();
			}

			SPBenchmarker.Instance.MarkMilestone("CymetecPlatform.InternalInitialize done");
		}

		private void SegmentJsonUpdated(string json)
		{
			playerInfoManager.UpdateAGL(json);

			helpManager.UpdateHelpshiftSegment(json);

			// Until remote config has loaded, ad tracking is left alone here.
			// RemoteConfigLoadedCallback configures it once the config arrives, so whichever of
			// the two finishes last applies the segment data.
			if (this.adsManager != null && remoteConfigLoaded)
			{
				this.adsManager.ConfigureAdTracking();
			}
		}

		private IEnumerator CheckForGooglAdInfo()
		{
			SPBenchmarker.Instance.MarkMilestone("CymetecPlatform.CheckForGooglAdInfo started");

			// this will keep trying to retrieve GAID until it gets it
			while (string.IsNullOrEmpty(googlePlayAdId))
			{
				using (AndroidJavaClass cls = new AndroidJavaClass("com.cymetec.unity.UnitySupport"))
				{
					string gaid = cls.CallStatic<string>("getGAID");
					bool lat = cls.CallStatic<bool>("getLATEnabled");
					if (string.IsNullOrEmpty(gaid))
					{
						SPLogger.Log("CymetecPlatform.CheckForGooglAdInfo - GAID not available, waiting 2 seconds before retry");
						yield return new WaitForSeconds(2);
					}
					else
					{
						googlePlayAdId = gaid;
						googlePlayLimitedAdTracking = lat;

						SPLogger.LogWarning("CymetecPlatform.CheckForGooglAdInfo - GAID value retrieved from native: " + googlePlayAdId);

						// "none" marks a failed lookup on the native side. The reason is sent as a
						// gaid_failure event, and attribution still goes ahead below with "none"
						// as the advertising id.
						if (googlePlayAdId == "none")
						{
							string gaidFailureReason = cls.CallStatic<string>("getGaidFailureReason");
							AnalyticsService.Instance.TrackEvent(AnalyticsEventType.Custom, "gaid_failure", AnalyticsEventPriority.Medium, "reason", gaidFailureReason);
							SPLogger.LogWarning("CymetecPlatform.CheckForGooglAdInfo - GAID retrieval failed, gaid_failure tracked Titan with reason: " + gaidFailureReason);
						}
					}
				}
			}

			// Runs once, and only after an id (or "none") has been stored, so attribution never
			// starts before the advertising id is known.
			AttributeInstall();

			SPBenchmarker.Instance.MarkMilestone("CymetecPlatform.CheckForGooglAdInfo complete");
		}

		private void AttributeInstall()
		{
			// With no device token yet, attribution is set up inside the first token event instead
			// of here. TrackInstall at the end runs straight away in both branches, so the install
			// event never waits for the token.
			if (string.IsNullOrEmpty(deviceToken))
			{
				SPLogger.Log("CymetecPlatform.AttributeInstall - GAID ready, but waiting for device token");

				AnalyticsService.OnDeviceTokenReceived += (string token) => {
					SPLogger.Log("CymetecPlatform.AttributeInstall - GAID & titan device token ready. Initialize attribution [1]");
					AttributionWrapper.Instance.Initialize(sdkConfig.AttributionConfig, sdkConfig.combinedMATUserIdDeviceToken);
					AttributionWrapper.Instance.SetTitanDeviceToken(token);
				};
			}
			else
			{
				SPLogger.Log("CymetecPlatform.AttributeInstall - GAID & titan device token ready. Initialize attribution [2]");
				AttributionWrapper.Instance.Initialize(sdkConfig.AttributionConfig, sdkConfig.combinedMATUserIdDeviceToken);
				AttributionWrapper.Instance.SetTitanDeviceToken(deviceToken);
			}
			AnalyticsService.Instance.TrackInstall();
		}

		private void HandleLog(string condition, string stackTrace, LogType type)
		{
			// Only exceptions, errors and asserts are reported; warnings and plain logs are
			// ignored. The type is lower-cased, so LogType.Exception is sent as "exception".
			if(type == LogType.Exception || type == LogType.Error || type == LogType.Assert)
			{
				TrackCustomEvent("app_error", "message", condition, "stacktrace", stackTrace, "type", type.ToString().ToLowerInvariant(), "source", "client");
				errorReporterManager.ReportError(condition, stackTrace, type.ToString().ToLowerInvariant());
			}
		}
		#endregion

		#region Private Implementation

		/// <summary>
		/// Don't fire experiment events until next frame if we got device token synchronously while looking up the GAID.
		/// </summary>
		private IEnumerator DeferredFireExperimentEvents() {
			// The first frame wait lets a token that arrived synchronously be handed to
			// experiments again. The second lets experiments react before the loaded and
			// downloaded flags are read. Each event is replayed only if it has not fired yet and a
			// listener is attached at that moment.
			if (deviceToken != null)
			{
				yield return null;
				experimentsService.SetTitanToken(deviceToken);

				yield return null;

				if (experimentsService.AreVariablesLoaded && !firedVariablesLoaded && OnVariablesLoaded != null)
				{
					OnVariablesLoaded();
				}

				if (experimentsService.IsContentDownloaded && !firedContentDownloaded && OnContentDownloaded != null)
				{
					OnContentDownloaded();
				}
			}
		}

		#endregion

		#region Public API

        public bool RegisterMessage(string messageName, SPMessageArgs args, SPMessageReceiver callback)
        {
            return SPMessages.Instance.RegisterMessage(messageName, args, callback);
        }

        public void ExecuteMessageAction(string actionName)
        {
            SPMessages.Instance.ExecuteMessageAction(actionName);
        }

        public void OnMessageReceived(string jsonData)
        {
            SPMessages.Instance.DispatchMessage(jsonData);
        }

		/// <summary>
		/// Initializes the Cymetec platform. Call this before the first useful frame of your game.
		/// </summary>
		/// <param name="appConfigKey">App config key.</param>
		public void Initialize(string appConfigKey)
		{
			InternalInitialize(appConfigKey);
		}

		public void TitanDeviceTokenFailed(string errorMsg)
		{
			SPLogger.LogWarning("Cymetecplatform - Titan device_token error");
			AttributionWrapper.Instance.SetTitanDeviceToken(string.Empty);
			SPBenchmarker.Instance.MarkMilestone("CymetecPlatform.InternalInitialize - device token failed");
		}

		public void StartupComplete()
		{
			// Before initialisation completes, nothing is sent and an error is logged.
			if (!internalInitComplete)
			{
				SPLogger.LogError("Cymetec SDK initialization has not completed - please call this after your game has completely loaded");
				return;
			}

			// For example, a call on frame 240 about 8.5 s after launch sends frameCount 240 and
			// timeSinceStartup 8.5.
			var extras = new Dictionary<string, object>
			{
				{"frameCount", Time.frameCount},
				{"timeSinceStartup", Time.realtimeSinceStartup}
			};
			TrackCustomEvent("startup_complete", extras, true);
		}

		/// <summary>
		/// Track a sign on to the platform
		/// </summary>
		/// <param name="extras">Extras.</param>
		public void TrackAppOpen(params object[] extras)
		{
			AnalyticsService.Instance.TrackAppOpen(PersistedPlayerLevel, extras);
		}

		/// <summary>
		/// Track a sign on to the platform
		/// </summary>
		/// <param name="extras">Extras.</param>
		public void TrackAppOpen(Dictionary<string, object> extras)
		{
			TrackAppOpen(Flatten(extras));
		}

		/// <summary>
		/// Track a sign on to the platform
		/// </summary>
		/// <param name="level">Level.</param>
		[Obsolete("Use the overload that takes string level instead")]
		public void TrackAppOpen(int level, params object[] extras)
		{
			AnalyticsService.Instance.TrackAppOpen(level, extras);
		}

		/// <summary>
		/// Track a sign on to the platform
		/// </summary>
		/// <param name="level">Level.</param>
		[Obsolete("Use the overload that takes string level instead")]
		public void TrackAppOpen(int level, Dictionary<string, object> extras)
		{
			TrackAppOpen(level, Flatten(extras));
		}

		/// <summary>
		/// Track a sign on to the platform
		/// </summary>
		/// <param name="level">Level.</param>
		public void TrackAppOpen(string level, params object[] extras)
		{
			AnalyticsService.Instance.TrackAppOpen(level, extras);
		}

		/// <summary>
		/// Track a sign on to the platform
		/// </summary>
		/// <param name="level">Level.</param>
		public void TrackAppOpen(string level, Dictionary<string, object> extras)
		{
			TrackAppOpen(level, Flatten(extras));
		}

		/// <summary>
		/// Track the progress of a game's first time experience.
		/// This method should never be called if the first time experience is part of a Leanplum action. Leanplum tracks FTE progress for actions that give a newly installed game a first time experience.
		/// </summary>
		/// <param name="step">Step.</param>
		/// <param name="fteComplete">Fte complete.</param>
		/// <param name="skipped">Skipped.</param>
		/// <param name="duration">Duration.</param>
		/// <param name="extras">Extras.</param>
		public void TrackFteFlow(int step, bool fteComplete, bool skipped, int duration, params object[] extras)
		{
			AnalyticsService.Instance.TrackFirstTimeExperienceFlow(step, fteComplete, skipped, duration, extras);

			// Intermediate steps reach analytics only. Attribution and experiments are told only
			// when the first time experience completes.
			if (fteComplete)
			{
				AttributionWrapper.Instance.TrackTutorialComplete();
				experimentsService.TrackFteFlow(step, fteComplete, skipped, duration);
			}
		}

		/// <summary>
		/// Track the progress of a game's first time experience.
		/// This method should never be called if the first time experience is part of a Leanplum action. Leanplum tracks FTE progress for actions that give a newly installed game a first time experience.
		/// </summary>
		/// <param name="step">Step.</param>
		/// <param name="fteComplete">Fte complete.</param>
		/// <param name="skipped">Skipped.</param>
		/// <param name="duration">Duration.</param>
		/// <param name="extras">Extras.</param>
		public void TrackFteFlow(int step, bool fteComplete, bool skipped, int duration, Dictionary<string, object> extras)
		{
			TrackFteFlow(step, fteComplete, skipped, duration, Flatten(extras));
		}

		/// <summary>
		/// Track login events
		/// </summary>
		public void TrackLogin(string loginType)
		{
			// An empty login type is rejected. Valid logins go to attribution and experiments, not
			// to analytics.
			if (string.IsNullOrEmpty(loginType))
			{
				SPLogger.LogWarning("Login Type can not be null or empty");

				return;
			}

			AttributionWrapper.Instance.TrackLogin(loginType);
			experimentsService.TrackLogin(loginType);
		}

		/// <summary>
		/// Track an item transaction
		/// </summary>
		/// <param name="transactionType">Transaction type.</param>
		/// <param name="transactionDescription">Transaction description.</param>
		/// <param name="transactionId">Transaction identifier.</param>
		/// <param name="itemId">Item identifier.</param>
		/// <param name="quanity">Quanity.</param>
		/// <param name="extras">Extras.</param>
		public void TrackGameTransaction(string transactionType, string transactionDescription, string transactionId, string itemId, int quanity, params object[] extras)
		{
			AnalyticsService.Instance.TrackEvent(AnalyticsEventType.Game, "sys.game_transaction", AnalyticsEventPriority.Medium,
				AnalyticsService.ConcatParameters(extras,
					"transactionType", transactionType,
					"transactionDescription", transactionDescription,
					"transactionId", transactionId,
					"itemId", itemId,
					"quantity", quanity));
		}

		/// <summary>
		/// Track an item transaction
		/// </summary>
		/// <param name="transactionType">Transaction type.</param>
		/// <param name="context">Context.</param>
		/// <param name="ledgerId">Ledger identifier.</param>
		/// <param name="memo">Memo.</param>
		/// <param name="itemIds">Item identifiers.</param>
		/// <param name="itemCategoryIds">Item category identifiers.</param>
		/// <param name="itemBalances">Item balances.</param>
		/// <param name="itemBalanceChanges">Item balance changes.</param>
		/// <param name="extras">Extras.</param>
		[Obsolete("Use the overload that takes transactionId instead")]
		public void TrackGameTransaction(string transactionType, string context, string ledgerId, string memo, string[] itemIds, string[] itemCategoryIds, int[] itemBalances, int[] itemBalanceChanges, params object[] extras)
		{
			AnalyticsService.Instance.TrackGameTransaction(transactionType, context ,ledgerId, memo, itemIds, itemCategoryIds, itemBalances, itemBalanceChanges, extras);
		}

		/// <summary>
		/// Track an item transaction
		/// </summary>
		/// <param name="transactionType">Transaction type.</param>
		/// <param name="context">Context.</param>
		/// <param name="ledgerId">Ledger identifier.</param>
		/// <param name="memo">Memo.</param>
		/// <param name="itemIds">Item identifiers.</param>
		/// <param name="itemCategoryIds">Item category identifiers.</param>
		/// <param name="itemBalances">Item balances.</param>
		/// <param name="itemBalanceChanges">Item balance changes.</param>
		/// <param name="extras">Extras.</param>
		[Obsolete("Use the overload that takes transactionId instead")]
		public void TrackGameTransaction(string transactionType, string context, string ledgerId, string memo, string[] itemIds, string[] itemCategoryIds, int[] itemBalances, int[] itemBalanceChanges, Dictionary<string, object> extras)
		{
			TrackGameTransaction(transactionType, context, ledgerId, memo, itemIds, itemCategoryIds, itemBalances, itemBalanceChanges, Flatten(extras));
		}

		/// <summary>
		/// Track the result of an attempted payment within the game.
		/// </summary>
		/// <param name="success">If set to <c>true</c> success.</param>
		/// <param name="error">Error.</param>
		/// <param name="amountLocal">Amount local.</param>
		/// <param name="amountUs">Amount us.</param>
		/// <param name="localCurrencyType">Local currency type.</param>
		/// <param name="special">Special.</param>
		/// <param name="specialId">Special identifier.</param>
		/// <param name="storeSku">Store sku.</param>
		/// <param name="gameSku">Game sku.</param>
		/// <param name="paymentId">Payment identifier.</param>
		/// <param name="context">Context.</param>
		/// <param name="extras">Extras.</param>
		public void TrackPayment(bool success, string error, int amountLocal, int amountUs, string localCurrencyType,
			string special, string specialId, string storeSku, string gameSku, string paymentId, string context, params object[] extras)
		{
			AnalyticsService.Instance.TrackPayment(success, error, amountLocal, amountUs, localCurrencyType, special,
				specialId, storeSku, gameSku, paymentId, context, extras);

			// Failed payments reach analytics only. The running total, attribution and experiments
			// see successful payments only.
			if (success)
			{
				// Only positive US amounts are added to the stored running total. For example,
				// nothing stored, then 499, gives 499; a later 199 gives 698.
				if (amountUs > 0)
				{
					int totalPayments = 0;
					if (PlayerPrefs.HasKey(totalPaymentsPrefKey))
					{
						totalPayments = PlayerPrefs.GetInt(totalPaymentsPrefKey);
					}
					totalPayments += amountUs;
					PlayerPrefs.SetInt(totalPaymentsPrefKey, totalPayments);
				}

				string specialIdNonNull = special == null ? string.Empty : special;
				string currencyNonNull = null;
				int amountNonNull = 0;

				// A local amount of zero or less is replaced by the US amount in "USD". For
				// example, amountLocal 0 and amountUs 499 give (499, "USD"), while amountLocal 350
				// and amountUs 499 give (350, localCurrencyType).
				if (amountLocal <= 0 && amountUs > 0)
				{
					currencyNonNull = "USD";
					amountNonNull = amountUs;
				}
				else
				{
					currencyNonNull = localCurrencyType;
					amountNonNull = amountLocal;
				}

				AttributionWrapper.Instance.TrackIap(specialIdNonNull, storeSku, amountNonNull, currencyNonNull);
				experimentsService.TrackPayment(success, error, amountLocal, amountUs, localCurrencyType, special, specialId, storeSku, gameSku, paymentId, context);
			}
		}

		/// <summary>
		/// Track the result of an attempted payment within the game.
		/// </summary>
		/// <param name="success">If set to <c>true</c> success.</param>
		/// <param name="error">Error.</param>
		/// <param name="amountLocal">Amount local.</param>
		/// <param name="amountUs">Amount us.</param>
		/// <param name="localCurrencyType">Local currency type.</param>
		/// <param name="special">Special.</param>
		/// <param name="specialId">Special identifier.</param>
		/// <param name="storeSku">Store sku.</param>
		/// <param name="gameSku">Game sku.</param>
		/// <param name="paymentId">Payment identifier.</param>
		/// <param name="context">Context.</param>
		/// <param name="extras">Extras.</param>
		public void TrackPayment(bool success, string error, int amountLocal, int amountUs,
			string localCurrencyType, string special, string specialId, string storeSku, string gameSku, string paymentId, string context,
			Dictionary<string, object> extras)
		{
			TrackPayment(success, error, amountLocal, amountUs, localCurrencyType, special, specialId, storeSku, gameSku, paymentId, context, Flatten(extras));
		}

		/// <summary>
		/// Tracks a level up event.
		/// </summary>
		/// <param name="level">Level.</param>
		/// <param name="extras">Extras.</param>
		public void TrackLevelUp(string level, params object[] extras)
		{
			// An empty level is rejected before anything is tracked or stored.
			if (string.IsNullOrEmpty(level))
			{
				SPLogger.LogWarning("Level can not be null or empty");

				return;
			}

			// The stored level is read as the previous level before it is overwritten, so this
			// order matters. For example, stored "3" and new "4" send ("3", "4"). The first
			// level-up after install passes null as the previous level.
			AnalyticsService.Instance.TrackLevelUp(PersistedPlayerLevel, level, extras);
			AttributionWrapper.Instance.TrackLevelUp(PersistedPlayerLevel, level);
			PersistedPlayerLevel = level;
			experimentsService.TrackLevelUp(level);
		}

		/// <summary>
		/// Tracks a level up event.
		/// </summary>
		/// <param name="level">Level.</param>
		/// <param name="extras">Extras.</param>
		public void TrackLevelUp(string level, Dictionary<string, object> extras)
		{
			TrackLevelUp(level, Flatten(extras));
		}

		/// <summary>
		/// Track a registration event
		/// </summary>
		/// <param name="email">Email.</param>
		/// <param name="registrationType">Registration type.</param>
		/// <param name="error">Error.</param>
		/// <param name="isNew">If set to <c>true</c> is new.</param>
		/// <param name="extras">Extras.</param>
		public void TrackRegistration(string email, string registrationType, string error, bool isNew, params object[] extras)
		{
			AnalyticsService.Instance.TrackRegistration(email, registrationType, error, isNew, extras);

			// Only an error-free registration is stored and forwarded. The email is written even
			// when empty, replacing an older one, but attribution receives it only when non-empty.
			if (string.IsNullOrEmpty(error))
			{
				// Save email for later use
				PlayerPrefs.SetString(emailPrefKey, email);
				AttributionWrapper.Instance.TrackNewAccountCreated();

				if (!string.IsNullOrEmpty(email))
				{
					AttributionWrapper.Instance.SetUserEmail(email);
				}

				experimentsService.TrackRegistration(email, registrationType, error, isNew);
			}
		}

		/// <summary>
		/// Track a registration event
		/// </summary>
		/// <param name="email">Email.</param>
		/// <param name="registrationType">Registration type.</param>
		/// <param name="error">Error.</param>
		/// <param name="isNew">If set to <c>true</c> is new.</param>
		/// <param name="extras">Extras.</param>
		public void TrackRegistration(string email, string registrationType, string error, bool isNew, Dictionary<string, object> extras)
		{
			TrackRegistration(email, registrationType, error, isNew, Flatten(extras));
		}

		/// <summary>
		/// Track a viral event.
		/// </summary>
		/// <param name="viralType">Viral type. One of "Facebook or SMS"</param>
		/// <param name="extras">Extras.</param>
		public void TrackViral(string viralType, params object[] extras)
		{
			AnalyticsService.Instance.TrackViral(viralType, extras);

			// Matching ignores case under the current culture, so "facebook" and "FACEBOOK" both
			// match. Any other value goes only to analytics and experiments.
			if (string.Equals("Facebook", viralType, StringComparison.CurrentCultureIgnoreCase))
			{
				AttributionWrapper.Instance.TrackSentFacebookInvite();
			}
			else if (string.Equals("SMS", viralType, StringComparison.CurrentCultureIgnoreCase))
			{
				AttributionWrapper.Instance.TrackSentSmsInvite();
			}

			experimentsService.TrackViral(viralType, extras);
		}

		/// <summary>
		/// Track a viral event.
		/// </summary>
		/// <param name="viralType">Viral type. One of "Facebook or SMS"</param>
		/// <param name="extras">Extras.</param>
		public void TrackViral(string viralType, Dictionary<string, object> extras)
		{
			TrackViral(viralType, Flatten(extras));
		}

		/// <summary>
		/// Track promo events.
		/// </summary>
		/// <param name="action">Promo action. One of "impress", "click", "success", and "failure".</param>
		/// <param name="type">Promo type. One of "email", "facebook", "video_ad", "sms", "twitter", "internal_promo", "google_plus", and "prank_call".</param>
		/// <param name="promoId">Promo identifier.</param>
		/// <param name="extras">Extras.</param>
		public void TrackPromo(string action, string type, string promoId, params object[] extras)
		{
			AnalyticsService.Instance.TrackPromo(action, type, promoId, extras);
			experimentsService.TrackPromo(action, type, promoId);
		}

		/// <summary>
		/// Track promo events.
		/// </summary>
		/// <param name="action">Promo action. One of "impress", "click", "success", and "failure".</param>
		/// <param name="type">Promo type. One of "email", "facebook", "video_ad", "sms", "twitter", "internal_promo", "google_plus", and "prank_call".</param>
		/// <param name="promoId">Promo identifier.</param>
		/// <param name="extras">Extras.</param>
		public void TrackPromo(string action, string type, string promoId, Dictionary<string, object> extras)
		{
			TrackPromo(action, type, promoId, Flatten(extras));
		}

		/// <summary>
		/// Track an in-game achievement
		/// </summary>
		/// <param name="achievementId">Achievement identifier.</param>
		/// <param name="name">Name.</param>
		/// <param name="achievementSystem">Achievement categories you've already set up.
		/// You can create achievements later, once your game is live, but we recommend you predefine your <c>achievementSystems</c> here.</param>
		/// <param name="extras">Optional.</param>
		/// While the example below uses a different achievement system for an Easter Egg, you should use the same for linked achievements.
		/// It's best to create one <c>achievementSystem</c> for every <c>achievementLinkage</c> object you create.
		public void TrackAchievement(string achievementId, string name, string achievementSystem, params object[] extras)
		{
			AnalyticsService.Instance.TrackAchievement(achievementId, name, achievementSystem, extras);
			experimentsService.TrackAchievement(achievementId, name, achievementSystem);
		}

		/// <summary>
		/// Track an in-game achievement
		/// </summary>
		/// <param name="achievementId">Achievement identifier.</param>
		/// <param name="name">Name.</param>
		/// <param name="achievementSystem">Achievement categories you've already set up.
		/// You can create achievements later, once your game is live, but we recommend you predefine your <c>achievementSystems</c> here.</param>
		/// <param name="extras">Optional.</param>
		/// While the example below uses a different achievement system for an Easter Egg, you should use the same for linked achievements.
		/// It's best to create one <c>achievementSystem</c> for every <c>achievementLinkage</c> object you create.
		public void TrackAchievement(string achievementId, string name, string achievementSystem, Dictionary<string, object> extras)
		{
			TrackAchievement(achievementId, name, achievementSystem, Flatten(extras));
		}

		/// <summary>
		/// Track to log a Cymetec user connecting with a third-party.
		/// </summary>
		/// <param name="connection">Connection. Name of third parties.</param>
		/// <param name="firstName">First name.</param>
		/// <param name="lastName">Last name.</param>
		/// <param name="gender">Gender.</param>
		/// <param name="birthYear">Birth year as YYYY.</param>
		/// <param name="birthMonth">Birth month as MM.</param>
		/// <param name="birthDay">Birth day as DD.</param>
		/// <param name="id">Unique identifier for the user (e.g. Facebook ID).</param>
		/// <param name="email">User email. For Facebook, this parameter should be the email inputted by a user when connecting.</param>
		/// <param name="extras">Extras.</param>
		public void TrackConnect(string connection, string firstName, string lastName, CymetecPlatformEnums.Gender gender,
			int birthYear, int birthMonth, int birthDay, string id, string email, params object[] extras)
		{
			// The first name is stored even when null or empty, replacing the previous one. The
			// email is stored only when non-empty, so an empty email keeps the older one.
			PlayerPrefs.SetString(firstNamePrefKey, firstName);

			if (!string.IsNullOrEmpty(email))
			{
				PlayerPrefs.SetString(emailPrefKey, email);
			}

			AnalyticsService.Instance.TrackConnect(connection, firstName, lastName, (Gender)gender, birthYear, birthMonth, birthDay, id, email, extras);

			AttributionWrapper.Instance.SetGender(gender);

			if (!string.IsNullOrEmpty(email))
			{
				AttributionWrapper.Instance.SetUserEmail(email);

				// Help user info is updated only when an email is present.
				helpManager.SetUserInfo(firstName, email);
			}

			experimentsService.TrackConnect(connection, firstName, lastName, gender, birthYear, birthMonth, birthDay, id, email);
		}

		/// <summary>
		/// Track to log a Cymetec user connecting with a third-party.
		/// </summary>
		/// <param name="connection">Connection. Name of third parties.</param>
		/// <param name="firstName">First name.</param>
		/// <param name="lastName">Last name.</param>
		/// <param name="gender">Gender.</param>
		/// <param name="birthYear">Birth year as YYYY.</param>
		/// <param name="birthMonth">Birth month as MM.</param>
		/// <param name="birthDay">Birth day as DD.</param>
		/// <param name="id">Unique identifier for the user (e.g. Facebook ID).</param>
		/// <param name="email">User email. For Facebook, this parameter should be the email inputted by a user when connecting.</param>
		/// <param name="extras">Extras.</param>
		public void TrackConnect(string connection, string firstName, string lastName, CymetecPlatformEnums.Gender gender,
			int birthYear, int birthMonth, int birthDay, string id, string email, Dictionary<string, object> extras)
		{
			TrackConnect(connection, firstName, lastName, gender, birthYear, birthMonth, birthDay, id, email, Flatten(extras));
		}

		/// <summary>
		/// Track an ad event
		/// </summary>
		/// <param name="adEvent">Ad event.</param>
		/// <param name="isBackfill">If set to <c>true</c> is backfill.</param>
		/// <param name="adFailureReason">Ad failure reason.</param>
		/// <param name="adNetwork">Ad network.</param>
		/// <param name="adType">Ad type.</param>
		/// <param name="extras">Extras.</param>
		public void TrackAd(AdEvent adEvent, bool isBackfill, string adFailureReason, string adNetwork, AdType adType, params object[] extras)
		{
			// Only incentivized and interstitial ads get mediator fields. The mediator string
			// depends on the ad type: one value for incentivized, another for interstitial.
			if (adType == AdType.INCENTIVIZED || adType == AdType.INTERSTITIAL)
			{
				// This format will only be interstital OR incentiviized.
				string adMediator = "mopub";
				if (adType == AdType.INCENTIVIZED)
				{
					adMediator = "upsight";
				}

				// The four fields are appended only when remote config holds settings for that
				// mediator. Otherwise extras are sent unchanged.
				if (remoteConfig.AdConfigManager.ContainsNetworkConfig(adMediator))
				{
					extras = AnalyticsService.ConcatParameters(extras, "ad_mediator", adMediator,
					"location_tracking", remoteConfig.AdConfigManager.GetLocationTracking(adMediator),
					"age_tracking", remoteConfig.AdConfigManager.GetAgeTracking(adMediator),
					"gender_tracking", remoteConfig.AdConfigManager.GetGenderTracking(adMediator));
				}
			}
			AnalyticsService.Instance.TrackAd(adEvent, isBackfill, adFailureReason, adNetwork, adType, extras);
		}

		/// <summary>
		/// Track an ad event
		/// </summary>
		/// <param name="adEvent">Ad event.</param>
		/// <param name="isBackfill">If set to <c>true</c> is backfill.</param>
		/// <param name="adFailureReason">Ad failure reason.</param>
		/// <param name="adNetwork">Ad network.</param>
		/// <param name="adType">Ad type.</param>
		/// <param name="extras">Extras.</param>
		public void TrackAd(AdEvent adEvent, bool isBackfill, string adFailureReason, string adNetwork, AdType adType, Dictionary<string, object> extras)
		{
			TrackAd(adEvent, isBackfill, adFailureReason, adNetwork, adType, Flatten(extras));
		}

		/// <summary>
		/// Track ad events
		/// </summary>
		/// <param name="adEvent">Ad event.</param>
		/// <param name="adFailureReason">Ad failure reason.</param>
		/// <param name="adNetwork">Ad network.</param>
		/// <param name="adType">Ad type.</param>
		/// <param name="extras">Extras.</param>
		public void TrackAdController(AdEvent adEvent, string adFailureReason, string adNetwork, AdType adType, params object[] extras)
		{
			AnalyticsService.Instance.TrackAdController(adEvent, adFailureReason, adNetwork, adType, extras);
		}

		/// <summary>
		/// Track ad events
		/// </summary>
		/// <param name="adEvent">Ad event.</param>
		/// <param name="adFailureReason">Ad failure reason.</param>
		/// <param name="adNetwork">Ad network.</param>
		/// <param name="adType">Ad type.</param>
		/// <param name="extras">Extras.</param>
		public void TrackAdController(AdEvent adEvent, string adFailureReason, string adNetwork, AdType adType, Dictionary<string, object> extras)
		{
			TrackAdController(adEvent, adFailureReason, adNetwork, adType, Flatten(extras));
		}

		/// <summary>
		/// Track ab test events
		/// </summary>
		/// <param name="test">Test.</param>
		/// <param name="variant">Variant.</param>
		public void TrackABTest(string test, string variant)
		{
			AnalyticsService.Instance.AssignABTest(test, variant);
		}

		/// <summary>
		/// Track error notifications
		/// </summary>
		/// <param name="errorType">Error type.</param>
		/// <param name="extras">Extras.</param>
		public void TrackErrorNotification(string errorType, Dictionary<string, object> extras)
		{
			AnalyticsService.Instance.TrackErrorNotification(errorType, Flatten(extras));
		}

		/// <summary>
		/// Track application heartbeats
		/// </summary>
		/// <param name="extras">Extras.</param>
		internal void TrackHeartbeat(params object[] extras)
		{
			AnalyticsService.Instance.TrackHeartbeat(extras);
		}

		/// <summary>
		/// Track custom events.
		/// </summary>
		/// <param name="eventName">Event name.</param>
		/// <param name="extras">Extras.</param>
		public void TrackCustomEvent(string eventName, params object[] extras)
		{
			AnalyticsService.Instance.TrackEvent(AnalyticsEventType.Game, eventName, AnalyticsEventPriority.Medium, extras);

			// NOTE: Marketing exp will not pick up metrics via this method, they must use a method which tracks to both TITAN and Marketing Exp
		}

		/// <summary>
		/// Track custom events.
		/// </summary>
		/// <param name="eventName">Event name.</param>
		/// <param name="extras">Extras.</param>
		public void TrackCustomEvent(string eventName, Dictionary<string, object> extras)
		{
			TrackCustomEvent(eventName, Flatten(extras));
		}

		/// <summary>
		/// Track custom events, optionally also to marketing experimentation.
		/// </summary>
		/// <param name="eventName">Event name.</param>
		/// <param name="extras">Extras.</param>
		/// <param name="trackMarketing">If set to <c>true</c> the event is also tracked to marketing experimentation.</param>
		public void TrackCustomEvent(string eventName, Dictionary<string, object> extras, bool trackMarketing)
		{
			// Analytics gets the flattened pairs. Experiments get the original dictionary.
			TrackCustomEvent(eventName, Flatten(extras));

			if (trackMarketing)
			{
				experimentsService.TrackCustomEvent(eventName, extras);
			}
		}

		/// <summary>
		/// Track data from leanplum before a card is opened.
		/// </summary>
		/// <param name="jsonString">Interstitial data as json.</param>
		public void TrackInterstitial(string jsonString) 
		{
			// Missing or empty fields are left out. The "leanplum" event is still sent, also to
			// marketing, even when no field is present.
			JSONNode parsed = JSON.Parse(jsonString);

			Dictionary<string, object> extras = new Dictionary<string, object>();

			string interstitialType = (string)parsed["interstitial_type"];
			if (!string.IsNullOrEmpty(interstitialType))
			{
				extras.Add("interstitial_type", interstitialType);
			}

			string action = (string)parsed["interstitial_action"];
			if (!string.IsNullOrEmpty(action)) 
			{			
				extras.Add("interstitial_action", action);
			}

			string info = (string)parsed["interstitial_info"];
			if (!string.IsNullOrEmpty(info))
			{			
				extras.Add("interstitial_info", info);
			}

			TrackCustomEvent("leanplum", extras, true);
		}
		#endregion

		#region Performance Reporting
		
		/// <summary>
		/// Start the Install Timer.
		/// </summary>
		/// <param name="forceReset">If set to <c>true</c> force reset.</param>
		public void StartInstallTimer(bool forceReset = false) {
			this.performanceReportingManager.StartInstallTimer(forceReset);
		}
		
		/// <summary>
		/// Stop the Install Timer.
		/// </summary>
		public void StopInstallTimer() {
			this.performanceReportingManager.StopInstallTimer();
		}
		
		/// <summary>
		/// Start the Startup Timer.
		/// </summary>
		public void StartStartupTimer() {
			this.performanceReportingManager.StartStartupTimer();
		}
		
		/// <summary>
		/// Stop the Startup Timer.
		/// </summary>
		public void StopStartupTimer() {
			this.performanceReportingManager.StopStartupTimer();
		}
		
		/// <summary>
		/// Track Startup events.
		/// </summary>
		/// <param name="label">Label.</param>
		public void TrackStartupEvent(string label) {
			this.performanceReportingManager.TrackStartupEvent(label);
		}
		
		#endregion
		
		#region Player Profile Implementation

		/// <summary>
		/// Sets the player's age.
		/// </summary>
		/// <param name="age">Age.</param>
		public void SetProfileAge(int age)
		{
			AnalyticsService.Instance.TrackAge(age);
			AttributionWrapper.Instance.SetAge(age);
			experimentsService.SetProfileAge(age);
		}

		/// <summary>
		/// Remove the player's age.
		/// </summary>
		public void RemoveProfileAge()
		{
			AnalyticsService.Instance.RemoveAge();
		}

		/// <summary>
		/// Sets the profile gender.
		/// </summary>
		/// <param name="gender">Gender.</param>
		public void SetProfileGender(CymetecPlatformEnums.Gender gender)
		{
			AnalyticsService.Instance.TrackGender(gender.ToString());
			AttributionWrapper.Instance.SetGender(gender);
			experimentsService.SetProfileGender(gender);
		}

		/// <summary>
		/// Remove the player's gender
		/// </summary>
		public void RemoveProfileGender()
		{
			AnalyticsService.Instance.RemoveGender();
		}

		/// <summary>
		/// Sets the player's userId.
		/// </summary>
		/// <param name="userId">User id.</param>
		public void SetProfileUserId(string userId)
		{
			// The stored id is what UserId returns, and what InternalInitialize uses to fetch
			// segments on the next start.
			PlayerPrefs.SetString(userIdPrefKey, userId);
			AddCustomHelpMetadata("user_id", userId);
			AnalyticsService.Instance.TrackUserID(userId);
			AttributionWrapper.Instance.SetUserId(userId);
			experimentsService.SetProfileUserId(userId);

			// The segment result comes back through SegmentJsonUpdated, which updates player info,
			// help segments and, after remote config, ad tracking.
			userSegmentManager.UpdateSegmentJson(userId, sdkConfig.TitanKey);

			errorReporterManager.SetCustomData("user", "userId", userId);
			AdsManager.SetUserId(userId);
		}

		/// <summary>
		/// Remove the player's userId.
		/// </summary>
		public void RemoveProfileUserId()
		{
			AnalyticsService.Instance.RemoveUserID();
		}

		/// <summary>
		/// Sets the player's username.
		/// </summary>
		/// <param name="userName">User name.</param>
		public void SetProfileUserName(string userName)
		{
			PlayerPrefs.SetString(usernamePrefKey, userName);
			AttributionWrapper.Instance.SetUserName(userName);
			errorReporterManager.SetUserName(userName);
		}

		/// <summary>
		/// Remove the player's username. 
		/// </summary>
		public void RemoveProfileUserName()
		{
			// First name is tied to some FB integrations, removing it could cause issues.
		}

		/// <summary>
		/// Sets the player's email.
		/// </summary>
		/// <param name="userEmail">User email.</param>
		public void SetProfileUserEmail(string userEmail)
		{
			PlayerPrefs.SetString(emailPrefKey, userEmail);
			AttributionWrapper.Instance.SetUserEmail(userEmail);
		}

		/// <summary>
		/// Remove the player's email.
		/// </summary>
		public void RemoveProfileUserEmail()
		{

		}

		/// <summary>
		/// Sets the player's facebook ID.
		/// </summary>
		/// <param name="id">Identifier.</param>
		public void SetProfileFacebookId(string id)
		{
			AnalyticsService.Instance.TrackFacebookID(id);
			AttributionWrapper.Instance.SetFacebookId(id);
		}

		/// <summary>
		/// Remove the player's facebook ID.
		/// </summary>
		public void RemoveProfileFacebookId()
		{
			AnalyticsService.Instance.RemoveFacebookID();
		}

		/// <summary>
		/// Sets the player's push notification provided by Google Play Services.
		/// Currently, Cloud Messaging (GCM) support has been deprecated on Titan and Leanplum due to a lack of value.
		/// </summary>
		/// <param name="pushToken">Push token.</param>
		public void SetProfilePushToken(string pushToken)
		{
			AnalyticsService.Instance.TrackPushToken(pushToken);
		}

		/// <summary>
		/// Remove the player's push token.
		/// </summary>
		public void RemoveProfilePushToken()
		{
			AnalyticsService.Instance.RemovePushToken();
		}

		/// <summary>
		/// Sets the player's location using latitude and longitude.
		/// </summary>
		/// <param name="lat">Lat.</param>
		/// <param name="lng">Lng.</param>
		public void SetProfileLocation(double lat, double lng, double alt = 0)
		{
			// "{0:n6}" gives six decimals, with group separators and decimal mark from the current
			// culture. For example, 12.3456789 becomes "12.345679". The float casts below keep
			// only about seven significant digits.
			AnalyticsService.Instance.TrackLat(string.Format( "{0:n6}", lat ));
			AnalyticsService.Instance.TrackLng(string.Format( "{0:n6}", lng ));
			AttributionWrapper.Instance.TrackLocation(lat, lng, alt);
			playerInfoManager.SetLocation((float)lat, (float)lng);
		}

		/// <summary>
		/// Remove the player's location.
		/// </summary>
		public void RemoveProfileLocation()
		{
			AnalyticsService.Instance.RemoveLat();
			AnalyticsService.Instance.RemoveLng();
		}

		/// <summary>
		/// Set the player's store via predefined enum
		/// </summary>
		/// <param name="store"></param>
		public void SetProfileStore(CymetecPlatformEnums.Store store)
		{
			AnalyticsService.Instance.TrackStore(store.ToString().ToLowerInvariant());
		}

		/// <summary>
		/// Set the player's store via string
		/// </summary>
		/// <param name="store"></param>
		public void SetProfileStore(string store)
		{
			AnalyticsService.Instance.TrackStore(store.ToLowerInvariant());
		}

		/// <summary>
		/// Remove the player's store
		/// </summary>
		public void RemoveProfileStore()
		{
			AnalyticsService.Instance.RemoveStore();
		}

		/// <summary>
		/// Sets a custom profile attribute.
		/// </summary>
		/// <param name="name">Attribute Name. Lower_snake_case. No major punctuation. </param>
		/// <param name="value">Attribute Value. Must be a string, int, float, or bool</param>
		public void SetProfileCustomProperty(string name, object value, bool isMarketing = false)
		{
			// Accepted values are string, int, float, bool, long and double. Null and any other
			// type only log an error. The marketing copy is made only for accepted values.
			if (IsValidDevicePropertyValue(value)) {
				AnalyticsService.Instance.SetDeviceProperty(name, value);

				if (isMarketing)
				{
					experimentsService.SetProfileCustom(name, value);
				}
			} else {
				SPLogger.LogError("Unsupported value in SetProfileCustomProperty. Use a string, int, float or bool.");
			}
		}

		private bool IsValidDevicePropertyValue(object value) {
			return value != null && (value is string || value is int || value is float || value is bool || value is long || value is double);
		}

		/// <summary>
		/// Remove a custom profile attribute by name. 
		/// </summary>
		/// <param name="name">Attribute Name. Lower_snake_case. No major punctuation.</param>
		public void RemoveProfileCustomProperty(string name)
		{
			AnalyticsService.Instance.ClearDeviceProperty(name);
		}
		[Obsolete]
		public bool IsMessageCenterActive {
			set {}
		}

		/// <summary>
		/// Sets the version you wish to be used for Matt Attribution
		/// This is useful if you want to attribute under a client facing version instead of the one in the manifest
		/// </summary>
		/// <param name="version">Version String for Attribution Version - Make your string length = number of matching charactesr between your app version and ios</param>
		public void SetCustomAppVersion(string version)
		{
			AttributionWrapper.Instance.SetAppVersion(version);
		}

		/// <summary>
		/// If the push notification permission has not yet been approved then this will cause one of the native push permission alerts to appear. 
		/// If permission for push notifications has already been approved or rejected then this has no effect.
		/// </summary>
		public void TryToApproveNotifications()
		{
			NativeServices.Instance.TryToApproveNotifications();
		}

		/// <summary>
		/// Schedules a local push notification to appear after the specified number of seconds.
		/// </summary>
		/// <param name="msg">Text to appear in push notificaiton</param>
		/// <param name="secondsUntilShown">Number of seconds that the notification will wait to appear on the device device. Note that device needs to in the background for the notification to appear.</param>
		public void ScheduleLocalPushNotification(string msg, int secondsUntilShown)
		{
			NativeServices.Instance.ScheduleLocalPushNotification(msg, secondsUntilShown);
		}

		/// <summary>
		/// This method clears all notifications scheduled before.
		/// Scheduled notifications with given target class are removed from the Notification Center and immediately canceled.
		/// If there are no scheduled notifications nothing happens.
		/// </summary>
		public void ClearLocalPushNotifications()
		{
			NativeServices.Instance.ClearLocalPushNotifications();
		}

		/// <summary>
		/// Handles the native uri/deep link callbacks on ios or android.
		/// Called from native ios open url methods and android device-side code so that app-level code can handle "deep links"
		/// </summary>
		/// <param name="uriString">Uri string.</param>
		public void HandleNativeOpenUrl(string uriString)
		{
			// CR: Side effect from native calls. Not a "Public API".
			// Your handler will be called when this is called and there has been a delay
			// bootstrapping the app (loading resources, showing logos, etc) before your first useful frame.
			Uri uri = null;
			try
			{
				uri = new Uri(uriString);
			}
			catch (Exception e)
			{
				SPLogger.LogWarning("Failed to parse deep link uri [" + uriString + "]: " + e);
			}

			// A string that fails to parse still produces a call, with a null Uri, so handlers and
			// the queue must accept null.
			if (OnDeepLinkRequested != null)
			{
				OnDeepLinkRequested(uri);
			}
			else if (pendingDeepLinkRequests != null)
			{
				pendingDeepLinkRequests.Add(uri);
			}
		}

		/// <summary>
		/// Sets a flag when it is safe for our CymetecPlatform gameobject to receive remote notification data and invoke our callback.
		/// Cymetec.CymetecPlatform.HandleNativeRemoteNotificationData will store notification data if it receives the data before buildbundles is applied. Use OnRemoteNotificationData to handle.
		/// </summary>
		public void SetReadyForRemoteNotificationData()
		{
			// Each kind of notification has one pending slot. A slot is emptied only when its
			// handler exists, so data waits across calls until a handler is attached.
			if (pendingRemoteNotificationData != null && OnRemoteNotificationDataReceived != null)
			{
				OnRemoteNotificationDataReceived(pendingRemoteNotificationData);
				pendingRemoteNotificationData = null;
			}

			if (pendingLocalNotificationData != null && OnLocalNotificationDataReceived != null)
			{
				OnLocalNotificationDataReceived(pendingLocalNotificationData);
				pendingLocalNotificationData = null;
			}

			if (pendingNotificationReceivedData != null && OnNotificationReceived != null)
			{
				OnNotificationReceived(pendingNotificationReceivedData);
				pendingNotificationReceivedData = null;
			}
		}

		/// <summary>
		/// Sets a flag when it is safe for our CymetecPlatform gameobject to receive deep link requests and invoke our callback.
		/// When launching the app directly from a deeplink URI, HandleNativeOpenUrl will store the uri for later use. 
		/// </summary>
		public void SetReadyForDeepLinks()
		{
			// Queued links are delivered in arrival order. The queue is discarded even when no
			// handler is attached, so those links are lost.
			if (OnDeepLinkRequested != null)
			{
				foreach (Uri uri in pendingDeepLinkRequests)
				{
					OnDeepLinkRequested(uri);
				}
			}
			// Set to null even when nothing was delivered, which marks deep links as ready.
			pendingDeepLinkRequests = null;
		}

		/// <summary>
		/// Register a callback to be called when a promo is shown
		/// </summary>
		/// <param name="receiver">Receiver.</param>
		public void AddShowPromoReceiver(Action receiver)
		{
			experimentsService.OnPromoShown += receiver;
		}

		/// <summary>
		/// Remove a callback that was registered to be called when a promo is shown
		/// </summary>
		/// <param name="receiver">Receiver.</param>
		public void RemoveShowPromoReceiver(Action receiver)
		{
			experimentsService.OnPromoShown -= receiver;
		}

		/// <summary>
		/// Update help notification count. Listen to updates with OnHelpNotificationCountReceived.
		/// </summary>
		public void UpdateHelpNotificationCount()
		{
			helpManager.UpdateHelpNotificationCount();
		}

		/// <summary>
		/// Show the help io dialogue.
		/// </summary>
		public void ShowHelp()
		{
			helpManager.ShowHelp();
		}

		/// <summary>
		/// Show the help io dialogue but jump straight the FAQ.
		/// </summary>
		/// <param name="faqId">Faq identifier.</param>
		public void ShowFAQ(string faqId)
		{
			helpManager.ShowFAQ(faqId);
		}

		/// <summary>
		/// Show the help io dialogue but jump straight to the section of the FAQ.
		/// </summary>
		/// <param name="sectionFaqId">Section faq identifier.</param>
		public void ShowFAQSection(string sectionFaqId)
		{
			helpManager.ShowFAQSection(sectionFaqId);
		}

		private void UpdateHelpshiftMetadata()
		{
			helpManager.UpdateHelpshiftMetadata();
		}

		/// <summary>
		/// Closes the helpshift dialogue.
		/// </summary>
		public void CloseHelpshiftDialogue()
		{
			helpManager.CloseHelpshiftDialogue();
		}

		#endregion

		#region Helpshift Events

		/// <summary>
		/// The trailing arguments become one key/value pair, so this sends event "helpshift" with
		/// extras ["faq_opened", true]. These Helpshift events go to analytics only.
		/// </summary>
		public void helpshiftSessionBegan(string s)
		{
			TrackCustomEvent("helpshift", "faq_opened", true);
		}

		public void helpshiftSessionEnded(string s)
		{
			TrackCustomEvent("helpshift", "faq_closed", true);
		}

		public void newConversationStarted(string s)
		{
			TrackCustomEvent("helpshift", "unique_conversation_started", true);
		}

		public void userRepliedToConversation(string s)
		{
			//Helpshift provides a table of notification messages for this event at 
			//https://github.com/Helpshift/helpshift-unity-plugin/issues/3#issuecomment-59159618
			if (s.Equals("User accepted the solution"))
			{
				TrackCustomEvent("helpshift", "accepted_resolution", true);
			}
			else if (s.Equals("User rejected the solution"))
			{
				TrackCustomEvent("helpshift", "rejected_resolution", true);
			}
			else
			{
				TrackCustomEvent("helpshift", "user_responded", true);
			}
		}

		public void userCompletedCustomerSatisfactionSurvey(string s)
		{
			// Only surveys with a "rating" key are tracked. Convert.ToInt32 rounds a fractional
			// rating to the nearest whole number, so 4.6 becomes 5.
			Dictionary<string, object> responseTable = HSMiniJSON.Json.Deserialize(s) as Dictionary<string, object>;
			if (responseTable.ContainsKey("rating"))
			{
				TrackCustomEvent("helpshift", "survey_score", Convert.ToInt32(responseTable["rating"]));
			}
		}

		public void updateMetaData()
		{
			UpdateHelpshiftMetadata();
		}

		/// <summary>
		/// Adds a custom help tag, may be called on StartUp.
		/// </summary>
		/// <param name="tag">Tag.</param>
		public void AddCustomHelpTag(string tag)
		{
			helpManager.AddCustomHelpTag(tag);
		}

		/// <summary>
		/// Removes a custom help tag.
		/// </summary>
		/// <param name="tag">Tag.</param>
		public void RemoveCustomHelpTag(string tag)
		{
			helpManager.RemoveCustomHelpTag(tag);
		}
		
		/// <summary>
		/// Adds a custom help meta data. Is called once before showing the help Io.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="val">Value.</param>
		public void AddCustomHelpMetadata(string key, string val)
		{
			helpManager.AddCustomHelpMetadata(key, val);
		}

		/// <summary>
		/// Removes the custom help meta data.
		/// </summary>
		/// <param name="key">Key.</param>
		public void RemoveCustomHelpMetadata(string key)
		{
			helpManager.RemoveCustomHelpMetadata(key);
		}
		#endregion

		#region Helpshift Custom Data

		/// <summary>
		/// Gets the help notification count via a custom event
		/// </summary>
		/// <param name="c">The count to be obtained</param>
		public void didReceiveNotificationCount(string c)
		{
			int count = 0;
			// A count that is not an integer leaves the previous count in place and raises no
			// event.
			if (int.TryParse(c, out count)) 
			{
				HelpShiftNotificationCount = count;
				if (OnHelpNotificationCountReceived != null)
				{
					OnHelpNotificationCountReceived(count);
				}
			}
		}

		/// <summary>
		/// Returns the typed value of any Leanplum variable. If the named variable does not exist we will return default(T).
		/// If you request the wrong type (ie: an int variable requested as a string) we will return null.
		/// </summary>
		/// <typeparam name="T">The value for any named variable you have surfaced with Leanplum. Acceptable types are T string, int, bool, float, Dictioanry<string, object>, and List<object>.</typeparam>
		/// <param name="name">Name.</param>
		public T GetVariableValue<T>(string name)
		{
			return experimentsService.GetVariableValue<T>(name);
		}

		[Obsolete("Please migrate to typed GetVariableValue", false)]
		public string GetVariableValue(string name)
		{
			return experimentsService.GetVariableValue<string>(name);
		}

		public void AddExperimentVariable(string variableName, string variablevalue)
		{
			experimentsService.AddVariable(variableName, variablevalue);
		}

		public void AddExperimentVariable(string variableName, bool variablevalue)
		{
			experimentsService.AddVariable(variableName, variablevalue);
		}

		public void AddExperimentVariable(string variableName, int variablevalue)
		{
			experimentsService.AddVariable(variableName, variablevalue);
		}

		public void AddExperimentVariable(string variableName, float variablevalue)
		{
			experimentsService.AddVariable(variableName, variablevalue);
		}

		public void AddExperimentVariable(string variableName, Dictionary<string, object> variableValue)
		{
			experimentsService.AddVariable(variableName, variableValue);
		}

		public void AddExperimentVariable(string variableName, List<object> variableValue)
		{
			experimentsService.AddVariable(variableName, variableValue);
		}

		/// <summary>
		/// We want to force a refresh to Marketing Experimentation.
		/// This will check if a new test is available based on the current profile and download/apply it -restart may be required if Leanplum sets restartNeeded flag
		/// </summary>
		public void ForceExperimentsContentUpdate()
		{
			experimentsService.ForceContentUpdate();
		}

		#endregion

		#region Ads Functions

		/// <summary>
		/// Access the internal Ads Manager API
		/// </summary>
		public AdsManager AdsManager
		{
			get { return adsManager; }
		}

		#endregion

		#region Push Notifications

		/// <summary>
		/// Handles the received device push notification registration id. If platform push is setup to resend GCM tokens, this will be called on every app open.
		/// </summary>
		/// <param name="token">Token.</param>
		public void HandleNativePushTokenReceived(string token)
		{
			// Null or empty tokens are ignored, so PushToken keeps the last non-empty value.
			if(!string.IsNullOrEmpty(token))
			{
				pushToken = token;
				if(OnPushTokenReceived != null)
				{
					OnPushTokenReceived(token);
				}
			}
		}

		/// <summary>
		/// Returns the push registration token once the value has been received.
		/// </summary>
		/// <value>The push token.</value>
		public string PushToken
		{
			get { return pushToken; }
		}

		/// <summary>
		/// Handles the native remote notification data and deserializes json string into a dictionary. Stores the remoteNotificationData to fire callbacks in SetReadyForRemoteNotificationData is no valid callbacks are registered.
		/// </summary>
		/// <param name="notificationDataJson">Notification data json.</param>
		public void HandleNativeRemoteNotificationData(string notificationDataJson)
		{
			Dictionary<string, object> notificationDataDict = Json.Deserialize(notificationDataJson) as Dictionary<string, object>;
			if(notificationDataDict == null)
			{
				SPLogger.Log("Ignoring remote notification data because it can't be parsed as a dictionary from json. This isn't necessarily a problem. Data received was: [" + notificationDataJson + "].");
				return;
			}

			// The open is tracked before any handler runs, including when the data is only queued.
			AnalyticsService.Instance.TrackNotificationOpen("remote", notificationDataJson);

			// CR: Side effect from native calls. Not a "Public API".
			// Your handler will be called at some point after the data is received even if no scene is loaded,
			// although there could be a delay after loading the app before your first useful frame (loading resources, showing logos, etc).
			if(OnRemoteNotificationDataReceived != null)
			{
				OnRemoteNotificationDataReceived(notificationDataDict);
			} else {
				// Only the latest undelivered payload is kept; an earlier pending one is
				// overwritten.
				pendingRemoteNotificationData = notificationDataDict;
			}

			// The comparison is exact and case-sensitive. Matching data is handed to the help
			// manager whether or not a handler received it.
			if (notificationDataDict.ContainsKey ("origin")) {
				if (notificationDataDict ["origin"].ToString () == "helpshift") {
					helpManager.PendingHelpData = notificationDataDict;
				}
			}
		}

		/// <summary>
		/// Handles the native local notification data and deserializes json string into a dictionary. Stores the localNotificationData to fire callbacks in SetReadyForRemoteNotificationData is no valid callbacks are registered.
		/// </summary>
		/// <param name="notificationDataJson">Notification data json.</param>
		public void HandleNativeLocalNotificationData(string notificationDataJson)
		{
			Dictionary<string, object> notificationDataDict = Json.Deserialize(notificationDataJson) as Dictionary<string, object>;
			if(notificationDataDict == null)
			{
				SPLogger.Log("Ignoring local notification data because it can't be parsed as a dictionary from json. This isn't necessarily a problem. Data received was: [" + notificationDataJson + "].");
				return;
			}

			AnalyticsService.Instance.TrackNotificationOpen("local", notificationDataJson);

			// CR: Side effect from native calls. Not a "Public API".
			// Your handler will be called at some point after the data is received even if no scene is loaded,
			// although there could be a delay after loading the app before your first useful frame (loading resources, showing logos, etc).
			if(OnLocalNotificationDataReceived != null)
			{
				OnLocalNotificationDataReceived(notificationDataDict);
			}
			else
			{
				pendingLocalNotificationData = notificationDataDict;
			}
		}
		
		/// <summary>
		/// Handles the native notification received and deserializes json string into a dictionary. Stores the dictionary to fire callbacks in SetReadyForRemoteNotificationData is no valid callbacks are registered.
		/// </summary>
		/// <param name="notificationPayload">Notification data json.</param>
		public void HandleNativeNotificationReceived(string notificationPayload)
		{
			// Unlike the remote and local handlers, a received payload is not tracked as an open.
			Dictionary<string, object> notificationDataDict = Json.Deserialize(notificationPayload) as Dictionary<string, object>;
			if(notificationDataDict == null)
			{
				SPLogger.Log("Ignoring notification payload because it can't be parsed as a dictionary from json. This isn't necessarily a problem. Data received was: [" + notificationPayload + "].");
				return;
			}

			// CR: Side effect from native calls. Not a "Public API".
			// Your handler will be called at some point after the data is received even if no scene is loaded,
			// although there could be a delay after loading the app before your first useful frame (loading resources, showing logos, etc).
			if(OnNotificationReceived != null)
			{
				OnNotificationReceived(notificationDataDict);
			}
			else
			{
				pendingNotificationReceivedData = notificationDataDict;
			}
		}

		#endregion

		/// <summary>
		/// Determines whether game has leanplum turned on.
		/// </summary>
		/// <returns><c>true</c> if this instance is leanplum active; otherwise, <c>false</c>.</returns>
		public bool IsLeanplumActive {
			get { return isLeanplumActive; }
		}

		#region Application Lifetime-specific code

		IEnumerator ServicePendingDeepLinkRequests()
		{
			yield return null;
			if(OnDeepLinkRequested != null)
			{
				foreach(Uri uri in pendingDeepLinkRequests)
				{
					OnDeepLinkRequested(uri);
				}
			}
			pendingDeepLinkRequests = null;
		}

		#endregion

		#region Utility

		private object[] Flatten(Dictionary<string, object> parameters)
		{
			// The result holds two slots per entry, key then value. For example, {"a": 1, "b":
			// "x"} becomes ["a", 1, "b", "x"], and an empty dictionary gives an empty array. The
			// dictionary must not be null, because Count is read first.
			object[] result = new object[parameters.Count*2];
			int i = 0;
			foreach(KeyValuePair<string, object> kvp in parameters)
			{
				result[i] = kvp.Key;
				result[i+1] = kvp.Value;
				i+=2;
			}
			return result;
		}

		/// <summary>
		/// setup our unity support instance messaging on the extremely off chance that we receive a notification before we've finished initializing
		/// we don't seem to be able to handle some classes in ios (like a nserror). Rather than risk handling an uncaught exception let's just
		/// try and wait until we've loaded everything
		/// </summary>
		/// <returns>The deferred.</returns>
		IEnumerator SetupDeferred()
		{
			// The native listeners are told Unity is ready only after at least one frame.
			yield return null;  // at least wait a frame before doing this as we need the unity activity to exist

			using (AndroidJavaClass gcm = new AndroidJavaClass("com.cymetec.unity.UnityGcmListenerService"))
			{
				using (AndroidJavaClass sActivity = new AndroidJavaClass("com.cymetec.unity.CymetecUnityActivity"))
				using (AndroidJavaClass snr = new AndroidJavaClass("com.cymetec.notifications.CymetecNotificationReceiver"))
				{
					// With ADM available only its handler is marked ready. Otherwise both the GCM
					// listener and the notification receiver are.
					if (sActivity.CallStatic<bool>("isAdmAvailable"))
					{
						using (AndroidJavaClass adm = new AndroidJavaClass("com.cymetec.unity.UnityAdmMessageHandler"))
						{
							adm.CallStatic("setUnityReady");
						}
					}
					else
					{
						gcm.CallStatic("setUnityReady");
						snr.CallStatic("setUnityReady");
					}
				}
			}

			// Help from a notification is invoked only after the native listeners have been marked
			// ready.
			SPLogger.Log("CymetecPlatform.SetupDeferred - triggering HelpManager's InvokeHelpFromNotification");
			helpManager.InvokeHelpFromNotification();
		}

		/// <summary>
		/// Provides access to any notifcation registration data stored by the platform
		/// </summary>
		/// <returns>The registration identifier.</returns>
		public string NotificationRegistrationId()
		{
			return null;
		}

		#endregion

		public void HandleNativeCrashReport(string data)
		{
			TrackCustomEvent("client_crash", "stacktrace", data, "type", "native");
		}

		public void LeaveErrorReportingBreadcrumb(string message)
		{
			errorReporterManager.Log(message);
		}

		public void ReportException(Exception e)
		{
			errorReporterManager.ReportException(e);
		}

		public void SetErrorReportingCustomData(string category, string attributeName, string attributeValue)
		{
			errorReporterManager.SetCustomData(category, attributeName, attributeValue);
		}

		#region Permissions

		/// <summary>
		/// Reports an interaction with an OS native pop up\dialogue
		/// </summary>
		/// <param name="dialogueType">The OS type of the dialogue - permission, or notification as of now</param>
		/// <param name="dialogueEvent">For a permission, the dialogueEvent would be this will always be a display event, as decline/accept/etc is of the app, not the OS responses</param>
		/// <param name="context">Which permission was queried</param>
		/// <param name="extras"></param>
		public void TrackOsDialogueInteraction(string dialogueType, string dialogueEvent, string context, params object[] extras)
		{
			AnalyticsService.Instance.TrackOsDialogueInteraction(dialogueType, dialogueEvent, context, extras);
		}

		/// <summary>
		/// Reports an interaction with an OS native pop up\dialogue
		/// </summary>
		/// <param name="dialogueType">The OS type of the dialogue - permission, or notification as of now</param>
		/// <param name="dialogueEvent">For a permission, the dialogueEvent would be this will always be a display event, as decline/accept/etc is of the app, not the OS responses</param>
		/// <param name="context">Which permission was queried</param>
		/// <param name="extras"></param>
		public void TrackOsDialogueInteraction(string dialogueType, string dialogueEvent, string context, Dictionary<string, object> extras)
		{
			TrackOsDialogueInteraction(dialogueType, dialogueEvent, context, Flatten(extras));
		}

		/// <summary>
		/// Requests that a dangerous permission be granted for the game. The permission should be added in the SDK config or its permissions dialog will not be shown
		/// </summary>
		/// <param name="permission">The permission that is requested. Can only request one permission at a time</param>
		/// <param name="permitted">Called when the permission is succesfully added to the game. This callback inherits the events from the onSuccess callback for requestPermissions in the openfeint platform. Note that should not be relied on. On Android 4.3 it will always get called with the permission name given (Example: android.permission.WRITE_EXTERNAL_STORAGE</param>
		/// <param name="notPermittedShowRationale">Called when the permission is rejected and the rational dialog will be shown. This can attempt to re-ask the player for the permission if appropriate. Inherits the events from the onFailure callback in requestPermissions in the openFeint platform.</param>
		/// <param name="notPermitted">Called when the permission is denied. User's rejection of the permission is final and further asking for permission will be unsuccesful. Note that should not be relied on. On Android 4.3 it will always get called with the permission name given (Example: android.permission.WRITE_EXTERNAL_STORAGE. This does mean its not possible to tell permitted and never permitted apart on OpenFeint platform prior Android 6</param>
		public void RequestPermission(DangerousAndroidPermission permission, Action<string> permitted, Action<string> notPermittedShowRationale, Action<string> notPermitted) {
			// When the permission is already held, permitted is called at once with the permission
			// name, and no display event or native request is made.
			if (CheckPermission(permission))
			{
				SPLogger.Log("Already has permission " + permission.ToString());
				if (permitted != null)
				{
					permitted(permission.ToString());
				}
			}
			else
			{
				// The display is tracked before the request, so it is recorded whatever the player
				// answers.
				TrackOsDialogueInteraction("permission", "display", permission.ToString());
				AndroidManifestPermission.RequestPermission(permission, permitted, notPermittedShowRationale, notPermitted);
			}
		}

		/// <summary>
		/// Shows the app info screen where the user can toggle permissions.
		/// </summary>
		public void ShowAppInfo()
		{
			// The app info screen is tracked as a permission display with context "AppInfo".
			AndroidManifestPermission.ShowAppInfo();
			TrackOsDialogueInteraction("permission", "display", "AppInfo");
		}

		/// <summary>
		/// Called by native code when a requested permission has been granted.
		/// </summary>
		/// <param name="permission">The permission which has been granted.</param>
		public void OnPermissionGranted(string permission)
		{
			// The permission string comes from native code as given and is forwarded before the
			// accept event is tracked. The two handlers below follow the same order.
			androidManifestPermission.OnPermissionGranted(permission);
			TrackOsDialogueInteraction("permission", "accept", permission);
		}

		/// <summary>
		/// Called by native code when a requested permission has been denied, but can show the rationale.
		/// </summary>
		/// <param name="permission">The permission which has been denied, but can show the rationale.</param>
		public void OnPermissionDeniedShowRationale(string permission)
		{
			androidManifestPermission.OnPermissionDeniedShowRationale(permission);
			TrackOsDialogueInteraction("permission", "decline can show rationale", permission);
		}

		/// <summary>
		/// Called by native code when a requested permission has been denied.
		/// </summary>
		/// <param name="permission">The permission which has been denied.</param>
		public void OnPermissionDenied(string permission)
		{
			androidManifestPermission.OnPermissionDenied(permission);
			TrackOsDialogueInteraction("permission", "decline", permission);
		}

		/// <summary>
		/// Returns True if the application has the dangerous permission. Will always return True on Android Lollipop and lower
		/// </summary>
		/// <returns><c>true</c>, if has dangerous permission was checked, <c>false</c> otherwise.</returns>
		public bool CheckPermission(DangerousAndroidPermission permission)
		{
			return AndroidManifestPermission.IsPermitted(permission);
		}

		#endregion
	}
}
