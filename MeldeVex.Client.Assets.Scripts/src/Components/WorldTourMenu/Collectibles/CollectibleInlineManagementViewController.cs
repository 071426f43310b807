/*
 * Controls the inline collectible panel. Init stores the location and defers the panel depth until
 * the view loads. ViewDidLoad then creates the inline gift box store as a child of this view for
 * that location. Claim presses from the view are forwarded as ClaimButtonPressed, and ShowButtons
 * and HideButtons set the claim button's visibility through ShowButtonsInternal. Init must come
 * before loading, because ViewDidLoad reads CurrentLocationInfo.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.GiftBoxStore;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles {
    public partial class CollectibleInlineManagementViewController : ViewController, ICollectibleManagement {
        public event EventHandler ClaimButtonPressed;

        GiftBoxInlineStoreViewController GiftBoxStoreVC { get; set; }
        LocationInfo CurrentLocationInfo { get; set; }

        internal void Init(LocationInfo locationInfo, int depth) {
            CurrentLocationInfo = locationInfo;

            ExecuteWhenLoaded(() => {
                // Applied through ExecuteWhenLoaded, so the depth lands once the view exists.
                BaseDepth = depth;
            });
        }

        protected override void ViewDidLoad() {
            GiftBoxStoreVC = this.InstantiateChildUiViewController<GiftBoxInlineStoreViewController>(View.transform, false, null);
            // The child store receives the location stored by Init.
            GiftBoxStoreVC.Init(CurrentLocationInfo);
        }

        protected override void ViewDidAppear() {
            var view = GetView<CollectibleInlineManagementView>();
            // Subscribed on appear and removed on disappear, so claims are forwarded only while
            // the panel is visible.
            view.ClaimButtonPressed += ClaimButtonPressedHandler;
        }

        protected override void ViewWillDisappear() {
            base.ViewWillDisappear();
            
            var view = GetView<CollectibleInlineManagementView>();
            view.ClaimButtonPressed -= ClaimButtonPressedHandler;
        }

        public void ShowButtons(bool mustClaimCollection, bool animated, Action onComplete = null) {
            // The claim button shows only when the collection must be claimed; the second flag is
            // its inverse.
            ShowButtonsInternal(mustClaimCollection, !mustClaimCollection, animated, onComplete);
        }

        public void HideButtons() {
            bool mustClaimCollection = false;
            bool animated = false;
            // Hides the claim button at once, with no animation and no callback.
            ShowButtonsInternal(mustClaimCollection, false, animated, null);
        }

        private void ClaimButtonPressedHandler(object sender, EventArgs eventArgs) {
            ClaimButtonPressed.InvokeIfNotNull(this);
        }

        /// <summary>
        /// This panel holds only the claim button; the other buttons live in the inline gift box
        /// store, so the second flag has nothing to show here.
        /// </summary>
        private void ShowButtonsInternal(bool showClaimButton, bool showOtherButtons, bool animated, Action onComplete) {
            var view = GetView<CollectibleInlineManagementView>();
            // With no view yet, the callback still runs, so callers waiting on it are not left
            // hanging.
            if (view == null) {
                onComplete.SafeCall();
                return;
            }

            view.ShowClaimButton(showClaimButton, animated, onComplete);
        }
    }
}
