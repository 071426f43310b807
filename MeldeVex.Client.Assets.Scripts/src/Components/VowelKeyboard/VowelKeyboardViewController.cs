/*
 * Connects the vowel keyboard view to its owner. While the view is visible, the controller listens
 * to the view's letter and back events. A letter press waits for the tutorial prompt to be hidden,
 * then disables that letter and raises ButtonPressedSuccess. A back press is forwarded as
 * BackButtonPressed. UpdateVowelKeyboard applies a spec in one pass, and each setter does nothing
 * when no view is found.
 */
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Controls.Generic;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using TorneVik.Common;
using MeldeVex.Common.Enums;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.VowelKeyboard
{
    /// <summary>
    /// Event data carrying the vowel that was pressed and accepted.
    /// </summary>
    public class VowelKeyboardButtonPressedSuccessArgs : EventArgs
    {
        public VowelKeyboardButtonPressedSuccessArgs(Letter letter)
        {
            Letter = letter;
        }

        public Letter Letter { get; private set; }
    }

    public class VowelKeyboardViewController : ViewController
    {
        public event EventHandler<VowelKeyboardButtonPressedSuccessArgs> ButtonPressedSuccess;
        public event EventHandler BackButtonPressed;

        protected override bool LookForOrphanViewInScene
        {
            get { return true; }
        }

        /// <summary>
        /// Subscriptions last only while the view is visible. The matching removals in
        /// ViewWillBecomeInvisible stop presses from reaching the owner once the view is hidden,
        /// for example after the manager hides it at the end of a session.
        /// </summary>
        protected override void ViewDidBecomeVisible()
        {
            this.GetView<VowelKeyboardView>().ButtonPressed += ButtonPressedHandler;
            this.GetView<VowelKeyboardView>().BackButtonPressed += BackButtonPressedHandler;
        }

        protected override void ViewWillBecomeInvisible()
        {
            this.GetView<VowelKeyboardView>().ButtonPressed -= ButtonPressedHandler;
            this.GetView<VowelKeyboardView>().BackButtonPressed -= BackButtonPressedHandler;
        }

        private void ButtonPressedHandler(object sender, GenericButtonPressedArgs<Letter> e)
        {
            // The letter is acted on only inside HidePrompt's callback, after the tutorial prompt
            // has been dealt with.
            Singleton<TutorialService>.Instance.HidePrompt(() =>
            {
                ButtonPressed(e.ButtonData);
            });
        }

        private void BackButtonPressedHandler(object sender, EventArgs args)
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        /// <summary>
        /// Public, so a letter can be chosen from code as well as by a tap. The letter is disabled
        /// before the event fires, so it cannot be pressed again in the same session. The next
        /// UpdateVowelKeyboard re-enables it unless the spec lists it.
        /// </summary>
        public void ButtonPressed(Letter vowel)
        {
            this.GetView<VowelKeyboardView>().DisableButton(vowel);
            ButtonPressedSuccess.InvokeIfNotNull(this, new VowelKeyboardButtonPressedSuccessArgs(vowel));
        }

        public void UpdateVowelKeyboard(VowelKeyboardSpec spec)
        {
            // SetDisabledLetters enables every button before disabling the listed ones, which also
            // clears letters disabled by presses in an earlier session.
            SetDisabledLetters(spec.DisabledLetters);
            SetBackButtonActive(spec.BackButtonEnabled);
            SetCostLabelsActive(spec.CostLabelsActive);
            SetCostLabelValues(spec.Cost, spec.CurrencySymbol);
        }

        public void SetEnabledLetters(List<Letter> letters)
        {
            VowelKeyboardView view = GetView<VowelKeyboardView>();
            // Each setter looks up the view and skips the call when it is null.
            if (view != null)
            {
                view.SetEnabledLetters(letters);
            }
        }

        public void SetDisabledLetters(List<Letter> letters)
        {
            VowelKeyboardView view = GetView<VowelKeyboardView>();
            if (view != null)
            {
                view.SetDisabledLetters(letters);
            }
        }

        public void SetBackButtonActive(bool show)
        {
            VowelKeyboardView view = GetView<VowelKeyboardView>();
            if (view != null)
            {
                view.SetBackButtonActive(show);
            }
        }

        public void SetCostLabelsActive(bool show)
        {
            VowelKeyboardView view = GetView<VowelKeyboardView>();
            if (view != null)
            {
                view.SetCostLabelActive(show);
            }
        }

        private void SetCostLabelValues(int cost, CurrencySymbolType symbolType)
        {
            VowelKeyboardView view = GetView<VowelKeyboardView>();
            if (view != null)
            {
                view.SetCostValue(cost, symbolType);
            }
        }
    }
}
