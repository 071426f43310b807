using ProtoBuf;
using MeldeVex.Common.Models.Inventory;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Commodity
{
    /// <summary>
    /// Result of a purchase: the full inventory and the part just bought.
    /// </summary>
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))] // Needed for SOAP clients to be able to serialize the generic type
    public class Purchase
    {
        /// <summary>
        /// Null for all but the most recent version of the client
        /// </summary>
        [ProtoMember(1)]
        public Inventory.Inventory Inventory { get; set; }

        /// <summary>
        /// Only what this purchase added.
        /// </summary>
        [ProtoMember(2)]
        public Inventory.Inventory PurchasedInventory { get; set; }
    }
}
