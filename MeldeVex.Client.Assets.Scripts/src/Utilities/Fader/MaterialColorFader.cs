/*
 * Applies a whole color to this object's renderer material, either as the main color or as a named
 * color property. The color arrives through the callback registered with GenericColorFader in
 * OnEnable. When _enableRendererByAlpha is set, a near-zero alpha also switches the renderer off.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Utilities.Fader
{
    [RequireComponent(typeof(Renderer))]
    public class MaterialColorFader : GenericColorFader
    {
        [SerializeField] string _customProperyName;
        [SerializeField] bool _enableRendererByAlpha;
        Renderer Renderer { get; set; }

        void OnEnable()
        {
            Renderer = GetComponent<Renderer>();
            
            SetColorChangedCallback(OnColorChanged);
        }
        
        void OnColorChanged(Color newColor)
        {
            if (_enableRendererByAlpha)
            {
                var rendererEnabled = !Mathf.Approximately(newColor.a, 0);
                if (Renderer.enabled != rendererEnabled) Renderer.enabled = rendererEnabled;
            }
            
            if (string.IsNullOrEmpty(_customProperyName))
            {
                // The whole color is written, so RGB changes along with alpha, unlike
                // MaterialAlphaFader.
                Renderer.material.color = newColor;
            }
            else
            {
                Renderer.material.SetColor(_customProperyName, newColor);
            }
        }
    }
}
