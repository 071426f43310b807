/*
 * Builds one row of event tiles and passes their events up. Init must run once, after the row is
 * placed in its scroll view. It creates EventLobbySettings.EventTilesPerRow tile controllers in
 * the row view's slots and hooks their chosen, needs-update and loading-completed events. Those
 * events are raised again with the row as sender. Configure then routes each EventTileSpec to the
 * tile that matches its IndexOnRow.
 */
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Constants;


namespace MeldeVex.Client.Assets.Scripts.Components.EventLobby
{
	//This viewManager only really exists to serve as a stepping stone to much more complex structure when we need it.
	//One of which may be a swipe through list
	public class EventTileRowViewController : ViewController
	{
		internal event EventHandler<EventTileEventArgs> EventTileOnRowChosen;
		internal event EventHandler<EventTileEventArgs> EventTileOnRowNeedsUpdate;
		internal event EventHandler<EventTileEventArgs> EventTileOnRowLoadingCompleted;

		internal void Init()
		{
			for(int i = 0; i < EventLobbySettings.EventTilesPerRow; i++)
			{

			    var tileParent = GetView<EventTileRowView>().GetParentForTile(i);
			    var vc        = this.InstantiateChildUiViewController<EventTileViewController>(tileParent, false);
			    
			    vc.EventTileChosen += EventTileChosenHandler;
			    vc.EventTileNeedsUpdate += EventTileNeedsUpdateHandler;
			    vc.EventTileLoadingCompleted += EventTileLoadingCompleteHandler;

			    // Looks two levels up from this row for the UIScrollView. The lookup repeats for
			    // each tile but finds the same component, and each tile receives it as
			    // ScrollParent.
			    var scrollParent = gameObject.transform.parent.parent.gameObject.GetComponent<UIScrollView>();
			    WoFDebug.Assert(scrollParent != null, "This View Controller must be immediately under a table in a scrollview");
			    vc.ScrollParent = scrollParent;
			}
		}

		/// <summary>
		/// Removes the handlers that Init added from every tile child.
		/// </summary>
		protected override void ViewWillDisappear()
		{
			foreach (var child in Children)
			{
				var eventTileVc = child as EventTileViewController;
                if (eventTileVc != null)
                {
                    eventTileVc.EventTileChosen -= EventTileChosenHandler;
                    eventTileVc.EventTileNeedsUpdate -= EventTileNeedsUpdateHandler;
                    eventTileVc.EventTileLoadingCompleted -= EventTileLoadingCompleteHandler;
                }
            }
		}
		
		/// <summary>
		/// Counts only tile children, so other children do not shift the position. With two tiles
		/// and IndexOnRow 1, the second tile is configured and made visible. The other tiles stay
		/// as they are, and an out-of-range index changes nothing.
		/// </summary>
		internal void Configure(EventTileSpec spec)
		{
			var view = GetView<EventTileRowView>();
			var i = 0;
			foreach (var child in Children)
			{
				if (child is EventTileViewController)
				{
					if (spec.IndexOnRow == i)
					{
						((EventTileViewController)child).Configure(spec);
						child.SetViewIsVisible(true);
					}

					i++;
				}
			}
		}
		                                                        
        private void EventTileChosenHandler(object sender, EventTileEventArgs args)
        {
            EventTileOnRowChosen.InvokeIfNotNull(this, args);
        }
		
		private void EventTileNeedsUpdateHandler(object sender, EventTileEventArgs args)
		{
			EventTileOnRowNeedsUpdate.InvokeIfNotNull(this, args);
		}
		
		private void EventTileLoadingCompleteHandler(object sender, EventTileEventArgs args)
		{
			EventTileOnRowLoadingCompleted.InvokeIfNotNull(this, args);
		}
	}
}
