/*
 * Runs the letter-reveal combo panel for one guessed letter. The manager keeps one view controller
 * at a time and a hidden GameObject that hosts its coroutines. StartLetterRevealCombo does nothing
 * on a bot turn. Otherwise it creates and registers the view controller, plays the correct or
 * incorrect sound, schedules a clap for a correct guess and asks the controller to show the
 * reveal. RevealFinalLetterInLetterCombo and HideLetterReveal then act on that same controller:
 * hiding removes it and fades the clap. CleanUp undoes the constructor by removing the controller
 * and destroying the host object.
 */
using System;
using System.Collections;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Enums.Round;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Enums;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.LetterRevealCombo
{

	public class LetterRevealComboManager
	{
		
		// Constructor
		public LetterRevealComboManager()
		{
			// StartUp has to run before any combo starts, because StartLetterRevealCombo hands
			// CoroutineHost to the coroutine helper.
			this.StartUp();
		}
		
		// Letter Reveal Combo VC
		LetterRevealComboViewController LetterRevealComboVC
		{
			// Null whenever no combo panel exists. SetUpLetterRevealComboVC asserts that it is
			// null, and CleanUpLetterRevealComboVC sets it back to null.
			get;
			set;
		}
		
		// Fx Clap Playback Id
		AudioReference FxClapPlaybackId
		{
			// Set only inside the delayed callback that follows a correct guess. HideLetterReveal
			// fades whatever reference it holds at the moment it runs.
			get;
			set;
		}
		
		// Coroutine Host
		MonoBehaviour CoroutineHost
		{
			// Coroutines started by this manager run on the GameObject created in StartUp rather
			// than on the view controller.
			get;
			set;
		}
		
		// StartUp
		void StartUp()
		{
			// The GameObject name is the class's shortened type name with "CoroutineHost"
			// appended.
			CoroutineHost = new GameObject(GetType().ShortenedName() + "CoroutineHost").AddComponent<LetterRevealComboCoroutineHost>();
		}

		/// <summary>
		/// Empty on purpose, so that AddComponent has a concrete MonoBehaviour subclass to attach.
		/// </summary>
		private sealed class LetterRevealComboCoroutineHost : MonoBehaviour
		{
		}

		// CleanUp
		public void CleanUp()
		{
			// The view controller is removed before the host object is destroyed.
			CleanUpLetterRevealComboVC();

			// Destroy temporary game object for coroutine host
			if (!CoroutineHost.IsInvalidOrDestroyed())
				UnityEngine.Object.Destroy(CoroutineHost.gameObject);
		}
		
		// Clean up letter reveal combo viewController
        public void CleanUpLetterRevealComboVC()
        {
            // A second call, or a call after a bot turn, returns here without touching the
            // ViewManager.
            if (this.LetterRevealComboVC == null)
                return;
            
			// Remove letter reveal combo viewController
            Singleton<ViewManager>.Instance.RemoveViewController(this.LetterRevealComboVC, null);
            // Clearing the reference lets the next SetUpLetterRevealComboVC pass its assertion.
            this.LetterRevealComboVC = null;
        }

        // Set up letterRevealCombo viewController
        void SetUpLetterRevealComboVC()
        {
            WoFDebug.Assert(this.LetterRevealComboVC == null, "LetterRevealComboVC already exists!");
            // The controller is instantiated and then added to the ViewManager. The assertion
            // above keeps this to one controller at a time.
            this.LetterRevealComboVC = ViewControllerExtensions.InstantiateUiViewController<LetterRevealComboViewController>(null, false);
			Singleton<ViewManager>.Instance.AddViewController(this.LetterRevealComboVC, null, null, false);
        }
        
        public void HideLetterReveal(System.Action onComplete = null)
        {
            // The shared completion first removes the controller, then fades the clap to volume 0
            // over ClapFadeOutTime, and only then calls the caller's callback.
            System.Action onCompletion = delegate()
            {
                this.CleanUpLetterRevealComboVC();

				// Fade out and destroy audio playback
				Singleton<AudioManager>.Instance.Fade(FxClapPlaybackId, 0f, AudioManagerSettings.Fanfare.ClapFadeOutTime);
                
                // Call on trigger complete callback
                CoEx.SafeCall(onComplete);
                return;
            };
            
            // No controller exists after a bot turn or after an earlier hide, so completion runs
            // at once with no animation.
            if (this.LetterRevealComboVC == null)
            {
                CoEx.SafeCall(onCompletion);
                return;
            }
            
            // The view is hidden with animation, and cleanup waits for the hide callback.
            this.LetterRevealComboVC.SetViewIsVisible(false, true, delegate()
            {
                CoEx.SafeCall(onCompletion);
                return;
            });
        }
        
		// StartLetterRevealCombo
		public SkippableCoroutine StartLetterRevealCombo(Letter letter, int letterCount, int moneyValue, bool isBotTurn, RoundPrizeType prizeType, CurrencySymbolType currencySymbol, System.Action onComplete = null)
		{
			// The coroutine runs on CoroutineHost, and onComplete goes to the skippable-coroutine
			// helper, which fires it when the coroutine ends.
			return SkippableCoroutineHelper.StartSkippableCoroutine(this.CoroutineHost, Co_StartLetterRevealCombo(letter, letterCount, moneyValue, isBotTurn, prizeType, currencySymbol), onComplete);
		}

		// Co_StartLetterRevealCombo
		IEnumerator Co_StartLetterRevealCombo(Letter letter, int letterCount, int moneyValue, bool isBotTurn, RoundPrizeType prizeType, CurrencySymbolType currencySymbol)
		{
			// Don't set viewController if reveal is for bot
			if (isBotTurn)
				yield break;
            
			// Set up
			this.SetUpLetterRevealComboVC();
            
            // Any positive count counts as a correct guess. For example, 0 takes the incorrect
            // branch, and 2 plays the correct sound and a clap.
            bool currentLetterSuccessfulGuess = (letterCount > 0);
            if (currentLetterSuccessfulGuess)
            {
				// Play letter correct fx
				Singleton<PatAudioManager>.Instance.PlayAudio(PatAudioClip.Show.GuessLetter.Correct);
                
				// A random clip is picked from PuzzleClaps. It plays after ClapDelayTime through
				// CoEx.Instance rather than CoroutineHost, and its reference is kept for the later
				// fade.
				AudioClipReference clapClipName = RandomUtil.PickOne(AudioClipName.Effects.PuzzleClaps);
				CoEx.WaitAndCallback(CoEx.Instance, AudioManagerSettings.Fanfare.ClapDelayTime, delegate()
				{
					this.FxClapPlaybackId = Singleton<AudioManager>.Instance.PlaySound(clapClipName, false, 1f, null, null);
				});
            }
            else
			{
				// Play letter incorrect fx
				Singleton<PatAudioManager>.Instance.PlayAudio(PatAudioClip.Show.GuessLetter.Incorrect);
			}
			
            // No text for vanna having to guess a letter
            bool timeoutToGuessLetter = (!currentLetterSuccessfulGuess && letter.ToChar() == '*');
            
            // A '*' letter with a zero count skips showing the panel. The controller was still
            // created above and stays until HideLetterReveal or CleanUp runs.
            if (!timeoutToGuessLetter)
            {
                // Yielding the controller's coroutine makes the combo's onComplete wait until the
                // reveal animation finishes.
                yield return this.LetterRevealComboVC.ShowForLetterReveal(letter, letterCount, moneyValue, prizeType, currencySymbol);
            }
		}
		
        // Reveal final letter level in letter combo
        public SkippableCoroutine RevealFinalLetterInLetterCombo(Action onComplete = null)
        {
            // With no controller, onComplete is called synchronously and null is returned, so
            // callers must accept a null coroutine.
            if (this.LetterRevealComboVC != null)
            {
                return this.LetterRevealComboVC.RevealFinalLetterInLetterCombo(onComplete);
            }
            
            CoEx.SafeCall(onComplete);
            return null;
        }
    }
}
