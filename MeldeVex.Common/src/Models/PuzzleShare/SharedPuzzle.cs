/*
 * Shared puzzle as the server returns it, with an id, clue, answer, creating player and a URL for
 * the board image.
 */
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Common.Models.PuzzleShare
{
    [ProtoContract]
    [ProtobufGenericType(typeof (Response<>))]
    [ProtobufGenericType(typeof(Response<List<SharedPuzzle>>))]
    public class SharedPuzzle
    {
        [ProtoMember(1)]
        public string Id { get; set; }

        [ProtoMember(2)]
        public string Clue { get; set; }

        [ProtoMember(3)]
        public string Answer { get; set; }
        
        [ProtoMember(4)]
        public Player Creator { get; set; }

        [ProtoMember(5)]
        public string BoardImageUrl { get; set; }
    }
}
