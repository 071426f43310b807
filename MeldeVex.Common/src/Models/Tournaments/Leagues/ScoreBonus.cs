/*
 * Bonus applied to a score, either a fixed amount or a percentage of that score.
 */
using ProtoBuf;
using MeldeVex.Common.Enums;

namespace MeldeVex.Common.Models.Tournaments.Leagues
{
    [ProtoContract]
    public class ScoreBonus
    {
        [ProtoMember(1)]
        public ScoreBonusType BonusType { get; set; }

        [ProtoMember(2)]
        public int Amount { get; set; }

        /// <summary>
        /// Returns the amount to add, not the new score. For example, Percentage with Amount 10 on
        /// score 250 gives 25, truncated toward zero; Fixed and any other type return Amount.
        /// </summary>
        public int GetScoreModifier(int score)
        {
            switch (BonusType)
            {
                case ScoreBonusType.Fixed:
                    return Amount;

                case ScoreBonusType.Percentage:
                    return (int)(score*(Amount/100f));

                default:
                    return Amount;
            }
        }
    }
}
