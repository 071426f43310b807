/*
 * Owns the active game logic module and swaps modules in a fixed asynchronous order. The outgoing
 * module is ended (_End, its UI torn down with the round timer paused, then _NotifyEnded). Only
 * then does the new module become current and start (_Start, its UI prepared, then
 * _NotifyStarted). Each new module receives the round and turn APIs given to the constructor, and
 * modules with arguments are initialized before they start.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Rounds
{
    using System;
    using GameLogicModules;
    using TurnControllers;
    using Utilities;
    
    public class LogicModuleManager
    {
        public LogicModuleManager(IRoundManagerAPI roundManager, ITurnControllerAPI turnController)
        {
            RoundManager = roundManager;
            TurnController = turnController;
        }

        private IRoundManagerAPI RoundManager { get; set; }
        private ITurnControllerAPI TurnController { get; set; }

        public GameLogicModule CurrentModule { get; private set; }

        protected T InstantiateGameLogicModule<T>() where T : GameLogicModule, new()
        {
            var module = new T();
            module.SetupAPIs(RoundManager, TurnController);
            return module;
        }

        public void TransitionToModule<T>(Action onComplete = null) where T : GameLogicModule, new()
        {
            var module = InstantiateGameLogicModule<T>();
            TransitionToModule(module, onComplete);
        }

        public void TransitionToModule<T, U>(U args, Action onComplete = null) where T : GameLogicModule<U>, new()
        {
            var module = InstantiateGameLogicModule<T>();
            // Initialize runs before the transition, so Args is set before _Start and
            // PrepareUIForStart read it.
            module.Initialize(args);
            TransitionToModule(module, onComplete);
        }

        public void EndCurrentModule(Action onComplete = null)
        {
            EndModule(CurrentModule, () =>
            {
                CurrentModule = null;
                CoEx.SafeCall(onComplete);
            });
        }
        
        private void TransitionToModule(GameLogicModule module, Action onComplete = null)
        {
            // CurrentModule still points at the old module until its end sequence completes, and
            // is replaced only in the completion callback.
            EndModule(CurrentModule, () =>
            {
                CurrentModule = module;
                StartModule(module, onComplete);
            });
        }

        private void StartModule(GameLogicModule module, Action onComplete = null)
        {
            module._Start();
            module.PrepareUIForStart(() =>
            {
                module._NotifyStarted();
                CoEx.SafeCall(onComplete);
            });
        }

        private void EndModule(GameLogicModule module, Action onComplete = null)
        {
            if (module != null)
            {
                module._End();

                // The timer is paused while the outgoing UI plays out, so the wait costs the
                // player no time; it is unpaused before _NotifyEnded.
                RoundManager.PauseTimer();
                module.PrepareUIForEnd(() =>
                {
                    RoundManager.UnpauseTimer();
                    module._NotifyEnded();
                    CoEx.SafeCall(onComplete);
                });
            }
            else
            {
                CoEx.SafeCall(onComplete);
            }
        }
    }
}
