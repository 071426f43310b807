/*
 * Carries the gift box store listing that an item raises with its purchase event, so the store
 * controller can buy that box.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Models.Store;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.GiftBoxStore
{
    public class GiftBoxEventArgs : EventArgs
    {
        public GiftBoxEventArgs(GiftBoxStoreListing giftBox)
        {
            GiftBox = giftBox;
        }

        public GiftBoxStoreListing GiftBox { get; private set; }
    }
}
