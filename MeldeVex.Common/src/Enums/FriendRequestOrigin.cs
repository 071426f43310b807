/*
 * Where a friend request was made, numbered 0 to 8 and sent by number. SuggestedFriends at 0 is
 * also what an unset field reads as.
 */
using ProtoBuf;

namespace MeldeVex.Common.Enums
{
    [ProtoContract]
    public enum FriendRequestOrigin
    {
        [ProtoEnum]
        SuggestedFriends = 0,
        [ProtoEnum]
        Leaderboard = 1,
        [ProtoEnum]
        HeadToHead = 2,
        [ProtoEnum]
        FastPlay = 3,
        [ProtoEnum]
        Tournament = 4,
        [ProtoEnum]
        FriendSearch = 5,
        [ProtoEnum]
        ManualUserIdInput = 6,
        [ProtoEnum]
        WorldTourMap = 7,
        [ProtoEnum]
        Other = 8
    }
}
