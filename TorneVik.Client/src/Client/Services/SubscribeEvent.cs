/*
 * Reads channel, auth and channel_data from a subscribe message's JSON data. A missing key makes
 * the indexer throw, and a non-string value makes the cast throw.
 */
using System.Collections.Generic;


namespace TorneVik.Client.Services
{
    internal class SubscribeEvent
    {
        public const string EventName = "pusher:subscribe";

        public string Channel { get; }
        public string Auth { get; }
        public string Data { get; }

        public SubscribeEvent(PusherEvent evt)
        {
            var dict = (Dictionary<string, object>)Json.Deserialize((string)evt.Data);
            Channel = (string)dict["channel"];
            Auth = (string)dict["auth"];
            Data = (string)dict["channel_data"];
        }
    }
}
