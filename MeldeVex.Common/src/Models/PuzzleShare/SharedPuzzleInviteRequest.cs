/*
 * Request that invites a set of users, by their ids, to one shared puzzle.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.PuzzleShare
{
    [ProtoContract]
    public class SharedPuzzleInviteRequest : Request
    {
        [ProtoMember(1)]
        public int[] UserIds { get; set; }

        [ProtoMember(2)]
        public string SharedPuzzleId { get; set; }
    }
}
