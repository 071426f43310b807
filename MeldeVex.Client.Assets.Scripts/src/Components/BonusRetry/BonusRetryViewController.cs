/*
 * Runs the bonus-retry popup. Init supplies the cost and a result callback, and the view shows the
 * offer text. The callback receives true after a successful purchase or false on cancel. A failed
 * or declined purchase calls nothing and leaves the popup open.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.BonusRetry {
    public class BonusRetryViewController : ViewController {
        private Cost _purchaseCost;

        /// <summary>
        /// Init may run before the view exists, so the setter only pushes the cost to a loaded
        /// view, and ViewDidLoad applies the stored cost afterwards.
        /// </summary>
        private Cost PurchaseCost {
            get {
                return _purchaseCost;
            }

            set {
                _purchaseCost = value;

                if( GetView<BonusRetryView>() != null ) {
                    GetView<BonusRetryView>().PurchaseCost = value;
                }
            }
        }

        public override NavigationContentType NavigationContentType {
            get {
                return NavigationContentType.ClaimControl;
            }
        }

        private Action<bool> ResultCallback {
            get;
            set;
        }

        public override NavigationHeaderStateRequest GetHeaderStateRequest() {
            HeaderConfig config = HeaderConfig.OnlyDiamonds();
            return new NavigationHeaderStateRequest( config, animateTransition: true );
        }

        protected override void ViewDidLoad() {
            // Places the popup on its own panel at the retry purchase-popup depth.
            AddViewControllerPanel( UISettings.BaseDepths.PurchasePopupDepths.BonusRetryPanelDepth, true );

            BonusRetryView view = GetView<BonusRetryView>();

            // The prompt depends on whether a retry allows a new letter. Otherwise it offers extra
            // time: for example, 10 configured seconds give "Get another 10 seconds and try
            // again?"
            view.Text = GameConfigurations.BonusRound.RetryAllowsLetterSelect ? "Guess another letter and try again?" : string.Format( "Get another {0} seconds and try again?", GameConfigurations.TimePerBonusRoundSolve );

            if( PurchaseCost != null ) {
                view.PurchaseCost = PurchaseCost;
            }
        }

        /// <summary>
        /// Handlers are attached here and detached in ViewWillDisappear, so presses are handled
        /// only between the two calls.
        /// </summary>
        protected override void ViewDidAppear() {
            BonusRetryView view = GetView<BonusRetryView>();
            view.PurchaseButtonPressed += PurchaseButtonPressedHandler;
            view.CancelButtonPressed += CancelButtonPressedHandler;
        }

        protected override void ViewWillDisappear() {
            BonusRetryView view = GetView<BonusRetryView>();
            view.PurchaseButtonPressed -= PurchaseButtonPressedHandler;
            view.CancelButtonPressed -= CancelButtonPressedHandler;
        }

        public void Init( Cost cost, Action<bool> resultAction ) {
            PurchaseCost = cost;
            ResultCallback = resultAction;
        }

        /// <summary>
        /// Only a true purchase response reports success. A false response leaves the result
        /// callback uncalled.
        /// </summary>
        private void PurchaseButtonPressedHandler( object sender, EventArgs e ) {
            TorneVik.Common.Singleton<UIService>.Instance.AttemptPurchase( PurchaseCost, ( response ) => {
                if( response ) {
                    ResultCallback.SafeCall( true );
                }
            } );
        }

        private void CancelButtonPressedHandler( object sender, EventArgs e ) {
            ResultCallback.SafeCall( false );
        }
    }
}
