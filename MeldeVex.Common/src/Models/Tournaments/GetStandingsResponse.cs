/*
 * Protobuf payload with a tournament's prize rank standings, marked for use both inside Response
 * and as values in a string-keyed dictionary.
 */
using System.Collections.Generic;
using TorneVik.Common;
using ProtoBuf;

namespace MeldeVex.Common.Models.Tournaments
{
	[ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    [ProtobufGenericType(typeof(Dictionary<string, GetStandingsResponse>))]
    public class GetStandingsResponse
	{
        [ProtoMember(1)]
        public List<PrizeRankStanding> Standings { get; set; }
	}
}
