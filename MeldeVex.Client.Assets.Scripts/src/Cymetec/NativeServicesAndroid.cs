using UnityEngine;

namespace Cymetec
{
	/// <summary>
	/// This is the Android specific native services implementation
	/// </summary>
	public class NativeServicesAndroid : INativeServices
	{
		public void TryToApproveNotifications()
		{
			// no op on android
		}

		/// <summary>
		/// Both arguments are passed straight to the Java plugin; units and any limits on
		/// secondsUntilShown are decided on the Java side.
		/// </summary>
		public void ScheduleLocalPushNotification(string msg, int secondsUntilShown)
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.cymetec.unity.UnitySupport"))
			{
				pluginClass.CallStatic ("scheduleLocalPushNotification", msg, secondsUntilShown );
			}
		}

		public void ClearLocalPushNotifications()
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.cymetec.unity.UnitySupport"))
			{
				pluginClass.CallStatic("clearLocalPushNotifications");
			}
		}

		public void Crash()
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.cymetec.unity.UnitySupport"))
			{
				// Calls a method that doesn't exist on purpose, so the failed JNI lookup throws
				// and yields a test crash.
				pluginClass.CallStatic("DoesntExist");
			}
		}

		public void ReportPreviousCrashesTitan()
		{
		}
		
		/// <summary>
		/// Sets the HockeyApp user identifier
		/// </summary>
		/// <param name="userId"></param>
		public void SetHockeyAppUserId(string userId)
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.cymetec.unity.CymetecUnityApplication"))
			{
				pluginClass.CallStatic("setHockeyAppUserId", userId );
			}
		}
		
		/// <summary>
		/// Gets the caught for uncaught exception of the last session by the app.
		/// </summary>
		/// <returns>The string representing the exception.</returns>
		public string GetExistingCrashSummary()
		{
			// This platform always returns null; crash summaries are not read here.
			return null;
		}

		/// <summary>
		/// Notify native class that Cymetec platform is successfully initialized
		/// </summary>
		public void NotifyCymetecPlatformReady()
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.cymetec.unity.UnitySupport"))
			{
				pluginClass.CallStatic("setCymetecPlatformReady");
			}
		}
		
		/// <summary>
		/// Sends any cached crashes to HockeyApp
		/// </summary>
		public void GetStashedHockeyAppCrashes()
		{
			using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.cymetec.unity.CymetecUnityApplication"))
			{
				pluginClass.CallStatic("getStashedHockeyAppCrashes");
			}
		}
	}
}
