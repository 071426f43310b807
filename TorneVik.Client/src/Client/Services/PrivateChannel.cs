/*
 * Channel subclass that adds nothing beyond reporting its type as Private; all other work is done
 * by the base Channel.
 */
namespace TorneVik.Client.Services
{
    internal class PrivateChannel : Channel
    {
        public override ChannelType ChannelType
        {
            get { return ChannelType.Private; }
        }

        public PrivateChannel(string channelName, Pusher pusher)
            : base(channelName, pusher)
        {
        }
    }
}
