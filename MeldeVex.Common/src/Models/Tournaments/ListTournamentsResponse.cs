/*
 * Protobuf payload listing tournament headers, marked for wrapping in the generic Response type.
 */
using System.Collections.Generic;
using TorneVik.Common;
using ProtoBuf;

namespace MeldeVex.Common.Models.Tournaments
{
	[ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class ListTournamentsResponse
	{
        [ProtoMember(1)]
        public List<TournamentHeader> TournamentHeaders { get; set; }
	}
}
