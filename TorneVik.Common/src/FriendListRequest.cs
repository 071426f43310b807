/*
 * Protobuf-net request that carries a Facebook access token and a flag asking for invitable
 * friends to be included as well.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class FriendListRequest
    {
        [ProtoMember(1)]
        public string FacebookAccessToken { get; set; }
        
        [ProtoMember(2)]
        public bool IncludeInvitableFriends { get; set; }
    }
}
