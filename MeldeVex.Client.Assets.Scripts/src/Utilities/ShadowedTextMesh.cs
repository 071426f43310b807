using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    // Depth precision makes this exceedingly difficult to do in a shader. Using one TextMesh to overlay the second helps prevent z-fighting.
    public class ShadowedTextMesh : MonoBehaviour
    {
        /// <summary>
        /// Both meshes must be assigned; the setter writes the same string to each so the shadow
        /// always matches.
        /// </summary>
        [SerializeField] private TextMesh _shadowTextMesh;
        [SerializeField] private TextMesh _textMesh;

        public string Text
        {
            get
            {
                return _textMesh.text;
            }
            set
            {
                _textMesh.text = value;
                _shadowTextMesh.text = value;
            }
        }
    }
}
