/*
 * Wraps a list of BasicCommodityInfo summaries as a response payload; the constructor leaves the
 * list null until it is assigned.
 */
using System.Collections.Generic;

using ProtoBuf;

namespace TorneVik.Common {
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class CommoditiesResponse {
        [ProtoMember(1)]
        public List<BasicCommodityInfo> Commodities { get; set; }

        public CommoditiesResponse() {
        }
    }


}
