/*
 * Wraps the league leaderboard's scroll view, clip panel and grid. It records the scroll view's
 * starting local position as the top. It springs the list back to that spot or to any given
 * position, estimates how many rows fit in the visible panel, and appends load-more buttons to the
 * grid.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeagues
{
    public class LeagueLeaderboardScrollView : View
    {
        /// <summary>
        /// Both scroll methods share this spring strength, so changing it changes how fast both
        /// jumps settle.
        /// </summary>
        const float JumpSpringStrength = 10f;
        internal const float CenterIdxOffset = -1.75f;

        [SerializeField]
        Transform _refreshLoadingParent;

        [SerializeField]
        GameObject _loadMoreButtonPrefab;

        [SerializeField]
        UIScrollView _scrollView;

        [SerializeField]
        UIPanel _scrollPanel;

        [SerializeField]
        UIGrid _grid;

        protected override void OnAwake()
        {
            // The position is captured on awake, before any scrolling, so ScrollToTop can return
            // to the list's first row.
            TopScrollViewPos = _scrollView.transform.localPosition;
        }

        internal UIGrid Grid { get { return _grid; } }
        internal Vector3 TopScrollViewPos { get; set; }
        /// <summary>
        /// The visible panel height is divided by the row height and rounded. For example, 700 /
        /// 100 gives 7, and 650 / 100 = 6.5 rounds to 6 because Math.Round rounds halves to even by
        /// default.
        /// </summary>
        internal int NumCellsPerPage { get { return (int)Math.Round(_scrollPanel.GetViewSize().y / Grid.cellHeight); } }

        internal void Reposition()
        {
            Grid.Reposition();
        }

        internal void ScrollToTop()
        {
            SpringPanel.Begin(_scrollView.gameObject, TopScrollViewPos, JumpSpringStrength);
        }

        internal void ScrollToPosition(Vector3 pos)
        {
            SpringPanel.Begin(_scrollView.gameObject, pos, JumpSpringStrength);
        }

        /// <summary>
        /// Creates the load-more cell under the grid, names it by rank, stores the rank, stretches
        /// it to grid width and subscribes the callback. It does not call Reposition, so the grid
        /// layout is not updated here.
        /// </summary>
        internal void CreateLoadMoreButton(long startRank, Action<long> clickCallback)
        {
            GameObject go = Instantiate(_loadMoreButtonPrefab);
            go.InitTransform(Grid.transform);
            LeagueLeaderboardLoadMoreButton loadMoreButton = go.GetComponent<LeagueLeaderboardLoadMoreButton>();
            loadMoreButton.CellName = UISettings.RankedGameObjectName(startRank, "LoadMore");
            loadMoreButton.StartRank = startRank;
            loadMoreButton.ParentTransform = Grid.transform;
            loadMoreButton.ButtonClickHandler += clickCallback;
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }
    }
}
