using System;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.EventLobby
{
    /// <summary>
    /// Event tile view controller.
    /// </summary>
    public class EventTileViewController : ViewController
    {
        /// <summary>
        /// Event fired when the tile is chosen.
        /// </summary>
        internal event EventHandler<EventTileEventArgs> EventTileChosen;
    	/// <summary>
        /// Event fired when an update is requested.
        /// </summary>
        internal event EventHandler<EventTileEventArgs> EventTileNeedsUpdate;
        /// <summary>
        /// Event fired when page loading completed.
        /// </summary>
        internal event EventHandler<EventTileEventArgs> EventTileLoadingCompleted;
        
        /// <summary>
    	/// Sets the scroll parent.
        /// Used to make sure that the tile's button doesn't block
        /// scrolling the parent.
    	/// </summary>
    	/// <value>The scroll parent.</value>
    	internal UIScrollView ScrollParent
    	{
    		set
    		{
                // Make sure the button doesn't block scrolling
                GetView<EventTileView>().GetComponent<UIDragScrollView>().scrollView = value;
    		}
    	}

    	/// <summary>
    	/// Register for notifications, now that we're going to be on screen.
    	/// </summary>
    	protected override void ViewDidAppear()
        {
            // We're going to need to know about the click
            var view = GetView<EventTileView>();
            // These subscriptions pair with the removals in ViewWillDisappear. Adding them in any
            // other hook would register them twice on a repeat appearance.
            view.TileButtonPressed += TileButtonPressedHandler;
            view.UpdateTile += UpdateTileHandler;
            view.LoadingCompleted += LoadingCompletedHandler;
        }

    	/// <summary>
    	/// Deregister the notifications
    	/// </summary>
    	protected override void ViewWillDisappear()
        {
            // Detach so per-frame update requests and late image callbacks from a hidden tile no
            // longer reach this controller's listeners.
            var view = GetView<EventTileView>();
            view.TileButtonPressed -= TileButtonPressedHandler;
            view.UpdateTile -= UpdateTileHandler;
            view.LoadingCompleted -= LoadingCompletedHandler;
        }

    	/// <summary>
        /// Decorates the view with content.
    	/// </summary>
        internal void Configure(EventTileSpec spec)
        {
            GetView<EventTileView>().Configure(spec);
        }

    	/// <summary>
        /// Notify our delegate that we were pressed.
    	/// </summary>
        private void TileButtonPressedHandler(object sender, EventTileEventArgs args)
        {
            // Chosen events name this controller as sender, while the update and loading events
            // forward the view as sender.
            EventTileChosen.InvokeIfNotNull(this, args);
        }

    	/// <summary>
        /// Notify our delegate that update was requested.
    	/// </summary>
        private void UpdateTileHandler(object sender, EventTileEventArgs args)
        {
            // This runs every frame from the view's Update, so its handlers should stay cheap.
            EventTileNeedsUpdate.InvokeIfNotNull(sender, args);
        }

    	/// <summary>
        /// Notify our delegate that page loading completed.
    	/// </summary>
        private void LoadingCompletedHandler(object sender, EventTileEventArgs args)
        {
            EventTileLoadingCompleted.InvokeIfNotNull(sender, args);
        }
    }
}
