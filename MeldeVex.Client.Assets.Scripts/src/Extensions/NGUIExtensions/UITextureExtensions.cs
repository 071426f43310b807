/*
 * Assigns a texture to a UITexture and then resizes the widget to match the texture's
 * width-to-height ratio.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions
{
    public static class UITextureExtensions
    {
        public static void SafeSetTextureAndAdjustAspectRatio(this UITexture widget, Texture texture)
        {
            if (widget != null)
            {
                widget.mainTexture = texture;

                // A null texture is still assigned and clears the texture, but the widget keeps
                // its current size.
                if (texture != null)
                {
                    // Float casts avoid integer division: 512×256 gives 2.0, not 2.
                    widget.aspectRatio = (float) texture.width / (float) texture.height;
                    widget.RecalculateDimensionsForAspectRatio();
                }
            }
        }
    }
}
