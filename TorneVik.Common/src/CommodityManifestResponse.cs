/*
 * Returns every commodity as a dictionary of CommodityDto or a subtype keyed by string, together
 * with a version string for the manifest.
 */
using System;
using System.Collections.Generic;

using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class CommodityManifestResponse<T> where T : CommodityDto
    {
        [ProtoMember(1)]
        public Dictionary<string, T> AllCommodities { get; set; }
        
        [ProtoMember(2)]
        public string Version { get; set; }
    }
}
