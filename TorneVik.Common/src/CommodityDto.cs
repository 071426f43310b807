/*
 * Gives the client-facing view of a commodity, identified by its string key and category key
 * rather than by ids. It includes cap and recharge settings and the key of the commodity that
 * raises its cap.
 */
using System;

using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(CommodityManifestResponse<>))]
    public class CommodityDto
    {
        [ProtoMember(1)]
        public string Key { get; set; }
        
        [ProtoMember(2)]
        public string CategoryKey { get; set; }

        [ProtoMember(3)]
        public string Name { get; set; }

        [ProtoMember(4)]
        public int? Cap { get; set; }

        [ProtoMember(5)]
        public int? RechargeAmount { get; set; }

        [ProtoMember(6)]
        public TimeSpan? RechargeTime { get; set; }

        [ProtoMember(7)]
        public string CapIncreaseCommodityKey { get; set; }

        [ProtoMember(8)]
        public bool IsExternal { get; set; }
    }
}
