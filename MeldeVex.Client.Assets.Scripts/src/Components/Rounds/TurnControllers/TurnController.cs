/*
 * Serves as the base for turn controllers. It owns a LogicModuleManager bound to itself and moves
 * the turn between game logic modules while remembering the module it left. A turn ends by
 * stopping the round timer and ending the current module, and only then is TurnEnded raised.
 * Subclasses supply the turn record through GetTurnEndArgs and override the Track and query
 * members, which do nothing or return false here.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Turn;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnControllers
{
  public abstract class TurnController : ITurnControllerAPI
  {
    protected IRoundManagerAPI RoundManagerAPI { get; set; }
    protected LogicModuleManager ModuleManager { get; set; }
    protected Player Player { get; set; }
    /// <summary>
    /// The type of the module active just before the latest transition, or null if none was active;
    /// IsTransitionFromThroughTo reads it.
    /// </summary>
    protected Type PreviousGLMType { get; set; }

    public virtual bool CanShowCategoryBoost => false;

    public virtual bool PlayerCanSpin
    {
      get
      {
        return false;
      }
    }

    public virtual bool PlayerCanBuyVowel { get; set; }

    protected TurnController( IRoundManagerAPI roundManager, Player player )
    {
      RoundManagerAPI = roundManager;
      ModuleManager = new LogicModuleManager( RoundManagerAPI, this );
      Player = player;
    }

    public virtual void Start()
    {

    }

    public virtual void EndTurn( TurnEndReason reason )
    {
      Log( "end turn: " + reason );
      // Only SolvedPuzzle counts as solved; any other reason ends the turn unsolved.
      var solved = reason == TurnEndReason.SolvedPuzzle;
      TurnEndArgs args = GetTurnEndArgs( solved );
      EndTurn( args );
    }

    protected void EndTurn( TurnEndArgs args ) {
      RoundManagerAPI.StopTimer();
      // TurnEnded is raised from the completion callback, so listeners run once the current module
      // has finished ending.
      ModuleManager.EndCurrentModule( () =>
      {
        TurnEnded.InvokeIfNotNull( this, args );
      } );
    }

    protected virtual TurnEndArgs GetTurnEndArgs( bool solved ) {
      // The base class keeps no turn record, so listeners get a null TurnRecord unless a subclass
      // overrides this.
      Turn TurnRecord = null;
      return new TurnEndArgs( TurnRecord, solved );
    }

    public virtual void Solved() {
    	// Hides all round UI before the turn ends. EndTurn(reason) is virtual, so any override of
    	// it runs here too.
    	RoundManagerAPI.RoundUIManager.ApplyVisibilityState( RoundUIManager.VisibilityState.NoUI() );

      RoundManagerAPI.StopTimer();
      EndTurn( TurnEndReason.SolvedPuzzle );
    }

    public virtual void RequestModuleTransition<T>() where T : GameLogicModule, new() {
      Log( "trans. to " + WoFDebug.GetTypeName( typeof( T ) ) );
      // Recorded before the transition call so that it names the module being left.
      PreviousGLMType = ModuleManager.CurrentModule != null ? ModuleManager.CurrentModule.GetType() : null;
      ModuleManager.TransitionToModule<T>();
    }

    public virtual void RequestModuleTransition<T, U>( U args ) where T : GameLogicModule<U>, new() {
      Log( "trans. to " + WoFDebug.GetTypeName( typeof( T ) ) +
      " with args: " + WoFDebug.GetTypeName( typeof( U ) ) );
      PreviousGLMType = ModuleManager.CurrentModule != null ? ModuleManager.CurrentModule.GetType() : null;
      ModuleManager.TransitionToModule<T, U>( args );
    }

    public bool IsBotTurn => RoundManagerAPI.IsBotTurn;

    public bool IsFreePlayMode { get; set; }

    // ITurnController

    public event EventHandler<TurnEndArgs> TurnEnded;
    /// <summary>
    /// Forwards the timer expiry to the active module; with no module active it does nothing.
    /// </summary>
    public void ActionTimerExpired() {
      if ( ModuleManager.CurrentModule != null ) {
        ModuleManager.CurrentModule.ExpireActionTimer();
      }
    }

    public virtual bool HasDevicePlayerSpunThisTurn()
    {
      return false;
    }
    public virtual bool HasBoughtVowelThisTurn()
    {
      return false;
    }
    public virtual void TrackLetterGuessed( Letter letter, bool correct )
    {
    }
    public virtual void TrackVowelBought( Letter letter, bool correct )
    {
    }
    public virtual void TrackSolveAttempt( bool correct, string attempt )
    {
    }
    public virtual void TrackTimerExpired()
    {
    }
    public virtual void TrackWheelSpin( SliceType type, int amount )
    {
    }
    public virtual void TrackHintUsed( Letter letter )
    {
    }

    protected virtual Color DebugColor
    {
      get { return Color.red; }
    }

    /// <summary>
    /// Log lines are prefixed with the player's type and colored with DebugColor, which subclasses
    /// may override.
    /// </summary>
    protected void Log( string message ) {
      var logMessage = Player.PlayerType + ": " + message;
      WoFDebug.Log( WoFDebug.ColorText( logMessage, DebugColor ) );
    }

    /// <summary>
    /// True only when all three conditions hold: the previous module type is PrevGLM or derived
    /// from it, the current module's type is CurrGLM or one of its base types, and T is NextGLM or
    /// derived from it. A null previous type or a null current module gives false.
    /// </summary>
    protected bool IsTransitionFromThroughTo<PrevGLM, CurrGLM, NextGLM, T>()
      where PrevGLM : GameLogicModule
      where CurrGLM : GameLogicModule
      where NextGLM : GameLogicModule
      where T : GameLogicModule
    {
      return ( PreviousGLMType != null && typeof( PrevGLM ).IsAssignableFrom( PreviousGLMType ) ) && 
      ( ModuleManager.CurrentModule != null && ModuleManager.CurrentModule.GetType().IsAssignableFrom( typeof( CurrGLM ) ) ) &&
      ( typeof( NextGLM ).IsAssignableFrom( typeof( T ) ) );
    }
  }

  /// <summary>
  /// Cannot be changed once built, and TurnRecord may be null.
  /// </summary>
  public class TurnEndArgs : EventArgs {
    public TurnEndArgs( Turn turnRecord, bool solved = false ) {
      TurnRecord = turnRecord;
      Solved = solved;
    }

    public Turn TurnRecord { get; private set; }
    public bool Solved { get; private set; }
  }
}
