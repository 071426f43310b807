/*
 * Inline variant of the gift box store view that ignores the hardware back button and adds an
 * Inspector-set page size, default 3, which its controller compares with the item count.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.GiftBoxStore
{
    public class GiftBoxInlineStoreView : GiftBoxStoreView
    {
        #pragma warning disable 649

        [SerializeField]
        int _itemsDisplayedPerPage = 3;

        #pragma warning restore 649

        internal int ItemsDisplayedPerPage { get { return _itemsDisplayedPerPage; } }

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }
    }
}
