/*
 * Serializable data describing a wheel slice: its amount, two textures, a side flag, an optional
 * special prefab, sub-slices and a full-screen effect. An upgradable slice can swap in a different
 * definition when one of the active buff categories matches one of its upgrade entries.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions.EnumerableExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.Wheel
{
    [Serializable]
    public class SliceDefinition
    {
        public int Amount = 0;
        public Texture Texture;
        public Texture Texture2;
        public bool RightSide;
        public WheelSliceObject SpecialPrefab;
        public SubSliceDefinition[] SubSlices;
        public FullScreenWedgeEffect FullScreenEffect;
    }

    [Serializable]
    public class UpgradableSliceDefinition : SliceDefinition
    {
        public List<SliceUpgradeDefinition> UpgradeDefinitions = new List<SliceUpgradeDefinition>();

        /// <summary>
        /// Returns the first upgrade, in list order, whose category is among the active ones. With
        /// no categories, no match, or a match lacking a definition, it returns the slice itself.
        /// For example, categories [X] and upgrades [Y, X] return the second upgrade's definition.
        /// </summary>
        public SliceDefinition GetSliceDefinition(IEnumerable<String> activeBuffCategories = null)
        {
            if (activeBuffCategories.IsNullOrEmpty())
            {
                return this;
            }

            var matchingDefinition = UpgradeDefinitions.FirstOrDefault(def => activeBuffCategories.Contains(def.UpgradeCategory));
            if (matchingDefinition == null || matchingDefinition.UpgradedSliceDefinition == null)
            {
                return this;
            }

            return matchingDefinition.UpgradedSliceDefinition;
        }
    }

    [Serializable]
    public class SliceUpgradeDefinition
    {
        public String UpgradeCategory;
        /// <summary>
        /// Starts as an empty definition rather than null, so a matched upgrade has a definition
        /// until one is assigned or cleared.
        /// </summary>
        public SliceDefinition UpgradedSliceDefinition = new SliceDefinition();
    }

    [Serializable]
    public class SubSliceDefinition
    {
        public WheelSliceObject SpecialPrefab;
        public FullScreenWedgeEffect FullScreenPrefab;
        /// <summary>
        /// Per sub-slice prefab and full-screen effect, with a flag for whether the parent slice
        /// definition also applies.
        /// </summary>
        public bool ApplySliceDefinition;
    }
}
