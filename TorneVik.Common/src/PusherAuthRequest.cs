/*
 * Request naming the Pusher channel and socket id to authorize, validated through Request.IsValid.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class PusherAuthRequest : Request
    {
        [ProtoMember(1)]
        public string ChannelName { get; set; }

        [ProtoMember(2)]
        public string SocketId { get; set; }
    }
}
