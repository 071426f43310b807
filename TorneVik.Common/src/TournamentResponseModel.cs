/*
 * Wraps the list of active tournament models for a response.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class TournamentResponseModel
    {
        [ProtoMember(1)]
        public List<TournamentModel> ActiveTournaments { get; set; }
    }
}
