/*
 * Copies the public Value into a float property of the target renderer's material. Update writes
 * only when Value differs from the last written value. In play mode it writes the renderer's own
 * material instance; in the editor, if enabled, it writes the shared material. Awake and the
 * editor button read the material's current value back into Value.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Attributes;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    [ExecuteInEditMode]
    public class FloatAnimationHelper : MonoBehaviour
    {
        float _lastValue { get; set; }

        [SerializeField] bool _updateInEditMode;

        [SerializeField] Renderer _targetRenderer;
        [SerializeField] string _materialPropertyName = "_Slider";

        public float Value;

        void Awake()
        {
            UpdateWithMaterialValue();
        }
        
        public void Update()
        {
            // Writes in edit mode change the shared material asset, so they only happen when
            // _updateInEditMode is set.
            if (Application.isPlaying == false && _updateInEditMode == false) return;
            
            if (Value != _lastValue)
            {
                if (Application.isPlaying)
                    _targetRenderer.material.SetFloat(_materialPropertyName, Value);
                else
                    _targetRenderer.sharedMaterial.SetFloat(_materialPropertyName, Value);
                _lastValue = Value;
            }
        }
        
        [EditorButton(DisableInEditMode = false)]
        void UpdateWithMaterialValue()
        {
            if (Application.isEditor)
                Value = _targetRenderer.sharedMaterial.GetFloat(_materialPropertyName);
            else
                Value = _targetRenderer.material.GetFloat(_materialPropertyName);
            // Syncing _lastValue stops Update from writing the value it just read straight back.
            _lastValue = Value;
        }
    }
}
