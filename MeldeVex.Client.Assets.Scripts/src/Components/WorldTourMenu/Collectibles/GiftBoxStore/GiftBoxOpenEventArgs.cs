/*
 * Carries the commodity key of an owned gift box that an item asks the store controller to open.
 */
using System;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.GiftBoxStore
{
    public class GiftBoxOpenEventArgs : EventArgs
    {
        public GiftBoxOpenEventArgs(string commodityKey)
        {
            CommodityKey = commodityKey;
        }

        public string CommodityKey { get; private set; }
    }
}
