/*
 * Runs a state machine keyed by state name; derived classes fill StateOpeners and StateClosers
 * when Init is called. RequestState records the wanted state and defers the switch to the end of
 * the frame, so several requests in one frame collapse to the latest one. BeginState runs the
 * current state's closer, passing it the new state's name, and then runs the new state's opener.
 * Completion callbacks report whether the entered state had an opener.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Managers
{
    public abstract class StateManager
    {
        /// <summary>
        /// A null opener is allowed; entering that state then reports false to onComplete.
        /// </summary>
        protected readonly Dictionary<string, Action> StateOpeners = new Dictionary<string, Action>();
        /// <summary>
        /// Each closer receives the name of the state being entered; a null closer is skipped.
        /// </summary>
        protected readonly Dictionary<string, Action<string>> StateClosers = new Dictionary<string, Action<string>>();
        protected abstract void InitStateOpeners();
        protected abstract void InitStateClosers();
        protected string CurrentState { get; set; }
        protected string RequestedState { get; set; }
        protected string PreviousState { get; set; }

        protected bool CanTransitToState(string newState)
        {
            WoFDebug.Assert(newState != CurrentState, "Trying to switch to same GameState: " + newState + ". Very likely a bug");
            WoFDebug.Assert(newState != null && StateOpeners.ContainsKey(newState), "No State Opener found for state " + newState);

            // An unknown name makes the dictionary indexer throw; otherwise the result says
            // whether the opener is non-null.
            return StateOpeners[newState] != null;
        }

        public void Init()
        {
            // Both tables are filled before PostInit, so overrides of PostInit can use them.
            InitStateOpeners();
            InitStateClosers();
            PostInit();
        }

        protected virtual void PostInit()
        {
            // do nothing in the default case
        }

        public void RequestState(string newState, Action<bool> onComplete = null)
        {
            // A repeat of the pending request reports true at once, before any switch. For
            // example, RequestState(A, c1) then RequestState(A, c2) in one frame calls c2(true)
            // immediately, and c1 after A opens.
            if (RequestedState == newState)
            {
                onComplete.SafeCall(true);
                return;
            }
            RequestedState = newState;
            // By the time this deferred call runs, later requests may have replaced
            // RequestedState. For example, requesting A and then B in one frame makes the first
            // deferred call open B and pass B's result to A's callback; the second finds nothing
            // pending and reports true.
            GameManager.Instance.DeferToEndOfFrame(() =>
                {
                    var curReqState = RequestedState;
                    // Cleared before BeginState, so a RequestState made inside the opener is
                    // queued anew instead of being treated as a repeat.
                    RequestedState = null;
                    if (curReqState == null)
                    {
                        onComplete.SafeCall(true);
                        return;
                    }
                    WoFDebug.Profiler.BeginSample("CUSTOM:StateManager.RequestState()::&callback(" + curReqState + ")");
                    BeginState(curReqState, onComplete);
                    WoFDebug.Profiler.EndSample();
                });
        }

        protected void BeginState(string newState, Action<bool> onComplete = null)
        {
            WoFDebug.Assert(newState != CurrentState, "Trying to switch to same GameState: " + newState + ". Very likely a bug");
            // The first state has no predecessor, so no closer runs. Otherwise the closer runs
            // before CurrentState changes.
            if (CurrentState != null)
            {
                EndState(CurrentState, newState);
            }
            CurrentState = newState;

            WoFDebug.LogFormatted("+-+-+-+-+-+-+-+-+-+- {0}: Begin state {1} -+-+-+-+-+-+-+-+-+-+", GetType().Name, newState);
            WoFDebug.Assert(newState != null && StateOpeners.ContainsKey(newState), "No State Opener found for state " + newState);
            var opener = StateOpeners[newState];
            // onComplete runs as soon as the opener returns, so it reports only that an opener
            // existed, not that any work the opener started is done.
            opener.SafeCall();
            onComplete.SafeCall(opener != null);
        }

        protected void EndState(string oldState, string newState)
        {
            WoFDebug.LogFormatted("+-+-+-+-+-+-+-+-+-+- {0}: End state {1} -+-+-+-+-+-+-+-+-+-+", GetType().Name, oldState);
            WoFDebug.Assert(oldState != null && StateClosers.ContainsKey(oldState), "No State Closer found for state " + oldState);
            var closer = StateClosers[oldState];
            if (closer != null)
            {
                closer(newState);
            }
            // PreviousState is set only here, so it holds the last state that was closed; Cleanup
            // does not reset it.
            PreviousState = oldState;
        }

        /// <summary>
        /// Animates in the player header only the currencies whose balance differs between the
        /// two snapshots, each counting from its earlier balance.
        /// </summary>
        public static void AnimateCurrencyStateChanges(CurrencyStateInfo before, CurrencyStateInfo after)
        {
            foreach (var currency in after)
            {
                int previousQuantity;
                // Currencies missing from before are skipped. For example, 100 coins before and
                // 150 after passes 100 as the starting quantity.
                if (before.TryGetValue(currency.Key, out previousQuantity) && previousQuantity != currency.Value)
                {
                    UIService.Instance.AnimatePlayerHeaderCurrencyChange(currency.Key, previousQuantity);
                }
            }
        }

        public virtual void Cleanup()
        {
            // Init must run again before states can be used. A deferred request that is still
            // pending finds RequestedState null and reports true without switching.
            StateOpeners.Clear();
            StateClosers.Clear();
            CurrentState = null;
            RequestedState = null;
        }
    }
}
