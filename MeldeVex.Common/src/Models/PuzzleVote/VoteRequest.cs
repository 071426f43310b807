/*
 * Request that casts a vote of a given type on a puzzle, which is identified by its integer id.
 */
using ProtoBuf;
using MeldeVex.Common.Enums;
using TorneVik.Common;

namespace MeldeVex.Common.Models.PuzzleVote
{
    [ProtoContract]
    public class VoteRequest : Request
    {
        [ProtoMember(1)]
        public int PuzzleId { get; set; }

        [ProtoMember(2)]
        public PuzzleVoteType PuzzleVote { get; set; }
    }
}
