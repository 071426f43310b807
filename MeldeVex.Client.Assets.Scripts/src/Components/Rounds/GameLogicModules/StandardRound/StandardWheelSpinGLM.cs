/*
 * Spins the wheel on the local player's turn and hands the landed slice to the spin-result module.
 * WillStart records a forced-spin tutorial event. While the very first spin is still pending, it
 * completes the wheel prompt and shows a custom spin prompt only on the first occurrence and
 * outside the second show. DidStart passes two round-manager callbacks to the wheel manager, one
 * for the desired spin result and one for surprise-wedge weights, and sends the landing to
 * WheelLandedOnSliceHandler.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound.Wedges;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Tutorial;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Standard;
using MeldeVex.Client.Assets.Scripts.Components.Wheel;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound
{
    public class StandardWheelSpinGLM : GameLogicModule
    {
        /// <summary>
        /// Hides the prompt, clue, pause button, player UI, bot indicator and bonus letters while
        /// the wheel spins.
        /// </summary>
        protected override RoundUIManager.VisibilityState InitialUIState
        {
            get
            {
                return new RoundUIManager.VisibilityState
                {
                    ActionPromptVC = false,
                    ClueVC = false,
                    PauseGameVC = false,
                    RoundPlayersUiVC = false,
                    BotTurnVC = false,
                    BonusLettersDisplayVC = false
                };
            }
        }

        public StandardRoundModelBase ModelBase { get { return RoundManagerAPI.ModelBase; } }

        protected override void WillStart()
        {
            TutorialService.Instance.EventOccurred(TutorialEvent.ForceSpin);
            if (TutorialService.Instance.NeedVeryFirstSpin)
            {
                TutorialService.Instance.CompletePrompt(TutorialPrompt.WheelEnabled);
                // The event was recorded just above, so a count of 1 means this is the first
                // forced spin.
                if (TutorialService.Instance.TimesEventOccurred(TutorialEvent.ForceSpin) == 1
                    && !TutorialService.Instance.IsSecondShow)
                {
                    TutorialService.Instance.ShowPromptWithCustomOptions(null, customViewName: "TutorialPromptViewSpin");
                }
            }
        }

        protected override void DidStart()
        {
            var getWheelSpinResultCallback = new Func<int, DesiredWheelSpinResult>(RoundManagerAPI.GetDesiredSpinResult);
            var getSurpriseWedgeWeightCallback = new Func<SurpriseWedgeReplacement, int>(RoundManagerAPI.GetSurpriseWedgeReplacementWeight);
            RoundManagerAPI.WheelManager.ShowWheelForSpin(
                getWheelSpinResultCallback,
                getSurpriseWedgeWeightCallback,
                result =>
                {
                    WheelLandedOnSliceHandler(result);
                }
            );
        }

        protected virtual void WheelLandedOnSliceHandler(WheelSpinResult spinResult)
        {
            // Bot turns never open the select menu, so this module should only run for the local
            // player.
            WoFDebug.Assert(!TurnControllerAPI.IsBotTurn, "Somehow it's a bot turn during the WheelSpinGLM");

            RoundManagerAPI.TrackLocalPlayerLandedOnSlice(spinResult.FinalSlice);
            var slice = spinResult.FinalSlice;
            var spinValue = slice.TotalAmount;
            TurnControllerAPI.TrackWheelSpin(slice.Type, spinValue);
            // The full spin result travels as the next module's args; subclasses may override this
            // handler.
            TurnControllerAPI.RequestModuleTransition<BaseWheelSpinResultGLM, WheelSpinResult>(spinResult);
        }
    }
}
