/*
 * Drives LetterRevealComboView. ShowForLetterReveal fills the view, waits for it to become visible
 * and then waits for the letter-reveal animation before calling back.
 * RevealFinalLetterInLetterCombo passes straight through to the view's final step. While the view
 * is shown, the controller listens for the view's IncorrectLetterRevealed event and plays an
 * incorrect-letter sound.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Enums.Round;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Utilities;
using System.Collections;
using UnityEngine;
using MeldeVex.Common.Enums;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Configuration;

namespace MeldeVex.Client.Assets.Scripts.Components.LetterRevealCombo
{
    public class LetterRevealComboViewController : ViewController
    {
        #region Methods

        // On view will appear
        protected override void ViewWillAppear()
        {
            // Paired with the unsubscribe in ViewDidDisappear, so each appearance adds the handler
            // once.
            this.GetView<LetterRevealComboView>().IncorrectLetterRevealed += this.IncorrectLetterRevealedHandler;
        }
        
        // On view did disappear
        protected override void ViewDidDisappear()
        {
            this.GetView<LetterRevealComboView>().IncorrectLetterRevealed -= this.IncorrectLetterRevealedHandler;
        }
        
        // Show for letter reveal
        public SkippableCoroutine ShowForLetterReveal(Letter letter, int count, int moneyValue, RoundPrizeType prizeType, CurrencySymbolType currencySymbol, Action onComplete = null)
        {
            return this.StartSkippableCoroutine(this.Co_ShowForLetterReveal(letter, count, moneyValue, prizeType, currencySymbol, onComplete));
        }
        
        // Co_ Show for letter reveal
        public IEnumerator Co_ShowForLetterReveal(Letter letter, int count, 
                                                int moneyValue, RoundPrizeType prizeType, 
                                                CurrencySymbolType currencySymbol, Action onComplete)
        {
            LetterRevealComboView letterRevealComboView = this.GetView<LetterRevealComboView>();
            // The view takes a char, so the Letter is cast here.
            letterRevealComboView.InitLetterReveal((char)letter, count, moneyValue, prizeType, currencySymbol);
            
            // The reveal animation waits for the SetViewIsVisible(true, true) callback.
            yield return this.YieldForCallback<bool, bool>(this.SetViewIsVisible, true, true);

            // onComplete fires only after PlayLetterReveal finishes.
            yield return letterRevealComboView.PlayLetterReveal();
            
            CoEx.SafeCall(onComplete);
        }
        
        // Reveal final letter level in letter combo
        public SkippableCoroutine RevealFinalLetterInLetterCombo(Action onComplete = null)
        {
            // null is passed for onLettersVisible. The caller's onComplete therefore arrives only
            // after the view's transition-to-complete delay.
            return this.GetView<LetterRevealComboView>().RevealFinalLetterInCombo(null, onComplete);
        }
        
        // Incorrect letter revealed - used during timeout specifically
        void IncorrectLetterRevealedHandler(object sender, EventArgs args)
        {
            // The view raises this after its reveal delay whenever the guess was incorrect.
            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.LetterIncorrect, false, 1f, null, null);
        }
        #endregion
    }
}
