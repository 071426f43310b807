/*
 * Returns a user's friend list to a client as one serialized list.
 */
using ProtoBuf;
using System.Collections.Generic;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Friends
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class ListFacebookFriendsResponse
    {
        [ProtoMember(1)]
        public List<FacebookFriend> FacebookFriends { get; set; }

        /// <summary>
        /// Starts with an empty list, so a response built without friends holds an empty list
        /// rather than null.
        /// </summary>
        public ListFacebookFriendsResponse()
        {
            FacebookFriends = new List<FacebookFriend>();
        }
    }
}
