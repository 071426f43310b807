/*
 * Shows a Pat image on the attached UI2DSprite, loading it by name when the object wakes and again
 * each time PatName is set. Loading is asynchronous through PatAssetHelper, and an empty name
 * clears the sprite instead.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;

using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Pat
{
	[RequireComponent(typeof(UI2DSprite))]
	public class PatUISprite : MonoBehaviour
	{
		[SerializeField]
		private string _patName;

		private UI2DSprite _sprite;

		public UI2DSprite Sprite
		{
			get
			{
				if (_sprite == null)
				{
					_sprite = GetComponent<UI2DSprite>();
				}
				return _sprite;
			}
		}

		private void Awake()
		{
			this.UpdatePat();
		}

		public string PatName
		{
			get { return this._patName; }
			set
			{
				this._patName = value;
				this.UpdatePat();
			}
		}

		private void UpdatePat()
		{
			if (!string.IsNullOrEmpty(this.PatName))
			{
				this.LoadPat();
			}
			else
			{
				Sprite.sprite2D = null;
			}
		}

		private void LoadPat()
		{
			WoFDebug.Log("PATPAT: Loading pat: " + this.PatName);
			Singleton<PatAssetHelper>.Instance.GetImageOrDefault(this.PatName, (Sprite asset) =>
			{
				// Check destroyed state after return
				if (this.IsInvalidOrDestroyed() || asset == null)
				{
					// A null result keeps the previous sprite rather than clearing it.
					return;
				}
				
				SetPat(asset);
			});
		}

		internal void SetPat(Sprite patSprite)
		{
			Sprite.sprite2D = patSprite;
			// Matches the widget to the sprite's shape; for example, bounds of 4 by 2 give an
			// aspect ratio of 2 before the dimensions are recalculated.
			Sprite.aspectRatio = patSprite.bounds.size.x / patSprite.bounds.size.y ;
			Sprite.RecalculateDimensionsForAspectRatio();
		}
	}
}
