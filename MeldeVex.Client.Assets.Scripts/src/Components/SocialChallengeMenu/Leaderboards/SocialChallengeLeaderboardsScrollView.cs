/*
 * Hosts the leaderboard rows in an NGUI scroll view and grid. Init must run first: it stores the
 * tab type, turns off automatic centering, sets panel depth and makes each grid cell as wide as
 * the grid. ScrollToEntry either springs the panel to the top or centres on the given row, and
 * both paths raise ScrollToMyRankCompleted when the motion ends. Load-more cells are built from a
 * prefab or reused, named from their start rank. Their presses are re-raised as LoadMorePressed
 * together with the cell's grid index. The unqualified message and the list are shown one at a
 * time.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards {
  using System;
  using MeldeVex.Client.Assets.Scripts.Components.Analytics;
  using MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboards;
  using MeldeVex.Client.Assets.Scripts.Constants;
  using MeldeVex.Client.Assets.Scripts.Effects;
  using MeldeVex.Client.Assets.Scripts.Extensions;
  using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
  using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
  using MeldeVex.Client.Assets.Scripts.Services.Social;
  using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
  using MeldeVex.Client.Assets.Scripts.ViewManagement;
  using UnityEngine;

  /// <summary>
  /// A scroll view for social challenge leaderboards.
  /// </summary>
  public class SocialChallengeLeaderboardsScrollView : View {
    private const float ScrollViewTweenStrength = 6;

    [SerializeField] private AnimaticCollection _animaticCollection = null;
    [SerializeField] private GameObject _unqualifiedContainer = null;
    [SerializeField] private UIWidget _scrollViewContainer = null;
    [SerializeField] private UIScrollView _scrollView = null;
    [SerializeField] private UICenterOnChild _scrollViewCenterOnChild = null;
    [SerializeField] private UIGrid _scrollGrid = null;
    [SerializeField] private TournamentLeaderboardsLoadMoreCell _loadMoreButtonPrefab = null;

    private SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType SocialChallengeLeaderboardsTabType { get; set; }
    private int? _rank;
    private int? Rank {
      get {
        return _rank;
      }
      set {
        _rank = value;
      }
    }

    internal event EventHandler ScrollToMyRankCompleted;
    internal event EventHandler<LoadMoreEventArgs> LoadMorePressed;

    public override HardwareBackButtonSupport HardwareBackButtonResponse {
      get {
        return HardwareBackButtonSupport.Ignore;
      }
    }

    public override ISkippableIntroOutro IntroOutroAnimation {
      get {
        return _animaticCollection;
      }
    }

    internal UIGrid ScrollGrid {
      get {
        return _scrollGrid;
      }
    }

    internal void Init(SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType leaderboardsTabType) {
      SocialChallengeLeaderboardsTabType = leaderboardsTabType;
      // With the component disabled it does not recentre on its own after drags; ScrollToEntry
      // still drives it explicitly through CenterOn.
      _scrollViewCenterOnChild.enabled = false;
      BasePanelDepth = 701;
      _scrollGrid.smoothTweenStrength = ScrollViewTweenStrength;
      _scrollGrid.cellWidth = _scrollGrid.GetComponent<UIWidget>().width;
    }

    internal void ResetScrollView() {
      _scrollView.ResetScrollViewPanel();
    }

    internal void ScrollToEntry(Transform entry) {
      // Rows near the top are not centred. For example, with a panel height of 800 the limit is
      // 400, so a row at y = -350 leads to a scroll to the top instead.
      if (Mathf.Abs(entry.localPosition.y) < _scrollView.panel.height / 2) {
        ScrollToTop();
        return;
      }

      // If the row is already centred nothing moves, and ScrollToMyRankCompleted is not raised on
      // this path.
      if (_scrollViewCenterOnChild.centeredObject != entry) {
        _scrollViewCenterOnChild.onFinished = CenterOnChildFinishedHandler;
        _scrollViewCenterOnChild.CenterOn(entry);
      }
    }

    internal void ScrollToTop() {
      // It springs back to the zero offset with the centring spring strength, so both scroll paths
      // move alike and end in the same handler.
      SpringPanel.Begin(_scrollView.gameObject, Vector3.zero, _scrollViewCenterOnChild.springStrength).onFinished = CenterOnChildFinishedHandler;
    }

    internal void CreateLoadMoreButton(long startRank) {
      // The cell is parented under the grid, so it takes a grid slot after the rows.
      TournamentLeaderboardsLoadMoreCell loadMoreCell = _loadMoreButtonPrefab.InstantiateWithParent(ScrollGrid.transform, true);

      const string LoadMoreTag = "LoadMore";
      loadMoreCell.gameObject.name = UISettings.RankedGameObjectName(startRank, LoadMoreTag);

      loadMoreCell.Init(startRank);
      loadMoreCell.LoadMorePressed += LoadMorePressedHandler;

      // Pointing the cell's drag component at this scroll view lets drags that start on the button
      // still scroll the list.
      var scrollView = loadMoreCell.GetComponent<UIDragScrollView>();
      scrollView.scrollView = _scrollView;
    }

    /// <summary>
    /// Reuses an existing cell: it renames it, updates StartRank and reactivates it. It does not
    /// subscribe again, because the cell keeps the handler added when it was created.
    /// </summary>
    internal void UpdateLoadMoreButton(GameObject loadMoreCellGameObject, long startRank) {
      const string LoadMoreTag = "LoadMore";
      loadMoreCellGameObject.name = UISettings.RankedGameObjectName(startRank, LoadMoreTag);
      var loadMoreCell = loadMoreCellGameObject.GetComponent<TournamentLeaderboardsLoadMoreCell>();
      loadMoreCell.StartRank = startRank;
      loadMoreCellGameObject.SafeActivate();
    }

    internal void ShowUnqualifiedMessage() {
      _scrollViewContainer.SafeDeactivate();
      _unqualifiedContainer.SafeActivate();
    }

    internal void HideUnqualifiedMessage() {
      _scrollViewContainer.SafeActivate();
      _unqualifiedContainer.SafeDeactivate();
    }

    private void CenterOnChildFinishedHandler() {
      ScrollToMyRankCompleted.InvokeIfNotNull(this);
    }

    private void LoadMorePressedHandler(object sender, LoadMorePressedEventArgs args) {
      TournamentLeaderboardsLoadMoreCell loadMoreCell = sender as TournamentLeaderboardsLoadMoreCell;
      // The cell's position among the grid's children is passed on with the start rank, so
      // listeners know where the button sits in the list.
      int rankIndex = ScrollGrid.GetIndex(loadMoreCell.transform);
      LoadMorePressed.InvokeIfNotNull(this, new LoadMoreEventArgs(args.LoadMoreCellGameObject, args.StartRank, rankIndex));
    }
  }
}
