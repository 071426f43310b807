using ProtoBuf;

namespace TorneVik.Common
{
    [JsonNumeric]
    [ProtoContract]
    public enum MessageType
    {
        [ProtoEnum]
        User = 1,
        /// <summary>
        /// System messages are deprecated; new messages use User.
        /// </summary>
        [ProtoEnum]
        System = 2, // deprecated since java 1.5.1)
        /// <summary>
        /// A line the client shows in a chat, such as the suggested-friend header; never sent.
        /// </summary>
        [ProtoEnum]
        Info = 3,
    }
}
