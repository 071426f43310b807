using ProtoBuf;

namespace MeldeVex.Common.Models.Inventory
{
    [ProtoContract]
    public partial class LegacyDollar : InventoryItem
    {
        
    }
}
