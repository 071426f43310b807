/*
 * Response wrapping the shared puzzle that a completion request refers to.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.PuzzleShare
{
    [ProtoContract]
    [ProtobufGenericType(typeof (Response<>))]
    public class CompleteSharedPuzzleResponse
    {
        [ProtoMember(1)]
        public SharedPuzzle SharedPuzzle { get; set; }
    }
}
