/*
 * Copies the public Color field into a renderer material's colour property whenever it changes, so
 * animating the field animates the material; caching the last applied colour makes unchanged
 * frames do nothing.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Attributes;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    public class ColorAnimationHelper : MonoBehaviour
    {
        public Color Color;

        [SerializeField]
        private Renderer _targetRenderer;
        [SerializeField]
        private string _materialColorProperty = "_Color";

        private Color _lastColor
        {
            get;
            set;
        }

        private void Awake()
        {
            // Seeds Color from the material so the first Update does not overwrite it with the
            // field's default.
            UpdateWithMaterialColor();
        }

        public void Update()
        {
            if (Color != _lastColor)
            {
                _targetRenderer.material.SetColor(_materialColorProperty, Color);
                _lastColor = Color;
            }
        }

        [EditorButton(DisableInEditMode = false)]
        private void UpdateWithMaterialColor()
        {
            // In the editor the shared material is read, because reading renderer.material creates
            // a per-renderer copy.
            Color = Application.isEditor ? 
                _targetRenderer.sharedMaterial.GetColor(_materialColorProperty) : 
                _targetRenderer.material.GetColor(_materialColorProperty);

            _lastColor = Color;   
        }
    }
}
