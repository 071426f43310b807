/*
 * Handles a wheel landing on the bankrupt wedge. It hides all round UI and the prompt, stops the
 * action timer, and adds the host's bankrupt line to the base wedge audio. On landing it applies
 * the bankrupt to the player, dispatches the bankrupt magic moment and ends the turn with the
 * Bankrupt reason.
 */
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnControllers;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities.MagicMoments;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound.Wedges
{
    public class BankruptWedgeGLM : BaseWheelSpinResultGLM
    {
        protected override ActionPromptConfig ActionPromptConfig
        {
            get
            {
                return Rounds.GameLogicModules.ActionPromptConfig.Hide();
            }
        }

        protected override RoundUIManager.VisibilityState InitialUIState
        {
            get
            {
                return RoundUIManager.VisibilityState.None();
            }
        }

        public override ActionTimerConfigRequest ActionTimerConfigRequest
        {
            get { return ActionTimerConfigRequest.Stop(); }
        }

        protected override void PlayWedgeAudio()
        {
            base.PlayWedgeAudio();
            PlayPatAudio(PatAudioClip.Show.Wedge.Bankrupt);
        }

        protected override void WheelLandedOnSliceHandler(Components.Wheel.WheelSpinResult spinResult)
        {
            // The bankrupt is applied before the moment is dispatched and the turn ends, so both
            // see the updated score.
            RoundManagerAPI.ExecuteBankrupt();
            MagicMomentManager.Dispatch(MagicMomentType.StateResult_Bankrupt);
            TurnControllerAPI.EndTurn(TurnEndReason.Bankrupt);
        }
    }
}
