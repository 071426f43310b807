/*
 * Records, for analytics, the context in which a login was started. FacebookConnectContext should
 * be set before login begins. The handler copies it into AnalyticsService when LoginStarted fires,
 * and the controller subscribes to that event only while the view is shown.
 */
using System;
using static MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.ConnectionInfo;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Login
{
    public class FacebookLoginViewController : LoginViewController
    {
        /// <summary>
        /// Read at the moment login starts, so it must be assigned before then. If it was never
        /// set, the default is what gets logged.
        /// </summary>
        public FacebookConnectContext FacebookConnectContext { get; set; }
        public bool ShowGoogleLoginButton { get; set; }

        protected override void ViewDidLoad()
        {
            FacebookLoginViewBase view = this.GetView<FacebookLoginViewBase>();
        }
        
        // View will appear
        protected override void ViewWillAppear()
        {
            // Paired with the unsubscribe in ViewDidDisappear, so each appearance adds the handler
            // once.
            this.LoginStarted += this.FacebookLoginStartedHandler;
        }
        
        // View did disappear
        protected override void ViewDidDisappear()
        {
            this.LoginStarted -= this.FacebookLoginStartedHandler;
        }

        // Set Position of facebook login VC
        public void SetAnchor(Transform container)
        {
            FacebookLoginViewBase view = this.GetView<FacebookLoginViewBase>();
            // Forwards the container to the view's SetAnchor.
            view.SetAnchor(container);
        }

        // Facebook login started event handler - log the context of the facebook login
        public void FacebookLoginStartedHandler(object sender, System.EventArgs args)
        {
            // Overwrites the previously stored context on every login start.
            Singleton<AnalyticsService>.Instance.LastFacebookConnectContext = this.FacebookConnectContext;
        }
    }
}
