/*
 * Declares a native-services contract for local push notifications, crash reporting and platform
 * readiness. It also holds a delegate that receives messages as string key/value dictionaries, an
 * SDK version constant, the list of app stores, and two serializer option enums in a second
 * namespace.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Cymetec
{
	public interface INativeServices
	{
		void TryToApproveNotifications();
		void ScheduleLocalPushNotification(string msg, int secondsUntilShown);
		void ClearLocalPushNotifications();
		
		void Crash();
		void SetHockeyAppUserId(string id);
		
		string GetExistingCrashSummary();
		
		void NotifyCymetecPlatformReady();
		void GetStashedHockeyAppCrashes();
	}
	
	/// <summary>
	/// Receives one message as a dictionary of string keys to string values.
	/// </summary>
	public delegate void SPMessageReceiver (Dictionary<string, string> values);

    public static class SPSDKInfo
    {
        public const string version = "2.8.3";
    }

    // Stores

    public enum Store
    {
        Apple,
        Google,
        Amazon,
    }
}

namespace Cymetec.Platform.MessagePack
{
    public enum NilImplication
    {
        MemberDefault,
        Null,
        Prohibit,
    }

    /// <summary>
    /// Array and Map are the two MessagePack layouts an object can be packed as.
    /// </summary>
    public enum SerializationMethod
    {
        Array,
        Map,
    }
}
