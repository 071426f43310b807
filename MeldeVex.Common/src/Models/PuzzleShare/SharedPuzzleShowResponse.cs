/*
 * Response that pairs a shared puzzle with the show it is played in.
 */
using ProtoBuf;
using MeldeVex.Common.Models.Shows;
using TorneVik.Common;

namespace MeldeVex.Common.Models.PuzzleShare
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class SharedPuzzleShowResponse
    {
        [ProtoMember(1)]
        public SharedPuzzle SharedPuzzle { get; set; }

        [ProtoMember(2)]
        public Show Show { get; set; }
    }
}
