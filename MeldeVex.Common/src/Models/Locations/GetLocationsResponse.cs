/*
 * Protobuf response listing regular Locations and, in a separate list, SpecialLocations, which add
 * a start date and duration.
 */
using System.Collections.Generic;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Locations
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public partial class GetLocationsResponse
    {
        [ProtoMember(1)]
        public List<Location> Locations { get; set; }

        [ProtoMember(2)]
        public List<SpecialLocation> SpecialLocations { get; set; }
    }
}
