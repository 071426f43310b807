/*
 * Sends named analytics events, with or without a parameter dictionary, to the Leanplum SDK
 * through a singleton, and both overloads run the same start check first.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.Analytics
{
    using System.Collections.Generic;
    using TorneVik;
    using TorneVik.Common;

    public class LeanplumService : Singleton<LeanplumService>
    {
        public void Track(string eventName)
        {
            // Until Leanplum has started, the event is only logged as a warning and dropped, not
            // queued or retried.
            if(!LeanplumSDK.Leanplum.HasStarted)
            {
                WoFDebug.LogWarning("Leanplum has not started and we are tracking events....why has leanplum not started?");
                return;
            }

            LeanplumSDK.Leanplum.Track(eventName);
        }

        public void Track(string eventName, Dictionary<string, object> parameters)
        {
            if(!LeanplumSDK.Leanplum.HasStarted)
            {
                WoFDebug.LogWarning("Leanplum has not started and we are tracking events....why has leanplum not started?");
                return;
            }

            LeanplumSDK.Leanplum.Track(eventName, parameters);
        }
    }
}
