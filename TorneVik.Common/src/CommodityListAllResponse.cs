/*
 * Reply carrying commodity lists grouped under integer keys, the active time-limited sale, and
 * integer-to-integer user purchase counts under protobuf tags 1 to 3.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]
    public class CommodityListAllResponse
    {
        [ProtoMember(1)]
        public Dictionary<int, List<CommodityInfoDto>> PriceCategories { get; set; }
        [ProtoMember(2)]
        public TimeLimitedSaleModel ActiveSale { get; set; }

        [ProtoMember(3)]
        public Dictionary<int, int> UserPurchaseCounts { get; set; }
    }
}
