using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Extensions
{

    // Utilites for GUI UsrInventoryLineItemDto objects that should not live in Common since they are not needed by the server.
	public static class UserInventoryLineItemDtoExtensions
	{
        public static int SafeGetCount(this UserInventoryLineItemDto inventoryLineItem)
        {
            // A missing line item counts as owning zero.
            return inventoryLineItem != null ? inventoryLineItem.Count : 0;
        }
	}
}
