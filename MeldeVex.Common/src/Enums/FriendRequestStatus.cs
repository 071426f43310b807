/*
 * Friend request states. An unset value reads as Pending, which is 0.
 */
using ProtoBuf;

namespace MeldeVex.Common.Enums
{
    [ProtoContract]
    public enum FriendRequestStatus
    {

        [ProtoEnum]
        Pending = 0,
        [ProtoEnum]
        Accepted = 1,
        [ProtoEnum]
        Rejected = 2,
    }
}
