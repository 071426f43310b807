using System.Collections.Generic;
using System;

using UnityEngine;

using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    /// <summary>
    /// Encapsulates grid-based page view behavior;
    /// use only for pages with a known number of view components.
    /// </summary>
    public abstract class PageView : View
    {
        /// <summary>
        /// Each entry of _gridComponents is one page; its local x is the scroll target for that
        /// page.
        /// </summary>
        [SerializeField] protected UIGrid _grid;
        [SerializeField] protected List<Transform> _gridComponents;
        [SerializeField] protected int _currentGridIndex;
        [SerializeField] protected UIButton _previousButton;
        [SerializeField] protected UIButton _nextButton;
        [SerializeField] protected UILabel _pageNumberLabel;

        [SerializeField] protected UIScrollView _scrollView;
        [SerializeField] protected UIDragScrollView _dragScrollView;

        //Event raised when the back button is pressed
        internal event System.EventHandler BackButtonPressed;

        protected bool NeedReposition { get; set; }
        float ScrollVelocity { get; set; }

        //Number of page to show when IsVisible property set to true
        public virtual int PageIndexOnShow
        {
            get;
            set;
        }

        //Determine how Back button works on different screen
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
                get
                {
                    return HardwareBackButtonSupport.Respond;
                }
        }

        /// <summary>
        /// Determines if this PageView should be displayed or not. Any setter calls to this property will show/hide the View
        /// by enabling/disable the VIew's GameObject and by invoking OnShow/OnHide.
        /// </summary>
        public override bool IsVisible
        {
            get
            {
                return base.IsVisible;
            }
            set
            {
                //Check if we want to show or hide the page
                if (value)
                {
                    //Set the scrollview to the correct position (immediately since animating may be weird)
                    ScrollViewGoToPositionImmediately(_gridComponents[PageIndexOnShow].transform.localPosition.x);

                    //Set the current page index accordingly
                    _currentGridIndex = PageIndexOnShow;

                    UpdateButtonsEnabled();
                    UpdatePageNumberLabel();
                }

                // Position and buttons are set before the base shows the view, so the first
                // visible frame is already on the right page.
                base.IsVisible = value;
            }
        }

        /// <summary>
        /// Initialize the Pageview with specified parent UIPanel
        /// </summary>
        /// <param name="parentPanel"></param>
        public void Init(UIPanel parentPanel)
        {
            //Reattach the page to the parent
            this.transform.parent = parentPanel.transform;

            Init();
        }

        /// <summary>
        /// Initialize the Pageview with default or inspector-check UIPanel
        /// </summary>
        public virtual void Init()
        {
            //Set the default page index
            PageIndexOnShow = 0;

            // The page label is not updated here; it is first set when the view is shown or paged.
            UpdateButtonsEnabled();
        }

        protected virtual void UpdateButtonsEnabled()
        {
            _previousButton.isEnabled = (_currentGridIndex != 0);
            // With a single page both buttons are disabled.
            _nextButton.isEnabled = (_currentGridIndex != (_gridComponents.Count - 1));
        }

        protected virtual void UpdatePageNumberLabel()
        {
            _pageNumberLabel.text = String.Format("{0} / {1}", _currentGridIndex + 1, _gridComponents.Count);
        }

        protected void Update()
        {
            DoAutoScroll();
        }

        void DoAutoScroll()
        {
            if (NeedReposition == false)
            {
                return;
            }

            float targetX = _gridComponents[_currentGridIndex].transform.localPosition.x;
            // The scroll view moves opposite to the content, so its negated x is the current page
            // position.
            float scrollPos = - _scrollView.transform.localPosition.x;
            if (!Mathf.Approximately(scrollPos,targetX))
            {
                float velocity = ScrollVelocity;
                // SmoothDamp with a 0.13 second smooth time; the velocity is carried between
                // frames through ScrollVelocity.
                scrollPos = Mathf.SmoothDamp(scrollPos, targetX, ref velocity, 0.13f);
                ScrollVelocity = velocity;
                ScrollViewGoToPositionImmediately(scrollPos);
                // Cancels any drag in progress each frame so a user drag does not fight the
                // automatic scroll.
                DisableDrag();
            }
            else
            {
                // Stops only once the position is approximately equal to the target.
                NeedReposition = false;
            }
        }

        void ScrollViewGoToPositionImmediately(float positionX)
        {
            // The y position is kept; z is set to 0.
            _scrollView.transform.localPosition = new Vector3(-positionX, _scrollView.transform.localPosition.y);
        }

        void DisableDrag()
        {
            _dragScrollView.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        }

        protected virtual void OnPageButtonPressed(bool isNext)
        {
            if (isNext)
            {
                // No bounds check here; it relies on the disabled buttons to keep the index in
                // range.
                _currentGridIndex++;
            }
            else
            {
                _currentGridIndex--;
            }

            NeedReposition = true;

            UpdateButtonsEnabled();
            UpdatePageNumberLabel();
        }

        public void OnNextButtonPressed()
        {
            OnPageButtonPressed(true);
        }

        public void OnPreviousButtonPressed()
        {
            OnPageButtonPressed(false);
        }

        /// <summary>
        /// Should be call when the back key(escape in ios8) is pressed
        /// </summary>
        public override void OnBackButtonPressed()
        {
            //Raise event since want to show exit prompt
            if (BackButtonPressed != null)
                BackButtonPressed(this, null);
        }
    }
}
