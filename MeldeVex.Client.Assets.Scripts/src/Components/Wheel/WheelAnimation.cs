/*
 * Moves a wheel between three states, hidden, collapsed and normal, by playing the serialized clip
 * for each pair of states through the base animation class. The Animation component to play on is
 * supplied through TargetAnimation. CurrentState tracks where the wheel is and starts at Hidden,
 * the enum's default value. A request for the current state calls back at once with no clip; any
 * other request looks up the clip from the current state to the target, updates the state and
 * plays it.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Utilities;
using System;

namespace MeldeVex.Client.Assets.Scripts.Components.Wheel
{
	public class WheelAnimation : Effects.BaseAnimation
	{
        public enum State
        {
            Hidden,
            Collapsed,
            Normal
        }

        [SerializeField]
        private AnimationClip _hiddenToCollapsed = null;

        [SerializeField]
        private AnimationClip _hiddenToNormal = null;

        [SerializeField]
        private AnimationClip _collapsedToNormal = null;

        [SerializeField]
        private AnimationClip _collapsedToHidden = null;

        [SerializeField]
        private AnimationClip _normalToHidden = null;

        [SerializeField]
        private AnimationClip _normalToCollapsed = null;

        /// <summary>
        /// Write-only: sets the base class's Anim, which clips are played on, so set it before any
        /// transition plays.
        /// </summary>
        public Animation TargetAnimation
        {
            set
            {
                Anim = value;
            }
        }

        public State CurrentState { get; private set; }

        public void TransitionToState(State state, Action onComplete = null)
        {
            // A same-state request completes immediately, since no clip exists from a state to
            // itself.
            if (CurrentState == state)
            {
                CoEx.SafeCall(onComplete);
                return;
            }

            var transitionClip = GetTransitionAnimation(CurrentState, state);
            WoFDebug.AssertFormatted(transitionClip != null, "No transition from {0} to {1}", CurrentState, state);

            // The state is updated before the clip plays, so a request made during the animation
            // starts from the new state. For example, Hidden to Normal followed by Normal to
            // Collapsed partway through picks _normalToCollapsed.
            CurrentState = state;
            PlayAnimation(transitionClip, onComplete);
        }

        /// <summary>
        /// The nested switch covers all six ordered pairs of distinct states. The same state twice,
        /// or a value outside the enum, leaves the result null.
        /// </summary>
        private AnimationClip GetTransitionAnimation(State from, State to)
        {
            var result = default(AnimationClip);
            switch (from)
            {
                case State.Hidden:
                    {
                        switch (to)
                        {
                            case State.Collapsed:
                                result = _hiddenToCollapsed;
                                break;

                            case State.Normal:
                                result = _hiddenToNormal;
                                break;
                        }
                    }
                    break;

                case State.Collapsed:
                    {
                        switch (to)
                        {
                            case State.Normal:
                                result = _collapsedToNormal;
                                break;

                            case State.Hidden:
                                result = _collapsedToHidden;
                                break;
                        }
                    }
                    break;

                case State.Normal:
                    {
                        switch (to)
                        {
                            case State.Hidden:
                                result = _normalToHidden;
                                break;

                            case State.Collapsed:
                                result = _normalToCollapsed;
                                break;
                        }
                    }
                    break;
            }

            return result;
        }
	}
}
