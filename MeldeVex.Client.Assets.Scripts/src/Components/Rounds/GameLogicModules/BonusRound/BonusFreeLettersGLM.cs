/*
 * Opens the bonus round by revealing its free letters while only the bonus letters display, clue
 * and player panels are shown on top of an empty UI. The reveal callback reports whether those
 * letters alone solved the puzzle. If so, the turn is marked solved; otherwise letter selection
 * starts.
 */
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Bonus;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound;
using MeldeVex.Common.Enums;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.BonusRound
{
	public class BonusFreeLettersGLM : GameLogicModule
	{
		#region GLM
		protected override RoundUIManager.VisibilityState InitialUIState
		{
			get
			{
				var state = new RoundUIManager.VisibilityState(RoundUIManager.VisibilityState.NoUI())
				{
					BonusLettersDisplayVC = true,
					ClueVC = true,
					RoundPlayersUiVC = true,
				};
				return state;
			}
		}

		protected override void DidStart()
		{
			// reveal the free bonus letters
			RoundManagerAPI.RevealFreeBonusLetters((solved) =>
			{
				if (solved)
				{
					// bonus already solved from free letters
					TurnControllerAPI.Solved();
				}
				else
				{
					TurnControllerAPI.RequestModuleTransition<BonusLetterSelectGLM>();
				}
			});
		}
		#endregion
	}
}
