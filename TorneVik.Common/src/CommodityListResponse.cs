/*
 * Reply carrying a flat commodity list, the active time-limited sale and integer-to-integer
 * purchase counts, serialized by protobuf-net under tags 1 to 3.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class CommodityListResponse
    {
        [ProtoMember(1)]
        public IList<CommodityInfoDto> Commodities { get; set; } 
        [ProtoMember(2)]
        public TimeLimitedSaleModel ActiveSale { get; set; }

        [ProtoMember(3)]
        public Dictionary<int, int> UserPurchaseCounts { get; set; }
    }
}
