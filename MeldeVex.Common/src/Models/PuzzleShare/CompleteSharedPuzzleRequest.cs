/*
 * Request that reports a shared puzzle as solved, with its id and the solve time as a float.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.PuzzleShare
{
    [ProtoContract]
    public class CompleteSharedPuzzleRequest : Request
    {
        [ProtoMember(1)]
        public string SharedPuzzleId { get; set; }

        [ProtoMember(2)]
        public float TimeToSolve { get; set; }
    }
}
