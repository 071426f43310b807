/*
 * Social gift states. The first three share their numbers with FriendRequestStatus, and Superseded
 * 3 and Expired 4 are added after them.
 */
using ProtoBuf;

namespace MeldeVex.Common.Enums
{
    [ProtoContract]
    public enum SocialGiftStatus
    {

        [ProtoEnum]
        Pending = 0,
        [ProtoEnum]
        Accepted = 1,
        [ProtoEnum]
        Rejected = 2,
        [ProtoEnum]
        Superseded = 3,
        [ProtoEnum]
        Expired = 4
    }
}
