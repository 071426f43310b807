/*
 * Names a commodity by its commodity and category keys together with a quantity, as a protobuf-net
 * contract.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class IncentiveModel
    {
        [ProtoMember(1)]
        public string CommodityKey { get; set; }
        [ProtoMember(2)]
        public string CategoryKey { get; set; }
        [ProtoMember(3)]
        public int Quantity { get; set; }
    }
}
