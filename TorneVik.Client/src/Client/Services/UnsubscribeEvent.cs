/*
 * Takes only the channel name from an unsubscribe message's JSON data; if the channel key is
 * missing, this throws instead of returning null.
 */
namespace TorneVik.Client.Services
{
    internal class UnsubscribeEvent
    {
        public const string EventName = "pusher:unsubscribe";

        public string Channel { get; }

        public UnsubscribeEvent(PusherEvent evt)
        {
            var data = (System.Collections.Generic.Dictionary<string, object>)Json.Deserialize((string)evt.Data);
            Channel = (string)data["channel"];
        }
    }
}
