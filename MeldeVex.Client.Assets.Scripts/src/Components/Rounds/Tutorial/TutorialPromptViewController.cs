/*
 * Drives a TutorialPromptView through its lifecycle. Init applies a model to the view, wires its
 * input mode, optionally adds a mask child and places the pat. While the prompt shows, Target is
 * moved under this controller's panel and its widget and panel depths are raised. Both are undone
 * after the view disappears. Taps and next-button clicks both run TapAction, but only while
 * AllowInput is true. Event subscriptions are added once the view has appeared and removed in
 * ViewWillDisappear.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds.Tutorial
{
    internal class TutorialPromptViewController : ViewController
    {
        /// <summary>
        /// Set by SetInputMode or EnableTapToClose; the last assignment wins.
        /// </summary>
        private Action TapAction { get; set; }
        internal Action PromptWillDisappear { get; set; }
        internal string PromptSpecPrefabName { get; set; }
        /// <summary>
        /// Defaults to false, so taps are ignored until a caller enables input.
        /// </summary>
        internal bool AllowInput { get; set; }
        internal Transform Target { get; set; }
        private Transform PreviousTargetParent { get; set; }
        internal Action OnTargetParentChanged { get; set; }

        public void Init(TutorialPromptModel promptSpec, Action viewDismissed, params string[] customTextArgs)
        {
            TutorialPromptView view = GetView<TutorialPromptView>();
            view.Init(promptSpec, customTextArgs);

            SetInputMode(promptSpec.UserInputMode, promptSpec.TapToContinueBGVisible, viewDismissed);

            if (promptSpec.MaskNode != null)
            {
                TutorialMaskViewController mask = ViewControllerExtensions.InstantiateUiViewController<TutorialMaskViewController>(null);

                AddChild(mask, View.transform);
                mask.EnableMask(promptSpec.MaskNode);
            }

            if (promptSpec.PatPosition != null)
            {
                view.SetPat(promptSpec.PatName, promptSpec.PatPosition, promptSpec.PatFlipped);
            }

            EnableHardwareBackButtonAbsorption(promptSpec.AbsorbsHardwareBack);
        }

        /// <summary>
        /// A null mode returns without any change. NextButton subscribes the click after appearance
        /// and shows the button. FullScreen goes through EnableTapToClose. In both cases the tap
        /// action calls viewDismissed. Other modes change nothing.
        /// </summary>
        public void SetInputMode(TutorialUserInputMode? inputMode, bool tapToContinueBGVisible, Action viewDismissed)
        {
            if (!inputMode.HasValue)
            {
                return;
            }

            TutorialPromptView view = GetView<TutorialPromptView>();
            
            if (inputMode.HasValue)
            {
                switch (inputMode.Value)
                {
                    case TutorialUserInputMode.NextButton:
                        this.ExecuteWhenDidAppear(() => { view.NextButtonClicked += NextButtonClickedHandler; });
                        view.NextButtonEnabled = true;
                        TapAction = delegate { viewDismissed.SafeCall(); };
                        break;
                    case TutorialUserInputMode.FullScreen:
                        EnableTapToClose(delegate { viewDismissed.SafeCall(); }, tapToContinueBGVisible);
                        break;
                }
            }
        }

        public void SetArrowLocation(Vector3 nodePosition, Action onComplete = null)
        {
            GetView<TutorialPromptView>().SetArrowLocation(nodePosition, onComplete);
        }

        public void PlayArrowIntro(Action onComplete = null)
        {
            GetView<TutorialPromptView>().PlayArrowIntro(onComplete);
            PlayShowHandSFX();
        }

        /// <summary>
        /// Both ScreenTapped and NextButtonClicked are subscribed after appearance, because
        /// tap-to-close also shows the next button.
        /// </summary>
        public void EnableTapToClose(Action tapAction, bool backgroundVisible = true)
        {
            TutorialPromptView view = GetView<TutorialPromptView>();
            view.EnableTapToClose(backgroundVisible);

            this.ExecuteWhenDidAppear(() => {
                view.ScreenTapped += ScreenTappedHandler;
                view.NextButtonClicked += NextButtonClickedHandler;
            });

            TapAction = tapAction;

            PlayShowHandSFX();
        }

        public void EnableHardwareBackButtonAbsorption(bool enable)
        {
            GetView<TutorialPromptView>().AbsorbHardwareBackButton = enable;
        }

        /// <summary>
        /// Plain string equality, so two null names also match.
        /// </summary>
        public bool IsPrompt(string promptPrefabName)
        {
            return PromptSpecPrefabName == promptPrefabName;
        }

        /// <summary>
        /// Creates the panel at the tutorial base depth with no clipping, anchored to the UI camera
        /// with zero offsets on all sides.
        /// </summary>
        protected override void ViewDidLoad()
        {
            AddViewControllerPanel(UISettings.BaseDepths.TutorialBaseDepth);
            ControllerPanel.clipping = UIDrawCall.Clipping.None;
            ControllerPanel.SetAnchor(UIService.Instance.UiCamera.gameObject, 0, 0, 0, 0);
            GetView<TutorialPromptView>().Init();
        }

        protected override void ViewWillAppear()
        {
            // The old parent is kept so ViewDidDisappear can restore it.
            PreviousTargetParent = SetNewTargetParent(ControllerPanel.transform);
            // These depth increases are undone in ViewDidDisappear by adding the negated value, so
            // the two pairs must stay matched.
            Target.AddWidgetDepth(UISettings.BaseDepths.TutorialTargetBaseDepth);
            Target.AddPanelDepth(UISettings.BaseDepths.TutorialTargetBaseDepth);
            AudioManager.Instance.PlaySound(AudioClipName.Effects.TutorialPrompt);
        }

        protected override void ViewWillDisappear()
        {
            TutorialPromptView view = GetView<TutorialPromptView>();
            // Handlers are removed before PromptWillDisappear runs, so no tap can reach TapAction
            // during the outro.
            view.ScreenTapped -= ScreenTappedHandler;
            view.NextButtonClicked -= NextButtonClickedHandler;

            PromptWillDisappear.SafeCall();
        }

        protected override void ViewDidDisappear()
        {
            // If Target was null on appear, the stored parent is null and reparenting is skipped.
            SetNewTargetParent(PreviousTargetParent);
            Target.AddWidgetDepth(-UISettings.BaseDepths.TutorialTargetBaseDepth);
            Target.AddPanelDepth(-UISettings.BaseDepths.TutorialTargetBaseDepth);
        }

        private void ScreenTappedHandler(object sender, EventArgs args)
        {
            DoTapAction();
        }

        private void NextButtonClickedHandler(object sender, EventArgs args)
        {
            DoTapAction();
        }

        /// <summary>
        /// Ignored while AllowInput is false. Otherwise it asserts that a tap action exists, runs
        /// it, then plays the click sound.
        /// </summary>
        private void DoTapAction()
        {
            if (!AllowInput)
            {
                return;
            }

            WoFDebug.Assert(TapAction != null, "Tap action required if tapping enabled");
            TapAction();

            AudioManager.Instance.PlaySound(AudioClipName.Effects.ButtonClick);
        }

        private void PlayShowHandSFX()
        {
        }

        /// <summary>
        /// Returns the previous parent, or null when Target or newParent is null. In that case
        /// nothing moves and OnTargetParentChanged is not called.
        /// </summary>
        private Transform SetNewTargetParent(Transform newParent)
        {
            if (Target == null || newParent == null)
            {
                return null;
            }

            Transform oldParent = Target.parent;
            Target.parent = newParent;
            RefreshTargetTransform();

            OnTargetParentChanged.SafeCall();
            return oldParent;
        }

        /// <summary>
        /// Cycling the active state makes the target's components run OnDisable and OnEnable under
        /// the new parent.
        /// </summary>
        private void RefreshTargetTransform()
        {
            Target.gameObject.SafeDeactivate();
            Target.gameObject.SafeActivate();
        }
    }
}
