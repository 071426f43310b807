/*
 * Protobuf response that maps each string key to the legacy prizes claimed for it. It is marked
 * obsolete as a warning, not an error.
 */
using ProtoBuf;
using System.Collections.Generic;
using TorneVik.Common;

namespace MeldeVex.Common.Models.WorldTourLeague
{
    [System.Obsolete("Will be removed soon after WTLv2 is released", false)]
    [ProtoContract]
	[ProtobufGenericType(typeof(Response<>))]
	public class LegacyWorldTourLeagueClaimPrizeResponse
	{
		[ProtoMember(1)]
		public Dictionary<string, LegacyWorldTourLeagueSeasonPrizes> PrizesClaimedBySeason { get; set; }
	}
}
