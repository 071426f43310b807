/*
 * Turns a fade fraction into the alpha of this object's renderer material. The Value setter lerps
 * the fraction between the start and end alpha. It can switch the renderer off at about zero
 * alpha. It then writes the alpha into either the main color or a named color property. Renderer
 * is only assigned in OnEnable, so the setter relies on that having run.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Utilities.Fader
{
    [RequireComponent(typeof(Renderer))]
    public class MaterialAlphaFader : FaderBase
    {
        [SerializeField] string _customProperyName;
        
        [SerializeField] float _startAlpha = 0;
        [SerializeField] float _endAlpha = 1;

        [SerializeField] bool _enableRendererByAlpha;
        
        Renderer Renderer { get; set; }

        void OnEnable()
        {
            Renderer = GetComponent<Renderer>();
        }
        
        protected override float Value
        {
            set
            {
                // Lerp clamps the fraction to 0..1; with start 1 and end 0, a value of 0.25 gives
                // alpha 0.75.
                var alpha = Mathf.Lerp(_startAlpha, _endAlpha, value);

                if (_enableRendererByAlpha)
                {
                    // Near-zero alphas count as zero, so a fully faded object is hidden rather
                    // than drawn invisibly.
                    var rendererEnabled = !Mathf.Approximately(alpha, 0);
                    
                    if (Renderer.enabled != rendererEnabled) Renderer.enabled = rendererEnabled;
                }
                
                if (string.IsNullOrEmpty(_customProperyName))
                {
                    // Color is a struct, so the copy is edited and assigned back, leaving the RGB
                    // channels as the material had them.
                    var newColor = Renderer.material.color;
                    newColor.a = alpha;
                    Renderer.material.color = newColor;
                }
                else
                {
                    var newColor = Renderer.material.GetColor(_customProperyName);
                    newColor.a = alpha;
                    Renderer.material.SetColor(_customProperyName, newColor);
                }  
            }
        }
    }
}
