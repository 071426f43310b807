/*
 * Asks to invite several users to one tournament.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class TournamentInviteRequest : Request
    {
        /// <summary>
        /// Allows instances without arguments, such as when deserializing.
        /// </summary>
        public TournamentInviteRequest()
        {            
        }

        /// <summary>
        /// Keeps the caller's list reference rather than copying it.
        /// </summary>
        public TournamentInviteRequest(List<int> userIds, string tournamentId)
        {
            UserIds = userIds;
            TournamentId = tournamentId;
        }

        [ProtoMember(1)]
        public List<int> UserIds { get; set; }

        [ProtoMember(2)]
        public string TournamentId { get; set; }
    }
}
