/*
 * Controls one store item tile. Assigning a listing pushes it into the StoreItemView. A buy click
 * plays a sound, then starts the purchase through PurchaseService and raises PurchaseMade when it
 * succeeds. Init has to run with a listing before the tile is used, since it registers the view's
 * click forwarding and fills the labels. The buy handler is attached in ViewDidLoad and removed in
 * ViewWillDisappear.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Store
{
    using System;

    using Audio;
    using Extensions;
    using Extensions.CymetecExtensions;
    using Models.Store;
    using Services;
    using Services.Analytics;
    using Services.Purchasing;
    using Services.UI;


    using ViewManagement;
    using TorneVik.Common;

    public class StoreItemViewController : ViewController
    {
        #region Fields
        private DiamondStoreListing _storeItem;
        #endregion Fields

        #region Events
        public event EventHandler PurchaseMade;
        #endregion Events

        #region Public Properties

        public DiamondStoreListing StoreItem
        {
            get
            {
                return this._storeItem;
            }
            // Each assignment redraws the view at once, so the view must already be available
            // whenever StoreItem is set.
            set
            {
                this._storeItem = value;
                
                var storeItemView = this.GetView<StoreItemView>();
                
                storeItemView.SetItemLabels(this._storeItem);
                storeItemView.SetPriceLabels(this._storeItem);
                storeItemView.SetQualitativeLabels(this._storeItem);
            }
        }

        public bool StoreItemViewQualitativeBannerActive
        {
            get
            {
                return this.GetView<StoreItemView>().IsQualitativeBannerActive;
            }
        }
        #endregion

        public void Init(DiamondStoreListing storeItem)
        {
            this.GetView<StoreItemView>().Init();

            this.StoreItem = storeItem;
        }

        #region ViewController Lifecycle
        protected override void ViewDidLoad()
        {
            this.GetView<StoreItemView>().BuyButtonPressed += this.BuyButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            this.GetView<StoreItemView>().BuyButtonPressed -= this.BuyButtonPressedHandler;
        }
        #endregion ViewController Lifecycle

        #region Support
        private void BuyButtonPressedHandler(object sender, EventArgs args)
        {
            // The transaction context is set before the purchase starts, so analytics recorded
            // during it are tied to the store.
            AnalyticsService.Instance.LastTransactionContext = Analytics.AnalyticModels.TransactionInfo.TransactionContext.Store;
            UIService.Instance.ShowActivityIndicator("Purchasing", true);

            var audioManager = AudioManager.Instance;

            // The purchase starts only in the sound's completion callback, with the activity
            // indicator covering the wait. The indicator is hidden just before the purchase call.
            audioManager.PlaySound(
                Constants.AudioClipName.Effects.IapBuyButton,
                false,
                1.0f,
                audioRef =>
                {
                    UIService.Instance.HideActivityIndicator();
                    PurchaseService.Instance.Purchase(this.StoreItem, this.ItemPurchasedHandler);
                });
        }

        private void ItemPurchasedHandler(Error error, StoreListingSku sku)
        {
            // On error the standard purchase-error handling runs and PurchaseMade is not raised,
            // so listeners hear only of successful purchases.
            if (error != null)
            {
                error.HandleStandardPurchaseErrors();

                return;
            }

            this.PurchaseMade.InvokeIfNotNull(this);
        }
        #endregion Support
    }
}
