/*
 * Drives one tab of the social challenge leaderboard. It fetches rows from
 * SocialChallengeLeaderboardsService for the current TabType, creates one entry view controller
 * per row in the scroll grid, and inserts load-more cells wherever consecutive ranks are missing.
 * The player's rank can arrive from the meta game status callback set up in ViewDidLoad. When it
 * is known, the first load requests the top three rows and a window around the player in parallel
 * and merges them. After each rebuild the grid is repositioned and scrolls once to the player's
 * row through a self-removing onReposition subscription. Domain event handling and view event
 * subscriptions are active only between ViewWillAppear and ViewWillDisappear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;
using TorneVik.Client.Services;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboards;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Common;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Components.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Common.Constants;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Common.Models.HeadToHead;
using MeldeVex.Client.Assets.Scripts.Utilities.ViewController;
using Errors = MeldeVex.Common.Constants.Errors;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards
{
	public class SocialChallengeLeaderboardsScrollViewController : ViewController, IDomainEventHandler, IDomainEventHandler<FacebookConnectedEvent>, IDomainEventHandler<EquippedVanityItemsEvent>, ITabContents
	{
		#region Constants
		private const long TopStartRank = 1;
		private const int TopPageSize = 3;
		private const int LoadMorePageSize = 5;
		/// <summary>
		/// The window around the player is five rows above, ten below and the player's own row, so
		/// sixteen rows in total.
		/// </summary>
		private const int AboveMePageSize = 5;
		private const int UnderMePageSize = 10;
		/// <summary>
		/// When the grid's child count plus a new page would exceed this, InsertAdditionalEntries
		/// still adds the rows but stops moving the load-more cell.
		/// </summary>
		private const int MaximumNumberOfEntries = 100;
		#endregion

		#region Public Properties
		internal event EventHandler LeaderboardUpdated;
		internal event EventHandler PlayerInfoUpdated;
		internal SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType TabType { get; set; }
		internal int? PlayerRank { get; private set; }
		internal SocialChallengeLeaderboardsEntryViewController UserEntryVC { get; private set; }
		internal Action DismissWTLView { get; set; }
		bool ITabContents.IsViewVisible
		{
			get { return IsViewVisible; }
		}
		#endregion

		private LeaderboardLoadType loadType { get; set; }
		/// <summary>
		/// True until the view first becomes invisible. On the first appearance the page view is
		/// tracked by UpdateLeaderboard's completion, so ViewDidBecomeVisible skips it to avoid
		/// tracking twice.
		/// </summary>
		private bool IsFirstAppearanceAfterLoad { get; set; }
		/// <summary>
		/// Row whose rank equals PlayerRank, used by ScrollToMyRank. It is assigned in
		/// CreateEntryView and is not reset by ClearGrid.
		/// </summary>
		internal Transform PlayerEntryTransform { get; private set; }

		#region Unity Lifecycle

		protected override void ViewDidLoad()
		{
			SocialChallengeLeaderboardsScrollView view = GetView<SocialChallengeLeaderboardsScrollView>();
			view.Init(TabType);
			view.HideUnqualifiedMessage();
			// The status callback can arrive after the view is gone, hence the destroyed check. If
			// it lands before ViewWillAppear, the first UpdateLeaderboard takes the combined
			// top-plus-around-me path.
			SocialChallengeLeaderboardsService.Instance.GetMetaGameStatusUpdated((MetaGameStatusResponse metaGameStatus) =>
			{
				if (metaGameStatus != null && !this.IsInvalidOrDestroyed())
				{
					UpdatePlayerRank(metaGameStatus);
				}
			});
			loadType = LeaderboardLoadType.Standard;
			IsFirstAppearanceAfterLoad = true;
		}

		/// <summary>
		/// Only MyTitle and AllPlayers read a rank from the status. For MyFriends PlayerRank is
		/// left as is, because that tab derives it in SortFriendsListByPlayerScore.
		/// </summary>
		protected void UpdatePlayerRank(MetaGameStatusResponse metaGameStatus)
		{
			if (metaGameStatus != null)
			{
				switch (TabType)
				{
					case SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType.MyTitle:
						PlayerRank = metaGameStatus.PlayerStatus.TitleLeaderboardRank;
						break;
					case SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType.AllPlayers:
						PlayerRank = metaGameStatus.PlayerStatus.GlobalLeaderboardRank;
						break;
				}
			}
		}

		protected override void ViewWillAppear()
		{
			DomainEvents.RegisterDomainEventHandler(this);
			// TrackPageView runs as the completion, so the tracked rank reflects the rows just
			// loaded rather than an older value.
			UpdateLeaderboard(TrackPageView);
		}

		protected override void ViewDidAppear()
		{
			SocialChallengeLeaderboardsScrollView view = GetView<SocialChallengeLeaderboardsScrollView>();
			// Subscribed here and removed in ViewWillDisappear. Both sides must stay paired, or
			// handlers would stack up and fire more than once per press.
			view.ScrollToMyRankCompleted += ScrollToMyRankCompletedHandler;
			view.LoadMorePressed += LoadMorePressedHandler;
		}

		protected override void ViewWillDisappear()
		{
			SocialChallengeLeaderboardsScrollView view = GetView<SocialChallengeLeaderboardsScrollView>();
			view.ScrollToMyRankCompleted -= ScrollToMyRankCompletedHandler;
			view.LoadMorePressed -= LoadMorePressedHandler;
			DomainEvents.UnregisterDomainEventHandler(this);
		}

		protected override void ViewDidBecomeVisible()
		{
			if (!IsFirstAppearanceAfterLoad)
			{
				TrackPageView();
			}
		}

		protected override void ViewWillBecomeInvisible()
		{
			IsFirstAppearanceAfterLoad = false;
		}
		#endregion

		#region ITabContents

		public void TabContentsWillShow()
		{
			SocialChallengeLeaderboardsScrollView view = GetView<SocialChallengeLeaderboardsScrollView>();
			view.ResetScrollView();
		}

		public void TabContentsDidHide()
		{
		}

		#endregion

		#region Event Handlers

		private void PrizesButtonPressedHandler(object sender, EventArgs args)
		{
			WorldTourLeaderboardsManager.Instance.ShowSocialChallengeRanksMenu();
		}

		private void MyRankButtonPressedHandler(object sender, EventArgs args)
		{
			ScrollToMyRank();
		}

		private void TopScoresButtonPressedHandler(object sender, EventArgs args)
		{
			ScrollToTopRank();
		}

		private void ScrollToMyRankCompletedHandler(object sender, EventArgs args)
		{
			UIService.Instance.HideActivityIndicator();
			LeaderboardUpdated.InvokeIfNotNull(this);
		}

		/// <summary>
		/// The pressed cell is hidden while the page loads and is shown again only on error so the
		/// user can retry. On success the same cell is passed on to be repositioned or relabelled.
		/// </summary>
		private void LoadMorePressedHandler(object sender, LoadMoreEventArgs args)
		{
			args.LoadMoreCellGameObject.SafeDeactivate();
			UIService.Instance.ShowActivityIndicator("Loading", true);
			// Requests five rows starting at the rank the cell carries, which was computed in
			// FillGridWithEntriesAndLoadMore or in InsertAdditionalEntries.
			GetLeaderboard(LeaderboardLoadType.Standard, LoadMorePageSize, args.StartRank, delegate (List<LeaderboardEntry> entries, Error error)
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
		#endregion

		#region Private Methods

		/// <summary>
		/// Each branch shows the activity indicator, and HandleServiceResponse hides it. The
		/// friends tab always uses the single standard request, whatever PlayerRank holds.
		/// </summary>
		private void UpdateLeaderboard(Action onComplete = null)
		{
			switch (TabType)
			{
				case SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType.MyTitle:
				case SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType.AllPlayers:
					UIService.Instance.ShowActivityIndicator("Loading", true);
					if (PlayerRank.HasValue) // If we have the player rank, retrieve the top ranks together with the ranks around the player
					{
						GetBothLoadTypesLeaderboard(delegate (Error error, List<LeaderboardEntry> entries)
						{
							HandleServiceResponse(error, entries, onComplete);
						});
					}
					else
					{
						GetLeaderboard(LeaderboardLoadType.Standard, delegateResponse: delegate(List<LeaderboardEntry> entries, Error error)
						{
							HandleServiceResponse(error, entries, onComplete);
						});
					}
					break;
				case SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType.MyFriends:
					UIService.Instance.ShowActivityIndicator("Loading", true);
					GetLeaderboard(LeaderboardLoadType.Standard, delegateResponse: delegate(List<LeaderboardEntry> entries, Error error)
					{
						HandleServiceResponse(error, entries, onComplete);
					});
					break;
			}
		}

		private void GetLeaderboard(LeaderboardLoadType loadType, int? pageSize = null, long? startRank = null, Action<List<LeaderboardEntry>, Error> delegateResponse = null)
		{
			SocialChallengeLeaderboardsService.Instance.GetLeaderboard(TabType, loadType, pageSize, startRank, delegate (List<LeaderboardEntry> entries, Error error)
			{
				if (error != null)
				{
					WoFDebug.LogCommonError(error);
				}

				// SafeCall is used because callers may pass no delegate. Errors are logged here
				// before being forwarded.
				delegateResponse.SafeCall(entries, error);
			});
		}

		// Requests the top ranks and the ranks around the player, and reports both together
		private void GetBothLoadTypesLeaderboard(Action<Error, List<LeaderboardEntry>> onComplete = null)
		{
			// Both callbacks append to this shared list, so its order depends on which response
			// returns first. ShowLeaderboard later sorts it by rank, and ContainRank skips ranks
			// that the two pages share.
			List<LeaderboardEntry> newEntries = new List<LeaderboardEntry>();
			CoEx.CallbackCollector collector = new CoEx.CallbackCollector();
			Error firstError = null;
			Action getTopRanksCallback = collector.AddCallback();
			SocialChallengeLeaderboardsService.Instance.GetLeaderboard(TabType, LeaderboardLoadType.Standard, TopPageSize, TopStartRank,
				delegate(List<LeaderboardEntry> entries, Error error)
				{
					if (error == null)
					{
						newEntries.AddRange(entries);
					}

					// Only the first error is kept. A response that succeeded still contributes
					// its entries even if the other one failed.
					firstError = firstError ?? error;
					getTopRanksCallback();
				}, NetworkRequestPriority.High);

			// Example: PlayerRank 20 gives pageSize 16 and startRank 15, covering ranks 15 to 30.
			// PlayerRank 3 gives startRank -2, which is passed to the service unchanged.
			int pageSize = AboveMePageSize + UnderMePageSize + 1;
			long startRank = PlayerRank.Value - AboveMePageSize;
			Action getRanksAroundMeCallback = collector.AddCallback();
			SocialChallengeLeaderboardsService.Instance.GetLeaderboard(TabType, LeaderboardLoadType.Standard, pageSize, startRank,
				delegate(List<LeaderboardEntry> entries, Error error)
				{
					if (error == null)
					{
						newEntries.AddRange(entries);
					}

					firstError = firstError ?? error;
					getRanksAroundMeCallback();
				});

			// SetReady is called after both AddCallback calls, so the completion fires only once
			// both responses have reported.
			collector.SetReady(delegate()
			{
				onComplete.SafeCall(firstError, newEntries);
			});
		}

		private void HandleServiceResponse(Error error, List<LeaderboardEntry> entries, Action onComplete = null)
		{
			UIService.Instance.HideActivityIndicator();

			var view = GetView<SocialChallengeLeaderboardsScrollView>();

			if (error != null)
			{
				// A player without a rank shard gets the unqualified message instead of an alert,
				// and LeaderboardUpdated is still raised. Any other error raises the generic
				// network alert.
				if (error.ErrorCode == Errors.HeadToHead.PlayerMissingRankShard.ErrorCode) //PlayerMissingRankShard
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

			// This runs on error too. ShowLeaderboard returns early on null or empty entries, so
			// the previous rows stay on screen in that case.
			ShowLeaderboard(entries);
			UpdatePlayerInfoFromLeaderboard(entries);
			onComplete.SafeCall();
		}

		/// <summary>
		/// Sets PlayerRank to the local user's rank when that user is in the list. A null list sets
		/// it to 0, and a list without the user leaves it unchanged. PlayerInfoUpdated is raised in
		/// every case.
		/// </summary>
		public void UpdatePlayerInfoFromLeaderboard(List<LeaderboardEntry> entries)
		{
			int localUserId = PlayerProfileService.Instance.LocalPlayerProfile.Player.UserId;
			if (entries != null)
			{
				foreach (var entry in entries)
				{
					if (entry.UserId == localUserId)
					{
						PlayerRank = (int)entry.Rank;
					}
				}
			}
			else
			{
				PlayerRank = 0;
			}
			PlayerInfoUpdated.InvokeIfNotNull(this);
		}

		private void ShowLeaderboard(List<LeaderboardEntry> entries)
		{
			if (entries.IsNullOrEmpty())
			{
				return;
			}

			ClearGrid();

			//Leaderboard
			switch (TabType)
			{
				case SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType.MyTitle:
				case SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType.AllPlayers:

					// HandleServiceResponse calls this before UpdatePlayerInfoFromLeaderboard, so
					// the PlayerRank check below still holds the value from before this response.
					entries.Sort((x, y) => x.Rank.CompareTo(y.Rank));

					if (PlayerRank != null)
					{
						FillGridWithEntriesAndLoadMore(entries);
					}
					else
					{
						FillGridWithEntries(entries);
					}
				break;

				case SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType.MyFriends:

					// Friends rows are ranked by score here rather than by the rank the service
					// returned.
					SortFriendsListByPlayerScore(entries);
					FillGridWithEntries(entries);

				break;
			}

			ResetScrollView();
		}

		private void FillGridWithEntries(List<LeaderboardEntry> entries)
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
		/// Adds a load-more cell in front of any entry whose rank does not follow the previous one.
		/// Its start rank is five below that entry, floored at 4, just past the three top rows.
		/// Example: ranks 1, 2, 3, then 15 to 30, give one cell starting at 10. Ranks 1, 2, 3, then
		/// 6, give a cell starting at 4.
		/// </summary>
		private void FillGridWithEntriesAndLoadMore(List<LeaderboardEntry> entries)
		{
			if (entries.IsNullOrEmpty())
			{
				return;
			}
			var view = GetView<SocialChallengeLeaderboardsScrollView>();
			// Seeding with one below the first rank means the first entry never gets a cell in
			// front of it.
			long lastRank = entries[0].Rank - 1;
			foreach (LeaderboardEntry entry in entries)
			{
				//Create the load cell before 
				long nextRank = lastRank + 1;
				if (nextRank < entry.Rank)
				{
					long loadMoreRank = entry.Rank - AboveMePageSize;
					if (loadMoreRank < 4)
					{
						loadMoreRank = 4;
					}
					view.CreateLoadMoreButton(loadMoreRank);
				}
				lastRank = entry.Rank;
				//If this entry (by rank) is was not already in the list,create a cell which will overlap the inbetween loadmores
				if (!ContainRank(entry.Rank))
				{
					CreateEntryView(entry);
				}
			}
			// A trailing cell is added only when the last row is exactly ten below the player,
			// meaning the window came back full. Example: PlayerRank 20 and last rank 30 give a
			// cell starting at 31.
			if (lastRank == PlayerRank.Value + UnderMePageSize)
			{
				view.CreateLoadMoreButton(lastRank + 1);
			}
		}

		/// <summary>
		/// startIndex is the grid position of the pressed load-more cell. The row just above it
		/// supplies the rank the new page continues from.
		/// </summary>
		private void InsertAdditionalEntries(List<LeaderboardEntry> entries, GameObject loadMoreCellGameObject, int startIndex)
		{
			if (entries.IsNullOrEmpty())
			{
				return;
			}

			var view = GetView<SocialChallengeLeaderboardsScrollView>();
			bool maxNumberOfEntriesAllowedReached = view.ScrollGrid.GetChildList().Count + entries.Count > MaximumNumberOfEntries;
			Transform upperBoundsTransform = view.ScrollGrid.GetChild(startIndex - 1);
			SocialChallengeLeaderboardsEntryViewController upperBoundsController = upperBoundsTransform.GetComponent<SocialChallengeLeaderboardsEntryViewController>();
			long lastRank = upperBoundsController.Entry.Rank;
			foreach (LeaderboardEntry entry in entries)
			{
				//Create the load cell before 
				long nextRank = lastRank + 1;
				// Example: the row above has rank 3 and the page holds ranks 10 to 14. At rank 10,
				// 4 is less than 10, so the cell is relabelled to start at 5.
				if (!maxNumberOfEntriesAllowedReached && nextRank < entry.Rank)
				{
					long loadMoreRank = entry.Rank - AboveMePageSize;
					if (loadMoreRank < 4)
					{
						loadMoreRank = 4;
					}
					view.UpdateLoadMoreButton(loadMoreCellGameObject, loadMoreRank);
				}
				lastRank = entry.Rank;
				//If this entry (by rank) is was not already in the list,create a cell which will overlap the inbetween loadmores
				if (!ContainRank(entry.Rank))
				{
					CreateEntryView(entry);
				}
			}

			long nextInsertedRank = entries[entries.Count - 1].Rank + 1;
			// The cell moves on to the rank after the page only if that rank is not already shown
			// and a full page of five came back. This call targets the same cell as the gap update
			// above, so it runs after it.
			if (!maxNumberOfEntriesAllowedReached && !ContainRank(nextInsertedRank) && entries.Count == LoadMorePageSize)
			{
				long nextLoadMoreRank = nextInsertedRank;
				view.UpdateLoadMoreButton(loadMoreCellGameObject, nextLoadMoreRank);
			}

			// Forces the grid to lay out the newly added rows and the moved cell.
			view.ScrollGrid.repositionNow = true;
		}

		private void CreateEntryView(LeaderboardEntry entry)
		{
			SocialChallengeLeaderboardsScrollView view = GetView<SocialChallengeLeaderboardsScrollView>();

			var viewController = ViewControllerExtensions.InstantiateUiViewController<SocialChallengeLeaderboardsEntryViewController>(null, true);
			var suffix = "Player";
			// The game object name encodes the rank. ContainRank searches by this name, so it also
			// serves as the duplicate check for rows.
			viewController.gameObject.name = UISettings.RankedGameObjectName(entry.Rank, suffix);
			viewController.ResetTransformToNewParent(view.ScrollGrid.transform);

			viewController.Entry = entry;
			viewController.BoardType = TabType;
			viewController.Promotion = ComputePromotionForEntry(entry);

			AddChild(viewController, viewController.transform, false);
			// PlayerEntryTransform is matched by rank, while UserEntryVC below is matched by user
			// id.
			if (PlayerRank != null && viewController.Entry.Rank == PlayerRank)
			{
				PlayerEntryTransform = viewController.transform;
			}

			if (viewController.Entry.UserId == PlayerProfileService.Instance.LocalPlayerProfile.Player.UserId)
			{
				UserEntryVC = viewController;
			}
		}

		/// <summary>
		/// Promotion when the score reaches the threshold of the player's current rank, otherwise
		/// Demotion. A demotion at the lowest rank or a promotion at the highest becomes Stay.
		/// Example: with a threshold of 500, a score of 500 at the highest rank yields Stay.
		/// </summary>
		private SocialChallengeLeaderboardsPromotionType ComputePromotionForEntry(LeaderboardEntry entry)
		{
			SocialChallengeLeaderboardRank rank = SocialChallengeLeaderboardsService.Instance.GetRank(entry.Player);
			bool isLowestRank = SocialChallengeLeaderboardsService.Instance.IsLowestRank(entry.Player);
			bool isHighestRank = SocialChallengeLeaderboardsService.Instance.IsHighestRank(entry.Player);
			SocialChallengeLeaderboardsPromotionType promotionType = (entry.Score >= rank.Challenge) ? SocialChallengeLeaderboardsPromotionType.Promotion : SocialChallengeLeaderboardsPromotionType.Demotion;

			if ((isLowestRank && promotionType == SocialChallengeLeaderboardsPromotionType.Demotion) || (isHighestRank && promotionType == SocialChallengeLeaderboardsPromotionType.Promotion))
			{
				promotionType = SocialChallengeLeaderboardsPromotionType.Stay;
			}

			return promotionType;
		}

		private bool ContainRank(long rank)
		{
			var suffix = "Player";
			// A linear search over Children on every call, so filling the grid costs rows times
			// children.
			var matchingEntryController = Children.Find(result => result.gameObject.name == UISettings.RankedGameObjectName(rank, suffix));
			return matchingEntryController != null;
		}

		private void SortFriendsListByPlayerScore(List<LeaderboardEntry> entries)
		{
			if (entries.IsNullOrEmpty())
			{
				return;
			}

			// Sorts by score, highest first. List.Sort is not stable, so the order among equal
			// scores, and therefore their ranks, is not fixed.
			entries.Sort((LeaderboardEntry x, LeaderboardEntry y) => y.Score.CompareTo(x.Score));

			var localUserId = PlayerProfileService.Instance.LocalPlayerProfile.Player.UserId;
			foreach (var entry in entries)
			{
				// Rank is the position after sorting plus one, so tied scores still get distinct
				// consecutive ranks.
				entry.Rank = entries.IndexOf(entry) + 1;

				if (entry.UserId == localUserId)
				{
					PlayerRank = (int)entry.Rank;
				}
			}
		}

		private void ClearGrid()
		{
			SocialChallengeLeaderboardsScrollView view = GetView<SocialChallengeLeaderboardsScrollView>();

			// Only grid children carrying an entry view controller are removed by this loop. Other
			// children are not touched here.
			foreach (Transform child in view.ScrollGrid.transform)
			{
				SocialChallengeLeaderboardsEntryViewController childController = child.GetComponent<SocialChallengeLeaderboardsEntryViewController>();
				if (childController != null)
				{
					RemoveChild(childController);
				}
			}
			view.ResetScrollView();
		}

		private void ResetScrollView()
		{
			SocialChallengeLeaderboardsScrollView view = GetView<SocialChallengeLeaderboardsScrollView>();
			view.ResetScrollView();
			view.ScrollGrid.repositionNow = true;
			// ScrollToMyRank removes itself after it runs, so the scroll happens once after the
			// next layout pass.
			view.ScrollGrid.onReposition += ScrollToMyRank;
		}

		private void ScrollToMyRank()
		{
			SocialChallengeLeaderboardsScrollView view = GetView<SocialChallengeLeaderboardsScrollView>();
			if (PlayerEntryTransform != null)
			{
				view.ScrollToEntry(PlayerEntryTransform);
			}
			else
			{
				// When no row matched the player's rank, the view falls back to showing the top of
				// the list.
				ScrollToTopRank();
			}
			if (view.ScrollGrid.onReposition != null)
			{
				// Drops the subscription added by ResetScrollView so later repositions, such as
				// after load-more inserts, do not jump back to the player's row.
				view.ScrollGrid.onReposition -= ScrollToMyRank;
			}
		}

		internal void ScrollToTopRank()
		{
			SocialChallengeLeaderboardsScrollView view = GetView<SocialChallengeLeaderboardsScrollView>();
			view.ScrollToTop();
		}

		#endregion

		#region IDomainEventHandler

		public void Handle(FacebookConnectedEvent evt)
		{
			// Connecting to Facebook changes the friends set, so only the friends tab reloads.
			if (TabType == SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType.MyFriends)
			{
				UpdateLeaderboard(TrackPageView);
			}
		}

		public void Handle(EquippedVanityItemsEvent evt)
		{
			// Updates the frame on the local user's existing row in place, without reloading.
			if (UserEntryVC != null)
			{
				UserEntryVC.ProfileVanityFrame = evt.EquippedVanityFrame;
			}
		}

		#endregion

		#region Tracking

		private void TrackPageView()
		{
			// An unknown rank is tracked as 0. For a tab value that is not listed below, pageView
			// stays null and nothing is tracked.
			var rankScore = PlayerRank ?? 0;
			
			var pageView = default(string);
			switch (TabType)
			{
				case SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType.MyTitle:
					pageView = "title_leaderboard";
					break;

				case SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType.AllPlayers:
					pageView = "global_leaderboard";
					break;

				case SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType.MyFriends:
					pageView = "friends_leaderboard";
					break;
			}

			if (!String.IsNullOrEmpty(pageView))
			{
				SocialChallengeLeaderboardsService.Instance.TrackSocialChallengeLeaderboards(pageView, rankScore);
			}
		}
		#endregion
		#region Selectable ViewController Methods

		internal void ApplyLeaderboardViewOption(LeaderboardsConstants.LeaderboardsTabViewOption activeTabViewOption)
		{
			switch (activeTabViewOption)
			{
				case LeaderboardsConstants.LeaderboardsTabViewOption.MyScore:
					ScrollToMyRank();
					break;
				case LeaderboardsConstants.LeaderboardsTabViewOption.TopScores:
					ScrollToTopRank();
					break;
			}
			// Raised whichever option is chosen, including options that cause no scroll.
			PlayerInfoUpdated.InvokeIfNotNull(this);
		}

		#endregion
	}
}
