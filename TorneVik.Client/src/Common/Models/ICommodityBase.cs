using System.Collections.Generic;

namespace TorneVik.Common.Models
{
    public interface ICommodityBase
    {
        /// <summary>
        /// What type off thing is this commodity (e.g. inventory item, physical item, subscription, gift).
        /// </summary>
        CommodityItemType ItemType { get; set; }

        /// <summary>
        /// How many of an individual type of item does this represent (e.g. "1" for: 1 Kindle)
        /// </summary>
     
        int Quantity { get; set; }
     
        /// <summary>
        /// The friendly name of the commodity (e.g. "Premium Subscription", "Stars)
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// What the commodity is commonly referenced by (e.g. "NoAds", "Stars" and "Icon")
        /// </summary>
        string CommodityKey { get; set; }

        /// <summary>
        /// Commodity metadata for configuring uTitan
        /// </summary>
        Dictionary<string, string> Metadata { get; set; }

        /// <summary>
        /// The MappedValue property is used to project server defined prices
        /// onto device initializations that trigger other actions at purchase time
        /// through Empyrean.
        /// </summary>
        int? MappedValue { get; set; }

        /// <summary>
        /// Returns the associated icon name for the commodity, if any.
        /// </summary>
        string GetIconName();
    }
}
