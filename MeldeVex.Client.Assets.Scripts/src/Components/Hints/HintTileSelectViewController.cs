/*
 * Prepares the hint count view before it shows and turns its cancel into TileSelectCancelled. When
 * the hints trial tutorial is pending, the cancel button is hidden and the count shows 1 instead
 * of the inventory quantity. Otherwise the player's real hint count is shown.
 */
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Hints
{
    using System;

    using global::TorneVik.Common;

    public class HintTileSelectViewController : ViewController
    {
        public event EventHandler TileSelectCancelled;

        private bool IsFromPurchase { get; set; }
        
        /// <summary>
        /// Call this before the view becomes visible, because the flag is copied to the view only
        /// in ViewWillBecomeVisible.
        /// </summary>
        public void Init(bool isFromPurchase)
        {
            IsFromPurchase = isFromPurchase;
        }
        
        protected override void ViewWillBecomeVisible()
        {
            UpdateHintCount();

            var view = GetView<HintTileSelectView>();
            if (view != null)
            {
                view.CancelButtonVisible = !Singleton<ShowService>.Instance.NeedShowHintsTrialTutorial;
                view.IsFromPurchase = IsFromPurchase;
            }
        }

        protected override void ViewDidBecomeVisible()
        {
            var hintPurchaseView = GetView<HintTileSelectView>();
            // Subscribed when the view becomes visible and removed when it becomes invisible, so
            // repeated showings do not stack the handler.
            hintPurchaseView.CancelButtonPressed += CancelButtonPressedHandler;
        }

        protected override void ViewWillBecomeInvisible()
        {
            var hintPurchaseView = GetView<HintTileSelectView>();
            hintPurchaseView.CancelButtonPressed -= CancelButtonPressedHandler;
        }

        private void UpdateHintCount()
        {
            var view = GetView<HintTileSelectView>();
            if (view != null)
            {
                // For example, with 0 hints in inventory during the trial tutorial, the label
                // still reads 1.
                view.HintsRemaining = Singleton<ShowService>.Instance.NeedShowHintsTrialTutorial ? 1 : HintsHelper.HintsQuantity;
            }
        }

        private void CancelButtonPressedHandler(object sender, EventArgs args)
        {
            TileSelectCancelled.InvokeIfNotNull(this);
        }
    }
}
