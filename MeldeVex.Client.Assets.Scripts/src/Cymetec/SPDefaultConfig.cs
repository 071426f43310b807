using UnityEngine;

namespace Cymetec
{
	/// <summary>
	/// Holds the live settings; Awake fills them with the defaults before any remote or cached
	/// values overwrite them.
	/// </summary>
	public class SPDefaultConfig: MonoBehaviour
	{
		/// Default config freshness is equal to 1 hour.
		public const float DEFAULT_CONFIG_FRESHNESS = 60; // default config freshness in minutes (1 hour)
		/// Default heartbeat interval is equal to 10 seconds.
		public const float DEFAULT_HEARTBEAT_INTERVAL = 10; // default pulse time in second
		public const bool DEFAULT_HEARTBEAT_ENABLED = false; // default is false. Enable physically switch to enable pulse.
		/// <summary>
		/// 100 doubles as the "not yet assigned" marker used when the sampling ID is generated.
		/// </summary>
		public const int DEFAULT_HEARTBEAT_SAMPLING_ID = 100;

		// The time in seconds from the last event until we auto-attempt to send a heartbeat event to backfill the
		// time period if no other event is reported if the default set of events isn't being reported.
		public const float DEFAULT_HEARTBEAT_BACKFILL_THRESHOLD = 60;

		// FPS performance reporting
		public const bool DEFAULT_PERFORMANCE_FPS_REPORTING_ENABLED = false;
		/// <summary>
		/// In seconds, like the heartbeat interval.
		/// </summary>
		public const float DEFAULT_PERFORMANCE_FPS_REPORTING_INTERVAL = 60;

		public float configFreshness;
		public float heartbeatPulseInterval;
		public bool heartbeatPulseEnabled;
		public int heartbeatSamplingId;
		public float heartbeatBackfillThreshold;
		public bool performanceFPSReportingEnabled;
		public float performanceFPSReportingInterval;

		protected virtual void Awake() 
		{
			SetDefaults();
		}

		protected virtual void SetDefaults() 
		{
			configFreshness = DEFAULT_CONFIG_FRESHNESS;
			heartbeatPulseInterval = DEFAULT_HEARTBEAT_INTERVAL;
			heartbeatPulseEnabled = DEFAULT_HEARTBEAT_ENABLED;
			heartbeatSamplingId = DEFAULT_HEARTBEAT_SAMPLING_ID;
			heartbeatBackfillThreshold = DEFAULT_HEARTBEAT_BACKFILL_THRESHOLD;
			performanceFPSReportingEnabled = DEFAULT_PERFORMANCE_FPS_REPORTING_ENABLED;
			performanceFPSReportingInterval = DEFAULT_PERFORMANCE_FPS_REPORTING_INTERVAL;
		}
	} // SPDefaultConfig class
}
