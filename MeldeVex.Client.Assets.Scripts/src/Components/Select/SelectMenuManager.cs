/*
 * Drives one select menu controller. It creates the controller on first use, pushes button states
 * and indicator flags into it, shows it, and routes its button-press event to a single waiting
 * callback. The callback is stored when the menu is shown and is called with the pressed result.
 * Abort instead sends Aborted and then clears the callback.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using UnityEngine;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Select
{
    public class SelectMenuManager
    {

        #region Public Properties

        public Transform HintButtonTransform { get { return SelectVC.HintButtonTransform; } }

        #endregion Public Properties

        #region Private Properties

        private SelectViewController SelectVC { get; set; }

        #endregion Private Properties

        #region Public Variables

        public void Cleanup(Action onComplete = null)
        {
            // With a controller, it is hidden and the ViewManager is asked to remove it, which
            // receives onComplete; with none, onComplete is called directly.
            if (SelectVC != null)
            {
                SelectVC.SetViewIsVisible(false, false);
                Singleton<ViewManager>.Instance.RemoveViewController(SelectVC, onComplete);
            }
            else
                onComplete.SafeCall();
        }

        #endregion Public Variables

        #region Private Methods

        private void ConfigureSelectVC(bool loadAsync = false)
        {
            // The controller is created and registered only once and reused afterwards, so the
            // press handler is subscribed a single time; loadAsync is passed only to that first
            // AddViewController.
            if (SelectVC == null)
            {
                SelectVC = ViewControllerExtensions.InstantiateUiViewController<SelectViewController>(null, false);
                Singleton<ViewManager>.Instance.AddViewController(SelectVC, loadAsync: loadAsync);
                SelectVC.SelectMenuButtonPressed += SelectMenuButtonPressedHandler;
            }
        }

        private void SelectMenuButtonPressedHandler(object sender, SelectMenuButtonPressedArgs e)
        {
            FinishSelectMenu(e);
        }

        private void FinishSelectMenu(SelectMenuButtonPressedArgs args)
        {
            SelectMenuButtonPressed.SafeCall(args);
        }

        #endregion Private Methods

        #region Public Variables

        private System.Action<SelectMenuButtonPressedArgs> SelectMenuButtonPressed;

        public void ShowSelectMenu(SelectButtonStates buttonStates, bool showOutOfConsonants, bool showOutOfVowels, bool canAffordVowel, bool areHintUsesLeft,
            bool areHintUsesLeftInRound, Action<SelectMenuButtonPressedArgs> onComplete,
            Action onIntroComplete = null)
        {
            WoFDebug.Assert(SelectMenuButtonPressed == null, "Already waiting for a select menu callback!!");
            // A callback that is still pending triggers the assert and the error log, and its
            // caller is sent Aborted before the new callback replaces it.
            if (SelectMenuButtonPressed != null)
            {
                WoFDebug.LogError("calling abort on the old callbacks!");
                Abort();
            }

            ConfigureSelectVC();
            SelectVC.ButtonStates = buttonStates;
            SelectVC.ShowOutOfConsonants = showOutOfConsonants;
            SelectVC.ShowOutOfVowels = showOutOfVowels;
            SelectVC.HintUsesRemaining = areHintUsesLeft;
            SelectVC.HintUsesRemainingInRound = areHintUsesLeftInRound;

            SelectMenuButtonPressed = onComplete;
            SelectVC.IsEnoughMoneyForVowel = canAffordVowel;
            SelectVC.SetViewIsVisible(true, true);

            // onIntroComplete runs after a fixed wait of 1 on the shared CoEx instance, not when
            // the intro animation itself ends.
            CoEx.WaitAndCallback(CoEx.Instance, 1, () => onIntroComplete.SafeCall());
        }

        public void Abort(Action onComplete = null)
        {
            // If we are aborting let the caller know we were cancelled
            FinishSelectMenu(new SelectMenuButtonPressedArgs (SelectOption.Aborted ));
            // The pending callback is called with Aborted before HideMenu clears it; in the
            // reverse order the caller would never be told.
            HideMenu(onComplete);
        }

        private void HideMenu(Action onComplete = null)
        {
            // Clears the out-of-consonants indicator and the stored callback, then hides the
            // controller and passes onComplete to it.
            SelectVC.ShowOutOfConsonants = false;
            SelectMenuButtonPressed = null;
            SelectVC.SetViewIsVisible(false, true, onComplete);
        }

        #endregion Public Variables
    }
}
