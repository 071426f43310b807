/*
 * Actions taken in a turn, from SpinWheel at 0 to HintUsed at 5, including TimeExpired. The enum
 * is marked with both ProtoContract and JsonNumeric from TorneVik.Common.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Enums
{
    [JsonNumeric]
    [ProtoContract]
    public enum TurnActionType
    {
        [ProtoEnum]
        SpinWheel = 0,

        [ProtoEnum]
        GuessLetter = 1,

        [ProtoEnum]
        BuyVowel = 2,

        [ProtoEnum]
        SolveAttempt = 3,

        [ProtoEnum]
        TimeExpired = 4,

        [ProtoEnum]
        HintUsed = 5,
    }
}
