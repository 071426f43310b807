/*
 * Drives one tab of the World Tour leaderboard. On load it fixes the tab's analytics page name and
 * the player's rank; on each appearance it checks the player's season status, fetches entries from
 * WorldTourLeaderboardsService and builds one entry view controller per entry in the view's scroll
 * table. League and Global tabs with a known rank fetch the top three plus a window around the
 * player, and put load-more buttons at rank gaps; each press fetches five more ranks and splices
 * them in. PlayerRank, the entry controller list, the goal entry and ActiveTabViewOption are
 * shared across these steps. Scrolling to the chosen target is hooked onto the table's
 * onReposition and unhooked once it runs.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Components.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using WorldTourLeagueErrors = MeldeVex.Common.Constants.Errors.WorldTourLeague;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Leaderboards;
using MeldeVex.Common.Models.Tournaments;
using MeldeVex.Common.Models.WorldTourLeague;
using MeldeVex.Client.Assets.Scripts.Utilities.ViewController;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
	// NOTE: Some functions are executed with the DeferToEndOfFrame. At lot of this functions are executed 
	// one after another and ready to be ready the data from the services or change the content of the page,
	// but this functions are executed only when all UI components are ready. 
	public class WorldTourLeaderboardsScrollViewController : ViewController, 
		IDomainEventHandler, 
		IDomainEventHandler<FacebookConnectedEvent>, 
		IDomainEventHandler<EquippedVanityItemsEvent>,
		ITabContents
    {
		// We may need the event for other purpose so we would like pass an extra object.
		internal event EventHandler LeaderboardUpdated;
		/// <summary>
		/// Raised after the grid is filled, after extra entries are inserted and after a view
		/// option is applied, so listeners can refresh header text.
		/// </summary>
		internal event EventHandler LeaderboardHeaderInfoUpdated;

		// View Components
		internal WorldTourLeaderboardsEntryViewController PlayerEntryVC { get; private set; }
		/// <summary>
		/// The entry that shows the promotion goal label; chosen by FindMyGoalEntry on the League
		/// tab only, and cleared with its label hidden before each new search.
		/// </summary>
		WorldTourLeaderboardsEntryViewController MyGoalEntryVC { get; set; }
		/// <summary>
		/// Every entry controller made by CreateEntryView; ClearGrid removes them as children and
		/// empties it. It is created in ViewDidLoad, before any fetch can add to it.
		/// </summary>
		List<WorldTourLeaderboardsEntryViewController> LeaderboardEntryVCs { get; set; }

		/// <summary>
		/// Read in ViewDidLoad to pick the page name and rank source, so it has to be assigned
		/// before the view loads.
		/// </summary>
		internal WorldTourLeaderboardsView.WorldTourLeaderboardsTabType TabType { get; set; }
		LeaderboardLoadType loadType { get; set; }
		/// <summary>
		/// Analytics page name; it stays unset for a tab type the switch in UpdatePage does not
		/// list, and then TrackPageView sends nothing.
		/// </summary>
		string Page { get; set; }
		/// <summary>
		/// Null while the rank is unknown. On League and Global its presence decides whether the
		/// two-window fetch is used. On Friends it is derived from the sorted friends list.
		/// </summary>
		internal int? PlayerRank { get; private set; }
		/// <summary>
		/// Row whose UserId matches the local player; kept so an equipped vanity frame can be
		/// applied to it.
		/// </summary>
		WorldTourLeaderboardsEntryViewController UserEntryVC { get; set; }

		/// <summary>
		/// True until the tab first becomes invisible, so the first visibility does not track a
		/// second page view on top of the one UpdateLeaderboard already sends.
		/// </summary>
		bool IsFirstAppearanceAfterLoad { get; set; }
        
		/// <summary>
		/// Leaderboard ranks are numbered from 1.
		/// </summary>
		const long TopStartRank = 1;
		// Initially we will display 3 users
		const int TopPageSize = 3;
		// When we press on the button we will get 5 extra users. 
		const int LoadMorePageSize = 5;
		// First, we will get 16 ranks, 5 over us + myself + 10 users after me.
		const int AboveMePageSize = 5;
		/// <summary>
		/// Together with AboveMePageSize this gives a window of 5 + 1 + 10 = 16 ranks. It is also
		/// used to tell whether the window came back full.
		/// </summary>
		const int UnderMePageSize = 10;
		/// <summary>
		/// Once the table's children plus an incoming page would exceed this,
		/// InsertAdditionalEntries stops offering further load-more buttons.
		/// </summary>
		const int MaximumNumberOfEntries = 100;
		LeaderboardsConstants.LeaderboardsTabViewOption activeTabViewOption;
		/// <summary>
		/// Set by ApplyLeaderboardViewOption, and read by ScrollToActiveTarget and
		/// UpdateMyGoalEntry to pick the scroll target and the goal label state.
		/// </summary>
		LeaderboardsConstants.LeaderboardsTabViewOption ActiveTabViewOption
		{
			get
			{
				return activeTabViewOption;
			}
			set
			{
				activeTabViewOption = value;
			}
		}

		/// <summary>
		/// Called once the season status alert is acknowledged; it may be unset, which SafeCall
		/// tolerates.
		/// </summary>
		internal Action DismissWTLView { get; set; }

		/// <summary>
		/// Exposes the controller's own visibility to the tab container.
		/// </summary>
		bool ITabContents.IsViewVisible
		{
			get
			{
				return IsViewVisible;
			}
		}

		/// <summary>
		/// UpdatePage and UpdatePlayerStatus run here, so Page and PlayerRank are ready before
		/// ViewWillAppear fetches and tracks.
		/// </summary>
		protected override void ViewDidLoad()
		{
            WorldTourLeaderboardsScrollView view = GetView<WorldTourLeaderboardsScrollView>();
			view.Init(TabType);
			view.HideUnqualifiedMessage();
			UpdatePage();
			UpdatePlayerStatus();

			loadType = LeaderboardLoadType.Standard;
			LeaderboardEntryVCs = new List<WorldTourLeaderboardsEntryViewController>();
			IsFirstAppearanceAfterLoad = true;
		}

		/// <summary>
		/// Maps the tab type to the page name passed to analytics tracking.
		/// </summary>
		void UpdatePage()
		{
			switch (TabType)
			{
				case WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.League:
					Page = "level_leaderboard";
					break;
				case WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.Global:
					Page = "global_leaderboard";
					break;
				case WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.Friends:
					Page = "friends_leaderboard";
					break;
			}
		}

        /// <summary>
        /// Does nothing when there is no active season, which leaves PlayerRank as it was. The
        /// Friends tab is not handled here; its rank is set later when the friends list is sorted.
        /// </summary>
        public void UpdatePlayerStatus()
        {
            WorldTourLeaderboardsScrollView view = GetView<WorldTourLeaderboardsScrollView>();
            WorldTourLeagueSeason worldTourLeagueSeason = WorldTourLeaderboardsService.Instance.ActiveSeason;
            if (worldTourLeagueSeason != null)
            {
                switch (TabType)
                {
                    case WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.League:
                        PlayerRank = WorldTourLeaderboardsService.Instance.PlayerLeagueRank;
                        view.UpdatePlayerStatus(PlayerRank);
                        break;
                    case WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.Global:
                        List<TournamentRankPrize> globalPrizes = worldTourLeagueSeason.GlobalPrizes;
                        WorldTourLeaguePlayerStatusResponse playerStatus = WorldTourLeaderboardsService.Instance.PlayerStatus;
                        // A missing player status leaves the Global rank null, so the tab later
                        // falls back to a single default fetch.
                        PlayerRank = playerStatus != null ? playerStatus.GlobalRank : (int?)null;
                        view.UpdatePlayerStatus(globalPrizes, PlayerRank);
                        break;
                }
            }
        }

        /// <summary>
        /// Registers for domain events on every appearance, fills the League description, then
        /// reloads the leaderboard with TrackPageView as the completion.
        /// </summary>
        protected override void ViewWillAppear()
		{
			DomainEvents.RegisterDomainEventHandler(this);

			if (TabType == WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.League)
			{
				WorldTourLeague currentLeague = GetCurrentLeague();
				WorldTourLeague nextLeague = GetNextLeague(currentLeague);
				WorldTourLeaderboardsScrollView view = GetView<WorldTourLeaderboardsScrollView>();
				// GetNextLeague returns the current league when none ranks higher, so equality
				// means the player is in the top league.
				if (currentLeague == nextLeague)
				{
					// If we are already in the top league.
					int demotionPosition = currentLeague.GetDemotionPosition();
					// The demotion text is only set when the demotion position falls inside the
					// shard; otherwise the description is left as it was.
					if (demotionPosition < currentLeague.MaxShardSize)
					{
						view.LeagueDescription = string.Format("Avoid placing {0} to {1} to remain in {2}!", demotionPosition, currentLeague.MaxShardSize, currentLeague.GetLeagueName());
					}
				}
				else
				{
					int promotionPosition = currentLeague.PromotionThreshold.Value;
					// With a threshold of 10 the text reads "Finish in the top 10 to be promoted
					// to …"; a threshold of 1 uses the single-place wording, with the rank joined
					// to its RankSuffix.
					string promotionPlacement = promotionPosition > 1 ? promotionPosition.ToString() : promotionPosition + promotionPosition.RankSuffix();
					string format = promotionPosition > 1 ? "Finish in the top {0} to be promoted to {1}!" : "Finish in {0} place to be promoted to {1}!";
					view.LeagueDescription = string.Format(format, promotionPlacement, nextLeague.GetLeagueName());
				}
			}

			UpdateLeaderboard(TrackPageView);
		}

		WorldTourLeague GetCurrentLeague()
		{
			return WorldTourLeaderboardsService.Instance.GetCurrentWorldTourLeague();
		}

		/// <summary>
		/// Picks the league with the lowest Order strictly above the current one, skipping null or
		/// unnamed leagues. With current Order 2 and leagues ordered 1, 3 and 4, it returns the
		/// Order 3 league. On an Order tie the later league wins because of &lt;=. If none
		/// qualifies, the current league is returned.
		/// </summary>
		WorldTourLeague GetNextLeague(WorldTourLeague currentLeague)
		{
			List<WorldTourLeague> leagues = WorldTourLeaderboardsService.Instance.ActiveSeason.Leagues;

			WorldTourLeague nextLeague = currentLeague;
			int lowestNextOrder = Int32.MaxValue;
			foreach (WorldTourLeague league in leagues)
			{
				if (league != null && !String.IsNullOrEmpty(league.Name) && league.Order > currentLeague.Order && league.Order <= lowestNextOrder)
				{
					nextLeague = league;
					lowestNextOrder = league.Order;
				}
			}
			return nextLeague;
		}

		/// <summary>
		/// These subscriptions are undone in ViewWillDisappear, so repeated appearances do not
		/// stack handlers.
		/// </summary>
		protected override void ViewDidAppear()
		{
			WorldTourLeaderboardsScrollView view = GetView<WorldTourLeaderboardsScrollView>();
			view.PrizesButtonPressed += PrizesButtonPressedHandler;
			view.ScrollToMyRankCompleted += ScrollToMyRankCompletedHandler;
			view.LoadMorePressed += LoadMorePressedHandler;
		}

		protected override void ViewWillDisappear()
		{
			WorldTourLeaderboardsScrollView view = GetView<WorldTourLeaderboardsScrollView>();
			view.PrizesButtonPressed -= PrizesButtonPressedHandler;
			view.ScrollToMyRankCompleted -= ScrollToMyRankCompletedHandler;
			view.LoadMorePressed -= LoadMorePressedHandler;
			// Pairs with the registration in ViewWillAppear.
			DomainEvents.UnregisterDomainEventHandler(this);
		}

		protected override void ViewDidBecomeVisible()
		{
			// Because the ViewDidAppear is not called again, re-track the leaderboard page here whenever it is switched to.
			if (!IsFirstAppearanceAfterLoad) // and we want to always track the initial load, regardless of visibility
			{
				TrackPageView();
			}
		}

		protected override void ViewWillBecomeInvisible()
		{
			// After the first hide, later visibility changes track page views again.
			IsFirstAppearanceAfterLoad = false;
		}

		public void TabContentsWillShow()
		{
			// Resets the scroll position each time the tab is about to be shown.
			WorldTourLeaderboardsScrollView scrollView = GetView<WorldTourLeaderboardsScrollView>();
			scrollView.ResetScrollView();
		}

		public void TabContentsDidHide()
		{
		}

		void TrackPageView()
		{
			int currentRank;
			// An unknown rank is reported as 0.
			currentRank = PlayerRank ?? 0;
			if (!String.IsNullOrEmpty(Page))
			{
				WorldTourLeaderboardsService.Instance.TrackWorldTourLeaderboards(Page, currentRank);
			}
		}

		void PrizesButtonPressedHandler(object sender, EventArgs args)
		{
			// The prizes menu gets ScrollToTopRank as its callback.
			WorldTourLeaderboardsManager.Instance.ShowPrizesMenu(TabType, ScrollToTopRank);
		}

		void MyRankButtonPressedHandler(object sender, EventArgs args)
		{
			ScrollToMyRank();
		}

		void TopScoresButtonPressedHandler(object sender, EventArgs args)
		{
			ScrollToTopRank();
		}

		void ScrollToMyRankCompletedHandler(object sender, EventArgs args)
		{
			// Ends the loading state and tells listeners the leaderboard finished updating.
			UIService.Instance.HideActivityIndicator();
			LeaderboardUpdated.InvokeIfNotNull(this);
		}

		void LoadMorePressedHandler(object sender, LoadMoreEventArgs args)
		{
			// The cell is hidden before the fetch so it cannot be pressed again while loading. On
			// error it is shown again so the user can retry.
			args.LoadMoreCellGameObject.SafeDeactivate();
			UIService.Instance.ShowActivityIndicator("Loading", true);
			GetLeaderboard(LeaderboardLoadType.Standard, LoadMorePageSize, args.StartRank, (List<LeaderboardEntry> entries, Error error) =>
			{
				UIService.Instance.HideActivityIndicator();
				if (error == null)
                {
                    InsertAdditionalEntries(entries, args.LoadMoreCellGameObject, args.StartIndex);
                }
                else
				{
					AlertService.Instance.AlertUser(error);
					args.LoadMoreCellGameObject.SafeActivate();
				}
            });
		}

        /// <summary>
        /// Checks the season status first; otherwise fetches the entries the tab needs and passes
        /// them to HandleServiceResponse, which builds the grid and runs onComplete.
        /// </summary>
        private void UpdateLeaderboard(Action onComplete = null)
		{
			PlayerStatusInWTSeason playerStatus = WorldTourLeaderboardsService.Instance.PlayerStatusForActiveSeason;
			// A network error is only logged here; it still falls into the status check below and
			// shows the alert.
			if (playerStatus == PlayerStatusInWTSeason.NetworkError)
			{
				WoFDebug.LogError("Looks like there is no active season for the player");
			}
			// A network error, like any status other than qualified or not, shows an alert and
			// closes the view. onComplete still runs so the page view is tracked.
			if (!playerStatus.EqualsAny(PlayerStatusInWTSeason.Qualified, PlayerStatusInWTSeason.NotQualified))
			{
				KeyValuePair<string, string> headerContent = GetErrorHeaderBodyByStatus(playerStatus);
				AlertService.Instance.AlertUser(AlertType.Acknowledgment, headerContent.Key, headerContent.Value, (response) => {
					DismissWTLView.SafeCall();
					onComplete.SafeCall();
				});
				return;
			}

			switch (TabType)
			{
				case WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.League:
				case WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.Global:
					UIService.Instance.ShowActivityIndicator("Loading", true);
					// With a known rank, the top ranks and the window around the player are
					// fetched; otherwise the service's default page is requested, with no size or
					// start rank.
					if (PlayerRank != null)
					{
						GetBothLoadTypesLeaderboard((Error error, List<LeaderboardEntry> entries) =>
						{
							HandleServiceResponse(error, entries, onComplete);
						});
					}
					else
					{
						GetLeaderboard(LeaderboardLoadType.Standard, null, null, (List<LeaderboardEntry> entries, Error error) =>
						{
							HandleServiceResponse(error, entries, onComplete);
						});
					}
					break;
				case WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.Friends:
					UIService.Instance.ShowActivityIndicator("Loading", true);
					// Friends always uses the default fetch; the player's rank is worked out
					// afterwards by SortFriendsListByPlayerScore.
					GetLeaderboard(LeaderboardLoadType.Standard, null, null, (List<LeaderboardEntry> entries, Error error) =>
					{
						HandleServiceResponse(error, entries, onComplete);
					});
					break;
			}
		}
        
		/// <summary>
		/// Key is the alert header and Value the body. SeasonEnded has its own text; every other
		/// status gets the connection error text.
		/// </summary>
		KeyValuePair<string, string> GetErrorHeaderBodyByStatus(PlayerStatusInWTSeason status)
		{
			switch (status)
			{
				case PlayerStatusInWTSeason.NetworkError:
					return new KeyValuePair<string, string>("Connection Error", "Unable to reach MeldeVex servers at this time.\n\nPlease check your internet connection and try again.");
				case PlayerStatusInWTSeason.SeasonEnded:
					return new KeyValuePair<string, string>("Season Ended", "Return to world map");
				default:
					return new KeyValuePair<string, string>("Connection Error", "Unable to reach MeldeVex servers at this time.\n\nPlease check your internet connection and try again.");
			}
		}

		/// <summary>
		/// Logs any error, then passes both the entries and the error to the caller unchanged. A
		/// null pageSize or startRank is left to the service.
		/// </summary>
		void GetLeaderboard(LeaderboardLoadType loadType, int? pageSize = null, long? startRank = null, Action<List<LeaderboardEntry>, Error> onComplete = null)
		{
			WorldTourLeaderboardsService.Instance.GetLeaderboard(TabType, loadType, pageSize, startRank, (List<LeaderboardEntry> entries, Error error) =>
			{
                if (error != null)
                {
                    WoFDebug.LogCommonError(error);
                }
                onComplete.SafeCall(entries, error);
            });
		}

		/// <summary>
		/// Sends two requests at once: ranks 1 to 3, and a 16-rank window starting five above the
		/// player. Each request appends its entries to one shared list in arrival order and then
		/// signals its own collector callback; the completion given to SetReady reports the first
		/// error seen and the merged list. A failed request adds no entries. The windows can
		/// overlap: with PlayerRank 6 the window starts at rank 1.
		/// </summary>
		void GetBothLoadTypesLeaderboard(Action<Error, List<LeaderboardEntry>> onComplete = null)
		{
			List<LeaderboardEntry> newEntries = new List<LeaderboardEntry>();
			CoEx.CallbackCollector loadCollector = new CoEx.CallbackCollector();
			Error firstError = null;

			Action getTopRanksCallback = loadCollector.AddCallback();
			WorldTourLeaderboardsService.Instance.GetLeaderboard(TabType, LeaderboardLoadType.Standard, TopPageSize, TopStartRank, (List<LeaderboardEntry> entries, Error error) =>
			{
				if (error == null)
				{
					newEntries.AddRange(entries);
				}
				firstError = firstError ?? error;
				getTopRanksCallback.Invoke();
			});

            int getRankAroundCount = AboveMePageSize + 1 + UnderMePageSize;
			// PlayerRank is non-null here because UpdateLeaderboard checks it first. With
			// PlayerRank 20 the window is ranks 15 to 30.
			long getRanksAroundMeStartRank = (long)(PlayerRank - AboveMePageSize);
			Action getRanksAroundMeCallback = loadCollector.AddCallback();
			WorldTourLeaderboardsService.Instance.GetLeaderboard(TabType, LeaderboardLoadType.Standard, getRankAroundCount, getRanksAroundMeStartRank, (List<LeaderboardEntry> entries, Error error) =>
			{
				if (error == null)
				{
					newEntries.AddRange(entries);
				}
				firstError = firstError ?? error;
				getRanksAroundMeCallback.Invoke();
			});

			loadCollector.SetReady(() =>
			{
				onComplete.SafeCall(firstError, newEntries);
			});
		}

		/// <summary>
		/// PlayerLeagueUnassigned shows the unqualified message instead of an alert; any other
		/// error shows a generic network alert. Entries go to ShowLeaderboard in every case, which
		/// keeps the old grid when they are empty. onComplete always runs.
		/// </summary>
		void HandleServiceResponse(Error error, List<LeaderboardEntry> entries, Action onComplete = null)
		{
			UIService.Instance.HideActivityIndicator();
            WorldTourLeaderboardsScrollView view = GetView<WorldTourLeaderboardsScrollView>();
			if (error != null)
			{
				if (error.ErrorCode == WorldTourLeagueErrors.PlayerLeagueUnassigned.ErrorCode)
				{
					view.ShowUnqualifiedMessage();
                    LeaderboardUpdated.InvokeIfNotNull(this);
				}
				else
				{
					AlertService.Instance.AlertGenericNetworkError(error);
				}
			}
			else
			{
				view.HideUnqualifiedMessage();
			}
            ShowLeaderboard(entries);
			onComplete.SafeCall();
		}

		/// <summary>
		/// Empty results keep the current grid. Otherwise the grid is cleared at once, rebuilt at
		/// the end of the next frame, and one frame after that the goal entry is marked and the
		/// scroll reset. The goal search therefore sees the newly created rows.
		/// </summary>
		void ShowLeaderboard(List<LeaderboardEntry> entries)
		{
			if (entries.IsNullOrEmpty())
			{
				return;
			}

			ClearGrid();

			GameManager.Instance.DeferToEndOfNextFrame(() =>
			{
				switch (TabType)
				{
					case WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.League:
					case WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.Global:
						// The two requests merge in arrival order, so the entries are sorted by
						// ascending rank before any gaps are checked.
						entries.Sort((LeaderboardEntry x, LeaderboardEntry y) =>
						{
							return x.Rank.CompareTo(y.Rank);
						});
						if (PlayerRank != null)
						{
							FillGridWithEntriesAndLoadMore(entries);
						}
						else
						{
							FillGridWithEntries(entries);
						}
						break;
					case WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.Friends:
						SortFriendsListByPlayerScore(entries);
						FillGridWithEntries(entries);
						break;
				}

				LeaderboardHeaderInfoUpdated.InvokeIfNotNull(this);

				GameManager.Instance.DeferToEndOfNextFrame(() =>
				{
					FindMyGoalEntry();
					UpdateMyGoalEntry();
					ResetScrollView();
				});
			});
		}

		void FillGridWithEntries(List<LeaderboardEntry> entries)
		{
			if (entries.IsNullOrEmpty())
			{
				return;
			}

			foreach (LeaderboardEntry entry in entries)
			{
				CreateEntryView(entry);
			}
		}

		/// <summary>
		/// Entries must be sorted by rank. Take PlayerRank 20 with ranks 1 to 3 and 15 to 30: at 15
		/// the expected rank is 4, so a button starting at 15 - 5 = 10 is made. With PlayerRank 10
		/// the gap is at 5, and the start of 0 is raised to 4. Ranks already present are skipped,
		/// which removes overlap between the two windows.
		/// </summary>
		void FillGridWithEntriesAndLoadMore(List<LeaderboardEntry> entries)
		{
			if (entries.IsNullOrEmpty())
			{
				return;
			}

			WorldTourLeaderboardsScrollView view = GetView<WorldTourLeaderboardsScrollView>();
			long previousEntryRank = entries[0].Rank - 1;

			foreach (LeaderboardEntry entry in entries)
			{
				long expectedRank = previousEntryRank + 1;
				if (expectedRank < entry.Rank)
				{
					long startRank = entry.Rank - LoadMorePageSize;
                    const int putLoadMoreAtTheRightPosition = 4;
					if (startRank < putLoadMoreAtTheRightPosition)
					{
						startRank = putLoadMoreAtTheRightPosition;
					}
					view.CreateLoadMoreButton(startRank);
				}
				previousEntryRank = entry.Rank;
				if (!ContainRank(entry.Rank))
				{
					CreateEntryView(entry);
				}
			}

			// A window that came back full, ending at PlayerRank + 10 (for example 30), gets a
			// trailing button at the next rank.
			if (previousEntryRank == PlayerRank + UnderMePageSize)
			{
				view.CreateLoadMoreButton(previousEntryRank + 1);
			}
		}

		/// <summary>
		/// The table child just before the load-more cell (startIndex - 1) gives the baseline rank.
		/// The same cell is reused: it moves to a new start rank while a gap remains. With ranks 1
		/// to 3 in place and a button starting at 10 that loads 10 to 14, rank 3 is the baseline,
		/// so the gap at 10 moves the cell to start 5. Rank 15 already exists, so no trailing
		/// update is made. If neither update happens, the cell stays hidden from the press.
		/// </summary>
		void InsertAdditionalEntries(List<LeaderboardEntry> entries, GameObject loadMoreCellGameObject, int startIndex)
		{
			if (entries.IsNullOrEmpty())
			{
				return;
			}

			WorldTourLeaderboardsScrollView view = GetView<WorldTourLeaderboardsScrollView>();
			// The count covers every table child, load-more cells included.
			bool tableHasEnoughElements = view.ScrollTable.GetChildList().Count + entries.Count > MaximumNumberOfEntries;
			Transform lastEntryTransform = view.ScrollTable.GetChildList()[startIndex - 1];
			WorldTourLeaderboardsEntryViewController lastEntryController = lastEntryTransform.GetComponent<WorldTourLeaderboardsEntryViewController>();
			long previousEntryRank = lastEntryController.Entry.Rank;

			foreach (LeaderboardEntry entry in entries)
			{
				long expectedRank = previousEntryRank + 1;
				if (!tableHasEnoughElements && expectedRank < entry.Rank)
				{
					long startRank = entry.Rank - LoadMorePageSize;
                    const int putLoadMoreAtTheRightPosition = 4;   //ranking at leaderboard starts at 1, top three ranks + remove one more button = 4
					if (startRank < putLoadMoreAtTheRightPosition)
					{
						startRank = putLoadMoreAtTheRightPosition;
					}
					view.UpdateLoadMoreButton(loadMoreCellGameObject, startRank);
				}
				previousEntryRank = entry.Rank;
				if (!ContainRank(entry.Rank))
				{
					CreateEntryView(entry);
				}
			}

			long nextRank = entries[entries.Count - 1].Rank + 1;
			bool notCreateLoadMore = ContainRank(nextRank);
			// The cell only moves past the loaded page when a full page of five came back, the
			// next rank is not already shown and the cap is not reached.
			if (!tableHasEnoughElements && !notCreateLoadMore && entries.Count == LoadMorePageSize)
			{
				long startRank = nextRank;
				view.UpdateLoadMoreButton(loadMoreCellGameObject, startRank);
			}
			LeaderboardHeaderInfoUpdated.InvokeIfNotNull(this);

			GameManager.Instance.DeferToEndOfNextFrame(() =>
			{
				FindMyGoalEntry();
				UpdateMyGoalEntry();
				view.ScrollTable.repositionNow = true;
			});
		}

		/// <summary>
		/// The object name built from the rank and "Player" is what ContainRank matches on.
		/// PlayerEntryVC is set by rank and UserEntryVC by user id. Promotion type is only set on
		/// the League tab.
		/// </summary>
		void CreateEntryView(LeaderboardEntry entry)
		{
			WorldTourLeaderboardsScrollView view = GetView<WorldTourLeaderboardsScrollView>();
			WorldTourLeaderboardsEntryViewController entryVC = ViewControllerExtensions.InstantiateUiViewController<WorldTourLeaderboardsEntryViewController>();
			string suffix = "Player";
			entryVC.gameObject.name = UISettings.RankedGameObjectName(entry.Rank, suffix);
			entryVC.ResetTransformToNewParent(view.ScrollTable.transform);
			entryVC.Entry = entry;
			entryVC.BoardType = TabType;
			if (TabType == WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.League)
			{
				entryVC.Promotion = WorldTourLeaderboardsService.Instance.GetPlayerPromotionType(entry.Rank);
			}
			AddChild(entryVC, entryVC.transform);
			LeaderboardEntryVCs.Add(entryVC);

			if (PlayerRank == entry.Rank)
			{
				PlayerEntryVC = entryVC;
			}
			if (entryVC.Entry.UserId == PlayerProfileService.Instance.LocalPlayerProfile.Player.UserId)
			{
				UserEntryVC = entryVC;
			}
		}

		/// <summary>
		/// A rank counts as present only when a child controller carries the rank-based name that
		/// CreateEntryView gives.
		/// </summary>
		bool ContainRank(long rank)
		{
			string suffix = "Player";
			return Children.Find((ViewController result) =>
			{
				return result.gameObject.name == UISettings.RankedGameObjectName(rank, suffix);
			}) != null;
		}

		/// <summary>
		/// Sorts by descending score, then rewrites each rank as its 1-based position; scores 900,
		/// 700 and 500 become ranks 1, 2 and 3. Equal scores get whatever order List.Sort leaves,
		/// since it is not stable. If the local user is absent, PlayerRank keeps its previous
		/// value.
		/// </summary>
		void SortFriendsListByPlayerScore(List<LeaderboardEntry> entries)
		{
			if (entries.IsNullOrEmpty())
			{
				return;
			}
			entries.Sort((LeaderboardEntry x, LeaderboardEntry y) =>
			{
				return y.Score.CompareTo(x.Score);
			});
			int currentUserId = PlayerProfileService.Instance.LocalPlayerProfile.Player.UserId;
			foreach (LeaderboardEntry entry in entries)
			{
				entry.Rank = entries.IndexOf(entry) + 1;
				if (entry.UserId == currentUserId)
				{
					PlayerRank = (int)entry.Rank;
				}
			}
		}

		void ClearGrid()
		{
			// The tracked controllers are removed before the list is cleared.
			WorldTourLeaderboardsScrollView view = GetView<WorldTourLeaderboardsScrollView>();
			foreach (WorldTourLeaderboardsEntryViewController entryvc in LeaderboardEntryVCs)
			{
				RemoveChild(entryvc);
			}
			view.ResetScrollView();
			LeaderboardEntryVCs.Clear();
		}

		// We want to apply the filter after the reset, so we add it to scroll view's onReposition variable.
		void ResetScrollView()
		{
			// Deferred to the end of the frame. It forces a reposition and attaches
			// ScrollToActiveTarget to onReposition; each scroll method detaches it after running,
			// so one reset leads to one scroll.
			GameManager.Instance.DeferToEndOfFrame(() =>
			{
				WorldTourLeaderboardsScrollView view = GetView<WorldTourLeaderboardsScrollView>();
				view.ResetScrollView();
				view.ScrollTable.repositionNow = true;
				view.ScrollTable.onReposition += ScrollToActiveTarget;
			});
		}

		/// <summary>
		/// Falls back to the top when the player's own row was not loaded.
		/// </summary>
		void ScrollToMyRank()
		{
			WorldTourLeaderboardsScrollView view = GetView<WorldTourLeaderboardsScrollView>();
			if (PlayerEntryVC != null)
			{
				view.ScrollToEntry(PlayerEntryVC.transform);
			}
			else
			{
				ScrollToTopRank();
			}
			if (view.ScrollTable.onReposition != null)
			{
				view.ScrollTable.onReposition -= ScrollToActiveTarget;
			}
		}

		void ScrollToActiveTarget()
		{
			// An option other than these three scrolls nowhere and leaves the handler attached.
			switch (ActiveTabViewOption)
			{
				case LeaderboardsConstants.LeaderboardsTabViewOption.MyGoal:
					ScrollToMyGoal();
					break;
				case LeaderboardsConstants.LeaderboardsTabViewOption.MyScore:
					ScrollToMyRank();
					break;
				case LeaderboardsConstants.LeaderboardsTabViewOption.TopScores:
					ScrollToTopRank();
					break;
			}
		}

        /// <summary>
        /// Also passed to the prizes menu as its callback.
        /// </summary>
        internal void ScrollToTopRank()
        {
            WorldTourLeaderboardsScrollView view = GetView<WorldTourLeaderboardsScrollView>();
            view.ScrollToTop();
            if (view.ScrollTable.onReposition != null)
            {
                view.ScrollTable.onReposition -= ScrollToActiveTarget;
            }
        }

        public void Handle(FacebookConnectedEvent evt)
		{
			// Only the Friends tab depends on the social connection, so only it reloads.
			if (TabType == WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.Friends)
			{
				UpdateLeaderboard(TrackPageView);
			}
		}

		public void Handle(EquippedVanityItemsEvent evt)
		{
			// Updates the frame on the local player's own row, if one is shown.
			if (UserEntryVC != null)
			{
                UserEntryVC.ProfileVanityFrame = evt.EquippedVanityFrame;
			}
		}

		/// <summary>
		/// If UpdateMyGoalEntry changed the label, it already queued a scroll reset that scrolls on
		/// reposition, so the direct scroll is skipped to avoid moving twice.
		/// </summary>
		internal void ApplyLeaderboardViewOption(LeaderboardsConstants.LeaderboardsTabViewOption activeTabViewOption)
		{
			ActiveTabViewOption = activeTabViewOption;

			bool needsToUpdateTable = UpdateMyGoalEntry();
			if (!needsToUpdateTable)
			{
				ScrollToActiveTarget();
			}
			LeaderboardHeaderInfoUpdated.InvokeIfNotNull(this);
		}

		// Called after the content has changed.
		void ScrollToMyGoal()
		{
			WorldTourLeaderboardsScrollView view = GetView<WorldTourLeaderboardsScrollView>();
			if (MyGoalEntryVC != null)
			{
				view.ScrollToEntry(MyGoalEntryVC.transform);
			}
			else
			{
				ScrollToTopRank();
			}
			if (view.ScrollTable.onReposition != null)
			{
				view.ScrollTable.onReposition -= ScrollToActiveTarget;
			}
		}

		// Given a leaderboard, it creates MyGoalEntryVC, but it doesn't update it. It also disables the button and update the text.
		// Called after we get the leaderboard.
		void FindMyGoalEntry()
		{
			// Hides the previous goal label before a new row is chosen.
			if (MyGoalEntryVC != null)
			{
				MyGoalEntryVC.MyGoalLabelActive = false;
				MyGoalEntryVC = null;
			}
            if (TabType == WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.League)
            {
				WorldTourLeague currentLeague = WorldTourLeaderboardsService.Instance.GetCurrentWorldTourLeague();
                if (currentLeague != null)
                {
                    // Picks the loaded row with the highest rank at or below the promotion
                    // position. With position 10 and rows 1 to 3 and 15 onward, rank 3 is chosen.
                    // If no row qualifies, MyGoalEntryVC stays null.
                    int promotionPosition = currentLeague.GetPromotionPosition();
                    long lowestRank = 0;
                    foreach (WorldTourLeaderboardsEntryViewController entryvc in LeaderboardEntryVCs)
                    {
						if (entryvc.Entry.Rank <= promotionPosition && lowestRank <= entryvc.Entry.Rank)
                        {
                            lowestRank = entryvc.Entry.Rank;
                            MyGoalEntryVC = entryvc;
							MyGoalEntryVC.MyGoalLabelText = string.Format("Finish in the top {0} to be promoted", promotionPosition);
						}
                    }
                }
            }
		}

		// If, we need to update, we return true to avoid warp twice in the table.
		bool UpdateMyGoalEntry()
		{
			// Makes the label match the active option, and returns true only when it had to change
			// it.
			if (MyGoalEntryVC != null)
			{
				if (ActiveTabViewOption == LeaderboardsConstants.LeaderboardsTabViewOption.MyGoal)
				{
					if (!MyGoalEntryVC.MyGoalLabelActive)
					{
						MyGoalEntryVC.MyGoalLabelActive = true;
						ResetScrollView();
						return true;
					}
				}
				else
				{
					if (MyGoalEntryVC.MyGoalLabelActive)
					{
						MyGoalEntryVC.MyGoalLabelActive = false;
						ResetScrollView();
						return true;
					}
				}
			}
			return false;
		}
	}
}
