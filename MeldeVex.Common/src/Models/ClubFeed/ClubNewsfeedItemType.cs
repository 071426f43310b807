/*
 * Protobuf enum of club newsfeed entry kinds, numbered 0 to 6 in hex.
 */
using ProtoBuf;

namespace MeldeVex.Common.Models.ClubFeed
{
    [ProtoContract]
    public enum ClubNewsfeedItemType
    {
        /// <summary>
        /// Unknown is 0, the C# default, so an unset item type reads as Unknown.
        /// </summary>
        [ProtoEnum]
        Unknown = 0x0,
        [ProtoEnum]
        MemberJoin = 0x1,
        [ProtoEnum]
        MemberLeave = 0x2,
        [ProtoEnum]
        MemberPromotion = 0x3,
        [ProtoEnum]
        ClubLevelUp = 0x4,
        [ProtoEnum]
        ChallengeMilestone = 0x5,
        [ProtoEnum]
        DonationRequest = 0x6,
    }
}
