/*
 * Ties a user id to whether that user was invited, with the user's info attached, for protobuf
 * serialization.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class PlayerEntry
    {
        [ProtoMember(1)]
        public int UserId { get; set; }
        [ProtoMember(2)]
        public bool Invited { get; set; }
        [ProtoMember(3)]
        public UserInfo Player { get; set; }
    }
}
