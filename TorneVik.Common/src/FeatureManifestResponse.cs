/*
 * Protobuf contract holding a string set as member 1, tagged for the generic Response<> wrapper.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class FeatureManifestResponse
    {
        [ProtoMember(1)]
        public HashSet<string> Manifest { get; set; }    
    }
}
