/*
 * Makes a widget a clickable background. Awake ensures a UIButton whose state colours are all
 * white and a BoxCollider that resizes with the widget. When the background type is Back, clicks
 * are routed to the root view's back-button handler.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Background
{
    [RequireComponent(typeof(UIWidget))]
    public class ClickableBackground : MonoBehaviour 
    {
        [SerializeField]
        private View _rootView;
        
        [SerializeField]
        private BackgroundType _backgroundType;

        private UIWidget BackgroundWidget { get; set; }
        private UIButton BackgroundButton { get; set; }

        private void Awake()
        {
            // Without a root view it logs an error and adds neither button nor collider.
            if (this._rootView == null)
            {
                WoFDebug.LogError("You need set the root view to enable the clickalbe background");
                return;
            }

            this.CheckAndAddButton();
            
            this.CheckAndAddCollider();
            
            if (this._backgroundType == BackgroundType.Back)
            {
                this.BackgroundButton.RegisterOnClickDelegateIfButtonNotNull(this._rootView.OnBackButtonPressed);
            }
        }

        private void CheckAndAddCollider()
        {
            // AddMissingComponent keeps an existing collider, and autoResizeBoxCollider keeps it
            // matched to the widget's size.
            NGUITools.AddMissingComponent<BoxCollider>(this.gameObject);
            this.BackgroundWidget = this.GetComponent<UIWidget>();
            this.BackgroundWidget.autoResizeBoxCollider = true;
        }

        private void CheckAndAddButton()
        {
            // All four state colours are the same white, so hover, press and disable cause no
            // colour change.
            this.BackgroundButton = NGUITools.AddMissingComponent<UIButton>(this.gameObject);
            this.BackgroundButton.defaultColor = Color.white;
            this.BackgroundButton.hover = Color.white;
            this.BackgroundButton.pressed = Color.white;
            this.BackgroundButton.disabledColor = Color.white;
        }
    }
}
