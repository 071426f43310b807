using System.Collections.Generic;

namespace MeldeVex.Common.Models.Commodity
{
    /// <summary>
    /// Common properties of different commodities (craftable and gold boxes items)
    /// </summary>
    [System.Obsolete("Use CommodityDto, remove after 3.16")]
    public interface ICommodityBase
    {
        /// <summary>
        /// Shared shape of commodity items. ItemType is the CommodityItemType from the shared
        /// common library.
        /// </summary>
        TorneVik.Common.CommodityItemType ItemType { get; set; }
        int CommodityId { get; set; }
        int Quantity { get; set; }
        string Name { get; set; }
        string CommodityKey { get; set; }
        Dictionary<string, string> Metadata { get; set; }
        /// <summary>
        /// This is nullable, so readers must handle an item with no mapped value.
        /// </summary>
        int? MappedValue { get; set; }
        string GetIconName();
    }
}
