/*
 * Abstract record that ties a puzzle id to a user id for one round.
 */
using ProtoBuf;
using MeldeVex.Common.Models.RoundRecord;

namespace MeldeVex.Common.Models.RoundRecord
{
    [ProtoContract]
    public abstract class RoundRecord
    {
        [ProtoMember(1)]
        public int PuzzleId { get; set; }

        [ProtoMember(2)]
        public int UserId { get; set; }
    }
}
