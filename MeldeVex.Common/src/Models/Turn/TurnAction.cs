/*
 * Serializable record of one action within a turn, tagged by a TurnActionType and carrying only
 * the payload that type uses. Instances are meant to come from the static factories, which set
 * Type through the private constructor and fill the matching field: a SpinWheel, a solve string or
 * a Letter. The spin, solve and time-expired factories set Letter to Letter.None, while BuyVowel,
 * GuessLetter and HintUsed store the letter passed in.
 */
using System;
using ProtoBuf;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Turn
{
    [ProtoContract]
    public sealed class TurnAction
    {
        /// <summary>
        /// Stays public for the protobuf deserializer, which fills Type and the other members after
        /// construction.
        /// </summary>
        [Obsolete("For serializer use only.  Use one of the factory methods")]
        public TurnAction()
        {
        }

        private TurnAction(TurnActionType type)
        {
            Type = type;
        }

        [ProtoMember(1)]
        public TurnActionType Type { get; set; }

        [ProtoMember(2)]
        public SpinWheel SpinWheel { get; set; }

        [ProtoMember(3)]
        public Letter Letter { get; set; }

        [ProtoMember(4)]
        public string SolveAttempt { get; set; }

        #region Factory Methods
        /// <summary>
        /// Wraps the slice type and amount in a new SpinWheel and delegates to the overload below.
        /// </summary>
        public static TurnAction SpinTheWheel(SliceType sliceType, int amount)
        {
            return SpinTheWheel(new SpinWheel
            {
                SliceType = sliceType,
                Amount = amount
            });
        }

        public static TurnAction SpinTheWheel(SpinWheel spinWheel)
        {
            return new TurnAction(TurnActionType.SpinWheel)
                       {
                           SpinWheel = spinWheel,
                           Letter = Letter.None
                       };
        }

        public static TurnAction Solve(string solveAttempt)
        {
            return new TurnAction(TurnActionType.SolveAttempt)
                            {
                                SolveAttempt = solveAttempt,
                                Letter = Letter.None
                            };
        }

        public static TurnAction BuyVowel(Letter vowel)
        {
            return new TurnAction(TurnActionType.BuyVowel)
                    {
                        Letter = vowel
                    };

        }

        public static TurnAction GuessLetter(Letter letter)
        {
            return new TurnAction(TurnActionType.GuessLetter)
                        {
                            Letter = letter
                        };
        }

        public static TurnAction TimeExpired()
        {
            return new TurnAction(TurnActionType.TimeExpired)
                {
                    Letter = Letter.None
                };
        }

        /// <summary>
        /// Stores the given letter as the action's Letter, as BuyVowel does, but tags the action
        /// HintUsed.
        /// </summary>
        public static TurnAction HintUsed(Letter vowel)
        {
            return new TurnAction(TurnActionType.HintUsed)
                {
                    Letter = vowel
                };
        }

        #endregion
    }
}
