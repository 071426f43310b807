/*
 * Sources of a friend suggestion, numbered 0 to 5 and sent by number. FacebookFriendPlayer at 0 is
 * also what an unset field reads as.
 */
using ProtoBuf;

namespace MeldeVex.Common.Enums
{
    [ProtoContract]
    public enum SuggestedFriendSource
    {
        [ProtoEnum]
        FacebookFriendPlayer = 0,
        [ProtoEnum]
        RecentH2HOpponent = 1,
        [ProtoEnum]
        ActiveSameDestination = 2,
        [ProtoEnum]
        ActiveWithinLevelBand = 3,
        [ProtoEnum]
        TestingFillerBot = 4,
        [ProtoEnum]
        FriendOfFriend = 5
    }
}
