/*
 * Removes its own controller from the ViewManager once the view reports its animations are done.
 * It listens only between ViewDidAppear and ViewWillDisappear.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.TossUpCountDown
{
    using System;

    using MeldeVex.Client.Assets.Scripts.ViewManagement;
    using TorneVik.Common;

    public class TossUpCountDownViewController : ViewController
    {
        protected override void ViewDidAppear()
        {
            var view = this.GetView<TossUpCountDownView>();
            view.AnimationsComplete += this.AnimationsCompleteHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = this.GetView<TossUpCountDownView>();
            view.AnimationsComplete -= this.AnimationsCompleteHandler;
        }

        private void AnimationsCompleteHandler(object sender, EventArgs args)
        {
            Singleton<ViewManager>.Instance.RemoveViewController(this);
        }
    }
}
