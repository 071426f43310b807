/*
 * Pusher authorization reply carrying the auth string plus channel data for the client.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract, ProtobufGenericType(typeof(Response<>))]
    public class PusherAuthResponse
    {
        [ProtoMember(1)]
        public string Auth { get; set; }

        [ProtoMember(2)]
        public string ChannelData { get; set; }
    }
}
