using System;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Enums.Round;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using System.Collections;
using UnityEngine;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Components.Audio;

namespace MeldeVex.Client.Assets.Scripts.Components.LetterRevealCombo
{
    /// <summary>
    /// Overlay showing a guessed letter, how many times it appears, the money won and the prize
    /// badge; call InitLetterReveal before playing any animation.
    /// </summary>
    public class LetterRevealComboView : View
    {
        
		// Members
		#region Members
        
        // Letter label
        [SerializeField]
        UILabel _letterLabel;
        
        // Quantity label
        [SerializeField]
        UILabel _quantityLabel;
        
        // Money label
        [SerializeField]
        UILabel _moneyLabel;
        
        // Description Label
        [SerializeField]
        UILabel _descriptionLabel;
        
        // Correctness icon
        [SerializeField]
        UISprite _correctnessIcon;

        // Common prize icon
        [SerializeField]
        GameObject _commonPrizeIcon;

        // Buff prize icon
        [SerializeField]
        GameObject _buffPrizeIcon;
        
        // Ui animation
        [SerializeField]
        private UIAnimation _uiAnimation;
        
        // Letter label animation
        [SerializeField]
        private UIAnimation _letterLabelAnimation;
        
        // Quantity label animation
        [SerializeField]
        private UIAnimation _quantityLabelAnimation;
        
        // Money label animation
        [SerializeField]
        private UIAnimation _moneyLabelAnimation;
        
        // Money Amount
        private int _moneyAmount;
        
        // Quantity label
        [SerializeField]
        UILabel _quantityNumber;
        
        // Correctness icon
        [SerializeField]
        GameObject _correctLetter;
        
        // Incorrect icon
        [SerializeField]
        GameObject _incorrectLetter;
        
        // Delay after reveal
        [SerializeField]
        float _delayAfterReveal = .5f;
        #endregion

		// Events
		#region Events
		// Incorrect letter revealed
        internal event EventHandler IncorrectLetterRevealed;
        #endregion

		// Properties
		#region Properties
		
		// Currency symbol type
		CurrencySymbolType CurrencySymbolType
		{
			get;
			set;
		}
        
        // Money Amount
        int MoneyAmount
        {
            get { return this._moneyAmount; }
            set { 
                this._moneyAmount = value;
                string currencySymbol = this.CurrencySymbolType.GetStringForCurrencySymbol();
                // Symbol and amount are joined with no separator, so a dollar symbol and 500 show
                // as "$500"; CurrencySymbolType must be set before this setter runs.
                this._moneyLabel.text = string.Format("{0}{1}", currencySymbol, value);
            }
        }

        // Is vowel
		bool IsVowel
		{
			get;
			set;
		}

		// Is Correct
		bool IsCorrect
		{
			get;
			set;
		}

		// Hardware Back Button Response
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            // The hardware back button does nothing while the reveal is shown.
            get { return HardwareBackButtonSupport.Ignore; }
        }
        #endregion

		// Methods
		#region LifeCycle
        // On awake
        protected override void OnAwake()
        {
            // Draw depth of 90 keeps the overlay above lower views.
            this.BaseDepth = UISettings.BaseDepths.ShowDepths.LetterRevealComboDepth;
        }
        #endregion

		// Methods
		#region Methods

		// Init letter reveal
		public void InitLetterReveal(char letter, int numLetters, int moneyValue, RoundPrizeType prizeType, CurrencySymbolType currencySymbol)
		{
            // The letter is compared as a vowel to choose the description text and to skip the
            // money animation.
            this.IsVowel = ((Letter)letter).IsVowel();
			this.IsCorrect = (numLetters > 0);

			// Set relevant labels
			SetLetterLabel(letter);
			SetQuantityLabel(letter, numLetters);
            // The currency type is assigned first because the MoneyAmount setter reads it when
            // formatting the label.
            this.CurrencySymbolType = currencySymbol;
            this.MoneyAmount = moneyValue;
            
			// Set correctness icon
			SetCorrectnessIcon(IsCorrect);
			
			// Set correct/badge letter
            SetCorrectnessGlow(numLetters);

            // Set prize icon
            _commonPrizeIcon.SetActive(prizeType == RoundPrizeType.Common);
            // Both prize icons stay hidden for any prize type other than Common or Buff.
            _buffPrizeIcon.SetActive(prizeType == RoundPrizeType.Buff);

            // Set icon & money label & money
            this.SetDescriptionLabel(IsVowel);
			
			// Hide animations
			new MonoBehaviour[] {_letterLabelAnimation, _quantityLabelAnimation, _moneyLabelAnimation}.Deactivate();
		}

        // Set letter label
        void SetLetterLabel(char letter)
		{
			// Set letter label
            _letterLabel.text = letter.ToString().ToUpper();
		}
		
        // Set quantity label
        void SetQuantityLabel(char letter, int numLetters)
		{
			// An empty number label with a sentence replaces the count when the letter is absent,
			// for example "There is no Q...".
			if (numLetters == 0)
			{
			    _quantityNumber.text = null;
			    _quantityLabel.text = string.Format("There is no {0}...", letter);
			}
			else
			{
				// Set quantity label
                _quantityNumber.text = string.Format("{0}", numLetters);
                _quantityLabel.text = "Good job!";
            }
        }
        
        // Set correctness icon
        void SetCorrectnessIcon(bool correct)
        {
            // Sprite names must match entries in the atlas used by this icon.
            _correctnessIcon.spriteName = (correct ? "badge_correct" : "badge_wrong");
        }
        
        // Set correctness glow
        void SetCorrectnessGlow(int numLetters)
        {
            bool incorrect = (numLetters == 0);
            _incorrectLetter.SafeSetActive(incorrect);
            _correctLetter.SafeSetActive(!incorrect);
        }
        
        // Set description label
        void SetDescriptionLabel(bool isVowel)
        {
            _descriptionLabel.text = (isVowel ? "Vowel\nGuessed" : "Letter\nGuessed");
        }

        #region Animations
        // Play letter reveal
        public SkippableCoroutine PlayLetterReveal(Action onComplete = null)
        {
            // Runs on this view, so deactivating the view stops the reveal.
            return this.StartSkippableCoroutine(this.Co_PlayLetterReveal(onComplete));
        }

        // Co Play letter reveal
        public IEnumerator Co_PlayLetterReveal(Action onComplete = null)
        {
            // Delay after reveal to make it more tuned with the timeline/pattern timing
            yield return new WaitForSeconds(this._delayAfterReveal);
            
            // Raised before the labels animate so the wrong-letter sound lines up with the reveal.
            if (!this.IsCorrect)
            {
                this.IncorrectLetterRevealed.InvokeIfNotNull(this);
            }
            
            // Parallel animation play
            yield return this.StartParallelSkippableCoroutines(
                this._letterLabelAnimation.ActivateAndPlayIntroAsSkippableCoroutine(),
                this._quantityLabelAnimation.ActivateAndPlayIntroAsSkippableCoroutine()
            );
            
            // Wrong guesses hold the overlay for both configured delays; correct guesses only wait
            // _delayAfterReveal.
            if (!this.IsCorrect)
            {
                yield return new WaitForSeconds(GameConfigurations.LetterRevealNoLettersRevealedDelay);
                yield return new WaitForSeconds(GameConfigurations.LetterRevealTransitionToCompleteDelay);
            }
            else
            {
                yield return new WaitForSeconds(this._delayAfterReveal);
            }
            
            CoEx.SafeCall(onComplete);
        }

        // Reveal final letter level in letter combo
        public SkippableCoroutine RevealFinalLetterInCombo(Action onLettersVisible = null, Action onTransitionComplete = null)
        {
            return this.StartSkippableCoroutine(this.Co_RevealFinalLetterInCombo(onLettersVisible, onTransitionComplete));
        }

        // Reveal final letter level in letter combo
        IEnumerator Co_RevealFinalLetterInCombo(Action onLettersVisible = null, Action onTransitionComplete = null)
        {
            // Delay after reveal to make it more tuned with the timeline/pattern timing
            yield return new WaitForSeconds(this._delayAfterReveal);
            
            // Play money animation only if a consonant was guessed correctly for money
            if (!this.IsVowel && this.IsCorrect && this.MoneyAmount != 0)
            {
                // The letter animates out while the money animates in, and both must finish before
                // onLettersVisible is called.
                yield return this.PlayMoneyAnimation();
            }
            
            CoEx.SafeCall(onLettersVisible);
            // onTransitionComplete always fires this delay after onLettersVisible, even when no
            // money animation played.
            yield return new WaitForSeconds(GameConfigurations.LetterRevealTransitionToCompleteDelay);
            CoEx.SafeCall(onTransitionComplete);
        }

        // Play money animation
        IEnumerator PlayMoneyAnimation()
        {
            // Parallel animation play
            return this.StartParallelSkippableCoroutines(
                this._letterLabelAnimation.PlayOutroAndDeactivateAsSkippableCoroutine(),
                this._moneyLabelAnimation.ActivateAndPlayIntroAsSkippableCoroutine()
            );
        }
        #endregion
        #endregion

		// Interface redirection
		#region Interfaces
		#region IIntroOutro Members
		public override ISkippableIntroOutro IntroOutroAnimation
		{
			get { return this._uiAnimation; }
		}
		#endregion
		#endregion
    }
}
