/*
 * Describes one bonus prize: a wheel commodity, a quantity and text, with display helpers derived
 * from the commodity key.
 */
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;

namespace MeldeVex.Client.Assets.Scripts.Components.BonusPrizeReveal
{
    public class BonusPrizeInfo
    {
        public WheelCommodity InventoryItem { get; set; }

        public string Text { get; set; }
        
        public int Quantity { get; set; }
        
        public string DisplayName
        {
            get
            {
                // With no item the name is empty; gift boxes use the item's own name pluralized by
                // Quantity, other items the display text for their key and quantity.
                if (InventoryItem != null)
                {
                    return IsGiftBox 
                        ? InventoryItem.Name.Pluralize(Quantity) 
                        : StringExtensions.GetDisplayTextForCommodityKey(InventoryItem.Key, Quantity);
                }

                return string.Empty;
            }
        }

        public bool IsLetter
        {
            // Both checks are false when there is no item.
            get { return InventoryItem != null && StringExtensions.IsCommodityKeyLetter(InventoryItem.Key); }
        }

        public bool IsGiftBox
        {
            get { return InventoryItem != null && StringExtensions.IsCommodityKeyGiftBox(InventoryItem.Key); }
        }
    }
}
