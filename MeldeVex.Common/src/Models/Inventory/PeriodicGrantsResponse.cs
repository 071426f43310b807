/*
 * Protobuf response holding a list of PeriodicGrantDto grants, tied to Response<> through
 * ProtobufGenericType.
 */
using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Inventory
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public partial class PeriodicGrantsResponse
    {
        public PeriodicGrantsResponse()
        {
            // A newly built response holds an empty list rather than null.
            Grants = new List<PeriodicGrantDto>();
        }

        [ProtoMember(1)]
        public List<PeriodicGrantDto> Grants { get; set; }
    }
}
