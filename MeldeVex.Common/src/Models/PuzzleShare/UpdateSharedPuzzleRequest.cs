/*
 * Request that edits an existing shared puzzle. It has the create request's fields, each moved up
 * one number because Id takes field 1.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.PuzzleShare
{
    [ProtoContract]
    public class UpdateSharedPuzzleRequest : Request
    {
        [ProtoMember(1)]
        public string Id { get; set; }

        [ProtoMember(2)]
        public string Clue { get; set; }

        [ProtoMember(3)]
        public string Answer { get; set; }

        [ProtoMember(4)]
        public int[] BoardTilesPerRow { get; set; }

        [ProtoMember(5)]
        public byte[] BoardImage { get; set; }
    }
}
