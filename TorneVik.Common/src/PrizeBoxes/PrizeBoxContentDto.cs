/*
 * One item inside a prize box: a commodity key, an integer quantity and a tag string.
 */
using ProtoBuf;

namespace TorneVik.Common.PrizeBoxes
{
    [ProtoContract]
    public class PrizeBoxContentDto
    {
        [ProtoMember(1)]
        public string CommodityKey { get; set; }

        [ProtoMember(2)]
        public int Quantity { get; set; }

        [ProtoMember(3)]
        public string Tag { get; set; }
    }
}
