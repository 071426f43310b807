// Stand-in for the Unity engine: the device the player runs on. The host (the player program) sets what the device
// reports; unset, it reports this machine. SystemInfo and the Java bridge (AndroidJavaObject) read from here.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static class Device
    {
        /// <summary>What SystemInfo.deviceModel and deviceName report.</summary>
        public static string Model = Environment.MachineName;

        /// <summary>What SystemInfo.operatingSystem reports, in the form the engine gives on the device's system.</summary>
        public static string OperatingSystem = Environment.OSVersion.ToString();

        /// <summary>
        /// The device's answers to Java calls, by "class.member" (a static or instance method or field); a
        /// Func&lt;object[], object&gt; is run with the call's arguments.
        /// </summary>
        public static readonly Dictionary<string, object> JavaAnswers = new Dictionary<string, object>();
    }
}
