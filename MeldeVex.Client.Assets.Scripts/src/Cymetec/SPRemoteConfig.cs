using UnityEngine;
using System.Collections;
using Cymetec_SimpleJSON;
using System;
using System.Globalization;

namespace Cymetec
{
	/// <summary>
	/// Handles retrieving Cymetec's remote configuration.
	/// </summary>
	public class SPRemoteConfig: SPDefaultConfig
	{
		/// <summary>
		/// Config callback delegate to delegate config loaded event.
		/// </summary>
		public delegate void ConfigLoadedCallback();
		
		// File metadata members.
		private const string CONFIG_FRESHNESS_KEY = "SP.Config.ConfigFreshness";
		private const string LAST_DOWNLOAD_KEY = "SP.Config.LastDownload";
		private const string HEARTBEAT_ENABLED_KEY = "SP.Heartbeat.Enabled";
		private const string HEARTBEAT_INTERVAL_KEY = "SP.Heartbeat.Interval";
		private const string HEARTBEAT_SAMPLING_ID_KEY = "SP.Heartbeat.SamplingId";
		private const string HEARTBEAT_BACKFILL_THRESHOLD_KEY = "SP.Heartbeat.BackfillThreshold";
		private const string PERFORMANCE_FPS_REPORTING_ENABLED_KEY = "SP.Performance.FPSReportingEnabled";
		private const string PERFORMANCE_FPS_REPORTING_INTERVAL_KEY = "SP.Performance.FPSReportingInterval";

		private const string VERSION = "v1";
		private static readonly string URL_ROOT = Environment.GetEnvironmentVariable("CYMETEC_URL") ?? "https://config.sdk.example";
		
		private SPRemoteConfig.ConfigLoadedCallback configLoadedCallback;
		private SPAdNetworkConfigManager adConfigManager = new SPAdNetworkConfigManager();

		public SPRemoteConfig()
		{

		}

		/// Access the config manager for ad networks
		public SPAdNetworkConfigManager AdConfigManager
		{
			get
			{
				return this.adConfigManager;
			}
		}

		#region Loading

		/// <summary>
		/// The public entry point for SPRemoteConfig. If forceRefresh is true, the default settings and the cached config data 
		/// are ignored and the app attempts to load data from the AWS remote source directly. Otherwise, if there is valid cached
		/// data, then that data is used instead.
		/// </summary>
		public void LoadRemoteConfiguration(bool forceRefresh, SPRemoteConfig.ConfigLoadedCallback callback=null)
		{
			this.configLoadedCallback = callback;

			// Runs before choosing cache or download, so the stored ID is read or created on every
			// load.
			GenerateRandomHeartbeatSamplingId();

			string configurationUrl = GenerateConfigurationUrl();

			// Skips the freshness check but not the cache fallback, which a failed download still
			// uses.
			if (forceRefresh)
			{
				LoadLatestRemoteVersion(configurationUrl);
			} 
			else if (ShouldUseCachedConfig())
			{
				LoadCachedConfig();

				// When recovering cached remote config, still raise the callback
				if (this.configLoadedCallback != null)
				{
					this.configLoadedCallback();
				}
			} 
			else 
			{
				LoadLatestRemoteVersion(configurationUrl);
			}
		}

		/// <summary>
		/// Should we use the cached configuration?
		/// </summary>
		/// <returns>
		/// <c>true</c>, if use cached config is positive, <c>false</c> otherwise.
		/// </returns>
		protected virtual bool ShouldUseCachedConfig() 
		{
			// there's a cached version,see if it's expired
			if (PlayerPrefs.HasKey(LAST_DOWNLOAD_KEY)) 
			{
				try
				{
					// Stored as a UTC invariant-culture string. An unparsable stamp counts as
					// stale, so the config is downloaded again.
					DateTime lastDownload = DateTime.Parse(PlayerPrefs.GetString(LAST_DOWNLOAD_KEY), CultureInfo.InvariantCulture);
					TimeSpan span = DateTime.UtcNow - lastDownload;
					// configFreshness is in minutes; with 60, a download 59 minutes ago reuses the
					// cache and one 61 minutes ago does not.
					return (span.TotalMinutes <= configFreshness);
				}
				catch
				{
					return false;
				}
			}

			return false;
		}

		/// <summary>
		/// Safe way to unload remote configuration settings.
		/// </summary>
		public void UnloadRemoteConfiguration()
		{
		  this.ClearCache();

		  // After ClearCache this restores the defaults, and the next load generates a new
		  // sampling ID.
		  this.SetDefaults();
		}
		
		#endregion

		#region Configuration
		protected virtual string GenerateConfigurationUrl() 
		{
			string packageName = NativeInfo.GetPackageName(true);
			string platform = NativeInfo.GetPlatform();

			// Example result for package "com.x" on "ios": the root, then
			// "/v1/com.x/ios/cymetec_sdk_config.json".
			return String.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}/{3}/cymetec_sdk_config.json", URL_ROOT, VERSION, packageName, platform);
		}
		#endregion
		
		#region Actual network downloads
		private void LoadLatestRemoteVersion(string configurationUrl) 
		{
			StartCoroutine(LoadSDKConfig(configurationUrl));
		}
		#endregion
		
		#region Actual loading
		protected virtual IEnumerator LoadSDKConfig(string configurationUrl) 
		{
			// try to load from s3
			var www = new WWW(configurationUrl);
			// The rest of the coroutine runs once the request finishes, whether it succeeded or
			// not.
			yield return www;

			bool errorDetected = !String.IsNullOrEmpty(www.error);
			string rawText = www.text;

			ProcessSDKConfig(errorDetected, rawText);
		}

		protected virtual void ProcessSDKConfig(bool errorDetected, string rawJson) {
			// If no error is detected, then use the raw JSON text,otherwise fall back to the cache or defaults
			if (!errorDetected && rawJson != null) {
				ParseJsonConfig(rawJson);
			} else {
				FallbackToCachedConfig(
					"Failed to download config file from AWS, falling back to cached or default settings.");
			}
			
			// The timestamp is written even after a failed download, so the next load within the
			// freshness window uses the cache rather than retrying.
			PlayerPrefs.SetString(LAST_DOWNLOAD_KEY, DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
			
			if (this.configLoadedCallback != null) {
				this.configLoadedCallback();
			}
		}
		#endregion

		private void GenerateRandomHeartbeatSamplingId()
		{
			// Randomly generate new Sampling ID and store it locally if it doesn't exist yet:
			this.heartbeatSamplingId = PlayerPrefs.GetInt(HEARTBEAT_SAMPLING_ID_KEY, DEFAULT_HEARTBEAT_SAMPLING_ID);
			
			// A stored 100 also triggers a new draw.
			if (heartbeatSamplingId == DEFAULT_HEARTBEAT_SAMPLING_ID)
			{
				// Range with int arguments excludes the upper bound, so the ID is 1 to 99.
				this.heartbeatSamplingId = UnityEngine.Random.Range(1, DEFAULT_HEARTBEAT_SAMPLING_ID);
				PlayerPrefs.SetInt(HEARTBEAT_SAMPLING_ID_KEY, this.heartbeatSamplingId);
				PlayerPrefs.Save();
			}
		}

		/// <summary>
		/// Parses (if any) JSON data, passing in rawText as the JSON to parse. Enables the remote config features if all 
		/// necessary keys exist, defaulting/falling back to cached values otherwise.
		/// 
		/// JSON to be initialized with:
		/// // Heartbeat properties are necessary to enable heartbeat
		/// {"heartbeat": {"enabled": True/False, "interval": Interval in seconds (as represented as an int), sampling_percentage: [1-100]}}
		///
		/// // General properties are necessary to update the remote config freshness
		/// {"general": {"config_freshness": Freshness as represented as an int}}
		/// </summary>
		protected void ParseJsonConfig(string rawText) 
		{
			try
			{
				JSONNode detailedConfig = JSON.Parse(rawText);
				// All three sections must be present; if any is missing, no value in the file is
				// applied.
				if (detailedConfig != null &&
					detailedConfig["heartbeat"] != null && detailedConfig["general"] != null &&
					detailedConfig["performance_reporting"] != null)
				{
					var general = detailedConfig["general"];
					if (general["config_freshness"] != null)
					{
						this.configFreshness = general["config_freshness"].AsFloat;
					}

					var heartbeat = detailedConfig["heartbeat"];
					// Stays 0 when "samplingPercentage" is absent, which turns the heartbeat off
					// for every device.
					double heartbeatSamplingPercentage = 0;
					if (heartbeat["enabled"] != null) 
					{
						this.heartbeatPulseEnabled = heartbeat["enabled"].AsBool;
					}
					if (heartbeat["interval"] != null)
					{
						this.heartbeatPulseInterval = heartbeat["interval"].AsFloat;
					}
					if (heartbeat["backfill_threshold"] != null)
					{
						this.heartbeatBackfillThreshold = heartbeat["backfill_threshold"].AsFloat;
					}
					if (heartbeat["samplingPercentage"] != null)
					{
						heartbeatSamplingPercentage = heartbeat["samplingPercentage"].AsInt;
					}

					// Example: with samplingPercentage 30, devices with IDs 1 to 30 keep the
					// heartbeat and IDs 31 to 99 have it turned off.
					if (this.heartbeatSamplingId > heartbeatSamplingPercentage)
					{
						this.heartbeatPulseEnabled = false;
					}

					var performanceReporting = detailedConfig["performance_reporting"];
					if (performanceReporting["fps_reporting_enabled"] != null)
					{
						this.performanceFPSReportingEnabled = performanceReporting["fps_reporting_enabled"].AsBool;
					}
					if (performanceReporting["fps_reporting_interval"] != null)
					{
						this.performanceFPSReportingInterval = performanceReporting["fps_reporting_interval"].AsFloat;
					}

					// Attempt to initialize ad network configs
					this.adConfigManager.InitFromJson(rawText);

					// Out-of-range values are reset one by one, then the whole cache is reloaded,
					// which replaces the values that did pass.
					if (ValidateConfig()) 
					{
						CacheConfig();
					} 
					else
					{
						// Remote values are applied before this check, so a bad file may still
						// leave some of them in place if no cache exists yet.
						FallbackToCachedConfig("Invalid config file values, falling back to cached or default settings.");
					}
				} 
				else 
				{
					FallbackToCachedConfig("Invalid config file - unable to parse heartbeat or general object, falling back to cached or default settings.");
				}
			} catch {
				FallbackToCachedConfig("Invalid config file - unable to parse config file, falling back to cached or default settings.");
			}
		}

		/// <summary>
		/// Validates the values we read from an actual JSON file--enforces the valid domain space for each value to reject
		/// some potential issues.
		/// </summary>
		/// <returns>
		/// If config is valid
		/// </returns>
		private bool ValidateConfig() 
		{
			var isValid = true;

			if (this.configFreshness <= 0) 
			{
				isValid = false;
				this.configFreshness = DEFAULT_CONFIG_FRESHNESS;
			}

			// Interval and backfill threshold must be between 1 and 60 seconds inclusive.
			if (this.heartbeatPulseInterval < 1 || this.heartbeatPulseInterval > 60) 
			{
				isValid = false;
				this.heartbeatPulseInterval = DEFAULT_HEARTBEAT_INTERVAL;
			}

			if (this.heartbeatSamplingId < 1 || this.heartbeatSamplingId > 100) 
			{
				isValid = false;
				this.heartbeatSamplingId = DEFAULT_HEARTBEAT_SAMPLING_ID;
			}

			if (this.heartbeatBackfillThreshold < 1 || this.heartbeatBackfillThreshold > 60)
			{
				isValid = false;
				this.heartbeatBackfillThreshold = DEFAULT_HEARTBEAT_BACKFILL_THRESHOLD;
			}

			// No upper limit applies to the FPS interval.
			if (this.performanceFPSReportingInterval < 1)
			{
				isValid = false;
				this.performanceFPSReportingInterval = DEFAULT_PERFORMANCE_FPS_REPORTING_INTERVAL;
			}

			return isValid;
		} 

		/// <summary>
		/// Fall back to the cached config settings and log an error message.
		/// </summary>
		private void FallbackToCachedConfig(string errorMessage)
		{
			SPLogger.LogWarning(errorMessage);
			LoadCachedConfig();
		}	

		/// <summary>
		/// Cache the current sessionization configuration. This overrides any cached behavior (since we just got new stuff.)
		/// </summary>
		private void CacheConfig () 
		{
			PlayerPrefs.SetFloat(CONFIG_FRESHNESS_KEY, configFreshness);
			// Booleans are stored as lowercase strings, which LoadCachedConfig compares against
			// "true".
			PlayerPrefs.SetString(HEARTBEAT_ENABLED_KEY, heartbeatPulseEnabled.ToString().ToLowerInvariant());
			PlayerPrefs.SetFloat(HEARTBEAT_INTERVAL_KEY, heartbeatPulseInterval);
			PlayerPrefs.SetInt(HEARTBEAT_SAMPLING_ID_KEY, heartbeatSamplingId);
			PlayerPrefs.SetFloat(HEARTBEAT_BACKFILL_THRESHOLD_KEY, heartbeatBackfillThreshold);
			PlayerPrefs.SetString(PERFORMANCE_FPS_REPORTING_ENABLED_KEY, performanceFPSReportingEnabled.ToString().ToLowerInvariant());
			PlayerPrefs.SetFloat(PERFORMANCE_FPS_REPORTING_INTERVAL_KEY, performanceFPSReportingInterval);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Attempt to load the prior cached configuration. If none exists, write our current settings so something is written 
		/// to cache.
		/// </summary>
		private void LoadCachedConfig () 
		{
			// The freshness key serves as the marker for the whole cache. With no cache, the
			// current values are written so later loads find something.
			if (!PlayerPrefs.HasKey(CONFIG_FRESHNESS_KEY)) 
			{
				CacheConfig();
			} 
			else 
			{
				configFreshness = PlayerPrefs.GetFloat(CONFIG_FRESHNESS_KEY, DEFAULT_CONFIG_FRESHNESS);
				heartbeatPulseEnabled = PlayerPrefs.GetString(HEARTBEAT_ENABLED_KEY, DEFAULT_HEARTBEAT_ENABLED.ToString().ToLowerInvariant()) == "true";
				heartbeatPulseInterval = PlayerPrefs.GetFloat(HEARTBEAT_INTERVAL_KEY, DEFAULT_HEARTBEAT_INTERVAL);
				heartbeatSamplingId = PlayerPrefs.GetInt(HEARTBEAT_SAMPLING_ID_KEY, DEFAULT_HEARTBEAT_SAMPLING_ID);
				heartbeatBackfillThreshold = PlayerPrefs.GetFloat(HEARTBEAT_BACKFILL_THRESHOLD_KEY, DEFAULT_HEARTBEAT_BACKFILL_THRESHOLD);
				performanceFPSReportingEnabled = PlayerPrefs.GetString(PERFORMANCE_FPS_REPORTING_ENABLED_KEY, DEFAULT_PERFORMANCE_FPS_REPORTING_ENABLED.ToString().ToLowerInvariant()) == "true";
				performanceFPSReportingInterval = PlayerPrefs.GetFloat(PERFORMANCE_FPS_REPORTING_INTERVAL_KEY, DEFAULT_PERFORMANCE_FPS_REPORTING_INTERVAL);
				// The ad network configs are restored only when a settings cache exists; on a
				// first run they stay as parsed or empty.
				this.adConfigManager.InitFromCache();
			}
		}

		/// <summary>
		/// Does not delete the cached ad network JSON, which stays until
		/// SPAdNetworkConfigManager.ClearCache is called.
		/// </summary>
		private void ClearCache() 
		{  
			PlayerPrefs.DeleteKey(LAST_DOWNLOAD_KEY);
			PlayerPrefs.DeleteKey(CONFIG_FRESHNESS_KEY);
			PlayerPrefs.DeleteKey(HEARTBEAT_ENABLED_KEY);
			PlayerPrefs.DeleteKey(HEARTBEAT_INTERVAL_KEY);
			PlayerPrefs.DeleteKey(HEARTBEAT_SAMPLING_ID_KEY);
			PlayerPrefs.DeleteKey(HEARTBEAT_BACKFILL_THRESHOLD_KEY);
			PlayerPrefs.DeleteKey(PERFORMANCE_FPS_REPORTING_ENABLED_KEY);
			PlayerPrefs.DeleteKey(PERFORMANCE_FPS_REPORTING_INTERVAL_KEY);
		}
	} // SPRemoteConfig class
}
