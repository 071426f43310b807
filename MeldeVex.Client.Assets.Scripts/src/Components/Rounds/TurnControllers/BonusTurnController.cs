/*
 * Runs a bonus-round turn: it opens BonusFreeLettersGLM at the start, dispatches the solve-success
 * moment on every solve, bot or not, and reports only wrong solve attempts to the round manager.
 */
using MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.BonusRound;
using MeldeVex.Client.Assets.Scripts.Utilities.MagicMoments;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnControllers
{
  public class BonusTurnController : TurnController
  {

    public BonusTurnController( IRoundManagerAPI roundManager, Player player ) : base( roundManager, player ) { }

    public override void Start() {
      RequestModuleTransition<BonusFreeLettersGLM>();
    }

    public override void Solved() {
      MagicMomentManager.Dispatch( MagicMomentType.StateResult_SolveSuccess );
      base.Solved();
    }
    /// <summary>
    /// No turn action is recorded here, so the inherited end-turn args carry a null turn record.
    /// </summary>
    public override void TrackSolveAttempt( bool correct, string attempt ) {
      if ( !correct ) {
        RoundManagerAPI.TrackIncorrectSolveAttempt();
      }
    }
  }
}
