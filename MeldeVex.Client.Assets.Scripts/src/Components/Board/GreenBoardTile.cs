/*
 * Sets the "_Tint" color on the blocked renderer's shared material, so every renderer using that
 * material changes too; a missing renderer or material is skipped silently.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Board
{
    public class GreenBoardTile : MonoBehaviour
    {
        [SerializeField]
        private Renderer _blockedRenderer;

        public Color SharedBlockedColor
        {
            set
            {
                if (_blockedRenderer != null && _blockedRenderer.sharedMaterial != null)
                {
                    _blockedRenderer.sharedMaterial.SetColor("_Tint", value);
                }
            }
        }
    }
}
