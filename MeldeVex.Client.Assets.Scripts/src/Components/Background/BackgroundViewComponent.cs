/*
 * Adds a background view controller, built from the serialized prefab, as a child of the given
 * controller under the parent view's transform. At end of frame it sizes the background to the
 * parent's UIWidget if there is one. It then sets its depth one below the parent view's base depth
 * on the parent controller's panel.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Components.Background;
using MeldeVex.Client.Assets.Scripts.Managers;

namespace MeldeVex.Client.Assets.Scripts.Components.Background
{
    public class BackgroundViewComponent : MonoBehaviour
    {
        [SerializeField]
        internal GameObject _backgroundView;
        
        internal void AddBackgroundView(ViewController parentVC, View parentView)
        {
            var vc = ViewControllerExtensions.InstantiateUiViewController<BackgroundViewController>();
            vc.PreloadedViewPrefab = this._backgroundView;
            parentVC.AddChild(vc, parentView.transform);
            GameManager.Instance.DeferToEndOfFrame(() =>
            {           
                var widget = parentView.GetComponent<UIWidget>();
                if (widget != null)
                {
                    vc.ResizeChildToWidget(widget);
                }
                vc.SetBackgroundDepth(parentView.BaseDepth - 1, parentVC.ControllerPanel);
            });
        }
    }
}
