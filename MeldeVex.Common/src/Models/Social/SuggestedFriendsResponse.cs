/*
 * Response that carries a list of SuggestedFriend entries, each a player paired with its
 * suggestion source.
 */
using ProtoBuf;
using System.Collections.Generic;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Social
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]    
    public class SuggestedFriendsResponse : Response
    {
        [ProtoMember(1)]
        public List<SuggestedFriend> SuggestedFriends { get; set; }
    }
}
