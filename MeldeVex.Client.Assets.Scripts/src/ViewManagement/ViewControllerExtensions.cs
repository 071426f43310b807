using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.ViewManagement
{
    /// <summary>
    /// Creates view controllers: a new GameObject carrying the controller, parented where its view
    /// belongs. The view itself is loaded when the controller is added to the ViewManager or to a
    /// parent controller. A null viewName lets the controller name its view after itself.
    /// </summary>
    public static class ViewControllerExtensions
    {
        public static T InstantiateViewController<T>(this Transform parent, string viewName = null, bool defaultViewVisibility = true) where T : ViewController
        {
            var controllerObject = new GameObject(typeof(T).Name);
            T controller = controllerObject.AddComponent<T>();
            controllerObject.InitTransform(parent);
            controller.ViewName = viewName;
            controller.DefaultViewVisibility = defaultViewVisibility;
            return controller;
        }

        /// <summary>
        /// Under the UI root.
        /// </summary>
        public static T InstantiateUiViewController<T>(string viewName = null, bool defaultViewVisibility = true) where T : ViewController
        {
            return InstantiateViewController<T>(Singleton<UIService>.Instance.UIRootTransform, viewName, defaultViewVisibility);
        }

        /// <summary>
        /// Under the current world space camera.
        /// </summary>
        public static T Instantiate3DViewController<T>(string viewName = null, bool defaultViewVisibility = true) where T : ViewController
        {
            return InstantiateViewController<T>(Singleton<UIService>.Instance.WorldSpaceCamera.transform, viewName, defaultViewVisibility);
        }

        /// <summary>
        /// Under the 3D root.
        /// </summary>
        public static T InstantiateRoot3DViewController<T>(string viewName = null, bool defaultViewVisibility = true) where T : ViewController
        {
            return InstantiateViewController<T>(Singleton<UIService>.Instance.WorldSpace3DCameraRoot.transform, viewName, defaultViewVisibility);
        }

        /// <summary>
        /// A child of parent: it follows the parent's lifecycle and is disposed with it. Its view
        /// goes under viewParentNode, or under the child's own object, which sits under the
        /// parent's.
        /// </summary>
        public static T InstantiateChildUiViewController<T>(this ViewController parent, Transform viewParentNode = null, bool defaultViewVisibility = true, string viewName = null) where T : ViewController
        {
            T child = InstantiateViewController<T>(parent.transform, viewName, defaultViewVisibility);
            parent.AddChild(child, viewParentNode);
            return child;
        }
    }
}
