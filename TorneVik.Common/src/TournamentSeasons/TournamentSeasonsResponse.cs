/*
 * Response listing TournamentSeasonDto entries under ActiveSeasons. The list is not initialized
 * and can be null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common.TournamentSeasons
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class TournamentSeasonsResponse
    {
        [ProtoMember(1)]
        public List<TournamentSeasonDto> ActiveSeasons { get; set; } 
    }
}
