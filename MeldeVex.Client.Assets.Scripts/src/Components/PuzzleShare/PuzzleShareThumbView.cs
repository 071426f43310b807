using UnityEngine;
using System.Collections;
using System;
using MeldeVex.Client.Assets.Scripts.Extensions;
using JetBrains.Annotations;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
    /// <summary>
    /// Offscreen renderer for puzzle-share images. It moves itself onto temporary layers and
    /// renders with its own cameras into temporary RenderTextures, then raises RenderingCompleted
    /// once Result, ResultBig or TextureResult are set.
    /// </summary>
    public class PuzzleShareThumbView : ViewManagement.View
    {
        #region Constants
        private const int ComplexPictureWidth = 200;
        private const int ComplexPictureBigWidth = 512;
        /// <summary>
        /// Seconds to wait before capturing, so the host sprite has time to load and settle.
        /// </summary>
        private const float WaitForPat = 1f;
        private const float Camera3DDepth = 2000f;
        /// <summary>
        /// World-unit vertical offset applied to the 3D camera only while it renders.
        /// </summary>
        private const float Camera3DPadding = 2.75f;
        //cameraUIDepth -- should be depth+1
        #endregion

        [SerializeField, NotNull]
        private UILabel _titleLabel = null;

        [SerializeField, NotNull]
        private Material _rimLightsMaterial = null;

        internal event EventHandler RenderingCompleted;

		#region Properties
        private GameObject CameraBackgroundContainer { get; set; }
		private GameObject CameraUIContainer { get; set; }
		private Camera CameraUI { get; set; }
		private Camera Camera3D { get; set; }
		private RenderTexture RenderTexture { get; set; }
        private RenderTexture RenderTextureBig { get; set; }
        private RenderTexture RenderTextureCache { get; set; }

        internal byte[] Result { get; private set; }
        internal byte[] ResultBig { get; private set; }
        internal Texture2D TextureResult { get; private set; }

        public override ViewManagement.View.HardwareBackButtonSupport
                HardwareBackButtonResponse { get { return ViewManagement.View.HardwareBackButtonSupport.Ignore; } }
		#endregion

        internal void Init()
        {
            // Parents the view under the scene's UIRoot and resets its scale, so NGUI lays it out
            // at UI scale.
            UIRoot _uiRoot = FindObjectOfType<UIRoot>();

            transform.SetParent(_uiRoot.transform);

            transform.localScale = Vector3.one;
        }

        internal string Title
        {
            set
            {
                _titleLabel.SafeSetText(value);
            }
        }

        internal Material RimLightsMaterial
        {
            get
            {
                return _rimLightsMaterial;
            }
        }

        #region Process
        internal void Process(RenderType renderType)
        {
            switch (renderType)
            {
                case RenderType.Complex:
                    // The height keeps the screen's aspect ratio. For example, on a 1080x1920
                    // screen, 1920*200/1080 gives 355 in integer division.
                    RenderTexture = RenderTexture.GetTemporary(ComplexPictureWidth, Screen.height * ComplexPictureWidth / Screen.width, 24);
                    RenderTextureBig = RenderTexture.GetTemporary(ComplexPictureBigWidth, Screen.height * ComplexPictureBigWidth / Screen.width, 24);
                    StartCoroutine(Co_RenderComplex());
                    break;

                case RenderType.OnlyBoard:
                    // Board-only renders at full screen size. The texture is released after the
                    // read inside Co_RenderBoardOnly.
                    RenderTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 24);               
                    StartCoroutine(Co_RenderBoardOnly());
                    break;

                default:
                    WoFDebug.LogError("There is no method for this rendering type.");
                    break;
            }
        }

        #region CleanAfterProcess
        /// <summary>
        /// Destroys only the temporary cameras. The RenderTextures are released in the capture
        /// methods.
        /// </summary>
        internal void CleanUp()
        {
            if (CameraUIContainer != null)
            {
                Destroy(CameraUIContainer);
                CameraUIContainer = null;
            }

            if (CameraBackgroundContainer != null)
            {
                Destroy(CameraBackgroundContainer);
                CameraBackgroundContainer = null;
            }

            if (Camera3D != null)
            {
                Destroy(Camera3D);
                Camera3D = null;
            }
        }
        #endregion
        #endregion

        private void CreateTemporaryUICamera()
        {
            CameraUIContainer = new GameObject("cameraUIContainer");
            CameraUIContainer.transform.position = Vector3.zero;
            CameraUI = CameraUIContainer.AddComponent<Camera>();

            // Depth one above Camera3DDepth (2000), so the UI draws over the 3D pass. Clearing
            // only depth keeps the 3D image underneath.
            CameraUI.depth = 2001;
            CameraUI.orthographic = true;
            CameraUI.nearClipPlane = -10;
            CameraUI.farClipPlane = 10;
            CameraUI.orthographicSize = 1;
            CameraUI.cullingMask = 1 << LayerMask.NameToLayer("NGUI_Temporary_Generated");
            CameraUI.clearFlags = CameraClearFlags.Depth;
            CameraUI.targetTexture = RenderTexture;
            // The camera is disabled so it renders only when Render() is called explicitly, never
            // in the normal frame loop.
            CameraUI.enabled = false;
        }

        private void CreateTemporary3DCamera(CameraClearFlags cameraClearFlags, Color bgColor)
        {
            // Added to this view's own GameObject, which is why CleanUp destroys the component
            // rather than a container.
            Camera3D = gameObject.AddComponent<Camera>();
            Camera3D.depth = Camera3DDepth;
            Camera3D.cullingMask = 1 << LayerMask.NameToLayer("3D_Temporary_Generated");
            Camera3D.targetTexture = RenderTexture;

            Camera3D.clearFlags = cameraClearFlags;
            Camera3D.backgroundColor = bgColor;
            Camera3D.fieldOfView = PuzzleShareConstants.PuzzleShareUI.ThumbCameraFieldOfView;
            Camera3D.enabled = false;
        }

        private void SetTargetTextureToCameras(RenderTexture target)
        {
            if (CameraUI != null) CameraUI.targetTexture = target;

            if (Camera3D != null) Camera3D.targetTexture = target;
        }

        private IEnumerator Co_RenderComplex()
        {
            // - Change Layer to be renderer by temporary cameras.
            gameObject.ChangeLayerRecursively(LayerMask.NameToLayer("NGUI_Temporary_Generated"));
            
            if (CameraUIContainer == null) CreateTemporaryUICamera();

            if (Camera3D == null) CreateTemporary3DCamera(CameraClearFlags.Color, Color.black);

            if (Camera3D == null || CameraUI == null || RenderTexture == null || RenderTextureBig == null)
            {
                WoFDebug.LogError("Puzzle share screenshot generation failed");
                Result = null;
                RenderingCompleted.InvokeIfNotNull(null);
                yield break;
            }

            // Result stays null on the failure path. Listeners must check for null before using
            // it.
            yield return new WaitForSeconds(WaitForPat);

            // Each TakeScreenshoot call releases its target, so RenderTexture and RenderTextureBig
            // cannot be used afterwards.
            Result = TakeScreenshoot(RenderTexture);
            ResultBig = TakeScreenshoot(RenderTextureBig);

            RenderingCompleted.InvokeIfNotNull(null);
        }

        #region RenderBoardOnly
        private IEnumerator Co_RenderBoardOnly()
        {
            gameObject.ChangeLayerRecursively(LayerMask.NameToLayer("NGUI_Temporary_Generated"));
            
            // A fully transparent clear colour, so the board-only image has no background.
            if (Camera3D == null) CreateTemporary3DCamera(CameraClearFlags.Color, new Color(0, 0, 0, 0));

            if (Camera3D == null || RenderTexture == null)
            {
                WoFDebug.LogError("Puzzle share screenshot generation failed");
                Result = null;
                TextureResult = null;
                RenderingCompleted.InvokeIfNotNull(null);
                yield break;
            }

            // Waits one frame so the layer change and the new camera take effect before rendering.
            yield return null;

            float size = Screen.width;
            float sizeHalfX = Mathf.Round(size / 2);
            // Reads a strip as wide as the screen and half as tall. For example, at 1080 wide, the
            // rect is 1080x540 centred on screen.
            float sizeHalfY = Mathf.Round(size / 4);
            int sizeInteger = Mathf.FloorToInt(size);

            float centerX = Screen.width / 2f;
            float centerY = Screen.height / 2f;

            float x1 = centerX - sizeHalfX;
            float x2 = centerX + sizeHalfX;
            float y1 = centerY - sizeHalfY;
            float y2 = centerY + sizeHalfY;            

            Camera3DAdjustAndRender();
            RenderTextureCache = RenderTexture.active;
            RenderTexture.active = RenderTexture;
            // The width is rounded down to even so it matches the 2*round(w/2) read width. For
            // example, 1081 gives a 1080x540 texture.
            Texture2D texture = new Texture2D(sizeInteger - sizeInteger % 2, sizeInteger / 2, TextureFormat.ARGB32, false);
            texture.ReadPixels(new Rect(x1, y1, x2 - x1, y2 - y1), 0, 0);
            TextureResult = texture;
            TextureResult.Apply();
            Result = texture.EncodeToPNG();
            // RenderTexture.active is still RenderTexture here, so this releases the temporary
            // texture before the previous active target is restored.
            RenderTexture.ReleaseTemporary(RenderTexture.active);
            RenderTexture.active = RenderTextureCache;

            RenderingCompleted.InvokeIfNotNull(null);
        }
        #endregion

        private byte[] TakeScreenshoot(RenderTexture target)
        {
            byte[] result;

            // Captures a centred square the width of the target. The height is at least the width
            // only for portrait aspect ratios.
            float size = target.width;
            float sizeHalf = Mathf.Floor(size / 2);
            int sizeInteger = Mathf.FloorToInt(size);

            float centerX = target.width / 2f;
            float centerY = target.height / 2f;

            float x1 = centerX - sizeHalf;
            float x2 = centerX + sizeHalf;
            float y1 = centerY - sizeHalf;
            float y2 = centerY + sizeHalf;

            // Both cameras are redirected to this target, because one capture pass runs per size.
            SetTargetTextureToCameras(target);

            Camera3DAdjustAndRender();

            CameraUI.Render();

            RenderTextureCache = RenderTexture.active;
            RenderTexture.active = target;
            Texture2D texture = new Texture2D(sizeInteger, sizeInteger, TextureFormat.RGB24, false);
            texture.ReadPixels(new Rect(x1, y1, x2 - x1, y2 - y1), 0, 0);
            result = texture.EncodeToPNG();
            RenderTexture.ReleaseTemporary(RenderTexture.active);
            RenderTexture.active = RenderTextureCache;

            return result;
        }

        private void Camera3DAdjustAndRender()
        {
            var prevRect = Camera3D.rect;

            float scale = (float)Screen.width / (float)Screen.height;

            Rect newRect;
            // Letterboxes the viewport to a centred square. For example, 1080x1920 gives scale
            // 0.5625 and the rect (0, 0.219, 1, 0.5625).
            if (scale < 1)
            {
                newRect = new Rect(0, (1 - scale) / 2, 1, scale);
            }
            else
            {
                float value = (1 / scale);
                newRect = new Rect((1 - value) / 2, 0, value, 1);
            }
            Camera3D.rect = newRect;

            // The camera is moved up only for the render and then moved back, so repeated calls
            // never drift.
            Camera3D.transform.Translate(0, Camera3DPadding, 0);
            Camera3D.Render();
            Camera3D.transform.Translate(0, -Camera3DPadding, 0);

            // The previous rect is restored so later renders start from the original viewport.
            Camera3D.rect = prevRect;
        }
    }
}
