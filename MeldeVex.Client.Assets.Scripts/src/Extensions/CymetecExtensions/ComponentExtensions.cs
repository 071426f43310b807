/*
 * Null-tolerant activation helpers for MonoBehaviours, plus helpers that shift NGUI draw depths
 * under a component. The Safe methods forward to the GameObject's own Safe extensions only when
 * the component is not null, and the array overload applies the single-component version to each
 * element.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    // Extension methods for all UnityEngine.Components
    // http://docs.unity3d.com/ScriptReference/Component.html
    public static class ComponentExtensions
    {
        public static void SafeDeactivate(this MonoBehaviour component)
        {
            // Unity's overloaded equality treats a destroyed component as null, so destroyed
            // components are skipped as well.
            if (component != null)
            {
                component.gameObject.SafeDeactivate();
            }
        }

        public static void SafeActivate(this MonoBehaviour component)
        {
            if (component != null)
            {
                component.gameObject.SafeActivate();
            }
        }

        public static void SafeSetActive(this MonoBehaviour[] components, bool active)
        {
            if (components != null)
            {
                foreach (MonoBehaviour component in components)
                {
                    component.SafeSetActive(active);
                }
            }
        }

        public static void SafeSetActive(this MonoBehaviour component, bool active)
        {
            if (component != null)
            {
                component.gameObject.SafeSetActive(active);
            }
        }

        /// <summary>
        /// Adds depth to every UIWidget on this object and its children, inactive ones included,
        /// keeping their relative order; depth 10 turns 3 and 5 into 13 and 15.
        /// </summary>
        public static void AddWidgetDepth(this MonoBehaviour component, int depth)
        {
            UIWidget[] widgets = component.GetComponentsInChildren<UIWidget>(true);
            foreach (UIWidget widget in widgets)
            {
                widget.depth += depth;
            }
        }

        public static void AddPanelDepth(this MonoBehaviour component, int depth)
        {
            UIPanel[] panels = component.GetComponentsInChildren<UIPanel>(true);
            foreach (UIPanel panel in panels)
            {
                panel.depth += depth;
            }
        }
    }
}
