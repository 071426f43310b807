/*
 * Hosts the passport-or-level gate as a navigation screen with a collapsed header. Init stores the
 * arguments, and ViewDidLoad hands them to the view and nests a player frame controller in the
 * view's container. The view's ContinuePressed event is subscribed only while the screen is
 * visible. On continue or back, the handler records in the disk cache that the alert was shown,
 * removes the controller and passes the completion callback along with the view's flag.
 */
using System;
using TorneVik.Client.Services;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;

namespace MeldeVex.Client.Assets.Scripts.Components.Alert
{
    public class PassportOrLevelRequiredViewController : ViewController
    {
        #region Controller specific properties
        
        /// <summary>
        /// Child controller that shows the local player's frame; it is created in ViewDidLoad.
        /// </summary>
        private PlayerViewController PlayerVC { get; set; }
        private LocationInfo CurrentLocationInfo { get; set; }
        private LocationInfo NextLocationInfo { get; set; }
        private int Level { get; set; }
        private bool OnWorldTour { get; set; }
        private int SouvenirsToAward { get; set; }
        private System.Action<bool> OnComplete { get; set; }

        #endregion

        #region Parent-Child ViewController Assignment

        public override NavigationContentType NavigationContentType
        {
            get { return NavigationContentType.ClaimControl; }
        }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            var config = HeaderConfig.Collapsed();
            return new NavigationHeaderStateRequest(config, false);
        }

        #endregion

        /// <summary>
        /// Only stores values. ViewDidLoad reads them, so this must be called before the view
        /// loads, or the view gets nulls and zeros. On the last location the next location is set
        /// to null, whatever nextLocation holds.
        /// </summary>
        public void Init(bool isWorldTour, LocationInfo currentLocation, LocationInfo nextLocation, int level, bool isLastLocation, int souvenirsToAward, System.Action<bool> onComplete)
        {
            OnWorldTour = isWorldTour;
            CurrentLocationInfo = currentLocation;
            NextLocationInfo = isLastLocation ? null : nextLocation;
            Level = level;
            SouvenirsToAward = souvenirsToAward;

            OnComplete = onComplete;
        }

        protected override void ViewDidLoad()
        {
            AddViewControllerPanel(UISettings.BaseDepths.RewardMomentDepths.GeneralRewardPanelDepth, true);

            var view = GetView<PassportOrLevelRequiredView>();
            // SouvenirsToAward goes into the view's collectible-count parameter.
            view.Init(OnWorldTour, CurrentLocationInfo, NextLocationInfo, Level, SouvenirsToAward);

            ResizeChildren = true;

            PlayerVC = this.InstantiateChildUiViewController<PlayerViewController>(
                view.PlayerFrameContainer,
                true,
                null);
            
            PlayerVC.Init(
                Singleton<PlayerProfileService>.Instance.LocalPlayerProfile.Player,
                false,
                null,
                false,
                Analytics.AnalyticModels.PlayerProfileInfo.OpenContext.MainMenu);
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<PassportOrLevelRequiredView>();
            // Subscribing on appear and unsubscribing on disappear keeps repeated showings from
            // stacking handlers.
            view.ContinuePressed += ContinuePressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<PassportOrLevelRequiredView>();
            view.ContinuePressed -= ContinuePressedHandler;
        }

        private void ContinuePressedHandler(object sender, ContinuePressedEventArgs args)
        {
            DiskBasedCache.Set(WheelCacheKeys.PassportOrLevelRequiredAlertShowed, true);
            // OnComplete is handed to RemoveViewController as its callback rather than called
            // here. It receives true for the continue button and false for the back button.
            Singleton<ViewManager>.Instance.RemoveViewController(this, () => OnComplete(args.IsOpenSouvenirs));
        }
    }
}
