/*
 * Holds store commodities grouped by PriceCategory, together with the active sales. It builds a
 * StoreFront for tickets, diamonds or dollars through one shared private method. That method first
 * scans the commodities of the category to collect the matching sales and to map each sale variant
 * to the commodity it replaces. It then turns every commodity that is not replaced into a
 * StoreItem, paired with its original when one exists.
 */
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Commodity
{
  [ProtoContract]
  [ProtobufGenericType(typeof(Response<>))] // Needed for SOAP clients to be able to serialize the generic type
  public class LegacyStore
  {
    [ProtoMember(1)]
    public Dictionary<PriceCategory, List<Commodity>> Commodities { get; set; }

    [ProtoMember(2)]
    public List<Sale> Sales { get; set; }

    public LegacyStore()
    {
      Commodities = new Dictionary<PriceCategory, List<Commodity>>();
      Sales = new List<Sale>();
    }

    public StoreFront GetTicketStoreFront()
    {
      return GetStoreFront(PriceCategory.Tickets, PriceCategory.Tickets.ToString(), "tickets_icon_medium");
    }

    public StoreFront GetDiamondStoreFront()
    {
      return GetStoreFront(PriceCategory.Diamonds, PriceCategory.Diamonds.ToString(), "hardcurrency_icon_medium");
    }

    public StoreFront GetDollarStoreFront()
    {
      return GetStoreFront(PriceCategory.Dollars, PriceCategory.Dollars.ToString(), "softcurrency_icon_medium");
    }

    private StoreFront GetStoreFront(PriceCategory priceCategory, string storeName, string iconSpriteName)
    {
      var currentSales = new List<Sale>();
      var storeItems = new List<StoreItem>();
      var originalCommodities = new Dictionary<int, Commodity>();

      // A category with no entry produces a StoreFront with no items and no sales.
      var commodities = Commodities.ContainsKey(priceCategory) ? Commodities[priceCategory] : null;
      if (commodities != null)
      {
        foreach (Commodity commodity in commodities)
        {
          // This filter applies only to this loop; the selection below considers every commodity
          // in the category, whether or not it is on sale or a variant.
          if (!(commodity.VariantId.HasValue || commodity.OnSale)) continue;

          if (Sales.Count > 0 && commodity.VariantId.HasValue)
          {
            // One entry is added for each variant commodity, so two commodities that share a
            // VariantId add the same sale twice.
            currentSales.Add(Sales.Find(item => item.VariantId == commodity.VariantId));
          }
          int? originalCommodityPriceId = commodity.GetOriginalCommodityPriceId();
          if (originalCommodityPriceId.HasValue)
            originalCommodities[originalCommodityPriceId.Value] = commodities.Find(c => c.CommodityPriceId == originalCommodityPriceId.Value);
        }

        // The loop above must finish first, because this filter relies on the completed map.
        // Example: A has CommodityPriceId 10, and B is on sale with metadata
        // OriginalCommodityPriceId "10". The map becomes {10: A}, so A is dropped and B becomes
        // StoreItem(B, A).
        storeItems.AddRange(commodities.Where(commodity => !originalCommodities.ContainsKey(commodity.CommodityPriceId))
                                        .Select(commodity => 
                                        {
                                            Commodity originalCommodity = null;
                                            int? originalCommodityPriceId = commodity.GetOriginalCommodityPriceId();
                                            if (originalCommodityPriceId.HasValue && originalCommodities.ContainsKey(originalCommodityPriceId.Value))
                                            {
                                                originalCommodity = originalCommodities[originalCommodityPriceId.Value];
                                            }
                                            return new StoreItem(commodity, originalCommodity);
                                        }));
      }

      var storeFront = new StoreFront(storeItems, currentSales, priceCategory, storeName, iconSpriteName);
      return storeFront;
    }
  }
}
