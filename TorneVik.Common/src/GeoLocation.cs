/*
 * Holds a latitude and longitude pair as doubles for protobuf.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class GeoLocation
    {
        [ProtoMember(1)]
        public double Lat { get; set; }

        [ProtoMember(2)]
        public double Lng { get; set; }
    }
}
