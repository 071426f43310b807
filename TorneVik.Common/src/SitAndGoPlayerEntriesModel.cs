/*
 * Protobuf response holding a list of Sit and Go player entries together with a version string.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class SitAndGoPlayerEntriesModel
    {
        [ProtoMember(1)]
        public List<SitAndGoPlayerModel> Entries { get; set; }

        [ProtoMember(2)]
        public string Version { get; set; }
    }
}
