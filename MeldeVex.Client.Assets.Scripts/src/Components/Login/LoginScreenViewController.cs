/*
 * Hosts the login screen and relays the end of a login to the callback passed to Init. When its
 * view loads, it creates a child login controller under the view's Facebook login anchor and
 * registers itself as a panel at the login depth. Init must run before the view loads, because
 * ShowGoogleLoginButton is copied into the child only when the child is created. LoginFinished is
 * read only when the child reports completion. While the view is shown, its back button opens a
 * quit-game prompt; the handler is removed on disappear so repeated show cycles do not stack
 * subscriptions.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Common;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Common.Constants;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.GameCenter;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Common.Models.Profiles;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.Login
{
    public class LoginScreenViewController : ViewController
    {
        #region Init

        /// <summary>
        /// Stores the completion callback and the Google button flag, which the child controller
        /// reads when ViewDidLoad creates it.
        /// </summary>
        public void Init(Action loginFinished, bool showGoogleLoginButton)
        {
            LoginFinished = loginFinished;
            ShowGoogleLoginButton = showGoogleLoginButton;
        }
        #endregion Init

        private bool ShowGoogleLoginButton { get; set; }

        private Action LoginFinished { get; set; }

        #region ViewController

        protected override void ViewDidLoad()
        {
            CreateFacebookViewController();

            AddViewControllerPanel(UISettings.BaseDepths.LoginViewDepth, true);
            // The panel and BaseDepth use the same login depth constant, so both stay on one
            // layer.
            BaseDepth = UISettings.BaseDepths.LoginViewDepth;
        }

        protected override void ViewDidAppear()
        {
            WoFDebug.Log("LoginScreenViewController did appear");
            GetView<LoginScreenView>().BackButtonPressed += BackButtonPressedHandler;
        }

        protected override void ViewDidDisappear()
        {
            WoFDebug.Log("LoginScreenViewController did disappear");
            GetView<LoginScreenView>().BackButtonPressed -= BackButtonPressedHandler;
        }

        #endregion ViewController

        #region Login View Controller
        private void CreateFacebookViewController()
        {
            WoFDebug.Log("Create FacebookLoginViewController");
            var child = this.InstantiateChildUiViewController<FacebookLoginViewController>(GetView<LoginScreenView>().FacebookLoginTransform, true);
            child.ShowGoogleLoginButton = ShowGoogleLoginButton;
            // The child's completion goes through LoginFinishedHandler instead of straight to the
            // stored Action, because the child raises an EventHandler-style event and the stored
            // callback takes no arguments.
            child.LoginFinished += LoginFinishedHandler;
        }

        private void CreateDeviceLoginViewController()
        {
            WoFDebug.Log("Create DeviceLoginViewController");
            var child = this.InstantiateChildUiViewController<DeviceLoginViewController>(GetView<LoginScreenView>().DeviceLoginTransform, true);
            child.LoginFinished += LoginFinishedHandler;
        }
        #endregion Login View Controller

        #region Event Handling
        private void BackButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            WoFDebug.Log("Back button pressed handler");
            // On the login screen there is nothing to go back to, so the back button offers to
            // quit the game instead.
            UIService.Instance.PromptQuitGame();
        }

        #endregion Event Handling

        #region Login
        private void LoginFinishedHandler(object sender, EventArgs e)
        {
            WoFDebug.Log("Login finished handler");
            CoEx.SafeCall(LoginFinished);
        }

        #endregion Login

    }

}
