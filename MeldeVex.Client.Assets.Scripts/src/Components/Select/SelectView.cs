/*
 * Presents the select menu's five action buttons (solve, spin, vowel, pass, hint) and turns their
 * clicks into SelectButtonPressed events that carry a SelectOption. Each button has its own
 * UIAnimation object, shown or hidden from the Available flags of a SelectButtonStates, while
 * SetButtonStates applies the Enabled flags to the buttons. A transition lock blocks input: a
 * dispatched press or an outro sets it, quietly turns off every button collider and replaces the
 * stored states with None. It is released when an intro finishes or when SetButtonStates is called
 * for imminent user input. The first intro plays a sync clip before the buttons appear.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Select
{
    public class SelectView : View
    {

        #region Inspector Variables

        [SerializeField]
        private UIAnimation _solveAnim;
        [SerializeField]
        private UIAnimation _spinAnim;
        [SerializeField]
        private UIAnimation _vowelAnim;
        [SerializeField]
        private UIAnimation _passAnim;
        [SerializeField]
        private UIAnimation _hintAnim;
        [SerializeField]
        private UIAnimation _baseAnim;

        [SerializeField]
        private AnimationClip _syncAnimStandard;

        [SerializeField]
        private SelectButton _spinButton;

        [SerializeField]
        private SelectButton _solveButton;

        [SerializeField]
        private SelectButton _vowelButton;

        [SerializeField]
        private SelectButton _passButton;

        [SerializeField]
        private SelectButton _hintButton;

        [SerializeField]
        private GameObject _hintButtonAdd;

        [SerializeField]
        private Transform _buttonContainer;

        [SerializeField]
        private GameObject _noVowelsRemainingIndicator;
        [SerializeField]
        private GameObject _noConsonantsRemainingIndicator;
        [SerializeField]
        private GameObject _noHintUsesRemainingIndicator;

        #endregion Inspector Variables

        #region Properties

        internal event EventHandler<SelectButtonPressedArgs> SelectButtonPressed;

        /// <summary>
        /// Looks up the component again on every access.
        /// </summary>
        private UIAnimation UIAnimation { get { return GetComponent<UIAnimation>(); } }

        public Transform HintButtonTransform
        {
            get { return _hintButton.transform; }
        }


        private SelectButtonStates CurrentButtonStates { get; set; }

        /// <summary>
        /// Is this the first open? Use a boolean to keep track so that
        /// we can have a custom intro animation show.
        /// </summary>
        private bool FirstOpen { get; set; }

        private bool _transitionSemaphore;
        private bool TransitionSemaphore
        {
            get { return _transitionSemaphore; }
            // Setting true quietly turns off all five colliders; setting false changes nothing
            // else, so buttons get input back only through a later SetButtonStates.
            set
            {
                _transitionSemaphore = value;

                // when setting to true, let's just make sure we can't do stuff on this menu
                if (_transitionSemaphore)
                {
                    _solveButton.SetState(false, true);
                    _spinButton.SetState(false, true);
                    _vowelButton.SetState(false, true);
                    _passButton.SetState(false, true);
                    _hintButton.SetState(false, true);
                    // Because the stored states become None, a later ShowState based on
                    // CurrentButtonStates treats every button as unavailable unless
                    // SetButtonStates has run since.
                    CurrentButtonStates = SelectButtonStates.None;
                }
            }
        }

        internal bool ShowOutOfConsonants
        {
            set { _noConsonantsRemainingIndicator.SafeSetActive(value); }
        }

        internal bool ShowOutOfVowels
        {
            set { _noVowelsRemainingIndicator.SafeSetActive(value); }
        }

        internal int HintsRemaining
        {
            // Shows the count as the hint button's label, so 3 becomes "3".
            set { _hintButton.Label = value.ToString(); }
        }

        internal bool HintAddButtonEnable
        {
            set { _hintButtonAdd.SafeSetActive(value); }
        }

        internal bool HintUsesRemaining
        {
            // Inverted: the no-uses indicator becomes active when this is set false.
            set { _noHintUsesRemainingIndicator.SafeSetActive(!value); }
        }

        #endregion Properties

        #region Instance Methods

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }

        protected override void OnAwake()
        {
            BaseDepth = 60;
            // FirstOpen starts false while the tutorial is in its pre-show, so that intro skips
            // the delayed sync clip.
            FirstOpen = !Singleton<TutorialService>.Instance.InPreShow;
            TransitionSemaphore = false;
            _solveButton.RegisterOnClickDelegate(OnSolveButtonClicked);
            _spinButton.RegisterOnClickDelegate(OnSpinButtonClicked);
            _vowelButton.RegisterOnClickDelegate(OnVowelButtonClicked);
            _passButton.RegisterOnClickDelegate(OnPassButtonClicked);
            _hintButton.RegisterOnClickDelegate(OnHintButtonClicked);
            // Only the vowel and hint buttons get handlers for their disabled buttons, so only
            // these two can report a press while disabled.
            _vowelButton.RegisterOnDisabledClickDelegate(OnDisabledVowelButtonClicked);
            _hintButton.RegisterOnDisabledClickDelegate(OnDisabledHintButtonClicked);
            // All five button objects start inactive.
            HideAllButtons();
        }

        internal void HideAllButtons()
        {
            // hide the buttons
            _spinButton.gameObject.SafeDeactivate();
            _solveButton.gameObject.SafeDeactivate();
            _vowelButton.gameObject.SafeDeactivate();
            _passButton.gameObject.SafeDeactivate();
            _hintButton.gameObject.SafeDeactivate();
        }

        #region Event Handler Stubs

        private void OnSolveButtonClicked()
        {
            InputDispatch(SelectOption.Solve);
        }

        private void OnSpinButtonClicked()
        {
            InputDispatch(SelectOption.Spin);
        }

        private void OnVowelButtonClicked()
        {
            InputDispatch(SelectOption.Vowel);
        }

        private void OnPassButtonClicked()
        {
            InputDispatch(SelectOption.Pass);
        }

        private void OnHintButtonClicked()
        {
            // Hint and both disabled-button presses pass false, so they leave input unlocked and
            // the menu stays usable after them.
            InputDispatch(SelectOption.Hint, false);
        }

        private void OnDisabledVowelButtonClicked()
        {
            InputDispatch(SelectOption.VowelDisabled, false);
        }

        private void OnDisabledHintButtonClicked()
        {
            InputDispatch(SelectOption.HintDisabled, false);
        }

        #endregion Event Handler Stubs

        private void InputDispatch(SelectOption selectOption, bool setTransitionSemaphore = true)
        {
            // With no subscribers, nothing happens and the lock stays as it is; otherwise the lock
            // is set before the event is raised, so handlers already see the buttons locked.
            if (SelectButtonPressed != null)
            {
                // only semaphore on actual callout events
                if (setTransitionSemaphore)
                    TransitionSemaphore = true;

                SelectButtonPressed(this, new SelectButtonPressedArgs(selectOption));
            }
        }

        private Action<Action> AnimCallbackWrapper(UIAnimation anim, bool available)
        {
            return callback => EnableAnimObject(anim, available, callback);
        }

        private void EnableAnimObject(UIAnimation anim, bool available, Action callback)
        {
            // if element on & should be off
            if (anim.gameObject.activeSelf && !available)
            {
                anim.PlayOutro(() =>
                    {
                        anim.gameObject.Deactivate();
                        callback();
                    });
            }
            // elements should be on
            else if (available)
            {
                anim.gameObject.Activate();
                anim.PlayIntroAndLoopIdle(callback);
            }
            // nothing happening, don't wait, go straight to callback
            else
            {
                callback();
            }
        }

        public void SetButtonStates(SelectButtonStates states, bool imminentUserInput = false)
        {
            // if we're setting this during user input, we need no semaphores allowed !!
            if (imminentUserInput)
                TransitionSemaphore = false;

            // if the semaphore is active, don't pass through this stuff
            if (TransitionSemaphore)
                return;

            // Only the Enabled flags are applied here; the Available flags take effect at the next
            // ShowState.
            _solveButton.SetState(states.SolveEnabled);
            _spinButton.SetState(states.SpinEnabled);
            _vowelButton.SetState(states.VowelEnabled);
            _passButton.SetState(states.PassEnabled);
            _hintButton.SetState(states.HintEnabled);

            CurrentButtonStates = states;
        }


        /// <summary>
        /// Show or hide the menu from the state for each button
        /// </summary>
        /// <param name="show"></param>
        /// <param name="states"></param>
        /// <param name="onComplete"></param>
        private void ShowState(bool show, SelectButtonStates states, Action onComplete)
        {
            // make the whole menu available
            EnableAnimObject(_baseAnim, show, () => { });
            // make each object available, this actually does the important part of showin'
            CoEx.SingularCallback(() =>
                {
                    // This is the final action given to CoEx.SingularCallback along with the five
                    // per-button actions. The base animation above gets an empty callback, so its
                    // end is not tied to onComplete. Only a show unlocks input; after a hide, the
                    // lock set by the outro stays.
                    if (show)
                    {
                        TransitionSemaphore = false;
                    }
                    onComplete.SafeCall();
                }, AnimCallbackWrapper(_solveAnim, states.SolveAvailable),
                AnimCallbackWrapper(_spinAnim, states.SpinAvailable),
                AnimCallbackWrapper(_vowelAnim, states.VowelAvailable),
                AnimCallbackWrapper(_passAnim, states.PassAvailable),
                AnimCallbackWrapper(_hintAnim, states.HintAvailable));
        }


        internal void PlaySyncAnimation(Action onComplete)
        {
            // Disable the buttons when this begins
            _buttonContainer.gameObject.SafeDeactivate();

            var anim = _syncAnimStandard;
            if (anim == null)
            {
                _buttonContainer.gameObject.SafeActivate();
                onComplete.SafeCall();
                return;
            }

            UIAnimation.PlayAnimation(anim, () =>
                {
                    _buttonContainer.gameObject.SafeActivate();
                    onComplete.SafeCall();
                });
        }


        public override void PlayIntroAnimations(System.Action onComplete)
        {
            // the first time this comes up we want to play the sync animation first
            if (FirstOpen)
            {
                // FirstOpen is cleared before the delayed chain starts, so another intro during
                // the delay takes the standard path. The first intro waits
                // SelectMenuIntroAnimationDelay, plays the sync clip, and then shows the buttons.
                FirstOpen = false;
                CoEx.WaitAndCallback(this, GameConfigurations.SelectMenuIntroAnimationDelay, () => PlaySyncAnimation(() => ShowState(true, CurrentButtonStates, onComplete)));
            }
            else
            {
                // otherwise show the standard menu
                ShowState(true, CurrentButtonStates, onComplete);
            }
        }



        public override void PlayOutroAnimations(Action onComplete)
        {
            // Locking first replaces CurrentButtonStates with None. ShowState(false, ...)
            // therefore plays the outro on every active button object and on the base object, and
            // calls back at once for the inactive ones.
            TransitionSemaphore = true;
            UIAnimation.Stop();
            ShowState(false, CurrentButtonStates, onComplete);
        }

        /// <summary>
        /// Both return the parent object of the button's transform, not the button's own object.
        /// </summary>
        public GameObject SpinButtonGameObject { get { return _spinButton.transform.parent.gameObject; } }
        public GameObject PassButtonGameObject { get { return _passButton.transform.parent.gameObject; } }

        internal void Reset()
        {
            // The next intro plays the delayed sync clip again, even during the tutorial pre-show.
            FirstOpen = true;
        }




        #endregion Instance Methods
    }
}
