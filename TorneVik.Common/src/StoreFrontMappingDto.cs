/*
 * Pairs a storefront with an optional start date and end date; either date may be null.
 */
using System;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class StoreFrontMappingDto
    {
        [ProtoMember(1)]
        public StoreFrontDto StoreFront { get; set; }

        [ProtoMember(2)]
        public DateTime? StartDate { get; set; }

        [ProtoMember(3)]
        public DateTime? EndDate { get; set; }
    }
}
