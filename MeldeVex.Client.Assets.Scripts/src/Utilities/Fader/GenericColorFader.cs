/*
 * Turns the fade value into a colour between _startColor and _endColor and reports it through a
 * callback, skipping repeats of the last colour sent.
 */
using System;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Utilities.Fader
{
    public class GenericColorFader : FaderBase
    {
        #region Inspector Fields

        [SerializeField]
        private Color _startColor = new Color(1f, 1f, 1f, 0f);

        [SerializeField]
        private Color _endColor = Color.white;

        #endregion
        #region Properties
        private Action<Color> UpdateColorCallback { get; set; }

        private Color? LastColor { get; set; }
        #endregion

        #region  Methods & Overriden Methods
        public void SetColorChangedCallback(Action<Color> onColorChanged)
        {
            // LastColor is not cleared here, so a newly set callback hears nothing until the
            // colour next changes.
            UpdateColorCallback = onColorChanged;
        }

        protected override float Value
        {
            set
            {
                // Color.Lerp clamps value to 0..1; with the default colours, 0.5 gives white at
                // alpha 0.5.
                Color updatedColor = Color.Lerp(_startColor, _endColor, value);
                // The callback fires only when the colour changes, and again after every change.
                if (!LastColor.HasValue || updatedColor != LastColor.Value)
                {
                    UpdateColorCallback.SafeCall(updatedColor);
                    LastColor = updatedColor;
                }
            }
        }
        #endregion
    }
}
