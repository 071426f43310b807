/*
 * Wraps the list of fast-play entries sent to a client, carried as one serialized list under tag
 * 1.
 */
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Tournaments;
using TorneVik.Common;

namespace MeldeVex.Common.Models.FastPlay
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class FastPlayEntriesResponse
    {
        [ProtoMember(1)]
        public List<FastPlayPlayerEntryDto> Entries { get; set; }
    }
}
