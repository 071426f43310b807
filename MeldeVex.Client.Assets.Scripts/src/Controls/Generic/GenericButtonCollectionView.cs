/*
 * A view that gathers its serialized buttons into a dictionary keyed by each button's value and
 * reports clicks through one ButtonPressed event carrying that value. Buttons are registered in
 * OnAwake, after which they can be enabled or disabled by value or all at once. Intro and outro
 * animations run over the serialized animation list.
 */
namespace MeldeVex.Client.Assets.Scripts.Controls.Generic {
    using System;
    using System.Collections.Generic;
    using Effects;
    using Extensions;
    using Extensions.CymetecExtensions;
    using UnityEngine;
    using ViewManagement;

    public class GenericButtonPressedArgs<T> : EventArgs {
        public GenericButtonPressedArgs(T buttonData) {
            ButtonData = buttonData;
        }

        public T ButtonData { get; private set; }
    }

    public class GenericButtonCollectionView<T> : View {
        public event EventHandler<GenericButtonPressedArgs<T>> ButtonPressed;

        [SerializeField]
        private UIAnimation[] _animations;

        [SerializeField]
        protected MonoBehaviour[] _buttons;

        /// <summary>
        /// Keys are button values, so two buttons with the same value make Dictionary.Add throw
        /// during InitButtons.
        /// </summary>
        protected Dictionary<T, GenericLabeledButton<T>> ButtonDic { get; set; }

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }

        protected override void OnAwake() {
            InitButtons();
        }

        protected void InitButtons() {
            ButtonDic = new Dictionary<T, GenericLabeledButton<T>>();

            // The foreach casts each serialized MonoBehaviour to GenericLabeledButton<T>; an entry
            // of any other type throws InvalidCastException.
            foreach (GenericLabeledButton<T> button in _buttons) {
                InitButton(button);
            }
        }

        protected void InitButton(GenericLabeledButton<T> button) {
            ButtonDic.Add(button.Value, button);
            // Assignment replaces any click handler the button already had, so a button reports
            // only to the last collection that registered it.
            button.ButtonClickHandler = OnButtonPressed;
        }

        public virtual void OnButtonPressed(T value) {
            ButtonPressed.InvokeIfNotNull(this, new GenericButtonPressedArgs<T>(value));
        }

        /// <summary>
        /// Asserts that the value is registered before indexing, because an unknown value would
        /// make the dictionary indexer throw.
        /// </summary>
        public virtual void SetButtonEnabled(T value, bool buttonEnabled) {
            WoFDebug.Assert(ButtonDic.ContainsKey(value), "a button with that value doesn't exist in the button collection");
            SetButtonEnabled(ButtonDic[value], buttonEnabled);
        }

        public virtual void SetButtonEnabled(GenericLabeledButton<T> button, bool buttonEnabled) {
            button.SetEnabled(buttonEnabled);
        }

        public virtual void EnableButton(T value) {
            SetButtonEnabled(value, true);
        }

        public virtual void DisableButton(T value) {
            SetButtonEnabled(value, false);
        }

        public virtual void EnableAll() {
            foreach (var button in ButtonDic.Values) {
                button.SetEnabled(true);
            }
        }

        public virtual void DisableAll() {
            foreach (var button in ButtonDic.Values) {
                button.SetEnabled(false);
            }
        }

        public override void PlayIntroAnimations(Action onComplete) {
            _animations.PlayAllIntrosAndLoopIdles(onComplete);
        }

        public override void PlayOutroAnimations(Action onComplete) {
            _animations.PlayAllOutros(onComplete);
        }
    }
}
