// Stand-in for the Pusher client library (its central Pusher class): only the members the part's
// Pusher fragments call. Messages go out over the part's own Connection as Pusher protocol JSON.
using System.Collections.Generic;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace PusherClient
{
    internal class Pusher
    {
        internal static readonly PusherLogger Logger = new PusherLogger();

        private readonly Connection _connection;

        internal Pusher(Connection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Tells the server the channel is no longer wanted.
        /// </summary>
        public void Unsubscribe(Channel channel)
        {
            Send(null, UnsubscribeEvent.EventName, new Dictionary<string, object> { { "channel", channel.Name } });
        }

        /// <summary>
        /// Sends one event, on a channel when channelName is given.
        /// </summary>
        public void Send(string channelName, string eventName, object data)
        {
            var message = new Dictionary<string, object> { { "event", eventName }, { "data", data } };
            if (channelName != null)
            {
                message["channel"] = channelName;
            }
            Logger.Trace($"Sending: {eventName}");
            _connection.SendAsync(Json.Serialize(message));
        }
    }

    /// <summary>
    /// The library's trace output, handed on to the platform's log.
    /// </summary>
    internal class PusherLogger
    {
        private readonly ILogger _logger = LogManager.Instance.GetLogger("Pusher");

        public void Trace(string message)
        {
            _logger.Trace(message);
        }
    }
}
