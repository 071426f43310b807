/*
 * Fills a TournamentLeaderboardScrollView with one child view controller per entry for a Global,
 * Buddy or Fast leaderboard, using data from whichever Init overload was called. The
 * *LeaderboardsUpdated methods act as refresh events: they get entries, set the user's rank,
 * rebuild the grid and then hand the list to the view so it can jump. Where ranks are missing,
 * load-more cells are added, and a press fetches the next page and inserts rows where the cell
 * was. Buddy boards without a Facebook connection show a login child and rerun the refresh once
 * login finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Components.Login;
using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Utilities.ViewController;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Leaderboards;
using MeldeVex.Common.Models.Tournaments;
using MeldeVex.Common.Models.FastPlay;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboards
{
    public class TournamentLeaderboardScrollViewController : ViewController, ITabContents
    {
        private TournamentLeaderboardsViewController.LeaderboardType LeaderboardType { get; set; }
        private TournamentHeader TournamentHeader { get; set; }
        private FastPlayPlayerEntryDto FastPlayPlayerEntryDto { get; set; }
        private string CachedTournamentId { get; set; }
        private FacebookLoginViewController LoginFbVC { get; set; }

        /// <summary>
        /// Buddy boards never get load-more cells; Global and Fast do.
        /// </summary>
        private bool UseLoadMore { get { return LeaderboardType != TournamentLeaderboardsViewController.LeaderboardType.Buddy; } }

        private int ScrollViewDepth
        {
            set
            {
                // Deferred until the view is loaded, since Init sets it.
                ExecuteWhenLoaded(() =>
                {
                    var scrollView = this.GetView<TournamentLeaderboardScrollView>();
                    scrollView.ScrollViewDepth = value;
                });
            }
        }

        public void Init(TournamentLeaderboardsViewController.LeaderboardType leaderboardType, TournamentHeader header)
        {
            LeaderboardType = leaderboardType;
            TournamentHeader = header;
            // This overload supplies TournamentHeader, whose Id non-Fast load-more requests use.
            ScrollViewDepth = 1;
        }

        public void Init(TournamentLeaderboardsViewController.LeaderboardType leaderboardType, FastPlayPlayerEntryDto fastPlayPlayerEntryDto)
        {
            LeaderboardType = leaderboardType;
            FastPlayPlayerEntryDto = fastPlayPlayerEntryDto;
            // This overload supplies the DTO that Fast load-more requests and
            // FastLeaderboardsUpdated read, and sets panel depth 736 instead of 1.
            ScrollViewDepth = 736;
        }

        protected override void ViewDidLoad()
        {
            var scrollView = this.GetView<TournamentLeaderboardScrollView>();
            // Must run before any rows are built, since it creates CurrentRanks.
            scrollView.Init(UseLoadMore);
        }

        protected override void ViewDidAppear()
        {
            var scrollView = this.GetView<TournamentLeaderboardScrollView>();
            // Subscribed here and removed in ViewWillDisappear, so presses are handled only
            // between the two.
            scrollView.LoadMorePressed += LoadMorePressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var scrollView = this.GetView<TournamentLeaderboardScrollView>();
            scrollView.LoadMorePressed -= LoadMorePressedHandler;

            // Also hides the activity indicator so it isn't left up after this controller
            // disappears.
            TorneVik.Common.Singleton<UIService>.Instance.HideActivityIndicator();
        }

        protected override void ViewDidBecomeVisible()
        {
            var scrollView = this.GetView<TournamentLeaderboardScrollView>();
            scrollView.InitialScrollJump();
        }

        public void TabContentsWillShow()
        {
        }

        public void TabContentsDidHide()
        {
        }

        public void ResetScrollView()
        {
            this.GetView<TournamentLeaderboardScrollView>().ResetScrollView();
        }

        public void RefreshingLeaderboards()
        {
            ShowActivityIndicator();
        }

        public void GoToTopFive()
        {
            var scrollView = this.GetView<TournamentLeaderboardScrollView>();
            scrollView.ScrollToTop();
        }

        public void GoToDevicePlayer()
        {
            var scrollView = this.GetView<TournamentLeaderboardScrollView>();
            scrollView.ScrollToUser();
        }

        bool ITabContents.IsViewVisible { get { return IsViewVisible; } }

        private void LoadMorePressedHandler(object sender, LoadMoreEventArgs args)
        {
            // The pressed cell is hidden while the page loads and shown again on failure; on
            // success InsertAdditionalEntries reuses it or leaves it hidden.
            args.LoadMoreCellGameObject.SafeDeactivate();
            ShowActivityIndicator();
            if (LeaderboardType == TournamentLeaderboardsViewController.LeaderboardType.Fast)
            {
                // Fast pages are requested from the room by start rank with the default page size.
                var request = new LeaderboardRequest
                {
                    PageSize = TournamentService.DefaultPageSize,
                    LoadType = LeaderboardLoadType.Standard,
                    StartRank = args.StartRank
                };
                TournamentService.Instance.GetFastPlayLeaderboard(FastPlayPlayerEntryDto.RoomId, request, (response) =>
                {
                    if (response != null)
                    {
                        // A null response counts as failure; StartIndex is the slot the button
                        // held before the view removed its rank.
                        InsertAdditionalEntries(response.Entries, args.LoadMoreCellGameObject, args.StartIndex);
                    }
                    else
                    {
                        args.LoadMoreCellGameObject.SafeActivate();
                    }
                    TorneVik.Common.Singleton<UIService>.Instance.HideActivityIndicator();
                }, null, TorneVik.Common.Network.NetworkRequestPriority.High);
            }
            else
            {
                // Other boards load the next entries for the tournament by start rank; an error is
                // raised as a NetworkRequestFailEvent.
                TournamentService.Instance.LoadAdditionalLeaderboardEntries(TournamentHeader.Id, args.StartRank, (list, error) =>
                {
                    if (error == null)
                    {
                        InsertAdditionalEntries(list, args.LoadMoreCellGameObject, args.StartIndex);
                    }
                    else
                    {
                        TorneVik.Client.Services.DomainEvents.Raise<NetworkRequestFailEvent>(new NetworkRequestFailEvent(error));
                        args.LoadMoreCellGameObject.SafeActivate();
                    }
                    TorneVik.Common.Singleton<UIService>.Instance.HideActivityIndicator();
                });
            }
        }

        /// <summary>
        /// Inserts rows from the button's slot, stopping at the first rank already shown. Example:
        /// button at slot 5 with start rank 6 and entries 6 to 15 gives rows at slots 5 to 14,
        /// lastEntryRank 16 and entryIndex 15; if 16 isn't shown, the same cell returns at slot 15
        /// starting at 16. If entries 6 to 10 arrive and 11 is already shown, the loop stops,
        /// lastEntryRank becomes 11 and the cell stays hidden. A null or empty list adds nothing
        /// and leaves the cell hidden.
        /// </summary>
        private void InsertAdditionalEntries(List<LeaderboardEntry> entries, GameObject loadMoreCellGameObject, int entryIndex)
        {
            var scrollView = this.GetView<TournamentLeaderboardScrollView>();
            if (!entries.IsNullOrEmpty())
            {
                // If the first entry is already shown, the check below uses rank 2.
                long lastEntryRank = 1;
                for (int i = 0; i < entries.Count; i++)
                {
                    var entry = entries[i];
                    if (scrollView.CurrentRanks.Contains(entry.Rank))
                    {
                        // Already in LB, something must have been inserted before this load more button click
                        //  This makes us stop processing these entries since they should be in the list already
                        break;
                    }
                    CreateLeaderboardEntryChild(entry, entryIndex);
                    lastEntryRank = entry.Rank;
                    entryIndex++;
                }
                lastEntryRank += 1;

                if (!scrollView.CurrentRanks.Contains(lastEntryRank))
                {
                    // Update leaderboard to keep buttons/entries/ViewControllers in the same order
                    scrollView.UpdateLeaderboardsLoadMoreButton(lastEntryRank, loadMoreCellGameObject, entryIndex);
                }
                scrollView.Grid.repositionNow = true;
            }
        }

        /// <summary>
        /// Rebuilds the grid from scratch, walking entries in the order given and expecting
        /// ascending ranks. A gap gets a load-more cell at the first missing rank: ranks 1, 2, 3,
        /// 50, 51 give rows 1 to 3, a cell starting at 4, then rows 50 and 51.
        /// </summary>
        private void RefreshLeaderboardsWithEntries(List<LeaderboardEntry> leaderboardEntries, int? totalFastPlayEntriesCount = null)
        {
            var scrollView = this.GetView<TournamentLeaderboardScrollView>();
            ClearLeaderboardEntries(scrollView.Grid);

            long seenRank = 0;
            foreach (var entry in leaderboardEntries)
            {
                var nextExpectedRank = seenRank + 1;
                if (UseLoadMore && nextExpectedRank < entry.Rank)
                {
                    scrollView.CreateLeaderboardsLoadMoreButton(nextExpectedRank);
                }
                CreateLeaderboardEntryChild(entry);
                seenRank = entry.Rank;
            }
            // A trailing cell is added only when more ranks may follow: for Fast, when the total
            // count exceeds the last rank (120 entries, last rank 51 gives a cell at 52);
            // otherwise when the list holds at least a full default page.
            if (UseLoadMore && !leaderboardEntries.IsNullOrEmpty())
            {
                switch (LeaderboardType)
                {
                    case TournamentLeaderboardsViewController.LeaderboardType.Fast:
                        if (totalFastPlayEntriesCount.HasValue && totalFastPlayEntriesCount.Value > leaderboardEntries.Last().Rank)
                        {
                            scrollView.CreateLeaderboardsLoadMoreButton(seenRank + 1);
                        }
                        break;
                    default:
                        if (leaderboardEntries.Count >= TournamentService.DefaultPageSize)
                        {
                            scrollView.CreateLeaderboardsLoadMoreButton(seenRank + 1);
                        }
                        break;
                }
            }
            scrollView.Grid.repositionNow = true;
        }

        private void ClearLeaderboardEntries(UIGrid grid)
        {
            // Rows registered as children are removed through RemoveChild; any other grid child,
            // such as a load-more cell, is destroyed directly.
            foreach (Transform child in grid.transform)
            {
                var vc = child.GetComponent<ViewController>();
                // Only VC's that were added as children in CreateLeaderboardEntryChild
                if (vc != null && Children.Contains(vc))
                {
                    RemoveChild(vc);  // Will clean up GameObject
                }
                else
                {
                    GameObject.Destroy(child.gameObject);  // Cleanup load more GameObject
                }
            }

            var scrollView = this.GetView<TournamentLeaderboardScrollView>();
            // Keeps CurrentRanks matched to the emptied grid before new rows are added.
            scrollView.ResetScrollViewAndCurrentRanks();
        }

        /// <summary>
        /// Builds one player row under the grid, registers it as a child so ClearLeaderboardEntries
        /// can find it, and records its rank at insertIndex or at the end so CurrentRanks follows
        /// grid order.
        /// </summary>
        private void CreateLeaderboardEntryChild(LeaderboardEntry entry, int? insertIndex = null)
        {
            var scrollView = this.GetView<TournamentLeaderboardScrollView>();
            var leaderboardEntryVc = ViewControllerExtensions.InstantiateUiViewController<TournamentLeaderboardEntryViewController>();
            leaderboardEntryVc.gameObject.name = UISettings.RankedGameObjectName(entry.Rank, "Player");
            leaderboardEntryVc.ResetTransformToNewParent(scrollView.Grid.transform);
            leaderboardEntryVc.LeaderboardType = LeaderboardType;
            leaderboardEntryVc.LeaderboardEntry = entry;
            AddChild(leaderboardEntryVc, leaderboardEntryVc.transform);
            leaderboardEntryVc.Grid = scrollView.Grid;
            leaderboardEntryVc.BaseDepth = 20;
            if (insertIndex.HasValue)
            {
                scrollView.CurrentRanks.Insert(insertIndex.Value, entry.Rank);
            }
            else
            {
                scrollView.CurrentRanks.Add(entry.Rank);
            }
        }

        public void FastLeaderboardsUpdated(List<LeaderboardEntry> entries)
        {
            // Acts only when the view exists and this is a Fast board; the user's rank and total
            // count come from the Init DTO, not from the entries.
            if (this.GetView<TournamentLeaderboardScrollView>() != null && LeaderboardType == TournamentLeaderboardsViewController.LeaderboardType.Fast)
            {
                var playerRank = FastPlayPlayerEntryDto.Rank;
                UpdateLeaderboardInfo(playerRank.HasValue ? playerRank.Value : (long?)null, entries, FastPlayPlayerEntryDto.NumEntries);
                TorneVik.Common.Singleton<UIService>.Instance.HideActivityIndicator();
            }
        }

        /// <summary>
        /// Leaderboards refreshed events
        /// </summary>
        public void GlobalLeaderboardsUpdated(string tournamentId)
        {
            // Only Global boards respond; the indicator is hidden even when no list is cached for
            // the id.
            if (this.GetView<TournamentLeaderboardScrollView>() != null && LeaderboardType == TournamentLeaderboardsViewController.LeaderboardType.Global)
            {
                UpdateGlobalLeaderboardInfo(tournamentId);
                TorneVik.Common.Singleton<UIService>.Instance.HideActivityIndicator();
            }
        }

        public void BuddyLeaderboardsUpdated(string tournamentId)
        {
            if (this.GetView<TournamentLeaderboardScrollView>() != null && LeaderboardType == TournamentLeaderboardsViewController.LeaderboardType.Buddy)
            {
                UpdateBuddyLeaderboardInfo(tournamentId);
                TorneVik.Common.Singleton<UIService>.Instance.HideActivityIndicator();
            }
        }

        private void UpdateGlobalLeaderboardInfo(string tournamentId)
        {
            List<LeaderboardEntry> leaderboardEntries;
            // With no cached list for the id, the grid is left as it was.
            if (!TournamentService.Instance.Leaderboards.TryGetValue(tournamentId, out leaderboardEntries))
            {
                return;
            }
            UpdateLeaderboardInfo(tournamentId, leaderboardEntries);
        }

        private void UpdateBuddyLeaderboardInfo(string tournamentId)
        {
            List<LeaderboardEntry> leaderboardEntries = new List<LeaderboardEntry>();
            // Without a Facebook connection the id is kept for the retry after login, and the grid
            // is rebuilt from the empty list, which clears it.
            if (FacebookService.Instance.IsFacebookConnected)
            {
                // A connected user with no cached buddy list leaves the grid as it was.
                if (!TournamentService.Instance.BuddiesLeaderboards.TryGetValue(tournamentId, out leaderboardEntries))
                {
                    return;
                }
            }
            else
            {
                CachedTournamentId = tournamentId;
                ShowLoginView();
            }
            UpdateLeaderboardInfo(tournamentId, leaderboardEntries);
        }

        private void ShowLoginView()
        {
            // At most one login view exists; LoginFinishedHandler clears this field.
            if (LoginFbVC != null)
            {
                return;
            }
            var scrollView = this.GetView<TournamentLeaderboardScrollView>();
            LoginFbVC = ViewControllerExtensions.InstantiateUiViewController<LeaderboardFacebookLoginViewController>("TournamentLeaderboardFacebookLoginView");
            LoginFbVC.FacebookConnectContext = ConnectionInfo.FacebookConnectContext.TournamentLeaderboard;
            AddChild(LoginFbVC, scrollView.transform);
            LoginFbVC.SetAnchor(scrollView.LoginContainer);
            LoginFbVC.LoginFinished += LoginFinishedHandler;
        }

        private void LoginFinishedHandler(object sender, EventArgs args)
        {
            LoginFbVC.LoginFinished -= LoginFinishedHandler;
            RemoveChild(LoginFbVC);
            LoginFbVC = null;
            // Reruns the buddy refresh with the cached id; if still not connected, the login view
            // is shown again.
            BuddyLeaderboardsUpdated(CachedTournamentId);
        }

        private void UpdateLeaderboardInfo(string tournamentId, List<LeaderboardEntry> leaderboardEntries)
        {
            // The user's rank always comes from the global entry, for Buddy boards too.
            var userGlobalLeaderboardEntry = TournamentService.Instance.GetUserGlobalLeaderboardEntry(tournamentId);
            long? userRank = userGlobalLeaderboardEntry == null ? null : (long?)userGlobalLeaderboardEntry.Rank;
            UpdateLeaderboardInfo(userRank, leaderboardEntries);
        }

        private void UpdateLeaderboardInfo(long? userRank, List<LeaderboardEntry> leaderboardEntries, int? totalFastPlayEntriesCount = null)
        {
            // Order matters: UserRank and the rebuilt CurrentRanks must be in place before
            // LeaderboardEntries is assigned, since that setter may scroll to the user's rank.
            var scrollView = this.GetView<TournamentLeaderboardScrollView>();
            scrollView.UserRank = userRank;
            RefreshLeaderboardsWithEntries(leaderboardEntries, totalFastPlayEntriesCount);
            scrollView.LeaderboardEntries = leaderboardEntries;
        }

        private void ShowActivityIndicator()
        {
            var message = "Loading Leaderboards";
            TorneVik.Common.Singleton<UIService>.Instance.ShowActivityIndicator(message, false, false);
        }
    }
}
