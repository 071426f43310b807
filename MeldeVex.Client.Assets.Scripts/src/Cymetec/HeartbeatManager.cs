/*
 * Sends a heartbeat through CymetecPlatform on a repeating coroutine while the remote config
 * enables pulses. The heartbeat stops when the app pauses. On resume, if the pause lasted no
 * longer than the configured threshold, it sends backfill heartbeats covering the paused span.
 * Init must receive a non-null config first; until then StartHeartbeat, StopHeartbeat and the
 * pause handler return immediately.
 */
namespace Cymetec {

	using System;
	using System.Collections;
	using UnityEngine;

	public class HeartbeatManager : MonoBehaviour {

		protected SPRemoteConfig remoteConfig;

		/// <summary>
		/// The single handle shared by start and stop; it is null whenever no loop is running.
		/// </summary>
		Coroutine heartbeatCoroutine;

		DateTime pauseTime = DateTime.UtcNow;

		public virtual void Init(SPRemoteConfig remoteConfig) {
			if (remoteConfig == null) {
				return;
			}
			this.remoteConfig = remoteConfig;
			StartHeartbeat();
		}

		/// <summary>
		/// Sends first and then waits, so a heartbeat goes out as soon as the loop starts.
		/// </summary>
		IEnumerator Heartbeat(float pulseSeconds) {
			while(true) {
				SendNormalHeartbeat();
				yield return new WaitForSeconds(pulseSeconds);
			}
		}

		void OnApplicationPause(bool pauseStatus) {
			if (!remoteConfig || !remoteConfig.heartbeatPulseEnabled) {
				return;
			}

			if (pauseStatus) {
				StopHeartbeat();
				pauseTime = DateTime.UtcNow;
			} else {
				double timeGap = (DateTime.UtcNow - pauseTime).TotalSeconds;
				// Longer gaps get no backfill, and the loop simply restarts.
				if (timeGap <= remoteConfig.heartbeatBackfillThreshold) {
					string heartbeatContext = "backfill_generic";
					// The first ad type found showing wins, checked in order: incentivized,
					// interstitial, offerwall.
					if (CymetecPlatform.Instance.AdsManager.IsIncentivizedShowing) {
						heartbeatContext = "backfill_incentivized";
					} else if (CymetecPlatform.Instance.AdsManager.IsInterstitialShowing) {
						heartbeatContext = "backfill_interstitial";
					} else if (CymetecPlatform.Instance.AdsManager.IsOfferWallShowing) {
						heartbeatContext = "backfill_offerwall";
					}

					GenerateHeartbeatBackfill(pauseTime, (int)timeGap, heartbeatContext);
				}
				StartHeartbeat();
			}
		}

		protected void GenerateHeartbeatBackfill(DateTime startTime, int timeGapSeconds, string backfillContext) {
			var currTime = startTime;
			var timeInc = new TimeSpan(0, 0, (int) remoteConfig.heartbeatPulseInterval);
			// For example, a 95 s gap with a 30 s interval gives 3 backfills, stamped at the pause
			// time, +30 s and +60 s.
			var numBackfills = (int)(timeGapSeconds / remoteConfig.heartbeatPulseInterval);
			for (int i = 0; i < numBackfills; i++) {
				SendBackfillHeartbeat(currTime.ToFileTimeUtc(), backfillContext);
				currTime = currTime.Add(timeInc);
			}
		}

		protected virtual void SendNormalHeartbeat() {
			CymetecPlatform.Instance.TrackHeartbeat();
		}

		protected virtual void SendBackfillHeartbeat(long fileTimeUtc, string backfillContext) {
			CymetecPlatform.Instance.TrackHeartbeat("time_override", fileTimeUtc, "heartbeat_context", backfillContext);
		}

		public void StartHeartbeat() {
			if (!remoteConfig) {
				return;
			}
			// The null check keeps a second resume or Init from starting a duplicate loop.
			if (remoteConfig.heartbeatPulseEnabled && heartbeatCoroutine == null) {
				heartbeatCoroutine = StartCoroutine(Heartbeat(remoteConfig.heartbeatPulseInterval));
			}
		}

		public void StopHeartbeat() {
			if (!remoteConfig) {
				return;
			}
			if (heartbeatCoroutine != null) {
				StopCoroutine(heartbeatCoroutine);
				heartbeatCoroutine = null;
			}
		}

	}

}
