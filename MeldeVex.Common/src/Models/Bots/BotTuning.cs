/*
 * A protobuf contract holding one set of bot behaviour tuning values, identified by Id. Its
 * properties are grouped by name prefix into user-crush, user-barely-wins, bot-barely-wins and
 * bot-new-wave cases, plus timing, score and outcome values.
 */
using ProtoBuf;
using MeldeVex.Common.Models.Shows;

namespace MeldeVex.Common.Models.Bots
{
    [ProtoContract]
    public class BotTuning
    {
        #region Fields

        /// <summary>
        /// The ProtoMember numbers 1 to 24 are the wire tags, so changing or reusing one breaks
        /// reading data written with the old numbering.
        /// </summary>
        [ProtoMember(1)]
        public string Id { get; set; }

        /// <summary>
        /// The timing values here are float, but TimeToSolveTossUp below is double, so conversions
        /// between them need care.
        /// </summary>
        [ProtoMember(2)]
        public float FakeThinkingTime { get; set; }

        [ProtoMember(3)]
        public float ReadabilityDelay { get; set; }

        [ProtoMember(4)]
        public double CommonFrequencyThreshold { get; set; }

        /// <summary>
        /// The integer properties carry no defaults or range checks, so a field absent from the
        /// payload stays at 0.
        /// </summary>
        [ProtoMember(5)]
        public int UserCrushVowelMinimum { get; set; }

        [ProtoMember(6)]
        public int UserCrushVowelGuessChance { get; set; }

        [ProtoMember(7)]
        public int UserCrushLuckyGoodConsonantChance { get; set; }

        [ProtoMember(8)]
        public int UserCrushGoodGuessThreshold { get; set; }

        [ProtoMember(9)]
        public int UserCrushBadWedgeChance
        {
            get;
            set;
        }

        [ProtoMember(10)]
        public int UserBarelyWinsVowelMinimum
        {
            get;
            set;
        }

        [ProtoMember(11)]
        public int UserBarelyWinsMultipleLetterGuess
        {
            get;
            set;
        }

        [ProtoMember(12)]
        public int UserBarelyWinsCommonLettersDesired
        {
            get;
            set;
        }

        [ProtoMember(13)]
        public int UserBarelyWinsVowelGuessChance
        {
            get;
            set;
        }

        [ProtoMember(14)]
        public int UserBarelyWinsCommonLetterTurn
        {
            get;
            set;
        }

        [ProtoMember(15)]
        public int BotBarelyWinsVowelGuessChance
        {
            get;
            set;
        }

        [ProtoMember(16)]
        public int BotBarelyWinsVowelMinimum
        {
            get;
            set;
        }

        [ProtoMember(17)]
        public int BotBarelyWinsCommonLetterTurn
        {
            get;
            set;
        }

        [ProtoMember(18)]
        public int BotBarelyWinsBadWedgeChance
        {
            get;
            set;
        }

        [ProtoMember(19)]
        public int BotNewWaveVowelGuessChance
        {
            get;
            set;
        }

        [ProtoMember(20)]
        public int BotNewWaveBadWedgeChance
        {
            get;
            set;
        }

        [ProtoMember(21)]
        public int ScoreThreshold
        {
            get;
            set;
        }

        /// <summary>
        /// Uses the ShowOutcome type from the Shows namespace, which is imported at the top for
        /// this property alone.
        /// </summary>
        [ProtoMember(22)]
        public ShowOutcome ShowOutcome
        {
            get;
            set;
        }

        /// <summary>
        /// Tags 23 and 24 follow the last block, so a new property should take 25.
        /// </summary>
        [ProtoMember(23)]
        public int TurnToSolveStandardRound { get; set; }

        [ProtoMember(24)]
        public double TimeToSolveTossUp { get; set; }


        #endregion

    }

}
