/*
 * Optional demographic fields for a user, serialized as a protobuf contract. Lat, Lng and Age are
 * nullable so they can be left unset, and the class is marked obsolete, so any use draws a
 * compiler warning.
 */
using System;
using ProtoBuf;

namespace TorneVik.Common
{
    [Obsolete]
    [ProtoContract]
    public class DemographicInfo
    {
        [ProtoMember(1)]
        public double? Lat { get; set; }

        [ProtoMember(2)]
        public double? Lng { get; set; }

        [ProtoMember(3)]
        public string Gender { get; set; }

        [ProtoMember(4)]
        public int? Age { get; set; }

        [ProtoMember(5)]
        public string Ethnicity { get; set; }

        [ProtoMember(6)]
        public string Segment { get; set; }
    }
}
