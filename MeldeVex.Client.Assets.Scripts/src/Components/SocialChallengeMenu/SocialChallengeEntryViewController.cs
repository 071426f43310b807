/*
 * Drives one row of the social challenge list. Init stores the game summary, and once the view is
 * loaded the controller fills in the status, dates, header, nudge state and the opponent's profile
 * and rank. An embedded PlayerViewController, created in ViewDidLoad, shows the opponent. While
 * the row is shown, button events from the view are routed to the challenge games service to play
 * a turn, start a rematch, nudge, accept, chat, reject or delete. Rejecting or deleting first
 * raises an event on this controller so a parent list can react. WidthStretchTransform and the
 * game info from Init are asserted in ViewDidLoad, and GameIsCompleted is read while the game info
 * is loaded, so it should be set before Init.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Messaging;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.TurnBasedAsync;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    public class SocialChallengeEntryViewController : ViewController
    {
        #region Event Handlers
        public event EventHandler ChallengeRequestRejected;
        public event EventHandler GameDeleted;
        #endregion

        #region Private Properties

        private PlayerViewController PlayerVC
        {
            get;
            set;
        }

        #endregion


        #region Public Properties
        public TurnBasedGameListItem ChallengeGameInfo { get; private set; }

        public bool GameIsCompleted { get; set; }

        public Transform WidthStretchTransform { get; set; }

        public Action<TurnBasedGameListItem> DestinationSelectionForTurn { get; set; }

        /// <summary>
        /// Reads the date that LoadChallengeGameInfo last pushed to the view, or null when no
        /// SocialChallengeEntryView is available.
        /// </summary>
        public DateTime? LastActivityTime
        {
            get
            {
                SocialChallengeEntryView entryView = GetView<SocialChallengeEntryView>();
                return entryView != null 
                    ? entryView.LastActivityTime 
                    : default(DateTime?);
            }
        }

        /// <summary>
        /// Write-only; the value is handed to the view through ExecuteWhenLoaded rather than
        /// written immediately.
        /// </summary>
        public bool IsSwipeEnabled 
        {
            set
            {
                ExecuteWhenLoaded(() =>
                {
                     var submitView = GetView<SocialChallengeEntryView>();
                     submitView.IsSwipeEnabled = value;                     
                });
            }
        }

        /// <summary>
        /// Write-only like IsSwipeEnabled; the scroll view is also passed on to the entry view
        /// through ExecuteWhenLoaded.
        /// </summary>
        public UIScrollView VerticalScrollView
        {
            set
            { 
                ExecuteWhenLoaded(() =>
                { 
                    var submitView = GetView<SocialChallengeEntryView>();
                    submitView.VerticalScrollView = value;      
                });
            }
        }

        /// <summary>
        /// Looks the opponent up by id in the service's Players map on every access and yields null
        /// when the id is not there; callers read it several times, and each read repeats the
        /// lookup.
        /// </summary>
        private Player OpponentPlayer
        {
            get
            {
                var opponentPlayerExists = SocialChallengeGamesService.Instance.Players.ContainsKey(ChallengeGameInfo.GetOpponentPlayerId());
                return opponentPlayerExists ? SocialChallengeGamesService.Instance.Players[ChallengeGameInfo.GetOpponentPlayerId()] : null;
            }
        }
        #endregion

        #region View Lifecycle

        /// <summary>
        /// Builds the embedded opponent profile inside the view's spawn container and gives the
        /// view the width transform; the asserts expect WidthStretchTransform and Init's game info
        /// to be supplied before loading.
        /// </summary>
        protected override void ViewDidLoad()
        {
            ResizeChildren = true;

            var view = GetView<SocialChallengeEntryView>();
            PlayerVC = ViewControllerExtensions.InstantiateUiViewController<PlayerViewController>(null, true);
            AddChild(PlayerVC, view.PlayerProfileSpawnContainer);
            PlayerVC.OpenContext = PlayerProfileInfo.OpenContext.HeadToHead;
            PlayerVC.AllowChat = true;

            WoFDebug.Assert(WidthStretchTransform != null, "Somehow creating a SocialChallengeEntry without a Grid!");
            view.WidthStretchTransform = WidthStretchTransform;

            WoFDebug.Assert(ChallengeGameInfo != null, "Somehow creating a SocialChallengeEntry without a TurnBasedGameListItem!");
        }

        public void Init(TurnBasedGameListItem challengeGameInfo)
        {
            ChallengeGameInfo = challengeGameInfo;
            ExecuteWhenLoaded(LoadChallengeGameInfo);
        }

        /// <summary>
        /// Populates the view from ChallengeGameInfo; because it reads GameIsCompleted, that flag
        /// must already be set when this runs.
        /// </summary>
        private void LoadChallengeGameInfo()
        {
            var view = GetView<SocialChallengeEntryView>();

            var currentPlayerDevicePlayerId = TorneVik.Common.Singleton<UserService>.Instance.DeviceUserDtoId;
            var currentPlayerIsDevicePlayer = ChallengeGameInfo.IsCurrentPlayerDevicePlayer();

            // The activity time prefers EndDate, while the status description below prefers
            // LastTurnDate: for a finished game with both dates, LastActivityTime shows the end
            // and the label shows the last turn.
            view.LastActivityTime = ChallengeGameInfo.EndDate != null ? ChallengeGameInfo.EndDate : ChallengeGameInfo.LastTurnDate;
            view.SetStatus(GameIsCompleted, ChallengeGameInfo, currentPlayerIsDevicePlayer);

            DateTime? dt = null;
            if (ChallengeGameInfo.LastTurnDate != null)
            {
                dt = ChallengeGameInfo.LastTurnDate.Value;
            }
            else if (ChallengeGameInfo.EndDate != null)
            {
                dt = ChallengeGameInfo.EndDate.Value;
            }
            view.SetStatusDescriptionLabel(dt, GameIsCompleted);

            // The game item decides, from the device user's id, whether the nudge button is
            // enabled.
            view.NudgeEnabled = ChallengeGameInfo.CanNudge(currentPlayerDevicePlayerId);
            view.SetMatchHeader(SocialChallengeGamesService.Instance.GetMatchTitleDescription(ChallengeGameInfo));

            var opponentPlayerExists = OpponentPlayer != null;
            // Full profile details are requested only for an opponent that exists, is not a
            // phantom and is not still a search for an opponent.
            var opponentIsRealPlayerWithDetails = 
                opponentPlayerExists &&
                !OpponentPlayer.IsPhantom() &&
                !OpponentPlayer.IsSearchingForOpponent();

            BasePlayer opponentPlayer = OpponentPlayer;
            if (opponentPlayer != null)
            {
                // For phantom games the shown opponent is replaced by the service's result with
                // phantom data appended, and that replacement is also what the rank lookup and the
                // chat flag use.
                var shouldAppendPhantomData = ChallengeGameInfo.IsPhantom;
                if(shouldAppendPhantomData)
                {
                    opponentPlayer = SocialChallengeGamesService.Instance.AppendPhantomDataToPhantomPlayer(ChallengeGameInfo, opponentPlayer);
                }
                var badgeMode = PlayerViewBadgeMode.SocialChallengeLeaderBoard;
                PlayerVC.Init(opponentPlayer, opponentIsRealPlayerWithDetails, badgeMode, openContext: PlayerProfileInfo.OpenContext.MainMenu);

                // When leaderboard data is not available, the rank labels are left as they are
                // rather than cleared.
                if (SocialChallengeLeaderboardsService.Instance.IsLeadearboardDataAvailable)
                {
                    var rank = SocialChallengeLeaderboardsService.Instance.GetRank(opponentPlayer);
                    view.SetRankTitleName(rank.Title);
                    view.SetRankValue(string.Format("Rank: {0}", rank.DisplayRank));
                }
            }
            else
            {
                // Without an opponent, both rank labels are emptied.
                view.SetRankTitleName(string.Empty);
                view.SetRankValue(string.Empty);
            }

            // Chat is offered only when an opponent object remains after the phantom step.
            view.ChatEnabled = opponentPlayer != null;
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<SocialChallengeEntryView>();
            // Handlers are attached on appear and detached on disappear in matching pairs; a new
            // view event added here needs its removal below, or repeated appearances would attach
            // it more than once.
            view.YourTurnPressed += YourTurnPressedHandler;
            view.TheirTurnPressed += TheirTurnPressedHandler;
            view.AcceptGamePressed += AcceptGamePressedHandler;
            view.LeftButtonPressed += ChatButtonClickedHandler;
            view.RightButtonPressed += DeleteGamePressedHandler;
            view.NudgeDisabledColliderPressed += NudgeDisabledColliderPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<SocialChallengeEntryView>();
            view.YourTurnPressed -= YourTurnPressedHandler;
            view.TheirTurnPressed -= TheirTurnPressedHandler;
            view.AcceptGamePressed -= AcceptGamePressedHandler;
            view.LeftButtonPressed -= ChatButtonClickedHandler;
            view.RightButtonPressed -= DeleteGamePressedHandler;
            view.NudgeDisabledColliderPressed -= NudgeDisabledColliderPressedHandler;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// For a completed game this button starts a rematch against the same opponent; otherwise
        /// it continues the game.
        /// </summary>
        private void YourTurnPressedHandler(object sender, EventArgs args)
        {
            if (GameIsCompleted)
            {
                SocialChallengeGamesService.Instance.CreateRematchGame(ChallengeGameInfo.GetOpponentPlayerId());
            }
            else
            {
                PlayNextActionInShow();
            }
        }

        private void TheirTurnPressedHandler(object sender, EventArgs args)
        {
            SocialChallengeGamesService.Instance.Nudge(ChallengeGameInfo.GameId);
        }

        private void PlayNextActionInShow()
        {
            // The tutorial prompt is hidden before the service takes over, and
            // DestinationSelectionForTurn is passed through as the service's callback.
            TutorialService.Instance.HidePrompt();
            SocialChallengeGamesService.Instance.PlayNextActionInShow(ChallengeGameInfo, DestinationSelectionForTurn);
        }

        private void AcceptGamePressedHandler(object sender, EventArgs args)
        {
            // The entry purchase reports back through a callback; only a successful result records
            // the analytics event and starts play, and a failed one does nothing here.
            SocialChallengeGamesService.Instance.PurchaseGameEntry(success =>
            {
                if (success)
                {
                    AnalyticsService.Instance.TrackSocialChallengeMatchEntry();
                    PlayNextActionInShow();
                }
            });
        }

        private void ChatButtonClickedHandler(object sender, EventArgs args)
        {
            var player = OpponentPlayer;
            if (player != null)
            {
                var userId = ChallengeGameInfo.GetOpponentPlayerId();

                // When the blocked check returns true, chat is not opened and nothing is tracked.
                if (Singleton<FriendsService>.Instance.AlertIfUserIsBlocked(userId))
                {
                    return;
                }

                MessageService.Instance.OpenChatWithUser(userId, player.TruncatedDisplayName());
                AnalyticsService.Instance.TrackChatOpen(userId, SocialSuiteInfo.ChatContext.SocialChallengePage);
            }
        }

        private void DeleteGamePressedHandler(object sender, EventArgs args)
        {
            // A pending request that the device user must answer is rejected, and any other game
            // is deleted; in both branches the event fires before the service call.
            if (ChallengeGameInfo.MustRespondToGameRequest())
            {
                ChallengeRequestRejected.InvokeIfNotNull(this);
                SocialChallengeGamesService.Instance.RejectGame(ChallengeGameInfo);
            }
            else
            {
                GameDeleted.InvokeIfNotNull(this);
                SocialChallengeGamesService.Instance.DeleteGame(ChallengeGameInfo);
            }

        }
        private void NudgeDisabledColliderPressedHandler(object sender, EventArgs args)
        {
            // The alert only acknowledges; its response callback takes no action.
            AlertService.Instance.AlertUser(AlertType.Acknowledgment, "CANNOT NUDGE", "Nudging is only available 24 hours after your turn was played, or after your last nudge.", response =>
            {
                return;
            });
        }
        #endregion
    }
}
