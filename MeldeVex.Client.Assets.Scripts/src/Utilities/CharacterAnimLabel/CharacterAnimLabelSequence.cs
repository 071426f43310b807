/*
 * Drives a list of animated labels as one sequence, either stepped by hand or played through in
 * order once or in a loop. Awake subscribes to each label's idle, outro-start and outro-end
 * events, and those events move CurrentAnimLabelIndex on and hide finished labels. In PlayAll and
 * Loop modes the start of one label's outro schedules the next label after
 * _sequenceTransitionDelay. In Manual mode PlayNext plays the outro of the previous label and the
 * intro of the current one, and reaching idle moves the index on. Pending transitions run as
 * coroutines on this component, so Stop cancels them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MeldeVex.Client.Assets.Scripts.Attributes;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Utilities.CharacterAnimLabel
{
    public class CharacterAnimLabelSequence : MonoBehaviour
    {
        /// <summary>
        /// Mode that OnEnable begins automatically after _autoPlayStartDelay seconds; Manual means
        /// nothing starts by itself.
        /// </summary>
        [SerializeField]
        private SequencePlayType _startingPlayType;

        [SerializeField]
        private float _autoPlayStartDelay;
        
        /// <summary>
        /// Seconds between an outro starting (or PlayNext being called) and the next label being
        /// shown and played.
        /// </summary>
        [SerializeField]
        private float _sequenceTransitionDelay;
                
        [SerializeField]
        private List<CharacterAnimLabel> _animLabels;

        public int SequenceCount
        {
            get { return _animLabels.Count; }
        }

        public int CurrentAnimLabelIndex
        {
            get;
            private set;
        }

        public int PreviousAnimLabelIndex
        {
            // Wraps backwards: with three labels and index 0 this is 2. With an empty list it is
            // -1, so PlayNext checks AllowResetForPlay before using it.
            get { return CurrentAnimLabelIndex == 0 ? _animLabels.Count - 1 : CurrentAnimLabelIndex - 1; }
        }

        public int NextAnimLabelIndex
        {
            // Wraps forwards: with three labels, index 2 gives 0, which is how
            // PlayAllForNextAnimLabel detects the end of one pass.
            get { return CurrentAnimLabelIndex == _animLabels.Count - 1 ? 0 : CurrentAnimLabelIndex + 1; }
        }

        public SequencePlayType CurrentPlayType
        {
            get;
            private set;
        }

        private void Awake()
        {         
            // Hides every label, so nothing shows until a play method activates it.
            ResetSequence();  

            foreach (CharacterAnimLabel animLabel in _animLabels)
            {
                animLabel.IdleStartedHandler += HandleAnimLabelIdleStarted;
                animLabel.OutroAnimStartedHandler += HandleAnimLabelOutroStarted;
                animLabel.OutroAnimCompletedHandler += HandleAnimLabelOutroCompleted;

                // The sequence starts each label itself, so any label set to another start type is
                // forced to Manual.
                if (animLabel.AnimStartType != CharacterAnimLabel.AnimationStartType.Manual)
                {
                    WoFDebug.LogError("CharacterAnimLabelSequence requires every CharacterAnimLabel to have AnimationStartType of Manual. You should not have any reason to change this! Overriding.");
                    animLabel.AnimStartType = CharacterAnimLabel.AnimationStartType.Manual;
                }
            }
        }

        private void OnEnable()
        {
            // Each enable starts from label 0 with all labels hidden, then schedules the
            // configured auto-play.
            ResetSequence();
            StartAutoAnimation();           
        }

        private void StartAutoAnimation()
        {
            if(_startingPlayType == SequencePlayType.Manual)
            {
                return;
            }          
            
            CoEx.WaitAndCallback(this, _autoPlayStartDelay, () => {
                switch(_startingPlayType)
                {
                    case SequencePlayType.PlayAll:
                        PlayAll();
                        break;

                    case SequencePlayType.Loop:
                        Loop();
                        break;
                }
            });
        }

        /// <summary>
        /// Plays the next anim label with its out and in animations
        /// </summary>
        [EditorButton]
        public void PlayNext()
        {
            // Manual mode stops outro starts from advancing the sequence and lets idle events move
            // the index instead. With three labels from index 0: the outro goes to label 2, label
            // 0 is shown and its intro played, and when label 0 reaches idle the index becomes 1,
            // so the next call plays label 0's outro and label 1's intro.
            CurrentPlayType = SequencePlayType.Manual;

            if(!AllowResetForPlay())
            {
                return;
            }                       

            _animLabels[PreviousAnimLabelIndex].PlayOutro();

            CoEx.WaitAndCallback(this, _sequenceTransitionDelay, () => {               
                _animLabels[CurrentAnimLabelIndex].gameObject.Activate();
            
                _animLabels[CurrentAnimLabelIndex].PlayIntro();
            });
        }

        /// <summary>
        /// Plays every animation of every anim label in the sequence automatically
        /// </summary>
        [EditorButton]
        public void PlayAll()
        {
            CurrentPlayType = SequencePlayType.PlayAll;

            OnPlayAll();
        }

        /// <summary>
        /// Loops through anim labels repeatedly
        /// </summary>
        [EditorButton]
        public void Loop()
        {
            CurrentPlayType = SequencePlayType.Loop;

            OnPlayAll();
        }

        /// <summary>
        /// Stops and resets the sequence
        /// </summary>
        [EditorButton]
        public void Stop()
        {
            // Cancels pending auto-play and transition callbacks, since WaitAndCallback runs them
            // on this component.
            StopAllCoroutines();

            foreach (CharacterAnimLabel animLabel in _animLabels)
            {
                animLabel.StopAnimation();
            }

            ResetSequence();
        }

        public void SetText(int index, string text)
        {
            // Accepts indices 0 to Count-1 only; anything else is logged and ignored.
            if(index < 0 || index > _animLabels.Count - 1)
            {
                WoFDebug.LogError("Cannot set anim label. Index " + index + " out of range.");

                return;
            }

            _animLabels[index].Text = text;
        }

        private void OnPlayAll()
        {
            if(!AllowResetForPlay())
            {
                return;
            }                       

            // Restarts at label 0 with all labels hidden, so PlayAll or Loop called mid-sequence
            // begins a fresh pass.
            ResetSequence();

            _animLabels[0].gameObject.Activate();           
            _animLabels[0].PlayAll();
        }

        private bool AllowResetForPlay()
        {
            if(_animLabels.IsNullOrEmpty())
            {
                WoFDebug.LogError("There are no anim labels in the sequence!");

                return false;
            }

            return true;
        }

        private void HandleAnimLabelIdleStarted(object sender, AnimStateUpdateArgs args)
        {
            // Only the current label's idle counts, so idle events from other labels do not skip
            // ahead.
            if(CurrentPlayType == SequencePlayType.Manual && (sender as CharacterAnimLabel == _animLabels[CurrentAnimLabelIndex]))
            {
                CurrentAnimLabelIndex = NextAnimLabelIndex;
            }
        }

        private void HandleAnimLabelOutroStarted(object sender, AnimStateUpdateArgs args)
        {
            // Any label's outro start advances the sequence in PlayAll and Loop modes, so the next
            // label can start while the previous one is still leaving.
            if(CurrentPlayType != SequencePlayType.Manual)
            {                
                PlayAllForNextAnimLabel();                                
            }                       
        }

        /// <summary>
        /// Hides whichever label just finished its outro, in every mode, so the finished label does
        /// not stay shown.
        /// </summary>
        private void HandleAnimLabelOutroCompleted(object sender, AnimStateUpdateArgs args)
        {
            (sender as CharacterAnimLabel).gameObject.Deactivate();
        }

        private void PlayAllForNextAnimLabel()
        {
            CurrentAnimLabelIndex = NextAnimLabelIndex;

            // With three labels, after label 2's outro the index wraps to 0; PlayAll stops here
            // with the index left at 0, while Loop carries on with label 0.
            if(CurrentAnimLabelIndex == 0 && CurrentPlayType != SequencePlayType.Loop)
            {
                return;
            }        

            CoEx.WaitAndCallback(this, _sequenceTransitionDelay, () => {               
                _animLabels[CurrentAnimLabelIndex].gameObject.Activate();
                _animLabels[CurrentAnimLabelIndex].PlayAll();
            });
        }

        private void ResetSequence()
        {
            CurrentAnimLabelIndex = 0;

            foreach (CharacterAnimLabel animLabel in _animLabels)
            {
                animLabel.gameObject.Deactivate();
            }
        }

        public enum SequencePlayType
        {
            Loop,
            PlayAll,
            Manual
        }
    }
}
