/*
 * Plays a bot's standard-round turn as a chain of BotAI module runs. Each run reports back through
 * BotAIFinished, which either starts another run or ends the turn as passed, with at most two runs
 * per turn.
 */
using MeldeVex.Client.Assets.Scripts.Components.Bots;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnControllers
{
  public class StandardBotTurnController : StandardTurnController
  {
    const int MaxMovesPerTurn = 2;

    int MovesPerformed { get; set; }
    bool SkippingTurnAnimation { get; set; }

    public StandardBotTurnController( IRoundManagerAPI roundManager, Player player ) : base( roundManager, player ) {
    }

    public override void Start() {
      base.Start();
      MovesPerformed = 0;
      RoundManagerAPI.CurrentBotModel.ResetForTurnStart();
      PerformMove();
    }

    void PerformMove() {
      int playerIndex = Singleton<ShowService>.Instance.CurrentShow.Show.Players.IndexOf( Player );
      var setup = new BotAISetup( playerIndex, SkippingTurnAnimation, BotAIFinished );
      RequestModuleTransition<BotAI, BotAISetup>( setup );
    }

    /// <summary>
    /// Callback from BotAI. Example: a first call with moveAgain true gives MovesPerformed 1 and a
    /// second move; the second call reaches 2 and ends the turn even if moveAgain is true.
    /// </summary>
    void BotAIFinished( bool moveAgain, bool skippedAnimation ) {
      MovesPerformed++;
      SkippingTurnAnimation = skippedAnimation;
      if ( !moveAgain || MovesPerformed >= MaxMovesPerTurn ) {
        EndTurn( TurnEndReason.Passed );
      }
      else {
        PerformMove();
      }
    }
  }
}
