/*
 * Obsolete protobuf request that lists the legacy season ids to claim prizes for.
 */
using ProtoBuf;
using System.Collections.Generic;
using TorneVik.Common;

namespace MeldeVex.Common.Models.WorldTourLeague
{
    [System.Obsolete("Will be removed soon after WTLv2 is released", false)]
    [ProtoContract]
    public class LegacyWorldTourLeaguePrizeClaimRequest : Request
	{
		[ProtoMember(1)]
		public List<string> SeasonIds { get; set; }

		public LegacyWorldTourLeaguePrizeClaimRequest()
		{
			// Starts empty so callers can add ids at once without a null check.
			SeasonIds = new List<string>();
		}
	}
}
