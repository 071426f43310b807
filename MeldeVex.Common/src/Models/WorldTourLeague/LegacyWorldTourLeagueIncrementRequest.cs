/*
 * Protobuf Request subclass that carries one integer increment amount.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.WorldTourLeague
{
    [ProtoContract]
	public class LegacyWorldTourLeagueIncrementRequest : Request
	{
		[ProtoMember(1)]
		public int IncrementAmount { get; set; }
	}
}
