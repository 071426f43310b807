using UnityEngine;


namespace Cymetec
{
	/// <summary>
	/// This stub allows native info to work in the editor
	/// </summary>
	public class NativeServicesStub : INativeServices
	{
		/// <summary>
		/// Every member does nothing or returns null, so callers can run the same code where no
		/// native plugin exists.
		/// </summary>
		public void TryToApproveNotifications()
		{
			// no op on Unity Editor
		}

		public void ScheduleLocalPushNotification(string msg, int secondsUntilShown)
		{
			// no op on Unity Editor
		}

		public void ClearLocalPushNotifications()
		{
			// no op on Unity Editor
		}

		public void Crash()
		{
			// no op on Unity Editor
		}

		public void SetHockeyAppUserId(string userId)
		{
			// no op in Unity Editor
		}
		
		public string GetExistingCrashSummary()
		{
			return null;
		}

		public void NotifyCymetecPlatformReady()
		{
			// no op on Unity Editor
		}

		public void GetStashedHockeyAppCrashes()
		{
			// no op on Unity Editor
		}
	}
}
