/*
 * Lays out a row of page views along x inside a grid and lets the user swipe between them, easing
 * the scroll view onto the current page when a drag ends. After Init hooks the NGUI drag events,
 * Update runs every frame. While dragging it compares the scroll position with the current page
 * and raises the next or previous page event once the drag passes AutoScrollThreshold in the
 * direction of motion. After release it damps the scroll view toward the current page and snaps
 * when close. CurrentPageIndex is shared state set by JumpToPage, ScrollToPage or subclasses, and
 * PreparePageForDisplayEventHandler is raised for the pages around it.
 */
namespace MeldeVex.Client.Assets.Scripts.Controls.Menu
{
    using System;
    using System.Collections.Generic;
    using Extensions;
    using Extensions.NGUIExtensions;
    using Extensions.CymetecExtensions;
    using UnityEngine;
    using Utilities;
    using ViewManagement;

    public abstract class PageableScrollView<T> : View
        where T : MonoBehaviour
    {
        /// <summary>
        /// Horizontal momentum below this is treated as stopped, which ends NGUI's drag effect and
        /// starts the snap to the current page.
        /// </summary>
        private const float MovementThreshold = 0.01f;

        /// <summary>
        /// How many pages on each side of the current one receive a prepare event; with 1, the
        /// current page and its two neighbours are prepared.
        /// </summary>
        [SerializeField]
        protected int PagesToLoadAroundCurrent;

        /// <summary>
        /// Distance the scroll view must move past the current page's target before a drag raises
        /// the next or previous page event.
        /// </summary>
        [SerializeField]
        protected float AutoScrollThreshold;

        /// <summary>
        /// Once auto-scrolling brings the scroll view this close to the target, it snaps exactly
        /// and stops.
        /// </summary>
        [SerializeField]
        protected float AutoScrollSnapDistance;

        /// <summary>
        /// Smooth time passed to Mathf.SmoothDamp; larger values make the glide onto a page slower.
        /// </summary>
        [SerializeField]
        protected float AutoScrollDampTime;

        /// <summary>
        /// Horizontal distance between page origins; page i sits at x = i times this value.
        /// </summary>
        [SerializeField]
        protected float _spaceBetweenItems;

        [SerializeField]
        private UIScrollView _scrollView;

        [SerializeField]
        private UIDragScrollView _dragScrollView;

        [SerializeField]
        protected UIGrid Grid;

        /// <summary>
        /// Velocity state that Mathf.SmoothDamp reads and updates across frames while
        /// auto-scrolling.
        /// </summary>
        private float _scrollVelocity;
        private Vector2 _directionIntent;
        /// <summary>
        /// Panel clip offset from the previous check; its difference to the current offset gives
        /// the drag direction. It is reset when a drag starts, so the first delta covers only the
        /// new drag.
        /// </summary>
        protected Vector2 _lastDragSample;

        /// <summary>
        /// Raised with a page index for each page that should be made ready around the current
        /// page.
        /// </summary>
        internal EventHandler<PreparePageForDisplayEventArgs> PreparePageForDisplayEventHandler;
        /// <summary>
        /// Raised while dragging once the drag passes the threshold; this class does not change
        /// CurrentPageIndex itself when raising them.
        /// </summary>
        internal EventHandler PreviousPageEventHandler;
        internal EventHandler NextPageEventHandler;

        protected PageableScrollView()
        {
        }

        internal int CurrentPageIndex { get; set; }

        private UIPanel ScrollPanel { get; set; }

        protected List<T> PageContainer { get; set; }

        protected bool IsAutoScrolling { get; set; }

        public bool Dragging { get; private set; }
        protected bool ScrollDragEffectInProgress { get; set; }

        /// <summary>
        /// True by default, which turns off NGUI's own drag effect so the snap starts as soon as
        /// the drag ends. Subclasses returning false keep NGUI's momentum, check page switching
        /// every frame, and snap only once that momentum dies out.
        /// </summary>
        protected virtual bool EmulateDragEffectManually
        {
            get { return true; }
        }

        protected abstract void OnScrollingStarted();

        protected abstract void OnScrollingFinished();

        /// <summary>
        /// Must run before pages are created, since it allocates PageContainer. It also wires the
        /// drag events and caches the panel whose clipOffset tracks drag direction.
        /// </summary>
        internal virtual void Init()
        {
            PageContainer = new List<T>();
            _scrollView.onDragFinished += OnDragFinished;
            _scrollView.onDragStarted += OnDragStarted;
            if (_dragScrollView != null)
            {
                _dragScrollView.GetEventListener().onPress += OnDragScrollViewPressed;
            }
            if (EmulateDragEffectManually)
            {
                _scrollView.dragEffect = UIScrollView.DragEffect.None;
            }

            ScrollPanel = _scrollView.GetComponent<UIPanel>();
        }

        public void CreatePageContainerSubView(Transform subViewPrefab, Action<T, int> additionalSetup = null)
        {
            CreatePageContainerSubViewInternal(subViewPrefab, PageContainer.Count, additionalSetup);
        }

        /// <summary>
        /// Appends after any existing pages, so numbering and positions continue: with 3 pages and
        /// subViewCount 2, pages 3 and 4 go at 3 and 4 times _spaceBetweenItems.
        /// </summary>
        public void CreatePageContainerSubViews(Transform subViewPrefab, int subViewCount, Action<T, int> additionalSetup = null)
        {
            var startCount = PageContainer.Count;

            // The end bound is computed once, so the list growing inside the loop does not extend
            // it.
            for (int i = startCount, final = PageContainer.Count + subViewCount; i < final; i++)
            {
                CreatePageContainerSubViewInternal(subViewPrefab, i, additionalSetup);
            }
        }

        /// <summary>
        /// Parents the instance into the grid, places it by index, suffixes its name with the
        /// index, runs the setup callback on its T component and records it as page i.
        /// </summary>
        private void CreatePageContainerSubViewInternal(Transform subViewPrefab,int i, Action<T, int> additionalSetup = null)
        {
            var currentSubView = Instantiate(subViewPrefab);
            AdjustTransform(currentSubView);
            currentSubView.localPosition = new Vector3(i * _spaceBetweenItems, 0, 0);
            currentSubView.name = currentSubView.name + " " + i;
            var subViewController = currentSubView.GetComponent<T>();
            additionalSetup.SafeCall(subViewController, i);
            PageContainer.Add(subViewController);
        }

        /// <summary>
        /// Scale and rotation are reset after parenting, so the page ends up with identity values
        /// whatever the prefab held.
        /// </summary>
        protected void AdjustTransform(Transform trans)
        {
            Grid.AddChild(trans);
            trans.localScale = Vector3.one;
            trans.localRotation = Quaternion.identity;
        }
        
        /// <summary>
        /// CurrentPageIndex is left unchanged, so it must be reset before pages are indexed again.
        /// </summary>
        protected void ClearSubViews()
        {
            foreach (var currentSubView in PageContainer)
            {
                Grid.RemoveChild(currentSubView.transform);
                currentSubView.gameObject.DestroyImmediatelyIfNeeded();
            }

            PageContainer.Clear();
        }

        /// <summary>
        /// Moves to the page without animation; pageIndex indexes PageContainer, so it must be
        /// within 0 to Count - 1.
        /// </summary>
        public virtual void JumpToPage(int pageIndex)
        {
            CurrentPageIndex = pageIndex;

            SnapToCurrentPage();

            PrepareCurrentPageForDisplay();
        }

        /// <summary>
        /// Animates to the page; Update then damps the scroll view toward it until it is within
        /// AutoScrollSnapDistance.
        /// </summary>
        public virtual void ScrollToPage(int pageIndex)
        {
            CurrentPageIndex = pageIndex;

            StartAutoScrolling();
        }

        /// <summary>
        /// Nothing runs until at least one page exists, since every step indexes PageContainer by
        /// CurrentPageIndex.
        /// </summary>
        protected virtual void Update()
        {
            if (PageContainer.IsNullOrEmpty())
            {
                return;
            }

            CheckSwipeAndUpdateLocations();
        }

        private void CheckSwipeAndUpdateLocations()
        {
            CheckDragAndUpdate();

            UpdateAutoScroll();
        }

        /// <summary>
        /// Clears the NGUI drag effect flag, prepares pages around the target and ends the press on
        /// the drag scroll view so user input does not fight the animation.
        /// </summary>
        private void StartAutoScrolling()
        {
            IsAutoScrolling = true;
            ScrollDragEffectInProgress = false;
            PrepareCurrentPageForDisplay();
            DisableDrag();
            OnScrollingStarted();
        }

        private void StopAutoScrolling()
        {
            IsAutoScrolling = false;
            OnScrollingFinished();
        }

        private void OnDragStarted()
        {
            Dragging = true;
            _lastDragSample = ScrollPanel.clipOffset;
        }

        /// <summary>
        /// Ignored while auto-scrolling or if no drag start was seen.
        /// </summary>
        private void OnDragFinished()
        {
            if (!IsAutoScrolling && Dragging)
            {
                Dragging = false;

                if (EmulateDragEffectManually)
                {
                    StartAutoScrolling();
                }
                else
                {
                    ScrollDragEffectInProgress = true;
                }
            }
        }

        private void OnDragScrollViewPressed(GameObject go, bool isPressed)
        {
            OnDragScrollViewPressed(isPressed);
        }
    
        protected virtual void OnDragScrollViewPressed(bool isPressed)
        {
        }
    
        private void CheckDragAndUpdate()
        {
            // With manual emulation, switching is checked only while a finger drags; otherwise
            // NGUI's momentum also moves the view, so it is checked every frame.
            if (_scrollView.isDragging || !EmulateDragEffectManually)
            {
                SwitchPageIfNeeded();
            }
            if (ScrollDragEffectInProgress)
            {
                if (Math.Abs(_scrollView.currentMomentum.x) < MovementThreshold)
                {
                    // Zeroing the momentum stops NGUI moving the view while the snap animation
                    // takes over.
                    _scrollView.currentMomentum = Vector3.zero;
                    StartAutoScrolling();
                }
            }
        }

        /// <summary>
        /// The target scroll x of a page is the negative of its local x. Example: page 2 with
        /// spacing 100 sits at 200, target -200; a scroll view at -260 gives localOffset 60, so
        /// with threshold 50 and a rising clip offset NextPage is raised.
        /// </summary>
        private void SwitchPageIfNeeded()
        {
            var scrollViewCenterX = -PageContainer[CurrentPageIndex].transform.localPosition.x;
            var localOffset = scrollViewCenterX - _scrollView.transform.localPosition.x;

            var currentOffset = ScrollPanel.clipOffset;
            _directionIntent = currentOffset - _lastDragSample;
            _lastDragSample = currentOffset;

            if (localOffset > AutoScrollThreshold && _directionIntent.x > 0)
            {
                NextPage();
            }
            else if (localOffset < -AutoScrollThreshold && _directionIntent.x < 0)
            {
                PreviousPage();
            }
        }

        protected virtual void NextPage()
        {
            NextPageEventHandler.InvokeIfNotNull(this);
        }

        protected virtual void PreviousPage()
        {
            PreviousPageEventHandler.InvokeIfNotNull(this);
        }

        /// <summary>
        /// Places the scroll view directly on the target, with the same negated-x argument that
        /// UpdateAutoScroll passes.
        /// </summary>
        private void SnapToCurrentPage()
        {
            var scrollViewCenterX = -PageContainer[CurrentPageIndex].transform.localPosition.x;

            _scrollView.OffsetScrollView(-scrollViewCenterX);
        }

        /// <summary>
        /// Each frame while auto-scrolling, moves one damped step toward the target; within
        /// AutoScrollSnapDistance it snaps and stops, which calls OnScrollingFinished.
        /// </summary>
        private void UpdateAutoScroll()
        {
            if (IsAutoScrolling)
            {
                var scrollViewCenterX = -PageContainer[CurrentPageIndex].transform.localPosition.x;
                var localOffset = scrollViewCenterX - _scrollView.transform.localPosition.x;

                if (Mathf.Abs(localOffset) <= AutoScrollSnapDistance)
                {
                    SnapToCurrentPage();
                    StopAutoScrolling();
                }
                else
                {
                    var newPosition = Mathf.SmoothDamp(_scrollView.transform.localPosition.x,
                        scrollViewCenterX, ref _scrollVelocity, AutoScrollDampTime);
                    _scrollView.OffsetScrollView(-newPosition);
                }
            }
        }

        private void DisableDrag()
        {
            if (_dragScrollView != null)
            {
                // DontRequireReceiver avoids an error if nothing on the object handles OnPress.
                _dragScrollView.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            }
        }

        protected void PrepareCurrentPageForDisplay()
        {
            if (PageContainer == null)
            {
                return;
            }

            // Walks from PagesToLoadAroundCurrent pages before to the same number after the
            // current one, wrapping indices past either end once. Example: 5 pages, current 0, one
            // around: -1 becomes 4, then 0 and 1.
            for (int i = CurrentPageIndex - PagesToLoadAroundCurrent; i < CurrentPageIndex + PagesToLoadAroundCurrent + 1; i++)
            {
                int index = i < 0
                    ? PageContainer.Count + i
                    : i >= PageContainer.Count ? i - PageContainer.Count : i;

                PreparePageForDisplayEventHandler.InvokeIfNotNull(this, new PreparePageForDisplayEventArgs(index));
            }
        }

        internal class PreparePageForDisplayEventArgs : EventArgs
        {
            internal PreparePageForDisplayEventArgs(int pageId)
            {
                PageId = pageId;
            }

            internal int PageId { get; set; }
        }
    }
}
