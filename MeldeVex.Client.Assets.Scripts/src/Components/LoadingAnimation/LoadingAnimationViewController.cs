/*
 * Attaches the loading animation under a parent. The overloads narrow a widget container to its
 * UIWidget, then to that widget's transform and its depth plus an offset. The last overload
 * reparents the view and shifts its widget depths by that amount.
 */
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.LoadingAnimation
{
    public class LoadingAnimationViewController : ViewController
    {   
		#region Functions
        public void SetParentWidget(UIWidgetContainer widgetContainer, int depthOffset = 0)
        {
            WoFDebug.Assert(widgetContainer != null, "LoadingAnimation widgetContainer is null");
            // GetComponent returns null when the container has no UIWidget. The next overload's
            // assertion checks for that.
            SetParentWidget(widgetContainer.GetComponent<UIWidget>(), depthOffset);
        }
        public void SetParentWidget(UIWidget widget, int depthOffset = 0)
        {
            WoFDebug.Assert(widget != null, "LoadingAnimation parent widget is null");
            // For example, a parent at depth 5 with offset 1 raises every child widget's depth by
            // 6.
            SetTransform(widget.transform, widget.depth + depthOffset);
        }
        public void SetTransform(Transform parent, int depth)
        {
            WoFDebug.Assert(parent != null, "LoadingAnimation parent transform is null");
            var view = GetView<LoadingAnimationView>();
            // The view is reparented before its depths are shifted.
            view.gameObject.InitTransform(parent);
            view.SetDepth(depth);
        }
        #endregion
    }
}
