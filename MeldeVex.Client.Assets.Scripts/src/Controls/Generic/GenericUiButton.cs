/*
 * Base button behind the generic buttons: it carries a typed value, reports clicks and presses
 * held past a time limit to optional handlers, and sizes its background and collider together.
 * Press, drag and release messages start or stop a single hold coroutine. A click cancels any
 * pending hold before invoking the click handler.
 */
namespace MeldeVex.Client.Assets.Scripts.Controls.Generic {
    using System;
    using System.Collections;
    using Constants;
    using UnityEngine;

    [RequireComponent(typeof(UIButton), typeof(BoxCollider))]
    public class GenericUiButton<T> : MonoBehaviour {
        [SerializeField]
        protected UIButton _button;

        [SerializeField]
        protected T _value;

        [SerializeField]
        protected UISprite _background;

        [SerializeField]
        protected BoxCollider _collider;

        [SerializeField]
        protected float _holdTime = 1;

        public Color DisabledColor = UISettings.DefaultDisabledColor;

        public float Width { get { return _background.width; } }

        public Action<T> ButtonClickHandler { get; set; }

        public Action<T> ButtonHoldHandler { get; set; }

        public virtual T Value {
            get {
                return _value;
            }

            set {
                _value = value;
            }
        }

        /// <summary>
        /// Awake overwrites the serialized background and collider with the sprite on the button's
        /// tween target and this button's collider. The as cast gives null if that collider is not
        /// a BoxCollider.
        /// </summary>
        protected virtual void Awake() {
            _background = _button.tweenTarget.GetComponent<UISprite>();
            _collider = _button.GetComponent<Collider>() as BoxCollider;
        }

        public virtual void Resize(int w, int h) {
            transform.localScale = Vector3.one;
            _background.SetDimensions(w, h);
            // The collider follows the background's resulting size with a depth of 1, so the touch
            // area matches what is drawn.
            _collider.size = new Vector3(_background.width, _background.height, 1);
        }

        public virtual void SetEnabled(bool isEnabled) {
            Color disabled = DisabledColor;
            Color enabled = Color.white;

            if (_background) {
                _background.color = isEnabled ? enabled : disabled;
            }

            _button.disabledColor = isEnabled ? enabled : disabled;
            _button.isEnabled = isEnabled;
        }

        /// <summary>
        /// Counts _holdTime down by frame time while waiting on fixed updates, then fires the hold
        /// handler, e.g. after about 1 second with the default.
        /// </summary>
        private IEnumerator Co_HoldRoutine() {
            var timer = _holdTime;

            while (timer > 0) {
                timer -= Time.deltaTime;
                yield return new WaitForFixedUpdate();
            }

            if (ButtonHoldHandler != null) {
                ButtonHoldHandler(Value);
            }
        }

        /// <summary>
        /// Coroutines are started and stopped by name because StopCoroutine with a string stops
        /// only coroutines started with the string overload. Each press event restarts the hold
        /// timer, and only a press-down starts it.
        /// </summary>
        protected virtual void OnPress(bool press) {
            if (ButtonHoldHandler != null) {
                StopCoroutine("Co_HoldRoutine");

                if (press) {
                    StartCoroutine("Co_HoldRoutine");
                }
            }
        }

        protected virtual void OnRelease() {
            if (ButtonHoldHandler != null) {
                StopCoroutine("Co_HoldRoutine");
            }
        }

        protected virtual void OnDragOver() {
            if (ButtonHoldHandler != null) {
                StopCoroutine("Co_HoldRoutine");

                StartCoroutine("Co_HoldRoutine");
            }
        }

        protected virtual void OnDragOut() {
            if (ButtonHoldHandler != null) {
                StopCoroutine("Co_HoldRoutine");
            }
        }

        /// <summary>
        /// Stops any pending hold first, so a click shorter than the hold time never triggers the
        /// hold handler.
        /// </summary>
        public virtual void OnClick() {
            if (ButtonHoldHandler != null) {
                StopCoroutine("Co_HoldRoutine");
            }

            if (ButtonClickHandler != null) {
                ButtonClickHandler(Value);
            }
        }
    }
}
