/*
 * Anchors the attached widget to the UI camera so it stretches with the screen, either on all four
 * sides or only left and right, with each side shifted by its serialized offset. It runs in edit
 * mode too, and AnchorToScreen is public so it can be run again after the offsets change.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    /// <summary>
    /// Stretch a UIWidget to anchor to all the sides of the screen
    /// </summary>
    [RequireComponent(typeof(UIWidget))]
    [ExecuteInEditMode()]
    public class AnchorStretchToScreen : MonoBehaviour
    {
        [SerializeField] private int _leftOffset;
        [SerializeField] private int _rightOffset;
        [SerializeField] private int _bottomOffset;
        [SerializeField] private int _topOffset;
        
        private enum AnchorType
        {
            Normal,
            WidthOnly
        }

        [SerializeField] private AnchorType _anchorType;

        [Header("SLOW! Do not set unless necessary")] [SerializeField] private bool _searchSceneForCamera;
         
        /// <summary>
        /// Static, so the camera is looked up once and shared by every instance. Unity's null check
        /// also treats a destroyed camera as null, which triggers a fresh lookup.
        /// </summary>
        private static GameObject UiCamera { get; set; }

        private UIWidget UiWidget { get; set; }

        void Awake()
        {
            AnchorToScreen();
        }

        public void AnchorToScreen()
        {
            if (UiCamera == null)
            {
                // If in the editor
                if (Application.isPlaying == false || _searchSceneForCamera == true)
                {
                    // Outside play mode, or when the flag is set, the camera is found by the scene
                    // object name "UI Camera"; otherwise it comes from the UI service.
                    UiCamera = GameObject.Find("UI Camera").gameObject;
                }
                else
                {
                    UiCamera = Singleton<UIService>.Instance.UiCamera.gameObject;
                }
            }

            if (UiWidget == null)
            {
                UiWidget = GetComponent<UIWidget>();
            }
            
            switch (_anchorType)
            {
                case AnchorType.Normal:
                    // The arguments go in the order left, bottom, right, top.
                    UiWidget.SetAnchor(UiCamera, _leftOffset, _bottomOffset, _rightOffset, _topOffset);
                    break;

                case AnchorType.WidthOnly:
                    {
                        UiWidget.leftAnchor.target = UiCamera.transform;
                        UiWidget.leftAnchor.absolute = _leftOffset;

                        UiWidget.rightAnchor.target = UiCamera.transform;
                        UiWidget.rightAnchor.absolute = _rightOffset;

                        // Clearing the top and bottom targets leaves the vertical sides
                        // unanchored, so only the width follows the camera.
                        UiWidget.topAnchor.target = null;
                        UiWidget.bottomAnchor.target = null;

                        UiWidget.ResetAnchors();
                    }
                    break;
            }
        }
    }
}
