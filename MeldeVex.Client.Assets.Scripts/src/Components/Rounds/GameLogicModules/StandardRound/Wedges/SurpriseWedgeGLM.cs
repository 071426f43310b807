/*
 * Surprise wedge with no overrides, so it uses the base flow, including its surprise audio branch.
 */
using MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound.Wedges
{
    using Components.Pat;
    using Utilities.MagicMoments;

    public class SurpriseWedgeGLM : BaseWheelSpinResultGLM
    {
    }


}
