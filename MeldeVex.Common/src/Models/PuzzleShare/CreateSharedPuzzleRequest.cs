/*
 * Request that creates a shared puzzle from a clue, an answer, a tile count for each board row and
 * an encoded board image.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.PuzzleShare
{
    [ProtoContract]
    public class CreateSharedPuzzleRequest : Request
    {
        [ProtoMember(1)]
        public string Clue { get; set; }

        [ProtoMember(2)]
        public string Answer { get; set; }

        [ProtoMember(3)]
        public int[] BoardTilesPerRow { get; set; }

        [ProtoMember(4)]
        public byte[] BoardImage { get; set; }
    }
}
