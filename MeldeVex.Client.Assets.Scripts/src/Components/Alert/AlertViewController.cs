/*
 * Hosts one AlertView on a panel at the alert base depth and turns its answer into the model's
 * callbacks. SetAlertModel needs the view loaded; it passes the model on and raises the panel by
 * DepthDelta. While the view is shown, each answer is stored and the model's AlertDissmissed is
 * raised. Callback runs with the stored response only at unload.
 */
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.Alert {
    public class AlertViewController : ViewController {
        private const int DepthDeltaMod = 10;

        public AlertModel AlertModel { get; private set; }
        public IAlertResponse Response { get; private set; }

        protected override void ViewDidLoad() {
            AddViewControllerPanel( UISettings.BaseDepths.AlertPanelDepth, true );
        }

        protected override void ViewDidAppear() {
            GetView<AlertView>().AlertResponded += AlertResponseHandler;
        }

        protected override void ViewWillDisappear() {
            GetView<AlertView>().AlertResponded -= AlertResponseHandler;
        }

        public void SetAlertModel(AlertModel model) {
            AlertView view = GetView<AlertView>();

            AlertModel = model;
            view.SetAlertModel( model );
            view.name = string.Format( model.TitleText );
            // DepthDelta 3 gives AlertPanelDepth + 30, and the view's BasePanelDepth is kept equal
            // to the panel depth.
            int depth = UISettings.BaseDepths.AlertPanelDepth + (model.DepthDelta * DepthDeltaMod);
            ControllerPanel.depth = depth;
            view.BasePanelDepth = depth;
        }

        protected virtual void AlertResponseHandler(object sender, AlertResponseArgs args) {
            DismissAndCallback( args.Response );
        }

        private void DismissAndCallback(IAlertResponse alertResponse) {
            Response = alertResponse;
            AlertModel.AlertDissmissed.InvokeIfNotNull( this );
        }

        protected override void ViewDidUnload() {
            AlertModel.Callback.SafeCall( Response );
        }

        /// <summary>
        /// Dismisses without a click; input values are refreshed, but ButtonTypePressed keeps
        /// whatever it already held.
        /// </summary>
        public virtual void ForceAlertDismissal() {
            DismissAndCallback( GetView<AlertView>().GetAlertResponse() );
        }
    }
}
