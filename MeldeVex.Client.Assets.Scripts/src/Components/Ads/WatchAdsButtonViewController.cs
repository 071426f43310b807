/*
 * Controls the watch-ads button, which shows only when the ads service reports an incentivized
 * video available and AllowShowAds is true. Loading the view requests an incentivized ad. Between
 * appear and disappear the controller listens for clicks and ad-load results, re-evaluating the
 * button on each load and forwarding clicks as StartVideoAds.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.Ads;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Ads
{
    using UnityEngine;

    using TorneVik.Common;

    public class WatchAdsButtonViewController : ViewController
    {
        private bool _allowShowAds;

        internal event EventHandler StartVideoAds;

        internal bool AllowShowAds
        {
            get
            {
                return this._allowShowAds;
            }
            set
            {
                this._allowShowAds = value;
                this.UpdateWatchAdsButton();
            }
        }

        internal void Setup(UIWidget parentWidget, string buttonText)
        {
            // Setup always re-enables ads. The view initialization waits in a callback given to
            // ExecuteWhenLoaded because it needs the view.
            this.AllowShowAds = true;

            this.ExecuteWhenLoaded(
                () =>
                {
                    var view = this.GetView<WatchAdsButtonView>();
                    this.BaseDepth = parentWidget.depth;
                    view.Init(parentWidget, buttonText);

                    this.UpdateWatchAdsButton();
                });
        }

        protected override void ViewDidLoad()
        {
            Singleton<AdsService>.Instance.LoadIncentivizedAd();
        }

        protected override void ViewDidAppear()
        {
            var view = this.GetView<WatchAdsButtonView>();

            view.WatchButtonClicked += this.WatchButtonClickedHandler;

            Singleton<AdsService>.Instance.OnIncentivizedLoaded += this.AdsLoadedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = this.GetView<WatchAdsButtonView>();

            view.WatchButtonClicked -= this.WatchButtonClickedHandler;

            Singleton<AdsService>.Instance.OnIncentivizedLoaded -= this.AdsLoadedHandler;
        }

        /// <summary>
        /// The success flag is ignored; availability is re-read from the service either way.
        /// </summary>
        private void AdsLoadedHandler(bool isSuccess)
        {
            this.UpdateWatchAdsButton();
        }

        public void UpdateWatchAdsButton()
        {
            var watchAdsButtonView = this.GetView<WatchAdsButtonView>();
            // A null view is skipped; Setup's callback refreshes the button once the view is
            // initialized.
            if (watchAdsButtonView != null)
            {
                var adsService = Singleton<AdsService>.Instance;
                watchAdsButtonView.IsIncentAdsAvailable = adsService.IsIncentivizedVideoAvaliable && this._allowShowAds;
            }
        }

        private void WatchButtonClickedHandler(object obj, EventArgs args)
        {
            this.StartVideoAds.InvokeIfNotNull(this);
        }
    }
}
