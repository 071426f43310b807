/*
 * Converts between commodity key strings and PriceCategory values, in both directions.
 */
using System.Collections.Generic;
using MeldeVex.Common.Models.Inventory;

namespace MeldeVex.Common.Models.Commodity
{
  /// <summary>
  /// All added code in the extensions must be version aware.
  /// Each extension method should declare the compatibility levels which the client supports.
  /// </summary>
  public static class PriceCategoryExtensions
  {
    /// <summary>
    /// Builds a new set on every call, so a caller can change the result without affecting other
    /// callers.
    /// </summary>
    public static HashSet<PriceCategory> SupportedCategories_3_12()
    {
      return new HashSet<PriceCategory> { PriceCategory.Unknown, PriceCategory.Dollars, PriceCategory.Advertisements, PriceCategory.Tickets, PriceCategory.Locations, PriceCategory.Collectibles, PriceCategory.Diamonds, PriceCategory.Hints };
    }

    /// <summary>
    /// The match is exact and case-sensitive, so "coins" or a null key falls to Unknown.
    /// </summary>
    public static PriceCategory ToPriceCategory(this string commodityKey)
    {
      switch (commodityKey)
      {
        case "Coins": return PriceCategory.Dollars;
        case "Energy": return PriceCategory.Tickets;
        case "Diamonds": return PriceCategory.Diamonds;
        case "Hints": return PriceCategory.Hints;
        default:
          return PriceCategory.Unknown;
      }
    }

    /// <summary>
    /// Only the four categories listed here have a key; any other category returns an empty string,
    /// so only these four round-trip through ToPriceCategory.
    /// </summary>
    public static string ToCommodityKey(this PriceCategory priceCategory)
    {
      switch (priceCategory)
      {
        case  PriceCategory.Dollars: return "Coins";
        case  PriceCategory.Tickets: return "Energy";
        case  PriceCategory.Diamonds: return "Diamonds";
        case  PriceCategory.Hints: return "Hints";
      }
      return string.Empty;
    }

    public static PriceCategory ToPriceCategory(this Commodity commodity)
    {
      return ToPriceCategory(commodity.CommodityKey);
    }
    
    /// <summary>
    /// Both overloads only forward the item's CommodityKey to the string mapping above.
    /// </summary>
    public static PriceCategory ToPriceCategory(this InventoryItem inventoryItem)
    {
      return ToPriceCategory(inventoryItem.CommodityKey);
    }
  }
}
