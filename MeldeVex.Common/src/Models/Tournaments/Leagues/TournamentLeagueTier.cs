/*
 * One rung of a league season: a level, a medal, a score threshold and an optional rank threshold,
 * passive bonuses and prizes. Achieved tests a user's score and rank against both thresholds, and
 * comparisons go through the medal.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Common.Models.Tournaments.Leagues
{
    [ProtoContract]
    public class TournamentLeagueTier : IComparable<TournamentLeagueTier>
    {
        [ProtoMember(1)]
        public int TierLevel { get; set; }

        [ProtoMember(2)]
        public TournamentLeagueMedal Medal { get; set; }

        [ProtoMember(3)]
        public long ScoreThreshold { get; set; }

        [ProtoMember(4)]
        public long? RankThreshold { get; set; }

        [ProtoMember(5)]
        public List<ScoreBonus> PassiveBonuses { get; set; }

        [ProtoMember(6)]
        public List<Prize> Prizes { get; set; }

        /// <summary>
        /// Null when PassiveBonuses is empty.
        /// </summary>
        public ScoreBonus FirstBonus
        {
            get
            {
                return PassiveBonuses.FirstOrDefault();
            }
        }

        /// <summary>
        /// Score must reach ScoreThreshold. With RankThreshold 11, ranks 1 to 10 pass while ranks 0
        /// and 11 fail; without a rank threshold, any rank passes.
        /// </summary>
        public bool Achieved(long score, long rank)
        {
            var rankPass = true;

            if (RankThreshold.HasValue)
            {
                //rank 0 is illegit, don't let it count
                rankPass = rank > 0 && rank < RankThreshold.Value;
            }

            var scorePass = score >= ScoreThreshold;
            return rankPass && scorePass;
        }

        /// <summary>
        /// Compares by Medal, not TierLevel, so this ordering can differ from the TierLevel order
        /// used by TierForScoreAndRank.
        /// </summary>
        public int CompareTo(TournamentLeagueTier other)
        {
            return Medal.CompareTo(other.Medal);
        }

        public static bool operator >(TournamentLeagueTier l, TournamentLeagueTier r)
        {
            return (l.CompareTo(r) > 0);
        }

        public static bool operator <(TournamentLeagueTier l, TournamentLeagueTier r)
        {
            return (l.CompareTo(r) < 0);
        }

        public static bool operator >=(TournamentLeagueTier l, TournamentLeagueTier r)
        {
            return (l.CompareTo(r) >= 0);
        }

        public static bool operator <=(TournamentLeagueTier l, TournamentLeagueTier r)
        {
            return (l.CompareTo(r) <= 0);
        }
    }
}
