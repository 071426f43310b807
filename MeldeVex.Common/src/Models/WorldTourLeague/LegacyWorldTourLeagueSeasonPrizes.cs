/*
 * Obsolete protobuf contract that splits a season's claimed prizes into league prizes and global
 * prizes, each a list of Prize.
 */
using ProtoBuf;
using System.Collections.Generic;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Common.Models.WorldTourLeague
{
    [System.Obsolete("Will be removed soon after WTLv2 is released", false)]
    [ProtoContract]
    public class LegacyWorldTourLeagueSeasonPrizes
	{
		[ProtoMember(1)]
		public List<Prize> LeaguePrizes { get; set; }

		[ProtoMember(2)]
		public List<Prize> GlobalPrizes { get; set; }
	}
}
