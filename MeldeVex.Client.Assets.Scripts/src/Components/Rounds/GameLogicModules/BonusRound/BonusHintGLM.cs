/*
 * Lets the player pick one board tile to reveal as a hint during the bonus solve. Solve letters
 * are cleared before selection starts, and the board cursor is made visible again when the module
 * ends. A completed selection either finishes the round, if the board now counts as auto-solved,
 * or returns to the solve module with a restarted timer. A cancel or a plain selection returns to
 * solving without options. If the action timer runs out, the selection is aborted and the fail
 * module takes over.
 */
using MeldeVex.Common.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.BonusRound
{
	using UnityEngine;
	using MeldeVex.Client.Assets.Scripts.Components.Board;
	using MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound;
	using MeldeVex.Client.Assets.Scripts.Configuration;
		
	public class BonusHintGLM : GameLogicModule<HintGLMConfig>
	{
		#region GLM.
		protected override ActionPromptConfig ActionPromptConfig => ActionPromptConfig.SetText("Tap the tile you want to reveal");
		
        public override ActionTimerConfigRequest ActionTimerConfigRequest
        {
            get
            {
                // Null Args counts as not purchased, so the running timer is left alone; only a
                // purchased hint gets a fresh TimePerBonusRoundSolve countdown.
                var wasFromPurchase = Args != null && Args.WasFromPurchase;
                if (wasFromPurchase)
                {
                    var seconds = GameConfigurations.TimePerBonusRoundSolve;
                    return ActionTimerConfigRequest.Restart(seconds);
                }
                return ActionTimerConfigRequest.Ignore();
            }
        }

		protected override RoundUIManager.VisibilityState InitialUIState
		{
			get
			{
				var state = new RoundUIManager.VisibilityState(RoundUIManager.VisibilityState.NoUI())
				{
					ActionPromptVC = true,
				};
                return state;
			}
		}
		#endregion

		#region GLM overrides
		protected override void DidStart()
		{
			bool fromPurchase = Args != null && Args.WasFromPurchase;

			RoundManagerAPI.BoardManager.BoardClearSolveLetters(false);
			RoundManagerAPI.StartHintTileSelect(fromPurchase, 0, (success, args) =>
			{
				if (success)
				{
					FinishHintTileSelect();
				}
				else if (args.SelectionResult.EqualsAny(BoardTileSelectedArgs.ResultType.Cancelled, BoardTileSelectedArgs.ResultType.Selected))
				{
					CancelHintTileSelect();
				}
			});
		}

		protected override void DidEnd()
		{
			base.DidEnd();
			RoundManagerAPI.BoardManager.SetCursorVisible(true);
		}
		#endregion

		#region Actions
		protected void CancelHintTileSelect()
		{
            TurnControllerAPI.RequestModuleTransition<BonusSolveGLM>();
        }

		protected void FinishHintTileSelect()
		{
			var bonusGuardPropertyUsed = RoundManagerAPI.BoardManager.BoardIsAutoSolved();
			if (bonusGuardPropertyUsed)
			{
				TurnControllerAPI.Solved();
			}
			else
			{
	            var solveOptions = new BonusSolveStateOptions(restartTimer: true);
	            TurnControllerAPI.RequestModuleTransition<BonusSolveGLM, BonusSolveStateOptions>(solveOptions);
			}
        }
		#endregion

        protected override void ActionTimerExpired()
        {
	        RoundManagerAPI.AbortHintTileSelect();
			TurnControllerAPI.RequestModuleTransition<BonusFailGLM>();
        }
    }
}
