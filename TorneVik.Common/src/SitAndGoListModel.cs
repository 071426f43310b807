/*
 * Protobuf response listing the currently active Sit and Go tiers with their per-tier stats.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class SitAndGoListModel
    {
        [ProtoMember(1)]
        public List<SitAndGoTierModel> ActiveTiers { get; set; }
    }
}
