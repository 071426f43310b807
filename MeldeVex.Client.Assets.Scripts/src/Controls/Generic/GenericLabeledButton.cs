/*
 * A button that adds a main and an alternate text label, keeping their size and enabled colors in
 * step with the background.
 */
namespace MeldeVex.Client.Assets.Scripts.Controls.Generic {
    using Extensions;
    using Extensions.CymetecExtensions;
    using UnityEngine;

    public class GenericLabeledButton<T> : GenericUiButton<T> {
        [SerializeField]
        private UILabel _label;

        [SerializeField]
        private UILabel _labelAlt;

        [SerializeField]
        private float _labelSizeRelativeToBackground = 0.7f;

        /// <summary>
        /// Setting Value also writes its ToString text to the label and resets the label scale to
        /// one.
        /// </summary>
        public override T Value {
            get { return _value; }
            set {
                _value = value;
                SetText(_value.ToString(), Vector3.one);
            }
        }

        public virtual void SetText(string text, Vector3 scale) {
            _label.text = text;
            _label.transform.localScale = scale;
        }

        public override void Resize(int w, int h) {
            base.Resize(w, h);

            // The label takes a fraction of the button size: with the default 0.7, a 200 by 100
            // button gives a 140 by 70 label.
            _label.SetDimensions(Mathf.RoundToInt(w * _labelSizeRelativeToBackground), Mathf.RoundToInt(h * _labelSizeRelativeToBackground));
        }

        public override void SetEnabled(bool isEnabled) {
            base.SetEnabled(isEnabled);

            Color disabled = DisabledColor;
            Color enabled = Color.white;

            // Each label is null-checked here, so enabling or disabling still works on a button
            // that lacks either label.
            if (_label) {
                _label.color = isEnabled ? enabled : disabled;
            }

            if (_labelAlt) {
                _labelAlt.color = isEnabled ? enabled : disabled;
            }
        }

        public void SetLabelAltActive(bool show) {
            _labelAlt.SafeSetActive(show);
        }

        public void SetLabelAltText(string value) {
            _labelAlt.SafeSetText(value);
        }
    }
}
