/*
 * Ends a failed bonus-round solve. It hides the board cursor, stops the timer and plays the losing
 * audio, then either fails the round at once or asks the round manager to attempt a retry
 * purchase. The round fails at once only when the box trial is enabled and the extra-chance
 * tutorial prompt is still uncompleted; otherwise the purchase callback decides. A successful
 * purchase records analytics, applies the retry to the current BonusModel and hands control to
 * letter selection or to the solve module, depending on configuration. A failed purchase fails the
 * round.
 */
using UnityEngine;
using MeldeVex.Common;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Components.Keyboard;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Enums.Round;
using MeldeVex.Client.Assets.Scripts.Components.Board;
using MeldeVex.Client.Assets.Scripts.Services.OTO;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Bonus;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Common.Models.Tutorial;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Components.VowelKeyboard;
using MeldeVex.Common.Enums;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.BonusRound
{
    public class BonusFailGLM : GameLogicModule
    {
        #region GLM
        protected override void DidStart()
        {
            // Show the fail dialog, and end the GLM.
            FailSolve();
        }
        #endregion

        private void FailSolve()
        {
            var currentBonus = ShowService.Instance.CurrentShow.CurrentRound as BonusModel;
            RoundManagerAPI.BoardManager.SetCursorVisible(false);
            // fail the bonus, but first make sure we are allowed to fail
            WoFDebug.Assert(!currentBonus.PlayerSolvedPuzzle, "Player solved the puzzle, but the fail screen is getting shown!");

            RoundManagerAPI.StopTimer();
            PatAudioManager.Instance.PlayAudio(PatAudioClip.Show.BonusRound.Lose);
			
			// Both conditions must hold to skip the offer; if either is false, for example when
			// the box trial is disabled, the retry purchase is attempted instead.
			if (OTOService.Instance.IsBoxTrialEnabled
			    && !TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.BonusRoundFailureExtraChanceOffer))
			{
				RoundManagerAPI.FailBonusRound();
			}
			else
			{
	            // Nothing after this call depends on the outcome; all follow-up happens in the
	            // callback once success or failure is reported.
	            RoundManagerAPI.AttemptBonusRetryPurchase((success) =>
		        {
			        if (success)
			        {
				        RetryPurchaseSuccess();
			        }
			        else
			        {
				        RetryPurchaseFail();
			        }
		        });
			}
        }
		
        private void RetryPurchaseSuccess()
        {
            var currentBonus = ShowService.Instance.CurrentShow.CurrentRound as BonusModel;
            AnalyticsService.Instance.TrackBonusRoundReplay(currentBonus);

	        AudioManager.Instance.PlaySound(AudioClipName.Effects.BonusExtrachance);
			
            // Apply the bonus extra chance.
            currentBonus.ApplyBonusRetry();
			
	        // When true, the retry goes back to choosing letters, where a retry count above zero
	        // switches to the single extra-letter prompt. Otherwise the player goes straight to
	        // solving with a restarted timer and the intro animation.
	        bool allowsLetterSelect = GameConfigurations.BonusRound.RetryAllowsLetterSelect;
	        if (allowsLetterSelect)
	        {
		        TurnControllerAPI.RequestModuleTransition<BonusLetterSelectGLM>();
	        }
	        else
	        {
				// request a transition to the solve glm, playing the intro animation
		        var solveOptions = new BonusSolveStateOptions(restartTimer: true, playIntroAnimation: true);
		        TurnControllerAPI.RequestModuleTransition<BonusSolveGLM, BonusSolveStateOptions>(solveOptions);
	        }
		}
		
		/// <summary>
		/// A failed purchase ends the bonus round the same way as the no-offer path in FailSolve.
		/// </summary>
		private void RetryPurchaseFail()
		{
			RoundManagerAPI.FailBonusRound();
		}
	}
}
