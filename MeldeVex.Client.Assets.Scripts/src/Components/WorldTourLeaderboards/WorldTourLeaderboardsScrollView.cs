/*
 * Displays a leaderboard tab's scrolling list together with a header that shows the prizes for
 * ranks one to three and the next prize the player can reach from their current rank. `Init`
 * records the tab type, which decides whether the prizes button is shown, and registers that
 * button. `UpdatePlayerStatus` stores the prize tiers sorted by threshold and then sets the rank,
 * whose setter looks up the next tier in those stored prizes. Scrolling either springs to the top
 * or centers on an entry, and raises `ScrollToMyRankCompleted` when the tween finishes. Load-more
 * cells live in the scroll table and report their child index through `LoadMorePressed`.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboards;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Tournaments;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    /// <summary>
    /// Class encapsulating all components of a WorldTourLeaderboardsScrollView
    /// </summary>
    public class WorldTourLeaderboardsScrollView : View
    {
        // Constants

        private const float ScrollViewTweenStrength = 6.0f;

        [SerializeField]
        private AnimaticCollection _animaticCollection;

        [SerializeField]
        private GameObject _prizeButtonContainer;
        
        [SerializeField]
        private GameObject _unqualifiedContainer;

        // Prizes by rank
        [SerializeField]
        private List<UISprite> _prizeCommodityIcons;

        /// <summary>
        /// Used in parallel with `_prizeCommodityIcons`; both are indexed by `RankThreshold - 1`,
        /// so each needs at least three entries.
        /// </summary>
        [SerializeField]
        private List<UILabel> _prizeQuantityLabels;

        [SerializeField]
        private UILabel _nextRankLabel;

        [SerializeField]
        private UISprite _nextPrizeCommodityIcon;

        [SerializeField]
        private UISprite _nextPrizeCommodityBackground;

        [SerializeField]
        private UILabel _nextPrizeQuantityLabel;

        [SerializeField]
        private UIButton _prizesButton;

        [SerializeField]
        private UILabel _leagueDescriptionLabel;

        [SerializeField]
        private UIWidget _scrollViewContainer;

        [SerializeField]
        private UIScrollView _scrollView;

        [SerializeField]
        private UICenterOnChild _scrollViewCenterOnChild;

        [SerializeField]
        private UITable _scrollTable;

        [SerializeField]
        private TournamentLeaderboardsLoadMoreCell _loadMoreButtonPrefab;

        [SerializeField]
        private UIWidget _infoContainer;

        /// <summary>
        /// A sorted copy of the latest non-empty prize list, ordered by ascending `RankThreshold`.
        /// </summary>
        private List<TournamentRankPrize> _rankPrizes;

        /// <summary>
        /// Null means the player has no rank, which the header shows as dashes.
        /// </summary>
        private int? _rank;

        internal event EventHandler PrizesButtonPressed;

        internal event EventHandler ScrollToMyRankCompleted;

        internal event EventHandler<LoadMoreEventArgs> LoadMorePressed;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Ignore;
            }
        }

        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get
            {
                return _animaticCollection;
            }
        }

        internal UITable ScrollTable
        {
            get
            {
                return _scrollTable;
            }
        }

        internal string LeagueDescription
        {
            set
            {
                _leagueDescriptionLabel.SafeSetText(value);
            }
        }

        internal bool ShowInfoContainer
        {
            set
            {
                _infoContainer.SafeSetActive(value);
            }
        }

        private WorldTourLeaderboardsView.WorldTourLeaderboardsTabType WorldTourLeaderboardsTabType { get; set; }

        private List<TournamentRankPrize> RankPrizes
        {
            get
            {
                return _rankPrizes;
            }

            set
            {
                // A null or empty list keeps the earlier prizes, so both the top-three slots and
                // the next-prize lookup stay as they were.
                if (value.IsNullOrEmpty())
                {
                    // Don't update the rank prizes
                    return;
                }

                // The list is copied so that sorting leaves the caller's list in its original
                // order. Ascending order lets `FindLast` in the `Rank` setter find the largest
                // threshold below the rank.
                _rankPrizes = new List<TournamentRankPrize>(value);
                _rankPrizes.Sort((TournamentRankPrize x, TournamentRankPrize y) => x.RankThreshold.CompareTo(y.RankThreshold));

                // Each tier writes only to its own slot, so the unsorted input order makes no
                // difference here.
                foreach (var rankPrize in value)
                {
                    WoFDebug.Assert(rankPrize.RankThreshold > 0, string.Format("{0} rank threshold is lower than 1!", rankPrize.RankLevelName));
                    // Only thresholds one to three have fixed header slots, and only the first
                    // prize of each tier is shown; for example, threshold 2 writes to index 1.
                    if (rankPrize.RankThreshold <= 3
                        && !rankPrize.Prizes.IsNullOrEmpty())
                    {
                        var index = rankPrize.RankThreshold - 1;
                        _prizeCommodityIcons[index].spriteName = WorldTourLeaderboardsConstants.GetSpriteNameByCommodityKey(rankPrize.Prizes[0].CommodityKey);
                        _prizeQuantityLabels[index].text = rankPrize.Prizes[0].Quantity.ToString();
                    }
                }
            }
        }

        private int? Rank
        {
            get
            {
                return _rank;
            }

            set
            {
                _rank = value;

                if (value == null)
                {
                    _nextRankLabel.text = "-";
                    _nextPrizeCommodityIcon.spriteName = null;
                    _nextPrizeQuantityLabel.text = "-";
                }
                else if (null != RankPrizes)
                {
                    // With thresholds [1, 3, 10] and rank 7, the last threshold below 7 is 3, so
                    // the header shows "Next Prize at Rank 3". A rank of 1 finds no tier and
                    // passes null. If no prizes are stored yet, a non-null rank leaves the labels
                    // as they were.
                    var rankPrize = RankPrizes.FindLast(x => x.RankThreshold < value);
                    SetNextRank(rankPrize);
                }
            }
        }

        private void SetNextRank(TournamentRankPrize rankPrize)
        {
            // With no better tier, rank 1 means the top tier is already held, and any other rank
            // falls through to dashes.
            if (rankPrize != null && !rankPrize.Prizes.IsNullOrEmpty())
            {
                _nextRankLabel.text = string.Format("Next Prize at Rank {0}: ", rankPrize.RankThreshold);
                _nextPrizeQuantityLabel.text = rankPrize.Prizes[0].Quantity.ToString();
                _nextPrizeCommodityIcon.spriteName = WorldTourLeaderboardsConstants.GetSpriteNameByCommodityKey(rankPrize.Prizes[0].CommodityKey);
            }
            else if (_rank.HasValue
                                  && _rank.Value == 1)
            {
                _nextRankLabel.text = "Max reward reached";
                _nextPrizeCommodityBackground.SafeDeactivate();
                _nextPrizeQuantityLabel.text = string.Empty;
            }
            else
            {
                _nextRankLabel.text = "-";
                _nextPrizeCommodityIcon.spriteName = null;
                _nextPrizeQuantityLabel.text = "-";
            }
        }

        internal void Init(WorldTourLeaderboardsView.WorldTourLeaderboardsTabType worldTourLeaderboardsTabType)
        {
            WorldTourLeaderboardsTabType = worldTourLeaderboardsTabType;

            // Turning the component off stops it from snapping on its own; `ScrollToEntry` still
            // calls `CenterOn` directly.
            _scrollViewCenterOnChild.enabled = false;

            BasePanelDepth = 701;

            ShowHeader();

            _prizesButton.RegisterOnClickDelegateIfButtonNotNull(OnPrizesButtonPressed);
        }

        internal void UpdatePlayerStatus(List<TournamentRankPrize> rankPrizes, int? rank)
        {
            // Prizes must be stored before the rank is set, because the `Rank` setter reads
            // `RankPrizes`.
            RankPrizes = rankPrizes;
            UpdatePlayerStatus(rank);
        }

        internal void UpdatePlayerStatus(int? rank)
        {
           Rank = rank;
        }

        internal void ResetScrollView()
        {
            _scrollView.ResetScrollViewPanel();
        }

        internal void ScrollToEntry(Transform entry)
        {
            // An entry within half the panel height of the origin is already near the top, so the
            // list springs to the top instead. For example, with a panel 800 high, y = -350
            // scrolls to the top and y = -500 centers on the entry.
            if (Mathf.Abs(entry.localPosition.y) < _scrollView.panel.height / 2.0f)
            {
                ScrollToTop();
            }
            else
            {
                // If the entry is already centered, no tween starts and `ScrollToMyRankCompleted`
                // is not raised.
                if (_scrollViewCenterOnChild.centeredObject != entry)
                {
                    _scrollViewCenterOnChild.onFinished = CenterOnChildFinishedHandler;
                    _scrollViewCenterOnChild.CenterOn(entry);
                }
            }
        }

        internal void ScrollToTop()
        {
            // Springing to the origin uses the centering component's spring strength, so both
            // scroll paths move at the same rate and report completion through the same handler.
            var springPanel = SpringPanel.Begin(_scrollView.gameObject, Vector3.zero, _scrollViewCenterOnChild.springStrength);
            springPanel.onFinished = CenterOnChildFinishedHandler;
        }

        internal void CreateLoadMoreButton(long startRank)
        {
            // The cell is parented under the table and named with the same ranked-name helper as
            // `UpdateLoadMoreButton`. Its drag component is pointed at this scroll view so that
            // dragging on the cell scrolls the list.
            var loadMoreCell = _loadMoreButtonPrefab.InstantiateWithParent(ScrollTable.transform, true);
            var loadMoreCellName = "LoadMore";
            loadMoreCell.gameObject.name = UISettings.RankedGameObjectName(startRank, loadMoreCellName);
            loadMoreCell.Init(startRank);
            loadMoreCell.LoadMorePressed += LoadMorePressedHandler;
            var dragScrollView = loadMoreCell.GetComponent<UIDragScrollView>();
            dragScrollView.scrollView = _scrollView;
        }

        /// <summary>
        /// Reuses an existing cell without subscribing to it again; the handler added in
        /// `CreateLoadMoreButton` remains attached.
        /// </summary>
        internal void UpdateLoadMoreButton(GameObject loadMoreCellGameObject, long startRank)
        {
            var loadMoreCellName = "LoadMore";
            loadMoreCellGameObject.name = UISettings.RankedGameObjectName(startRank, loadMoreCellName);
            var loadMoreCell = loadMoreCellGameObject.GetComponent<TournamentLeaderboardsLoadMoreCell>();
            loadMoreCell.StartRank = startRank;
            loadMoreCellGameObject.SafeActivate();
        }

        /// <summary>
        /// Hides the prizes button and the list together, leaving only the unqualified message
        /// visible.
        /// </summary>
        internal void ShowUnqualifiedMessage()
        {
            HideHeader();
            _scrollViewContainer.SafeDeactivate();
            _unqualifiedContainer.SafeActivate();
        }

        internal void HideUnqualifiedMessage()
        {
            ShowHeader();
            _scrollViewContainer.SafeActivate();
            _unqualifiedContainer.SafeDeactivate();
        }

        internal void ShowHeader()
        {
            // The `League` tab never shows the prizes button and the `Global` tab always does; any
            // other tab value leaves it in its current state.
            switch (WorldTourLeaderboardsTabType)
            {
                case WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.League:
                    _prizeButtonContainer.SafeDeactivate();
                    break;
                case WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.Global:
                    _prizeButtonContainer.SafeActivate();
                    break;
            }
        }

        internal void HideHeader()
        {
            _prizeButtonContainer.SafeDeactivate();
        }

        private void OnPrizesButtonPressed()
        {
            PrizesButtonPressed.InvokeIfNotNull(this);
        }

        private void CenterOnChildFinishedHandler()
        {
            ScrollToMyRankCompleted.InvokeIfNotNull(this);
        }

        private void LoadMorePressedHandler(object sender, LoadMorePressedEventArgs args)
        {
            var loadMoreCell = sender as TournamentLeaderboardsLoadMoreCell;
            // The cell's position among the table's children is sent with the event; `IndexOf`
            // gives -1 if its transform is not a direct child.
            var index = ScrollTable.GetChildList().IndexOf(loadMoreCell.transform);
            LoadMorePressed.InvokeIfNotNull(this, new LoadMoreEventArgs(args.LoadMoreCellGameObject, args.StartRank, index));
        }
    }
}
