/*
 * Works like LegacyStore, except that the commodity map is keyed by int instead of PriceCategory.
 * Each public getter passes a category, which is cast to int to look up the list of commodities.
 * The shared builder then gathers matching sales, links each sale variant to the commodity it
 * replaces, and returns a StoreFront of the commodities that are not replaced.
 */
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Commodity
{
    [System.Obsolete("Use the new Store API, remove after 3.16")]
    [ProtoContract]
    [ProtobufGenericType(typeof(Response<>))]  // Needed for SOAP clients to be able to serialize the generic type
    public class Store
    {
        [ProtoMember(1)]
        public Dictionary<int, List<Commodity>> Commodities { get; set; }

        [ProtoMember(2)]
        public List<Sale> Sales { get; set; }

        public Store() 
        {
            Commodities = new Dictionary<int, List<Commodity>>();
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
            // Dictionary keys must equal the enum's underlying integer value for a category to be
            // found.
            return GetStoreFront((int) priceCategory, storeName, iconSpriteName);
        }
        
        private StoreFront GetStoreFront(int priceCategory, string storeName, string iconSpriteName)
        {
            var currentSales = new List<Sale>();
            var storeItems = new List<StoreItem>();
            var originalCommodities = new Dictionary<int, Commodity>();

            // An unknown key yields an empty StoreFront instead of an exception.
            var commodities = Commodities.ContainsKey(priceCategory) ? Commodities[priceCategory] : null;
            if (commodities != null)
            {
                foreach (Commodity commodity in commodities)
                {
                    // Only variant or on-sale commodities feed the sale list and the original map;
                    // the Where clause below still considers every commodity in the list.
                    if (!(commodity.VariantId.HasValue || commodity.OnSale)) continue;

                    if (Sales.Count > 0 && commodity.VariantId.HasValue)
                    {
                        // Adds one entry for each qualifying variant commodity, so variants that
                        // share an id repeat the same sale.
                        currentSales.Add(Sales.Find(item => item.VariantId == commodity.VariantId));
                    }
                    int? originalCommodityPriceId = commodity.GetOriginalCommodityPriceId();
                    if (originalCommodityPriceId.HasValue)
                        originalCommodities[originalCommodityPriceId.Value] = commodities.Find(c => c.CommodityPriceId == originalCommodityPriceId.Value);
                }

                // Depends on the loop having filled the map. For example, if C has
                // CommodityPriceId 7 and D's metadata names "7", then C is excluded and D is
                // emitted as StoreItem(D, C).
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

            // The int key is cast back to PriceCategory, so an unnamed value passes through
            // unchanged.
            var storeFront = new StoreFront(storeItems, currentSales, (PriceCategory)priceCategory, storeName, iconSpriteName);
            return storeFront;
        }
    }
}
