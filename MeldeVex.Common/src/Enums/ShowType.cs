/*
 * Kinds of show, numbered 0 to 7 and sent by number. WorldTourRandom at 0 is what an unset field
 * reads as.
 */
using ProtoBuf;

namespace MeldeVex.Common.Enums
{
    [ProtoContract]
    public enum ShowType
    {

        [ProtoEnum]
        WorldTourRandom = 0,
        [ProtoEnum]
        SocialChallenge = 1,
        [ProtoEnum]
        DailyPuzzle = 2,
        [ProtoEnum]
        Tutorial = 3,
        [ProtoEnum]
        Tournament = 4,
        [ProtoEnum]
        PuzzleShareTossUp = 5,
        [ProtoEnum]
        SpecialDestination = 6,
        [ProtoEnum]
        WCOF = 7
    }
}
