/*
 * Loads a View component from a prefab for a Unity MonoBehaviour controller, then drives that view
 * through load, appear, show/hide transitions, disappear and destruction. Loading runs
 * LoadViewInternal, then ViewPrefabLoaded and ViewLoaded. The view comes from a preloaded view, an
 * orphan in PreloadContainer, a preloaded prefab, or an async or sync Resources load under
 * "Views/". Show and hide requests run SetViewIsVisible, then BASE_SetViewIsVisible, then
 * StartLifecycle or PerformVisibilityTransition, which plays intro or outro animations and can put
 * an input-blocker child in place while they run. Parents keep a Children list and pass lifecycle
 * flags and appear/disappear hooks down to it, and AddChild needs the Awake-created collections.
 * Removing a child ends its lifecycle before disposing it, and Dispose destroys children, the view
 * and this GameObject, optionally one frame late.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Background;
using MeldeVex.Client.Assets.Scripts.Components.Preloader;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Attributes;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Components.Transitions;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.ViewManagement
{
    /// <summary>
    /// ViewControllers exists to allow reuse of a self-contained view part (MonoBehavior-based, built in Unity)
    /// along with the code that operates it. Via interface you can control whether it's visible or not, which will
    /// transition it in or out in any way you want. It's really the "pipeline" that glues together all the parts
    /// required to make a visible HUD piece that we need.
    /// 
    /// * Do not use Awake or Start methods on subclasses of ViewController... just use ViewDidLoad
    /// 
    /// Manages:
    /// 
    /// * View lifecycle
    /// * Asynchronous creation
    /// * Loading assets from disk (automatic name generation, of sorts)
    /// * Transitions in and out of visibility, with additional classes to help with Defaults, Dialog, and Claim Control views (i.e. Navigation Control)
    /// * Tying totally self-contained pieces of UI into a greater scene without heavy coupling
    /// 
    ///</summary>
    public abstract class ViewController : MonoBehaviour, IDisposable, INavigationContent
    {
        /// <summary>
        /// Raised only by RequestHeaderState, with this controller as sender and the request
        /// wrapped in NavigationHeaderRequestedArgs.
        /// </summary>
        public event EventHandler<NavigationHeaderRequestedArgs> HeaderStateRequested;
        #region Inits and Main Properties

        /// <summary>
        /// Set only in ViewLoaded and set back to null in Dispose, so it is null before loading
        /// finishes and after disposal; many members test it before use.
        /// </summary>
        protected View View { get; private set; }
        /// <summary>
        /// Filled by AddChild and shrunk by RemoveChild. LifecycleStarted, the appear/disappear
        /// passes and Dispose all walk this list.
        /// </summary>
        protected List<ViewController> Children { get; private set; }
        public UIPanel ControllerPanel { get; protected set; }
        internal Transform ViewParentTransform { get; private set; }
        /// <summary>
        /// Set at the end of ViewWillDisappearInternal. From then on BASE_SetViewIsVisible only
        /// runs the completion callback, so later show or hide requests leave the view as it is.
        /// </summary>
        private bool FlaggedForDisposal { get; set; }
        private bool _lifecycleStarted;
        /// <summary>
        /// The setter pushes the value down the tree. False reaches every child; true reaches only
        /// children with DefaultViewVisibility. Example: setting a parent true with child A
        /// (default visible) and child B (not) starts A and leaves B's flag unchanged.
        /// </summary>
        private bool LifecycleStarted
        {
            get { return _lifecycleStarted; }
            set
            {
                _lifecycleStarted = value;

                foreach (ViewController child in Children)
                {
                    if (!value || (value && child.DefaultViewVisibility))
                    {
                        child.LifecycleStarted = value;
                    }
                }
            }
        }
        /// <summary>
        /// Set true by ViewWillAppearInternal. AddChild compares the parent's and child's copies to
        /// replay a will-appear the late-added child missed.
        /// </summary>
        private bool LifeCycleWillAppearCompleted { get; set; }
        /// <summary>
        /// Set true by ViewDidAppearInternal. ExecuteWhenDidAppear queues actions until it is set,
        /// and AddChild uses it to replay a missed did-appear.
        /// </summary>
        private bool LifecycleDidAppearCompleted { get; set; }
        //When this controller resizes, we may want to resize our children to match us
        public bool ResizeChildren { get; set; }

        public bool IsViewVisible { get { return View.IsVisible; } }
        /// <summary>
        /// Holds the target of an animated transition still in flight, and is null when none is
        /// pending. It is recorded only when the view supports animation skipping.
        /// </summary>
        private bool? _requestedVisibility;
        /// <summary>
        /// SetViewIsVisible reads a non-null value as "an animation is still running" and skips it
        /// to its end before starting the next transition.
        /// </summary>
        private bool? RequestedVisibility { get { return _requestedVisibility; } set { _requestedVisibility = value; } }
        /// <summary>
        /// Guards against creating a second input blocker while one is already active for the
        /// current animation.
        /// </summary>
        private bool IsBlockingInput { get; set; }
        private bool IsAnimating { get; set; }
        /// <summary>
        /// Child controller created for the length of an animated transition when the View asks to
        /// block input. It is removed when the animation's continuation fires.
        /// </summary>
        public InputBlockerViewController InputBlockingVC { get; set; }

        /// <summary>
        /// Children with this set are passed over by the parent's will-disappear pass. In the
        /// parent's ViewDidDisappearInternal they go through RemoveChild instead of getting
        /// ViewDidDisappearInternal directly.
        /// </summary>
        public bool DeferRemovalUntilParentDidDisappear { get; set; }
        //Set true to destroy self one frame after actually calling destroy. Sometimes needed to give UI a chance to update itself.
        public bool DeferPrefabDestructionOneFrame { get; set; }

        /// <summary>
        /// Prefab name looked up under "Views/" in Resources. When null, LoadViewInternal derives
        /// it from the class name through GenerateAutomaticViewName.
        /// </summary>
        public string ViewName { get; set; }
        /// <summary>
        /// Template cloned instead of loading from Resources. LoadViewInternal clears it after one
        /// use.
        /// </summary>
        public GameObject PreloadedViewPrefab { get; set; }
        /// <summary>
        /// An already existing view object, adopted as-is without being cloned.
        /// </summary>
        public GameObject PreloadedView { get; set; }

        //Used for getting View prefabs that have already been preloaded into the scene via PreloadContainer.
        //Increase performance by preloading objects as you load a scene. If a ViewController finds an orphaned version of its view that is also preloaded, it will use it.
        protected virtual bool LookForOrphanViewInScene { get { return false; } }
        /// <summary>
        /// Decides two things for a child: whether it follows its parent's lifecycle, and whether
        /// AddChild shows it right after its view loads.
        /// </summary>
        public bool DefaultViewVisibility { get; set; }

        /// <summary>
        /// Drained by ViewLoaded after the load callback has run.
        /// </summary>
        private Queue<Action> PostLoadActions { get; set; }
        /// <summary>
        /// Drained by ViewDidAppearInternal right after the ViewDidAppear hook.
        /// </summary>
        private Queue<Action> PostAppearActions { get; set; }
        #endregion

        #region Instantiation & Setup (View loading, lifecycle management)
        /// <summary>
        /// The collections must exist before LifecycleStarted is assigned, because its setter walks
        /// Children; here the list is still empty, so nothing propagates.
        /// </summary>
        public void Awake()
        {
            PostLoadActions = new Queue<Action>();
            PostAppearActions = new Queue<Action>();
            Children = new List<ViewController>();
            ResizeChildren = false;

            //Lifecycle stuff
            LifecycleStarted = false;
            LifeCycleWillAppearCompleted = false;
            LifecycleDidAppearCompleted = false;
        }

        /// <summary>
        /// Forwards to the View. Setting it before the view has loaded does nothing.
        /// </summary>
        public int BaseDepth
        {
            get { return View.BaseDepth; }
            set
            {
                if (View != null)
                {
                    View.BaseDepth = value;
                }
            }
        }

        /// <summary>
        /// Forwards to the View in the same way as BaseDepth; a set with no view loaded is ignored.
        /// </summary>
        public int BasePanelDepth
        {
            get { return View.BasePanelDepth; }
            set
            {
                if (View != null)
                {
                    View.BasePanelDepth = value;
                }
            }
        }

        /// <summary>
        /// Is false while no view is loaded. It decides whether SetViewIsVisible and StartLifecycle
        /// track RequestedVisibility.
        /// </summary>
        public virtual bool SupportsTransitionAnimationSkip
        {
            get { return this.View != null && this.View.SupportsAnimationSkip; }
        }

        /// <summary>
        /// Returns null in two cases: when no view is loaded, and when the loaded View is not of
        /// type T.
        /// </summary>
        protected T GetView<T>() where T : View
        {
            if (View == null)
            {
                return null;
            }

            return View as T;
        }

        /// <summary>
        /// Requires a loaded view. It records the new parent in ViewParentTransform and then moves
        /// the view's GameObject under it.
        /// </summary>
        public void ReparentView(Transform newParent)
        {
            WoFDebug.Assert(View != null, "Cannot reparent null View");
            ViewParentTransform = newParent;
            View.gameObject.ReparentTransformPreserveLocal(newParent);
        }

        /// <summary>
        /// Applies the flag to this controller and to every descendant, so the whole subtree
        /// destroys its objects the same way.
        /// </summary>
        public void SetDeferPrefabDestructionOneFrameRecursive(bool defer)
        {
            DeferPrefabDestructionOneFrame = defer;
            foreach (ViewController child in Children)
            {
                child.SetDeferPrefabDestructionOneFrameRecursive(defer);
            }
        }
        
        /// <summary>
        /// Changes whether this ViewController appears on screen, and optionally animates it in or out.
        /// Your ViewController subclass will need to implement View animations for this to actually do anything.
        /// Since the functions are not immediate and may reasonably take a while to execute, you can pass an
        /// optional onComplete callback to get signalled back when your View is done transitioning in or out.
        /// </summary>
        [EditorButton(DrawParameters=true)]
        public virtual void SetViewIsVisible(bool visible, bool animated = true, Action onComplete = null)
        {
            // When an earlier animated request is still pending, it is first skipped to its end:
            // the intro if it was showing, the outro if it was hiding. The new transition then
            // waits for two nested end-of-frame deferrals. Example: show(animated) then hide
            // before the intro ends gives SkipToEndIntro, RequestedVisibility becomes false, and
            // the hide runs two deferrals later.
            bool enqueuedFrameDelayMethod = false;
            if(RequestedVisibility != null && SupportsTransitionAnimationSkip)
            {
                if ((bool)RequestedVisibility)
                {
                    WoFDebug.LogWarning("skipping to end intro " + this.View.name, View);
                    SkipToEndIntro();
                }
                else
                {
                    WoFDebug.LogWarning("skipping to end outro " + this.View.name, View);
                    SkipToEndOutro();
                }
                enqueuedFrameDelayMethod = true;
            }
            // The request is tracked only for animated calls on skip-capable views. Otherwise it
            // is cleared, so the next call does not try to skip anything.
            if(animated && SupportsTransitionAnimationSkip)
            {
                RequestedVisibility = visible;
            }
            else
            {
                RequestedVisibility = null;
            }
            if(enqueuedFrameDelayMethod)
            {
                //HAX: This is a hack to allow Unity's layout group CanvasUpdate stuff to strip out all the layout prefabs that were just deleted
                GameManager.Instance.DeferToEndOfNextFrame(() =>
                {
                    GameManager.Instance.DeferToEndOfNextFrame(()=>
                    {
                        // The controller can be destroyed during the two-frame wait. In that case
                        // nothing runs, onComplete included.
                        if (this.IsInvalidOrDestroyed())
                        {
                            return;
                        }
                        // The completion clears the pending request before calling the caller's
                        // callback. A new SetViewIsVisible issued from that callback therefore
                        // skips nothing.
                        BASE_SetViewIsVisible(visible, animated, () =>
                        {
                            RequestedVisibility = null;
                            onComplete.SafeCall();
                        });
                    });
                });
            }
            else
            {
                // Same completion as the deferred path, run without any frame delay.
                BASE_SetViewIsVisible(visible, animated, () =>
                {
                    RequestedVisibility = null;
                    onComplete.SafeCall();
                });
            }
        }

        /// <summary>
        /// Virtual so subclasses can finish extra animations. The base version forwards to the View
        /// only when one is loaded.
        /// </summary>
        protected virtual void SkipToEndIntro()
        {
            if (View != null)
            {
                View.SkipToEndIntro();
            }
        }

        /// <summary>
        /// Counterpart of SkipToEndIntro for the outro; it also forwards only when a view is
        /// loaded.
        /// </summary>
        protected virtual void SkipToEndOutro()
        {
            if (View != null)
            {
                View.SkipToEndOutro();
            }
        }

        /// <summary>
        /// Checks run in this order: disposal, then a missing view or one already in the asked
        /// state, then a lifecycle that hasn't started, then a plain transition. Every early exit
        /// still calls onComplete.
        /// </summary>
        private void BASE_SetViewIsVisible(bool visible, bool animated, Action onComplete = null)
        {
            if (FlaggedForDisposal)
            {
                onComplete.SafeCall();
                return;
            }

            // Comparing with View.IsVisible makes repeated identical requests finish at once,
            // without replaying animations.
            if (View == null || visible == View.IsVisible)
            {
                onComplete.SafeCall();
                return;
            }

            // The first show of a controller starts the whole lifecycle: will-appear, intro, then
            // did-appear.
            if (!LifecycleStarted)
            {
                WoFDebug.Assert(visible, "Starting lifecycle in response to hiding the view makes no sense. Something is wrong.");

                StartLifecycle(animated: animated, onDidAppear: () =>
                {
                    onComplete.SafeCall();
                });
                return;
            }

            // Lifecycle already running, so only the visual show or hide is performed; the
            // lifecycle hooks are not replayed.
            PerformVisibilityTransition(visible, animated, onComplete);
        }

        /// <summary>
        /// The early transition starts the intro or outro at once and receives the continuation.
        /// The late transition runs when that continuation fires, or at once when not animated.
        /// </summary>
        private void PerformVisibilityTransition(bool visible, bool animated, Action onComplete = null)
        {
            // Only non-animated calls that are already in the asked state return early. For
            // example, AddChild's non-animated call on a hidden child whose DefaultViewVisibility
            // is false ends here.
            if (IsViewVisible == visible && !animated)
            {
                onComplete.SafeCall();
                return;
            }

            Action<Action> earlyTransition; //Done immediately
            Action lateTransition; //Done when the transition in/out is complete

            // On show, View.IsVisible becomes true before the intro starts, so the intro plays on
            // a visible view.
            if (visible)
            {
                ViewWillBecomeVisibleInternal();
                earlyTransition = View.PlayIntroAnimations;
                View.IsVisible = true;
                // Order on show: IsAnimating is cleared, then the caller's callback runs, then the
                // ViewDidBecomeVisible hook.
                lateTransition = () =>
                {
                    IsAnimating = false;
                    onComplete.SafeCall();
                    ViewDidBecomeVisible();
                };
            }
            else
            {
                ViewWillBecomeInvisible();
                earlyTransition = View.PlayOutroAnimations;
                // On hide, View.IsVisible becomes false only after the outro ends, and the hooks
                // run before onComplete, so the callback sees a hidden view.
                lateTransition = () =>
                {
                    if (InputBlockingVC != null)
                        RemoveChild(InputBlockingVC);
                    IsAnimating = false;
                    View.IsVisible = false;
                    ViewDidBecomeInvisibleInternal();
                    onComplete.SafeCall();
                };
            }

            // Animated path: IsAnimating stays true until the late transition clears it.
            if (animated)
            {
                IsAnimating = true;
                // A blocker is added only when the View asks for one and none is already active.
                if (View.BlockInputWhileAnimating && !IsBlockingInput)
                {
                    IsBlockingInput = true;
                    // The blocker lives as a child controller for the length of the animation.
                    InputBlockingVC = this.InstantiateChildUiViewController<InputBlockerViewController>();
                    earlyTransition((() =>
                    {
                        // The blocker is removed and cleared here before lateTransition runs, so
                        // the hide branch's own check finds null and doesn't call RemoveChild on
                        // it a second time; RemoveChild asserts the child is present.
                        if (InputBlockingVC != null)
                            RemoveChild(InputBlockingVC);
                        InputBlockingVC = null;
                        IsBlockingInput = false;

                        lateTransition();
                    }));
                }
                else
                {
                    // No blocker is needed, so the late transition is chained directly onto the
                    // animation's end.
                    earlyTransition(() =>
                    {
                        lateTransition();
                    });
                }
            }
            else
            {
                // Non-animated path: the late transition runs synchronously within this call.
                if (visible)
                {
                    // A non-animated show jumps the intro to its end. A non-animated hide needs no
                    // such step, because the late transition sets IsVisible to false.
                    this.View.SkipToEndIntro();
                }
                lateTransition();
            }
        }

        /// <summary>
        /// The subclass hook runs first. ClaimControl content then asks UIService to refresh
        /// navigation.
        /// </summary>
        private void ViewWillBecomeVisibleInternal()
        {
            ViewWillBecomeVisible();
            if (NavigationContentType == NavigationContentType.ClaimControl)
            {
                Singleton<UIService>.Instance.NavigationRefreshRequired();
            }
        }

        /// <summary>
        /// Same ordering as ViewWillBecomeVisibleInternal: the hook first, then the navigation
        /// refresh for ClaimControl content.
        /// </summary>
        private void ViewDidBecomeInvisibleInternal()
        {
            ViewDidBecomeInvisible();
            if (NavigationContentType == NavigationContentType.ClaimControl)
            {
                Singleton<UIService>.Instance.NavigationRefreshRequired();
            }
        }

        /// <summary>
        /// AddChild is called here with its default loadChildViewAsync of false, so the child's
        /// view is loaded before this returns unless it is taken from one of the preloaded sources.
        /// </summary>
        protected T CreateUiChild<T>(Transform parentTransform = null, string viewName = null) where T : ViewController
        {
            T controller = ViewControllerExtensions.InstantiateUiViewController<T>(viewName);

            AddChild(controller, parentTransform);
            return controller;
        }

        /// <summary>
        /// Requires a loaded view, because the View is moved under the new panel. If a panel
        /// already exists, only its depth and layer are set again.
        /// </summary>
        protected void AddViewControllerPanel(int panelDepth = 0, bool uiLayer = true)
        {
            if (ControllerPanel != null)
            {
                WoFDebug.LogWarning("Trying to add panel to view controller, but it already exists!");
                OnAddViewControllerPanel(panelDepth, uiLayer);
                return;
            }

            // The panel object is placed under this controller's transform, so the hierarchy
            // becomes controller, then "ViewPanel", then the view.
            var panelGO = new GameObject("ViewPanel");
            panelGO.InitTransform( this.transform );

            ControllerPanel = panelGO.AddComponent<UIPanel>();
            // Only the panel GameObject is created here; its depth and layer are set in
            // OnAddViewControllerPanel.
            View.transform.parent = panelGO.transform;

            OnAddViewControllerPanel(panelDepth, uiLayer);
        }

        private void OnAddViewControllerPanel(int depth, bool uiLayer = true)
        {
            ControllerPanel.depth = depth;
            if (uiLayer)
            {
                ControllerPanel.gameObject.layer = LayerMask.NameToLayer("NGUI_UI");
            }
        }

        /// <summary>
        /// Runs the action at once when the view exists. Otherwise it queues the action until
        /// ViewLoaded has called its load callback.
        /// </summary>
        protected void ExecuteWhenLoaded(Action action)
        {
            if (View == null)
            {
                PostLoadActions.Enqueue(action);
            }
            else
            {
                action.Invoke();
            }
        }

        /// <summary>
        /// Runs the action at once only when a view exists and did-appear has completed. Otherwise
        /// it queues it for ViewDidAppearInternal.
        /// </summary>
        protected void ExecuteWhenDidAppear(Action action)
        {
            if (View == null || !LifecycleDidAppearCompleted)
            {
                PostAppearActions.Enqueue(action);
            }
            else
            {
                action.Invoke();
            }
        }

        /// <summary>
        /// Called when the associated View is instantiated and loaded, prior to become visible
        /// </summary>
        protected virtual void ViewDidLoad() { }
        protected virtual void ViewDidUnload() { }
        protected virtual void OnDispose() { }
        protected virtual void ViewWillAppear() { }
        protected virtual void ViewDidAppear() { }
        protected virtual void ViewTransitionInDidFinish() { }
        protected virtual void ViewWillDisappear() { }
        protected virtual void ViewDidDisappear() { }

        /// <summary>
        /// These four hooks fire from PerformVisibilityTransition on each show or hide. The
        /// appear/disappear hooks above are driven by StartLifecycle, EndLifecycle, AddChild and
        /// parents' propagation.
        /// </summary>
        protected virtual void ViewWillBecomeVisible() { }
        protected virtual void ViewDidBecomeVisible() { }
        protected virtual void ViewWillBecomeInvisible() { }
        protected virtual void ViewDidBecomeInvisible() { }

        /// <summary>
        /// Throws if a view is already loaded. Sources are tried in order: PreloadedView, an orphan
        /// from PreloadContainer, PreloadedViewPrefab, an async load, then a sync Resources.Load.
        /// </summary>
        internal void LoadViewInternal(bool loadAsync, Action loadCompleted)
        {
            if (View != null)
            {
                throw new Exception("View " + View.name + " has already been loaded but ViewDidLoad is being called.");
            }
            else
            {
                // Example: a class named ShopViewController with no ViewName loads
                // "Views/ShopView".
                if (ViewName == null)
                {
                    ViewName = GenerateAutomaticViewName();
                }

                if (ViewParentTransform == null)
                {
                    ViewParentTransform = transform;
                }
            }

            GameObject viewPrefab = null;
            // The preloaded object is passed as both the view and its spawn template, and no clone
            // is made.
            if(PreloadedView != null)
            {
                viewPrefab = PreloadedView;
                ViewLoaded(viewPrefab, viewPrefab, loadCompleted);
            }
            else if (LookForOrphanViewInScene && PreloadContainer.Instance != null)
            {
                WoFDebug.Profiler.BeginSample("CUSTOM:ViewController.LoadViewInternal()::LookForOrphanViewInScene::ListViews");
                List<GameObject> foundObjects = PreloadContainer.Instance.FindPreloadedObjectWithName(ViewName);
                WoFDebug.Profiler.EndSample();
                WoFDebug.Profiler.BeginSample("CUSTOM:ViewController.LoadViewInternal()::LookForOrphanViewInScene::Iterate(" + ViewName + ", " + foundObjects.Count + ")");
                // Takes the first found object whose View has no controller yet. It is removed
                // from the container and activated before being adopted.
                for (int i = 0; i < foundObjects.Count; i++)
                {
                    View view = foundObjects[i].GetComponent<View>();
                    // A View that already has a ViewController belongs to another controller, so
                    // it is passed over.
                    if (view != null && view.ViewController == null)
                    {
                        viewPrefab = view.gameObject;
                        PreloadContainer.Instance.RemovePreloadedObject(viewPrefab);
                        viewPrefab.SetActive(true);
                        ViewLoaded(viewPrefab, viewPrefab, loadCompleted);
                        break;
                    }
                }
                WoFDebug.Profiler.EndSample();
            }

            // Reached only when no preloaded or orphan view was adopted.
            if (viewPrefab == null)
            {
                WoFDebug.Profiler.BeginSample("CUSTOM:ViewController.LoadViewInternal()::LoadAndInitFromPrefab(" + ViewName + ")");
                GameObject template = null;
                // With a preloaded template, loading finishes synchronously within this call.
                if(PreloadedViewPrefab != null)
                {
                    template = PreloadedViewPrefab;
                    // The template is used only once.
                    PreloadedViewPrefab = null;
                    ViewPrefabLoaded(template, loadCompleted);
                }
                else if (loadAsync)
                {
                    // Only this branch calls loadCompleted after LoadViewInternal has returned.
                    // The others call it before returning, or throw.
                    LoadViewPrefabAsync(ViewName, loadCompleted);
                }
                else
                {
                    // Sync load. A null result makes ViewPrefabLoaded throw.
                    template = Resources.Load<GameObject>("Views/" + ViewName);
                    ViewPrefabLoaded(template, loadCompleted);
                }
                WoFDebug.Profiler.EndSample();
            }
        }

        /// <summary>
        /// The coroutine runs on CoEx.Instance, not on this component, so it keeps running if this
        /// controller is destroyed.
        /// </summary>
        private void LoadViewPrefabAsync(string viewName, Action onLoaded)
        {
            CoEx.Instance.StartCoroutine(Co_LoadViewPrefabAsync(viewName, onLoaded));
        }

        /// <summary>
        /// After the yield it checks whether this controller still exists. If it was destroyed, the
        /// loaded prefab is ignored and onLoaded is never called.
        /// </summary>
        private IEnumerator Co_LoadViewPrefabAsync(string viewName, Action onLoaded)
        {
            ResourceRequest resourceRequest = Resources.LoadAsync<GameObject>("Views/" + viewName);

            // Resumes only once Unity has finished the load request.
            yield return resourceRequest;

            // This check is needed because the coroutine does not stop with this component.
            if (this.IsInvalidOrDestroyed())
            {
                WoFDebug.LogError("looks like ViewController was collected before the view (" + viewName + ") had a chance to load! Oh well.");
            }
            else
            {
                ViewPrefabLoaded(resourceRequest.asset as GameObject, onLoaded);
            }
        }

        /// <summary>
        /// Throws when the template is null, meaning a wrong name or folder, or when the clone has
        /// no View component. Otherwise it passes the clone and its template to ViewLoaded.
        /// </summary>
        private void ViewPrefabLoaded(GameObject viewPrefab, Action onLoaded)
        {
            WoFDebug.Profiler.BeginSample("CUSTOM:ViewController.ViewPrefabLoaded()");
            // The message spells out the naming rule that GenerateAutomaticViewName relies on.
            if (viewPrefab == null)
            {
                throw new Exception(string.Format("Failed to load View {0} for ViewController {1}. Did you name the View prefab incorrectly or put it in the wrong directory? Name should be your ViewController's name without the word 'Controller'",ViewName,this.GetType()));
            }

            WoFDebug.Profiler.BeginSample("CUSTOM:ViewController.ViewPrefabLoaded()::Instantiate");
            var viewGO = GameObject.Instantiate(viewPrefab);
            WoFDebug.Profiler.EndSample();

            // Checks the View component on the clone, because the prefab itself was never checked
            // for one.
            if (viewGO == null || viewGO.GetComponent<View>() == null)
            {
                throw new Exception(string.Format("ViewController {0} failed to instantiate its View. {1}", this.GetType(), 
                    viewGO == null ? "Somehow View instantiated as null." : "View component not found on prefab."
                  ));
            }
            ViewLoaded(viewGO, viewPrefab, onLoaded);
            WoFDebug.Profiler.EndSample();
        }

        /// <summary>
        /// The order matters. The view is parented, stored and deactivated, and the back-reference
        /// is set. Then ViewDidLoad runs, then the caller's onLoaded, then the queued post-load
        /// actions, so queued actions run after AddChild's callback has shown the child.
        /// </summary>
        private void ViewLoaded(GameObject viewGameObject, GameObject spawnPrefabTemplate, Action onLoaded)
        {
            WoFDebug.Profiler.BeginSample("CUSTOM:ViewController.ViewLoaded()");

            // This is still needed for views adopted without passing through LoadViewInternal's
            // own defaulting.
            if (ViewParentTransform == null)
            {
                ViewParentTransform = transform;
            }

            WoFDebug.Profiler.BeginSample("CUSTOM:ViewController.ViewLoaded()::InitTransform");
            // Places the view under its parent, using the spawn template as reference.
            viewGameObject.InitTransform(ViewParentTransform, spawnPrefabTemplate);
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:ViewController.ViewLoaded()::ComponentInit");
            // Setting View here makes ExecuteWhenLoaded run actions at once from now on. Actions
            // already queued wait for the drain below.
            View = viewGameObject.GetComponent<View>();
            // The view starts inactive, including orphans that were just activated; only a
            // visibility change shows it.
            View.gameObject.SetActive(false);
            // The orphan search in LoadViewInternal tests this back-reference to tell a free view
            // from one in use.
            View.ViewController = this;
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:ViewController.ViewLoaded()::ViewDidLoadInternal");
            ViewDidLoadInternal();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:ViewController.ViewLoaded()::onLoaded");
            // The caller's callback runs before the queued actions.
            onLoaded.SafeCall();
            WoFDebug.Profiler.EndSample();

            WoFDebug.Profiler.BeginSample("CUSTOM:ViewController.ViewLoaded()::PostLoadActions");
            // Count is checked on each pass, so actions queued while draining also run in this
            // loop.
            while (PostLoadActions.Count > 0)
            {
                PostLoadActions.Dequeue()();
            }
            WoFDebug.Profiler.EndSample();
            WoFDebug.Profiler.EndSample();
        }

        /// <summary>
        /// The subclass hook runs first. Then every BackgroundViewComponent under the view,
        /// inactive ones included because of the true argument, is registered with this controller.
        /// </summary>
        internal void ViewDidLoadInternal()
        {
            WoFDebug.Profiler.BeginSample("CUSTOM:ViewController.ViewDidLoadInternal():ViewDidLoad");
            ViewDidLoad();
            WoFDebug.Profiler.EndSample();
            WoFDebug.Profiler.BeginSample("CUSTOM:ViewController.ViewDidLoadInternal():Background");
            // The true argument includes background components on inactive objects, which matters
            // because the view was just deactivated.
            var backgroundComps = View.GetComponentsInChildren<BackgroundViewComponent>(true);//We need to register the background component with the background service to resize.
            for (int i = 0; i < backgroundComps.Length; ++i)
            {
                backgroundComps[i].AddBackgroundView(this, View);
            }
            WoFDebug.Profiler.EndSample();
        }

        /// <summary>
        /// Sets the flag, which propagates to default-visible children. Will-appear then runs
        /// synchronously and starts the show transition, and did-appear runs only after the show
        /// completes. It does not go through SetViewIsVisible's skip logic.
        /// </summary>
        internal virtual void StartLifecycle(bool animated, Action onDidAppear = null)
        {
            LifecycleStarted = true;
            ViewWillAppearInternal(
                () =>
                {
                    // Same rule as SetViewIsVisible: track the request only for animated shows on
                    // skip-capable views.
                    if(animated && SupportsTransitionAnimationSkip)
                    {
                        RequestedVisibility = true;
                    }
                    else
                    {
                        RequestedVisibility = null;
                    }
                    // Calls PerformVisibilityTransition directly, bypassing
                    // BASE_SetViewIsVisible's lifecycle and disposal checks.
                    PerformVisibilityTransition(
                        true,
                        animated,
                        () =>
                        {
                            RequestedVisibility = null;
                            ViewDidAppearInternal();
                            onDidAppear.SafeCall();
                        }
                    );
                }
            );
        }

        /// <summary>
        /// A controller whose lifecycle never started only gets the callback. Otherwise
        /// will-disappear starts the hide, and did-disappear follows when the hide ends.
        /// </summary>
        internal void EndLifecycle(Action onDidDisappear = null)
        {
            // Example: a child with DefaultViewVisibility false that was never shown skips the
            // disappear hooks entirely.
            if (LifecycleStarted)
            {
                ViewWillDisappearInternal(() =>
                {
                    ViewDidDisappearInternal(onDidDisappear);
                });
            }
            else
            {
                onDidDisappear.SafeCall();
            }
        }

        /// <summary>
        /// Order: the own hook, the flag, then default-visible children recursively with no
        /// callback, then onComplete, then the navigation refresh. Children's hooks fire before the
        /// parent's own show transition starts.
        /// </summary>
        internal void ViewWillAppearInternal(Action onComplete = null)
        {
            ViewWillAppear();
            LifeCycleWillAppearCompleted = true;

            // Children without DefaultViewVisibility get no will-appear here; AddChild or a later
            // show has to start them.
            foreach (ViewController child in Children)
            {
                if (child.DefaultViewVisibility)
                {
                    child.ViewWillAppearInternal();
                }
            }

            // In StartLifecycle this callback starts the show transition, so the ClaimControl
            // refresh below runs after the transition has begun.
            if (onComplete != null)
            {

                onComplete();
            }


            // ClaimControl content asks UIService for a navigation refresh once the will-appear
            // pass is done.
            if (NavigationContentType == NavigationContentType.ClaimControl)
            {
                Singleton<UIService>.Instance.NavigationRefreshRequired();
            }
        }

        /// <summary>
        /// Order: the hook, then the flag, then the queued post-appear actions, then
        /// default-visible children. A parent's queued actions therefore run before its children's
        /// did-appear.
        /// </summary>
        internal void ViewDidAppearInternal()
        {
            ViewDidAppear();
            LifecycleDidAppearCompleted = true;

            // Draining after the flag is set means actions queued by these actions run at once
            // rather than being queued again.
            while (PostAppearActions.Count > 0)
            {
                PostAppearActions.Dequeue()();
            }

            // Only default-visible children receive did-appear from their parent.
            foreach (ViewController child in Children)
            {
                if (child.DefaultViewVisibility)
                {
                    child.ViewDidAppearInternal();
                }
            }
        }

        /// <summary>
        /// Has no caller in this class. When called, it passes the hook down to default-visible
        /// children.
        /// </summary>
        internal void ViewTransitionInDidFinishInternal()
        {
            ViewTransitionInDidFinish();

            foreach (ViewController child in Children)
            {
                if (child.DefaultViewVisibility)
                {
                    child.ViewTransitionInDidFinishInternal();
                }
            }
        }

        /// <summary>
        /// Children that have started and aren't deferred receive will-disappear recursively, which
        /// starts their own hides and flags them. Then this controller's animated hide starts.
        /// </summary>
        internal void ViewWillDisappearInternal(Action onComplete)
        {
            ViewWillDisappear();

            // Deferred children are skipped here; ViewDidDisappearInternal removes them instead.
            foreach (ViewController child in Children)
            {
                if (!child.DeferRemovalUntilParentDidDisappear && child.LifecycleStarted)
                {
                    child.ViewWillDisappearInternal(null);
                }
            }

            // Always animated here; onComplete, which in EndLifecycle runs did-disappear, fires
            // when the hide finishes.
            SetViewIsVisible(false, true, onComplete);
            // The flag is set after the hide request. A hide that SetViewIsVisible defers because
            // it skipped an earlier animation finds the flag already set, and only completes.
            FlaggedForDisposal = true;
        }

        /// <summary>
        /// Started, non-deferred children get did-disappear recursively; started, deferred children
        /// are removed with RemoveChild. Each gets a callback from the collector, and onComplete
        /// goes to SetReady only after all of them are registered.
        /// </summary>
        internal void ViewDidDisappearInternal(Action onComplete)
        {
            ViewDidDisappear();

            // Non-deferred children stay in Children here; they are disposed later through
            // Dispose's recursion.
            CoEx.CallbackCollector callbackCollector = new CoEx.CallbackCollector();
            // A separate list is needed because RemoveChild edits Children, and changing a List
            // during its own foreach throws.
            List<ViewController> viewControllersToRemove = new List<ViewController>();

            foreach (ViewController child in Children)
            {
                if (child.LifecycleStarted)
                {
                    if (!child.DeferRemovalUntilParentDidDisappear)
                    {
                        child.ViewDidDisappearInternal(callbackCollector.AddCallback());
                    }
                    else
                    {
                        viewControllersToRemove.Add(child);
                    }
                }
            }

            // Each removal ends that child's lifecycle and then disposes it.
            foreach (ViewController child in viewControllersToRemove)
            {
                RemoveChild(child, callbackCollector.AddCallback());
            }

            // Handed over last, after every child callback has been taken from the collector.
            callbackCollector.SetReady(onComplete);
        }
        #endregion

        /// <summary>
        /// Asserts no duplicate, sets the child's started flag from the parent's flag and
        /// DefaultViewVisibility, and loads the child's view. Once loaded, the child gets the
        /// lifecycle hooks the parent has passed, an optional resize and its default visibility
        /// without animation.
        /// </summary>
        internal void AddChild(ViewController child, Transform viewParentNode = null, bool loadChildViewAsync = false)
        {
            // Adding the same child twice trips this assert.
            WoFDebug.Assert(!Children.Contains(child), "Tried to add a child view controller twice");
            Children.Add(child);
            // Example: a started parent adding a child whose DefaultViewVisibility is false leaves
            // that child not started.
            child.LifecycleStarted = this.LifecycleStarted && child.DefaultViewVisibility;

            // Both the view's future parent and the controller's own transform move under the
            // given node.
            if (viewParentNode != null)
            {
                child.ViewParentTransform = viewParentNode;
                child.transform.parent = viewParentNode;
            }
            // The callback runs synchronously for preloaded and sync loads, and later for async
            // loads.
            child.LoadViewInternal(loadChildViewAsync, () =>
            {                
                // Replays a will-appear the parent already went through. Example: adding a child
                // to a parent that has fully appeared gives will-appear, then did-appear, then an
                // instant show.
                if (this.LifeCycleWillAppearCompleted && !child.LifeCycleWillAppearCompleted)
                {
                    child.LifecycleStarted = true;
                    child.ViewWillAppearInternal();
                }
                // Does the same for did-appear, which also drains the child's post-appear queue.
                if (this.LifecycleDidAppearCompleted && !child.LifecycleDidAppearCompleted)
                {
                    child.LifecycleStarted = true;
                    child.ViewDidAppearInternal();
                }
                // The resize waits until the end of the frame and only applies when a parent node
                // was given.
                if(ResizeChildren && viewParentNode != null)
                {
                    GameManager.Instance.DeferToEndOfFrame(() =>
                    {
                        if (viewParentNode == null)//Made this check because I uncovered a case where some views got destroyed before this call (I think) and Unity overloads the == operator
                        {
                            return;
                        }
                        UIWidget widget = viewParentNode.GetComponent<UIWidget>();
                        WoFDebug.Assert(widget != null, "Tried to use view resizing on child " + child.gameObject.name + ", which has no UIWidget");
                        child.ResizeChildToWidget(widget);
                    });
                }
                // Not animated. A hidden child whose DefaultViewVisibility is false returns at
                // once; a default-visible one is shown instantly.
                child.PerformVisibilityTransition(child.DefaultViewVisibility, false);
            });
        }

        /// <summary>
        /// Does nothing when no view is loaded.
        /// </summary>
        public void ResizeChildToWidget(UIWidget widget)
        {
            if (View != null)
            {
                View.ResizeToWidget(widget);
            }
        }

        /// <summary>
        /// Defaults to the view's root, so a loaded view is required. Returns int.MinValue when no
        /// widget exists anywhere in the subtree.
        /// </summary>
        public int MaximumDepthInHierarchy(Transform root = null)
        {
            // int.MinValue is the starting value, so any real widget depth replaces it.
            int maxDepth = int.MinValue;
            if (root == null)
            {
                root = GetView<View>().gameObject.transform;
            }
            UIWidget widget = root.GetComponent<UIWidget>();
            if (widget)
            {
                maxDepth = Math.Max(maxDepth, widget.depth);
            }
            for (int i = 0; i < root.childCount; i++)
            {
                Transform child = root.GetChild(i);
                // Every child is searched, with or without a widget of its own. For example, a
                // root at depth 3 with a widget at depth 7 below a plain container gives 7.
                int childDepth = MaximumDepthInHierarchy(child);
                maxDepth = Math.Max(childDepth, maxDepth);
            }
            return maxDepth;
        }

        /// <summary>
        /// Adds the offset to every widget depth in the subtree, with no clamping. A negative
        /// offset lowers depths the same way.
        /// </summary>
        public void OffsetByDepth(int offset, Transform root = null)
        {
            if (root == null)
            {
                // As MaximumDepthInHierarchy, this visits every descendant, with or without a
                // widget. For example, depths 2 and 5 with offset 10 become 12 and 15.
                root = GetView<View>().gameObject.transform;
            }
            // Objects without a widget are left as they are, but their children are still visited.
            UIWidget widget = root.GetComponent<UIWidget>();
            if (widget)
            {
                widget.depth = widget.depth + offset;
            }
            for (int i = 0; i < root.childCount; i++)
            {
                Transform child = root.GetChild(i);
                OffsetByDepth(offset, child);
            }
        }

        /// <summary>
        /// Resets this controller's own transform; the view keeps its own.
        /// </summary>
        public void ResetTransforms()
        {
            transform.ResetLocalTransform();
        }

        /// <summary>
        /// Reparents first and then resets, so the local values end up relative to the new parent.
        /// </summary>
        public void ResetTransformToNewParent(Transform parent)
        {
            transform.parent = parent;
            this.ResetTransforms();
        }

        /// <summary>
        /// The child leaves Children at once, so later passes from this parent skip it. Its
        /// lifecycle ends after that, and the callback runs before the child is disposed.
        /// </summary>
        internal void RemoveChild(ViewController child, Action onChildDidDisappear = null)
        {
            WoFDebug.Assert(Children.Contains(child), "Tried to remove a child view controller that wasn't there");
            // Removal happens before the possibly asynchronous EndLifecycle, so a second
            // RemoveChild for the same child trips the assert.
            Children.Remove(child);
            // The child is disposed only after its disappear hooks and any hide animation have
            // finished.
            child.EndLifecycle(() =>
            {
                onChildDidDisappear.SafeCall();
                child.Dispose();
            });
        }

        /// <summary>
        /// Passing Children itself would edit it during this loop, so callers need a separate
        /// collection.
        /// </summary>
        internal void RemoveChildren(IEnumerable<ViewController> children)
        {
            foreach (ViewController child in children)
            {
                RemoveChild(child);
            }
        }

        /// <summary>
        /// Order: children are disposed, then OnDispose, then the view is destroyed (possibly a
        /// frame late), then ViewDidUnload, then View is cleared, then this GameObject is
        /// destroyed. Children are not taken out of the list.
        /// </summary>
        public void Dispose()
        {
            // Children are disposed directly here, without their disappear hooks.
            foreach (ViewController child in Children)
            {
                child.Dispose();
            }

            // Runs while View is still set, so subclasses can still reach it here.
            OnDispose();
            
            // A controller whose view never loaded skips straight to destroying its own
            // GameObject.
            if (View != null)
            {
                GameObject viewGameObject = View.gameObject;

                // Deferred path: the view is moved out of this hierarchy before the wait, so
                // destroying this controller doesn't take it along early.
                if (DeferPrefabDestructionOneFrame)
                {
                    // The view goes under the nearest camera parent, or the scene root if there is
                    // none.
                    Camera cam = View.transform.GetCameraParent();
                    var viewRect = View.GetComponent<UIRect>();
                    float oldAlpha = 0;
                    if (viewRect != null)
                    {
                        oldAlpha = viewRect.finalAlpha;
                    }
                    // finalAlpha is read before this move and written to alpha after it, so the
                    // opacity seen under the old parent is kept.
                    View.transform.parent = (cam == null) ? null : cam.transform;
                    if (viewRect != null)
                    {
                        viewRect.alpha = oldAlpha;
                    }
                    // The destroy runs through GameManager's end-of-next-frame deferral instead of
                    // right away.
                    GameManager.Instance.DeferToEndOfNextFrame(() =>
                        {
                            Destroy(viewGameObject);
                        });
                }
                else
                {
                    Destroy(viewGameObject);
                }

                // Called after the destroy request; View is still set during this hook.
                ViewDidUnload();
                View = null;
            }
            // The controller's own object follows the same deferred or immediate rule as its view.
            if(DeferPrefabDestructionOneFrame)
            {
                Camera cam = this.transform.GetCameraParent();
                this.transform.parent = (cam == null) ? null : cam.transform;
                GameManager.Instance.DeferToEndOfNextFrame(() =>
                    {
                        Destroy(this.gameObject);
                    });
            }
            else
            {
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// Strips a trailing "Controller" from the runtime type name. Example:
        /// InventoryViewController becomes InventoryView, while a class named InventoryVC throws.
        /// </summary>
        private string GenerateAutomaticViewName()
        {
            string className = this.GetType().Name;
            // Uses the runtime type, so each subclass gets its own name.
            if (!className.EndsWith("Controller"))
            {
                throw new Exception("ViewController " + className + " is poorly named! Fix this so its View's name can be inferred and instantiated! Should end with the word 'Controller'");
            }
            else
            {
                const string cutoutText = "Controller";
                // Only the final "Controller" is removed; earlier occurrences in the name stay.
                return className.Remove(className.Length - cutoutText.Length);
            }
        }

        /// <summary>
        /// Returning ClaimControl makes will-appear, becoming visible and becoming invisible each
        /// ask UIService for a navigation refresh.
        /// </summary>
        public virtual NavigationContentType NavigationContentType { get { return NavigationContentType.Ignore; } }
        
        /// <summary>
        /// The base controller requests no header state.
        /// </summary>
        public virtual NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return null;
        }

        /// <summary>
        /// Subclasses call this to ask listeners of HeaderStateRequested for a header change.
        /// </summary>
        protected void RequestHeaderState(NavigationHeaderStateRequest headerStateRequest)
        {
            HeaderStateRequested.InvokeIfNotNull(this, new NavigationHeaderRequestedArgs(headerStateRequest));
        }
    }
}
