/*
 * Helpers for NGUI widgets: copying another widget's size, wrapping a widget in a new panel at a
 * chosen depth, and hiding a widget for the rest of the frame.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions
{
    public static class WidgetExtensions
    {
        public static void SetDimensionsToWidget(this UIWidget widget, UIWidget dimensions)
        {
            // The casts truncate fractional sizes: 10.7 becomes 10.
            widget.SetDimensions((int) dimensions.localSize.x, (int) dimensions.localSize.y);
        }

        /// <summary>
        /// Puts a new "ViewPanel" object between the widget and its old parent and makes that panel
        /// the widget's drawing panel, so the depth given here orders it against other panels. The
        /// widget must already have a parent.
        /// </summary>
        public static void InsertParentPanel(this UIWidget widget, int layerDepth)
        {
            if (widget == null)
            {
                WoFDebug.LogError("Cannot insert parent panel for null widget");
                return;
            }

            GameObject viewPanelObject = new GameObject("ViewPanel");
            viewPanelObject.InitTransform(widget.transform.parent.transform);
            viewPanelObject.layer = LayerMask.NameToLayer("NGUI_UI");

            var viewPanel = viewPanelObject.AddComponent<UIPanel>();

            viewPanel.depth = layerDepth;
            widget.transform.parent = viewPanel.transform;
            viewPanel.AddWidget(widget);
        }

        public static void HideNowAndUnhideAtEndOfFrame(this UIWidget widget)
        {
            if (widget == null)
            {
                WoFDebug.LogError("Cannot change alpha of a null widget");
                return;
            }

            var actualAlpha = widget.alpha;
            // The alpha is read before zeroing; the deferred callback restores that value, not 1.
            widget.alpha = 0;

            MeldeVex.Client.Assets.Scripts.Managers.GameManager.Instance.DeferToEndOfFrame(() => widget.alpha = actualAlpha);
        }
    }
}
