using ProtoBuf;
using System.Collections.Generic;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Social
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class FriendRequestsResponse : Response
    {
        /// <summary>
        /// A list of FriendRequest containing all the requests sent to this user.
        /// </summary>
        [ProtoMember(1)]
        public List<FriendRequest> FriendRequests { get; set; }
    }
}
