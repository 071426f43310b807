/*
 * Free-reward ad button. It is enabled only while the level gate, a configuration flag and two ad
 * availability checks all pass. It re-checks its state whenever an incentivized ad finishes
 * loading and whenever a started video ends in success or error. Pressing it starts the video for
 * the world map placement, and the ads service handles the reward.
 */
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.Ads;
using MeldeVex.Common.Enums;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel.Buttons
{
    public class WorldTourMenuPanelIncentAdsButtonViewController : WorldTourMenuPanelButtonViewController
    {
        public WorldTourMenuPanelIncentAdsButtonViewController()
        {
        }

        public override string FeatureName
        {
            get { return "\nFree"; }
        }

        public override int FeatureLevelGate
        {
            get { return 0; }
        }

        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // Ad loads can change availability at any time, so each load refreshes the button.
            AdsService.Instance.OnIncentivizedLoaded += AdsLoadedHandler;
        }

        protected override void ViewWillDisappear()
        {
            AdsService.Instance.OnIncentivizedLoaded -= AdsLoadedHandler;
            base.ViewWillDisappear();
        }

        public override string ButtonIconSpriteName
        {
            get { return "icon_freeDiamonds"; }
        }

		public override int BadgeCount
		{
			get { return 0; }
		}

        public override void GoToFeature()
        {
            // Both the success and the error callbacks refresh the view, so availability is
            // re-read after either outcome.
            AdsService.Instance.StartIncentVideoAndRewardCommodity(
				Components.Analytics.AnalyticModels.AdInfo.AdLocation.WorldTourMap,
				IncentivizedVideoPlacement.worldmap,
				UpdateViewState, 
			   (TorneVik.Common.Error error) => { UpdateViewState(); });
        }

		public override bool IsFeatureUnlocked
		{
			get
			{
				// A single false check disables the button. For example, ads available overall but
				// none for the worldmap placement still leave it disabled.
				return base.IsFeatureUnlocked && 
                       GameConfigurations.Ads.IncentivizedVideoOnMap && 
                       AdsService.Instance.IsIncentivizedVideoAvaliable &&
                       AdsService.Instance.IsIncentivizedVideoAvaliableByPlacement(IncentivizedVideoPlacement.worldmap);
			}
		}

		private void AdsLoadedHandler(bool isSuccess)
		{
			// The success flag is ignored; the view refreshes either way.
			UpdateViewState();
		}
    }
}
