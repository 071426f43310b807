/*
 * Response that returns the user's friends as SocialFriend entries, each with a player and a
 * last-interaction time.
 */
using ProtoBuf;
using System.Collections.Generic;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Social
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class FriendshipsResponse : Response
    {
        [ProtoMember(1)]
        public List<SocialFriend> Friends { get; set; }
    }
}
