/*
 * Drives the store's free-currency offer panel. It asks AdsService to load an offer wall and an
 * incentivized video when the view loads, wires the view's buttons and the ad-load events while
 * the view is visible, and keeps both ad buttons in step with what AdsService reports. Every path
 * that can change ad availability ends in UpdateAdsButtons: a load finishing, a video finishing or
 * failing, or the offer wall closing. That method rereads availability rather than trusting any
 * event argument. Subscriptions made in ViewDidAppear are removed in ViewWillDisappear, so the two
 * methods must stay paired.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Store
{
    using System;
    using Analytics.AnalyticModels;
    using Services;
    using Services.Ads;
    using Services.Analytics;
    using Services.UI;
    using UnityEngine;
    using ViewManagement;
    using TorneVik.Common;
    using Common.Enums;

    public class StoreItemOfferViewController : ViewController
    {
        #region ViewController Lifecycle
        protected override void ViewDidLoad()
        {
            StoreItemOfferView view = GetView<StoreItemOfferView>();
            view.Init();

            // Both loads are requested up front. Results come back through the loaded events, but
            // those are only subscribed in ViewDidAppear.
            LoadAdsIfNeeded();
        }

        protected override void ViewDidAppear()
        {
            StoreItemOfferView view = GetView<StoreItemOfferView>();
            view.IncentAdsButtonPressed += IncentAdsButtonPressedHandler;
            view.DisabledIncentAdsButtonPressed += DisabledIncentAdsButtonPressedHandler;
            view.OfferWallButtonPressed += OfferWallButtonPressedHandler;

            AdsService.Instance.OnIncentivizedLoaded += AdsLoadedHandler;
            AdsService.Instance.OnOfferWallLoaded += AdsLoadedHandler;

            // Refreshing right after subscribing covers ads that finished loading before the
            // handlers were attached.
            UpdateAdsButtons();
        }

        protected override void ViewWillDisappear()
        {
            StoreItemOfferView view = GetView<StoreItemOfferView>();
            view.IncentAdsButtonPressed -= IncentAdsButtonPressedHandler;
            view.DisabledIncentAdsButtonPressed -= DisabledIncentAdsButtonPressedHandler;
            view.OfferWallButtonPressed -= OfferWallButtonPressedHandler;

            // Removing the same handlers from the singleton AdsService stops it calling into this
            // controller after the view is gone. It also prevents double calls when the view
            // appears again.
            AdsService.Instance.OnIncentivizedLoaded -= AdsLoadedHandler;
            AdsService.Instance.OnOfferWallLoaded -= AdsLoadedHandler;
        }
        #endregion

        private void LoadAdsIfNeeded()
        {
            AdsService.Instance.LoadOfferWall();
            AdsService.Instance.LoadIncentivizedAd();
        }

        private void IncentAdsButtonPressedHandler(object sender, EventArgs e) {
            StartIncentivizedVideo();
        }

        private void UpdateAdsButtons()
        {
            StoreItemOfferView view = GetView<StoreItemOfferView>();
            view.IncentAdsLoaded = AdsService.Instance.IsIncentivizedVideoAvaliableByPlacement(IncentivizedVideoPlacement.store);
            view.OfferWallLoaded = AdsService.Instance.OfferWallLoaded;
        }

        private void StartIncentivizedVideo()
        {
            // The buttons are refreshed on both the completion and the error callback, since
            // either way the video's availability may have changed.
            AdsService.Instance.StartIncentVideoAndRewardCommodity(
                AdInfo.AdLocation.Store,
                IncentivizedVideoPlacement.store,
                UpdateAdsButtons,
                error => {
                    UpdateAdsButtons();
                });
        }

        private void DisabledIncentAdsButtonPressedHandler(object sender, EventArgs e)
        {
            AdsService.Instance.ShowNoAdsLoadedAlert();
        }

        private void OfferWallButtonPressedHandler(object sender, EventArgs e) {
            ShowOfferWall();
        }

        private void ShowOfferWall()
        {
            AnalyticsService.Instance.TrackOfferWallAd(AdInfo.AdLocation.Store, AdInfo.WallAdAction.EarnFreeButtonClicked);
            AdsService.Instance.ShowOfferWallWithPatPrompt(AdInfo.AdLocation.Store, UpdateAdsButtons);
        }

        /// <summary>
        /// The success flag is not used; availability is read fresh from AdsService instead.
        /// </summary>
        private void AdsLoadedHandler(bool isSuccess) {
            UpdateAdsButtons();
        }
    }
}
