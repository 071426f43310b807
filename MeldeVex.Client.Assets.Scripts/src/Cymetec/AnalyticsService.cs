/*
 * Collects analytics events in memory, batches them and posts them as MessagePack to the
 * platform's event collector, using Unity coroutines and a background worker. Instantiate adds the
 * component, whose Awake sets the auth headers, then starts Init. Init registers the device for a
 * token, reports standard device properties, starts the connectivity and optional FPS monitors,
 * resends batches left on disk and then flushes on a timer. The Track methods turn their arguments
 * into key/value pairs and pass them to TrackEvent, which appends to pendingBatch under flushLock.
 * Flush clones and clears that batch, persists and serializes it off the main thread, then posts
 * it from the main thread; nothing is posted until a device token exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cymetec.Platform.MessagePack;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cymetec
{
	public class AnalyticsService : MonoBehaviour
	{
		/// <summary>
		/// Read by Awake and by every request URL, so it must be set before Instantiate; it also
		/// becomes the host prefix of the default collector URLs.
		/// </summary>
		public static string ApiKey {get;set;}
		/// <summary>
		/// Stamped onto each batch and registration; the Debug value also turns on argument
		/// validation in every Track method.
		/// </summary>
		public static AnalyticsBuildType BuildType { get; set; }
		/// <summary>
		/// When true, Awake adds the strict-mode header to every request.
		/// </summary>
		public static bool IsStrictMode {get;set;}
		/// <summary>
		/// When true, Init starts the FPS sampling loop in ReportClientMetrics.
		/// </summary>
		public static bool ReportMetrics {get;set;}

		private const float throttlePeriod = 90f;
		/// <summary>
		/// Seconds PostEventBuffer waits before each retry after the first attempt.
		/// </summary>
		private const float postErrorWaitPeriod = 0.25f;
		/// <summary>
		/// TrackEvent calls Flush once pendingBatch holds this many events.
		/// </summary>
		internal const int MaxEventsInBatch = 30;
		private const string baseEventsUri = ".event.collector.cymetec.io/event";
		/// <summary>
		/// Built into the registration URL the same way as the events suffix.
		/// </summary>
		private const string baseRegistrarUri = ".register.collector.cymetec.io/register";
		// The platform's hosts at one address, as GAME_SERVER_URL names the game's server; unset, the API key's own hosts.
		private static readonly string platformUrl = Environment.GetEnvironmentVariable("CYMETEC_URL");
		private const string titanAuthHeaderKey = "x-cymetec-titan-auth";
		private const string titanStrictModeKey = "X-Titan-Strict-Mode";
		/// <summary>
		/// Every PlayerPrefs key this class writes starts with this prefix, so Uninstall can delete
		/// them by name.
		/// </summary>
		protected const string prefKeyPrefix = "Cymetec.Analytics.";
		private const string deviceTokenPrefKey = prefKeyPrefix + "DeviceToken";
		private const string clientGeneratedIdPrefKey = prefKeyPrefix + "ClientGeneratedId";
		private const string installTrackedPrefKey = prefKeyPrefix + "InstallTracked";
		
		/// <summary>
		/// Sent with every registration and event request; Awake adds the auth and strict-mode
		/// entries, so requests made before Awake runs lack them.
		/// </summary>
		private Dictionary<string, string> titanHeaders = new Dictionary<string, string> {
			{ "Accept", "application/x-msgpack" },
			{ "Content-Type", "application/x-msgpack" },
		};

		/// <summary>
		/// Invoked with the token either straight from PlayerPrefs at startup or after a first
		/// successful registration, but not both in the same run.
		/// </summary>
		public static Action<string> OnDeviceTokenReceived;

		// See Awake for setup logic

		private static AnalyticsService instance;
		/// <summary>
		/// Seconds between the timed flushes in Init's final loop.
		/// </summary>
		public int flushPeriodSeconds = 120;
		private string deviceToken = null;
		/// <summary>
		/// Guards swaps and appends of pendingBatch.Events, because Flush runs its serialization on
		/// a background thread.
		/// </summary>
		private readonly object flushLock = new object();
		
		private EventBatch pendingBatch = new EventBatch();
		/// <summary>
		/// One GUID per component instance in "N" form (32 hex digits, no dashes), written into
		/// every batch as its session.
		/// </summary>
		private string analyticsSession = System.Guid.NewGuid().ToString("N");
		/// <summary>
		/// Starts at 1 and rises by one for each Flush that is not skipped, so the first batch sent
		/// is 1 and the next is 2.
		/// </summary>
		private int batchSequence = 1;
		private int numBatchesPosted = 0;
		private int numEventsFlushed = 0;
		private bool isPosting = false;
		private bool isFlushing = false;
		protected IEventBatchRepository batchRepository;
		private string clientGeneratedId = null;
		/// <summary>
		/// False until the first TrackAppOpen call, so only that first app-open event reports
		/// is_warm_start false.
		/// </summary>
		private bool isWarmStart = false;
		/// <summary>
		/// ValidateEventParameter matches these by exact type, so a byte or decimal value is
		/// rejected even though it is numeric.
		/// </summary>
		private static List<System.Type> supportedEventParamTypes = new List<Type>{typeof(bool), typeof(int), typeof(uint), typeof(short), typeof(ushort), typeof(long), typeof(ulong), typeof(string), typeof(float), typeof(double)};

		/// <summary>
		/// Runs inside AddComponent during Instantiate, so the static settings must be set first.
		/// Without an API key it logs and returns before adding headers, which leaves every later
		/// request without auth.
		/// </summary>
		protected virtual void Awake()
		{
			string apiKey = AnalyticsService.ApiKey;
			if (string.IsNullOrEmpty(apiKey))
			{
				Debug.LogError("You have not specified an API key for analytics - the analytics system will not work until you do!");
				return;
			}
			
			titanHeaders[titanAuthHeaderKey] = apiKey;
			if (IsStrictMode)
			{
				titanHeaders[titanStrictModeKey] = "true";
			}
			
			// The lock keeps this list swap from interleaving with an append on another thread.
			lock (flushLock)
			{
				pendingBatch.Events = new List<Event>();
			}
		}

		public bool IsFlushing{get{return isFlushing;}}
		public bool IsPosting{get{return isPosting;}}

		protected virtual void CreateBatchRepository()
		{
			batchRepository = new DesktopEventBatchRepository();
		}

		public IEventBatchRepository BatchRepository{get{return batchRepository;}}
		public bool IsVerbose{get;set;}
		public bool ForceOffline {get;set;}

		public static AnalyticsService Instance{get{return instance;}}

		/// <summary>
		/// Removing the device token and install flag makes the next run register with the
		/// device-token callback and track the install again; removing the stored system values
		/// makes TrackStandardProperties resend them.
		/// </summary>
		public void Uninstall()
		{	
			PlayerPrefs.DeleteKey(deviceTokenPrefKey);
			PlayerPrefs.DeleteKey(clientGeneratedIdPrefKey);
			PlayerPrefs.DeleteKey(installTrackedPrefKey);
			PlayerPrefs.DeleteKey(prefKeyPrefix + "sys.os_version");
			PlayerPrefs.DeleteKey(prefKeyPrefix + "sys.app_version");
			PlayerPrefs.DeleteKey(prefKeyPrefix + "sys.sdk_version");
			PlayerPrefs.DeleteKey(prefKeyPrefix + "sys.locale");
			PlayerPrefs.DeleteKey("Cymetec.Editor.AdId");
			PlayerPrefs.DeleteKey("Cymetec.Editor.DeviceId");

			PlayerPrefs.DeleteKey("Cymetec.Editor.VendorId");
			PlayerPrefs.DeleteKey("Cymetec.Editor.DeviceId");
			PlayerPrefs.DeleteKey("Cymetec.Editor.AndroidId");
		}

		public string DeviceToken{get{return deviceToken;}}

		/// <summary>
		/// Steps run in order: the batch header and repository must exist before any flush, and
		/// waiting on GetDeviceToken means the first timed Flush happens after registration. If
		/// registration ends without a token, Flush keeps returning early and events accumulate in
		/// pendingBatch.
		/// </summary>
		IEnumerator Init()
		{
			pendingBatch.BuildType = (int)BuildType;
			pendingBatch.Session = analyticsSession;
			
			// overriden by subclasses
			CreateBatchRepository();
			
			yield return StartCoroutine(GetDeviceToken());
			if (IsVerbose)
			{
				Debug.Log("Got device token [" + DeviceToken + "]");
			}
			
			TrackStandardProperties();
			StartCoroutine(HandleConnectivityChanges());
			FlushPersistedBatches();

			if (ReportMetrics)
			{
				StartCoroutine(ReportClientMetrics());
			}
			
			// Never ends; it stops only when the component or its GameObject stops running
			// coroutines.
			while (true)
			{
				yield return new WaitForSeconds(flushPeriodSeconds);
				Flush();
			}
		}
		
		/// <summary>
		/// Capacity covers 20 seconds at 120 fps, 2400 samples, so the list seldom needs to grow.
		/// </summary>
		private List<float> fpsSamples = new List<float>(20*60*2); // 2 * 60 fps for 20 seconds
		/// <summary>
		/// Each cycle samples one frame rate per frame for 20 seconds, then sends the minimum,
		/// maximum, mean and population standard deviation as a client_metrics event and
		/// immediately starts again.
		/// </summary>
		private IEnumerator ReportClientMetrics()
		{
			while (true)
			{
				// Measure for 20 seconds
				float elapsed = 0;
				float minFps = float.MaxValue;
				float maxFps = 0f;
				float avgFps = 0f;
				fpsSamples.Clear();
				// Stops once the summed frame times reach 20 seconds, so the sample count depends
				// on the frame rate: about 1200 at 60 fps.
				while (elapsed < 20)
				{
					elapsed += Time.deltaTime;
					// A 0.016 second frame gives 62.5 fps.
					float fps = 1.0f/Time.deltaTime;
					fpsSamples.Add(fps);
					if (fps < minFps)
						minFps = fps;
					if (fps > maxFps)
						maxFps = fps;
					avgFps += fps;
					yield return null;
				}
				
				avgFps /= fpsSamples.Count;
				
				// Calculate Standard Deviation of FPS
				float sqrDiffSum = 0f;
				for (int i = 0; i < fpsSamples.Count; i++)
				{
					float sqrDiff = fpsSamples[i] - avgFps;
					sqrDiff *= sqrDiff;
					sqrDiffSum += sqrDiff;
				}
				
				// Population deviation, dividing by the sample count rather than count minus one.
				float standardDeviation = Mathf.Sqrt(sqrDiffSum / fpsSamples.Count);
				
				string sceneName = SceneManager.GetActiveScene().name;
				
				TrackEvent(AnalyticsEventType.Game, "client_metrics", AnalyticsEventPriority.Medium,
				           "min_fps", minFps,
				           "max_fps", maxFps,
				           "avg_fps", avgFps,
				           "standard_deviation", standardDeviation,
				           "scene", sceneName,
				           "time_in_scene", Time.timeSinceLevelLoad);
				
				// CV is the deviation as a percentage of the mean: a mean of 60 with a deviation
				// of 3 logs 5%.
				Debug.Log(string.Format("FPS: Avg {0:n0}, Min {1:n0}, Max {2:n0}, StdDev {3:n1}, CV {4:n1}%", avgFps, minFps, maxFps, standardDeviation, standardDeviation/avgFps*100f));
			}
		}

		/// <summary>
		/// Each of the OS, app, SDK, locale and GPU values is sent only when it differs from the
		/// value stored on a previous run, and is then stored; on the first run nothing is stored,
		/// so all are sent. Memory sizes and push status are sent on every run.
		/// </summary>
		protected virtual void TrackStandardProperties()
		{
			// Track standard properties - only do so on a change from the previous run
			string currentOsVersion = NativeInfo.GetOSVersion();
			if (currentOsVersion != PlayerPrefs.GetString(prefKeyPrefix + "sys.os_version"))
			{
				SetDeviceProperty("sys.os_version", currentOsVersion);
				PlayerPrefs.SetString(prefKeyPrefix + "sys.os_version", currentOsVersion);
			}
			
			string currentAppVersion = NativeInfo.GetAppVersion();
			if (currentAppVersion != PlayerPrefs.GetString(prefKeyPrefix + "sys.app_version"))
			{
				SetDeviceProperty("sys.app_version", currentAppVersion);
				PlayerPrefs.SetString(prefKeyPrefix + "sys.app_version", currentAppVersion);
			}
			
			string currentSdkVersion = "2.8.3";
			if (currentSdkVersion != PlayerPrefs.GetString(prefKeyPrefix + "sys.sdk_version"))
			{
				SetDeviceProperty("sys.sdk_version", currentSdkVersion);
				PlayerPrefs.SetString(prefKeyPrefix + "sys.sdk_version", currentSdkVersion);
			}
			
			string currentLocale = NativeInfo.GetLocale();
			if (currentLocale != PlayerPrefs.GetString(prefKeyPrefix + "sys.locale"))
			{
				SetDeviceProperty("sys.locale", currentLocale);
				PlayerPrefs.SetString(prefKeyPrefix + "sys.locale", currentLocale);
			}
			
			string currentGpuName = SystemInfo.graphicsDeviceVendor + " " + SystemInfo.graphicsDeviceName;
			if (currentGpuName != PlayerPrefs.GetString(prefKeyPrefix + "sys.gpu_name"))
			{
				SetDeviceProperty("sys.gpu_name", currentGpuName);
				PlayerPrefs.SetString(prefKeyPrefix + "sys.gpu_name", currentGpuName);
			}
			
			SetDeviceProperty("sys.system_memory", SystemInfo.systemMemorySize);
			SetDeviceProperty("sys.graphics_memory", SystemInfo.graphicsMemorySize);
			SetDeviceProperty("sys.push_enabled", NativeInfo.GetPushNotificationsEnabled());
		}
		
		/// <summary>
		/// Created lazily and kept in PlayerPrefs, so it stays the same across runs until Uninstall
		/// deletes it.
		/// </summary>
		private string ClientGeneratedId
		{
			get
			{
				if (clientGeneratedId == null)
				{
					if (PlayerPrefs.HasKey(clientGeneratedIdPrefKey))
					{
						clientGeneratedId = PlayerPrefs.GetString(clientGeneratedIdPrefKey);
					}
					else
					{
						clientGeneratedId = System.Guid.NewGuid().ToString("N");
						PlayerPrefs.SetString(clientGeneratedIdPrefKey, clientGeneratedId);
					}
				}
				return clientGeneratedId;
			}
		}

		/// <summary>
		/// Register waits on this coroutine before serializing, so a subclass can add keys or
		/// overwrite the defaults; the base does nothing.
		/// </summary>
		protected virtual IEnumerator PopulateRegistrationProperties(Dictionary<string, object> registrationProperties)
		{
			yield break;
		}

		/// <summary>
		/// The platform and store default to "other"; the PopulateRegistrationProperties override
		/// can replace them.
		/// </summary>
		private Dictionary<string, object> BuildDefaultRegistrationProperties()
		{
			Dictionary<string, object> registrationProperties = new Dictionary<string, object>();
			registrationProperties["sys.platform"] = "other";
			registrationProperties["sys.store"] = "other";
			registrationProperties["sys.client_generated_id"] = this.ClientGeneratedId;
			registrationProperties["sys.sdk_version"] = "2.8.3";
			registrationProperties["sys.bundle"] = NativeInfo.GetPackageName();
			registrationProperties["sys.app_version"] = NativeInfo.GetAppVersion();
			registrationProperties["sys.os_version"] = NativeInfo.GetOSVersion();
			registrationProperties["sys.model"] = SystemInfo.deviceModel;
			registrationProperties["sys.locale"] = NativeInfo.GetLocale();
			registrationProperties["sys.build"] = BuildType;
			return registrationProperties;
		}

		/// <summary>
		/// With a stored token the callback fires at once and Register(false) refreshes
		/// registration without firing it again; without one, Register(true) fires it once a token
		/// arrives.
		/// </summary>
		IEnumerator GetDeviceToken()
		{
			if (PlayerPrefs.HasKey(deviceTokenPrefKey))
			{
				deviceToken = PlayerPrefs.GetString(deviceTokenPrefKey);
				// Just in case we crash in an event post
				if (OnDeviceTokenReceived != null)
				{
					OnDeviceTokenReceived(deviceToken);
				}
				
				yield return StartCoroutine(Register(false));
			}
			else
			{
				yield return StartCoroutine(Register(true));
			}
		}

		/// <summary>
		/// Loops until it holds a token or gets a 401 or 400. While offline it checks again every 5
		/// seconds; after any other failure it waits 1 second only if there is still no token, so
		/// with a stored token a failed refresh is not retried.
		/// </summary>
		IEnumerator Register(bool withDeviceTokenCallback)
		{
			Dictionary<string, object> registrationProperties = BuildDefaultRegistrationProperties();
			yield return StartCoroutine(PopulateRegistrationProperties(registrationProperties));
			// Serialize before logging any fields
			byte[] registrationBytes = MsgPackSerializer.SerializeObject(registrationProperties);
			
			if (IsVerbose)
			{
				string registrationFields = "Registering with:\n";
				foreach (KeyValuePair<string, object> prop in registrationProperties)
				{
					registrationFields += prop.Key + "=" + prop.Value + "\n";
				}
				Debug.Log(registrationFields);
			}
			
			WWW www = null;
			while (true)
			{
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					yield return new WaitForSeconds(5);
					continue;
				}
				
				// The environment URL, when set, replaces the API-key-based host.
				www = new WWW(platformUrl != null ? platformUrl + "/register" : "https://" + AnalyticsService.ApiKey + baseRegistrarUri, registrationBytes, titanHeaders);
				yield return www;

				if (!string.IsNullOrEmpty(www.error))
				{
					// 401 and 400 end the loop, leaving deviceToken as it was, which is null on a
					// first run.
					if (www.error.Contains("401 Unauthorized"))
					{
						Debug.LogError("Invalid API key - please configure your game with your Cymetec Analytics API key");
						break;
					}
					else if (www.error.Contains("400 Bad Request"))
					{
						Debug.LogError("Got BAD_REQUEST from server for device token :" + www.error);
						break;
					}
					
					Debug.LogWarning("Error requesting device token: [" + www.error + "]");
					// Error bodies may be MessagePack responses with a message; anything else is
					// logged as text.
					try
					{
						Response response = MsgPackSerializer.Deserialize<Response>(www.bytes);
						Debug.LogWarning("Response from server: " + response.ErrorMessage);
					}
					catch (Exception)
					{
						Debug.Log("Response from server wasn't parseable as msgpack: [" + www.text + "]");
					}
				}
				else
				{
					RegisterResponse response = MsgPackSerializer.Deserialize<RegisterResponse>(www.bytes);
					deviceToken = response.DeviceToken;
					// Persisting the token makes later runs take the stored-token path in
					// GetDeviceToken.
					PlayerPrefs.SetString(deviceTokenPrefKey, deviceToken);
					
					if (OnDeviceTokenReceived != null && withDeviceTokenCallback)
					{
						OnDeviceTokenReceived(deviceToken);
					}
				}

				if (deviceToken == null)
				{
					yield return new WaitForSeconds(1);
					continue;
				}
				break;
			}
		}

		/// <summary>
		/// Unity calls this when the app is paused or resumed.
		/// </summary>
		void OnApplicationPause(bool isPaused)
		{
			HandleApplicationPaused(isPaused);
		}
		
		/// <summary>
		/// Before registration there is no token to send with, so pause and resume do nothing.
		/// Pausing flushes the pending batch; resuming resends batches persisted earlier.
		/// </summary>
		public void HandleApplicationPaused(bool isPaused)
		{
			if (deviceToken == null)
			{
				return;
			}
			
			if (isPaused)
			{
				Flush();
			}
			else
			{
				FlushPersistedBatches();
			}
		}
		
		public void TrackLat(string lat)
		{
			SetDeviceProperty("sys.lat", lat);
		}

		public void RemoveLat()
		{
			ClearDeviceProperty("sys.lat");
		}

		public void TrackLng(string lng)
		{
			SetDeviceProperty("sys.lng", lng);
		}

		public void RemoveLng()
		{
			ClearDeviceProperty("sys.lng");
		}

		public void TrackAge(int age)
		{
			SetDeviceProperty("sys.age", age.ToString());
		}

		public void RemoveAge()
		{
			ClearDeviceProperty("sys.age");
		}

		public void TrackGender(string gender)
		{
			SetDeviceProperty("sys.gender", gender);
		}

		public void RemoveGender()
		{
			ClearDeviceProperty("sys.gender");
		}

		public void TrackUserID(string userId)
		{
			SetDeviceProperty("sys.user_id", userId);
		}

		public void RemoveUserID()
		{
			ClearDeviceProperty("sys.user_id");
		}

		public void TrackFacebookID(string facebookId)
		{
			SetDeviceProperty("sys.facebook_id", facebookId);
		}

		public void RemoveFacebookID()
		{
			ClearDeviceProperty("sys.facebook_id");
		}

		public void TrackStore(string store)
		{
			SetDeviceProperty("sys.store", store);
		}

		public void RemoveStore()
		{
			ClearDeviceProperty("sys.store");
		}

		public void TrackPushToken(string token)
		{
			SetDeviceProperty("sys.push_token", token);
		}

		public void RemovePushToken()
		{
			ClearDeviceProperty("sys.push_token");
		}

		/// <summary>
		/// The property name is used both as the event name and as its single parameter key, at
		/// high priority.
		/// </summary>
		public void SetDeviceProperty(string propName, object propValue)
		{
			TrackEvent(AnalyticsEventType.DeviceProperty, propName, AnalyticsEventPriority.High, propName, propValue);
		}

		/// <summary>
		/// Sends an unregister event with no parameters for the named property.
		/// </summary>
		public void ClearDeviceProperty(string propName)
		{
			TrackEvent(AnalyticsEventType.UnregisterDeviceProperty, propName, AnalyticsEventPriority.High);
		}

		public void ClearDeviceProperties()
		{
			// Uses an empty event name because it targets all properties.
			TrackEvent(AnalyticsEventType.ClearDeviceProperties, string.Empty, AnalyticsEventPriority.High);
		}

		public void AssignABTest(string test, string variant)
		{
			TrackEvent(AnalyticsEventType.ABTest, "sys.ab_test", AnalyticsEventPriority.High, "test_name", test, "variant", variant);
		}

		/// <summary>
		/// Acts only while the stored install flag is 0, and sets it to 1 whether or not the
		/// install was tracked, so later calls do nothing until Uninstall removes the flag.
		/// </summary>
		public void TrackInstall(params object[] parameters)
		{
			int trackedInstall = PlayerPrefs.GetInt(installTrackedPrefKey, 0);
			if (trackedInstall == 0)
			{
				if(CymetecPlatform.ShouldTrackInstall){
					SPLogger.Log("CymetecPlatform - Tracked install");
					TrackSystemEvent("sys.install", parameters);
				}
				else {
					SPLogger.LogWarning("CymetecPlatform - Did not track install");
				}
				PlayerPrefs.SetInt(installTrackedPrefKey, 1);
			}
		}

		/// <summary>
		/// Null values are accepted; other values must be exactly one of the listed types or any
		/// enum.
		/// </summary>
		private bool ValidateEventParameter(object p)
		{
			bool valid = true;
			if (p != null)
			{
				Type paramType = p.GetType();
				if (supportedEventParamTypes.IndexOf(paramType) < 0 && !(p is Enum) )
				{
					valid = false;
				}
			}
			return valid;
		}

		/// <summary>
		/// Checks nothing outside Debug builds. In Debug, rejects null, an odd length, a null or
		/// non-string key, or an unsupported value by logging and throwing ArgumentException. For
		/// ("a", 1, "b") the length 3 is odd and it throws.
		/// </summary>
		private void ValidateTrackingParameters(object[] parameters)
		{
			if (BuildType == AnalyticsBuildType.Debug)
			{
				string errorMessage = null;
				if (parameters == null)
				{
					errorMessage = "Parameters argument to tracking methods cannot be null - simply omit it if you have no parameters, but don't use null";
				}
				else if ((parameters.Length % 2) != 0)
				{
					errorMessage = "Parameters argument to tracking methods must specify pairs of values, where the first member of each pair is a string key for a property name and the second member of each pair is a primitive.";
				}
				else
				{
					for (int i = 0; i < parameters.Length; i += 2)
					{
						if (parameters[i] == null)
						{
							errorMessage = "The " + i + "th parameter in this analytics tracking call is null. Parameters argument to tracking methods must specify pairs of values, where the first member of each pair is a string key for a property name and the second member of each pair is a primitive. The string key cannot be null.";
							break;
						}
						if (parameters[i] is string == false)
						{
							errorMessage = "The " + i + "th parameter with key: " + parameters[i] + " in this analytics tracking call is not a string. Parameters argument to tracking methods must specify pairs of values, where the first member of each pair is a string key for a property name and the second member of each pair is a primitive.";
							break;
						}
						if (ValidateEventParameter(parameters[i+1]) == false)
						{
							errorMessage = "The " + i + "th parameter with key: " + parameters[i] + " and value: " + parameters[i+1] + " in this analytics tracking call is not of a supported Type. Parameters argument to tracking methods must specify pairs of values, where the first member of each pair is a string key for a property name and the second member of each pair is a primitive.";
							break;
						}
					}
				}
				if (errorMessage != null)
				{
					Debug.LogWarning(errorMessage);
					throw new ArgumentException(errorMessage, "parameters");
				}
			}
		}
		
		/// <summary>
		/// The caller's pairs come first and the built-in pairs last, so in TrackEvent a caller's
		/// "level" key is overwritten by the level argument.
		/// </summary>
		public void TrackAppOpen(string level, params object[] parameters)
		{
			SPBenchmarker.Instance.MarkMilestone("AnalyticsService.TrackAppOpen [1]");
			if(BuildType == AnalyticsBuildType.Debug)
				ValidateTrackingParameters(parameters);

			// Marking the start warm afterwards means only the first app-open of this instance
			// reports a cold start.
			TrackSystemEvent("sys.app_open", ConcatParameters(parameters, "level", level, "is_warm_start", isWarmStart));

			isWarmStart = true;
		}
		
		public void TrackAppOpen(int level, params object[] parameters)
		{
			SPBenchmarker.Instance.MarkMilestone("AnalyticsService.TrackAppOpen [2]");
			if(BuildType == AnalyticsBuildType.Debug)
				ValidateTrackingParameters(parameters);

			TrackSystemEvent("sys.app_open", ConcatParameters(parameters, "level", level, "is_warm_start", isWarmStart));

			isWarmStart = true;
		}

		/// <summary>
		/// The caller's parameters are validated here; TrackSystemEvent validates again after the
		/// built-in pairs are appended.
		/// </summary>
		public void TrackFirstTimeExperienceFlow(int step, bool complete, bool skipped, int duration, params object[] parameters)
		{
			if(BuildType == AnalyticsBuildType.Debug)
				ValidateTrackingParameters(parameters);

			TrackSystemEvent("sys.fte_flow",
				ConcatParameters(parameters, "step", step, "fte_complete", complete, "skip", skipped, "duration", duration));
		}

		public void TrackPayment(bool success, string error, int amountLocal, int amountUs, string localCurrencyName, string special, string specialId, string storeSku, string gameSku, string paymentId, string context, params object[] parameters)
		{
			if(BuildType == AnalyticsBuildType.Debug)
				ValidateTrackingParameters(parameters);

			TrackSystemEvent("sys.payment",
			    ConcatParameters(parameters,
			        "context", context, "payment_id", paymentId, "success", success, "error", error,
			    	"amount_local", amountLocal, "amount_us", amountUs, "local_currency_type", localCurrencyName,
			    	"special", special, "special_id", specialId, "store_sku", storeSku, "game_sku", gameSku
			    )
			);
		}

		public void TrackLevelUp(string previousLevel, string level, params object[] parameters)
		{
			if(BuildType == AnalyticsBuildType.Debug)
				ValidateTrackingParameters(parameters);

			TrackSystemEvent("sys.level_up", ConcatParameters(parameters, "previous_level", previousLevel, "level", level));
		}

		/// <summary>
		/// In Debug builds an empty email or type logs an error and sends nothing; other builds
		/// send whatever was passed.
		/// </summary>
		public void TrackRegistration(string email, string type, string error, bool isNew, params object[] parameters)
		{
			if (BuildType == AnalyticsBuildType.Debug)
			{
				ValidateTrackingParameters(parameters);

				if (string.IsNullOrEmpty(email))
				{
					Debug.LogError("Error tracking registration. No email specified: " + email);
					return;
				}
				
				if (string.IsNullOrEmpty(type))
				{
					Debug.LogError("Error tracking registration. No type specified: " + email);
					return;
				}
			}

			TrackSystemEvent("sys.registration",
				ConcatParameters(parameters,
	                "email", email, "registration_type", type, "error", (error == null ? "0" : error), "is_new", isNew
	            )
	        );
		}

		/// <summary>
		/// An empty type blocks the event only in Debug builds.
		/// </summary>
		public void TrackViral(string type, params object[] parameters)
		{
			if(BuildType == AnalyticsBuildType.Debug)
				ValidateTrackingParameters(parameters);

			if (BuildType == AnalyticsBuildType.Debug && string.IsNullOrEmpty(type))
			{
				Debug.LogError("Error tracking viral. No type specified.");
				return;
			}

			TrackSystemEvent("sys.viral", ConcatParameters(parameters, "viral_type", type));
		}

		public void TrackPromo(string action, string type, string promoId, params object[] parameters)
		{
			if(BuildType == AnalyticsBuildType.Debug)
				ValidateTrackingParameters(parameters);

			TrackSystemEvent("sys.promo", ConcatParameters(parameters, "promo_id", promoId, "action", action, "type", type));
		}

		public void TrackAchievement(string achievementId, string name, string achievementSystem, params object[] parameters)
		{
			if(BuildType == AnalyticsBuildType.Debug)
				ValidateTrackingParameters(parameters);

			if (BuildType == AnalyticsBuildType.Debug && string.IsNullOrEmpty(achievementId))
			{
				Debug.LogError("Error tracking achievement. No achievementId specified.");
				return;
			}

			TrackSystemEvent("sys.achievement",
				ConcatParameters(parameters, "achievement_id", achievementId, "achievement_name", name, "achievement_system", achievementSystem)
			);
		}

		/// <summary>
		/// Debug builds drop the event when connection is empty. Only the month is zero-padded:
		/// 1990, 3, 7 gives "1990-03-7" and 1990, 11, 7 gives "1990-11-7".
		/// </summary>
		public void TrackConnect(string connection, string firstName, string lastName, Gender gender, int birthYear, int birthMonth, int birthDay, string id, string email, params object[] parameters)
		{
			string genderStr = "U";

			if(BuildType == AnalyticsBuildType.Debug)
				ValidateTrackingParameters(parameters);

			if (BuildType == AnalyticsBuildType.Debug && string.IsNullOrEmpty(connection))
			{
				Debug.LogError("Error tracking connect. No connection specified.");
				return;
			}

			string birthday;
			if (birthMonth < 10)
			{
				birthday = birthYear.ToString() + "-0" + birthMonth.ToString() + '-'+ birthDay.ToString();
			}
			else
			{
				birthday = birthYear.ToString() + "-" + birthMonth.ToString() + '-' + birthDay.ToString();
			}

			// Values other than Unknown, Male and Female map to "O".
			if (gender == Gender.Unknown)
			{
				genderStr = "U";
			}
			else if (gender == Gender.Male)
			{
				genderStr = "M";
			}
			else if (gender == Gender.Female)
			{
				genderStr = "F";
			}
			else
			{
				genderStr = "O";
			}

			TrackSystemEvent("sys.connect", ConcatParameters(parameters, 
				"connection", connection, "first_name", firstName, "last_name", lastName, "birthday", birthday,
				"gender", genderStr, "id", id, "email", email));
		}
		
		/// <summary>
		/// Enum values are sent as their lowercase names; a null ad network blocks the event only
		/// in Debug builds.
		/// </summary>
		public void TrackAd(AdEvent adEvent, bool isBackfill, string adFailureReason, string adNetwork, AdType adType, params object[] parameters)
		{
			if (BuildType == AnalyticsBuildType.Debug)
			{
				ValidateTrackingParameters(parameters);

				if (adNetwork == null)
				{
					Debug.LogError("Error tracking ad. Ad network cannot be null.");
					return;
				}
			}
			
			TrackSystemEvent("sys.ad", ConcatParameters(parameters,
                "ad_event", adEvent.ToString().ToLowerInvariant(), "ad_failure_reason", adFailureReason,
                "is_backfill", isBackfill, "ad_failure_reason", adFailureReason, "ad_network", adNetwork, "ad_type", adType.ToString().ToLowerInvariant()));
		}
		
		/// <summary>
		/// Unlike TrackAd, a null ad network is rejected in every build type.
		/// </summary>
		public void TrackAdController(AdEvent adEvent, string adFailureReason, string adNetwork, AdType adType, params object[] parameters)
		{
			if (BuildType == AnalyticsBuildType.Debug)
			{
				ValidateTrackingParameters(parameters);
			}

			if (adNetwork == null)
			{
				Debug.LogError("Error tracking ad controller. Ad network cannot be null.");
				return;
			}
			TrackSystemEvent("sys.ad_controller", ConcatParameters(parameters, 
				"ad_event", adEvent.ToString().ToLowerInvariant(), "ad_failure_reason", adFailureReason,
				"ad_network", adNetwork, "ad_type", adType.ToString().ToLowerInvariant()));
		}

		
		/// <summary>
		/// Sends one event per item, all sharing a newly generated transaction id. The array checks
		/// run only in Debug builds, so in others the arrays must be non-null and at least as long
		/// as itemIds.
		/// </summary>
		public void TrackGameTransaction(string transactionType, string context, string ledgerId, string memo, string[] itemIds, string[] itemCategoryIds, int[] itemBalances, int[] itemBalanceChanges, params object[] parameters)
		{
			if (BuildType == AnalyticsBuildType.Debug)
			{
				ValidateTrackingParameters(parameters);

				if (itemIds == null || itemBalances == null || itemBalanceChanges == null)
				{
					Debug.LogError("TrackGameTransaction requires itemIds, itemBalances, and itemBalanceChanges to be non-null");
					return;
				}
				
				if (itemIds.Length != itemBalances.Length || itemIds.Length != itemBalanceChanges.Length)
				{
					Debug.LogError("TrackGameTransaction requires itemIds, itemBalances, and itemBalanceChanges to be the same length with one entry for each item that is changed in the transaction");
					return;
				}
			}

			string titanTransactionId = System.Guid.NewGuid().ToString("N");
			for (int x = 0; x < itemIds.Length; x++)
			{
				TrackSystemEvent("sys.game_transaction", ConcatParameters(parameters, 
                                                                          "transaction_type", transactionType, "memo", memo, "titan_transaction_id", titanTransactionId,
                                                                          "context", context, "ledger_id", ledgerId, "quantity", itemBalanceChanges[x],
                                                                          "item_category_id", itemCategoryIds[x], "item_id", itemIds[x], "balance", itemBalances[x]));
			}
		}

		public void TrackHeartbeat(params object[] parameters)
		{
			if (BuildType == AnalyticsBuildType.Debug)
			{
				ValidateTrackingParameters(parameters);
			}
			
			TrackSystemEvent("sys.heartbeat", parameters);
		}

		/// <summary>
		/// Lowercases the three values so that differences in case do not split them, and leaves
		/// nulls as null.
		/// </summary>
		public void TrackOsDialogueInteraction(string dialogueType, string dialogueEvent, string context, params object[] parameters)
		{
			if (dialogueType != null)
				dialogueType = dialogueType.ToLowerInvariant();
			if (dialogueEvent != null)
				dialogueEvent = dialogueEvent.ToLowerInvariant();
			if (context != null)
				context = context.ToLowerInvariant();
			
			TrackSystemEvent("sys.os_dialogue", ConcatParameters(parameters, 
				"dialogue_type", dialogueType, "dialogue_event", dialogueEvent, "dialogue_context", context));
		}
		
		public void TrackErrorNotification(string errorType, params object[] parameters)
		{
			TrackSystemEvent("sys.error_notification", ConcatParameters(parameters, "type", errorType));
		}
		
		public void TrackStartupTimingEvent(string phase_completed, float phase_time, float total_time, params object[] parameters)
		{
			TrackSystemEvent("sys.startup_timing", ConcatParameters(parameters, 
				"phase_completed", phase_completed, "phase_time", phase_time, "total_time", total_time));
		}

		public void TrackInstallTime(float installTime, params object[] parameters)
		{
			TrackSystemEvent("sys.install_time", ConcatParameters(parameters, "duration", installTime));
		}
		
		public void TrackNotificationOpen(string notificationType, string notificationPayload, params object[] parameters)
		{
			TrackSystemEvent("sys.notification", ConcatParameters(parameters, 
				"notification_type", notificationType, "notification_payload", notificationPayload));
		}

		/// <summary>
		/// Turns the flat pairs into a dictionary with lowercase keys, where a later duplicate key
		/// wins. Parameters must not be null, and with an odd count the last item is ignored. The
		/// event is stamped in milliseconds since 1970 and appended under the lock; reaching
		/// MaxEventsInBatch triggers Flush.
		/// </summary>
		public void TrackEvent(AnalyticsEventType eventType, string name, AnalyticsEventPriority priority, params object[] parameters)
		{
			if(BuildType == AnalyticsBuildType.Debug)
				ValidateTrackingParameters(parameters);

			
			if (name != null)
				name = name.ToLowerInvariant();
			
			Event ev = new Event();
			ev.EventType = (int)eventType;
			ev.Name = name;
			
			// Convert params -> Dictionary
			ev.Parameters = new Dictionary<string, object>();

			// The Length - 1 bound skips an unpaired trailing item: with five items only indexes 0
			// and 2 start pairs.
			for (int i = 0; i < parameters.Length - 1; i += 2)
			{
				ev.Parameters[((string)parameters[i]).ToLowerInvariant()] = parameters[i + 1];
			}
			
			ev.Priority = (int)priority;
			// The override must be a boxed long holding Windows file-time ticks (100 ns units
			// since 1601, UTC); any other boxed type fails the cast.
			if (ev.Parameters.ContainsKey("time_override"))
			{
				System.DateTime time = System.DateTime.FromFileTimeUtc((long)ev.Parameters["time_override"]);
				ev.Time = (long)((time - new System.DateTime(1970,1,1)).TotalMilliseconds);
			}
			else
			{
				ev.Time = (long)((System.DateTime.UtcNow - new System.DateTime(1970,1,1)).TotalMilliseconds);
			}
			
			lock (flushLock)
			{
				pendingBatch.Events.Add(ev);
			}
			if (IsVerbose)
			{
				Debug.Log("Tracking " + name + " batch has " + pendingBatch.Events.Count);
			}
			// Flush itself returns without sending while there is no device token.
			if (pendingBatch.Events.Count >= MaxEventsInBatch)
			{
				Flush();
			}
		}

		/// <summary>
		/// All named system events go out as Game events at high priority.
		/// </summary>
		void TrackSystemEvent(string name, params object[] parameters)
		{
			if(BuildType == AnalyticsBuildType.Debug)
				ValidateTrackingParameters(parameters);

			TrackEvent(AnalyticsEventType.Game, name, AnalyticsEventPriority.High, parameters);
		}

		/// <summary>
		/// Returns the repository's id, which PostEventBuffer later uses to delete the stored copy.
		/// </summary>
		string PersistPendingBatch(EventBatch batch)
		{
			string persistedBufferId = batchRepository.Persist(batch);
			if (IsVerbose)
			{
				CymetecPlatform.Instance.BackgroundWork.Log("Persisted " + batch.Events.Count + " events with id " + persistedBufferId);
			}
			return persistedBufferId;
		}

		void DeletePersistedBatch(string id)
		{
			batchRepository.Delete(id);
			if (IsVerbose)
			{
				Debug.Log("Deleted buffer id [" + id + "]");
			}
		}

		/// <summary>
		/// Loads every stored batch on a background thread, deletes those that cannot be loaded,
		/// and posts the others from the main thread, where coroutines must start. isFlushing
		/// clears when the loading work finishes, which can be before the posts complete.
		/// </summary>
		void FlushPersistedBatches()
		{
			isFlushing = true;
			CymetecPlatform.Instance.BackgroundWork.ScheduleBackgroundWork(
			    () => {
					foreach (string existingPersistedBatch in batchRepository.PersistedBatches)
					{
						string id = existingPersistedBatch;
						if (IsVerbose)
						{
							CymetecPlatform.Instance.BackgroundWork.Log("Flushing existing batch id [" + id + "]");
						}

						// Load has to happen in the background thread - this is a thread-safe interface that must happen synchronously
						byte[] existingBatch = batchRepository.Get(id);

						// If we couldn't load this batch, presume it is an old malformed batch and just clear it out
						if (existingBatch == null)
						{
							CymetecPlatform.Instance.BackgroundWork.LogWarning("Batch id [" + id + "] was corrupt - removing");
							batchRepository.Delete(id);
						}
						else
						{
							CymetecPlatform.Instance.BackgroundWork.ExecuteInMainThread(() => {StartCoroutine(PostEventBuffer(existingBatch, id));});
						}
					}
				},
				() => {
					isFlushing = false;
				}
			);
		}

		/// <summary>
		/// Does nothing when the batch is empty or no token exists. Otherwise it stamps the header,
		/// takes a copy and empties the live list under the lock so events tracked during the work
		/// go into the next batch.
		/// </summary>
		public void Flush()
		{
			// Skip if there aren't any events
			if (pendingBatch.Events.Count <= 0 || deviceToken == null)
				return;
			
			// Crease the batch
			pendingBatch.DeviceToken = deviceToken;
			pendingBatch.Sequence = batchSequence++;
			pendingBatch.Session = analyticsSession;
			EventBatch batchToSend;
			lock (flushLock)
			{
				// The copy, not the live batch, is what the background work reads.
				batchToSend = pendingBatch.Clone();
				pendingBatch.Events.Clear();
			}
			
			// Schedule background work to flush it - this will persist it, then post it
			CymetecPlatform.Instance.BackgroundWork.ScheduleBackgroundWork(
			
			    () => { // Background Thread Runnable
					// Remove duplicates
			       	batchToSend.RemoveDuplicates();
			
					// Serialize the event batch
					if (IsVerbose)
					{
						string batchStr = "Flushing " + batchToSend.Events.Count + " events...\n";
						foreach (Event ev in batchToSend.Events)
						{
							batchStr += "\tName [" + ev.Name + "] DupeIndex [" + ev.DupeIndex + "]\n";
						}
						batchStr += "\tDevice Token: " + deviceToken;
						CymetecPlatform.Instance.BackgroundWork.Log(batchStr);
					}
					
					numEventsFlushed += batchToSend.Events.Count;
					
					// Persisting before posting leaves the batch on disk if the post never
					// completes, so a later FlushPersistedBatches can resend it.
					string id = PersistPendingBatch(batchToSend);
					byte[] payload = batchToSend.Serialize();
					
					// The post runs as a coroutine, so it is handed back to the main thread.
					CymetecPlatform.Instance.BackgroundWork.ExecuteInMainThread(() =>
					{ // Main Thread Runnable
						StartCoroutine(PostEventBuffer(payload, id));
					});
				},
				
			    null // Nothing to do when done
			);
		}

		public int NumBatchesPosted{get{return numBatchesPosted;}}
		public int NumEventsFlushed{get{return numEventsFlushed;}}

		public int NumPendingEvents{get{return pendingBatch.Events.Count;}}

		/// <summary>
		/// Sets isPosting for its whole run. Invalid payloads are dropped and their stored copy
		/// deleted. While offline or forced offline nothing is sent and the stored copy stays for a
		/// later resend. Otherwise it retries until success, a non-retryable status, or the retry
		/// limit.
		/// </summary>
		IEnumerator PostEventBuffer(byte[] payload, string bufferId)
		{
			isPosting = true;

			// Payload Validation
			bool isValid = true;
			if (payload == null)
			{
				Debug.LogError("Attempt to post a null event batch - will be ignored");
				isValid = false;
			}
			
			// A payload over the size limit would be rejected, so it is dropped rather than
			// retried.
			if (payload != null && payload.Length > AnalyticsConstants.MaxBatchSize)
			{
				Debug.LogWarning(string.Format ("Attempt to post an event batch of size {0:n0}, which is too large to send - dropping", payload.Length));
				isValid = false;
			}
			if (!isValid)
			{
				if (bufferId != null)
				{
					DeletePersistedBatch(bufferId);
				}
				
				isPosting = false;
				yield break;
			}
			
			if (!ForceOffline && Application.internetReachability != NetworkReachability.NotReachable)
			{
				int numTries = 0;
				bool shouldRetry = true;
				
				while (shouldRetry)
				{
					// The count rises before each attempt and reaching the limit gives up first,
					// so a limit of 3 allows two requests; giving up also deletes the stored copy.
					if (++numTries == AnalyticsConstants.MaxRetries)
					{
						Debug.LogWarning("Failed multiple attempts to POST events - giving up");
						if (bufferId != null)
						{
							DeletePersistedBatch(bufferId);
						}
						
						isPosting = false;
						yield break;
					}
						
					if (numTries > 1)
					{
						yield return new WaitForSeconds(postErrorWaitPeriod);
					}
					
					if (IsVerbose)
					{
						Debug.Log("POSTing batch...");
					}
					
					WWW request = new WWW(platformUrl != null ? platformUrl + "/event" : "https://" + AnalyticsService.ApiKey + baseEventsUri, payload, titanHeaders);
					yield return request;

					// 401, 400, 413 and 504 stop retrying and delete the stored copy; any other
					// error loops for another attempt.
					if (!string.IsNullOrEmpty(request.error))
					{
						if (request.error.Contains("401 Unauthorized"))
						{
							// This is always a developer error, so don't retry
							shouldRetry = false;
							Debug.LogError("Got Unauthorized from server, will not retry POST");
						}
						else if (request.error.Contains("400 Bad Request"))
						{
							// This is always a developer error, so don't retry
							Debug.LogError("Got Bad Request from server, will not retry POST");
							shouldRetry = false;
						}
						else if (request.error.Contains("413"))
						{
							Debug.LogError("Got Entity Too Large from server. A batch was too large. Will not retry POST");
							shouldRetry = false;
						}
						else if (request.error.Contains("504"))
						{
							Debug.LogError("Got Gateway Timeout from server. Assuming batch is too large and will not retry POST");
							shouldRetry = false;
						}
						else
						{
							// Keep retrying
							Debug.LogError("Unexpected error while POSTing analytics events: " + request.error);
						}
						if (!shouldRetry && bufferId != null)
						{
							DeletePersistedBatch(bufferId);
						}
					}
					else
					{
						if (IsVerbose)
						{
							int statusCode = GetResponseStatusCode(request);
							Debug.Log("POST complete with status " + statusCode);
						}
						
						if (bufferId != null)
						{
							DeletePersistedBatch(bufferId);
							if (IsVerbose)
							{
								Debug.Log("Deleted persistent batch " + bufferId);
							}
						}
	
						numBatchesPosted++;
						shouldRetry = false; // All done
					}
				}
			}
			else if (IsVerbose)
			{
				Debug.Log("Not POSTing events on schedule: ForceOffline = " + ForceOffline);
			}
			
			isPosting = false;
		}
		
		/// <summary>
		/// Used only for verbose logging. Reads the status line Unity stores under the "NULL"
		/// header key and parses its second space-separated token: "HTTP/1.1 200 OK" gives 200.
		/// Without that entry it returns 200 when there is no error and 500 when there is one.
		/// </summary>
		int GetResponseStatusCode(WWW response)
		{
			if (response.responseHeaders == null || !response.responseHeaders.ContainsKey("NULL"))
			{
				if (string.IsNullOrEmpty(response.error))
				{
					return 200;
				}
				// If we had an error, presume 500 so we don't lose data
				Debug.LogWarning("WWW response has no status code with error [" + response.error + "]");
				return 500;
			}
			string statusLine = response.responseHeaders["NULL"]; // 8 chars of HTTP/1.1 then space then status code
			string statusCode = statusLine.Split(' ')[1];
			return Convert.ToInt32(statusCode);
		}

		/// <summary>
		/// Adds the Android subclass component, which runs Awake, keeps it as the static instance
		/// and starts Init on it.
		/// </summary>
		public static void Instantiate(GameObject host)
		{
			Type instClass = typeof(AnalyticsServiceAndroid);
			host.AddComponent(instClass);
			instance = host.GetComponent<AnalyticsService>();
			instance.StartCoroutine(instance.Init());
		}

		/// <summary>
		/// Polls reachability every 10 seconds, reporting the starting state and each change as a
		/// device property; moving from unreachable to reachable with a token triggers a Flush.
		/// </summary>
		IEnumerator HandleConnectivityChanges()
		{
			NetworkReachability previousReachability = Application.internetReachability;
			ReportNetworkState(previousReachability);
			while (true)
			{
				NetworkReachability currentReachability = Application.internetReachability;
				if (currentReachability != previousReachability)
				{
					// If connectivity was restored, flush in case we missed the chance
					if (previousReachability == NetworkReachability.NotReachable && currentReachability != NetworkReachability.NotReachable && deviceToken != null)
					{
						Flush();
					}

					ReportNetworkState(currentReachability);
					previousReachability = currentReachability;
				}
				yield return new WaitForSeconds(10);
			}
		}

		/// <summary>
		/// Carrier data maps to "cell", local network to "wifi", and anything else to "none".
		/// </summary>
		void ReportNetworkState(NetworkReachability currentReachability)
		{
			string networkState = "none";
			if (currentReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
			{
				networkState = "cell";
			}
			else if (currentReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
			{
				networkState = "wifi";
			}

			SetDeviceProperty("sys.network_state", networkState);
		}

		/// <summary>
		/// A null extras array returns additional itself; otherwise the result holds extras first,
		/// so built-in pairs added later override a caller key with the same name in TrackEvent.
		/// </summary>
		internal static object[] ConcatParameters(object[] extras, params object[] additional)
		{
			if (extras == null) {
				return additional;
			}
			object[] newParams = new object[extras.Length+additional.Length];
			extras.CopyTo(newParams, 0);
			additional.CopyTo(newParams, extras.Length);
			
			return newParams;
		}
	}
}
