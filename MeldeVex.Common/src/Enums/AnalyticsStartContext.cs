/*
 * Tags how a game was started, for analytics. As a protobuf contract each name is sent as its
 * number, so values 0 to 11 must keep their numbers; Undefined at 0 is also the value of an unset
 * field.
 */
using ProtoBuf;

namespace MeldeVex.Common.Enums
{
    [ProtoContract]
    public enum AnalyticsStartContext
    {
        [ProtoEnum]
        Undefined = 0,
        [ProtoEnum]
        MatchMe = 1,
        [ProtoEnum]
        Facebook = 2,
        [ProtoEnum]
        Rematch = 3,
        [ProtoEnum]
        Invite = 4,
        [ProtoEnum]
        ProfileChallenge = 5,
        [ProtoEnum]
        Toast = 6,
        [ProtoEnum]
        ChallengeReceive = 7,
        [ProtoEnum]
        DebugTestGame = 8,
        [ProtoEnum]
        SpecialContestant = 9,
        [ProtoEnum]
        PromotedBuddy = 10,
        [ProtoEnum]
        PuzzleShareChallenge = 11
    }
}
