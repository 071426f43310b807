/*
 * Splits a raw JSON message into its event name, its data value and an optional channel name. Data
 * stays untyped so each event class can parse it.
 */
using System.Collections.Generic;

namespace TorneVik.Client.Services
{
    internal class PusherEvent
    {
        public const string PusherEventPrefix = "pusher";

        public string Event { get; }
        public object Data { get; }
        public string Channel { get; }

        public PusherEvent(string json)
        {
            var dic = (Dictionary<string, object>)Json.Deserialize(json);
            Event = (string)dic["event"];
            Data = dic["data"];

            // Messages without a channel key leave Channel null.
            if (dic.ContainsKey("channel")) {
                Channel = (string)dic["channel"];
            }
        }
    }
}
