/*
 * Shows a bot's turn on screen using preassigned animations and labels. Setters such as
 * WedgeValue, LetterGuess and NumberCorrect fill in text ahead of the matching Show* call. Each
 * Show* method wraps a private Co_ iterator in a SkippableCoroutine started on this component.
 * Where a method takes a show flag, true plays an intro and false plays an outro. PrepareForTurn
 * runs from Init and PlayMoveOutro and deactivates the per-move objects, so each move starts
 * hidden. BeginThinking is meant to come before EndThinking, because EndThinking does nothing
 * unless the thinking animation object is active.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Components.Wheel;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Bots
{
    /// <summary>
    /// On-screen display of a bot's turn. Every Show* method returns a SkippableCoroutine, so
    /// callers can wait for it or skip it.
    /// </summary>
    public class BotTurnView : View
    {
        #region Fields
        /// <summary>
        /// Generic wedge animation, used for every slice type except Bankrupt and LoseATurn, which
        /// have their own animations.
        /// </summary>
        [SerializeField]
        protected UIAnimation _wedgeAnim;
        [SerializeField]
        protected UIAnimation _bankruptAnim;
        [SerializeField]
        protected UIAnimation _loseTurnAnim;
        [SerializeField]
        protected UILabel _letterGuessedLabel;
        [SerializeField]
        protected UIAnimation _letterCorrect;
        [SerializeField]
        protected UIAnimation _letterIncorrect;
        [SerializeField]
        protected UIAnimation _thinkingAnim;
        [SerializeField]
        protected UIAnimation _solveAnim;
        [SerializeField]
        protected UILabel _vowelPrompt;
        [SerializeField]
        protected UISprite _wedgeIcon;
        [SerializeField]
        protected UILabel _wedgeAmount;
        /// <summary>
        /// Indexed by a slice's Color value cast to int, so it needs an entry at every index a
        /// money slice's colour can take.
        /// </summary>
        [SerializeField]
        private ColorDefinitionCollection _wheelSliceColors;
        [SerializeField]
        private UILabel _nameLabel;
        [SerializeField]
        private UISprite _nameTagSprite;
        [SerializeField]
        private UIWidget _avatarParent;
        [SerializeField]
        private TextMeshPro _quantityTextLabel;
        [SerializeField]
        private UILabel _noLetterLabel;
        /// <summary>
        /// Whole-view intro and outro animation, exposed through IntroOutroAnimation and kept apart
        /// from the per-move animations above.
        /// </summary>
        [SerializeField]
        private UIAnimation _uiAnimation;
        [SerializeField]
        private UIButton _button;
        #endregion Fields

        #region Events
        /// <summary>
        /// Raised by OnClick when the button is clicked, with this view as the sender.
        /// </summary>
        internal event EventHandler TappedEvent;
        #endregion Events

        #region Properties
        public UIWidget AvatarParent
        {
            get { return _avatarParent; }
        }

        /// <summary>
        /// Prefixes a dollar sign to the plain integer text, e.g. 2500 displays as "$2500".
        /// </summary>
        internal int WedgeValue { set { _wedgeAmount.text = "$" + value; } }
        internal Letter LetterGuess
        {
            set
            {
                // Both labels are filled in at once, so the "There is no" text is already in place
                // before SetLetterCorrect decides whether to show it.
                _letterGuessedLabel.text = value.ToChar().ToString();
                // The trailing '|' is part of the displayed text.
                _noLetterLabel.text = string.Format("There is no {0}|", value.ToChar());
            }
        }
        /// <summary>
        /// A count of zero or less shows an empty label, not "0".
        /// </summary>
        internal int NumberCorrect { set { _quantityTextLabel.text = value > 0 ? value.ToString() : string.Empty; } }
        internal string PlayerName { set { _nameLabel.text = Formatting.FormatDisplayName(value, 10); } }
        internal string NameTagSpriteName { set { _nameTagSprite.spriteName = value; } }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        /// <summary>
        /// Fixed half-second hold used after the letter result, the vowel prompt and the empty
        /// third, so each stays readable before the caller moves on.
        /// </summary>
        private float EndRenderingDelay
        {
            get { return 0.5f; }
        }

        protected override void OnAwake()
        {
            // The view's depth is set from the shared show depth constants before the click
            // handler is hooked up.
            BaseDepth = Constants.UISettings.BaseDepths.ShowDepths.BotTurnViewDepth;

            _button.RegisterOnClickDelegateIfButtonNotNull(OnClick);
        }

        private void OnClick()
        {
            TappedEvent.InvokeIfNotNull(this);
        }
        #endregion Properties

        #region Internal Methods
        /// <summary>
        /// Setup consists only of hiding the per-move animations, the same as at the start of each
        /// move.
        /// </summary>
        internal void Init()
        {
            PrepareForTurn();
        }

        internal SkippableCoroutine BeginThinking()
        {
            return this.StartSkippableCoroutine(Co_BeginThinking());
        }

        private IEnumerator Co_BeginThinking()
        {
            // The same think time decides whether the animation plays at all and how long the idle
            // loop lasts afterwards.
            var fakeThinkTime = Singleton<ShowService>.Instance.CurrentShow.Show.BotTuning.GetFakeThinkingTimeOrDefault();
            // Think times under 1.5 seconds skip the thinking animation completely.
            if (fakeThinkTime < BotTuningExtensions.MinThinkingTimeForAnimation)
                yield break;

            _thinkingAnim.gameObject.SetActive(true);
            // The intro plays to completion first, then idle loops while the full think time
            // elapses. For example, a 2 second think time waits 2 seconds after the intro ends.
            yield return _thinkingAnim.PlayIntroAsSkippableCoroutine();
            _thinkingAnim.PlayIdle();
            yield return new WaitForSeconds(fakeThinkTime);
        }

        internal SkippableCoroutine EndThinking()
        {
            return this.StartSkippableCoroutine(Co_EndThinking());
        }

        private IEnumerator Co_EndThinking()
        {
            // If thinking never started, for example because the think time was short, there is
            // nothing to play out.
            if (!_thinkingAnim.gameObject.activeInHierarchy)
                yield break;
            yield return _thinkingAnim.PlayOutroAsSkippableCoroutine();
            // Deactivating only after the outro finishes means later EndThinking calls do nothing
            // until BeginThinking activates the animation again.
            _thinkingAnim.gameObject.SetActive(false);
        }

        /// <summary>
        /// Calling with true leaves the solve animation in its idle stage. A later call with false,
        /// or PrepareForTurn, is what plays it out or hides it.
        /// </summary>
        internal SkippableCoroutine ShowSolved(bool show, Action onSolveAnimationStarted = null)
        {
            return this.StartSkippableCoroutine(Co_ShowSolved(show, onSolveAnimationStarted));
        }

        private IEnumerator Co_ShowSolved(bool show, Action onSolveAnimationStarted = null)
        {
            if (show)
            {
                _solveAnim.gameObject.SetActive(true);
                yield return _solveAnim.PlayIntroAsSkippableCoroutine();

                // The callback fires after the intro finishes and before the idle loop.
                onSolveAnimationStarted.SafeCall();

                yield return _solveAnim.PlayIdleAsSkippableCoroutine();
            }
            else
            {
                yield return _solveAnim.PlayOutroAsSkippableCoroutine();
                _solveAnim.gameObject.SetActive(false);
            }
        }

        internal SkippableCoroutine ShowWedge(bool show, Slice slice, Common.Models.Game.Wheel wheel)
        {
            return this.StartSkippableCoroutine(Co_ShowWedge(show, slice, wheel));
        }

        /// <summary>
        /// Because the animation is chosen from the slice type, the hide call needs a slice of the
        /// same type as the show call, or the outro plays on a different animation.
        /// </summary>
        private IEnumerator Co_ShowWedge(bool show, Slice slice, Common.Models.Game.Wheel wheel)
        {
            // Bankrupt and LoseTurn get their own animations, and every other slice type uses the
            // generic wedge animation.
            var wedgeAnim = slice.Type == SliceType.Bankrupt ? _bankruptAnim :
                            slice.Type == SliceType.LoseATurn ? _loseTurnAnim :
                            _wedgeAnim;

            if (show)
            {
                wedgeAnim.gameObject.SetActive(true);
                // map from money wedge's omnipresent default color to given wheel's color
                if (slice.Type == SliceType.Money)
                    _wedgeIcon.color = FindColorForMoneyWedge(wheel, slice.Amount);

                yield return wedgeAnim.PlayIntroAsSkippableCoroutine();
            }
            else
            {
                // The object is deactivated in the outro's completion callback, so it stays
                // visible until the outro finishes.
                yield return wedgeAnim.PlayOutroAsSkippableCoroutine(() => wedgeAnim.gameObject.SetActive(false));
            }
        }

        internal SkippableCoroutine ShowLetter(bool show, bool goodGuess)
        {
            return this.StartSkippableCoroutine(Co_ShowLetter(show, goodGuess));
        }

        private IEnumerator Co_ShowLetter(bool show, bool goodGuess)
        {
            // The letter animation lives on the guessed-letter label's own object, so activating
            // it also makes the label visible.
            var letterAnim = _letterGuessedLabel.GetComponent<UIAnimation>();
            if (show)
            {
                letterAnim.gameObject.SetActive(true);
                // The "There is no" label is held back during the intro, because the guess result
                // has not been shown yet.
                _noLetterLabel.gameObject.SetActive(false);
                yield return letterAnim.PlayIntroAsSkippableCoroutine();

                // The correct or incorrect result is shown only after the letter's intro has
                // played.
                SetLetterCorrect(goodGuess);

                yield return new WaitForSeconds(EndRenderingDelay);
            }
            else
            {
                // This branch plays the outro but leaves the object active. It is deactivated
                // later by PrepareForTurn or by hiding the vowel prompt.
                yield return letterAnim.PlayOutroAsSkippableCoroutine();
            }
        }

        private void SetLetterCorrect(bool correct)
        {
            // The "There is no" label is shown only for a wrong guess.
            _noLetterLabel.gameObject.SetActive(!correct);

            if (correct)
            {
                _letterCorrect.ActivateAndPlayIntro();
                _letterIncorrect.gameObject.Deactivate();
            }
            else
            {
                _letterIncorrect.ActivateAndPlayIntro();
                _letterCorrect.gameObject.Deactivate();
            }
        }

        /// <summary>
        /// Shows nothing. It only waits EndRenderingDelay, which gives a half-second pause in the
        /// turn sequence.
        /// </summary>
        internal SkippableCoroutine ShowEmptyThird()
        {
            return this.StartSkippableCoroutine(Co_ShowEmptyThird());
        }

        private IEnumerator Co_ShowEmptyThird()
        {
            yield return new WaitForSeconds(EndRenderingDelay);
        }

        internal SkippableCoroutine ShowVowelPrompt(bool show)
        {
            return this.StartSkippableCoroutine(Co_ShowVowelPrompt(show));
        }

        private IEnumerator Co_ShowVowelPrompt(bool show)
        {
            var promptAnim = _vowelPrompt.gameObject.GetComponent<UIAnimation>();

            if (show)
            {
                // The prompt object is activated before its intro plays, since the animation runs
                // on that same object.
                _vowelPrompt.gameObject.SetActive(true);
                yield return promptAnim.PlayIntroAsSkippableCoroutine();

                yield return new WaitForSeconds(EndRenderingDelay);
            }
            else
            {
                yield return promptAnim.PlayOutroAsSkippableCoroutine();

                // Hiding the vowel prompt also hides the guessed-letter label.
                _letterGuessedLabel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hides every per-move animation, so each move starts from a blank view.
        /// </summary>
        internal void PrepareForTurn()
        {
            // All three wedge animations are included whichever one played, so the caller does not
            // need to know the slice type to reset the view.
            new GameObject[]
            {
                _wedgeAnim.gameObject,
                _bankruptAnim.gameObject,
                _loseTurnAnim.gameObject,
                _letterGuessedLabel.gameObject,
                _letterCorrect.gameObject,
                _letterIncorrect.gameObject,
                _solveAnim.gameObject,
                _thinkingAnim.gameObject,
                _vowelPrompt.gameObject
            }.Deactivate();
        }

        /// <summary>
        /// Hides every per-move object at once without playing their outros. It then yields for one
        /// frame so callers can still wait on it like the other Show* methods.
        /// </summary>
        internal SkippableCoroutine PlayMoveOutro()
        {
            return this.StartSkippableCoroutine(Co_PlayMoveOutro());
        }

        private IEnumerator Co_PlayMoveOutro()
        {
            PrepareForTurn();
            yield return 0;
        }

        private Color FindColorForMoneyWedge(Common.Models.Game.Wheel currentWheel, int amount)
        {
            // Any money slice with this amount will do, because only its colour is used, and it
            // indexes the colour definitions by the slice's colour value.
            Slice matchingSlice = currentWheel.GetRandomMoneySliceOfAmount(amount, false);
            return _wheelSliceColors.ColorDefinitions[(int)matchingSlice.Color].OuterColor;
        }
        #endregion Internal Methods

        #region Overrides
        /// <summary>
        /// Callers that animate the whole view in or out use this, rather than the per-move
        /// animations.
        /// </summary>
        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get { return _uiAnimation; }
        }
        #endregion Overrides
    }
}
