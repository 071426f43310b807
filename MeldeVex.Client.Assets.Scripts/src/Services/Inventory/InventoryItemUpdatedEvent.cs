/*
 * Defines two inventory domain events. One describes a single commodity line and carries its new
 * DTO and the quantity it had before. The other has no payload and marks a whole-inventory
 * refresh.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Inventory
{
	public class InventoryItemUpdatedEvent : IDomainEvent
	{
		public string                     CommodityKey        { get; private set; }
		public UserInventoryLineItemDto   InventoryItem       { get; private set; }
		public int                        PreviousQuantity    { get; private set; }
		public bool                       EntireInventoryUpdated  { get; private set; }

		/// <summary>
		/// entireInventoryUpdated defaults to false, so callers that report one item can leave it
		/// out. PreviousQuantity lets a listener compare the old state with InventoryItem.
		/// </summary>
		public InventoryItemUpdatedEvent( string commodityKey, UserInventoryLineItemDto inventoryItem, int previousQuantity, bool entireInventoryUpdated = false )
		{
			CommodityKey = commodityKey;
			InventoryItem = inventoryItem;
			PreviousQuantity = previousQuantity;
			EntireInventoryUpdated = entireInventoryUpdated;
		}
	}

	public class EntireInventoryUpdatedEvent : IDomainEvent
	{
		public EntireInventoryUpdatedEvent() { }
	}
}
