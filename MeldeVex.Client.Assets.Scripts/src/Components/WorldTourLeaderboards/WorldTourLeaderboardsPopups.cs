/*
 * Builds the world tour leaderboard popups: a prizes view, a generic popup shell, and a league
 * promotion or demotion popup that sits inside that shell. The prizes view takes either tournament
 * rank prizes or league prizes, puts the first three in fixed top slots and adds a grid cell for
 * each further prize. The popup view raises BackButtonPressed and AcceptButtonPressed; its
 * controller subscribes in ViewDidAppear, unsubscribes in ViewWillDisappear and dismisses by
 * default. The league update controller overrides the texts and, on load, puts a child controller
 * into the popup body. Init must run before the view loads, because ViewDidLoad reads the values
 * Init stores.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Tournaments;
using MeldeVex.Common.Models.WorldTourLeague;
using TorneVik.Common;

#endregion


namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    #region Prizes

    /// <summary>
    /// Represents the UI index of all leaderboards prizes.
    /// </summary>
    public class WorldTourLeaderboardsPrizesView : View
    {
        #region Constants

        // View
        [SerializeField]
        private UISprite _leagueBadge = null;
        [SerializeField]
        private UILabel _leagueName = null;
        /// <summary>
        /// Top slots are indexed 0 to 2, by rank threshold minus one for rank prizes and by list
        /// position for league prizes, so both lists need at least three entries.
        /// </summary>
        [SerializeField]
        private List<UISprite> _topPrizeCommodityIcons = null;
        [SerializeField]
        private List<UILabel> _topPrizeQuantityLabels = null;

        // Prize Cells
        [SerializeField]
        private UIGrid _prizesGrid = null;
        [SerializeField]
        private WorldTourLeaderboardsPrizeCell _prizeCellPrefab = null;

        // Scrolling
        [SerializeField]
        private Transform _leagueContainer = null;
        [SerializeField]
        private Transform _globalContainer = null;
        [SerializeField]
        private UIWidget _prizesContainer = null;

        // Footer
        [SerializeField]
        private UILabel _buttonLabel = null;
        [SerializeField]
        private UIButton _leaderButton = null;

        #endregion

        #region Delegates

        /// <summary>
        /// Both events are raised with this view as the sender, from OnBackButtonPressed and from
        /// the leader button click.
        /// </summary>
        internal event EventHandler BackButtonPressed;
        internal event EventHandler LeaderButtonPressed;

        #endregion

        #region Properties

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Respond; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets TabType first, so the containers, the anchor and the footer are settled before the
        /// prizes fill the grid. RankPrizes sorts the caller's list in place.
        /// </summary>
        public void Init(
            WorldTourLeaderboardsView.WorldTourLeaderboardsTabType tabType, WorldTourLeague league, List<TournamentRankPrize> rankPrizes)
        {
            BasePanelDepth = 702;
            TabType = tabType;
            League = league;
            RankPrizes = rankPrizes;

            // Events
            _leaderButton.RegisterOnClickDelegate(OnLeaderButtonPressed);
        }

        /// <summary>
        /// League prize overload: the first three prizes go to the top slots in list order, with no
        /// sorting, and each later prize becomes a cell with no rank range.
        /// </summary>
        public void Init(
            WorldTourLeaderboardsView.WorldTourLeaderboardsTabType tabType, WorldTourLeague league, List<Prize> leaguePrizes)
        {
            BasePanelDepth = 702;
            TabType = tabType;
            League = league;
            LeaguePrizes = leaguePrizes;

            // Events
            _leaderButton.RegisterOnClickDelegate(OnLeaderButtonPressed);
        }

        public override void OnBackButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        #endregion

        #region Button Presses

        private void OnLeaderButtonPressed()
        {
            LeaderButtonPressed.InvokeIfNotNull(this);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Write-only: the setter does all the work. It activates the container that matches the
        /// tab and deactivates the other; for any value other than League or Global, both are
        /// deactivated and the anchor and footer stay unchanged.
        /// </summary>
        private WorldTourLeaderboardsView.WorldTourLeaderboardsTabType TabType
        {
            set
            {
                _leagueContainer.SafeSetActive(value == WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.League);
                _globalContainer.SafeSetActive(value == WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.Global);

                UpdatePrizesContainerAnchor(value);
                UpdateFooterButton(value);
            }
        }

        /// <summary>
        /// A null league leaves the badge and name as they were. The name is formatted and
        /// upper-cased, so a league name "X" shows as "X LEAGUE".
        /// </summary>
        private WorldTourLeague League
        {
            set
            {
                if (value != null)
                {
                    _leagueBadge.spriteName = WorldTourLeaderboardsConstants.GetBadgeSpriteName(value);
                    _leagueName.text = string.Format("{0} League", WorldTourLeaderboardsConstants.GetLeagueName(value)).ToUpper();
                }
            }
        }

        /// <summary>
        /// Sorting by threshold ascending makes each entry's predecessor the next better rank band.
        /// upperRankPrize tracks the last entry that had prizes, so each cell can show its rank
        /// range. Example: thresholds 10, 1, 3, 2, 25 sort to 1, 2, 3, 10, 25. Then 1 to 3 fill top
        /// slots 0 to 2, 10 becomes a cell for 4 to 10, and 25 a cell for 11 to 25.
        /// </summary>
        private List<TournamentRankPrize> RankPrizes
        {
            set
            {
                // Order prizes by rank threshold
                value.Sort((x, y) => x.RankThreshold.CompareTo(y.RankThreshold));

                // Create ranked prizes cells
                TournamentRankPrize upperRankPrize = null;
                foreach (var rankPrize in value)
                {
                    // Threshold must be at least 1, because it is used as threshold minus one to
                    // index the top slots.
                    WoFDebug.Assert(rankPrize.RankThreshold > 0, string.Format("{0} rank threshold is lower than 1!", rankPrize.RankLevelName));
                    // Entries without prizes are skipped and never become upperRankPrize, so the
                    // next band starts after the last entry that had prizes.
                    if (!rankPrize.Prizes.IsNullOrEmpty())
                    {
                        // Entries with equal thresholds of 3 or less write to the same slot, and
                        // the later one wins. Only the first prize of an entry is shown.
                        if (rankPrize.RankThreshold <= 3)
                        {
                            // Unscrewed version
                            var topPrizeIndex = rankPrize.RankThreshold - 1;
                            _topPrizeCommodityIcons[topPrizeIndex].spriteName = WorldTourLeaderboardsConstants.GetSpriteNameByCommodityKey(rankPrize.Prizes[0].CommodityKey);
                            _topPrizeQuantityLabels[topPrizeIndex].text = rankPrize.Prizes[0].Quantity.ToString();
                        }
                        else
                        {
                            // Prize cell version
                            CreatePrizeCell(rankPrize, upperRankPrize);
                        }

                        upperRankPrize = rankPrize;
                    }
                }

                // Flags the NGUI grid to lay out the newly added cell children.
                _prizesGrid.repositionNow = true;
            }
        }

        private List<Prize> LeaguePrizes
        {
            set
            {
                // Position, not threshold, decides the slot. With fewer than three prizes, the
                // remaining top slots keep whatever the prefab had.
                for (var i = 0; i < value.Count; i++)
                {
                    var leaguePrize = value[i];
                    if (i < 3)
                    {
                        // Unscrewed version
                        _topPrizeCommodityIcons[i].SafeSetSpriteOrDeactivate(WorldTourLeaderboardsConstants.GetSpriteNameByCommodityKey(leaguePrize.CommodityKey));
                        _topPrizeQuantityLabels[i].SafeSetText(leaguePrize.Quantity.ToString());
                    }
                    else
                    {
                        // Prize cell version
                        CreatePrizeCell(leaguePrize);
                    }
                }

                _prizesGrid.repositionNow = true;
            }
        }

        #region Prizes Cell Methods

        /// <summary>
        /// Anchors the prizes container's top to whichever header container is shown, with zero
        /// offset, so the grid follows directly under it. Other tab values leave the anchor
        /// unchanged.
        /// </summary>
        private void UpdatePrizesContainerAnchor(WorldTourLeaderboardsView.WorldTourLeaderboardsTabType tabType)
        {
            switch (tabType)
            {
                case WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.League:
                    _prizesContainer.topAnchor.target = _leagueContainer;
                    _prizesContainer.topAnchor.absolute = 0;
                    break;
                case WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.Global:
                    _prizesContainer.topAnchor.target = _globalContainer;
                    _prizesContainer.topAnchor.absolute = 0;
                    break;
            }
        }
        /// <summary>
        /// Tabs other than League and Global keep the prefab's label text.
        /// </summary>
        private void UpdateFooterButton(WorldTourLeaderboardsView.WorldTourLeaderboardsTabType tabType)
        {
            switch (tabType)
            {
                case WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.League:
                    _buttonLabel.text = "MY LEAGUE LEADERS";
                    break;
                case WorldTourLeaderboardsView.WorldTourLeaderboardsTabType.Global:
                    _buttonLabel.text = "VIEW GLOBAL LEADERS";
                    break;
            }
        }

        /// <summary>
        /// Each cell is parented under the grid, and its local transform is reset so that only the
        /// grid's reposition places it.
        /// </summary>
        private void CreatePrizeCell(TournamentRankPrize rankPrize, TournamentRankPrize upperRankPrize)
        {
            var cell = _prizeCellPrefab.InstantiateWithParent(_prizesGrid.transform);
            cell.transform.ResetLocalTransform();
            cell.SetRankPrize(rankPrize, upperRankPrize);
        }

        private void CreatePrizeCell(Prize leaguePrize)
        {
            var cell = _prizeCellPrefab.InstantiateWithParent(_prizesGrid.transform);
            cell.transform.ResetLocalTransform();
            cell.SetLeaguePrize(leaguePrize);
        }

        #endregion
        
        #endregion
    }

    /// <summary>
    /// A single prize row in the grid: a rank range (minimum and maximum, each with a suffix label)
    /// plus a commodity icon and quantity.
    /// </summary>
    public class WorldTourLeaderboardsPrizeCell : MonoBehaviour
    {
        [SerializeField]
        private UILabel _minRankLabel = null;
        [SerializeField]
        private UILabel _minRankSuffixLabel = null;
        [SerializeField]
        private UILabel _maxRankLabel = null;
        [SerializeField]
        private UILabel _maxRankSuffixLabel = null;
        [SerializeField]
        private UISprite _commodityIcon = null;
        [SerializeField]
        private UILabel _quantityLabel = null;

        /// <summary>
        /// Shows the range from one past the better band's threshold up to this entry's threshold,
        /// and only the first prize. With no upper band the minimum defaults to 3. Example: upper
        /// threshold 10, this threshold 25, gives minimum 11 and maximum 25. With upper null and
        /// threshold 10, it gives 3 and 10. An empty prize list leaves the cell unchanged.
        /// </summary>
        internal void SetRankPrize(TournamentRankPrize rankPrize, TournamentRankPrize upperRankPrize)
        {
            WoFDebug.Assert(rankPrize.RankThreshold > 0, string.Format("{0} rank threshold is lower than 1!", rankPrize.RankLevelName));
            if (!rankPrize.Prizes.IsNullOrEmpty())
            {
                // Rank Threshold
                var rankMinimum = 3;
                if (upperRankPrize != null)
                {
                    rankMinimum = upperRankPrize.RankThreshold + 1;
                }
                
                _minRankLabel.text = rankMinimum.ToString();
                _minRankSuffixLabel.text = rankMinimum.RankSuffix();

                _maxRankLabel.text = rankPrize.RankThreshold.ToString();
                _maxRankSuffixLabel.text = rankPrize.RankThreshold.RankSuffix();

                // Prizes
                _commodityIcon.spriteName = WorldTourLeaderboardsConstants.GetSpriteNameByCommodityKey(rankPrize.Prizes[0].CommodityKey);
                _quantityLabel.text = rankPrize.Prizes[0].Quantity.ToString();
            }
        }

        /// <summary>
        /// League prizes have no rank range, so all four rank labels are hidden and only the icon
        /// and quantity are filled. A null prize leaves the cell as instantiated.
        /// </summary>
        internal void SetLeaguePrize(Prize leaguePrize)
        {
            if (leaguePrize != null)
            {
                // Rank Threshold
                _minRankLabel.SafeDeactivate();
                _minRankSuffixLabel.SafeDeactivate();
                _maxRankLabel.SafeDeactivate();
                _maxRankSuffixLabel.SafeDeactivate();

                // Prizes
                _commodityIcon.spriteName = WorldTourLeaderboardsConstants.GetSpriteNameByCommodityKey(leaguePrize.CommodityKey);
                _quantityLabel.text = leaguePrize.Quantity.ToString();
            }
        }
    }

    #endregion

    #region League Update

    /// <summary>
    /// Represents the first screen of the weekly league update, promotion or demotion.
    /// </summary>
    public class WorldTourLeaderboardsLeagueUpdatePopupComponentView : View
    {
        #region Constants

        [SerializeField]
        private UILabel _headerLabel = null;
        [SerializeField]
        private WorldTourLeaderboardsPopupComponentLeagueCell _leagueCell = null;
        [SerializeField]
        private UILabel _leagueWedgeBonusValueLabel = null;

        #endregion

        #region Properties

        /// <summary>
        /// Returns Ignore, unlike the prizes and popup views, which return Respond.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        #endregion

        #region Public Methods

        internal string Header
        {
            set
            {
                _headerLabel.SafeSetText(value);
            }
        }

        /// <summary>
        /// Sets the name and large badge only when a league cell is assigned. The wedge payout
        /// label is always written, prefixed with "$", so a payout of 500 shows "$500".
        /// </summary>
        internal WorldTourLeague League
        {
            set
            {
                // League name and badge
                if (_leagueCell != null)
                {
                    _leagueCell.Name = WorldTourLeaderboardsConstants.GetLeagueName(value);

                    // The badge arrives through a callback. The guard drops the asset if the view
                    // is invalid or destroyed, or the cell is gone, by the time it runs.
                    WorldTourLeaderboardsAssetHelper.GetLargeLeagueIcon(value, asset =>
                    {
                        if (this.IsInvalidOrDestroyed() || _leagueCell == null)
                        {
                            return;
                        }

                        _leagueCell.Image = asset;
                    });
                }

                // Spin wheel payout
                _leagueWedgeBonusValueLabel.SafeSetText(string.Format("${0}", value.LeagueWedgePayout));
            }
        }

        /// <summary>
        /// Header is set before League. The league setter may start a badge load whose callback can
        /// finish later.
        /// </summary>
        internal void Init(string header, WorldTourLeague league)
        {
            Header = header;
            League = league;
        }

        #endregion
    }

    public class WorldTourLeaderboardsPopupComponentLeagueCell : MonoBehaviour
    {
        [SerializeField]
        private UILabel _leagueName = null;
        [SerializeField]
        private UI2DSprite _leagueBadge = null;

        /// <summary>
        /// Appends " League" with no upper-casing, so "X" becomes "X League".
        /// </summary>
        public string Name { set { _leagueName.text = string.Format("{0} League", value); } }
        public Sprite Image { set { _leagueBadge.sprite2D = value; } }
    }

    /// <summary>
    /// Plain setters: Commodity writes the label text and PrizeIcon writes the sprite name
    /// directly.
    /// </summary>
    public class WorldTourLeaderboardsPopupComponentPrizeCell : MonoBehaviour
    {
        [SerializeField]
        private UILabel _prizesCommodities = null;
        [SerializeField]
        private UISprite _prizesIcons = null;

        public string Commodity { set { _prizesCommodities.text = value; } }
        public string PrizeIcon { set { _prizesIcons.spriteName = value; } }
    }

    /// <summary>
    /// Holds Header and League until ViewDidLoad hands them to the view, so Init must be called
    /// before the view loads.
    /// </summary>
    public class WorldTourLeaderboardsLeagueUpdatePopupComponentViewController : ViewController
    {
        private WorldTourLeaderboardsLeagueUpdatePopupComponentView LeagueUpdateView { get { return this.GetView<WorldTourLeaderboardsLeagueUpdatePopupComponentView>(); } }
        internal string Header { get; set; }
        internal WorldTourLeague League { get; set; }

        protected override void ViewDidLoad()
        {
            // View
            LeagueUpdateView.Init(Header, League);
        }

        /// <summary>
        /// Builds the header from the movement: isPromoted true gives "YOU HAVE BEEN PROMOTED TO:",
        /// and false gives "YOU HAVE BEEN DEMOTED TO:".
        /// </summary>
        internal void Init(WorldTourLeague league, bool isPromoted)
        {
            // Header
            var promotionText = isPromoted ? "PROMOTED" : "DEMOTED";
            Header = string.Format("YOU HAVE BEEN {0} TO:", promotionText);
            League = league;
        }
    }

    /// <summary>
    /// Overrides the base popup's texts and keeps the default green accept button. The body is
    /// replaced by a child controller that shows the new league.
    /// </summary>
    internal class WorldTourLeaderboardsLeagueUpdatePopupViewController : WorldTourLeaderboardsPopupViewController
    {
        internal WorldTourLeague League { get; set; }
        internal bool IsPromoted { get; set; }

        #region UI

        /// <summary>
        /// Promotion shows "CONGRATULATIONS!", and demotion keeps the base header text.
        /// </summary>
        protected override string HeaderText { get { return IsPromoted ? "CONGRATULATIONS!" : "WHEEL CHAMPIONSHIPS"; } }
        /// <summary>
        /// "LEADERBOARDS" is the one accept text for which the popup view shows the button icon.
        /// </summary>
        protected override string AcceptButtonText { get { return "LEADERBOARDS"; } }

        #endregion
        private WorldTourLeaderboardsLeagueUpdatePopupComponentViewController LeagueUpdateVC { get; set; }

        #region View Controller Methods

        /// <summary>
        /// base.ViewDidLoad runs first, so the shell's panel and view Init (header, buttons,
        /// depths) are in place before the child is attached. The child gets the same League and
        /// IsPromoted, and AddChild places it under the popup's BodyContainer.
        /// </summary>
        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // Body override
            var parent = this.GetView<WorldTourLeaderboardsPopupView>();
            LeagueUpdateVC = ViewManagement.ViewControllerExtensions.InstantiateUiViewController<WorldTourLeaderboardsLeagueUpdatePopupComponentViewController>();
            LeagueUpdateVC.Init(League, IsPromoted);
            AddChild(LeagueUpdateVC, parent.BodyContainer);
        }

        /// <summary>
        /// Dismisses the popup before starting the leaderboards menu, then tracks an Engage action
        /// with the league movement and with no season result or leaderboard.
        /// </summary>
        protected override void AcceptButtonPressedHandler(object sender, EventArgs args)
        {
            CoEx.SafeCall(DismissView);
            GameManager.Instance.StartWorldTourLeaderboardsMenu();

            // Tracking
            WorldTourLeaderboardsService.Instance.TrackPopup(
                "league_update",
                WorldTourNotificationAction.Engage,
                seasonResult: null,
                leaderboard: null,
                leagueMovement: IsPromoted ? WorldTourLeaderboardsPromotionType.Promotion : WorldTourLeaderboardsPromotionType.Demotion);
        }

        /// <summary>
        /// The base handler dismisses. The close is then tracked with the same popup name and
        /// movement as the accept path.
        /// </summary>
        protected override void BackButtonPressedHandler(object sender, EventArgs args)
        {
            base.BackButtonPressedHandler(sender, args);

            // Tracking
            WorldTourLeaderboardsService.Instance.TrackPopup(
                "league_update",
                WorldTourNotificationAction.Close,
                seasonResult: null,
                leaderboard: null,
                leagueMovement: IsPromoted ? WorldTourLeaderboardsPromotionType.Promotion : WorldTourLeaderboardsPromotionType.Demotion);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Must be called before the view loads, because ViewDidLoad forwards these values to the
        /// child controller.
        /// </summary>
        internal void Init(WorldTourLeague league, bool isPromoted)
        {
            League = league;
            IsPromoted = isPromoted;
        }

        #endregion
    }

    #endregion

    #region General Popup

    /// <summary>
    /// Represents a base popup view.
    /// </summary>
    public class WorldTourLeaderboardsPopupView : View
    {
        #region Constants

        // Panels
        [SerializeField]
        private UIPanel _bodyPanel = null;
        [SerializeField]
        private UIPanel _buttonPanel = null;
        [SerializeField]
        private Transform _bodyContainer = null;

        // Header
        [SerializeField]
        private UILabel _headerLabel = null;

        // Buttons
        [SerializeField]
        private UIButton _cancelButton = null;
        [SerializeField]
        private UIButton _acceptButton = null;

        [SerializeField]
        private UILabel _acceptButtonLabel = null;
        [SerializeField]
        private UISprite _acceptButtonIcon = null;

        #endregion

        #region Delegates

        internal event EventHandler BackButtonPressed;
        internal event EventHandler AcceptButtonPressed;

        #endregion

        #region Properties

        /// <summary>
        /// Both setters are private and are only set from Init.
        /// </summary>
        private string HeaderText { set { _headerLabel.SafeSetText(value); } }
        /// <summary>
        /// The icon shows only for the exact text "LEADERBOARDS". For any other text, the label
        /// moves to local x 0 to fill the space of the hidden icon; for "LEADERBOARDS", the label
        /// keeps its prefab position.
        /// </summary>
        private string AcceptButtonText { set
        {
            _acceptButtonLabel.SafeSetText(value);
            _acceptButtonIcon.SafeSetActive(value == "LEADERBOARDS");
            if (value != "LEADERBOARDS")
            {
                _acceptButtonLabel.transform.SetLocalX(0f);
            }
        } }

        /// <summary>
        /// Only Green and Blue swap the button's normal and pressed sprites; any other value keeps
        /// the prefab sprites.
        /// </summary>
        private AcceptButtonColor AcceptButtonColor { set
        {
            switch (value)
            {
                case AcceptButtonColor.Green:
                    _acceptButton.normalSprite = "btn_green";
                    _acceptButton.pressedSprite = "btn_green_pressed";
                    break;
                case AcceptButtonColor.Blue:
                    _acceptButton.normalSprite = "btn_blue";
                    _acceptButton.pressedSprite = "btn_blue_pressed";
                    break;
            }
        } }

        /// <summary>
        /// Subclass controllers parent their body content under this transform.
        /// </summary>
        internal Transform BodyContainer { get { return _bodyContainer; } }

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Respond; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// When the cancel button is enabled, it raises BackButtonPressed, the same event as the
        /// hardware back button. When disabled, it is deactivated, and only accept or hardware back
        /// can close the popup. The header and accept text are asserted non-empty. The body and
        /// button panel depths place the buttons above the body.
        /// </summary>
        internal void Init(string headerText, string acceptButtonText, AcceptButtonColor acceptButtonColor, bool isCancelButtonEnabled = true)
        {
            // Header
            WoFDebug.Assert(!string.IsNullOrEmpty(headerText), "Header text is null or empty.");
            HeaderText = headerText;

            // Hide the cancel button for non-cancellable actions
            if (isCancelButtonEnabled)
            {
                _cancelButton.RegisterOnClickDelegate(OnBackButtonPressed);
            }
            else
            {
                _cancelButton.SafeDeactivate();
            }
            _acceptButton.RegisterOnClickDelegate(OnAcceptButtonPressed);
            WoFDebug.Assert(!string.IsNullOrEmpty(acceptButtonText), "Accept Button text is null or empty.");
            AcceptButtonText = acceptButtonText;
            AcceptButtonColor = acceptButtonColor;

            _bodyPanel.depth = 1102;
            _buttonPanel.depth = 1103;
        }

        public override void OnBackButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        #endregion

        #region Button Presses

        private void OnAcceptButtonPressed()
        {
            AcceptButtonPressed.InvokeIfNotNull(this);
        }

        #endregion
    }

    /// <summary>
    /// Base controller for the popup shell. Subclasses override the three virtual texts and colour
    /// and the two handlers. The presenter supplies DismissView, which both default handlers pass
    /// to CoEx.SafeCall.
    /// </summary>
    public class WorldTourLeaderboardsPopupViewController : ViewController
    {
        #region Properties

        public Action DismissView { get; set; }

        #region UI

        protected virtual string HeaderText { get { return "WHEEL CHAMPIONSHIPS"; } }
        protected virtual string AcceptButtonText { get { return "CONTINUE"; } }
        protected virtual AcceptButtonColor AcceptButtonColor { get { return AcceptButtonColor.Green; } }

        #endregion

        #region Navigation

        public override NavigationContentType NavigationContentType { get { return NavigationContentType.ClaimControl; } }

        #endregion

        #endregion

        #region MVC Methods

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(HeaderConfig.CollapsedAll());
        }

        /// <summary>
        /// Adds the controller panel at 1101, below the view's body and button panels at 1102 and
        /// 1103. It then passes the virtual texts to the view, so subclass overrides take effect.
        /// The cancel button stays enabled because of the parameter's default.
        /// </summary>
        protected override void ViewDidLoad()
        {
            AddViewControllerPanel(1101, true);

            // View
            var view = this.GetView<WorldTourLeaderboardsPopupView>();
            view.Init(HeaderText, AcceptButtonText, AcceptButtonColor);
        }

        /// <summary>
        /// Subscribes on each appear, and ViewWillDisappear removes the same handlers, so repeated
        /// appearances do not stack duplicate subscriptions.
        /// </summary>
        protected override void ViewDidAppear()
        {
            var view = this.GetView<WorldTourLeaderboardsPopupView>();
            view.BackButtonPressed += BackButtonPressedHandler;
            view.AcceptButtonPressed += AcceptButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = this.GetView<WorldTourLeaderboardsPopupView>();
            view.BackButtonPressed -= BackButtonPressedHandler;
            view.AcceptButtonPressed -= AcceptButtonPressedHandler;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Both default handlers only dismiss. Subclasses override them to add navigation or
        /// tracking and can call base to keep the dismissal.
        /// </summary>
        protected virtual void AcceptButtonPressedHandler(object sender, EventArgs args)
        {
            CoEx.SafeCall(DismissView);
        }

        protected virtual void BackButtonPressedHandler(object sender, EventArgs args)
        {
            CoEx.SafeCall(DismissView);
        }

        #endregion
    }

    #endregion
}
