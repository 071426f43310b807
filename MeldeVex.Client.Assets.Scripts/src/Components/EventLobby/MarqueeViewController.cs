using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Controls.Menu;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.EventLobby
{
    /// <summary>
    /// Active marquee event arguments.
    /// </summary>
    public class ActiveMarqueeEventArgs : EventArgs
    {
        public ActiveMarqueeEventArgs(int index)
        {
            MarqueeIndex = index;
        }

        public int MarqueeIndex { get; private set; }
    }

    /// <summary>
    /// Marquee view controller.
    /// </summary>
    internal class MarqueeViewController : ViewController
    {
        /// <summary>
        /// Event fired when a page has been displayed.
        /// </summary>
        internal event EventHandler<PageableScrollView<MarqueeCell>.PreparePageForDisplayEventArgs> PageDidDisplayHandler;

        /// <summary>
        /// Event fired when an marquee has been chosen.
        /// </summary>
        internal event EventHandler<ActiveMarqueeEventArgs> MarqueeEntered;

        /// <summary>
        /// Event fired when the active marquee has changed.
        /// Should only be used from the view.
        /// </summary>
        internal event EventHandler<ActiveMarqueeEventArgs> ActiveMarqueeChanged;

        /// <summary>
        /// The the last page loading completed event.
        /// </summary>
        internal event EventHandler<ActiveMarqueeEventArgs> ActiveMarqueeLoadingComplete;

        /// <summary>
        /// Gets the index of the active marquee.
        /// </summary>
        /// <value>The index of the active marquee.</value>
        private int ActiveMarqueeIndex
        {
            get { return GetView<MarqueeView>().CurrentPageIndex; }
        }

        /// <summary>
        /// Sets the marquees.
        /// </summary>
        /// <value>The marquees.</value>
        public List<MarqueeModel> Marquees
        {
            set
            {
                GetView<MarqueeView>().Marquees = value;
            }
        }

        /// <summary>
        /// If you need updates to the marquees, you'll need to call this
        /// after you set data.
        /// </summary>
        public void Init()
        {
            // The view's Init loads the prefab, so Marquees should be set after this, or layout
            // runs without it.
            GetView<MarqueeView>().Init();

            // Make sure we're set up for the first page.
            LayoutForPage(0);
            // Listeners hear about page 0 at once, because no scroll has happened yet to raise the
            // event.
            PageDidDisplayHandler.InvokeIfNotNull(this, new PageableScrollView<MarqueeCell>.PreparePageForDisplayEventArgs(0));
        }

        /// <summary>
        /// Configure the control panel at the bottom of the view.
        /// </summary>
        /// <param name="timerText">Timer text.</param>
        /// <param name="buttonText">Button text.</param>
        public void ConfigureControlPanel(string timerText, string buttonText, bool buttonState = true)
        {
            GetView<MarqueeView>().ConfigureControlPanel(timerText, buttonText, buttonState);
        }

    	/// <summary>
    	/// Register for paging notifications.
    	/// </summary>
    	protected override void ViewWillAppear()
        {
            var view = GetView<MarqueeView>();
            // Page changes are subscribed on WillAppear and the other events on DidAppear; all are
            // removed together in ViewWillDisappear.
            view.SelectedPageChanged += LayoutPageHandler;
        }

    	/// <summary>
    	/// Register for enter notification.
    	/// </summary>
    	protected override void ViewDidAppear()
        {
            var view = GetView<MarqueeView>();
            view.EnterButtonPressed += EnterButtonPressedHandler;
            view.UpdateActiveMarquee += UpdateActiveMarqueeHandler;
            view.LoadingCompleted += LoadingCompletedHandler;
        }

    	/// <summary>
    	/// Clean up.
    	/// </summary>
		protected override void ViewWillDisappear()
		{
            var view = GetView<MarqueeView>();
            view.SelectedPageChanged -= LayoutPageHandler;
            view.EnterButtonPressed -= EnterButtonPressedHandler;
            view.UpdateActiveMarquee -= UpdateActiveMarqueeHandler;
            view.LoadingCompleted -= LoadingCompletedHandler;
		}

        /// <summary>
        /// Handler for paging updates.
        /// </summary>
        private void LayoutPageHandler(object sender, EventArgs args)
        {
            var view = GetView<MarqueeView>();
            LayoutForPage(view.CurrentPageIndex);

            PageDidDisplayHandler.InvokeIfNotNull(this, new PageableScrollView<MarqueeCell>.PreparePageForDisplayEventArgs(view.CurrentPageIndex));
        }

        /// <summary>
        /// Delegate for entering our tournament.
        /// </summary>
        private void EnterButtonPressedHandler(object sender, EventArgs args)
        {
            // The active index is the view's current page, so Enter acts on whichever banner is
            // showing.
            MarqueeEntered.InvokeIfNotNull(this, new ActiveMarqueeEventArgs(ActiveMarqueeIndex));
        }

        /// <summary>
        /// Delegate for update request.
        /// </summary>
        private void UpdateActiveMarqueeHandler(object sender, EventArgs args)
        {
            // This is raised every frame from the view's Update.
            ActiveMarqueeChanged.InvokeIfNotNull(this, new ActiveMarqueeEventArgs(ActiveMarqueeIndex));
        }

        /// <summary>
        /// Delegate for page load complete.
        /// </summary>
        private void LoadingCompletedHandler(object sender, EventArgs args) {
            ActiveMarqueeLoadingComplete.InvokeIfNotNull (this, new ActiveMarqueeEventArgs (ActiveMarqueeIndex));
        }

        /// <summary>
        /// Lays out for page.
        /// </summary>
        /// <param name="page">Page.</param>
        private void LayoutForPage(int page)
        {
            GetView<MarqueeView>().IndicatedPage = page;
        }
    }
}
