/*
 * Measures install time and app startup time in unpaused real seconds and reports them through
 * AnalyticsService, and can attach an FPSRecorder when remote config turns FPS reporting on. Each
 * timer stores its start as a realtimeSinceStartup value plus a running total of time spent
 * paused, which OnApplicationPause adds to. Start and Stop calls must be paired; calling either
 * out of order only logs a warning and changes nothing. TrackStartupEvent may be called any number
 * of times between StartStartupTimer and StopStartupTimer to report intermediate phases.
 */
using UnityEngine;


namespace Cymetec {
	public class PerformanceReportingManager : MonoBehaviour {
		const string INSTALL_TIME_KEY = "SP.Performance.InstallTime";

		/// <summary>
		/// Stored by Init and read only there, so Init must run before FPS reporting can start.
		/// </summary>
		SPRemoteConfig remoteConfig;
		/// <summary>
		/// A null stopwatch means that timer isn't running; the value is the realtimeSinceStartup
		/// when it started.
		/// </summary>
		float? phaseTimeStopwatch = null;
		float? totalTimeStopwatch = null;
		float? installTimeStopwatch = null;
		float startupTimePaused = 0.0f;
		float phaseTimePaused = 0.0f;
		float installTimePaused = 0.0f;
		/// <summary>
		/// Written when a pause begins and read on resume to measure how long the app was paused.
		/// </summary>
		float pauseStartTime;
		FPSRecorder fpsRecorder;

		/// <summary>
		/// An FPSRecorder already on this GameObject is reused, so calling Init again doesn't add a
		/// second component.
		/// </summary>
		public virtual void Init(SPRemoteConfig remoteConfig) {
			this.remoteConfig = remoteConfig;
			if (this.remoteConfig.performanceFPSReportingEnabled) {
				fpsRecorder = gameObject.GetComponent<FPSRecorder>();
				if (fpsRecorder == null) {
					fpsRecorder = gameObject.AddComponent<FPSRecorder>();
				}
				fpsRecorder.Init(this.remoteConfig.performanceFPSReportingInterval);
			}
		}

	    public void StartInstallTimer(bool forceReset = false) {
	        if (installTimeStopwatch.HasValue) {
				SPLogger.LogWarning("The Install Timer is already running.  Please call StopInstallTimer() before calling StartInstallTimer().");
				return;
			}

			// The saved flag makes install time report once per install unless forceReset is
			// passed.
			if (PlayerPrefs.HasKey(INSTALL_TIME_KEY) && !forceReset) {
				SPLogger.LogWarning("The Install time has already been recorded.  Please run StartInstallTimer(true) if you need to record a new install time.");
                return;
			}

			installTimePaused = 0.0f;
			installTimeStopwatch = Time.realtimeSinceStartup;		
		}
		
		public void StopInstallTimer() {
			if (!installTimeStopwatch.HasValue) {
				SPLogger.LogWarning("The Install Timer is not running, please call StartInstallTimer() before calling StopInstallTimer().");
				return;
			}

	        // Elapsed time minus paused time, e.g. start 10s, stop 40s, paused 5s -> 25s.
	        float eventTime = Time.realtimeSinceStartup - installTimeStopwatch.Value - installTimePaused;

			AnalyticsService.Instance.TrackInstallTime(eventTime);

            // The flag is written only after a successful report, so a later StartInstallTimer
            // without forceReset is refused.
            PlayerPrefs.SetInt(INSTALL_TIME_KEY, 1);

			installTimeStopwatch = null;
			installTimePaused = 0.0f;
		}

		public void StartStartupTimer() {
			// Both startup stopwatches are set and cleared together, so either one having a value
			// means the timer is running.
			if (phaseTimeStopwatch.HasValue || totalTimeStopwatch.HasValue) {
				SPLogger.LogWarning("The Startup Timer is already running.  Please call StopStartupTimer() before calling StartStartupTimer().");
				return;
			}

			float startupTime = Time.realtimeSinceStartup;
			phaseTimeStopwatch = startupTime;
			totalTimeStopwatch = startupTime;
			startupTimePaused = 0.0f;
			phaseTimePaused = 0.0f;

			// The START event carries zero times and marks where the phase and total measurements
			// begin.
			AnalyticsService.Instance.TrackStartupTimingEvent("START", 0f, 0f);
		}
		
		public void StopStartupTimer() {
			if (!phaseTimeStopwatch.HasValue || !totalTimeStopwatch.HasValue) {
				SPLogger.LogWarning("The Startup Timer is not running.  Please call StartStartupTimer() before calling StopStartupTimer().");
				return;
			}

			float eventTotalTime = Time.realtimeSinceStartup;
			// Example with no pauses: start at 2s, a label tracked at 5s, stop at 9s gives phase
			// 4s (since the label) and total 7s (since start).
			float eventPhaseTime = eventTotalTime - phaseTimeStopwatch.Value - phaseTimePaused;
			float eventPlayerWaitTime = eventTotalTime - totalTimeStopwatch.Value - startupTimePaused;
			
			AnalyticsService.Instance.TrackStartupTimingEvent("END", eventPhaseTime, eventPlayerWaitTime);

			phaseTimeStopwatch = null;
			totalTimeStopwatch = null;
			startupTimePaused = 0.0f;
			phaseTimePaused = 0.0f;
		}
		
		public void TrackStartupEvent(string label) {
			if (!phaseTimeStopwatch.HasValue || !totalTimeStopwatch.HasValue) {
				SPLogger.LogWarning("The Startup Timer is not running.  Please call StartStartupTimer() before calling TrackStartupEvent().");
				return;
			}

			float eventTotalTime = Time.realtimeSinceStartup;
			float eventPhaseTime = eventTotalTime - phaseTimeStopwatch.Value - phaseTimePaused;
			float eventPlayerWaitTime = eventTotalTime - totalTimeStopwatch.Value - startupTimePaused;

			AnalyticsService.Instance.TrackStartupTimingEvent(label, eventPhaseTime, eventPlayerWaitTime);

			// Each tracked label starts a new phase, while the total keeps measuring from
			// StartStartupTimer.
			phaseTimeStopwatch = eventTotalTime;
			phaseTimePaused = 0.0f;
		}
		
		void OnApplicationPause(bool pauseStatus) {
			if (pauseStatus) {
				// Example: paused at 20s and resumed at 26s adds 6s to each pause total.
				pauseStartTime = Time.realtimeSinceStartup;
			} else {
				// All three pause totals grow even when their timer isn't running, but every start
				// resets its own total, so stale pause time isn't counted.
				float pauseTime = Time.realtimeSinceStartup - pauseStartTime;
				startupTimePaused += pauseTime;
				installTimePaused += pauseTime;
				phaseTimePaused += pauseTime;
			}
		}
	}
}
