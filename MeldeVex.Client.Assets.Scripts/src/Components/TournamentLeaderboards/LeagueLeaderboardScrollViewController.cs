/*
 * Builds a vertically stacked league leaderboard, with one child cell per player plus load-more
 * cells, and scrolls it to the top or to the user's row. CurrentRanks records the rank of every
 * cell in creation order, so a rank's index in that list is its row index and the basis for scroll
 * positions. ViewDidLoad must run before the other members, because it creates that list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.TournamentLeagues;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Leaderboards;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboards
{
    public class LeagueLeaderboardScrollViewController : ViewController
    {
        /// <summary>
        /// Holds load-more cell ranks as well as player ranks, so the page check and the duplicate
        /// checks count both.
        /// </summary>
        private List<long> CurrentRanks { get; set; }
        private long? UserRank { get; set; }
        private bool IsRefreshing { get; set; }

        protected override void ViewDidLoad()
        {
            CurrentRanks = new List<long>();
            BasePanelDepth = 3;
        }

        public bool HasMoreThanOnePage
        {
            get
            {
                return CurrentRanks.Count > GetView<LeagueLeaderboardScrollView>().NumCellsPerPage;
            }
        }

        public bool IsUserInLeaderboards
        {
            get
            {
                return UserRank.HasValue;
            }
        }

        /// <summary>
        /// Appends player cells in the order given and stops at the first rank already present. It
        /// then adds a load-more cell one past the last created rank, unless that rank already
        /// exists. Example: with ranks 1 to 10 shown, entries 11 to 20 create ten cells plus a
        /// load-more cell at rank 21.
        /// </summary>
        public void AddAdditionalEntries(List<LeaderboardEntry> entries)
        {
            DoneLoadingMore();
            if (entries.IsNullOrEmpty())
            {
                return;
            }

            long firstRank = 1;

            foreach (var entry in entries)
            {
                if (CurrentRanks.Contains(entry.Rank))
                {
                    break;
                }
                CreateLeaderboardsPlayer(entry);
                firstRank = entry.Rank;
            }

            // Put a load more cell after the last loaded rank
            firstRank++;
            if (!CurrentRanks.Contains(firstRank))
            {
                CreateLeaderboardsLoadMore(firstRank);
            }

            // Repositions the grid once, after all cells are added.
            GetView<LeagueLeaderboardScrollView>().Reposition();
        }

        private void CreateLeaderboardsLoadMore(long startRank)
        {
            LeagueLeaderboardScrollView view = GetView<LeagueLeaderboardScrollView>();
            view.CreateLoadMoreButton(startRank, LoadMoreClickHandler);
            CurrentRanks.Add(startRank);
        }

        private void CreateLeaderboardsPlayer(LeaderboardEntry entry)
        {
            LeagueLeaderboardScrollView view = GetView<LeagueLeaderboardScrollView>();
            var tournamentLeaderboardEntryPlayerVc = this.InstantiateChildUiViewController<LeagueLeaderboardEntryPlayerViewController>(view.Grid.transform);
            tournamentLeaderboardEntryPlayerVc.LeaderboardEntry = entry;
            tournamentLeaderboardEntryPlayerVc.CellName = UISettings.RankedGameObjectName(entry.Rank, "Player");
            tournamentLeaderboardEntryPlayerVc.Grid = view.Grid;
            tournamentLeaderboardEntryPlayerVc.SetViewIsVisible(true, false);
            // Recorded after the cell is created, so the rank's index matches the cell's row.
            CurrentRanks.Add(entry.Rank);
        }

        /// <summary>
        /// Returns null when no cell has that rank. The index plus offset is clamped at 0, so rows
        /// near the start map to the top position.
        /// </summary>
        private Vector3? GetScrollPositionForRank(long rank, float idxOffset = 0)
        {
            var idx = CurrentRanks.FindIndex(l => l == rank);
            if (idx == -1)
            {
                return null;
            }
            var newIdx = Mathf.Max(0, idx + idxOffset);
            return GetScrollPositionForIndex(newIdx);
        }

        private Vector3 GetScrollPositionForIndex(float i)
        {
            LeagueLeaderboardScrollView view = GetView<LeagueLeaderboardScrollView>();
            // Rows are cellHeight apart, and y grows with the index from the top scroll position.
            // A fractional index lands between rows.
            var y = view.TopScrollViewPos.y + view.Grid.cellHeight * i;
            return new Vector3(view.TopScrollViewPos.x, y, view.TopScrollViewPos.z);
        }

        /// <summary>
        /// Jumps only when the rows exceed one page, preferring the user's row and otherwise going
        /// to the top.
        /// </summary>
        private void InitialScrollJump()
        {
            if (!HasMoreThanOnePage)
            {
                return;
            }
            if (UserRank.HasValue)
            {
                ScrollToUser();
            }
            else
            {
                ScrollToTop();
            }
        }

        public void ScrollToUser()
        {
            if (!UserRank.HasValue)
            {
                return;
            }
            // Example: a user at index 5 scrolls to index 3.25, that is 5 minus 1.75. A user at
            // index 1 gives -0.75, which is clamped to 0.
            var scrollToPos = GetScrollPositionForRank(UserRank.Value, -1.75f);
            if (scrollToPos.HasValue)
            {
                GetView<LeagueLeaderboardScrollView>().ScrollToPosition(scrollToPos.Value);
            }
        }

        public void ScrollToTop()
        {
            GetView<LeagueLeaderboardScrollView>().ScrollToTop();
        }

        private void StartRefreshing()
        {
        }

        public void DoneRefreshing()
        {
        }

        private void DoneLoadingMore()
        {
        }

        private void LoadMoreClickHandler(long startRank)
        {
        }
    }
}
