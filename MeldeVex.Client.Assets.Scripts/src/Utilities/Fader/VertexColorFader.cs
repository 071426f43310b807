/*
 * Paints one color into every vertex color of this object's mesh whenever the callback registered
 * in OnEnable fires. It can also hide the MeshRenderer while the alpha is about zero.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Utilities.Fader
{
    [RequireComponent(typeof(MeshRenderer))]
    public class VertexColorFader : GenericColorFader
    {
        MeshRenderer Renderer { get; set; }
        MeshFilter MeshFilter { get; set; }
        [SerializeField] bool _enableRendererByAlpha;
        void OnEnable()
        {
            Renderer = GetComponent<MeshRenderer>();
            MeshFilter = GetComponent<MeshFilter>();
            
            SetColorChangedCallback(OnColorChanged);
        }
        void OnColorChanged(Color newColor)
        {
            if (_enableRendererByAlpha)
            {
                var rendererEnabled = !Mathf.Approximately(newColor.a, 0);
                if (Renderer.enabled != rendererEnabled) Renderer.enabled = rendererEnabled;
            }
            
            // Color32 holds byte channels, so float channels are scaled to 0..255; alpha 0.2
            // becomes 51 and 1 becomes 255.
            Color32 color32 = newColor;
            var colors = MeshFilter.mesh.colors32;
            // A mesh without vertex colors yields no entries, so a new array sized to the vertex
            // count is filled instead.
            if (colors.IsNullOrEmpty())
            {
                colors = new Color32[MeshFilter.mesh.vertexCount];
            }
            
            for (var i = 0; i < colors.Length; i++)
            {
                colors[i] = color32;
            }

            // mesh.colors32 returns a copy, so the edited array only takes effect once it is
            // assigned back.
            MeshFilter.mesh.colors32 = colors;
        }
    }
}
