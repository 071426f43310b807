/*
 * Presents the starter-pack popup and reports the player's choice through two callbacks. Init
 * stores the callbacks and defers filling the view until it has loaded; it then computes title,
 * old price and discount texts from the listing and pushes them, the buffs, the new price, the
 * background and the end time into the view. The view's accept and cancel events are subscribed in
 * ViewDidAppear and removed in ViewWillDisappear, which also stops the view's countdown. While
 * shown, the popup claims navigation control and requests a collapsed header.
 */
using System;

using UnityEngine;

using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.StarterPack;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.StarterPack
{
    public class StarterPackPopupViewController : ViewController
    {
        private Action PopupAction
        {
            get;
            set;
        }

        private Action PopupCancel
        {
            get;
            set;
        }

        internal void Init(
                Texture2D backgroundImage,
                StarterPackStoreListing storeListing,
                DateTime? endTime,
                Action onAction,
                Action onCancel)
        {
            // Stored now and invoked later from the view's accept and cancel events.
            PopupAction = onAction;
            PopupCancel = onCancel;
            // Runs once the view exists. view.Init comes after the setters, and setting Timer
            // starts the countdown immediately.
            ExecuteWhenLoaded(() =>
                {
                    var view = GetView<StarterPackPopupView>();
                    view.Background = backgroundImage;
                    view.Buffs = storeListing.GetTextsForBundleBuffs();
                    view.NewPrice = storeListing.GetDisplayPriceFormatted(true);
                    view.Title = GetTitleText(storeListing);
                    view.OldPrice = GetOldPriceText(storeListing);
                    view.Discount = GetDiscountText(storeListing);
                    view.Timer = endTime;
                    view.Init();
                });
        }

        public override NavigationContentType NavigationContentType
        {
            get
            {
                return NavigationContentType.ClaimControl;
            }
        }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(MeldeVex.Client.Assets.Scripts.Components.PlayerHeader.HeaderConfig.Collapsed(), false);
        }

        /// <summary>
        /// The same fallback title as the banner cell.
        /// </summary>
        private static string GetTitleText(StarterPackStoreListing sku)
        {
            return sku.Title ?? "SAJAK'S STARTER PACK!";
        }

        /// <summary>
        /// Null when there is no original listing; the view then hides the old-price label.
        /// </summary>
        private static string GetOldPriceText(StarterPackStoreListing sku)
        {
            return sku.OriginalListing == null ? null : sku.OriginalListing.GetDisplayPriceFormatted(true);
        }

        private static string GetDiscountText(StarterPackStoreListing sku)
        {
            var percentage = sku.DiscountPercentage;
            // Zero gives an empty string, which hides the view's discount container. For example,
            // 25 gives "25% " and "off!" split over two lines.
            return percentage == 0 ? String.Empty : String.Format("{0}% \noff!", percentage);
        }

        protected override void ViewDidLoad()
        {
            AddViewControllerPanel(1100, true);
        }

        /// <summary>
        /// Subscribing here rather than in Init means choices are forwarded only while the view is
        /// on screen.
        /// </summary>
        protected override void ViewDidAppear()
        {
            var view = GetView<StarterPackPopupView>();
            view.StarterPackAccepted += StarterPackAcceptedHandler;
            view.StarterPackCancelled += StarterPackCancelledHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<StarterPackPopupView>();
            view.StarterPackAccepted -= StarterPackAcceptedHandler;
            view.StarterPackCancelled -= StarterPackCancelledHandler;
            // Stops the view's countdown so it cannot raise a cancel after the popup has gone.
            view.UnregisterEventHandlers();
        }

        private void StarterPackCancelledHandler(object sender, EventArgs e)
        {
            PopupCancel.SafeCall();
        }

        private void StarterPackAcceptedHandler(object sender, EventArgs e)
        {
            PopupAction.SafeCall();
        }
    }
}
