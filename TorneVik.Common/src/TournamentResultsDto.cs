/*
 * Flattens a tournament and one player's result into a single serializable result. It copies the
 * tournament's identity, timing, type and standings, and takes the prize category and prizes from
 * the player.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class TournamentResultsDto
    {
        /// <summary>
        /// The true flag makes any call from code a compile error, leaving this constructor only
        /// for the serializer to reach through reflection.
        /// </summary>
        [System.Obsolete("For serializer use only", true)]
        public TournamentResultsDto() { /* For serializer use only */ }

        /// <summary>
        /// Throws on a null argument.
        /// </summary>
        public TournamentResultsDto(TournamentDto tournament, TournamentPlayerDto tournamentPlayer)
        {
            Id = tournament.Id;
            Name = tournament.Name;
            Start = tournament.Start;
            End = tournament.End;
            LastEntry = tournament.LastEntry;
            Type = tournament.Type;
            SubType = tournament.SubType;
            // Takes the category from the player and not from the tournament.
            WonPrizeCategory = tournamentPlayer.PrizeCategory;
            // Keeps the player's PrizesWon list by reference; that list has no ProtoMember on
            // TournamentPlayerDto, so it is serialized here under tag 9.
            WonPrizes = tournamentPlayer.PrizesWon;
            // Standings and BuddiesStandings share their objects with the tournament, so changing
            // them on either side shows up on the other.
            Standings = tournament.Standings;
            BuddiesStandings = tournament.BuddiesStandings;
        }

        [ProtoMember(1)]
        public string Id { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public DateTime Start { get; set; }

        [ProtoMember(4)]
        public DateTime? End { get; set; }

        [ProtoMember(5)]
        public DateTime? LastEntry { get; set; }

        [ProtoMember(6)]
        public TournamentType Type { get; set; }

        [ProtoMember(7)]
        public TournamentSubType SubType { get; set; }

        [ProtoMember(8)]
        public TournamentPrizeCategory WonPrizeCategory { get; set; }

        [ProtoMember(9)]
        public List<TournamentCommodity> WonPrizes { get; set; } 

        [ProtoMember(10)]
        public StandingsResponse Standings { get; set; }

        [ProtoMember(11)]
        public BuddiesStandingsResponse BuddiesStandings { get; set; }
    }
}
