using ProtoBuf;
using System;
using MeldeVex.Common.Enums;

namespace MeldeVex.Common.Models.Social
{
    [ProtoContract]
    public class FriendRequest
    {
        // The user that will receive the request.
        [ProtoMember(1)]
        public int RecipientUserId { get; set; }

        // The user that sent the request.
        [ProtoMember(2)]
        public int SenderUserId { get; set; }

        // When the request was sent/updated.
        [ProtoMember(3)]
        public DateTime LastUpdateDateTime { get; set; }

        // Where the user came from to trigger the sending of this request.
        [ProtoMember(4)]
        public FriendRequestOrigin FriendRequestOrigin { get; set; }

        // The number of mutual friends shared between the sender and recipient.
        [ProtoMember(5)]
        public int? MutualFriendCount { get; set; }
    }
}
