/*
 * Tracks one named channel's subscription on a shared Pusher and sends its events through it. The
 * Pusher reports success through SubscriptionSucceeded, which sets IsSubscribed and raises
 * Subscribed. Unsubscribe clears the flag before handing the channel back.
 */
namespace TorneVik.Client.Services
{
    internal abstract class Channel : EventEmitter
    {
        public abstract ChannelType ChannelType { get; }

        public string Name { get; }

        public event SubscriptionEventHandler Subscribed;

        public bool IsSubscribed { get; private set; }

        private readonly Pusher _pusher;

        protected Channel(string channelName, Pusher pusher)
        {
            _pusher = pusher;
            Name = channelName;
        }

        /// <summary>
        /// Repeat success reports are ignored, so Subscribed fires once until Unsubscribe resets
        /// the flag.
        /// </summary>
        public virtual void SubscriptionSucceeded(PusherEvent evt)
        {
            if (IsSubscribed)
            {
                return;
            }

            IsSubscribed = true;

            if (Subscribed != null)
            {
                Subscribed(this);
            }
        }

        public void Unsubscribe()
        {
            IsSubscribed = false;
            _pusher.Unsubscribe(this);
        }

        public void Send(string eventName, object obj)
        {
            _pusher.Send(Name, ClientEventPrefix + eventName, obj);
        }
    }
}
