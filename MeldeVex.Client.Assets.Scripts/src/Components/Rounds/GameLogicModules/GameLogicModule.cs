using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnControllers;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.GameLogicModules
{
    /// <summary>
    /// Base for one step of a round. The lifecycle order is SetupAPIs, _Start (WillStart),
    /// PrepareUIForStart, _NotifyStarted (timer config, then DidStart), and _End, PrepareUIForEnd,
    /// _NotifyEnded on the way out.
    /// </summary>
    public abstract class GameLogicModule : IActionTimerImplementer
    {
        #region API Protection

        protected IRoundManagerAPI RoundManagerAPI { get; set; }
        protected ITurnControllerAPI TurnControllerAPI { get; set; }

        #endregion

        #region Initialization

        protected GameLogicModule()
        {
        }

        /// <summary>
        /// Must be called before any lifecycle method, because the timer, prompt and UI helpers all
        /// dereference these APIs.
        /// </summary>
        public void SetupAPIs(IRoundManagerAPI roundManager, ITurnControllerAPI turnController)
        {
            this.RoundManagerAPI = roundManager;
            this.TurnControllerAPI = turnController;
        }

        /* Internal start method.  Always runs before DidStart()/NotifyStarted().  Exists to allow new GLMs to handle
         * common setup actions before specific GLMs do anything. */
        internal void _Start()
        {
            // Reset on every start, so a step reused after its timer ran out accepts input again.
            this.IsTimerExpired = false;
            this.WillStart();
        }

        // Will always run before DidStart/NotifyStarted.
        protected virtual void WillStart()
        {
        }

        /* Internal call to let newer GLMs know that their queued up DidStart() can go ahead (so they can use delayed
         * calls to achieve smooth, coordinated transitions). */
        internal void _NotifyStarted()
        {
            // For legacy reasons, this has to be before the GLM has a chance to do anything.
            ApplyActionTimerConfigRequest(ActionTimerConfigRequest);
            // DidStart sees the timer already started or stopped according to
            // ActionTimerConfigRequest.
            this.DidStart();
        }

        /* GLMs can specify initial UI state to be applied on start (so game knows actually when to transition GLMs).
         * This will get called by GLM Transitioner.  If not overridden, GLMs are responsible for correctly handling
         * the initial UI state themselves, in DidStart. */
        protected virtual RoundUIManager.VisibilityState InitialUIState
        {
            get { return null; }
        }

        /* Prepare the Action Prompt Text, Timer configuration, and any other UI elements (eg, if the action prompt
         * message implies certain UI be visibile, the GLM should handle that in it's override).  A completion block is
         * provided which ensures that what the GLM does can be completed before the game transition is continued; if
         * that is not needed the GLM should call the completion block immediately. */
        public virtual void PrepareUIForStart(Action onComplete = null)
        {
            this.Log("Preparing UI for Start");

            // The prompt is set in both branches before onComplete runs, so the text is in place
            // when the transition continues.
            var uiState = InitialUIState;
            if (uiState != null)
            {
                ConfigureActionPrompt();
                RoundManagerAPI.RoundUIManager.ApplyVisibilityState(uiState, () => CoEx.SafeCall(onComplete));
            }
            else
            {
                ConfigureActionPrompt();
                CoEx.SafeCall(onComplete);
            }
        }

        /* GLMs must implement this to start doing things.  It will then be the GLM's responsibility to start whatever
         * actions cause a transition into something else. */
        protected virtual void DidStart()
        {
        }

        #endregion

        #region Shutdown

        /* Internal end method.  Always runs before DidEnd()/NotifyEnded().  Exists to allow new GLMS to handle common
         * shutdown actions before specific GLMs do anything. */
        internal virtual void _End()
        {
            this.WillEnd();
        }

        protected virtual void WillEnd()
        {
        }

        /* Internal call to let newer GLMs know that their queued up DidEnd() can go ahead (so they can use delayed
         * calls to achieve smooth, coordinate transitions). */
        internal virtual void _NotifyEnded()
        {
            this.DidEnd();
        }

        /* GLMs must implement this to clean themselves up before the game transitions to the next GLM.  The base
         * implementation does nothing. */
        protected virtual void DidEnd()
        {
        }

        /* Do whatever is necessary to clean up the UI for the game, prior to transitioning to the next new GLM.  If
         * there is no UI cleanup needed, the GLM can call the complete block immediately. */
        public virtual void PrepareUIForEnd(Action onComplete)
        {
            CoEx.SafeCall(onComplete);
        }

        public bool IsTimerExpired { get; private set; }

        #endregion

        #region Timer Implementation

        /* GLMs use this to control the game's ActionTimer.  We expect it to be read constantly by the game (so we 
         * the current intent for the game action timer) is correct as of this call; we don't do any state tracking,
         * so we may be ignored if we return this while the game is in a weird place. */
        public virtual ActionTimerConfigRequest ActionTimerConfigRequest => ActionTimerConfigRequest.Stop();

        /// <summary>
        /// IsTimerExpired is set before the handler runs, so callbacks queued from earlier input
        /// can check it and bail out.
        /// </summary>
        public void ExpireActionTimer()
        {
            this.IsTimerExpired = true;
            ActionTimerExpired();
        }

        /// <summary>
        /// The default ends the turn as timed out once the out-of-time animation finishes. Steps
        /// that override this must end or transition the turn themselves.
        /// </summary>
        protected virtual void ActionTimerExpired()
        {
            RoundManagerAPI.PlayOutOfTimeAnimation(() =>
            {
                TurnControllerAPI.TrackTimerExpired();
                TurnControllerAPI.EndTurn(TurnEndReason.TimerExpired);
            });
        }

        protected void ApplyActionTimerConfigRequest(ActionTimerConfigRequest request)
        {
            // A null request behaves like Ignore and leaves the timer as it is.
            if (request == null)
            {
                return;
            }

            switch (request.RequestType)
            {
                case ActionTimerRequestType.Ignore:
                    break;

                case ActionTimerRequestType.Restart:
                    RoundManagerAPI.StartTimer(request.TimerStartValue);
                    break;

                case ActionTimerRequestType.Stop:
                    RoundManagerAPI.StopTimer();
                    break;
            }
        }

        #endregion

        #region Action Prompt Handling

        /* GLMs use this to configure the game's Action Prompt.  Note that this is similar to, but significantly
         * different from, the ActionTimer config request above.  See notes on ActionTimerConfigRequest. */
        protected virtual ActionPromptConfig ActionPromptConfig => ActionPromptConfig.Hide();

        private void ConfigureActionPrompt()
        {
            ApplyActionPromptConfig(ActionPromptConfig);
        }

        private void ApplyActionPromptConfig(ActionPromptConfig config)
        {
            // Config must not be null here; unlike the timer request there is no null check. A
            // null text under Set is passed through as-is.
            switch (config.ConfigType)
            {
                case ActionPromptConfigType.Ignore:
                    break;

                case ActionPromptConfigType.Hide:
                    RoundManagerAPI.SetActionPromptMessage(null);
                    break;

                case ActionPromptConfigType.Set:
                    RoundManagerAPI.SetActionPromptMessage(config.Text, config.PrizeType);
                    break;
            }
        }

        #endregion

        #region Debug

        protected virtual Color DebugColor
        {
            get { return Color.blue; }
        }

        protected void Log(string message)
        {
            var fullMessage = WoFDebug.GetTypeName(GetType()) + ": " + message;
            WoFDebug.Log(WoFDebug.ColorText(fullMessage, this.DebugColor));
        }

        #endregion
    }

    /// <summary>
    /// Args is null until Initialize runs, and may stay null if no options were passed, so
    /// subclasses check it before use.
    /// </summary>
    public abstract class GameLogicModule<T> : GameLogicModule
    {
        #region Init Data

        protected T Args { get; private set; }

        internal void Initialize(T args)
        {
            this.Args = args;
            this.DidInitialize(args);
        }

        protected virtual void DidInitialize(T args)
        {
        }

        #endregion
    }

    /// <summary>
    /// Construction is only possible through the factories, so Text and PrizeType are set only for
    /// Set.
    /// </summary>
    public class ActionPromptConfig
    {
        private ActionPromptConfig(ActionPromptConfigType configType, string text = null, Enums.Round.RoundPrizeType prizeType = Enums.Round.RoundPrizeType.None)
        {
            this.ConfigType = configType;
            this.Text = text;
            this.PrizeType = prizeType;
        }

        public ActionPromptConfigType ConfigType { get; private set; }
        public string Text { get; private set; }
        public Enums.Round.RoundPrizeType PrizeType { get; private set; }
        
        public static ActionPromptConfig Ignore()
        {
            return new ActionPromptConfig(ActionPromptConfigType.Ignore);
        }

        public static ActionPromptConfig SetText(string text, Enums.Round.RoundPrizeType prizeType = Enums.Round.RoundPrizeType.None)
        {
            return new ActionPromptConfig(ActionPromptConfigType.Set, text, prizeType);
        }

        public static ActionPromptConfig Hide()
        {
            return new ActionPromptConfig(ActionPromptConfigType.Hide);
        }
    }

    /// <summary>
    /// This defines the types of updates the GLM can request be applied to the game's ActionTimer.
    /// </summary>
    public class ActionTimerConfigRequest
    {
        /// <summary>
        /// TimerStartValue is only meaningful for Restart; Ignore and Stop leave it at 0.
        /// </summary>
        private ActionTimerConfigRequest(ActionTimerRequestType requestType, float timerStartValue = 0)
        {
            this.RequestType = requestType;
            this.TimerStartValue = timerStartValue;
        }

        public ActionTimerRequestType RequestType { get; private set; }
        public float TimerStartValue { get; private set; }

        public static ActionTimerConfigRequest Ignore()
        {
            return new ActionTimerConfigRequest(ActionTimerRequestType.Ignore);
        }

        public static ActionTimerConfigRequest Restart(float startTime)
        {
            return new ActionTimerConfigRequest(ActionTimerRequestType.Restart, startTime);
        }

        public static ActionTimerConfigRequest Stop()
        {
            return new ActionTimerConfigRequest(ActionTimerRequestType.Stop);
        }
    }
}
