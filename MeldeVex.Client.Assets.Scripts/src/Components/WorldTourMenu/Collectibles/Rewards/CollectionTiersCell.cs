/*
 * Shows a row of tier markers for a collection. Each inspector-configured TierCellEntry gets a
 * completed or future sprite, depending on its index against the completion count, and only the
 * entry at the current tier also shows the current-tier sprite. Sprite names come from serialized
 * fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards
{
    /// <summary>
    /// One marker slot as wired in the inspector; IntroAnimation is not used by UpdateTiers.
    /// </summary>
    [Serializable] // Inspector friendly
    public class TierCellEntry
    {
        public UISprite CompletedSprite;
        public UISprite CurrentSprite;
        public UISprite FutureSprite;
        public SingleAnimation IntroAnimation;
    }

    public class CollectionTiersCell : MonoBehaviour
    {
        #region member variables

        [SerializeField]
        private string _completedCollectionTierSpriteName;

        [SerializeField]
        private string _currentCollectionTierSpriteName;

        [SerializeField]
        private string _futureCollectionTierSpriteName;

        [SerializeField]
        private List<TierCellEntry> _tierCellEntries;

        #endregion

        #region public methods

        /// <summary>
        /// Example: with 1 completion and current tier 1, entry 0 shows completed, entries 1 and 2
        /// show future, and entry 1 also shows the current sprite.
        /// </summary>
        public void UpdateTiers(int currentTier, int completions)
        {
            for (int i = 0; i < _tierCellEntries.Count; i++)
            {
                TierCellEntry tierCellEntry = _tierCellEntries[i];
                // Empty list slots from the inspector are skipped, not treated as errors.
                if (tierCellEntry == null)
                {
                    continue;                  
                }
                if (i < completions)
                {
                    tierCellEntry.CompletedSprite.SafeSetSpriteOrDeactivate(_completedCollectionTierSpriteName);
                    tierCellEntry.FutureSprite.SafeDeactivate();
                }
                else
                {
                    tierCellEntry.CompletedSprite.SafeDeactivate();
                    tierCellEntry.FutureSprite.SafeSetSpriteOrDeactivate(_futureCollectionTierSpriteName);
                }

                bool isCurrentTier = i == currentTier;
                // The current sprite is turned off on every other entry, so only one current
                // marker stays visible per update.
                tierCellEntry.CurrentSprite.SafeSetActive(isCurrentTier);
                if (isCurrentTier)
                {
                    tierCellEntry.CurrentSprite.SafeSetSpriteOrDeactivate(_currentCollectionTierSpriteName);
                }
            }
        }

        #endregion
    }
}
