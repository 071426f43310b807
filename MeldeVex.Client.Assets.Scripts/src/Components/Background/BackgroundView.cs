/*
 * Background view that ignores the hardware back button and can be moved under a parent panel and
 * shifted in depth.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Background
{
    public class BackgroundView : View
    {
        public override View.HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Ignore;
            }
        }
    
        /// <summary>
        /// Each widget's depth is lowered by depth and floored at 0: 5 with depth 3 becomes 2, and
        /// with depth 7 becomes 0. BaseDepth is then set to depth.
        /// </summary>
        public void SetDesiredDepth(int depth, UIPanel parentPanel = null)
        {
            if (parentPanel != null)
            {
                this.transform.parent = parentPanel.transform;
            }
        
            foreach (var widget in this.Widgets)
            {
                widget.depth = Math.Max(0, widget.depth - depth);
            }
        
            this.BaseDepth = depth;
        
            // Reset widget data
            GetComponent<UIWidget>().ParentHasChanged();
        }
    }
}
