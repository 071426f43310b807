/*
 * Keeps a stack of view controllers that are shown and removed through the ViewManager singleton,
 * with the top entry being the controller most recently pushed. Pushing subscribes the manager to
 * the controller's PopViewController event so the controller can ask to be popped itself, and
 * popping removes that subscription before removing the view, either at once or after a
 * transition. Derived classes hook in through CleanUpInternal, StackWillBeEmptied and
 * StackWasEmptied; the last two decide what happens when the bottom controller asks to go. CleanUp
 * runs the derived hook before popping everything.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Managers
{
    public abstract partial class StackManager
    {
        /// <summary>
        /// Controllers pushed through PushViewController carry a subscription to their pop request,
        /// which PopViewController removes again.
        /// </summary>
        protected readonly Stack<ViewController> ViewControllers;

        protected StackManager()
        {
            ViewControllers = new Stack<ViewController>();
        }

        /// <summary>
        /// Returns null instead of calling Stack.Peek on an empty stack, which would throw.
        /// </summary>
        public ViewController Peek { get { return ViewControllers == null || ViewControllers.Count == 0 ? null : ViewControllers.Peek(); } }

        public void CleanUp()
        {
            CleanUpInternal();
            // Derived cleanup runs first, so it still sees the full stack; passing null means no
            // callback runs when the removals finish.
            PopAll(null);
        }

        protected virtual void CleanUpInternal()
        {
            // override in derived classes
        }

        protected T PushViewController<T>(bool addToViewManager = true, bool bigTransition = false, Action onMidPoint = null) where T : ViewController, IStackViewController
        {
            // Creates the controller, then uses the overload below to register it and show it.
            var viewController = ViewControllerExtensions.InstantiateUiViewController<T>();
            return PushViewController(viewController, addToViewManager, bigTransition, onMidPoint);
        }

        protected T PushViewController<T>(T viewController, bool addToViewManager = true, bool bigTransition = false, Action onMidPoint = null) where T : ViewController, IStackViewController
        {
            // The subscription is made before the push, so the controller can ask for its own pop
            // through PopViewControllerHandler.
            viewController.PopViewController += PopViewControllerHandler;

            ViewControllers.Push(viewController);

            // With addToViewManager, bigTransition chooses between a full transition that calls
            // onMidPoint partway through and a plain add. Without it, the controller is only
            // tracked on the stack, bigTransition only starts a manual transition, and onMidPoint
            // is not used.
            if (addToViewManager)
            {
                if (bigTransition)
                {
                    ViewManager.Instance.TransitionToViewController(viewController, () => WoFDebug.Log(viewController), onMidPoint);
                }
                else
                {
                    ViewManager.Instance.AddViewController(viewController);
                }
            }
            else
            {
                if (bigTransition)
                {
                    ViewManager.Instance.ManualTransition();
                }
            }
            StackStateChangeOccurred();

            return viewController;
        }

		/// <summary>
		/// ViewManager receives onComplete and runs it when the removal finishes; on an empty stack
		/// onComplete runs at once and null is returned.
		/// </summary>
		public ViewController PopViewController(Action onComplete, bool bigTransition = false)
        {
            if (ViewControllers.Count > 0)
            {
                var controller = ViewControllers.Pop();
                // The cast reaches the event so the subscription added in PushViewController can
                // be undone.
                WoFDebug.Assert(controller is IStackViewController, "Somehow a ViewController was forced onto the stack that didn't implement IStackViewController!");
				(controller as IStackViewController).PopViewController -= PopViewControllerHandler;

                // With bigTransition the view is removed after the current transition instead of
                // at once.
                if (bigTransition)
                {
					ViewManager.Instance.RemoveViewControllerPostTransition(controller, onComplete);
                }
                else
                {
                    ViewManager.Instance.RemoveViewController(controller, onComplete);
                }
                StackStateChangeOccurred();
                return controller;
            }
            else
            {
                onComplete.SafeCall();
                return null;
            }
        }

        /// <summary>
        /// Pops every controller, top first, and runs onComplete once all their removals have
        /// finished (at once on an empty stack).
        /// </summary>
        public void PopAll(Action onComplete = null)
        {
            // Each pop gets its own callback from the collector, and SetReady is called only after
            // all pops, so the collector has the full count before it can fire.
            var collector = new CallbackCollector();
            while (ViewControllers.Count > 0)
            {
                PopViewController(collector.AddCallback());
            }
            collector.SetReady(() => onComplete.SafeCall());
        }

        public void SetTopViewIsVisible(bool visible, bool animated)
        {
            // Does nothing on an empty stack.
            if (ViewControllers.Count == 0)
            {
                return;
            }
            ViewControllers.Peek().SetViewIsVisible(visible, animated);
        }

        /// <summary>
        /// Handles a stacked controller's own pop request; the sender is expected to be the top
        /// entry. For the last entry, StackWillBeEmptied decides: if it returns false, nothing is
        /// popped and args.OnPopComplete never runs. Otherwise StackWasEmptied runs after
        /// OnPopComplete, once the removal has finished.
        /// </summary>
        private void PopViewControllerHandler(object sender, PopViewControllerEventArgs args)
        {
            ViewController controller = sender as ViewController;
            WoFDebug.Assert(controller != null, "Something other than a ViewController is requesting a Pop on StackManager: " + controller.GetType().Name);
            WoFDebug.Assert(controller == ViewControllers.Peek(), string.Format("ViewController {0} is requesting to be Popped but {1} is at top of the stack!", controller.GetType().Name, ViewControllers.Peek().GetType().Name));
            if (ViewControllers.Count == 1)
            {
                if (StackWillBeEmptied())
                {
					PopViewController(() =>
                        {
                            args.OnPopComplete.SafeCall();
                            StackWasEmptied();
                        }, args.WillDoBigTransition);
                }
            }
            else
            {
                PopViewController(() =>
                    {
                        args.OnPopComplete.SafeCall();
                    }, args.WillDoBigTransition);
            }
        }

        /// <summary>
        /// By default the bottom controller may be popped; returning false from an override keeps
        /// it on the stack.
        /// </summary>
        protected virtual bool StackWillBeEmptied()
        {
            return true;
        }

        /// <summary>
        /// Runs after the last controller's removal has finished and its OnPopComplete has run.
        /// </summary>
        protected virtual void StackWasEmptied()
        {
            // nothing in the base case
        }

        private void StackStateChangeOccurred()
        {
        }
    }
}
