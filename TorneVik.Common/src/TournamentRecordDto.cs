/*
 * Serializes a user's tournament record for one game: entry and tournament totals, tickets split
 * into unused and used lists, and recent tournament ids.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class TournamentRecordDto
    {
        [ProtoMember(1)]
        public int UserId { get; set; }

        [ProtoMember(2)]
        public int Game { get; set; }

        [ProtoMember(3)]
        public int TotalEntries { get; set; }

        [ProtoMember(4)]
        public int TotalTournaments { get; set; }

        [ProtoMember(5), Obsolete]
        public long? TotalWinnings { get; set; }

        /// <summary>
        /// Tickets and UsedTickets use the same DTO and differ only by the list they sit in.
        /// </summary>
        [ProtoMember(6)]
        public List<TournamentTicketDto> Tickets { get; set; }

        [ProtoMember(7)]
        public List<TournamentTicketDto> UsedTickets { get; set; }

        /// <summary>
        /// Holds ids as strings, matching TournamentDto.Id.
        /// </summary>
        [ProtoMember(8)]
        public List<string> RecentTournamentIds { get; set; }
    }
}
