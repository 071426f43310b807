/*
 * A request to buy the price entry identified by CommodityPriceId, with an optional memo and an
 * external transaction id.
 */
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Commodity
{
    [ProtoContract]
    public class PurchaseWithCommodityRequest : Request
    {
        [ProtoMember(1)]
        public int CommodityPriceId { get; set; }

        [ProtoMember(2)]
        public string Memo { get; set; }

        [ProtoMember(3)]
        public string ExternalTransactionId { get; set; }
    }
}
