/*
 * Protobuf contract for a legacy league badge: name, image URI and league id.
 */
using ProtoBuf;

namespace MeldeVex.Common.Models.WorldTourLeague
{
    [ProtoContract]
    public class LegacyWorldTourLeagueBadge
	{
		[ProtoMember(1)]
		public string Name { get; set; }

		[ProtoMember(2)]
		public string ImageUri { get; set; }

		[ProtoMember(3)]
		public string LeagueId { get; set; }
	}
}
