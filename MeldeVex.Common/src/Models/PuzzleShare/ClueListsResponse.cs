/*
 * Response that carries three lists of clue strings: popular, standard and special. Each list is a
 * protobuf repeated field.
 */
using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.PuzzleShare
{
    [ProtoContract]
    [ProtobufGenericType(typeof (Response<>))]
    public class ClueListsResponse
    {
        /// <summary>
        /// Each list starts empty, so code that reads a fresh instance finds empty lists and no
        /// nulls.
        /// </summary>
        public ClueListsResponse()
        {
            Popular = new List<string>();
            Standard = new List<string>();
            Special = new List<string>();
        }

        [ProtoMember(1)]
        public List<string> Popular { get; set; }

        [ProtoMember(2)]
        public List<string> Standard { get; set; }

        [ProtoMember(3)]
        public List<string> Special { get; set; }
    }
}
