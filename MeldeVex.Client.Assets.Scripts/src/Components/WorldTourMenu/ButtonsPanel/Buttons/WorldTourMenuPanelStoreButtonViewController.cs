/*
 * Runs the store button on the world tour panel. The button is never level-gated and opens the
 * store on the diamonds tab with the home-screen context. It shows the base banner text only while
 * the store reports a limited-time offer or sale. The glow is switched once at load from game
 * configuration. Store updates and a dismissed starter pack popup both run UpdateViewState again,
 * so the banner follows the store's current state.
 */
using MeldeVex.Client.Assets.Scripts.Components.Store;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Common;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel.Buttons
{
    public class WorldTourMenuPanelStoreButtonViewController : WorldTourMenuPanelButtonViewController,
                                                               IDomainEventHandler<StoreUpdatedEvent>,
                                                               IDomainEventHandler<StarterPackPopUpDismissedEvent>
    {
        private bool ShouldShowBanner
        {
            // Evaluated on every read, so the banner reflects the store at the moment BannerText
            // is read.
            get { return Singleton<StoreManager>.Instance.IsThereLimitedTimeOfferOrSale(); }
        }

        #region WorldTourMenuPanelButtonViewController implementation

        public override string FeatureName
        {
            get { return "STORE"; }
        }

        public override int FeatureLevelGate
        {
            get { return 0; }
        }

        public override string ButtonIconSpriteName
        {
            get { return "tab_icon_store"; }
        }

        public override int BadgeCount
        {
            get { return 0; }
        }

        public override string BannerText
        {
            // Null rather than the base text when no offer or sale is running.
            get { return ShouldShowBanner ? base.BannerText : null;}
        }

        public override void GoToFeature()
        {
            Singleton<UIService>.Instance.OpenStore(StoreEnterInfo.StoreEnterContext.HomeScreen, StoreSettings.StoreTabCategory.Diamonds);
        }
        #endregion

        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();

	        var view = GetView<WorldTourMenuPanelStoreButtonView>();
            // Read only at load; a later change to this setting does not affect the glow until the
            // view loads again.
            view.IsGlowEnabled = GameConfigurations.WorldTourButtonsPanel.IsStoreButtonGlowEnabled;
        }
        
        #region IDomainEventHandler<StoreUpdatedEvent>, IDomainEventHandler<StarterPackPopUpDismissedEvent> implementation
        /// <summary>
        /// Both events lead to the same refresh, since either can change whether an offer or sale
        /// banner applies.
        /// </summary>
        public void Handle( StarterPackPopUpDismissedEvent evt )
        {
            UpdateViewState();
        }

        public void Handle( StoreUpdatedEvent evt )
        {
            UpdateViewState();
        }
        #endregion
    }
}
