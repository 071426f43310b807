/*
 * Opens the confirm-purchase popup with a PurchasePopupInfo and forwards its events to that data's
 * callbacks. It subscribes to PurchaseAccepted and PurchaseCanceled only while the view is shown,
 * between ViewDidAppear and ViewWillDisappear. After the view disappears it reports
 * PurchasedPriceOption to the optional closed callback.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.Store.ConfirmPurchase
{
    public class ConfirmPurchasePopupViewController : ViewManagement.ViewController
    {
        protected PurchasePopupInfo PopupInfo { get; set; }
        public PurchaseInfo.PriceOption PurchasedPriceOption { get; set; }

        public override NavigationContentType NavigationContentType
        {
            get { return NavigationContentType.ClaimControl; }
        }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(HeaderConfig.MinimizedCurrencies(), false);
        }

        /// <summary>
        /// PopupInfo must be stored before any event fires, because every handler reads its
        /// callbacks from it.
        /// </summary>
        public void OpenPopup(PurchasePopupInfo data)
        {
            PopupInfo = data;
            var confirmPurchasePopupView = GetView<ConfirmPurchasePopupView>();
            confirmPurchasePopupView.Setup(data);
            SetViewIsVisible(true);
        }

        protected override void ViewDidAppear()
        {
            var popup = GetView<ConfirmPurchasePopupView>();
            popup.PurchaseAccepted += PurchaseAcceptedHandler;
            popup.PurchaseCanceled += PurchaseCanceledHandler;
        }

        protected override void ViewWillDisappear()
        {
            var popup = GetView<ConfirmPurchasePopupView>();
            popup.PurchaseAccepted -= PurchaseAcceptedHandler;
            popup.PurchaseCanceled -= PurchaseCanceledHandler;
        }

        protected override void ViewDidDisappear()
        {
            // Passes PurchasedPriceOption, which nothing in this class sets. Its value comes from
            // whoever sets the public property.
            PopupInfo.PopupClosedAction.SafeCall(PurchasedPriceOption);
        }

        private void PurchaseAcceptedHandler(object sender, ConfirmPurchasePopupView.PurchaseAcceptedEventArgs purchaseAcceptedEventArgs)
        {
            // The view always sends SkipDialog as false.
            PopupInfo.PurchaseAction(purchaseAcceptedEventArgs.PriceOption, purchaseAcceptedEventArgs.SkipDialog);
        }

        private void PurchaseCanceledHandler(object sender, System.EventArgs eventArgs)
        {
            PopupInfo.QuitAction();
        }
    }
}
