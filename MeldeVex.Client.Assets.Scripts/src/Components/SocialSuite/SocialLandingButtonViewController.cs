/*
 * Configures a SocialLandingButtonView and relays its clicks to the Action given to Init. Init
 * stores that Action at once but defers all view work until the view has loaded. If a content
 * controller is given, the button shows its starting badge value without animation, subscribes to
 * its badge update requests, and attaches it under the view's content parent. Click forwarding is
 * active only between ViewDidAppear and ViewWillDisappear.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    using System;

    using MeldeVex.Client.Assets.Scripts.Components.SocialSuite.SocialLandingButtonContent;
    using MeldeVex.Client.Assets.Scripts.Utilities;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;

    public class SocialLandingButtonViewController : ViewController
    {
        /// <summary>
        /// Null until Init sets it; SafeCall is used when invoking it.
        /// </summary>
        private Action ButtonPressed { get; set; }

        protected override void ViewDidAppear()
        {
            var buttonView = this.GetView<SocialLandingButtonView>();
            buttonView.ButtonPressed += ButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var buttonView = this.GetView<SocialLandingButtonView>();
            buttonView.ButtonPressed -= ButtonPressedHandler;
        }

        private void ButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            ButtonPressed.SafeCall();
        }

        public void Init(string buttonName, Action buttonPressed, AbstractButtonContentViewController buttonContentVC = null)
        {
            this.ButtonPressed = buttonPressed;

            this.ExecuteWhenLoaded(() =>
                {
                    var buttonView = this.GetView<SocialLandingButtonView>();

                    buttonView.FeatureButtonLabel = buttonName;

                    if (buttonContentVC != null)
                    {
                        // The initial badge is set without animation before subscribing, so later
                        // changes come only through update requests.
                        buttonView.UpdateNotificationBadge(buttonContentVC.NotificationBadgeValue, false);
                        buttonContentVC.NotificationBadgeUpdateRequested += this.ContentBadgeUpdateRequestedHandler;

                        this.AddChild(buttonContentVC, buttonView.CustomContentParent.transform);
                        buttonContentVC.DeferRemovalUntilParentDidDisappear = true;
                        // Content is layered starting at the parent widget's depth.
                        buttonContentVC.BaseDepth = buttonView.CustomContentParent.depth;
                    }
                });
        }

        private void ContentBadgeUpdateRequestedHandler(object sender, SocialLandingButtonContent.NotificationBadgeUpdateRequestEventArgs args)
        {
            // Passes the requested value and its Animated flag through to the view's badge.
            this.UpdateNotificationBadge(args.Value, args.Animated);
        }

        public void UpdateNotificationBadge(int value, bool playAnimation = true)
        {
            this.GetView<SocialLandingButtonView>().UpdateNotificationBadge(value, playAnimation);
        }
    }
}
