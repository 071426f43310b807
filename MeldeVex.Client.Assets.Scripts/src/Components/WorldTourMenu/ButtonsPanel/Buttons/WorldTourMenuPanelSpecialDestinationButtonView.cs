/*
 * Extends the panel button view with special destination content: a location icon, a spawned
 * location effect, an event timer label and a collection tiers cell. The icon and effect setters
 * ignore null input, and the effect setter first destroys any earlier effect. The tiers cell is
 * created from a prefab on first use and reused for every later tier update.
 */
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel.Buttons
{
    public class WorldTourMenuPanelSpecialDestinationButtonView : WorldTourMenuPanelButtonView
    {
        /// <summary>
        /// Groups the fields below under a heading in the Unity inspector.
        /// </summary>
        [Header("Special Destination")]

        [SerializeField] private UITexture _locationIconTexture;
        [SerializeField] private Transform _locationFxSpawnContainer;
        [SerializeField] private RenderQueueModifier _renderQueueModifier;

        [SerializeField] private UILabel _timerLabel;

        [SerializeField] private CollectionTiersCell _collectionTiersCellPrefab;
        [SerializeField] private Transform _collectionTiersCellContainer;
        private CollectionTiersCell CollectionTiersCell { get; set; }

        internal string Timer
        {
            set
            {
                // A null or empty timer shows as EVENT ENDED rather than as a blank label.
                string timer = string.IsNullOrEmpty(value) ? "EVENT ENDED" : value;
                _timerLabel.SafeSetText(timer);
            }
        }

        internal void InstantiateLocationIcon(Texture locationIconTexture)
        {
            // If either texture is missing, the call does nothing and the previous icon stays.
            if (_locationIconTexture != null && locationIconTexture != null)
            {
                _locationIconTexture.SafeSetTexture(locationIconTexture);
            }
        }

        internal void InstantiateLocationFx(GameObject locationFxPrefab)
        {
            // Old effects are cleared even when the new prefab is null, so passing null removes
            // the effect.
            ClearLocationFx();
            if (_locationFxSpawnContainer != null &&
                locationFxPrefab != null)
            {
                GameObject locationFxObject = Instantiate(locationFxPrefab);
                locationFxObject.InitTransform(_locationFxSpawnContainer);
                if (_renderQueueModifier != null)
                {
                    // Reset only after the new effect object has been parented under the
                    // container.
                    _renderQueueModifier.ResetRenderers();
                }
            }
        }

        private void ClearLocationFx()
        {
            if (_locationFxSpawnContainer != null)
            {
                // Unity's Destroy takes effect at the end of the frame, so childCount does not
                // shrink inside the loop and every child is visited by index.
                for (int childIndex = 0; childIndex < _locationFxSpawnContainer.childCount; childIndex++)
                {
                    Destroy(_locationFxSpawnContainer.GetChild(childIndex).gameObject);
                }
            }
        }

        internal void SetCollectionCompletionTier(int currentTier, int completions)
        {
            // Created lazily on the first call; later calls reuse the same cell.
            if (CollectionTiersCell == null)
            {
                CreateCollectionTierCell();
            }

            CollectionTiersCell.UpdateTiers(currentTier, completions);
        }

        private void CreateCollectionTierCell()
        {
            WoFDebug.Assert(_collectionTiersCellPrefab != null && _collectionTiersCellContainer != null,
                "Cannot create Collection Tier Cell for Special Destination");

            CollectionTiersCell = _collectionTiersCellPrefab.InstantiateWithParent(_collectionTiersCellContainer, true);
            // Depth offset of 300, the same value the controller sets as BaseDepth.
            CollectionTiersCell.AddWidgetDepth(300);
        }
    }
}
