/*
 * Runs the result popup for a social challenge game. It hides the header's back button and
 * disables the other header buttons while it claims navigation. It fills the result view from the
 * stored game and spawns avatar controllers for both players as children. Init must supply the
 * game before the view loads. Win totals come back later from the leaderboards service and are
 * applied only if the view still exists; a failed request shows a generic network alert instead.
 * Rematch presses request a rematch game and raise RematchStarted, and close presses raise
 * PopupClosed.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Stats;
using MeldeVex.Common.Models.TurnBasedAsync;
using TorneVik.Common;
using TorneVik.Client.Services;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    public class SocialChallengeResultViewController : ViewController
    {
        public event EventHandler PopupClosed;
        public event EventHandler RematchStarted;

        public override NavigationContentType NavigationContentType { get { return NavigationContentType.ClaimControl; } }
        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            var headerConfig = new HeaderConfig(new ButtonConfig[]
            {
                ButtonConfig.Back(ButtonState.Hidden),
                ButtonConfig.Leaderboards(ButtonState.Disabled),
                ButtonConfig.Tickets(ButtonState.Disabled),
                ButtonConfig.Diamonds(ButtonState.Disabled),
            });
            return new NavigationHeaderStateRequest(headerConfig);
        }

        TurnBasedGame TurnBasedGame { get; set; }
        /// <summary>
        /// Both players are resolved from the stored game on every access, so they need Init to
        /// have run.
        /// </summary>
        Player DevicePlayer { get { return TurnBasedGame.Players[TurnBasedGame.GetDevicePlayerIndex()]; } }
        Player OpponentPlayer { get { return TurnBasedGame.Players[TurnBasedGame.GetOpponentPlayerIndex()]; } }

        public void Init(TurnBasedGame turnBasedGame)
        {
            TurnBasedGame = turnBasedGame;
        }

        protected override void ViewDidLoad()
        {
            var view = GetView<SocialChallengeResultView>();
            view.Init();
            
            AddViewControllerPanel(990);

            var playerProfile = ViewControllerExtensions.InstantiateViewController<PlayerViewController>(view.PlayerAvatarWidget.transform, null, true);
            playerProfile.Init(DevicePlayer, false, null, false, PlayerProfileInfo.OpenContext.MainMenu);
            AddChild(playerProfile);

            var opponentProfile = ViewControllerExtensions.InstantiateViewController<PlayerViewController>(view.OpponentAvatarWidget.transform, null, true);
            opponentProfile.Init(OpponentPlayer, false, null, false, PlayerProfileInfo.OpenContext.MainMenu);
            AddChild(opponentProfile);

            view.PlayerName = DevicePlayer.SafeDisplayName();
            view.OpponentName = OpponentPlayer.SafeDisplayName();
            // The games service decides who is winning. A loss turns on the bonus banner and sets
            // a rematch prompt; a win leaves the description empty.
            bool playerWon = SocialChallengeGamesService.IsDevicePlayerWinning(TurnBasedGame);
            view.IsPlayerWon = playerWon;
            // For example, losing to "Rival" gives "Rematch Rival? You'll receive bonus rewards!".
            string description = (playerWon) ? string.Empty : string.Format("Rematch {0}? You'll receive bonus rewards!", OpponentPlayer.SafeDisplayName());
            view.Description = description;

            Singleton<SocialChallengeLeaderboardsService>.Instance.GetPvpStatisticsDocument(OpponentPlayer.UserId, (document, error) =>
            {
                // The response can arrive after the popup has closed, so the view is checked
                // before anything is written to it.
                if (view != null)
                {
                    if (error == null)
                    {
                        // The opponent's statistics document supplies both totals: its Wins go to
                        // the device player's score and its Losses to the opponent's. For example,
                        // Wins 4 and Losses 1 show 4 for you and 1 for them.
                        view.SetTotalGamesWon(document.Wins, document.Losses);
                    }
                    else
                    {
                        Singleton<AlertService>.Instance.AlertGenericNetworkError(error, null);
                    }
                }
            }, NetworkRequestPriority.High);
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<SocialChallengeResultView>();
            // Subscribed here and unsubscribed in ViewWillDisappear, so each appearance adds
            // exactly one handler per event.
            view.RematchButtonPressed += RematchButtonPressedHandler;
            view.CloseButtonPressed += CloseButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<SocialChallengeResultView>();
            view.RematchButtonPressed -= RematchButtonPressedHandler;
            view.CloseButtonPressed -= CloseButtonPressedHandler;
        }

        void RematchButtonPressedHandler(object obj, EventArgs args)
        {
            // RematchStarted is raised as soon as this call returns; nothing waits on the result
            // of the rematch request.
            Singleton<SocialChallengeGamesService>.Instance.CreateRematchGame(TurnBasedGame.GetOpponentPlayerId());
            RematchStarted.InvokeIfNotNull(this);
        }

        void CloseButtonPressedHandler(object obj, EventArgs args)
        {
            PopupClosed.InvokeIfNotNull(this);
        }
    }
}
