using ProtoBuf;

namespace TorneVik.Common
{
    [JsonNumeric]
    [ProtoContract]
    public enum InventoryItemType
    {
        /// <summary>
        /// This is for self inventory, including purchasable and non purchasable, includes daily, week, monthly, seasonal, long term.
        /// </summary>
        [ProtoEnum]
        Own = 0,

        /// <summary>
        /// This is for gifting.
        /// </summary>
        [ProtoEnum]
        Giftable = 1
    }
}
