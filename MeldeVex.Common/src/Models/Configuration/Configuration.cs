using System;
using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Configuration
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))] // Needed for SOAP clients to be able to serialize the generic type
    public class Configuration
    {
        /// <summary>
        /// Flat string map; callers parse values themselves.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<string, string> Config { get; set; }

        /// <summary>
        /// Time of the last change, usable to decide whether a cached copy is stale.
        /// </summary>
        [ProtoMember(2)]
        public DateTime Updated { get; set; }
    }
}
