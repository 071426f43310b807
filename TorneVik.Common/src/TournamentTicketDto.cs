using System;
using ProtoBuf;

namespace TorneVik.Common
{
    /// <summary>
    /// A ticket is used from Available, or at once when null, until Expiration, or forever when
    /// null.
    /// </summary>
    [ProtoContract]
    public class TournamentTicketDto
    {
        [ProtoMember(1)]
        public virtual string Id { get; set; }

        [ProtoMember(2)]
        public virtual string TournamentId { get; set; }

        [ProtoMember(3)]
        public virtual int? Game { get; set; }

        /// <summary>
        /// Type of tournament the ticket is for
        /// </summary>
        [ProtoMember(4)]
        public virtual TournamentType? TournamentType { get; set; }

        /// <summary>
        /// Subtype of tournament the ticket is for, if applicable
        /// </summary>
        [ProtoMember(5)]
        public virtual TournamentSubType? TournamentSubType { get; set; }

        /// <summary>
        /// Start of the tickets' availability to use (NULL means now)
        /// </summary>
        [ProtoMember(6)]
        public virtual DateTime? Available { get; set; }

        /// <summary>
        /// Expiration of the ticket's availability to use (NULL means never expires)
        /// </summary>
        [ProtoMember(7)]
        public virtual DateTime? Expiration { get; set; }
    }
}
