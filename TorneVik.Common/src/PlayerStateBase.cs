/*
 * Serializable per-player game state: score, per-game scores, custom statistics, awards and player
 * type. Every member is virtual so subclasses can override it, and GetDataForList builds a trimmed
 * copy for list views.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class PlayerStateBase
    {
        /// <summary>
        /// Lists start empty so a freshly built state can be updated and serialized without null
        /// checks.
        /// </summary>
        public PlayerStateBase()
        {
            Awards = new List<CommodityCredit>();
            Scores = new List<int>();
            CustomStatistics = new List<CustomStatistic>();
        }

        [ProtoMember(1)]
        public virtual int UserId { get; set; }

        [ProtoMember(2)]
        public virtual int Score { get; set; }

        [ProtoMember(3)]
        public virtual int? ScoreForAward { get; set; }

        [ProtoMember(4)]
        public virtual bool HasHiddenGame { get; set; }

        [ProtoMember(5)]
        public virtual DateTime? LastNudgeDate { get; set; }

        [ProtoMember(6)]
        public virtual List<int> Scores { get; set; }

        [ProtoMember(7)]
        public virtual List<CustomStatistic> CustomStatistics { get; set; }

        [ProtoMember(8)]
        public virtual List<CommodityCredit> Awards { get; set; }

        [ProtoMember(9)]
        public virtual PlayerType PlayerType { get; set; }

        /// <summary>
        /// Copies only UserId, Score, HasHiddenGame, Awards and PlayerType; Awards is the same list
        /// instance, not a clone, while Scores and CustomStatistics are the new object's own empty
        /// lists and ScoreForAward and LastNudgeDate stay null.
        /// </summary>
        public virtual PlayerStateBase GetDataForList()
        {
            return new PlayerStateBase
            {
                UserId = UserId,
                Score = Score,
                HasHiddenGame = HasHiddenGame,
                Awards = Awards,
                PlayerType = PlayerType
            };
        }
    }
}
