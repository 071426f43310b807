using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using CommodityKeys = MeldeVex.Common.Constants.CommodityKeys;

namespace MeldeVex.Client.Assets.Scripts.Managers
{
    /// <summary>
    /// Takes snapshots of what the player header shows, so a flow can compare the state before
    /// and after it changes the inventory.
    /// </summary>
    public class FullStateTracker
    {
        /// <summary>
        /// A new snapshot on every read.
        /// </summary>
        public FullStateInfo FullStateInfo
        {
            get { return new FullStateInfo(); }
        }
    }

    public class FullStateInfo
    {
        public FullStateInfo()
        {
            CurrencyStateInfo = new CurrencyStateInfo();
        }

        public CurrencyStateInfo CurrencyStateInfo { get; private set; }
    }

    /// <summary>
    /// The balances of the currencies the header counts (diamonds and tickets) by commodity key,
    /// as they stood when the snapshot was taken.
    /// </summary>
    public class CurrencyStateInfo : Dictionary<string, int>
    {
        public CurrencyStateInfo()
        {
            foreach (var commodityKey in new[] { CommodityKeys.Diamonds, CommodityKeys.Tickets })
            {
                this[commodityKey] = InventoryService.Instance.FindInventoryItem(commodityKey).SafeGetCount();
            }
        }
    }
}
