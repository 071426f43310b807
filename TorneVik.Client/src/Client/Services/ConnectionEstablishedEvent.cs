/*
 * Reads socket_id from a connection_established event whose Data is a JSON string, for Connection
 * to store as SocketId.
 */
using System.Collections.Generic;

namespace TorneVik.Client.Services
{
    internal class ConnectionEstablishedEvent
    {
        public const string EventName = "pusher:connection_established";

        public string SocketId { get; }

        public ConnectionEstablishedEvent(PusherEvent evt)
        {
            var data = (Dictionary<string, object>)Json.Deserialize((string)evt.Data);
            SocketId = (string)data["socket_id"];
        }
    }
}
