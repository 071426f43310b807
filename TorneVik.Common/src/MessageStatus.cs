/*
 * Protobuf enum of message send states with implicit values, Composing being zero.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public enum MessageStatus
    {
        [ProtoEnum]
        Composing,
        [ProtoEnum]
        Sending,
        [ProtoEnum]
        Sent,
        [ProtoEnum]
        Failed
    }
}
