
/*
 * Passes the fade value from FaderBase on as alpha to the AnimatedAlpha, UIPanel or UIWidget on
 * the same GameObject. When a panel and a widget are both present and there is no AnimatedAlpha,
 * both receive the same value.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Utilities.Fader
{
    public class AlphaFader : FaderBase
    {
        #region Unity Event Handlers
        private UIWidget UIWidget { get; set; }

        private UIPanel UIPanel { get; set; }

        private AnimatedAlpha AnimatedAlpha { get; set; }

        private void OnEnable()
        {
            // Lookups run on every enable, so a component added while enabled is picked up only
            // after a disable and re-enable; absent ones stay null and are skipped.
            UIWidget = GetComponent<UIWidget>();
            UIPanel = GetComponent<UIPanel>();
            AnimatedAlpha = GetComponent<AnimatedAlpha>();
        }
        #endregion

        #region Overriden Methods
        protected override float Value
        {
            set
            {
                // AnimatedAlpha takes priority. When it is present, the panel and widget alpha are
                // not touched.
                if (AnimatedAlpha != null)
                {
                    AnimatedAlpha.alpha = value;
                    return;
                }

                if (UIPanel != null)
                {
                    UIPanel.alpha = value;
                }

                if (UIWidget != null)
                {
                    UIWidget.alpha = value;
                }
            }
        }
        #endregion
    }
}
