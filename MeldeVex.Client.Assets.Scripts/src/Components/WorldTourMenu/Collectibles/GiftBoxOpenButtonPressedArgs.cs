/*
 * Event data naming the commodity key of a stored gift box whose open button was pressed.
 */
using System;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles
{
    public class GiftBoxOpenButtonPressedArgs : EventArgs
    {
        public GiftBoxOpenButtonPressedArgs(string boxCommodityKey)
        {
            BoxCommodityKey = boxCommodityKey;
        }

        public string BoxCommodityKey { get; private set; }
    }
}
