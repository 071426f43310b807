/*
 * Maps each slice type to its visual definition and resolves the definition for a concrete slice.
 * SetSliceDefinitionCollection loads a collection by filing seventeen of its properties under
 * fixed slice types. GetSliceDefinition then looks up the slice's type. When the stored definition
 * is upgradable, it narrows that definition using the set of buff categories the slice carries.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.Wheel
{
    public class SliceDictionary
    {
        #region Constructors
        public SliceDictionary()
        {
            Init();
        }
        #endregion

        #region Public Properties
        public bool Empty
        {
            get { return NormalSliceDefinitions.Count == 0; }
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Keyed by slice type. Dictionary.Add throws ArgumentException on a repeated key, so each
        /// type can be added only once per instance, and a second SetSliceDefinitionCollection call
        /// on the same instance fails on its first entry.
        /// </summary>
        private Dictionary<SliceType, SliceDefinition>          NormalSliceDefinitions { get; set; }
        #endregion

        #region Private Methods
        private void Init()
        {
            NormalSliceDefinitions = new Dictionary<SliceType, SliceDefinition>();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Collection properties are paired with slice types by hand. A null property is still
        /// stored, and GetSliceDefinition then returns null for that type.
        /// </summary>
        public void SetSliceDefinitionCollection(SliceDefinitionCollection collection)
		{
			AddSliceDefinition(collection.Bankrupt  , SliceType.Bankrupt);
			AddSliceDefinition(collection.Bronze    , SliceType.BronzeEnvelope);
			AddSliceDefinition(collection.Gold      , SliceType.GoldEnvelope);
			AddSliceDefinition(collection.LoseTurn  , SliceType.LoseATurn);
			AddSliceDefinition(collection.Prize     , SliceType.Prize);
			AddSliceDefinition(collection.Silver    , SliceType.SilverEnvelope);
			AddSliceDefinition(collection.Money     , SliceType.Money);
			AddSliceDefinition(collection.FreePlay  , SliceType.FreePlay);
			AddSliceDefinition(collection.Multiplier, SliceType.Multiplier);
			AddSliceDefinition(collection.ThreeInOne, SliceType.ThreeInOne);
            AddSliceDefinition(collection.Surprise  , SliceType.Surprise);
            AddSliceDefinition(collection.BrassLeague  , SliceType.BrassLeague);
            AddSliceDefinition(collection.BronzeLeague  , SliceType.BronzeLeague);
            AddSliceDefinition(collection.SilverLeague  , SliceType.SilverLeague);
            AddSliceDefinition(collection.GoldLeague  , SliceType.GoldLeague);
            AddSliceDefinition(collection.PlatinumLeague, SliceType.PlatinumLeague);
            AddSliceDefinition(collection.DiamondLeague, SliceType.DiamondLeague);
        }

		public void AddSliceDefinition(SliceDefinition slice, SliceType type)
		{
			NormalSliceDefinitions.Add(type, slice);
		}

		public SliceDefinition GetSliceDefinition(Slice slice)
		{
			if (NormalSliceDefinitions.ContainsKey(slice.Type))
            {
                SliceDefinition sliceDefinition = NormalSliceDefinitions[slice.Type];

                var upgradableSliceDefinition = sliceDefinition as UpgradableSliceDefinition;
                if (upgradableSliceDefinition == null)
                {
                    return sliceDefinition;
                }

                // Buffed slices pass their active categories to the upgradable definition; an
                // unbuffed slice passes an empty set.
                var activeSliceBuffCategories = GetActiveSliceBuffCategories(slice);
                return upgradableSliceDefinition.GetSliceDefinition(activeSliceBuffCategories);
            }
            WoFDebug.ThrowException(string.Format("No definition configured for slice type: {0} ({1})", slice.Type, (int)slice.Type));
            return null;
        }

        /// <summary>
        /// Builds a set of up to three category names. For example, a slice with a prize buff and a
        /// BuffAmount of 250 yields WedgePrizeSticker and WedgeCashValue. Any nonzero BuffAmount,
        /// negative included, counts as a cash buff.
        /// </summary>
        private static IEnumerable<string> GetActiveSliceBuffCategories(Slice slice)
        {
            var categorySet = new HashSet<string>();

            if (slice.HasPrizeBuff)
            {
                categorySet.Add("WedgePrizeSticker");
            }
            if (slice.HasProtectionBuff)
            {
                categorySet.Add("WedgeProtection");
            }
            if (slice.BuffAmount != 0)
            {
                categorySet.Add("WedgeCashValue");
            }

            return categorySet;
        }
        #endregion
    }
}
