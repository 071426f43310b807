/*
 * Contract for a credited commodity, pairing ids with keys and names, plus a quantity, an optional
 * mapped value and type, free-form metadata and a consumable flag; every member is settable.
 */
using System.Collections.Generic;

namespace TorneVik.Common
{
    public interface ICommodityCredit
    {
        CommodityItemType ItemType { get; set; }
        /// <summary>
        /// MappedValue is nullable, so an implementation can leave it unset.
        /// </summary>
        int? MappedValue { get; set; }
        string MappedType { get; set; }
        int CommodityId { get; set; }
        string CommodityKey { get; set; }
        string CategoryKey { get; set; }
        int CommodityCategoryId { get; set; }
        string CommodityCategoryName { get; set; }
        string Name { get; set; }
        int Quantity { get; set; }
        Dictionary<string, object> Metadata { get; set; }
        bool IsConsumable { get; set; }
    }
}
