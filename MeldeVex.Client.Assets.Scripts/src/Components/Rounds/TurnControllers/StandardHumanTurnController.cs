/*
 * Starts a human player's standard-round turn. While the tutorial still needs its first spin, the
 * turn goes straight to StandardWheelSpinGLM; otherwise it opens StandardSelectMenuGLM. The
 * category boost is offered only before the player takes any action.
 */
using MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound.Wedges;
using MeldeVex.Client.Assets.Scripts.Components.Wheel;
using MeldeVex.Client.Assets.Scripts.Enums.Round;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using UnityInput = UnityEngine.Input;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.MagicMoments;
using MeldeVex.Client.Assets.Scripts.Services;
using TorneVik.Common;
using MeldeVex.Common.Models.Turn;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnControllers
{
  public class StandardHumanTurnController : StandardTurnController
  {
    public StandardHumanTurnController( IRoundManagerAPI roundManager, Player player ) : base( roundManager, player )
    {
    }

    public override void Start()
    {
      Log( "StandardRoundTurnController: Start()" );

      if ( Singleton<TutorialService>.Instance.NeedVeryFirstSpin )
      {
        RequestModuleTransition<StandardWheelSpinGLM>();
      }
      else
      {
        RequestModuleTransition<StandardSelectMenuGLM, StandardSelectMenuGLMConfig>( new StandardSelectMenuGLMConfig( false, null ) );
      }
    }

    public override bool CanShowCategoryBoost
    {
      get
      {
        // Both conditions must hold: the round must allow the boost and CurrentTurn must still
        // hold zero actions, so the first recorded spin, guess, hint or solve removes it for the
        // rest of the turn.
        return RoundManagerAPI.CanShowCategoryBoost && CurrentTurn.TurnActions.Count == 0;
      }
    }
  }
}
