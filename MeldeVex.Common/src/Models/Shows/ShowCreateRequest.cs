/*
 * Request to start a show at a location. The optional fields are filled in only by some modes: a
 * puzzle id, a tournament id and tier, or a targeted category.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Shows
{
    [ProtoContract]
    public class ShowCreateRequest : Request
    {
        [ProtoMember(1)]
        public int LocationId { get; set; }

        [ProtoMember(2)]
        public int? PuzzleId { get; set; } // For Daily Challenge
		[ProtoMember(3)]
		public string TournamentId { get; set; } // For FastPlay
		[ProtoMember(4)]
		public int? FastPlayTierId { get; set; } // For FastPlay
		[ProtoMember(5)]
		public string Category { get; set; } // Segment targeted category
    }
}
