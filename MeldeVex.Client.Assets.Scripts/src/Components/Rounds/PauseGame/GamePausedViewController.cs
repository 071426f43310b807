/*
 * Controls the pause screen and forwards its button presses to the OnResume and OnLeave actions
 * set by its owner. The view's events are subscribed only while the view is on screen.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.PauseGame
{
    using System;
    using ViewManagement;
    using Utilities;

    public class GamePausedViewController : ViewController
    {
        internal Action OnResume { get; set; }
        internal Action OnLeave { get; set; }
        
        public void Init(bool showLeaveButton)
        {
            // View setup is deferred until the view is loaded, so Init can be called before the
            // view exists.
            ExecuteWhenLoaded(() =>
            {
                var view = GetView<GamePausedView>();
                view.Init(showLeaveButton);
            });
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<GamePausedView>();
            view.ResumeButtonPressed += ResumeButtonPressedHandler;
            view.LeaveButtonPressed += LeaveButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<GamePausedView>();
            // Unsubscribing here matches the subscription in ViewDidAppear, so repeated
            // appearances don't stack handlers.
            view.ResumeButtonPressed -= ResumeButtonPressedHandler;
            view.LeaveButtonPressed -= LeaveButtonPressedHandler;
        }

        private void ResumeButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            CoEx.SafeCall(OnResume);
        }

        private void LeaveButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            CoEx.SafeCall(OnLeave);
        }
    }
}
