/*
 * Holds the display data that Store and LegacyStore produce. StoreFront gathers items, sales and
 * labels for one category, and StoreItem pairs an offer with the commodity it replaces.
 */
using System.Collections.Generic;

namespace MeldeVex.Common.Models.Commodity
{
    public class StoreFront
    {
        public PriceCategory PriceCategory { get; private set; }
        public List<StoreItem> StoreItems { get; private set; }
        public List<Sale> Sales { get; private set; }
        public string StoreName { get; private set; }
        public string IconSpriteName { get; private set; }
        /// <summary>
        /// Fixed at 3 for every store front, whatever the number of StoreItems.
        /// </summary>
        public int PreSelectIndex { get { return 3; } }

        public StoreFront(List<StoreItem> storeItems, List<Sale> sales,  PriceCategory priceCategory, string storeName, string iconSpriteName)
        {
            PriceCategory = priceCategory;
            // The lists are stored by reference, so later changes the caller makes to them show up
            // here.
            Sales = sales;
            StoreItems = storeItems;
            StoreName = storeName;
            IconSpriteName = iconSpriteName;
        }
    }

    public class StoreItem
    {
        public Commodity Commodity { get; private set; }
        /// <summary>
        /// Null when the offer does not replace another commodity.
        /// </summary>
        public Commodity OriginalCommodity { get; private set; }

        public StoreItem(Commodity commodity, Commodity originalCommodity)
        {
            Commodity = commodity;
            OriginalCommodity = originalCommodity;
        }
    }
}
