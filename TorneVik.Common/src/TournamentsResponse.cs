/*
 * Wraps a list of tournaments for a response.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class TournamentsResponse
    {
        [ProtoMember(1)]
        public List<TournamentDto> Tournaments { get; set; }
    }
}
