/*
 * Drives the rematch toast for a finished turn-based game. Init stores the game, and ViewDidLoad
 * fills the view and spawns the opponent's player display under the view's spawn container. Init
 * must be called before the view loads, because ViewDidLoad reads the stored game to find the
 * opponent and the result. Button events are handled only while the view is shown. A close press
 * is passed up as ToastShouldClose. A rematch press asks the games service for a new game against
 * the same opponent and does not raise ToastShouldClose.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Stats;
using MeldeVex.Common.Models.TurnBasedAsync;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    public class SocialChallengeRematchToastViewController : ViewController
    {
        public event EventHandler ToastShouldClose;

        PlayerViewController PlayerVC { get; set; }
        TurnBasedGame TurnBasedGame { get; set; }
        /// <summary>
        /// Looked up from the stored game on every access, so reading it before Init throws a
        /// NullReferenceException.
        /// </summary>
        TurnBasedPlayer Opponent { get { return TurnBasedGame.Players[TurnBasedGame.GetOpponentPlayerIndex()]; } }

        public void Init(TurnBasedGame game)
        {
            // The finished-game rule is checked only by a debug assertion; there is no early
            // return.
            WoFDebug.Assert(game.IsGameOver, "The game isn't over, so why are you trying to make players rematch each other?");
            TurnBasedGame = game;
        }

        protected override void ViewDidLoad()
        {
            ResizeChildren = true;
            var view = GetView<SocialChallengeRematchToastView>();
            // The panel must exist before view.Init runs, because view.Init reparents the view
            // under ControllerPanel.
            AddViewControllerPanel(10);
            view.Init(ControllerPanel, TurnBasedGame.IsGameCompletedAndDevicePlayerWon(), Opponent.SafeDisplayName(), GameConfigurations.SocialChallenge.GameEntryCost);
            PlayerVC = this.InstantiateChildUiViewController<PlayerViewController>(view.PlayerSpawnContainer);
            PlayerVC.Init(Opponent, false, PlayerViewBadgeMode.SocialChallengeLeaderBoard, false, PlayerProfileInfo.OpenContext.MainMenu);
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<SocialChallengeRematchToastView>();
            // Handlers are attached here and removed in ViewWillDisappear, so presses while the
            // view is hidden go unhandled and repeated appearances don't stack duplicate handlers.
            view.CloseButtonPressed += CloseButtonPressedHandler;
            view.RematchButtonPressed += RematchButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<SocialChallengeRematchToastView>();
            view.CloseButtonPressed -= CloseButtonPressedHandler;
            view.RematchButtonPressed -= RematchButtonPressedHandler;
        }

        void CloseButtonPressedHandler(object sender, EventArgs args)
        {
            ToastShouldClose.InvokeIfNotNull(this);
        }

        void RematchButtonPressedHandler(object sender, EventArgs args)
        {
            Singleton<SocialChallengeGamesService>.Instance.CreateRematchGame(Opponent.UserId);
        }
    }
}
