/*
 * Builds the daily tab of the event lobby: marquees at the top, event tiles in rows below, and
 * optional social, daily-achievement and Facebook rows, all created as child view controllers
 * inside the view's table contents. LayoutContent takes a snapshot of the lobby service's marquees
 * and events, starts one countdown timer per item, lays out every section and counts finished
 * loads until it can run the caller's completion handler at end of frame. Child controllers report
 * selections and update requests back through events. The handlers validate deep links, open the
 * detail view or follow links, and rebuild tile text from the shared timers. ResetTableContent
 * unsubscribes and removes the children, and runs before each new layout and whenever the view
 * disappears.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.EventLobby
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using AnalyticModels;
    using Configuration;
    using Extensions;
    using Extensions.CymetecExtensions;
    using Managers;
    using UnityEngine;
    using Services.Analytics;
    using Services.EventLobby;
    using Components.WorldTourLeaderboards;
    using Controls.Menu;
    using Components.Analytics.AnalyticModels;
    using Services.WorldTourLeaderboards;
    using Utilities;
    using Utilities.DateTimeTimer;
    using Utilities.ViewController;
    using TorneVik.Common;
    using Services.DeepLink;
    using Services.Social;
    using Services.Achievements;
    using Services.PlayerProfile;
    using ViewManagement;
    using MeldeVex.Common.Models.Locations;
    using MeldeVex.Common.Models.WorldTourLeague;
    using MeldeVex.Client.Assets.Scripts.Components.DeepLink;
    using MeldeVex.Client.Assets.Scripts.Constants;


    /// <summary>
    /// Controller for event lobby daily tab
    /// </summary>
	public class EventLobbyDailyViewController : ViewController, IEventLobbyTabContents
	{
        #region Fields
        
        // Sorting predicate used for sorting. This is a field because it is repeatedly used and we want to avoid extra garbage allocations each time it's used.
        static readonly Comparison<MarqueeModel> SortByOrderPred = ( x, y) => x.Order.CompareTo( y.Order);

        #endregion


	    #region Events

	    /// <summary>
	    /// Raised by OpenDeepLink just before a URL goes to the deep link service, so listeners
	    /// learn that the lobby is being left.
	    /// </summary>
	    internal event EventHandler NavigatingAway;

	    #endregion


        #region Properties

	    /// <summary>
	    /// Created on demand by LayoutMarquees and cleared by ResetTableContent, so each
	    /// LayoutContent call builds a new marquee controller.
	    /// </summary>
	    private MarqueeViewController MarqueeVC{ get; set;}

        /// <summary>
        /// Marquees sorted by Order. Marquee events report indexes into this list, so it must keep
        /// the same order as the list assigned to MarqueeVC.
        /// </summary>
        private List<MarqueeModel> Marquees { get; set; }

        /// <summary>
        /// Service events minus any whose Id matches a marquee. Tile indexes (EventIndex) point
        /// into this list.
        /// </summary>
        private List<EventModel> Events { get; set; }

        /// <summary>
        /// Countdown timers keyed by marquee or event Id, rebuilt by SynchronizeTimers on every
        /// layout and read by DescriptorForEvent.
        /// </summary>
        private Dictionary<int, DateTimeTimerModel> Timers { get; set; }

	    private List<EventTileRowViewController> TileRowVCs { get; set; }

        private SocialRowViewController SocialRowVC { get; set; }

	    private FacebookRowViewController FacebookRowVC { get; set; }

        private DailyAchievementRowViewController DailyAchievementVC { get; set; }

	    private EventLobbyDetailViewController DetailVC{ get; set;}

	    /// <summary>
	    /// Count of loads still outstanding before the initial layout counts as finished; see
	    /// LayoutContent for how it is seeded.
	    /// </summary>
	    private int PendingItemLoads { get; set; }

	    private bool InitialLoadingComplete { get; set; }

	    /// <summary>
	    /// Caller's callback from LayoutContent. It is invoked once by DailyItemLoadingComplete and
	    /// then cleared.
	    /// </summary>
	    private Action LoadingCompletionHandler { get; set; }

		private bool LoadingInProgress { get; set; }

		private bool LoadingPermitted { get; set; }

		/// <summary>
		/// Id of the event shown in DetailVC. Zero means no detail view is open.
		/// </summary>
		private int DetailEventId { get; set; }

	    #endregion


		#region ViewController Overrides

		/// <summary>
		/// Tearing the table down here means the next visit starts from a fresh LayoutContent
		/// rather than stale rows.
		/// </summary>
		protected override void ViewWillDisappear()
		{
			ResetTableContent();
		}

		#endregion

		
		#region ITabContents Adherence

		public void TabContentsWillShow()
		{
			// Before the first layout finishes there is nothing to refresh or fade, so showing the
			// tab does nothing until then.
			if ( InitialLoadingComplete)
			{
				var dailyView = GetView<EventLobbyDailyView>();
				dailyView.RefreshTableLayout();
				dailyView.FadeInContent( true );
			}
		}
		
		
		public void TabContentsDidHide()
		{
			if ( InitialLoadingComplete)
			{
				GetView<EventLobbyDailyView>().FadeInContent( false);
			}
		}


		public void ContentLoadDidStart()
		{
			GetView<EventLobbyDailyView>().FadeInContent( false);
		}


        public void FadeInContent( bool fadeIn)
        {
            GetView<EventLobbyDailyView>().FadeInContent( fadeIn);
        }

		#endregion


		#region Misc Helpers


        /// <summary>
        /// Integer division maps a flat event index to its row. For example, with two tiles per
        /// row, event 5 falls in row 2 at position 1.
        /// </summary>
        private int TileRowIndexForEvent( int eventIndex)
        {
            return eventIndex / EventLobbySettings.EventTilesPerRow;
        }
	

		#endregion


		#region Tile Layout Functions

		/// <summary>
		/// Reset must come first so the old children and their handlers are gone before new ones
		/// are created. PendingItemLoads is seeded as Events.Count + 2. It drops once per tile-row
		/// loading notice, once when the active marquee finishes loading and once from the
		/// end-of-frame callback in LayoutLobby. For example, 5 events give 7 pending loads.
		/// </summary>
		public void LayoutContent( Action onComplete)
		{
            var view = GetView<EventLobbyDailyView>();
            ResetTableContent();

		    LoadingInProgress = false;
            var service = Singleton<EventLobbyService>.Instance;
            // Copy into a new list so that sorting and filtering do not touch the service's
            // collections.
            Marquees = service.Marquees.ToList();
            Marquees.Sort( SortByOrderPred);
		    // Events already shown as marquees are left out of the tiles. This also keeps marquee
		    // and event Ids from clashing as timer keys in SynchronizeTimers.
		    Events = service.Events.Where( evt => Marquees.Find( marq => marq.Id == evt.Id) == null).ToList();

            InitialLoadingComplete = false;
            LoadingCompletionHandler = onComplete;
            PendingItemLoads = Events.Count + 2;

            // InitialLoadingComplete must be false before layout starts, otherwise
            // DailyItemLoadingComplete would ignore the notices that arrive during it.
            LayoutLobby();			
		}

        /// <summary>
        /// Timers are started before any section is configured because both the marquee control
        /// panel and the tile descriptions read them.
        /// </summary>
        private void LayoutLobby()
	    {
            var view = GetView<EventLobbyDailyView>();

            // Sync up timers for smoother experience syncing between top panel and tiles since they both show timers
            SynchronizeTimers();

			LayoutMarquees();
            LayoutTileRows();
		    // The social row needs the config flag, enough achievement level to unlock social
		    // challenges and a connected Facebook account. The Facebook row below needs an
		    // unconnected account, so the two rows never appear together.
		    if ( GameConfigurations.EventLobby.ShowFriendGames &&
                 Singleton<AchievementService>.Instance.AchievementData.Level >= GameConfigurations.SocialChallenge.UnlockLevel &&
                 Singleton<FacebookService>.Instance.IsFacebookConnected)
		    {
		        LayoutSocialRow();
		    }
            if ( GameConfigurations.EventLobby.ShowDailyAchievement)
            {
                LayoutAchievementRow();
            }
		    if ( GameConfigurations.EventLobby.ShowFacebookRow && !Singleton<FacebookService>.Instance.IsFacebookConnected)
		    {
		        LayoutFacebookRow();
		    }

		    // The table layout is refreshed one frame later, after the new children exist, and
		    // that callback also counts as one of the pending loads.
		    GameManager.Instance.DeferToEndOfFrame( () =>
            {
                view.RefreshTableLayout();
                DailyItemLoadingComplete();
            });
	    }


        private void LayoutMarquees()
	    {
            var view = GetView<EventLobbyDailyView>();

            // Layout marquee
            if ( MarqueeVC == null)
            {
                MarqueeVC = this.InstantiateChildUiViewController<MarqueeViewController>( view.TableContents, false);
				MarqueeVC.PageDidDisplayHandler += MarqueePageDidDisplayHandler;
			    MarqueeVC.MarqueeEntered += MarqueeEnteredHandler;
			    MarqueeVC.ActiveMarqueeChanged += ActiveMarqueeChangedHandler;
                MarqueeVC.ActiveMarqueeLoadingComplete += ActiveMarqueeLoadingCompleteHandler;
                MarqueeVC.Init();
            }

            // With no marquees the controller still exists but is hidden.
            if ( !Marquees.IsNullOrEmpty())
            {
				MarqueeVC.Marquees = Marquees;
                MarqueeVC.SetViewIsVisible( true, false);
            }
            else
            {
                MarqueeVC.SetViewIsVisible( false, false);
            }
	    }


        /// <summary>
        /// One row controller is created per group of EventTilesPerRow events, rounding up. For
        /// example, 5 events at two per row start rows at indexes 0, 2 and 4, giving 3 rows.
        /// RefreshTileRows then fills them.
        /// </summary>
        private void LayoutTileRows()
        {
            var view = GetView<EventLobbyDailyView>();

            // Remove old tile rows if present
            RemoveTileRows();

            TileRowVCs = new List<EventTileRowViewController>();

            // Layout tile rows
            // 2 events per table row
            for ( var i = 0; i < Events.Count; i += EventLobbySettings.EventTilesPerRow)
            {
				var tileRow = this.InstantiateChildUiViewController<EventTileRowViewController>( view.TableContents, true);
		        tileRow.Init();
		        TileRowVCs.Add( tileRow);

                tileRow.EventTileOnRowChosen += EventTileOnRowChosenHandler;
                tileRow.EventTileOnRowNeedsUpdate += EventTileOnRowNeedsUpdateHandler;
                tileRow.EventTileOnRowLoadingCompleted += EventTileOnRowLoadingCompletedHandler;
			}

		    RefreshTileRows();
		}


        private void LayoutSocialRow()
        {
            var view = GetView<EventLobbyDailyView>();

			// Reused if it already exists; ResetTableContent nulls it so a new layout creates it
			// again.
			if ( SocialRowVC == null)
            {
                SocialRowVC = this.InstantiateChildUiViewController<SocialRowViewController>( view.TableContents, true);
				SocialRowVC.NewGameRequested += NewGameRequestedHandler;
				SocialRowVC.GameListRequested += GameListRequestedHandler;
				SocialRowVC.SocialGameRequested += SocialGameRequestedHandler;
            }
        }


	    private void LayoutFacebookRow()
	    {
            var view = GetView<EventLobbyDailyView>();

	        if ( FacebookRowVC == null)
	        {
	            FacebookRowVC = this.InstantiateChildUiViewController<FacebookRowViewController>( view.TableContents, true);
	            FacebookRowVC.FacebookConnectContext = ConnectionInfo.FacebookConnectContext.EventLobby;
            }
	    }

        private void LayoutAchievementRow()
        {
            var view = GetView<EventLobbyDailyView>();

            // ResetTableContent does not remove this row, so an existing one is reused across
            // layouts.
            if ( DailyAchievementVC == null)
            {
                DailyAchievementVC = this.InstantiateChildUiViewController<DailyAchievementRowViewController>( view.TableContents, true);
            }
        }

        private void RemoveTileRows()
        {
            if ( TileRowVCs != null)
            {
                this.RemoveChildren( TileRowVCs);
                TileRowVCs = null;
            }
        }


		/// <summary>
		/// Each child's handlers are removed before the child itself, so a removed controller
		/// cannot call back into this one.
		/// </summary>
		private void ResetTableContent()
		{
			var view = GetView<EventLobbyDailyView>();

            if ( MarqueeVC != null)
            {
				MarqueeVC.PageDidDisplayHandler -= MarqueePageDidDisplayHandler;
			    MarqueeVC.MarqueeEntered -= MarqueeEnteredHandler;
			    MarqueeVC.ActiveMarqueeChanged -= ActiveMarqueeChangedHandler;
                MarqueeVC.ActiveMarqueeLoadingComplete -= ActiveMarqueeLoadingCompleteHandler;
                RemoveChild( MarqueeVC);
                MarqueeVC = null;
            }

            RemoveTileRows();

            // The Social and FB rows
            if ( SocialRowVC != null)
            {
                SocialRowVC.NewGameRequested -= NewGameRequestedHandler;
                SocialRowVC.GameListRequested -= GameListRequestedHandler;
                SocialRowVC.SocialGameRequested -= SocialGameRequestedHandler;
                RemoveChild( SocialRowVC);
                SocialRowVC = null;
            }
	        if ( FacebookRowVC != null)
	        {
	            RemoveChild( FacebookRowVC);
	            FacebookRowVC = null;
	        }


            // Reset scroll bounds now, so they are correct when we go to animate viewport back into view
            // If we don't do this, the scroll view will be holding too much content size for the time being
            // and it causes weird animation issues
            view.ResetScrollView();
		}


        /// <summary>
        /// Listeners are told about the navigation before the link is opened.
        /// </summary>
        private void OpenDeepLink( string url)
        {
            NavigatingAway.InvokeIfNotNull( this);
            Singleton<DeepLinkService>.Instance.OpenDeepLinkUri( url, false);
        }
        
		#endregion
		


		#region Delegate Handlers

        /// <summary>
        /// PageId is used directly as an index into Marquees, which relies on the marquee
        /// controller holding the same sorted list.
        /// </summary>
        private void MarqueePageDidDisplayHandler( object sender, PageableScrollView<MarqueeCell>.PreparePageForDisplayEventArgs args)
        {
            var marquee = Marquees[args.PageId];
            RefreshControlPanel( marquee);
        }


		/// <summary>
		/// The analytics open is tracked before validation, so it is recorded even when validation
		/// fails or the marquee has no URL.
		/// </summary>
		void MarqueeEnteredHandler( object sender, ActiveMarqueeEventArgs args)
		{
			var marquee = Marquees[args.MarqueeIndex];
            Singleton<AnalyticsService>.Instance.TrackMarqueeOpen( marquee, AnalyticModels.EventLobby.Path.TodayProgramming);
            Singleton<EventLobbyService>.Instance.ValidateDeepLink( new EventlikeFacade( marquee), success =>
            {
                if ( !success) { return; }
                if ( !string.IsNullOrEmpty( marquee.DeepLinkUrl))
                {
                    OpenDeepLink( marquee.DeepLinkUrl);
                }
            });
		}


        void ActiveMarqueeChangedHandler( object sender, ActiveMarqueeEventArgs args)
		{
			var marquee = Marquees[args.MarqueeIndex];
            RefreshControlPanel( marquee);
		}

        /// <summary>
        /// The index is checked because a tile can report an index that no longer fits a rebuilt
        /// Events list. Validation decides whether to go on. An event without a deep link opens the
        /// in-lobby detail view; one with a link follows it. Analytics are tracked only after
        /// validation succeeds.
        /// </summary>
        void EventTileOnRowChosenHandler( object sender, EventTileEventArgs args)
        {
            if ( args.EventIndex < 0 || args.EventIndex >= Events.Count)
            {
                WoFDebug.AssertFormatted( false, "Event data in lobby seems to be out sync. How did this happen? Index={0}, Count={1}" + args.EventIndex, Events.Count);
                return;
            }

            var eventData = Events[args.EventIndex];

            Singleton<EventLobbyService>.Instance.ValidateDeepLink( new EventlikeFacade( eventData), success =>
            {
                if ( !success) { return; }
                if ( string.IsNullOrEmpty( eventData.DeepLinkUrl))
                {
                    OpenEventDetails( eventData);
                }
                else
                {
                    OpenDeepLink( eventData.DeepLinkUrl);
                }

                Singleton<AnalyticsService>.Instance.TrackEventTileOpen( eventData, AnalyticModels.EventLobby.Path.TodayProgramming);
            });
        }


        /// <summary>
        /// Called when a tile's timer-driven text needs refreshing. The description is computed
        /// from this controller's shared timers rather than per-tile timers.
        /// </summary>
        void EventTileOnRowNeedsUpdateHandler( object sender, EventTileEventArgs args)
        {
            if ( args.EventIndex < 0 || args.EventIndex >= Events.Count)
            {
                WoFDebug.AssertFormatted( false, "Event data in lobby seems to be out sync. How did this happen? Index={0}, Count={1}" + args.EventIndex, Events.Count);
                return;
            }

            var rowIndex = TileRowIndexForEvent( args.EventIndex);
            var eventData = Events[args.EventIndex];
            var desc = DescriptorForEvent( eventData.Id, eventData.Title, eventData.Subtitle);

            // If the detail VC exists and displays this event, update it instead of updating the tile on row
            if ( DetailVC != null && DetailEventId == eventData.Id)
            {
                DetailVC.RefreshEvent( eventData, desc);
            }
            else
            {
                // Urgh. We need to update a minor aspect of the event tile data that's being driven by a timer
                // Rather than synchronizing each individual tile timer directly with an event tiles data,
                // use the cheaper timers we store here in the controller and copy in the updated description
                // at the same time we update the rest of the data

                var eventTileData = new EventTileSpec()
                {
                    IndexOnRow = args.IndexOnRow,
                    EventIndex = args.EventIndex,
                    Description = desc,
                    ImageURL = null,
                    Counter = CounterFieldForEvent(eventData),
                    LocationKey = LocationForEvent(eventData),
                    LeagueIconURI = LeagueIconURIForEvent(eventData)
                };
                
                // Deeplink to finished tournaments need to send you to the World Tour menu
                if ( IsDeepLinkForFinishedTournament( new EventlikeFacade( eventData), eventData.DeepLinkUrl))
                {
                    eventTileData.Description = "COMING SOON!";
                }

                // The tile's row is found by integer division of its event index.
                TileRowVCs[rowIndex].Configure( eventTileData);
            }
        }


        void EventTileOnRowLoadingCompletedHandler( object sender, EventTileEventArgs args)
        {
            DailyItemLoadingComplete();
        }


        private void ActiveMarqueeLoadingCompleteHandler( object sender, ActiveMarqueeEventArgs args)
        {
            DailyItemLoadingComplete();
        }


        /// <summary>
        /// True only for a tournament deep link that is not a fast-play tournament and whose
        /// tournament does not exist. Because &amp;&amp; short-circuits, the URI is built and
        /// checked only when the first two tests pass.
        /// </summary>
        bool IsDeepLinkForFinishedTournament( IEventlike evt, string deepLinkUri)
        {
            return Singleton<EventLobbyService>.Instance.IsTournamentDeepLink( evt) &&
                   !evt.IsFastPlayTournament() &&
                   !DeepLinkActionFactory.TournamentExists( new Uri( deepLinkUri));
        }


		private void NewGameRequestedHandler( object sender, EventArgs args)
		{
			GameManager.Instance.ShowSocialChallengeMenuNewGame( SocialChallengeMenu.SocialChallengeMenuSettings.AnalyticsChallengeMenuOpen.DeepLink, ReturnFromSocialChallengeStart);
		}
		
		
		/// <summary>
		/// The midpoint callback runs inside a manual view transition, and then the EventLobby
		/// state is requested so the player returns to the lobby.
		/// </summary>
		private void ReturnFromSocialChallengeStart( Action onMidPoint)
		{
			Singleton<ViewManager>.Instance.ManualTransition( () =>
			{
				onMidPoint.SafeCall();

                // After deep link, ask for last transition point
                GameManager.Instance.RequestState( "EventLobby", null);

			}, null, ViewTransitionCategory.Default);
		}


		/// <summary>
		/// Opens the games list only after the deep link service validates social challenges; the
		/// event arguments are not used.
		/// </summary>
		private void GameListRequestedHandler( object sender, EventArgs args)
		{
			Singleton<DeepLinkService>.Instance.ValidateSocialChallenge( success =>
			{
				if ( !success) { return; }
				GameManager.Instance.ShowSocialChallengeMenuGamesList( SocialChallengeMenu.SocialChallengeMenuSettings.AnalyticsChallengeMenuOpen.DeepLink);
			});
		}


		/// <summary>
		/// Behaves the same as GameListRequestedHandler; the profile button arguments are ignored.
		/// </summary>
		private void SocialGameRequestedHandler( object sender, ProfileButtonPressedArgs args)
		{
			Singleton<DeepLinkService>.Instance.ValidateSocialChallenge( success =>
			{
				if ( !success) { return; }
				GameManager.Instance.ShowSocialChallengeMenuGamesList( SocialChallengeMenu.SocialChallengeMenuSettings.AnalyticsChallengeMenuOpen.DeepLink);
			});
		}


        /// <summary>
        /// With an empty deep link nothing happens and the detail view stays open.
        /// </summary>
        private void DetailsActionRequestedHandler( object sender, EventDetailEventArgs args)
        {
            // Having a deep link is the same as "playing" this tile, so close *first* and deeplink to play after the transition out is done.
            if ( !string.IsNullOrEmpty( args.DeepLink))
            {
                CloseEventDetails( () => OpenDeepLink( args.DeepLink));
            }
        }

		private void CloseDetailsRequestedHandler( object sender, EventArgs args)
		{
			CloseEventDetails();
		}

		#endregion


		#region Misc Helper Functions


        /// <summary>
        /// Ignored once initial loading is done, so later tile or marquee notices do not run the
        /// completion again. When the count reaches zero or below, the flag, the callback and its
        /// clearing are deferred to end of frame.
        /// </summary>
        private void DailyItemLoadingComplete()
        {
            if ( InitialLoadingComplete) { return; }

            PendingItemLoads--;
            if ( PendingItemLoads <= 0)
            {
                var dailyView = GetView<EventLobbyDailyView>();

                GameManager.Instance.DeferToEndOfFrame( () =>
                {
                    // Handle the loading completion
                    InitialLoadingComplete = true;
                    LoadingCompletionHandler.SafeCall();
                    LoadingCompletionHandler = null;
                });
            }
        }
        
        /// <summary>
        /// A new dictionary is built on each layout. Marquee and event Ids do not collide because
        /// LayoutContent filters shared Ids out of Events, but a repeated Id within one list would
        /// make Add throw.
        /// </summary>
        private void SynchronizeTimers()
        {
            Timers = new Dictionary<int, DateTimeTimerModel>();

            foreach ( var marquee in Marquees)
            {
                var timer = new DateTimeTimerModel( ":");
		        timer.Start( marquee.EndTime);
                Timers.Add( marquee.Id, timer);
            }

            foreach ( var evnt in Events)
            {
                var timer = new DateTimeTimerModel( ":");
		        timer.Start( evnt.EndTime);
                Timers.Add( evnt.Id, timer);
            }
        }


        /// <summary>
        /// A finished tournament link shows the fixed label with the button passed false; otherwise
        /// the normal description is shown with true.
        /// </summary>
        void RefreshControlPanel( MarqueeModel marquee)
        {
            var desc = DescriptorForEvent( marquee.Id, marquee.Title, marquee.Subtitle);
            if ( IsDeepLinkForFinishedTournament( new EventlikeFacade( marquee), marquee.DeepLinkUrl))
            {
                MarqueeVC.ConfigureControlPanel( "COMING SOON!", marquee.ButtonText, false);
            }
            else
            {
                MarqueeVC.ConfigureControlPanel( desc, marquee.ButtonText, true);
            }
        }


		/// <summary>
		/// Walks Events in steps of EventTilesPerRow and fills each position in the row. Positions
		/// past the end of Events are skipped, so the last row can be partly filled. For example,
		/// with 5 events and two per row, row 2 gets only position 0.
		/// </summary>
		private void RefreshTileRows()
        {
		    for ( var i = 0; i < Events.Count; i += EventLobbySettings.EventTilesPerRow)
            {
                // Populate tiles in our new row
                var tileRow = TileRowVCs[TileRowIndexForEvent( i)];
                for ( var j = 0; j < EventLobbySettings.EventTilesPerRow; j++)
                {
                    var eventIndex = i + j;
                    if ( eventIndex < Events.Count)
                    {
                        var eventData = Events[i + j];
                        var eventTileData = new EventTileSpec()
                        {
                            IndexOnRow = j,
                            EventIndex = i + j,
                            Description = DescriptorForEvent( eventData.Id, eventData.Title, eventData.Subtitle),
                            ImageURL = eventData.IconUrl,
                            Counter = CounterFieldForEvent(eventData),
                            LocationKey = LocationForEvent(eventData),
                            LeagueIconURI = LeagueIconURIForEvent(eventData)
                        };

                        tileRow.Configure( eventTileData);
                    }
                }
            }
		}


        /// <summary>
        /// A non-empty subtitle always wins. An empty subtitle with a timer gives "ENDS IN " plus
        /// the remaining time, and a null timer entry falls back to the title. With no timer entry
        /// the empty subtitle is returned unchanged.
        /// </summary>
        private string DescriptorForEvent( int eventID, string title, string subtitle)
        {
            var desc = subtitle;
            if ( string.IsNullOrEmpty( desc) && Timers != null && Timers.ContainsKey( eventID))
            {            
                var timer = Timers[eventID];
                if ( timer != null)
                {
                    desc = "ENDS IN " + timer.FormattedTimeRemaining();
                }
                else
                {
                    desc = title;
                }
            }

            return desc;
        }

        /// <summary>
        /// World Tour events show the collection progress for the local player's location. World
        /// Tour leaderboard events show the league rank only when it is set and non-zero. All other
        /// events get null.
        /// </summary>
        private string CounterFieldForEvent( EventModel evt)
        {
            var facade = new EventlikeFacade( evt);
            string counter = null;
            if ( facade.IsWorldTour())
            {
                var location = Singleton<PlayerProfileService>.Instance.GetLocationForLocalPlayer();
                var collection = Singleton<InventoryManager>.Instance.GetCollectibleCollection( location.Key);
                counter = collection.GetCollectionProgressText();
            }
            else if (facade.IsWorldTourLeaderboards())
            {
                var rank = Singleton<WorldTourLeaderboardsService>.Instance.PlayerLeagueRank;
                if ( rank != null && rank != 0)
                {
                    counter = ((int)rank).RankFormat( false);
                }
            }

            return counter;
        }

		/// <summary>
		/// Only World Tour events get a location, the local player's current one; others return
		/// null.
		/// </summary>
		private LocationKey LocationForEvent( EventModel evt)
		{
            var facade = new EventlikeFacade( evt);
            if ( !facade.IsWorldTour()) { return null;}
            var location = Singleton<PlayerProfileService>.Instance.GetLocationForLocalPlayer();
            return location.Key;
		}

		/// <summary>
		/// A badge sprite name is returned only for World Tour leaderboard events when the player
		/// is qualified in the active season.
		/// </summary>
		private string LeagueIconURIForEvent( EventModel evt)
		{
			var facade = new EventlikeFacade( evt);
			if ( !facade.IsWorldTourLeaderboards() ) { return null; }
			
			var playerStatus = Singleton<WorldTourLeaderboardsService>.Instance.PlayerStatusForActiveSeason;
			if ( playerStatus == PlayerStatusInWTSeason.Qualified)
			{
				var league = Singleton<WorldTourLeaderboardsService>.Instance.GetCurrentWorldTourLeague();
				return league.GetBadgeSpriteName();
			}

			return null;
		}
        
        /// <summary>
        /// The detail controller is created and subscribed only once and reused for later events.
        /// DetailEventId is set before display so that update requests for this event go to it.
        /// </summary>
        private void OpenEventDetails( EventModel evt)
        {
            if ( DetailVC == null)
            {
                DetailVC = ViewControllerExtensions.InstantiateUiViewController<EventLobbyDetailViewController>();
                Singleton<ViewManager>.Instance.AddViewController( DetailVC);

                DetailVC.DetailsActionRequested += DetailsActionRequestedHandler;
                DetailVC.CloseDetailsRequested += CloseDetailsRequestedHandler;
            }

            DetailEventId = evt.Id;
            var desc = DescriptorForEvent( evt.Id, evt.Title, evt.Subtitle);
            DetailVC.DisplayEvent( evt, desc);
        }

        /// <summary>
        /// Unsubscribes and hands removal to the view manager with onComplete, which lets a deep
        /// link wait until the detail view has transitioned out. Clearing DetailVC and
        /// DetailEventId sends later updates back to the tiles.
        /// </summary>
        private void CloseEventDetails( Action onComplete = null)
        {
            if ( DetailVC == null)
            {
                WoFDebug.Assert( false, "Tried to close Event Details when none exists. Must be a bug?");
                return;
            }

            DetailVC.DetailsActionRequested -= DetailsActionRequestedHandler;
            DetailVC.CloseDetailsRequested -= CloseDetailsRequestedHandler;
            Singleton<ViewManager>.Instance.RemoveViewController( DetailVC, onComplete);
            DetailVC = null;
            DetailEventId = 0;
        }


		#endregion      	
	}
}
