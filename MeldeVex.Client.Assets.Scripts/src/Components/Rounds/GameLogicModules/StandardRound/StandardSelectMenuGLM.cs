/*
 * Shows the standard round's choice menu (spin, solve, buy a vowel, pass, hint) on the local
 * player's turn and turns the choice into the next game-logic module or the end of the turn. On
 * start, Configure does nothing on a bot turn. Otherwise it builds the button states, plays
 * one-time host lines when only vowels or only consonants are used up, and opens the menu with a
 * callback into SelectMenuButtonPressedHandler. The "already said" flags live on the round
 * manager, so each announcement plays once while its flag stays set. The menu is aborted before
 * the handler's transitions and turn ends and when the action timer runs out; a hint request that
 * fails to prepare leaves it open.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Hints;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound.Wedges;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Tutorial;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnControllers;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Standard;
using MeldeVex.Client.Assets.Scripts.Components.Select;
using MeldeVex.Client.Assets.Scripts.Components.Wheel;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Utilities.MagicMoments;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Common;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Tutorial;
using TorneVik;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound
{
    public class StandardSelectMenuGLM : GameLogicModule<StandardSelectMenuGLMConfig>
    {
        /// <summary>
        /// Starts from the select-menu preset and shows the category boost view only while the turn
        /// controller allows a boost.
        /// </summary>
        protected override RoundUIManager.VisibilityState InitialUIState
        {
            get
            {
                var visibilityState = RoundUIManager.VisibilityState.SelectMenu();
                visibilityState.CategoryBoostVC = TurnControllerAPI.CanShowCategoryBoost;
                return visibilityState;
            }
        }

        /// <summary>
        /// Precedence: a custom message from the args wins, then the remaining-boost text, then an
        /// empty string. The boost text can itself be null when the count is unknown or above the
        /// display limit.
        /// </summary>
        protected override ActionPromptConfig ActionPromptConfig
        {
            get
            {
                if (Args?.CustomActionPromptMessage != null)
                {
                    return Rounds.GameLogicModules.ActionPromptConfig.SetText(Args.CustomActionPromptMessage);
                }
                if (TurnControllerAPI.CanShowCategoryBoost)
                {
                    return Rounds.GameLogicModules.ActionPromptConfig.SetText(CategoryBoostLeftText);
                }
                return Rounds.GameLogicModules.ActionPromptConfig.SetText(string.Empty);
            }
        }

        public override ActionTimerConfigRequest ActionTimerConfigRequest
        {
            get
            {
                // When the args ask to resume, the running timer is left untouched instead of
                // restarting.
                if (Args != null && Args.ResumeActionTimer) return ActionTimerConfigRequest.Ignore();

                // After the device player has spun this turn, the shorter post-spin selection time
                // applies; otherwise the general action time does. Either one then gets the buff
                // bonus.
                var time = TurnControllerAPI.HasDevicePlayerSpunThisTurn() ? GameConfigurations.TimePerAfterSpinSelect : GameConfigurations.TimePerActionGeneral;
                time = RoundManagerAPI.BuffsManager.ApplyTurnTimeBonus(time);

                return ActionTimerConfigRequest.Restart(time);
            }
        }

        public StandardRoundModelBase ModelBase { get { return RoundManagerAPI.ModelBase; } }

        protected bool IsBotTurn { get { return RoundManagerAPI.IsBotTurn; } }

        protected override void DidStart()
        {
            Configure();
        }

        private void Configure()
        {
            // On a bot turn no menu, sounds or tutorial prompts appear; the module just waits for
            // whatever drives the bot.
            if (IsBotTurn) return;

            var selectMenuStates = ChooseButtonStates();

            var noMoreConsonants = !RoundManagerAPI.AreThereConsonantsLeft();
            var noMoreVowels = !RoundManagerAPI.AreThereVowelsLeft();

            // Spinning needs three things: the turn controller's permission, consonants still
            // hidden on the board, and consonants reported as available.
            var playerCanSpin = TurnControllerAPI.PlayerCanSpin && !noMoreConsonants && RoundManagerAPI.AreConsonantsAvailable();
            var hintsLeftOverall = RoundManagerAPI.AreHintUsesLeft();
            var hintsLeftInThisRound = RoundManagerAPI.AreHintUsesLeftInRound();

            // A cue plays only when exactly one letter kind is exhausted. If both are exhausted,
            // or neither is, no sound plays.
            AudioClipReference audioClipReference = null;
            if (noMoreVowels && !noMoreConsonants)
            {
                audioClipReference = AudioClipName.Effects.StandardSelectConsonants;
                if (!RoundManagerAPI.HasSaidNoMoreVowels)
                {
                    RoundManagerAPI.HasSaidNoMoreVowels = true;
                    PatAudioManager.Instance.PlayAudio(PatAudioClip.Show.StandardRound.NoMoreVowels);
                }
            }
            else if (noMoreConsonants && !noMoreVowels)
            {
                audioClipReference = AudioClipName.Effects.StandardSelectVowels;
                if (!RoundManagerAPI.HasSaidNoMoreConsonants)
                {
                    RoundManagerAPI.HasSaidNoMoreConsonants = true;
                    PatAudioManager.Instance.PlayAudio(PatAudioClip.Show.StandardRound.NoMoreConsonants);
                }
            }
            if (audioClipReference != null) AudioManager.Instance.PlaySound(audioClipReference);

            // The first time the player cannot spin, the first-pass prompt is shown and marked
            // completed, so later turns skip it.
            if (!playerCanSpin && !TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.FirstPass))
            {
                TutorialService.Instance.ShowPrompt("Tut_FirstPass");
                TutorialService.Instance.CompletePrompt(TutorialPrompt.FirstPass);
            }

            var playerCanAffordVowel = ModelBase.PlayerWithTurn.CanAffordVowel();
            // Aborted responses are filtered here and again in the handler. The second callback is
            // intentionally empty.
            RoundManagerAPI.SelectMenuManager.ShowSelectMenu(selectMenuStates, noMoreConsonants, noMoreVowels, playerCanAffordVowel, hintsLeftOverall, hintsLeftInThisRound, response =>
            {
                if (response.Result != SelectOption.Aborted)
                {
                    SelectMenuButtonPressedHandler(this, response);
                }
            }, () => { });

            // When the name-editing prompt completes, the hints trial prompt follows only if the
            // first-pass prompt has already been seen.
            RoundManagerAPI.ShowEditPlayerNameTutorialPrompt(() =>
            {
                if (TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.FirstPass))
                {
                    RoundManagerAPI.ShowHintsTrialTutorialPrompt(null);
                }
            });
        }

        /// <summary>
        /// A tutorial override, when present, replaces every computed state. Otherwise Spin and
        /// Pass are mutually exclusive: Spin is shown if the player can spin or the round auto-ends
        /// after a spin, and Pass is shown otherwise. Example: the player may spin but no
        /// consonants remain and auto-end is off, so Pass is shown and Spin is hidden.
        /// </summary>
        private SelectButtonStates ChooseButtonStates()
        {
            var overrideTutorialState = TutorialService.Instance.DesiredSelectMenuState(TurnControllerAPI.PlayerCanSpin);
            if (overrideTutorialState != null)
            {
                return overrideTutorialState;
            }

            var consonantsLeft = RoundManagerAPI.AreThereConsonantsLeft();
            var vowelsLeft = RoundManagerAPI.AreThereVowelsLeft();
            var hintUsesLeft = RoundManagerAPI.AreHintUsesLeft();

            var canSpinThisTurn = TurnControllerAPI.PlayerCanSpin && consonantsLeft && RoundManagerAPI.AreConsonantsAvailable();
            var doesSpinOrPass = canSpinThisTurn || RoundManagerAPI.ShouldAutoEndAfterSpin;
            var hasAlreadyBoughtVowel = TurnControllerAPI.HasBoughtVowelThisTurn();
            var hintBtnVisible = GameConfigurations.Hints.EnableHintsInStandardRound && !RoundManagerAPI.IsTutorial();

            var buttonStates = new SelectButtonStates
            {
                SolveAvailable = true,
                SpinAvailable = doesSpinOrPass,
                VowelAvailable = true,
                PassAvailable = !doesSpinOrPass,
                HintAvailable = hintBtnVisible
            };
            // The lines below override enablement for Spin, Vowel and Hint, so Solve and Pass keep
            // the result of this call.
            buttonStates.EnableIfAvailable();
            // In the auto-end case Spin can be visible yet disabled because no consonants remain.
            buttonStates.SpinEnabled = buttonStates.SpinAvailable && consonantsLeft;
            // Only one vowel may be bought per turn, and only while vowels remain and the player
            // can pay.
            buttonStates.VowelEnabled = !hasAlreadyBoughtVowel && vowelsLeft && ModelBase.PlayerWithTurn.CanAffordVowel();
            buttonStates.HintEnabled = hintBtnVisible && hintUsesLeft;
            return buttonStates;
        }

        /// <summary>
        /// A hint goes straight to the hint module while the trial tutorial is pending. Otherwise
        /// the timer is paused during hint preparation and resumed whatever the outcome; only a
        /// successful preparation closes the menu and moves on. A vowel purchase does not pause the
        /// timer, and the vowel module ignores it. Pass, solve and spin pause the timer and close
        /// the menu before acting.
        /// </summary>
        protected void SelectMenuButtonPressedHandler(object sender, SelectMenuButtonPressedArgs e)
        {
            if (e.Result == SelectOption.Aborted) return;

            if (e.Result == SelectOption.Hint)
            {
                if (RoundManagerAPI.NeedShowHintsTrialTutorial)
                {
                    RoundManagerAPI.SelectMenuManager.Abort();
                    TurnControllerAPI.RequestModuleTransition<StandardHintGLM>();
                }
                else
                {
                    RoundManagerAPI.PauseTimer();
                    HintsHelper.PrepareForHintUse(result =>
                    {
                        RoundManagerAPI.UnpauseTimer();
                        if (result.Success)
                        {
                            RoundManagerAPI.SelectMenuManager.Abort();
                            var config = new HintGLMConfig(result.ShownStore);
                            TurnControllerAPI.RequestModuleTransition<StandardHintGLM, HintGLMConfig>(config);
                        }
                    });
                }
            }
            else if (e.Result == SelectOption.Vowel)
            {
                RoundManagerAPI.SelectMenuManager.Abort();
                TurnControllerAPI.RequestModuleTransition<StandardVowelPurchaseGLM>();
            }
            else
            {
                RoundManagerAPI.PauseTimer();
                RoundManagerAPI.SelectMenuManager.Abort();

                if (e.Result == SelectOption.Pass)
                {
                    TurnControllerAPI.EndTurn(TurnEndReason.Passed);
                }
                else if (e.Result == SelectOption.Solve)
                {
                    TurnControllerAPI.RequestModuleTransition<StandardSolveGLM>();
                }
                else if (e.Result == SelectOption.Spin)
                {
                    TurnControllerAPI.RequestModuleTransition<StandardWheelSpinGLM>();
                }
                else
                {
                    // Any option outside the handled set is logged, and the menu stays closed.
                    WoFDebug.LogError("unknown select option: " + e.Result);
                }
            }
        }

        protected override void ActionTimerExpired()
        {
            // The menu is closed first so it cannot accept a choice after the base expiry handling
            // runs.
            RoundManagerAPI.SelectMenuManager.Abort();
            base.ActionTimerExpired();
        }

        /// <summary>
        /// Returns text beginning with a newline so it sits on its own line under the prompt. It
        /// returns null when no count is known or the count exceeds MaxCategoryBoostLeftToShow. For
        /// example, with a limit of 3 and 5 boosts left, nothing is shown.
        /// </summary>
        private string CategoryBoostLeftText
        {
            get
            {
                int? categoryBoostLeft = RoundManagerAPI.RemainingCategoryBoostCount;
                //Setting category boost text announcement
                if (categoryBoostLeft != null && categoryBoostLeft <= GameConfigurations.CategoryBoost.MaxCategoryBoostLeftToShow)
                {
                    return
                        $"\n{categoryBoostLeft} {"skip".Pluralize(categoryBoostLeft.Value, "skips")} {"remains".Pluralize(categoryBoostLeft.Value, "remain")}";
                }

                return null;
            }
        }
    }
}
