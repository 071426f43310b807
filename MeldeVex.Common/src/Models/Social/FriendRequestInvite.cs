using ProtoBuf;
using MeldeVex.Common.Enums;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Social
{
    [ProtoContract]
    public class FriendRequestInvite : Request
    {
        /// <summary>
        ///  UserID of the receiving user.
        /// </summary>
        [ProtoMember(1)]
        public int RecipientUserId { get; set; }

        /// <summary>
        /// Where to send the friend request from.
        /// </summary>
        [ProtoMember(2)]
        public FriendRequestOrigin FriendRequestOrigin { get; set; }
    }
}
