/*
 * Runs bonus-round letter picking. After a one-time tutorial, the player chooses consonants and
 * then a vowel against a timer, or a single extra letter on a retry. CurrentSelectState decides
 * which of the two keyboards is open, and every state change goes through ConfigureKeyboards,
 * which opens the matching keyboard and aborts the other. Whether each letter group is full is
 * read from the bonus letters display. Selection ends when the groups are full, the player passes
 * or the timer expires. The chosen letters are then revealed, and control moves to solving, or
 * straight to solved if the reveal completes the puzzle.
 */
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Components.Board;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Enums.Round;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Common;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Tutorial;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Bonus;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Components.Keyboard;
using MeldeVex.Client.Assets.Scripts.Components.VowelKeyboard;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.BonusRound
{
	public class BonusLetterSelectGLM : GameLogicModule
	{
		#region GLM
        protected override ActionPromptConfig ActionPromptConfig
        {
            get
            {
                return ActionPromptConfig.Ignore();
            }
        }

		protected override RoundUIManager.VisibilityState InitialUIState
		{
			get
			{
				// Built from the default state rather than NoUI(), unlike the other bonus modules,
				// so any flag not listed keeps its default value.
				var state = new RoundUIManager.VisibilityState()
				{
					ClueVC = true,
					PauseGameVC = true,
					RoundPlayersUiVC = true,
					BotTurnVC = false,
					BonusLettersDisplayVC = true,
				};
				return state;
			}
		}

        /// <summary>
        /// None means no keyboard should be open; Consonant and Vowel each keep only their own
        /// keyboard active.
        /// </summary>
        private enum LetterSelectState
		{
            None,
            Consonant,
            Vowel,
        }
        private LetterSelectState CurrentSelectState { get; set; }

		/// <summary>
		/// With a retry count of 0 the normal flow runs (consonants, then a vowel); with a count of
		/// 1 or more the prompt asks for an extra letter, the bonus-letter lockout is hidden and
		/// the vowel step is skipped.
		/// </summary>
		private bool IsBonusRetry => RoundManagerAPI.GetBonusRetryCount() > 0;
		
		protected override void DidStart()
		{
            // Start timer for the bonus round letter selection.
			ShowLetterRevealTutorial(()=> 	
            {
				string prompt = IsBonusRetry ? "Choose an extra letter" : "Choose three consonants";
                RoundManagerAPI.SetActionPromptMessage(prompt);
                // The timer and keyboard are set up only after the tutorial callback, so time
                // spent on the tutorial prompt is not counted against the player.
                RoundManagerAPI.StartTimer(GameConfigurations.TimePerBonusRoundLetterSelect);

                //Select Consonants
                CurrentSelectState = LetterSelectState.Consonant;
                ConfigureKeyboards();
            });
		}
            
        /// <summary>
        /// Called after every state change; with state None both keyboards are aborted, which is
        /// how EndLetterSelect closes all input.
        /// </summary>
        private void ConfigureKeyboards()
        {
            if (CurrentSelectState == LetterSelectState.Consonant)
            {
				ConfigureConsonantKeyboard();
            }
            else
            {
                RoundManagerAPI.KeyboardManager.AbortInput();
            }

            if (CurrentSelectState == LetterSelectState.Vowel)
            {
                ConfigureVowelKeyboard();
            }
            else 
            {
				RoundManagerAPI.VowelKeyboardManager.Abort();
            }
        }

        private void ConfigureConsonantKeyboard()
        {
			var currentBonus = ShowService.Instance.CurrentShow.CurrentRound as BonusModel;
			bool hideBonusLetterLockout = IsBonusRetry;

            // Arguments bind by position to the KeyboardSpec constructor, so their order must
            // match it exactly. The guessed-letter list is a snapshot taken now, and the spec is
            // rebuilt each time the consonant keyboard is reopened.
            var spec = new KeyboardSpec(
				!RoundManagerAPI.BoardManager.IsSolveAttemptEmpty(),
                false,
                false,
                false,
                false,
                currentBonus.CanUseHints,
                false,
                false,
                false,
                false,
                false,
                false,
                1,
                0f,
                "Are you sure you want to pass your turn?",
                null,
                true,
                hideBonusLetterLockout,
                true,
                false,
                GameSettings.Bonus.FreeVowels[0],
                RoundManagerAPI.BoardManager.GuessedLetters().ToList());

            RoundManagerAPI.KeyboardManager.ConfigureForSpec(spec);
			// ConsonantKeyboardDidFinish receives the result when this input ends.
			RoundManagerAPI.KeyboardManager.BeginInput(RoundManagerAPI.BoardManager, ConsonantKeyboardDidFinish);
		}

		private void ConsonantKeyboardDidFinish(KeyboardResult result)
		{
            if(CurrentSelectState != LetterSelectState.Consonant){				//Hide keyboard early so this should noop
                return;
            }
            // Only these two end reasons act; any other reason leaves the state and keyboards
            // unchanged.
            switch (result.EndReason)
			{
				case KeyboardEndReason.MaxInputReceived:
                    ConsonantSelected(result.LastKeyPressed);
					break;
                case KeyboardEndReason.UserPassed:
                    EndLetterSelect();
                    break;
			}
        }

		private void ConsonantSelected(Letter letter)
        {
			// The retry count is pushed to the display before the letter is added, on every
			// consonant pick.
			int count = RoundManagerAPI.GetBonusRetryCount();
			RoundManagerAPI.RoundUIManager.BonusLettersDisplayVC.UpdateRetryCount(count);

            RoundManagerAPI.AddBonusConsonant(letter, IsBonusRetry);

            // Example: in a normal round the third consonant fills the group, input is aborted and
            // the state moves to Vowel. On a retry, filling the group ends selection with no vowel
            // step.
            if (AreConsonantGuessesFull())
            {
                RoundManagerAPI.KeyboardManager.AbortInput();
                if (IsBonusRetry || AreVowelGuessesFull())            // moneygrabbers go right to the end, while regular ones need to select vowels first
                {
                    EndLetterSelect();
                    return;
                }          
                CurrentSelectState = LetterSelectState.Vowel;
                RoundManagerAPI.SetActionPromptMessage("Choose one vowel");
            }
			// Reopens the consonant keyboard for the next pick while consonants remain, or opens
			// the vowel keyboard after the switch above.
			ConfigureKeyboards();						//Update State
        }
        
		private void ConfigureVowelKeyboard()
        {
            //Needed these just for display purposes, not executing the actual BonusModel calls
            var spec = new VowelKeyboardSpec(
                disabledLetters:RoundManagerAPI.BoardManager.GuessedVowels().ToList(),
                backButtonEnabled:false,
                costLabelsActive:false,
                currencySymbol:RoundManagerAPI.MoneyFormatSymbol,
                cost:MeldeVex.Common.Constants.Constants.Show.BuyVowelCost);
            
            // VowelKeyboardDidFinish is called back with the pick; vowels already guessed on the
            // board are passed in as disabled.
            RoundManagerAPI.VowelKeyboardManager.ShowVowelKeyboard(spec, VowelKeyboardDidFinish);
        }

		private void VowelKeyboardDidFinish(VowelKeyboardResult result)
        {
            // Callbacks that arrive when the state is no longer Vowel are dropped.
            if(CurrentSelectState != LetterSelectState.Vowel){
                return;
            }
            // Only a selected vowel is acted on; any other end reason leaves the state unchanged.
            switch (result.EndReason)
			{
                case VowelKeyboardEndReason.VowelSelected:
                    VowelSelected(result.Letter);
                    break;
			}
		}

        private void VowelSelected(Letter letter)
        {
			int count = RoundManagerAPI.GetBonusRetryCount();
			RoundManagerAPI.RoundUIManager.BonusLettersDisplayVC.UpdateRetryCount(count);

			RoundManagerAPI.AddBonusVowel(letter, IsBonusRetry);

            // If the vowel group is not yet full, the vowel keyboard is shown again for another
            // pick.
            if (AreVowelGuessesFull())
            {
                EndLetterSelect();
            }
            else
            {
                ConfigureKeyboards();
            }
		}

		/// <summary>
		/// Fullness comes from the display view, so the display's letter counts decide when each
		/// step ends.
		/// </summary>
		private bool AreConsonantGuessesFull() => RoundManagerAPI.RoundUIManager.BonusLettersDisplayVC.ConsonantsFull;
		private bool AreVowelGuessesFull() => RoundManagerAPI.RoundUIManager.BonusLettersDisplayVC.VowelsFull;

        #endregion

        #region Actions
        protected override void ActionTimerExpired()
        {
            // Timer expired before giving all letters, end the letter select as it is, and move on.
            EndLetterSelect();
        }

        /// <summary>
        /// Reached by passing, by filling the letter groups or by timer expiry. Setting None before
        /// ConfigureKeyboards makes both keyboard callbacks ignore any later result.
        /// </summary>
        private void EndLetterSelect()
        {
            CurrentSelectState = LetterSelectState.None;
            ConfigureKeyboards();

            RoundManagerAPI.StopTimer();

            // Unset the prompt message after user has selected all letters.
            RoundManagerAPI.SetActionPromptMessage(null);
			
            // Show HUD if it was hidden
            RoundManagerAPI.RoundUIManager.ApplyDeltaVisibilityState(
				new RoundUIManager.VisibilityState { PauseGameVC = false }, null);

			var currentBonus = ShowService.Instance.CurrentShow.CurrentRound as BonusModel;
            var predefinedBonusLetters = currentBonus.GetOriginalGuessedLetters(true);

			// Show the player guessed + randomly selected vowels
            RoundManagerAPI.RevealBonusLetters(predefinedBonusLetters, free: false, completionHandler: solved =>
            {
				// The reveal runs asynchronously, so the next module is chosen only in this
				// completion handler.
				if (solved)
				{
					// bonus already solved from revealed letters, wow!
					TurnControllerAPI.Solved();
					return;
				}

				// request a transition to the solve glm, playing the intro animation
				var solveOptions = new BonusSolveStateOptions(restartTimer: true, playIntroAnimation: true);
				TurnControllerAPI.RequestModuleTransition<BonusSolveGLM, BonusSolveStateOptions>(solveOptions);
            });
        }
		#endregion

        /// <summary>
        /// Shows the first-letter-reveal tutorial only until it has been completed once. The prompt
        /// text is cleared while it shows, and onComplete runs after the prompt's callback marks it
        /// completed, or at once if it was already completed.
        /// </summary>
        void ShowLetterRevealTutorial(System.Action onComplete)
        {
            var tutorialService = TutorialService.Instance;
            if (!tutorialService.HasCompletedPrompt(TutorialPrompt.BonusLetterRevealed))
            {
                RoundManagerAPI.SetActionPromptMessage(null);
                tutorialService.ShowPrompt("Tut_FirstBonusLetterRevealed", () =>
                {
                    tutorialService.CompletePrompt(TutorialPrompt.BonusLetterRevealed);
                    onComplete.SafeCall();
                });
            }
            else
            {
                onComplete.SafeCall();
            }
		}
	}
}
