using System;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.ScreenTransitions
{
    /// <summary>
    /// Controller for the transition overlay; it fills in the tip, starts the reading timer and
    /// adds the loading spinner.
    /// </summary>
    public class ScreenTransitionViewController : ViewController
    {

        public bool EnforceReadability
        {
            set { GetView<ScreenTransitionView>().EnforceReadability = value; }
        }

        /// <summary>
        /// Must be set before the view loads, since ViewDidLoad reads it only once.
        /// </summary>
        public bool EnableTip { get; set; }

        protected override void ViewDidLoad()
        {
            // pass the base depth into the panel to make it behind the "CommonInterstitialView"
            AddViewControllerPanel(BasePanelDepth = 8000, true);

            var view = GetView<ScreenTransitionView>();
            // The tip is the header text followed by one random tip in double quotes.
            view.TutorialTip = string.Format("{0}\"{1}\"", LoadingTips.TipsOfTheDay, TutorialTip.RandomTutorialTip);
            // The tip is hidden during the pre-show tutorial even if it is enabled.
            view.TutorialTipVisible = !Singleton<TutorialService>.Instance.InPreShow && EnableTip;
        }

        protected override void ViewWillAppear()
        {
            // Called before OpenTime is set, so the reading minimum counts from this point.
            base.ViewWillAppear();
            var view = GetView<ScreenTransitionView>();
            // set the open time for readability enforcement
            view.OpenTime = DateTime.UtcNow;
            // hide the activity indicator, because we're in transition
            Singleton<UIService>.Instance.HideActivityIndicator();
        }

        protected override void ViewDidAppear()
        {
            // grab the loading parent from the view
            ScreenTransitionView view = GetView<ScreenTransitionView>();
            // Without a loading parent in the view, no spinner is shown.
            if (view.LoadingParent != null) LoadingWheelViewController.ShowLoadingAnimation(this, view.LoadingParent);
        }

    }
}
