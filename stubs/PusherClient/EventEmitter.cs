// Stand-in for the Pusher client library's EventEmitter (the base of its channels): only what the
// part's Channel uses.
namespace PusherClient
{
    internal abstract class EventEmitter
    {
        /// <summary>
        /// Events that clients send to each other on a channel must carry this prefix (Pusher protocol).
        /// </summary>
        protected const string ClientEventPrefix = "client-";
    }
}
