/*
 * Records each child UIWidget's depth once in Init, then sets every recorded widget to its
 * recorded depth plus an offset.
 */
using System.Collections.Generic;
using UnityEngine;


namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    //This is a helper class to easily change depth of elements
    public class DepthHelper
    {
        public DepthHelper(GameObject target)
        {
            Init(target);
        }

        private Dictionary<UIWidget, int> DepthDictionary { get; set; }

        public void Init(GameObject target)
        {
            DepthDictionary = new Dictionary<UIWidget, int>();
            foreach (UIWidget widget in target.GetComponentsInChildren<UIWidget>())
            {
                DepthDictionary.Add(widget, widget.depth);
            }
        }

        public void SetDepthOffset(int offset)
        {
            foreach (var depthInfo in DepthDictionary)
            {
                // Offsets are not cumulative: SetDepthOffset(5) and then SetDepthOffset(3) leaves
                // a widget recorded at 10 at 13. Widgets added after Init are not affected.
                depthInfo.Key.depth = depthInfo.Value + offset;
            }
        }

        public void ResetDepth()
        {
            SetDepthOffset(0);
        }
    }
}
