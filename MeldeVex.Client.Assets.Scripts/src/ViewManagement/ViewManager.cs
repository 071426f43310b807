using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.ScreenTransitions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.ViewManagement
{
    /// <summary>
    /// Holds the root view controllers (the screens and popups that are not children of another
    /// controller): adding one loads its view and, when it is visible by default, runs its appear
    /// lifecycle; removing one runs its disappear lifecycle and disposes it. Transitions cover the
    /// screen with the screen transition view while the views behind it change.
    /// </summary>
    public class ViewManager : Singleton<ViewManager>
    {
        private class PendingRemoval
        {
            public ViewController ViewController;
            public Action OnDisappeared;
        }

        [Obsolete("Use instance property to access singleton", true)]
        public ViewManager()
        {
            ViewControllers = new List<ViewController>();
            PostTransitionRemovals = new List<PendingRemoval>();
        }

        private List<ViewController> ViewControllers { get; set; }
        private List<PendingRemoval> PostTransitionRemovals { get; set; }
        private int TransitionsRunning { get; set; }

        /// <summary>
        /// onComplete runs once the controller has appeared; for one that is hidden by default it
        /// runs once its view has loaded, and SetViewIsVisible(true, …) shows it later.
        /// </summary>
        public void AddViewController(ViewController viewController, Action onComplete = null, Transform viewParentNode = null, bool loadAsync = false)
        {
            WoFDebug.Assert(!ViewControllers.Contains(viewController), "Tried to add a view controller twice");
            ViewControllers.Add(viewController);

            if (viewParentNode != null)
            {
                viewController.ResetTransformToNewParent(viewParentNode);
            }

            viewController.LoadViewInternal(loadAsync, () =>
            {
                if (viewController.DefaultViewVisibility)
                {
                    viewController.StartLifecycle(animated: true, onDidAppear: onComplete);
                }
                else
                {
                    onComplete.SafeCall();
                }
            });
        }

        /// <summary>
        /// The controller plays its outro, disappears, then onDidDisappear runs and it is disposed.
        /// </summary>
        public void RemoveViewController(ViewController viewController, Action onDidDisappear = null)
        {
            ViewControllers.Remove(viewController);
            PostTransitionRemovals.RemoveAll(removal => removal.ViewController == viewController);

            viewController.EndLifecycle(() =>
            {
                onDidDisappear.SafeCall();
                viewController.Dispose();
            });
        }

        /// <summary>
        /// Removes the controller once the running transition has ended, or the next one if none
        /// runs, so it stays on screen under the transition.
        /// </summary>
        public void RemoveViewControllerPostTransition(ViewController viewController, Action onDisappeared = null)
        {
            PostTransitionRemovals.Add(new PendingRemoval { ViewController = viewController, OnDisappeared = onDisappeared });
        }

        /// <summary>
        /// Covers the screen; at the midpoint raises ViewTransitionHitMidpointEvent and runs
        /// onTransitionMiddle, then uncovers it and runs onComplete. The category names why the
        /// transition plays; every category uses the screen transition view here.
        /// </summary>
        public void ManualTransition(Action onTransitionMiddle = null, Action onComplete = null, ViewTransitionCategory transitionCategory = ViewTransitionCategory.Default)
        {
            TransitionsRunning++;

            var transitionViewController = ViewControllerExtensions.InstantiateUiViewController<ScreenTransitionViewController>(null, false);
            transitionViewController.EnableTip = false;
            AddViewController(transitionViewController);
            transitionViewController.EnforceReadability = false;

            transitionViewController.SetViewIsVisible(true, true, () =>
            {
                DomainEvents.Raise(new ViewTransitionHitMidpointEvent());
                onTransitionMiddle.SafeCall();

                RemoveViewController(transitionViewController, () =>
                {
                    TransitionsRunning--;
                    if (TransitionsRunning == 0)
                    {
                        RemovePostTransitionViewControllers();
                    }
                    onComplete.SafeCall();
                });
            });
        }

        /// <summary>
        /// A transition that adds the controller under cover; onVisible runs when the controller
        /// has appeared and the transition has ended. With no controller it is a plain transition.
        /// </summary>
        public void TransitionToViewController(ViewController viewController = null, Action onVisible = null, Action onMidPoint = null)
        {
            var callbackCollector = new CoEx.CallbackCollector();
            Action viewControllerAppeared = viewController != null ? callbackCollector.AddCallback() : null;
            Action transitionEnded = callbackCollector.AddCallback();

            ManualTransition(() =>
            {
                if (viewController != null)
                {
                    AddViewController(viewController, viewControllerAppeared);
                }
                onMidPoint.SafeCall();
            }, transitionEnded);

            callbackCollector.SetReady(() =>
            {
                if (viewController != null) viewController.ViewTransitionInDidFinishInternal();
                onVisible.SafeCall();
            });
        }

        private void RemovePostTransitionViewControllers()
        {
            var removals = new List<PendingRemoval>(PostTransitionRemovals);
            PostTransitionRemovals.Clear();
            foreach (PendingRemoval removal in removals)
            {
                RemoveViewController(removal.ViewController, removal.OnDisappeared);
            }
        }
    }
}
