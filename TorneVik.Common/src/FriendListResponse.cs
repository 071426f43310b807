/*
 * Response holding a user's friends and the friends they can invite, as two lists of separate DTO
 * types.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class FriendListResponse
    {
        public FriendListResponse()
        {
            Friends = new List<FriendDto>();
        }

        [ProtoMember(1)]
        public List<FriendDto> Friends { get; set; }

        /// <summary>
        /// The constructor does not create InvitableFriends, unlike Friends, so readers must allow
        /// it to be null.
        /// </summary>
        [ProtoMember(2)]
        public List<InvitableFriendDto> InvitableFriends { get; set; } 
        
    }
}
