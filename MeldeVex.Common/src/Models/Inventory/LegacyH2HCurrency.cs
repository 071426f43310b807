using ProtoBuf;

namespace MeldeVex.Common.Models.Inventory
{
    [ProtoContract]
    public partial class LegacyH2HCurrency : InventoryItem
    {
        
    }
}
