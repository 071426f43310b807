/*
 * Protobuf request to create a tournament ticket for a game and tournament, with optional user,
 * type, subtype and availability window.
 */
using System;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class CreateTournamentTicketRequest
    {
        [ProtoMember(1)]
        public int Game { get; set; }

        [ProtoMember(2)]
        public string TournamentId { get; set; }

        [ProtoMember(3)]
        public int? UserId { get; set; }

        [ProtoMember(4)]
        public TournamentType? Type { get; set; }

        [ProtoMember(5)]
        public TournamentSubType? SubType { get; set; }

        /// <summary>
        /// Nullable, so either end of the availability window can be left unset.
        /// </summary>
        [ProtoMember(6)]
        public DateTime? Available { get; set; }

        [ProtoMember(7)]
        public DateTime? Expiration { get; set; }
    }
}
