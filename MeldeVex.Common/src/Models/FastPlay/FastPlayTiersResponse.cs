/*
 * Carries the list of available fast-play tiers back to a client as one serialized list under tag
 * 1.
 */
using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.FastPlay
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class FastPlayTiersResponse
    {
        [ProtoMember(1)]
        public List<FastPlayTierDto> Tiers { get; set; }
    }
}
