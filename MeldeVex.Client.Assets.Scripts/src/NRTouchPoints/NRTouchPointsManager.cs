/*
 * Draws an image at each active touch point through one hidden renderer object created on demand.
 * CreateRenderer builds a persistent GameObject holding the nested renderer component and turns
 * rendering on. The static RenderingEnabled property forwards to that component; before
 * CreateRenderer it logs an error, and the getter returns false. The renderer loads its texture
 * once in Awake and redraws every touch in each OnGUI call.
 */
using UnityEngine;

namespace NRTouchPoints
{
    public class NRTouchPointsManager
    {
        /// <summary>
        /// Stays null until CreateRenderer runs; a second call is refused, so at most one renderer
        /// exists.
        /// </summary>
        private static NRTouchPointsRenderer _renderer = null;

        public static bool RenderingEnabled
        {
            get
            {
                if (_renderer == null)
                {
                    WoFDebug.LogError("Renderer is not created, please call CreateRenderer to create one");
                    return false;
                }

                return _renderer.RenderingEnabled;
            }
            set
            {
                if (_renderer == null)
                {
                    WoFDebug.LogError("Renderer is not created, please call CreateRenderer to create one");
                    return;
                }

                _renderer.RenderingEnabled = value;
            }
        }

        public static void CreateRenderer()
        {
            if (_renderer != null)
            {
                WoFDebug.LogError("Renderer already exists!");
                return;
            }

            GameObject renderObject = new GameObject();
            renderObject.name = NRTouchPointsConstants.NRTouchPointsRendererGameObjectName;
            _renderer = renderObject.AddComponent<NRTouchPointsRenderer>();
            // Keeps the renderer across scene loads, so this static reference never points at a
            // destroyed object.
            Object.DontDestroyOnLoad(renderObject);
            // Goes through the static property, whose null check now passes because _renderer was
            // just assigned.
            RenderingEnabled = true;
        }

        private class NRTouchPointsRenderer : MonoBehaviour
        {
            private Texture _NRTouchImageTexture;

            public bool RenderingEnabled{ get; set; }

            void Awake()
            {
                _NRTouchImageTexture =
                    Resources.Load(NRTouchPointsConstants.NRTouchImageResourcePath) as Texture;
            }


            void OnGUI()
            {
                if (RenderingEnabled == true)
                {
                    foreach (var touch in Input.touches)
                    {
                        // Touch y grows upward but GUI y grows downward, hence Screen.height minus
                        // y, then half the texture size is subtracted. For example, a 60x60
                        // texture touched at (100, 300) on a 1000-pixel-high screen gives a rect
                        // at (70, 670).
                        GUI.DrawTexture(
                            new Rect(
                                touch.position.x - (_NRTouchImageTexture.width / 2f),
                                Screen.height - touch.position.y - (_NRTouchImageTexture.height / 2f),
                                NRTouchPointsConstants.NRTouchImageWidth,
                                NRTouchPointsConstants.NRTouchImageHeight
                            ), _NRTouchImageTexture, ScaleMode.ScaleToFit);
                    }
                }
            }
        }

        private static class NRTouchPointsConstants
        {
            public const string NRTouchImageResourcePath = "NRTouchImage";
            public const string NRTouchPointsRendererGameObjectName = "NRTouchpointsRenderer";
            /// <summary>
            /// Drawn size in GUI pixels, separate from the texture's own size; ScaleToFit keeps its
            /// aspect ratio inside this box.
            /// </summary>
            public const float NRTouchImageWidth = 60.0f;
            public const float NRTouchImageHeight = 60.0f;
        }
    }
}
