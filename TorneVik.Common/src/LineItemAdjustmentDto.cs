using ProtoBuf;

namespace TorneVik.Common
{
    /// <summary>
    /// One quantity change for a single commodity key. Quantity is held in a converted double
    /// field, as Count is in UserInventoryLineItemDto.
    /// </summary>
    [ProtoContract]
    public class LineItemAdjustmentDto
    {
        double _quantity = ObfuscatorUtility.MaskedZero;

        [ProtoMember(1)]
        public string CommodityKey { get; set; }

        [ProtoMember(2)]
        public int Quantity
        {
            get  { return ObfuscatorUtility.UnobfuscateValue(_quantity); }
            set { _quantity = ObfuscatorUtility.ObfuscateValue(value); }
        }
    }
}
