/*
 * Plays a one-shot letter tile animation. It moves the object to a serialized spawn point, sets
 * the letter text, and shows a tinted rarity badge for every rarity except Common. It also applies
 * a configured render queue to the shadow material, then plays the animation. The container stays
 * hidden from Awake until AnimateLetter runs, and is hidden again when the animation completes.
 */
using System;
using TMPro;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Enums;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView
{
    public class GiftBoxLetterTileTransferParticle : MonoBehaviour
    {
        #region Serialized public fields

        [Header("Letter tile animation")]
        [SerializeField]
        private UIAnimation _animation;

        [SerializeField]
        private GameObject _animationContainer;

        [SerializeField]
        private TextMeshPro _letterTextMesh;

        /// <summary>
        /// Assigned to transform.position, so this is a world-space position.
        /// </summary>
        [SerializeField]
        private Vector3 _spawnPoint;

        [Header("Rarity badge")]
        [SerializeField]
        private MeshRenderer _rarityBadgeMeshRenderer;

        [SerializeField]
        private GameObject _rarityBadge;

        [SerializeField]
        [Header("Shadow")]
        private MeshRenderer _shadowMesh;

        /// <summary>
        /// Applied to the shadow material on every AnimateLetter call.
        /// </summary>
        [SerializeField]
        private Int32 _shadowRenderQueue;

        #endregion

        private void Awake()
        {
            _animationContainer.Deactivate();
        }

        public void AnimateLetter(String letter, IngredientRarity rarity, Action animationStartedCallback = null, Action animationFinishedCallback = null)
        {
            // The spawn point is reapplied on every call, so a reused tile always starts from the
            // same place.
            this.transform.position = this._spawnPoint;
            _letterTextMesh.text = letter;
            _animationContainer.Activate();
            ShowRarityBadge(rarity);
            UpdateObjectShadow();

            // The started callback fires before PlayAll begins. The finished callback fires only
            // after the container has been hidden again.
            animationStartedCallback.SafeCall();
            _animation.PlayAll(() =>
            {
                _animationContainer.Deactivate();
                animationFinishedCallback.SafeCall();
            });
        }

        private void ShowRarityBadge(IngredientRarity rarity)
        {
            Color? rarityColor = GetRarityColor(rarity);

            if (rarityColor.HasValue)
            {
                this._rarityBadge.SafeSetActive(true);
                // Renderer.material gives this renderer its own material instance, so the tint
                // does not change other renderers that share the original material.
                _rarityBadgeMeshRenderer.material.SetColor("_Color", rarityColor.Value);
            }
            else
            {
                this._rarityBadge.SafeSetActive(false);
            }
        }

        private void UpdateObjectShadow()
        {
            // This also goes through Renderer.material, so the render queue change stays on this
            // shadow's own material instance.
            _shadowMesh.material.renderQueue = _shadowRenderQueue;
        }

        private Color? GetRarityColor(IngredientRarity rarity)
        {
            // A null result tells ShowRarityBadge to hide the badge.
            Color? rarityColor = null;

            // IngredientRarity.Common means no badge, and IngredientsSettings is not consulted.
            if (rarity != IngredientRarity.Common)
            {
                rarityColor = IngredientsSettings.GetRarityColor(rarity);
            }

            return rarityColor;
        }
    }
}
