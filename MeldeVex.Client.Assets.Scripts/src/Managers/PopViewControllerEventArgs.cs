/*
 * Carries what a view controller pop needs: a callback to run once the pop completes and a flag
 * telling whether a big transition will be used.
 */
using System;

namespace MeldeVex.Client.Assets.Scripts.Managers
{
    public class PopViewControllerEventArgs : EventArgs
    {
        //---------------------------------------------------------------------

        public PopViewControllerEventArgs(Action onPopComplete, bool bigTransition = false)
        {
            OnPopComplete = onPopComplete;
            WillDoBigTransition = bigTransition;
        }

        //---------------------------------------------------------------------

        public Action OnPopComplete { get; private set; }
        /// <summary>
        /// Defaults to false when the constructor's second argument is omitted.
        /// </summary>
        public bool WillDoBigTransition { get; private set; }

        //---------------------------------------------------------------------
    }
}
