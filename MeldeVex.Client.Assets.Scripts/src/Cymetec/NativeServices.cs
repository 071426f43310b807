using UnityEngine;

namespace Cymetec
{
	/// <summary>
	/// Process-wide facade over INativeServices; every call forwards to the Android implementation,
	/// created lazily on first use.
	/// </summary>
	public class NativeServices : INativeServices
	{
		INativeServices servicesImpl;
		
		static NativeServices instance = new NativeServices();

		protected NativeServices()
		{
		}

		public static NativeServices Instance
		{
			get
			{
				return instance;
			}
		}

		INativeServices Impl
		{
			get
			{
				// Creating it lazily means no Java class is touched until a service is actually
				// used.
				if (servicesImpl == null)
				{
					servicesImpl = new NativeServicesAndroid();
				}
				return servicesImpl;
			}
		}

		public void TryToApproveNotifications()
		{
			Impl.TryToApproveNotifications();
		}

		public void ScheduleLocalPushNotification(string msg, int secondsUntilShown)
		{
			Impl.ScheduleLocalPushNotification(msg, secondsUntilShown);
		}

		public void ClearLocalPushNotifications()
		{
			Impl.ClearLocalPushNotifications();
		}

		public void Crash()
		{
			Impl.Crash();
		}
		
		/// <summary>
		/// Sets the HockeyApp user identifier
		/// </summary>
		/// <param name="userId"></param>
		public void SetHockeyAppUserId(string userId)
		{
			Impl.SetHockeyAppUserId(userId);
		}
		
		/// <summary>
		/// Gets the caught for uncaught exception of the last session by the app.
		/// </summary>
		/// <returns>The string representing the exception.</returns>
		public string GetExistingCrashSummary()
		{
			return Impl.GetExistingCrashSummary();
		}

		/// <summary>
		/// Notify native class that Cymetec platform is successfully initialized
		/// </summary>
		public void NotifyCymetecPlatformReady()
		{
			Impl.NotifyCymetecPlatformReady();
		}

		/// <summary>
		/// Sends any cached crashes to HockeyApp
		/// </summary>
		public void GetStashedHockeyAppCrashes()
		{
			Impl.GetStashedHockeyAppCrashes();
		}
	}
}
