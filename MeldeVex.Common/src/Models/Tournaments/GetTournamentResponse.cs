/*
 * Protobuf payload describing one tournament: its header, the show-entry fee to pay, and a
 * player's entry state with rank and scores. It is marked for Response and for string-keyed
 * dictionary use.
 */
using System.Collections.Generic;
using TorneVik.Common;
using ProtoBuf;

namespace MeldeVex.Common.Models.Tournaments
{
	[ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    [ProtobufGenericType(typeof(Dictionary<string, GetTournamentResponse>))]
	public class GetTournamentResponse
	{
        [ProtoMember(1)]
        public TournamentHeader TournamentHeader { get; set; }

	    [ProtoMember(2)]
	    public TournamentShowEntryFee ShowEntryFee { get; set; }

	    [ProtoMember(3)]
	    public WheelTournamentPlayer TournamentPlayer { get; set; }
	}
}
