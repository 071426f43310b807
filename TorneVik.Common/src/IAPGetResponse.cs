/*
 * Reply holding a list of commodity entries under protobuf tag 1.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class IAPGetResponse
    {
        [ProtoMember(1)]
        public List<CommodityInfoDto> Prices { get; set; } 
    }
}
