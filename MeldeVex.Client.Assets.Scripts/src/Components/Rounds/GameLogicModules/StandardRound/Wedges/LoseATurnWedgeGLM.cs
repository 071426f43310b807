/*
 * Handles the lose-a-turn wedge: it shows no UI, prompt or keyboard, stops the action timer, and
 * ends the turn as soon as the module starts.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound.Wedges
{
    using Utilities.MagicMoments;
    using Wheel;

    public class LoseATurnWedgeGLM : BaseWheelSpinResultGLM
    {
        protected override ActionPromptConfig ActionPromptConfig
        {
            get
            {
                return ActionPromptConfig.Hide();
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
            get
            {
                return ActionTimerConfigRequest.Stop();
            }
        }

        protected override void WheelLandedOnSliceHandler(WheelSpinResult spinResult)
        {
            // A magic moment is sent before the turn ends, with LoseATurn as the end reason.
            MagicMomentManager.Dispatch(MagicMomentType.StateResult_LoseATurn);
            TurnControllerAPI.EndTurn(TurnControllers.TurnEndReason.LoseATurn);
        }
    }
}
