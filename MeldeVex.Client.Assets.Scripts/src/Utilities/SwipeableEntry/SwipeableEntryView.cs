/*
 * Turns a horizontal NGUI scroll view into a swipe strip that settles on one of several container
 * widgets and can trigger the fade button paired with an end container. While swiping is enabled,
 * Update fades button labels during a drag. After the drag ends, it picks a target offset once and
 * eases the panel there with SmoothDamp. OnDragStarted records the offset that the target choice
 * measures the drag against. The left and right button handlers reset the panel to the start index
 * after _resetScrollDelay and then raise their events.
 */
using System;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Controls;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Utilities.SwipeableEntry
{
    /// <summary>
    /// Adds swipeability to a container of containers given through the inspector
    /// </summary>
    public class SwipeableEntryView : View
    {
        #region - Inspector References -

        /// <summary>
        /// Only exposed through the GridCellStretch property; nothing else in this class reads it.
        /// </summary>
        [SerializeField]
        [Header("Swipeable")]
        protected GridCellStretch _gridCellStretch;

        [SerializeField] protected UIButton _leftButton;
        [SerializeField] protected UIButton _rightButton;
        [SerializeField] protected UIScrollView _horizontalScrollView;
        /// <summary>
        /// Init gives this the horizontal scroll view, and the VerticalScrollView setter gives it
        /// the vertical one, so both axes are routed through one drag handler.
        /// </summary>
        [SerializeField] protected TwoAxisDragScrollView _twoAxisDragScrollView;
        
        [Header("Scorlling Params")]
        [SerializeField] private float _autoScrollSnapDistance = 5f;
        [SerializeField] private float _autoScrollDampTime = 0.1f;
        /// <summary>
        /// A drag shorter than this many units returns the panel to where the drag began.
        /// </summary>
        [SerializeField] private float _autoScrollThreshold = 30.0f;
        /// <summary>
        /// Both thresholds are fractions of the clip width. For example, with a 600-wide clip,
        /// labels start fading in past a 240 offset, and an end container fires its button past a
        /// 480 offset.
        /// </summary>
        [SerializeField] private float _alertThreshold = 0.4f;
        [SerializeField] private float _actionThreshold = 0.8f;
        [SerializeField] private float _resetScrollDelay = 0.5f;


        /// <summary>
        /// _buttons is read at the same index as _containers in GetNextTargetAndDoAction, so the
        /// two arrays must line up entry for entry.
        /// </summary>
        [Header("Make sure containers and buttons in same order.")]
        [SerializeField] private UIWidget[] _containers;
        [SerializeField] private SwipeableFadeButton[] _buttons;

        /// <summary>
        /// Used as CurrentIndex both when Init runs and when ResetScrollView runs.
        /// </summary>
        [SerializeField]
        private int _startElementIndex;

        #endregion

        #region - Private fields -

        /// <summary>
        /// Chosen once per auto scroll, on its first frame, and held until the panel reaches it.
        /// </summary>
        private float _targetx;
        /// <summary>
        /// Offset when the drag began, or the settled offset after the last auto scroll; drag
        /// length is measured from here.
        /// </summary>
        private float _previousScrollViewPosX;
        private bool _isSwipeEnabled;
        /// <summary>
        /// SmoothDamp velocity carried between frames; it must persist for the easing to be
        /// continuous.
        /// </summary>
        private float _scrollVelocity;
        
        #endregion

        #region - Public Properties -
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        internal GridCellStretch GridCellStretch
        {
            get { return _gridCellStretch; }
        }

        internal UIScrollView VerticalScrollView
        {
            // Write-only; it just forwards the vertical scroll view to the two-axis drag handler.
            set { _twoAxisDragScrollView.VerticalScrollView = value; }
        }

        private int CurrentIndex { get; set; }
        private int MaxWidgetWidth { get; set; }
        /// <summary>
        /// The z component of NGUI's final clip region holds the visible width of the panel.
        /// </summary>
        private float ClippingSizeX { get { return _horizontalScrollView.panel.finalClipRegion.z; } }
        /// <summary>
        /// Keeps GetNextTargetAndDoAction to one call per auto scroll, so its delayed button click
        /// is scheduled at most once.
        /// </summary>
        private bool ScrollingStarted { get; set; }

        /// <summary>
        /// Set when a drag finishes and cleared when a drag starts, when the target is reached, or
        /// on reset.
        /// </summary>
        protected bool IsAutoScrolling { get; set; }

        public bool IsSwipeEnabled
        {
            get { return _isSwipeEnabled; }
            set
            {
                _isSwipeEnabled = value;
                if (_horizontalScrollView != null)
                {
                    // Toggling the scroll view component along with the flag keeps drags from
                    // moving the panel while swiping is off.
                    _horizontalScrollView.enabled = value;
                }

                // Enabling re-runs Init and re-adds the delegates each time, removing any earlier
                // subscription first so each handler is subscribed only once.
                if(value)
                {
                    Init();
                    UnregisterDelegates();
                    RegisterDelegates();
                }
            }
        }
        #endregion
        
        #region - UnityRegion -

        protected override void OnAwake()
        {
            // Since the value is false, Init is not run here, so a caller must set IsSwipeEnabled
            // to true before Update does any work.
            IsSwipeEnabled = false;
        }

        internal virtual void Init()
        {
            CurrentIndex = _startElementIndex;
            
            _twoAxisDragScrollView.HorizontalScrollView = _horizontalScrollView;
            // The widest container sets the long-drag cutoff in GetNextTargetAndDoAction. An empty
            // _containers array makes Max throw here.
            MaxWidgetWidth = _containers.Max(widget => widget.width);
        }
        #endregion
        
        #region - Delegate Registration -
        
        protected virtual void RegisterDelegates()
        {
            // These helpers skip unassigned buttons, so either arrow button may be left empty in
            // the inspector.
            _leftButton.RegisterOnClickDelegateIfButtonNotNull(OnLeftButtonPressed);
            _rightButton.RegisterOnClickDelegateIfButtonNotNull(OnRightButtonPressed);

            _horizontalScrollView.onDragStarted += OnDragStarted;
            _horizontalScrollView.onDragFinished += OnDragFinished;
        }

        protected virtual void UnregisterDelegates()
        {
            _leftButton.UnregisterOnClickDelegateIfButtonNotNull(OnLeftButtonPressed);
            _rightButton.UnregisterOnClickDelegateIfButtonNotNull(OnRightButtonPressed);

            _horizontalScrollView.onDragStarted -= OnDragStarted;
            _horizontalScrollView.onDragFinished -= OnDragFinished;
        }

        #endregion

        #region - Unity events listeners -

        private void OnDragStarted()
        {
            IsAutoScrolling = false;
            // This is the baseline GetNextTargetAndDoAction compares against once the drag is
            // released.
            _previousScrollViewPosX = _horizontalScrollView.transform.localPosition.x;
        }
        private void OnDragFinished()
        {
            // Update will start the snap on the next frame.
            IsAutoScrolling = true;
        }
        #endregion

        #region - Private functions -

        private void Update()
        {
            if (!IsSwipeEnabled) { return; }

            CheckDragAndUpdate();

            UpdateAutoScroll();
        }

        private void CheckDragAndUpdate()
        {
            // Labels only track the finger while it drags; once released, they are refreshed when
            // auto scroll lands.
            if (!_horizontalScrollView.isDragging) { return; }
            
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            // Offset as a fraction of clip width, taken as absolute so both swipe directions fade
            // the labels.
            float newPOsX = Mathf.Abs(_horizontalScrollView.transform.localPosition.x / ClippingSizeX);

            foreach (SwipeableFadeButton button in _buttons)
            {
                if (button == null) { continue; }

                if (newPOsX > _alertThreshold)
                {
                    // For example, with a 600 clip and a 300 offset, the ratio is 0.5, which is
                    // past 0.4, so alpha becomes 0.5 / 0.8 = 0.625.
                    button.LabelAlpha = newPOsX / _actionThreshold;
                }
                else
                {
                    button.LabelAlpha = 0.0f;
                }
            }
        }

        private void UpdateAutoScroll()
        {
            if (IsAutoScrolling)
            {
                if (!ScrollingStarted)
                {
                    // Deciding the target once matters because this call may schedule a button
                    // click.
                    _targetx = GetNextTargetAndDoAction();
                }

                ScrollingStarted = true;

                // The difference is taken before this frame's move, so after a snap the stop test
                // below passes on the following frame.
                float diff = _targetx - _horizontalScrollView.transform.localPosition.x;

                if (Mathf.Abs(diff) <= _autoScrollSnapDistance)
                {
                    _horizontalScrollView.OffsetScrollView(-_targetx);
                }
                else
                {
                    // Eases from the current x toward the target. The scroll view is offset by the
                    // negated value, as with the snap above.
                    float curX = Mathf.SmoothDamp(_horizontalScrollView.transform.localPosition.x, _targetx, ref _scrollVelocity, _autoScrollDampTime);
                    _horizontalScrollView.OffsetScrollView(-curX);

                }

                // Cancel auto scroll when target is reached
                if (Mathf.Abs(diff) < 0.001f)
                {
                    // Clears state so the next drag release picks a fresh target. The settled
                    // offset becomes the baseline for the next drag.
                    IsAutoScrolling = false;
                    ScrollingStarted = false;
                    _horizontalScrollView.OffsetScrollView(-_targetx);
                    _previousScrollViewPosX = _horizontalScrollView.transform.localPosition.x;

                    UpdateButtons();
                }
            }
        }

        private float GetNextTargetAndDoAction()
        {
            float result;
            // Negative when the content moved left, positive when it moved right.
            float xPosDragged = _horizontalScrollView.transform.localPosition.x - _previousScrollViewPosX;
            if (Mathf.Abs(xPosDragged) < _autoScrollThreshold)
            {
                // A short drag springs back to the starting offset and leaves CurrentIndex
                // unchanged.
                result = _previousScrollViewPosX;
            }
            else
            {
                // Moving the content left (x decreasing) counts as going right, toward higher
                // indices.
                bool isGoingRight = _horizontalScrollView.transform.localPosition.x < _previousScrollViewPosX;

                float dragDistance = 0.0f;
                int dirModifier = isGoingRight ? 1 : -1;
                
                // Clip edges in panel-local x, half the clip width either side of the centre.
                Vector3 leftCameraWorld = new Vector3(-ClippingSizeX * 0.5f, 0, 0);
                Vector3 rightCameraWorld = new Vector3(ClippingSizeX * 0.5f, 0, 0);

                // A drag longer than half the widest container picks whichever container is
                // nearest the centre; otherwise the index steps one place in the drag direction
                // and is clamped to the array. For example, with a 400-wide container, a 250 drag
                // searches for the nearest container, while a 120 drag steps one index.
                CurrentIndex = (Mathf.Abs(xPosDragged) > (MaxWidgetWidth * 0.5f))
                    ? FindClosestWidgetIndex()
                    : Mathf.Clamp(CurrentIndex + dirModifier, 0, _containers.Length - 1);
                

                UIWidget currentWidget = _containers[CurrentIndex];

                Vector3 localContainerLeftPos = new Vector3(currentWidget.transform.localPosition.x - currentWidget.width * 0.5f, 0, 0);
                Vector3 localContainerRightPos = new Vector3(currentWidget.transform.localPosition.x + currentWidget.width * 0.5f, 0, 0);
                
                // The distance is taken along x only, since y and z are zero. For example, going
                // right with a 600 clip (right edge 300) and a 400-wide widget at x 800 (right
                // edge 1000), the distance is 700, and the result below is -700.
                dragDistance = isGoingRight ? Vector3.Distance(rightCameraWorld, localContainerRightPos) : Vector3.Distance(leftCameraWorld, localContainerLeftPos);
                
                if (CurrentIndex == 0 || CurrentIndex == _containers.Length - 1)
                {
                    // Only the first and last containers can fire an action, and only when the
                    // panel is offset past _actionThreshold of the clip width.
                    if (Mathf.Abs(_horizontalScrollView.transform.localPosition.x) / ClippingSizeX > _actionThreshold)
                    {
                        SwipeableFadeButton currentButton = _buttons[CurrentIndex];
                        if (currentButton != null)
                        {
                            // Sends the panel a full clip width further, and clicks the paired
                            // button after twice the damp time, while the panel is still moving.
                            dragDistance = ClippingSizeX;
                            this.WaitAndCallback(_autoScrollDampTime * 2.0f, () => { currentButton.UIButton.Click(); });
                        }
                    }
                }

                result = dragDistance * -dirModifier;
            }
            return result;
        }

        /// <summary>
        /// Compares each container's local position to the negated panel offset, which is the
        /// content point under the clip centre. Ties keep the lower index, and an empty array
        /// returns 0.
        /// </summary>
        private int FindClosestWidgetIndex()
        {
            float closestDistance = float.MaxValue;
            int closestIndex = 0;

            for (int i = 0; i < _containers.Length; i++)
            {
                UIWidget current = _containers[i];
                float distance = Vector3.Distance(current.transform.localPosition, -_horizontalScrollView.transform.localPosition);

                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closestIndex = i;
                }
            }

            return closestIndex;
        }

        private void ResetScrollView()
        {
            IsAutoScrolling = false;
            ScrollingStarted = false;
            CurrentIndex = _startElementIndex;
            // Also clears auto scroll flags so a pending snap does not fight the panel reset.
            _horizontalScrollView.ResetScrollViewPanel();
            UpdateButtons();
        }

        private void WaitAndResetScrollView(float delay)
        {
            this.WaitAndCallback(delay, ResetScrollView);
        }

        private void OnLeftButtonPressed()
        {
            // The reset is only scheduled here, so event handlers run before the panel jumps back.
            WaitAndResetScrollView(_resetScrollDelay);
            LeftButtonPressed.InvokeIfNotNull(this);
        }

        private void OnRightButtonPressed()
        {
            WaitAndResetScrollView(_resetScrollDelay);
            RightButtonPressed.InvokeIfNotNull(this);
        }

        internal event EventHandler LeftButtonPressed;
        internal event EventHandler RightButtonPressed;

        #endregion
    }
}
