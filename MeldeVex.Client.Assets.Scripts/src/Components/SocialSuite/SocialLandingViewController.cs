/*
 * Controller for the social landing screen. It creates the help button once the view loads.
 * AddButton can be called before that, because each button is created inside ExecuteWhenLoaded as
 * a child of the view's button table. While the view is on screen, a back press raises
 * PopViewController with empty args, which is how an owning stack learns that this screen wants to
 * pop.
 */
using System;

using MeldeVex.Client.Assets.Scripts.Components.Help;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite.SocialLandingButtonContent;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    public class SocialLandingViewController : ViewController, IStackViewController
    {
        #region IStackViewController

        public event EventHandler<PopViewControllerEventArgs> PopViewController;

        #endregion
        #region Properties

        public override NavigationContentType NavigationContentType { get { return NavigationContentType.ClaimControl; } }

        #endregion

        #region Header

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            // The landing screen requests a collapsed header.
            return new NavigationHeaderStateRequest(HeaderConfig.Collapsed(), false);
        }

        #endregion
        #region Methods

        /// <summary>
        /// Safe to call right after the controller is pushed, as SocialLandingManager's constructor
        /// does: ExecuteWhenLoaded runs the creation once the view exists. onComplete receives the
        /// new button controller; the chat button uses this to update its unread badge.
        /// </summary>
        public void AddButton(
            string buttonLabel,
            Action onTapped,
            AbstractButtonContentViewController buttonContentVC = null,
            Action<SocialLandingButtonViewController> onComplete = null)
        {
            ExecuteWhenLoaded(() =>
                {
                    var view = GetView<SocialLandingView>();
                    SocialLandingButtonViewController socialLandingButtonVC =
                        this.InstantiateChildUiViewController<SocialLandingButtonViewController>(view.ButtonViewParent);
                    socialLandingButtonVC.Init(buttonLabel, onTapped, buttonContentVC);
                    CoEx.SafeCall(onComplete, socialLandingButtonVC);
                });
        }

            protected override void ViewDidLoad()
        {
            SocialLandingView socialLandingView = GetView<SocialLandingView>();
            
            var widget = socialLandingView.HelpButtonSpawnContainer;
            // The help button is parented under the container widget and is also given the widget.
            // HelpShiftSettings.SocialLandingId selects its content.
            this.InstantiateChildUiViewController<HelpButtonViewController>(widget.transform).Setup(HelpShiftSettings.SocialLandingId, widget);
        }

        protected override void ViewDidAppear()
        {
            SocialLandingView view = GetView<SocialLandingView>();
            // Subscribing here and unsubscribing in ViewWillDisappear means back presses are
            // handled only while visible, and repeated appearances do not stack duplicate
            // handlers.
            view.BackButtonPressed += BackButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            SocialLandingView view = GetView<SocialLandingView>();
            view.BackButtonPressed -= BackButtonPressedHandler;
        }

        #endregion
        #region Private Methods

        private void BackButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            // If nothing subscribes to PopViewController, a back press does nothing.
            PopViewController.InvokeIfNotNull(this, new PopViewControllerEventArgs(null));
        }

        #endregion
    }
}
