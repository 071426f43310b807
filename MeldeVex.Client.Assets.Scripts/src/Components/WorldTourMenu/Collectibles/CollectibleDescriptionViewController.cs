/*
 * Owns the collectible detail popup. Init stores the collectible and the reveal flag, ViewDidLoad
 * passes them into CollectibleDescriptionView, and the view's back event is forwarded to
 * DismissView. Init must run before the view loads, because ViewDidLoad reads the stored values.
 * The header shows leaderboards disabled, while tickets and diamonds stay enabled.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles {
    public class CollectibleDescriptionViewController : ViewController {
        public override NavigationContentType NavigationContentType {
            get { return NavigationContentType.ClaimControl; }
        }

        public override NavigationHeaderStateRequest GetHeaderStateRequest() {
            HeaderConfig headerConfig = new HeaderConfig(
                                            ButtonConfig.Leaderboards(ButtonState.Disabled),
                                            ButtonConfig.Tickets(ButtonState.Enabled),
                                            ButtonConfig.Diamonds(ButtonState.Enabled)
                                        );
            return new NavigationHeaderStateRequest(headerConfig, false);
        }

        /// <summary>
        /// Set by the owner; SafeCall skips it when it is unset.
        /// </summary>
        internal Action DismissView { get; set; }
        private Collectible Collectible { get; set; }
        private bool IsRevealed { get; set; }

        internal void Init(Collectible collectible, bool revealed) {
            Collectible = collectible;
            IsRevealed = revealed;
        }

        protected override void ViewDidLoad() {
            // Depth 560 matches the BasePanelDepth set in the view.
            AddViewControllerPanel(560, true);

            var view = GetView<CollectibleDescriptionView>();
            view.Init(Collectible, IsRevealed);
        }

        protected override void ViewDidAppear() {
            var view = GetView<CollectibleDescriptionView>();
            // Subscribed on appear and removed on disappear, so back presses are handled only
            // while the popup is shown and repeated appearances do not stack handlers.
            view.BackButtonPressed += BackButtonPressedHandler;
        }

        protected override void ViewWillDisappear() {
            var view = GetView<CollectibleDescriptionView>();
            view.BackButtonPressed -= BackButtonPressedHandler;
        }

        private void BackButtonPressedHandler(object sender, EventArgs args) {
            DismissView.SafeCall();
        }
    }
}
