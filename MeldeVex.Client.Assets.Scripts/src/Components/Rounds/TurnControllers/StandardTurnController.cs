/*
 * Holds the turn logic shared by standard-round turns. Each turn keeps a Turn record of its
 * actions, built up by the Track methods and handed to TurnEnded listeners when the turn ends. The
 * transition overrides send a spin result to the wedge module that matches its slice type. They
 * also send a move from StandardHintGLM to the menu back to the module that came before the hint.
 * Event records and magic moments come only from non-bot turns, while turn actions are recorded
 * for bots and humans alike.
 */
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules.StandardRound.Wedges;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Standard;
using MeldeVex.Client.Assets.Scripts.Components.Wheel;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.MagicMoments;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Turn;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Enums.Round;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnControllers
{
  public abstract class StandardTurnController : TurnController
  {
    /// <summary>
    /// Maps each handled slice type to the call that opens its wedge module; the six league types
    /// all share RequestLeagueWedgeModuleTransition.
    /// </summary>
    Dictionary<SliceType, System.Action<WheelSpinResult>> WedgeModuleTransitionFactory { get; set; }
    /// <summary>
    /// The last spin result passed through a transition, kept so its wedge module can be reopened
    /// when the player backs out of the hint module.
    /// </summary>
    WheelSpinResult LastWheelSpinResult { get; set; }
    protected Turn CurrentTurn { get; set; }

    protected StandardRoundModelBase ModelBase => RoundManagerAPI.ModelBase;

    public StandardTurnController( IRoundManagerAPI roundManager, Player player ) : base( roundManager, player )
    {
      CurrentTurn = new Turn();
      // The entries call the base transition directly, so a wedge transition skips the rerouting
      // in the overrides below and cannot overwrite LastWheelSpinResult, while PreviousGLMType is
      // still updated.
      WedgeModuleTransitionFactory = new Dictionary<SliceType, System.Action<WheelSpinResult>>()
      {
        { SliceType.Money, (spinResult) => base.RequestModuleTransition<MoneyWedgeGLM, WheelSpinResult>(spinResult) },
        { SliceType.Bankrupt, (spinResult) => base.RequestModuleTransition<BankruptWedgeGLM, WheelSpinResult>(spinResult) },
        { SliceType.LoseATurn, (spinResult) => base.RequestModuleTransition<LoseATurnWedgeGLM, WheelSpinResult>(spinResult) },
        { SliceType.FreePlay, (spinResult) => base.RequestModuleTransition<FreePlayWedgeGLM, WheelSpinResult>(spinResult) },
        { SliceType.Multiplier, (spinResult) => base.RequestModuleTransition<MultiplierWedgeGLM, WheelSpinResult>(spinResult) },
        { SliceType.Prize, (spinResult) => base.RequestModuleTransition<PrizeWedgeGLM, WheelSpinResult>(spinResult) },
        { SliceType.BrassLeague, RequestLeagueWedgeModuleTransition },
        { SliceType.BronzeLeague, RequestLeagueWedgeModuleTransition },
        { SliceType.SilverLeague, RequestLeagueWedgeModuleTransition },
        { SliceType.GoldLeague, RequestLeagueWedgeModuleTransition },
        { SliceType.PlatinumLeague, RequestLeagueWedgeModuleTransition },
        { SliceType.DiamondLeague, RequestLeagueWedgeModuleTransition }
      };
    }

    /// <summary>
    /// Hands the accumulated CurrentTurn to TurnEnded listeners instead of the null record the base
    /// class supplies.
    /// </summary>
    protected override TurnEndArgs GetTurnEndArgs( bool solved ) {
      return new TurnEndArgs( CurrentTurn, solved );
    }

    protected void AddActionToTurn( TurnAction turnAction ) {
      CurrentTurn.AddTurnActions( turnAction );
    }

    public override void RequestModuleTransition<T>() {
      // The previous module was StandardSolveGLM, the current one is StandardHintGLM or a base of
      // it, and the target is StandardSelectMenuGLM or derived from it, so the player goes back to
      // the solve module instead of the menu.
      if ( this.IsTransitionFromThroughTo<StandardSolveGLM, StandardHintGLM, StandardSelectMenuGLM, T>() ) {
        base.RequestModuleTransition<StandardSolveGLM>();
      }
      else if ( this.IsTransitionFromThroughTo<BaseWheelSpinResultGLM, StandardHintGLM, StandardSelectMenuGLM, T>() ) {
        LastWheelSpinResult.ShowAnimatedSlice = false;
        RequestWedgeModuleTransition( LastWheelSpinResult );
      }
      else {
        base.RequestModuleTransition<T>();
      }
    }

    public override void RequestModuleTransition<T, U>( U args ) {
      if ( this.IsTransitionFromThroughTo<StandardSolveGLM, StandardHintGLM, StandardSelectMenuGLM, T>() ) {
        // Rebuilds the solve module's args from the requested args, so a menu config's
        // ResumeActionTimer carries over through the reroute.
        var standardSolveGLMArgs = GetStandardSolveGLMArgs( args );
        base.RequestModuleTransition<StandardSolveGLM, StandardSolveGLMArgs>( standardSolveGLMArgs );
      }
      else if ( this.IsTransitionFromThroughTo<BaseWheelSpinResultGLM, StandardHintGLM, StandardSelectMenuGLM, T>() ) {
        var standardSolveGLMArgs = GetStandardSolveGLMArgs( args );
        // The wedge module is reopened with the timer setting taken from the menu config, when the
        // args are one, and without the slice animation.
        LastWheelSpinResult.IgnoreActionTimer = standardSolveGLMArgs.IgnoreActionTimer;
        LastWheelSpinResult.ShowAnimatedSlice = false;
        RequestWedgeModuleTransition( LastWheelSpinResult );
      }
      else {
        // When U is WheelSpinResult or a base of it, the args are stored for later reroutes before
        // the transition happens.
        if ( typeof( U ).IsAssignableFrom( typeof( WheelSpinResult ) ) ) {
          LastWheelSpinResult = args as WheelSpinResult;
        }

        // A request for BaseWheelSpinResultGLM, or a base of it, becomes the specific wedge module
        // for the stored spin's slice type.
        if ( typeof( T ).IsAssignableFrom( typeof( BaseWheelSpinResultGLM ) ) ) {
          RequestWedgeModuleTransition( LastWheelSpinResult );
        }
        else {
          base.RequestModuleTransition<T, U>( args );
        }
      }
    }

    /// <summary>
    /// Any args other than a StandardSelectMenuGLMConfig, null included, give args built from two
    /// false values.
    /// </summary>
    StandardSolveGLMArgs GetStandardSolveGLMArgs<T>( T args ) {
      if ( args is StandardSelectMenuGLMConfig ) {
        var config = args as StandardSelectMenuGLMConfig;
        bool resumeActionTimer = config.ResumeActionTimer;
        return new StandardSolveGLMArgs( false, resumeActionTimer );
      }

      return new StandardSolveGLMArgs( false, false );
    }

    protected void RequestWedgeModuleTransition( WheelSpinResult spinResult ) {
      SliceType type = spinResult.FinalSlice.Type;
      System.Action<WheelSpinResult> transitionMethod;
      // Slice types missing from the map fall back to the base BaseWheelSpinResultGLM transition,
      // which does not loop back through the override. Example: GoldLeague opens LeagueWedgeGLM,
      // and an unmapped type opens BaseWheelSpinResultGLM.
      WedgeModuleTransitionFactory.TryGetValue( type, out transitionMethod );
      if ( transitionMethod != null ) {
        transitionMethod.SafeCall( spinResult );
      }
      else {
        base.RequestModuleTransition<BaseWheelSpinResultGLM, WheelSpinResult>( spinResult );
      }
    }

    protected void RequestLeagueWedgeModuleTransition( WheelSpinResult spinResult ) {
      base.RequestModuleTransition<LeagueWedgeGLM, WheelSpinResult>( spinResult );
    }

    public override void EndTurn( TurnEndReason reason ) {
      if ( IsBotTurn == false ) {
        MagicMomentManager.Dispatch( MagicMomentType.TurnEnd );
      }
      base.EndTurn( reason );
    }

    /// <summary>
    /// base.Solved calls the virtual EndTurn, which reaches the override above, so a human solve
    /// dispatches StateResult_SolveSuccess and then TurnEnd.
    /// </summary>
    public override void Solved() {
      if ( IsBotTurn == false ) {
        MagicMomentManager.Dispatch( MagicMomentType.StateResult_SolveSuccess );
      }
      base.Solved();
    }


    public override bool HasDevicePlayerSpunThisTurn() {
      return CurrentTurn.TurnActions.Any( ta => ta.Type == TurnActionType.SpinWheel );
    }

    public override bool HasBoughtVowelThisTurn() {
      return CurrentTurn.TurnActions.Any( ta => ta.Type == TurnActionType.BuyVowel );
    }

    /// <summary>
    /// True while no spin has been recorded this turn; after that, true only when the latest spin
    /// landed on FreePlay. Example: a FreePlay spin then a letter guess gives true, and a Money
    /// spin then a letter guess gives false.
    /// </summary>
    public override bool PlayerCanSpin {
      get {
        TurnAction previousSpinTurnAction = CurrentTurn.TurnActions.FindLast( ta => ta.Type == TurnActionType.SpinWheel );
        if ( previousSpinTurnAction == null )
          return true;

        var powerupMultiplierType = previousSpinTurnAction.SpinWheel.SliceType;
        var playerCanSpin = powerupMultiplierType == SliceType.FreePlay;
        return playerCanSpin;

      }
    }

    /// <summary>
    /// Each Track method appends a TurnAction for bots and humans alike; only the event records go
    /// through the bot check.
    /// </summary>
    public override void TrackLetterGuessed( Letter letter, bool correct ) {
      AddActionToTurn( TurnAction.GuessLetter( letter ) );
      UpdateEventRecordIfHuman( StandardRoundEvent.GuessConsonant );
      if ( correct ) {
        UpdateEventRecordIfHuman( StandardRoundEvent.GuessConsonantCorrect );
      }
    }

    public override void TrackVowelBought( Letter letter, bool correct ) {
      AddActionToTurn( TurnAction.BuyVowel( letter ) );
      UpdateEventRecordIfHuman( StandardRoundEvent.BuyVowel );
      if ( correct ) {
        UpdateEventRecordIfHuman( StandardRoundEvent.BuyCorrectVowel );
      }
    }

    public override void TrackTimerExpired() {
      AddActionToTurn( TurnAction.TimeExpired() );
      UpdateEventRecordIfHuman( StandardRoundEvent.TurnTimedOut );
    }

    /// <summary>
    /// The attempt text is recorded whether right or wrong; only a wrong attempt adds an event
    /// record.
    /// </summary>
    public override void TrackSolveAttempt( bool correct, string attempt ) {
      AddActionToTurn( TurnAction.Solve( attempt ) );
      if ( correct == false ) {
        UpdateEventRecordIfHuman( StandardRoundEvent.IncorrectSolve );
      }
    }

    public override void TrackWheelSpin( SliceType type, int amount ) {
      AddActionToTurn( TurnAction.SpinTheWheel( type, amount ) );
      UpdateEventRecordIfHuman( StandardRoundEvent.WheelSpin );
      // Every spin adds a WheelSpin event; Bankrupt, LoseATurn and Prize each add one more, and
      // other slice types add none.
      switch ( type ) {
        case SliceType.Bankrupt:
          UpdateEventRecordIfHuman( StandardRoundEvent.Bankrupt );
          break;
        case SliceType.LoseATurn:
          UpdateEventRecordIfHuman( StandardRoundEvent.TurnLoss );
          break;
        case SliceType.Prize:
          UpdateEventRecordIfHuman( StandardRoundEvent.StandardRoundPrizeWedgeLanded );
          break;
      }
    }

    public override void TrackHintUsed( Letter letter )
    {
      AddActionToTurn( TurnAction.HintUsed( letter ) );
      UpdateEventRecordIfHuman( StandardRoundEvent.UsedHint );
    }

    /// <summary>
    /// Bot turns leave the round model's event record untouched.
    /// </summary>
    protected void UpdateEventRecordIfHuman( StandardRoundEvent roundEvent ) {
      if ( !IsBotTurn ) {
        ModelBase.UpdateEventRecord( roundEvent );
      }
    }
  }
}
