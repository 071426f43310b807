/*
 * Sets a sprite, a texture and a label through write-only properties; an empty sprite name or a
 * null texture hides that widget instead of assigning it.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions.EnumerableExtensions;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
	public class UISpriteAndLabel : MonoBehaviour
	{
		[SerializeField]
		private UISprite _sprite;

		[SerializeField]
		private UITexture _texture;

		[SerializeField]
		private UILabel _label;

		public string SpriteName
		{
			set
			{
				// Null and empty names both hide the sprite.
				if (value.IsNullOrEmpty())
				{
					_sprite.SafeDeactivate();
				}
				else
				{
					_sprite.SafeActivate();
					if (_sprite != null)
					{
						_sprite.spriteName = value;
					}
				}
			}
		}

		public Texture Texture
		{
			set
			{
				if (value == null)
				{
					_texture.SafeDeactivate();
				}
				else
				{
					_texture.SafeActivate();
					_texture.SafeSetTextureAndAdjustAspectRatio(value);
				}
			}
		}

		public string Text
		{
			set
			{
				_label.text = value;
			}
		}
	}
}
