/*
 * Sits between a KeyboardView and the game, applying a KeyboardModel's spec to the view and
 * re-raising the view's press, hold, pass, magnify and hint events as this controller's own
 * events. View-event subscriptions last from ViewDidBecomeVisible to ViewWillBecomeInvisible,
 * while domain-event registration lasts from ViewDidAppear to ViewWillDisappear. KeysEnabled is
 * cleared when the application loses focus and set again on either gained-focus event, and it
 * gates forwarded key presses. An input-blocker child, created in Init, is switched on at the
 * start of each show or hide transition and off at its end.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using TorneVik.Common;
using TorneVik.Client.Services;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Components.PatSays;
using MeldeVex.Client.Assets.Scripts.Components.Transitions;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Managers;

namespace MeldeVex.Client.Assets.Scripts.Components.Keyboard
{
    public class KeyboardViewController : ViewController,
        IDomainEventHandler,
        IDomainEventHandler<Managers.ApplicationGainedFocusEvent>,
        IDomainEventHandler<Managers.ApplicationFastGainedFocusEvent>,
        IDomainEventHandler<Services.Inventory.InventoryItemUpdatedEvent>,
        IDomainEventHandler<Managers.ApplicationLostFocusEvent>
    {
        //
        // External Events
        //

        public event EventHandler<KeyboardButtonPressedArgs> ButtonWasPressed;
        /// <summary>
        /// Raised only when the held key is '/'; holds on any other key are dropped.
        /// </summary>
        public event EventHandler ClearButtonHeld;
        public event EventHandler SolveAttemptPassed;
        public event EventHandler<KeyboardButtonMagnifyEventArgs> ButtonMagnified;
        public event EventHandler PlayerHintRequested;
        //
        // Properties
        //

        private bool KeysEnabled { get; set; }
        /// <summary>
        /// Follows the spec's ShowHintButton; while false, pressing the disabled hint button does
        /// nothing.
        /// </summary>
        private bool PurchaseLetterEnabled { get; set; }
        /// <summary>
        /// Message for the out-of-hints popup, replaced on every UpdateKeyboard call.
        /// </summary>
        private string OutOfHintsText { get; set; }

        /// <summary>
        /// Popup currently open, if any. Its completion callback clears this, and
        /// ViewWillBecomeInvisible removes it if it is still set.
        /// </summary>
        private PatSaysViewController _patSaysVC;

        /// <summary>
        /// Created in Init, so the lifecycle methods below act on it only after Init has run.
        /// </summary>
        private InputBlockerViewController InputBlockerVC { get; set; }

        protected override bool LookForOrphanViewInScene
        {
            get { return true; }
        }

        //
        // Protected API
        //

        protected override void ViewWillAppear()
        {
            // The handler is unregistered while the view is not appeared, so inventory updates
            // made in that time arrive only through this refresh.
            RefreshHintCount();

            // Switched on for the appear transition and switched off again in ViewDidAppear.
            InputBlockerVC.SafeSetActive(true);
        }

        protected override void ViewDidAppear()
        {                
            DomainEvents.RegisterDomainEventHandler(this);
            
            InputBlockerVC.SafeSetActive(false);
        }

        protected override void ViewDidBecomeVisible()
        {
            var keyboardView = GetView<KeyboardView>();

            // Each subscription here has a matching removal in ViewWillBecomeInvisible. A handler
            // added here without that removal would be subscribed twice the next time the view is
            // shown.
            keyboardView.ButtonPressed     += ButtonPressedHandler;
            keyboardView.ButtonHeld        += ButtonHeldHandler;
            keyboardView.PassConfirmed     += PassConfirmedHandler;
            keyboardView.ButtonMagnified   += ButtonMagnifyHandler;
            keyboardView.HintButtonPressed += HintButtonPressedHandler;
            keyboardView.DisabledHintButtonPressed += DisabledHintButtonPressedHandler;
        }

        protected override void ViewWillBecomeInvisible()
        {
            var keyboardView = GetView<KeyboardView>();

            keyboardView.ButtonPressed     -= ButtonPressedHandler;
            keyboardView.ButtonHeld        -= ButtonHeldHandler;
            keyboardView.PassConfirmed     -= PassConfirmedHandler;
            keyboardView.ButtonMagnified   -= ButtonMagnifyHandler;
            keyboardView.HintButtonPressed -= HintButtonPressedHandler;
            keyboardView.DisabledHintButtonPressed -= DisabledHintButtonPressedHandler;

            keyboardView.ResetButtonsMagnify();

            // Closes an out-of-hints popup that is still open, so that it does not stay on screen
            // after the keyboard is hidden.
            if(_patSaysVC != null)
            {
                Singleton<ViewManager>.Instance.RemoveViewController(_patSaysVC);
                _patSaysVC = null;
            }

            // Switched on for the hide transition and switched off in ViewDidBecomeInvisible.
            InputBlockerVC.SafeSetActive(true);
        }

        protected override void ViewDidBecomeInvisible()
        {
            InputBlockerVC.SafeSetActive(false);
        }

        protected override void ViewWillDisappear()
        {
            DomainEvents.UnregisterDomainEventHandler(this);

            InputBlockerVC.SafeSetActive(true);
        }

        //
        // Internal API
        //

        internal void EnableLetters(List<char> letters, bool enable)
        {
            var keyboardView = GetView<KeyboardView>();
            
            keyboardView.EnableLetters(letters, enable);
        }

        /// <summary>
        /// Showing first clears PassConfirmationState, so the keyboard reappears without a pending
        /// pass confirmation. Both branches pass completionHandler on to SetViewIsVisible.
        /// </summary>
        internal void ShowKeyboard(bool show, Action completionHandler = null)
        {
            if(show)
            {
                var keyboardView = GetView<KeyboardView>();
                keyboardView.PassConfirmationState = false;

                SetViewIsVisible(true, true, completionHandler);
            }
            else
            {
                SetViewIsVisible(false, true, completionHandler);
            }
        }

        internal void Init()
        {
            var keyboardView = GetView<KeyboardView>();
            keyboardView.Init();

            // Both flags start true; the focus events and UpdateKeyboard change them later.
            KeysEnabled = true;
            PurchaseLetterEnabled = true;

            InputBlockerVC = this.InstantiateChildUiViewController<InputBlockerViewController>();
            InputBlockerVC.SafeSetActive(false);
        }
        
        internal void UpdateKeyboard(KeyboardModel model)
        {
            var keyboardView = GetView<KeyboardView>();

            // The view is rebuilt from the model only when it reports NeedsLayout. The spec flags
            // below are applied on every call.
            if (keyboardView.NeedsLayout)
            {
                keyboardView.UpdateKeyboard(model);
            }

            keyboardView.ShowSpecialRow           = model.Spec.ShowSpecialRow;
            keyboardView.ShowNumeric              = model.Spec.ShowNumeric;
            keyboardView.ShowSubmit               = model.Spec.ShowSubmit;
            keyboardView.EnableSubmit             = model.Spec.EnableSubmit;
            keyboardView.EnableDelete             = model.Spec.EnableDelete;
            keyboardView.ShowSolve                = model.Spec.ShowSolve;
            keyboardView.ShowPass                 = model.Spec.ShowPass;
            keyboardView.ShowHintRow              = model.Spec.ShowHintRow;
            keyboardView.ShowHintButton           = model.Spec.ShowHintButton;
            keyboardView.HintButtonAvailable      = model.Spec.HintLetterButtonAvailable;
            keyboardView.ShowEndShowButton        = model.Spec.ShowEndShowButton;
            keyboardView.Depth                    = model.Spec.PanelDepth;
            keyboardView.ButtonCooldown           = model.Spec.ButtonCooldown;
            keyboardView.PassConfirmationText     = model.Spec.PassConfirmationText;

            keyboardView.EnableTutorialHighlight(model.Spec.KeyHighlight);

            // Disabled letters are applied before enabled ones, so a letter that appears in both
            // lists ends up enabled.
            keyboardView.EnableLetters(model.DisabledLetters, false);
            keyboardView.EnableLetters(model.EnabledLetters, true);

            PurchaseLetterEnabled = model.Spec.ShowHintButton;
            OutOfHintsText = model.Spec.OutOfHintsText;

            // IsSolving is set at the end of the frame, after every other setting in this call.
            // The lambda keeps keyboardView and model until then.
            GameManager.Instance.DeferToEndOfFrame(() => 
            { 
                keyboardView.IsSolving = model.Spec.IsSolving; 
            });
        }

        internal GameObject GetButtonObject(char letter)
        {
            var keyboardView = GetView<KeyboardView>();
            
            return keyboardView.GetButtonObject(letter);
        }

        internal GameObject GetSolveButtonObject()
        {
            var keyboardView = GetView<KeyboardView>();
            
            return keyboardView.GetSolveButtonObject();
        }

        internal void SetButtonCooldown(float buttonCooldown)
        {
            var keyboardView = GetView<KeyboardView>();
            
            keyboardView.ButtonCooldown = buttonCooldown;
        }

        private void RefreshHintCount()
        {
            var keyboardView = GetView<KeyboardView>();
            // Returns without doing anything when no KeyboardView is available, so calls from
            // domain events are harmless in that case.
            if (keyboardView != null)
            {
                keyboardView.HintsAvailable = Components.Hints.HintsHelper.HintsQuantity;
            }
        }

        private void ButtonPressedHandler(object sender, KeyboardButtonPressedArgs args)
        {
            // The press is forwarded only after the tutorial prompt has been hidden. KeysEnabled
            // is read inside the callback, so a focus loss before then still drops the press. The
            // new args keep the letter and pass false as the second argument.
            Singleton<Services.Tutorial.TutorialService>.Instance.HidePrompt(() =>
            { 
                if(KeysEnabled)
                    ButtonWasPressed.InvokeIfNotNull(this, new KeyboardButtonPressedArgs(args.Letter, false));
            });
        }

        private void ButtonHeldHandler(object sender, KeyboardButtonPressedArgs args)
        {
            if(args.Letter == '/')
                ClearButtonHeld.InvokeIfNotNull(this);
        }

        private void PassConfirmedHandler(object sender, EventArgs args)
        {
            SolveAttemptPassed.InvokeIfNotNull(this);
        }

        private void ButtonMagnifyHandler(object sender, KeyboardButtonMagnifyEventArgs args)
        {
            ButtonMagnified.InvokeIfNotNull(this, args);
        }

        private void HintButtonPressedHandler(object sender, EventArgs args)
        {
            PlayerHintRequested.InvokeIfNotNull(this);
        }

        private void DisabledHintButtonPressedHandler(object sender, EventArgs args)
        {
            // The popup is shown only when the spec showed the hint button (see UpdateKeyboard).
            if(!PurchaseLetterEnabled) return;

            //
            // No more tokens, they can buy more in the inventory screen
            //
            
            _patSaysVC = PatSaysViewController.ShowPatSays(
                PatAssetHelper.PatSpriteType.Shrug,
                OutOfHintsText,
                () =>
                {
                    // Clearing the reference on close stops ViewWillBecomeInvisible from removing
                    // a popup that has already closed.
                    _patSaysVC = null;
                });
        }

        public void Handle(Services.Inventory.InventoryItemUpdatedEvent evt)
        {
            // Only updates whose commodity key is "Hints" change the count shown on the keyboard.
            if (evt.CommodityKey == "Hints")
            {
                RefreshHintCount();
            }
        }

        public void Handle (Managers.ApplicationLostFocusEvent evt)
        {
            // Presses that arrive while the application is unfocused are dropped in
            // ButtonPressedHandler.
            KeysEnabled = false;
        }
        
        public void Handle (Managers.ApplicationGainedFocusEvent evt)
        {
            KeysEnabled = true;            
        }

        public void Handle (Managers.ApplicationFastGainedFocusEvent evt)
        {
            KeysEnabled = true;
        }

        public void DisableKeyInput ()
        {

        }
    }
}
