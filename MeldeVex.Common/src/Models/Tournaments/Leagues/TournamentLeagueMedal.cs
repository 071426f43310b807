/*
 * Medal identifying a league position by tier and sub-tier, with ordering so that medals, and
 * league tiers through them, can be compared.
 */
using System;
using ProtoBuf;

namespace MeldeVex.Common.Models.Tournaments.Leagues
{
    [ProtoContract]
    public class TournamentLeagueMedal : IComparable<TournamentLeagueMedal>
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public int LeagueTier { get; set; }

        [ProtoMember(3)]
        public int LeagueSubTier { get; set; }

        /// <summary>
        /// Orders by LeagueTier first, then LeagueSubTier; Name plays no part. Tier 2 sub-tier 1
        /// ranks above tier 1 sub-tier 5, and equal tier and sub-tier compare as 0.
        /// </summary>
        public int CompareTo(TournamentLeagueMedal other)
        {
            if (LeagueTier == other.LeagueTier)
            {
                return LeagueSubTier == other.LeagueSubTier ? 0 : (LeagueSubTier > other.LeagueSubTier ? 1 : -1);
            }
            return LeagueTier > other.LeagueTier ? 1 : -1;
        }

        /// <summary>
        /// All four operators delegate to CompareTo on the left operand, so that operand must not
        /// be null.
        /// </summary>
        public static bool operator >(TournamentLeagueMedal l, TournamentLeagueMedal r)
        {
            return (l.CompareTo(r) > 0);
        }

        public static bool operator <(TournamentLeagueMedal l, TournamentLeagueMedal r)
        {
            return (l.CompareTo(r) < 0);
        }

        public static bool operator >=(TournamentLeagueMedal l, TournamentLeagueMedal r)
        {
            return (l.CompareTo(r) >= 0);
        }

        public static bool operator <=(TournamentLeagueMedal l, TournamentLeagueMedal r)
        {
            return (l.CompareTo(r) <= 0);
        }
    }
}
