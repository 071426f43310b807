/*
 * Runs one player's turns in an asynchronous head-to-head challenge round on top of
 * TurnBasedRoundManager, reading its model as TurnBasedChallengeRoundModel. Besides the base
 * handling, it reports each turn, prize and the final score to SocialChallengeGamesService. It
 * also shows the opponent's recorded turn count and score in UI slot 1. A quick-solve bonus is
 * looked up from the TurnBasedGame by turn number and animated at turn start. That bonus also
 * drives the bonus view's visibility through a delegate installed in BeginRound and cleared in
 * EndRoundPlayInternal. Each turn end blocks input for the model's TurnEndDelay before continuing.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerUI;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Standard;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Components.Transitions;
using MeldeVex.Client.Assets.Scripts.Enums.Round;
using MeldeVex.Client.Assets.Scripts.Configuration;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Round;
using MeldeVex.Common.Models.Turn;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Common.Models.TurnBasedAsync;
using MeldeVex.Client.Assets.Scripts.Utilities;
using System;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Services.Ads;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using MeldeVex.Client.Assets.Scripts.Contexts;
using MeldeVex.Client.Assets.Scripts.Components.Bots;
using MeldeVex.Client.Assets.Scripts.Models;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnBasedChallenge
{
    public class TurnBasedChallengeRoundManager : TurnBasedRoundManager
    {
        private TurnBasedChallengeRoundModel Model
        {
            // The as cast yields null if ModelBase is a different model type, and every use of
            // Model would then fail.
            get { return ModelBase as TurnBasedChallengeRoundModel; }
        }

        public override bool ShouldAutoEndAfterSpin
        {
            get { return true; }
        }

        public override bool AllowPassOnKeyboard
        {
            get { return false; }
        }

        public override CurrencySymbolType MoneyFormatSymbol { get { return CurrencySymbolType.H2HCurrency; } }

        public override void BeginRound()
        {
            // The delegate is set before the base begins the round and is removed again in
            // EndRoundPlayInternal.
            RoundUIManager.OverrideVisibilityDelegate = OverrideVisibilityDelegate;

            base.BeginRound();
        }

        protected override void PrepareForVisibilityState()
        {
            RoundUIManager.PrepareForVisibilityStates(new RoundUIManager.VisibilityState
            {
                ActionPromptVC = true,
                ClueVC = true,
                PauseGameVC = true,
                RoundPlayersUiVC = true,
                BotTurnVC = true,
                BonusLettersDisplayVC = false,
                QuickSolveBonusVC = true,
                CategoryBoostVC = true
            });
        }

        private RoundUIManager.VisibilityState OverrideVisibilityDelegate(RoundUIManager.VisibilityState visibilityState)
        {
            // With a bonus above 0, the bonus view follows the players panel's visibility.
            // Otherwise the incoming state is kept unchanged.
            if (GetCurrentQuickSolveTurnBonus() > 0)
            {
                visibilityState.QuickSolveBonusVC = visibilityState.RoundPlayersUiVC;
            }
            return visibilityState;
        }

        protected override void SetupRoundPlayerUI()
        {
            RoundPlayersUiVC.Players = ModelBase.RoundPlayers;
            RoundPlayersUiVC.DisplayMode = DisplayMode.Social;

            // Slot 1 shows the opponent's results, while slot 0 is the human.
            if (Model.OpponentTurnResults != null)
            {
                RoundPlayersUiVC.UpdateRoundPlayerTurnNumber(1, Model.OpponentTurnResults.Turns.Count, true);
                RoundPlayersUiVC.UpdateRoundPlayerScore(1, Model.OpponentTurnResults.Score);
            }
        }

        protected override void EndRoundPlayInternal()
        {
            // Reports the human's final money before the board effect, the show service's round
            // end and the base cleanup run.
            Singleton<SocialChallengeGamesService>.Instance.EndPlayerTurnModelUpdate(Model.Human.Money);

            BoardManager.ApplyRoundEndBoardEffect(ModelBase.PlayerSolvedPuzzle);

            Singleton<ShowService>.Instance.EndRound(Model);

            // Clears the override installed in BeginRound so it does not act after this round.
            RoundUIManager.OverrideVisibilityDelegate = null;

            base.EndRoundPlayInternal();
        }

        protected override void GivePlayerPrize(Prize prize)
        {
            Singleton<SocialChallengeGamesService>.Instance.AwardTurnPrize(prize);
            base.GivePlayerPrize(prize);
        }

        protected override void EndModelTurn(Turn turn)
        {
            Singleton<SocialChallengeGamesService>.Instance.EndRoundTurnModelUpdate(turn);
            base.EndModelTurn(turn);
        }

        public override void AnimateEndOfTurn(Action onComplete)
        {
            // The blocker stays in the ViewManager until the delay callback removes it, and only
            // then is onComplete invoked.
            var inputBlocker = ViewControllerExtensions.InstantiateUiViewController<InputBlockerViewController>(null);
            Singleton<ViewManager>.Instance.AddViewController(inputBlocker, null);

            KeyboardManager.AbortInput();

            CoEx.WaitAndCallback(CoEx.Instance, Model.TurnEndDelay, () =>
            {
                Singleton<ViewManager>.Instance.RemoveViewController(inputBlocker);
                CoEx.SafeCall(onComplete);
            });
        }

        private int GetCurrentQuickSolveTurnBonus()
        {
            // The challenge model keeps the turn at index 0, so TurnNumber counts the human's own
            // turns and selects the bonus tier.
            return Model.TurnBasedGame.GetQuickSolveBonusForTurnCount(Model.TurnNumber);
        }

        public override void StartPlayerTurn(Player player)
        {
            base.StartPlayerTurn(player);

            var quickSolveBonusViewController = RoundUIManager.QuickSolveBonusVC;
            if (quickSolveBonusViewController != null)
            {
                WoFDebug.Log("setting turn number: " + Model.TurnNumber);
                // The bonus is shown only when the view exists and the bonus is positive.
                int quickSolveBonus = GetCurrentQuickSolveTurnBonus();
                if (quickSolveBonus > 0)
                    quickSolveBonusViewController.SetAndAnimateMoneyValue(quickSolveBonus);
            }
        }
    }
}
