using ProtoBuf;

namespace MeldeVex.Common.Models.Tutorial
{
    /// <summary>
    /// These are tutorial triggers. Protobuf sends the number, so each value must stay fixed. None
    /// is zero, the default.
    /// </summary>
    [ProtoContract]
    public enum TutorialEvent
    {
        [ProtoEnum]
        None = 0,
        [ProtoEnum]
        WheelEnabled = 1,
        [ProtoEnum]
        LetterSelect = 2,
        [ProtoEnum]
        SelectMenu = 3,
        [ProtoEnum]
        VowelSelect = 4,
        [ProtoEnum]
        CorrectLetterGuess = 5,
        [ProtoEnum]
        IncorrectLetterGuess = 6,
        [ProtoEnum]
        PlayerMovesMade = 7,

        //joining/adding opponents events
        [ProtoEnum]
        AddedOpponents = 8,
        [ProtoEnum]
        GainedKeyboardHelp = 9,
        [ProtoEnum]
        ForceSpin = 10,
        /// <summary>
        /// New events take the next unused number after 17. Never reuse a number that is already
        /// taken.
        /// </summary>
        [ProtoEnum]
        CorrectSolve = 11,
        [ProtoEnum]
        RoundContinue = 12,


        //login events
        [ProtoEnum]
        LoginReached = 13,

        //UI events
        [ProtoEnum]
        PrizeWedgeClaimed = 14,
        [ProtoEnum]
        RemainingConsonantsExposed = 15,
        [ProtoEnum]
        SecondShowHasEnded = 16,
        [ProtoEnum]
        TutorialNeilsomLevelCompleted = 17
    }
}
