using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Controls;
using MeldeVex.Client.Assets.Scripts.Controls.Menu;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Configuration;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Services.Image;

namespace MeldeVex.Client.Assets.Scripts.Components.EventLobby
{
    /// <summary>
    /// Marquee view's cell.
    /// </summary>
    public class MarqueeCell : MonoBehaviour
    {
        /// <summary>
        /// The background.
        /// </summary>
        [SerializeField]
        internal UITexture Background;
    }

    /// <summary>
    /// Indicates that a page in the paged layout is
    /// ready to be displayed.
    /// </summary>
    public class PageLandedEventArgs : EventArgs
    {
        private PageLandedEventArgs(int pageNum)
        {
            PageNum = pageNum;
        }

        /// <summary>
        /// Gets the page number that is ready to be displayed.
        /// </summary>
        /// <value>The page number.</value>
        public int PageNum
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Marquee view.
    /// </summary>
    public class MarqueeView : PageableScrollView<MarqueeCell>
    {
        /// <summary>
        /// Event fired when the enter button is pressed.
        /// </summary>
        internal event EventHandler EnterButtonPressed;

        /// <summary>
        /// The update event
        /// </summary>
        internal event EventHandler UpdateActiveMarquee;

        /// <summary>
        /// Event fired when the page changes
        /// </summary>
        internal event EventHandler SelectedPageChanged;

        /// <summary>
        /// The last page loading completed event.
        /// </summary>
        internal event EventHandler LoadingCompleted;

        /// <summary>
        /// The button to tap to enter the tournament
        /// </summary>
		[SerializeField]
        UIButton _enterButton;

        /// <summary>
        /// The text in the panel
        /// </summary>
		[SerializeField]
        UILabel _enterButtonText;

        /// <summary>
        /// The description label.
        /// </summary>
        [SerializeField]
        UILabel _description;

        /// <summary>
        /// Meter displaying total number of pages indexed by currently selected one.
        /// </summary>
        [SerializeField]
        MeterDisplay _pageMeter;

        /// <summary>
        /// Backing store for marque data
        /// </summary>
        private List<MarqueeModel> _marquees;

        /// <summary>
        /// Gets or sets the marquee prefab.
        /// </summary>
        /// <value>The marquee prefab.</value>
        Transform MarqueePrefab { get; set; }
		
        /// <summary>
        /// Keep track of the last pass where we displayed the marquee
        /// </summary>
        DateTime LastDisplayedMarquee { get; set; }

        /// <summary>
        /// Gets max pages can be displayed at once based on amount of segments meter has.
        /// </summary>
        private int MaxPages { get { return _pageMeter.SegmentCount; } }

        /// <summary>
        /// Sets this up with marquee data.
        /// </summary>
        internal List<MarqueeModel> Marquees
        {
            private get
            {
                return _marquees;
            }
            set
            {
                _marquees = value;
                LayoutMarquees();
            }
        }

        /// <summary>
        /// Sets the indicated page
        /// </summary>
        /// <value>Indicated page.</value>
        internal int IndicatedPage
        {
            set
            {
                // The meter counts from one while pages count from zero, so page 2 fills 3
                // segments.
                _pageMeter.SetMeterFilledAmount(value + 1);
            }
        }

        internal void Init()
        {
            base.Init();

            // The prefab must be loaded before Marquees is set, because LayoutMarquees uses it to
            // build the cells.
            MarqueePrefab = Resources.Load<Transform>("Views/MarqueeCell");

            _enterButton.RegisterOnClickDelegate(OnEnterMarquee);
            // Start the rotation clock now so the first page gets a full interval before it
            // auto-advances.
            LastDisplayedMarquee = DateTime.UtcNow;
        }

    	/// <summary>
    	/// Our main update loop. Used to advance marquee, for example.
    	/// </summary>
        protected override void Update()
        {
            base.Update();

            UpdateActiveMarquee.InvokeIfNotNull(this);

            // Determine if we should move to the next page, then check if enough time is up
            double AutoScrollTime = GameConfigurations.EventLobby.MarqueeAutoRotateTime;
            // Zero would make the banners advance every frame, so fall back to 5 seconds.
            if (AutoScrollTime == 0)
            {
                WoFDebug.LogError("Event Lobby Marquee auto-rotate time is invalid. Poison Morgan's tacos");
                AutoScrollTime = EventLobbySettings.DefaultMarqueeTime;
            }

            // Only auto-advance if we're not dealing with anything else
            if (!IsAutoScrolling && !Dragging)
            {
                // See if the time is up
                if ((DateTime.UtcNow - LastDisplayedMarquee).TotalSeconds >= AutoScrollTime)
                {
                    // Flip to next page if time is up
                    ScrollToPage((CurrentPageIndex + 1) % MaxPages);
                }
            }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

    	/// <summary>
        /// Configures the control panel.
    	/// </summary>
    	internal void ConfigureControlPanel(string timerText, string buttonText, bool buttonState)
        {
            // An empty or null button text shows the default "Enter".
            _enterButtonText.text = string.IsNullOrEmpty(buttonText) ? "Enter" : buttonText;
            _description.text = timerText;
            _enterButton.isEnabled = buttonState;
        }

        protected override void NextPage()
        {
            base.NextPage();

            // Track current page in this view as well for delegate purposes
            CurrentPageIndex = System.Math.Min(CurrentPageIndex + 1, MaxPages - 1);
        }

        protected override void PreviousPage()
        {
            base.PreviousPage();

            // Track current page in this view as well for delegate purposes
            CurrentPageIndex = System.Math.Max(CurrentPageIndex - 1, 0);
        }

        protected override void OnScrollingStarted()
        {
        }
        
        protected override void OnScrollingFinished()
        {
            SelectedPageChanged.InvokeIfNotNull(this);

            // Restart the rotation timer after every page change, whether a user scrolled or it
            // auto-advanced.
            LastDisplayedMarquee = DateTime.UtcNow;
        }

        /// <summary>
        /// Notify our delegate.
        /// </summary>
        private void OnEnterMarquee()
        {
            EnterButtonPressed.InvokeIfNotNull(this);
        }

        /// <summary>
        /// Lays out the marquees.
        /// </summary>
        private void LayoutMarquees()
        {
            // One cell is created per marquee, and each one downloads its own banner, so
            // LoadingCompleted fires once per marquee.
            CreatePageContainerSubViews(MarqueePrefab, Marquees.Count, (cell, index) =>
            {
                if (index == 0)
                {
                    cell.SafeActivate();
                }
                CoEx.Instance.StartCoroutine(ImageService.GetImageFromUrl(Marquees[index].BannerBackground, tex =>
                {
                    // A Unity-destroyed cell compares equal to null, so late downloads are
                    // dropped.
                    if (cell != null)
                    {
                        cell.Background.mainTexture = tex;
                    }
                    LoadingCompleted.InvokeIfNotNull(this);
                }));
            });

            // Set page count display settings.
            _pageMeter.InitMeter(Marquees.Count);
            
            // Do not highlight any pages when initiating event lobby.
            IndicatedPage = 0;
        }
    }
}
