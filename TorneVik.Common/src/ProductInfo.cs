/*
 * Protobuf-serializable record of a sellable product: its identifier, SKU, display text, price,
 * quantity, optional banner and sale flag.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class ProductInfo
    {
        [ProtoMember(1)]
        public int Id { get; set; }
        [ProtoMember(2)]
        public string Sku { get; set; }
        [ProtoMember(3)]
        public string Title { get; set; }
        [ProtoMember(4)]
        public string SubTitle { get; set; }
        /// <summary>
        /// protobuf-net writes decimal in its own message layout, not a standard protobuf scalar.
        /// </summary>
        [ProtoMember(5)]
        public decimal Price { get; set; }
        [ProtoMember(6)]
        public int Quantity { get; set; }
        [ProtoMember(7)]
        public int? BannerType { get; set; }
        [ProtoMember(8)]
        public string BannerText { get; set; }
        [ProtoMember(9)]
        public bool IsOnSale { get; set; }
    }
}
