/*
 * Turns quick-spin button presses into a simulated swipe of the wheel. The controller listens to
 * the view's QuickSpinButtonPressed only while the view is visible. Each press builds a
 * WheelSwipeInfo from the wheel's current angle with a fixed force and speed, then raises it
 * through WheelFakeSwiped. Init must supply the WheelViewController before any press, because the
 * handler reads its WheelAngle.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;


namespace MeldeVex.Client.Assets.Scripts.Components.Wheel
{
    public class WheelUIViewController : ViewController
    {
        private WheelViewController WheelVC { get; set; }

        internal event EventHandler<WheelSwipeEventArgs> WheelFakeSwiped;

        #region Public Methods

        public void Init(WheelViewController wheelVC)
        {
            WheelVC = wheelVC;
        }

        #endregion

        #region ViewController Overrides

        protected override void ViewDidLoad()
        {
            GetView<WheelUIView>().Init();
        }

        /// <summary>
        /// Subscribes here and unsubscribes in ViewWillDisappear as a pair. Presses are then only
        /// handled while visible, and repeated appearances do not stack duplicate handlers.
        /// </summary>
        protected override void ViewDidAppear()
        {
            var wheelUIView = GetView<WheelUIView>();
            wheelUIView.QuickSpinButtonPressed += QuickSpinRequested;
        }

        protected override void ViewWillDisappear()
        {
            var wheelUIView = GetView<WheelUIView>();
            wheelUIView.QuickSpinButtonPressed -= QuickSpinRequested;
        }

        #endregion

        private void QuickSpinRequested(object sender, EventArgs args)
        {
            // The force and speed are fixed, so every quick spin starts from the same settings;
            // only the starting angle varies.
            const float swipeForce = 300.0f;
            const WheelSpin.SpinSpeedType spinSpeed = WheelSpin.SpinSpeedType.Medium;
            var swipeInfo = new WheelSwipeInfo(WheelVC.WheelAngle, swipeForce, spinSpeed, true);

            WheelFakeSwiped.InvokeIfNotNull(this, new WheelSwipeEventArgs(swipeInfo));
        }
    }

    /// <summary>
    /// Carries one WheelSwipeInfo to WheelFakeSwiped subscribers; its private setter means it is
    /// only set in the constructor.
    /// </summary>
    public class WheelSwipeEventArgs : EventArgs
    {
        public WheelSwipeEventArgs(WheelSwipeInfo swipeInfo)
        {
            WheelSwipeInfo = swipeInfo;
        }

        public WheelSwipeInfo WheelSwipeInfo { get; private set; }
    }
}
