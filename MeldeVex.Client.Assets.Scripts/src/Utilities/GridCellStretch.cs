/*
 * Anchors this widget's left and right edges to another transform so it spans that transform's
 * full width with no margins. The rect is looked up on each call, using a UIWidget first and a
 * UIPanel as fallback.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    [RequireComponent(typeof(UIWidget))]
    public class GridCellStretch : MonoBehaviour
    {
        UIRect _rect;
        UIRect Rect
        {
            get
            {
                var widget = GetComponent<UIWidget>();
                if (widget != null) return widget;
                var panel = GetComponent<UIPanel>();
                if (panel != null) return panel;

                WoFDebug.ThrowException("UIRect not found on Transform!");
                return null;
            }
        }

        public void StretchToWidth(Transform transform)
        {
            var rect = Rect;
            rect.leftAnchor.target = transform;
            rect.rightAnchor.target = transform;
            // Relative 0 and 1 select the target's left and right edges, and absolute 0 adds no
            // pixel offset. Top and bottom anchors are left untouched.
            rect.leftAnchor.relative = 0;
            rect.rightAnchor.relative = 1;
            rect.leftAnchor.absolute = 0;
            rect.rightAnchor.absolute = 0;
            // Resetting and updating applies the new anchor targets now rather than at a later
            // anchor pass.
            rect.ResetAnchors();
            rect.UpdateAnchors();
        }
    }
}
