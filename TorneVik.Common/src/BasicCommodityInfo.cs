/*
 * Holds a summary of one commodity for the wire. It is built either empty for the serializer or
 * from an id and a name, and callers set the remaining fields.
 */
using System;
using System.Collections.Generic;

using ProtoBuf;

namespace TorneVik.Common {
    [ProtoContract]
    public class BasicCommodityInfo {
        public BasicCommodityInfo(int commodityId, string name) {
            CommodityId = commodityId;
            CommodityName = name;
        }

        public BasicCommodityInfo() {

        }

        [ProtoMember(1)]
        public int CommodityId { get; set; }

        [ProtoMember(2)]
        public string CommodityName { get; set; }

        [ProtoMember(3)]
        public String CommodityMappedType { get; set; }

        /// <summary>
        /// Nullable, so a commodity without a mapped value can carry no number at all rather than
        /// zero.
        /// </summary>
        [ProtoMember(4)]
        public int? CommodityMappedValue { get; set; }

        [ProtoMember(5)]
        public string CommodityKey { get; set; }

        [ProtoMember(6)]
        public string CategoryKey { get; set; }

        [ProtoMember(7)]
        public bool IsConsumable { get; set; }

        [ProtoMember(8)]
        public int? Cap { get; set; }

        [ProtoMember(9)]
        public int? RechargeAmount { get; set; }

        [ProtoMember(10)]
        public TimeSpan? RechargeTime { get; set; }

        /// <summary>
        /// Has no ProtoMember, so protobuf-net leaves Metadata out of the serialized form.
        /// </summary>
        public Dictionary<string, object> Metadata { get; set; }
    }
}
