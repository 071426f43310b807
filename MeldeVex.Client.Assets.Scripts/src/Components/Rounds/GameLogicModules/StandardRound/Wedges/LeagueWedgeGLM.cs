/*
 * Wedge module with no overrides; it behaves exactly like the base wheel-result flow.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound.Wedges
{
    using Wheel;

    public class LeagueWedgeGLM : BaseWheelSpinResultGLM
    {
    }
}
