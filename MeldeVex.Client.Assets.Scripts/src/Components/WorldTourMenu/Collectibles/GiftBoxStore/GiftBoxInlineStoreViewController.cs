/*
 * Inline gift box store controller that uses its own item view name, initializes without a second
 * argument and, before each appearance, picks the scroll pivot from the item count; e.g. with 3
 * per page, 4 items give TopLeft and 2 items give Top.
 */
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.GiftBoxStore
{
    public class GiftBoxInlineStoreViewController : GiftBoxStoreViewController
    {
        protected override string GiftBoxStoreItemViewCustomName { get { return "GiftBoxInlineStoreItemView"; } }

        internal void Init(LocationInfo locationInfo)
        {
            Init(locationInfo, null);
        }

        protected override void ViewWillAppear()
        {
            base.ViewWillAppear();

            ResetScrollPosition();
        }

        protected override void ResetScrollPosition()
        {
            var view = GetView<GiftBoxInlineStoreView>();
            // The pivot is only set while the view still exists, and the base reset runs either
            // way.
            if (view.IsInvalidOrDestroyed() == false)
            {
                view.ScrollViewContentPivot = GiftBoxStoreItemsCount > view.ItemsDisplayedPerPage ? UIWidget.Pivot.TopLeft : UIWidget.Pivot.Top;
            }

            base.ResetScrollPosition();
        }
    }
}
