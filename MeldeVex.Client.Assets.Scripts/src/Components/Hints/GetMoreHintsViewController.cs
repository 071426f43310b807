/*
 * Drives the popup shown when the player has no hints, which offers a paid hint package or a
 * rewarded video. Init stores the dismissal callback and hands the package size and price to the
 * view once it has loaded. ViewDidLoad adds a child controller for the watch-ads button. Button
 * handlers are attached when the view appears and detached before it disappears. A purchase
 * reports true through the callback only when it succeeds, and cancel reports false. The ads
 * button is re-raised as StartVideoAds carrying that same callback, so the ad handler can close
 * the popup.
 */
using MeldeVex.Client.Assets.Scripts.Components.Ads;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.Ads;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;

namespace MeldeVex.Client.Assets.Scripts.Components.Hints
{
    using System;

    using global::TorneVik.Common;

    public class GetMoreHintsViewController : ViewController
    {
        /// <summary>
        /// The args carry ViewDismissed, and HintsHelper's handler calls it with whether the video
        /// reward was saved.
        /// </summary>
        internal event EventHandler<StartVideoAdsEventArgs> StartVideoAds;

        private WatchAdsButtonViewController WatchAdsButtonVC { get; set; }

        private Action<bool> ViewDismissed { get; set; }

        public override NavigationContentType NavigationContentType
        {
            get
            {
                return NavigationContentType.ClaimControl;
            }
        }
        
        public GetMoreHintsViewController()
        {
        }
        
        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            var header = HeaderConfig.OnlyDiamonds();
            return new NavigationHeaderStateRequest(header, true);
        }

        public void Init(
            int packageQuantity,
            Cost packagePrice,
            Action<bool> onDismissed)
        {
            ViewDismissed = onDismissed;

            // The view may not exist yet when Init is called, so the values are applied only after
            // it loads.
            ExecuteWhenLoaded(
                () =>
                    {
                        var view = GetView<GetMoreHintsView>();
                        view.NumberOfHintsInPackage = packageQuantity;
                        view.Cost = packagePrice;
                    });
        }

        protected override void ViewDidLoad()
        {
            var view = GetView<GetMoreHintsView>();

            AddViewControllerPanel(UISettings.BaseDepths.ShowDepths.GetMoreHintsPanelDepth, true);

            WatchAdsButtonVC = ViewControllerExtensions.InstantiateUiViewController<WatchAdsButtonViewController>();
            WatchAdsButtonVC.Setup(view.WatchAdsButtonWidget, AdsSettings.GetAdsButtonText(StoreConfigurations.IncentivizedItem.HintQuantity, "Hints"));
            // Availability for the hint placement is read once here, when the view loads.
            WatchAdsButtonVC.AllowShowAds = Singleton<AdsService>.Instance.IsIncentivizedVideoAvaliableByPlacement(IncentivizedVideoPlacement.hint);

            AddChild(WatchAdsButtonVC, view.WatchAdsButtonWidget.transform);
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<GetMoreHintsView>();
            // These subscriptions pair with the removals in ViewWillDisappear, so a view that
            // reappears does not receive each handler twice.
            view.GetMoreButtonPressed += GetMoreButtonPressedHandler;
            view.CancelButtonPressed += CancelButtonPressedHandler;
            WatchAdsButtonVC.StartVideoAds += StartVideoAdsHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<GetMoreHintsView>();
            view.GetMoreButtonPressed -= GetMoreButtonPressedHandler;
            view.CancelButtonPressed -= CancelButtonPressedHandler;
            WatchAdsButtonVC.StartVideoAds -= StartVideoAdsHandler;
        }
        
        private void GetMoreButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            HintsHelper.PurchaseHintsPackage(
                Singleton<ShowService>.Instance.CurrentShow,
                success =>
                    {
                        // A false result leaves the popup open, because only success calls
                        // ViewDismissed. PurchaseHintsPackage reports false after a purchase error
                        // or when the player cannot afford the package.
                        if (success)
                        {
                            ViewDismissed.SafeCall(true);
                        }
                    });
        }

        private void CancelButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            ViewDismissed.SafeCall(false);
        }

        private void StartVideoAdsHandler(object obj, EventArgs args)
        {
            // Forwards the callback instead of dismissing now, so the popup closes only once the
            // rewarded video flow reports back.
            StartVideoAds.InvokeIfNotNull(
                this,
                new StartVideoAdsEventArgs(ViewDismissed));
        }
    }
}
