using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Crafting
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))] // Needed for SOAP clients to be able to serialize the generic type
    public class PrizePlansManifest
    {
        /// <summary>
        /// Keyed by plan id; Version lets a client tell whether its cached manifest is current.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<string, PrizePlanDto> PrizePlans { get; set; }
        [ProtoMember(2)]
        public string Version { get; set; }
    }
}
