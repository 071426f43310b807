/*
 * Owns one vowel keyboard controller and turns each show request into a single completion
 * callback. The constructor creates the controller, subscribes to its key and back events and
 * registers it with the view manager, and CleanUp undoes all three. ShowVowelKeyboard stores the
 * callback, applies the spec and makes the view visible. A key press, a back press or Abort then
 * ends the session through one shared path that hides the view and reports why it ended. Only one
 * session may be open at a time, and an assertion checks this.
 */
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;
using System;
using MeldeVex.Common.Enums;

namespace MeldeVex.Client.Assets.Scripts.Components.VowelKeyboard
{
    public class VowelKeyboardManager
    {
        public VowelKeyboardManager()
        {
            ConfigureVowelKeyboardVC();
        }

        private Action<VowelKeyboardResult> CompletionHandler { get; set; }
        private VowelKeyboardViewController VowelKeyboardVC { get; set; }

        private void ConfigureVowelKeyboardVC(bool loadAsync = false)
        {
            // Returns early when a controller already exists, so repeated calls never subscribe
            // the handlers twice.
            if (VowelKeyboardVC != null)
            {
                return;
            }

            VowelKeyboardVC = ViewControllerExtensions.InstantiateUiViewController<VowelKeyboardViewController>(null);
            VowelKeyboardVC.ButtonPressedSuccess += KeyPressedHandler;
            VowelKeyboardVC.BackButtonPressed += BackButtonPressedHandler;
            Singleton<ViewManager>.Instance.AddViewController(VowelKeyboardVC, null, null, loadAsync);
        }

        public void CleanUp()
        {
            if (VowelKeyboardVC == null)
            {
                return;
            }

            VowelKeyboardVC.ButtonPressedSuccess -= KeyPressedHandler;
            VowelKeyboardVC.BackButtonPressed -= BackButtonPressedHandler;
            Singleton<ViewManager>.Instance.RemoveViewController(VowelKeyboardVC);
            VowelKeyboardVC = null;
        }

        public void ShowVowelKeyboard(VowelKeyboardSpec spec, Action<VowelKeyboardResult> onComplete)
        {
            // Trips when a previous session's handler has not been cleared yet. The controller
            // must still exist, so this cannot follow CleanUp.
            WoFDebug.Assert(CompletionHandler == null, "VowelKeyboardManager CompletionHandler is not null!");
            CompletionHandler = onComplete;
            VowelKeyboardVC.UpdateVowelKeyboard(spec);
            VowelKeyboardVC.SetViewIsVisible(true);
        }

        private void FinishVowelKeyboard(VowelKeyboardEndReason endReason, Letter letter = Letter.None)
        {
            // The handler is cleared before it is called, so a handler that opens the keyboard
            // again passes the assert in ShowVowelKeyboard.
            var handler = CompletionHandler;
            CompletionHandler = null;

            VowelKeyboardVC.SetViewIsVisible(false);

            var result = new VowelKeyboardResult(endReason, letter);
            CoEx.SafeCall(handler, result);
        }

        #region [Event Handlers]

        private void BackButtonPressedHandler(object sender, EventArgs e)
        {
            FinishVowelKeyboard(VowelKeyboardEndReason.Cancelled);
        }

        private void KeyPressedHandler(object sender, VowelKeyboardButtonPressedSuccessArgs e)
        {
            FinishVowelKeyboard(VowelKeyboardEndReason.VowelSelected, e.Letter);
        }

        #endregion [Event Handlers]

        #region [Public Methods]

        /// <summary>
        /// Ends the open session from outside with reason Aborted and Letter.None.
        /// </summary>
        public void Abort()
        {
            FinishVowelKeyboard(VowelKeyboardEndReason.Aborted);
        }

        #endregion [Public Methods]
    }
}
