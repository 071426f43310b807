/*
 * Presents the activity indicator on its own panel with a loading wheel, and sets its message and
 * input blocking when shown.
 */
using MeldeVex.Client.Assets.Scripts.Components.ScreenTransitions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Components.ActivityIndicator;

namespace MeldeVex.Client.Assets.Scripts.Contexts.ActivityIndicator
{
    public class ActivityIndicatorViewController : ViewController
    {
        /// <summary>
        /// Read only in ViewDidLoad, so it has to be set before the view loads to affect the intro.
        /// </summary>
        private bool _showImmediately;

        public bool ShowImmediately
        {
            private get
            {
                return this._showImmediately;
            }
            set
            {
                this._showImmediately = value;
            }
        }

        protected override void ViewDidLoad()
        {
            var activityIndicatorView = this.GetView<ActivityIndicatorView>();
            // The panel must exist before Init, which reparents the view under ControllerPanel.
            this.AddViewControllerPanel(Constants.UISettings.BaseDepths.ActivityIndicatorDepth, true);
            activityIndicatorView.Init(this.ControllerPanel, this.ShowImmediately);
            // The loading wheel is placed under the view's loading parent.
            LoadingWheelViewController.ShowLoadingAnimation(this, activityIndicatorView.LoadingParent);
        }

        /// <summary>
        /// Show an activity indicator with the given string as the description
        /// </summary>
        /// <param name="message">A description of the activity</param>
        /// <param name="blockUserInput">whether to block user input or not</param>
        public void Show(string message, bool blockUserInput)
        {
            var activityIndicatorView = this.GetView<ActivityIndicatorView>();
            // The view's setter turns escaped line breaks in the message into real ones.
            activityIndicatorView.Message = message;
            activityIndicatorView.BlockInput(blockUserInput);
            this.SetViewIsVisible(true, true);
        }
    }
}
