/*
 * Shows a tournament leaderboard as an NGUI scroll view whose grid holds player rows and load-more
 * cells. CurrentRanks keeps the rank each cell stands for, in display order, so a rank can be
 * turned into a scroll position. The controller calls Init, fills the grid, then assigns
 * LeaderboardEntries, which ends the refreshing state and jumps to the user or the top. Load-more
 * presses come back through this view, which drops the cell's rank and raises LoadMorePressed with
 * the slot where new rows go.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Leaderboards;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboards
{
    public class TournamentLeaderboardScrollView : View
    {
        /// <summary>
        /// Pulls the target 1.75 rows above the user's index so the user's row sits below the top
        /// edge; GetScrollPositionForRank clamps the result at 0.
        /// </summary>
        private const float FindMeIdxOffset = -1.75f;
        private const float JumpSpringStrength = 10f;
        [SerializeField]
        private Transform _refreshLoadingParent;
        [SerializeField]
        private TournamentLeaderboardsLoadMoreCell _leaderboardsLoadMorePrefab;
        [SerializeField]
        private UIScrollView _scrollView;
        [SerializeField]
        private UIPanel _scrollViewPanel;
        [SerializeField]
        private UIGrid _grid;
        [SerializeField]
        private UIWidget _loginViewContainer;

        internal event EventHandler<LoadMoreEventArgs> LoadMorePressed;

        internal UIGrid Grid { get { return _grid; } }
        internal Transform LoadingAnimationAnchor { get { return _refreshLoadingParent; } }
        /// <summary>
        /// Ranks of the grid's player rows and load-more cells in display order, a load-more cell
        /// stored under the first rank it would load; index i here is row i in
        /// GetScrollPositionForIndex.
        /// </summary>
        internal List<long> CurrentRanks { get; private set; }
        internal long? UserRank { get; set; }
        /// <summary>
        /// Captured in OnAwake before any scrolling; every jump target is offset from it.
        /// </summary>
        private Vector3 TopScrollViewPos { get; set; }
        private bool UseLoadMore { get; set; }

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }

        /// <summary>
        /// Rows that fit in the panel, rounded: a 600-unit view with 100-unit cells gives 6, so
        /// HasMoreThanOnePage needs 7 or more ranks.
        /// </summary>
        private int NumCellsPerPage { get { return (int)Math.Round(_scrollViewPanel.GetViewSize().y / _grid.cellHeight); } }
        private bool HasMoreThanOnePage { get { return CurrentRanks.Count > NumCellsPerPage; } }
        private bool IsRefreshing { get; set; }

        public override bool IsVisible
        {
            get { return base.IsVisible; }
            // Becoming visible applies the refresh state: the grid stays hidden while a refresh is
            // pending, otherwise it is shown and repositioned; hiding changes nothing.
            set
            {
                base.IsVisible = value;
                if (value)
                {
                    if (IsRefreshing)
                    {
                        StartRefreshing();
                    }
                    else
                    {
                        DoneRefreshing();
                    }
                }
            }
        }

        internal int ScrollViewDepth
        {
            set
            {

                _scrollViewPanel.depth = value;
                _scrollViewPanel.Refresh();
            }
        }

        /// <summary>
        /// The list isn't stored; assigning it only ends the refresh and, if visible, shows the
        /// grid and runs the initial jump, which needs CurrentRanks already filled.
        /// </summary>
        internal List<LeaderboardEntry> LeaderboardEntries
        {
            set
            {
                IsRefreshing = false;
                if (IsVisible)
                {
                    DoneRefreshing();
                    InitialScrollJump();
                }
            }
        }

        protected override void OnAwake()
        {
            TopScrollViewPos = _scrollView.transform.localPosition;

            GameManager.Instance.DeferToEndOfNextFrame(() =>
            {
                _grid.cellWidth = _grid.GetComponent<UIWidget>().width;
            });
        }

        internal void Init(bool useLoadMore)
        {
            UseLoadMore = useLoadMore;
            CurrentRanks = new List<long>();
            UserRank = null;
            // Starts refreshing so the grid stays hidden on first show until LeaderboardEntries is
            // assigned.
            IsRefreshing = true;
        }

        internal void ResetScrollViewAndCurrentRanks()
        {
            // CurrentRanks is cleared so indexes restart at 0 for the rebuilt grid.
            ResetScrollView();
            _grid.Reposition();
            CurrentRanks.Clear();
        }

        internal void ResetScrollView()
        {
            _scrollView.ResetScrollViewPanel();
        }

        internal void ScrollToTop()
        {
            if (!HasMoreThanOnePage)
            {
                return;
            }

            SpringPanel.Begin(_scrollView.gameObject, TopScrollViewPos, JumpSpringStrength);
        }

        internal void ScrollToUser()
        {
            if (!HasMoreThanOnePage)
            {
                return;
            }

            // A missing UserRank only logs an error, and a rank absent from CurrentRanks gives
            // null, so no jump happens.
            Vector3? userScrollPos = null;
            if (UserRank.HasValue)
            {
                userScrollPos = GetScrollPositionForRank(UserRank.Value, FindMeIdxOffset);
            }
            else
            {
                WoFDebug.LogError("Unable to scroll to user. UserRank not set.");
            }

            if (userScrollPos.HasValue)
            {
                SpringPanel.Begin(_scrollView.gameObject, userScrollPos.Value, JumpSpringStrength);
            }
        }

        internal void InitialScrollJump()
        {
            if (HasMoreThanOnePage)
            {
                if (UserRank.HasValue)
                {
                    ScrollToUser();
                }
                else
                {
                    ScrollToTop();
                }
            }
        }

        internal Transform LoginContainer { get { return _loginViewContainer.transform; } }

        private void StartRefreshing()
        {
            _grid.gameObject.Deactivate();
        }

        internal void DoneRefreshing()
        {
            _grid.gameObject.Activate();

            GameManager.Instance.DeferToEndOfFrame(() =>
            {
                _grid.Reposition();
            });
        }

        private Vector3 GetScrollPositionForIndex(float i)
        {
            // With top y 0 and cell height 100, index 8.25 gives y 825.
            var height = TopScrollViewPos.y + (_grid.cellHeight * i);
            return new Vector3(TopScrollViewPos.x, height, TopScrollViewPos.z);
        }

        private Vector3? GetScrollPositionForRank(long rank, float idxOffset = 0)
        {
            var index = CurrentRanks.FindIndex((l) => l == rank);
            if (index == -1)
            {
                return null;
            }

            // Index 10 with offset -1.75 gives 8.25; index 1 gives -0.75, clamped to 0.
            var targetIndex = Mathf.Max(0, index + idxOffset);
            var targetHeight = GetScrollPositionForIndex(targetIndex);
            return targetHeight;
        }

        internal void CreateLeaderboardsLoadMoreButton(long startRank)
        {
            // Appends to both the grid and CurrentRanks, so callers must create it at its place in
            // the rank walk.
            var newCell = _leaderboardsLoadMorePrefab.InstantiateWithParent(_grid.transform, true);
            newCell.gameObject.name = UISettings.RankedGameObjectName(startRank, "LoadMore");
            newCell.Init(startRank);
            newCell.LoadMorePressed += LoadMorePressedHandler;
            newCell.AddWidgetDepth(20);
            var cellStretcher = newCell.GetComponent<GridCellStretch>();
            cellStretcher.StretchToWidth(_grid.transform);
            CurrentRanks.Add(startRank);
        }

        /// <summary>
        /// Reuses a cell hidden after a press: it gets a new name and StartRank, its rank is
        /// inserted at index and it is shown again. Init isn't called again, so its earlier click
        /// handler stays.
        /// </summary>
        internal void UpdateLeaderboardsLoadMoreButton(long startRank, GameObject loadMoreCellGameObject, int index)
        {
            loadMoreCellGameObject.name = UISettings.RankedGameObjectName(startRank, "LoadMore");
            var newCell = loadMoreCellGameObject.GetComponent<TournamentLeaderboardsLoadMoreCell>();
            newCell.StartRank = startRank;
            CurrentRanks.Insert(index, startRank);
            loadMoreCellGameObject.SafeActivate();
        }

        private void LoadMorePressedHandler(object sender, LoadMorePressedEventArgs args)
        {
            // Removing the rank first lets the controller insert fetched rows at the index the
            // button held.
            var index = CurrentRanks.FindIndex((rank) => rank == args.StartRank);
            if (index != -1)
            {
                // Remove button
                CurrentRanks.RemoveAt(index);
                LoadMorePressed.InvokeIfNotNull(this, new LoadMoreEventArgs(args.LoadMoreCellGameObject, args.StartRank, index));
                _grid.Reposition();
            }
        }
    }
}
