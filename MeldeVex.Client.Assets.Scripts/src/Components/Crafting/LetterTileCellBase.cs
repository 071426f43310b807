/*
 * Base tile component that holds the letter sprite, the label and the reward effects, and applies
 * rarity visuals. Common hides the rarity sprite. Any other rarity shows it in the rarity colour
 * and also colours the particle systems and the effect badge material. Awake hides the reward
 * effects, and subclasses reach the parts through protected properties.
 */
using System.Collections.Generic;

using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;

using UnityEngine;

using MeldeVex.Common.Enums;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
	public class LetterTileCellBase : MonoBehaviour
	{
		#region External References

		[Header("Base UI")]
		[SerializeField] private UISprite _letterTileSprite;
		[SerializeField] private UISprite _letterRaritySprite;
		[SerializeField] private UILabel _letterLabel;

		[Header("Reward FX")]
		[SerializeField] private GameObject _rewardFx;
		[SerializeField] private GameObject _rarityBadgeFx;
		[SerializeField] private MeshRenderer _rarityBadgeMeshRendererFx;
		[SerializeField] private UILabel _letterLabelFx;
		[SerializeField] private List<ParticleSystem> _particleSystems;

		#endregion

		private IngredientRarity _rarity;

		protected UISprite LetterTileSprite { get { return _letterTileSprite; } }
		protected UISprite LetterRaritySprite { get { return _letterRaritySprite; } }
		protected UILabel LetterLabel { get { return _letterLabel; } }
		protected GameObject RewardFx { get { return _rewardFx; } }
		protected GameObject RarityBadgeFx { get { return _rarityBadgeFx; } }

		protected Color LetterTileSpriteColor { set { if (_letterTileSprite != null) _letterTileSprite.color = value; } }

		/// <summary>
		/// The setter writes the same text to both the normal label and the effects label; the
		/// getter returns null when no label is assigned.
		/// </summary>
		public string Letter { get { return _letterLabel != null ? _letterLabel.text : null; } set { _letterLabel.SafeSetText(value); _letterLabelFx.SafeSetText(value); } }

		public IngredientRarity Rarity
		{
			get
			{
				return _rarity;
			}
			set
			{
				_rarity = value;

				// The rarity value is stored first, but with no rarity sprite the particles and
				// the badge are left unchanged.
				if (_letterRaritySprite == null)
				{
					return;
				}

				// For Common, hasRarity is false: the sprite is hidden, the particle colours are
				// untouched, and the badge is hidden but its material still gets Common's colour.
				var hasRarity = (_rarity != IngredientRarity.Common);
				var rarityColor = IngredientsSettings.GetRarityColor(_rarity);
				
				_letterRaritySprite.gameObject.SafeSetActive(hasRarity);

				if (hasRarity)
				{
					_letterRaritySprite.color = rarityColor;

					foreach (var ps in _particleSystems)
					{
						// Only the start colour changes, so particles already emitted keep their
						// old colour.
						ps.startColor = rarityColor;
					}
				}

				SetupFxRarityBadge(hasRarity, rarityColor);
			}
		}

		private void SetupFxRarityBadge(bool badgeEnabled, Color color)
		{
			// The badge is changed only when the badge object, its renderer and the material are
			// all present.
			if (_rarityBadgeFx != null && _rarityBadgeMeshRendererFx != null && _rarityBadgeMeshRendererFx.material != null)
			{
				_rarityBadgeFx.SafeSetActive(badgeEnabled);
				_rarityBadgeMeshRendererFx.material.SetColor("_Color", color);
			}
		}

		protected virtual void Awake()
		{
			_rewardFx.SafeSetActive(false);
		}
	}
}
