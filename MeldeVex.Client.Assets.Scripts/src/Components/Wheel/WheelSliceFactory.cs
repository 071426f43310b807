/*
 * Builds wheel slice GameObjects. It holds slice and color definitions, picks a prefab for each
 * slice, instantiates it, and applies slice data, textures, colors and a full-screen effect. Both
 * definition sets must be loaded before GetWheelSliceObject, since lookups use SliceDictionary and
 * ColorDefinitions directly. One overload builds a single sub-slice of a split wedge. The other
 * builds a whole slice and, for unprotected slices, attaches a separately built replacement
 * object.
 */
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Common.Models.Game;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Wheel
{
	public class WheelSliceFactory : MonoBehaviour
	{
	    /// <summary>
	    /// Used when neither the sub-slice entry nor the slice definition names a special prefab.
	    /// </summary>
	    [SerializeField]
        private WheelSliceObject _defaultSliceObjectPrefab;

		#region Public Methods
	    private SliceDictionary SliceDictionary { get; set; }

	    private Dictionary<SliceColor, ColorDefinition> ColorDefinitions { get; set; }

	    private CurrencySymbolType _currencySymbolType = CurrencySymbolType.DollarSign;
	    public CurrencySymbolType CurrencySymbolType
	    {
	        private get { return _currencySymbolType; }
	        set { _currencySymbolType = value; }
	    }

	    /// <summary>
	    /// Puts the symbol string for the current currency type in front of the plain number, with
	    /// no grouping or decimals.
	    /// </summary>
	    public string GetFormattedCurrencyText(int value)
	    {
	        return CurrencySymbolType.GetStringForCurrencySymbol() + value;
	    }

	    public bool UseDollarGraphics { get { return CurrencySymbolType == CurrencySymbolType.DollarSign; } }
	    public bool UseH2HGraphics { get { return CurrencySymbolType == CurrencySymbolType.H2HCurrency; } }

	    /// <summary>
	    /// Keeps an existing non-empty dictionary. SetSliceDefinitions always starts from a fresh
	    /// instance, so reloading never hits duplicate keys.
	    /// </summary>
	    public void SetSliceDefinitionsIfEmpty(SliceDefinitionCollection sliceDefinitions)
	    {
	        if (SliceDictionary == null || SliceDictionary.Empty)
	        {
	            SetSliceDefinitions(sliceDefinitions);
	        }
	    }

	    public void SetSliceDefinitions(SliceDefinitionCollection sliceDefinitions)
	    {
	        SliceDictionary = new SliceDictionary();
	        SliceDictionary.SetSliceDefinitionCollection(sliceDefinitions);
	    }

        /// <summary>
        /// Only a null dictionary triggers loading; one already set, even if empty, is kept.
        /// </summary>
        public void SetColorDefinitionsIfEmpty(ColorDefinitionCollection definitions)
        {
            if (ColorDefinitions == null)
            {
                SetColorDefinitions(definitions);
            }
        }

        public void SetColorDefinitions(ColorDefinitionCollection definitions)
        {
            ColorDefinitions = new Dictionary<SliceColor, ColorDefinition>();

            // On a repeated color type, the first definition stays and later ones only log a
            // warning.
            foreach (var definition in definitions.ColorDefinitions)
            {
                if (ColorDefinitions.ContainsKey(definition.ColorType))
                {
                    WoFDebug.LogWarning("trying to add same color key multiple times: " + definition.ColorType);
                }
                else
                {
                    ColorDefinitions.Add(definition.ColorType, definition);
                }
            }
        }

        /// <summary>
        /// Resolves the parent slice and the sub-slice at the index separately. The sub-slice's own
        /// definition supplies textures. The parent definition's SubSlices entry at the same index
        /// supplies the prefab, the apply flag and the effect override.
        /// </summary>
        public WheelSliceObject GetWheelSliceObject(Slice slice, int subSliceIndex, bool wheelElement = true)
        {
            var subSlice    = slice.GetSubSlice(subSliceIndex);
            var sliceDefinition    = SliceDictionary.GetSliceDefinition(slice);
            var subSliceDefinition = SliceDictionary.GetSliceDefinition(subSlice);

            if (subSliceDefinition == null)
                WoFDebug.LogError(string.Format("Slice definition not found: {0} {1}", subSlice.Type, subSlice.Amount));

            if (subSliceIndex > sliceDefinition.SubSlices.Length - 1)
                WoFDebug.LogError("subslice out of range: " + subSliceIndex + " for slice type: " + subSlice.Type);
            var subSliceDef   = sliceDefinition.SubSlices[subSliceIndex];
            // first load special prefab if we have one
            WheelSliceObject prefab  = subSliceDef.SpecialPrefab ?? sliceDefinition.SpecialPrefab ?? _defaultSliceObjectPrefab;

            WheelSliceObject sliceInstance = SpawnWheelSliceObject(prefab);
            sliceInstance.Init(this);

            // and always apply slice settings 
            sliceInstance.SetSlice(subSlice, wheelElement);

            // apply definition info
            if (subSliceDef.ApplySliceDefinition && subSliceDefinition != null)
            {
                ApplySliceDefinition(sliceInstance, subSliceDefinition);
            }

            ApplySliceColor(sliceInstance, slice);

            // Full-screen effect priority: the sub-slice entry's FullScreenPrefab, then any effect
            // already on the instance from its prefab or ApplySliceDefinition, then the sub-slice
            // definition's effect, then the parent's.
            if (subSliceDef.FullScreenPrefab != null)
            {
                sliceInstance.FullScreenWedgeEffectPrefab = subSliceDef.FullScreenPrefab;
            }
            else if (sliceInstance.FullScreenWedgeEffectPrefab == null)
            {
                sliceInstance.FullScreenWedgeEffectPrefab = (subSliceDefinition != null ? subSliceDefinition.FullScreenEffect : null) ?? sliceDefinition.FullScreenEffect;
            }
            return sliceInstance;
        }

        /// <summary>
        /// Always sets the texture and side. Texture2 and the full-screen effect overwrite only
        /// when the definition has them, so prefab values survive otherwise.
        /// </summary>
        private void ApplySliceDefinition(WheelSliceObject sliceInstance, SliceDefinition sliceDefinition)
        {

            sliceInstance.SetTexture(sliceDefinition.Texture);
            sliceInstance.SetSide(sliceDefinition.RightSide);
            if (sliceDefinition.Texture2 != null)
            {
                sliceInstance.SetTexture2(sliceDefinition.Texture2);
            }
            if (sliceDefinition.FullScreenEffect != null)
            {
                sliceInstance.FullScreenWedgeEffectPrefab = sliceDefinition.FullScreenEffect;
            }
        }

        private void ApplySliceColor(WheelSliceObject sliceInstance, Slice slice)
        {
            // Only money and league wedges use their own color. Every other slice looks up the
            // None entry, and with no definition for that key the prefab colors stay.
            var sliceColor = slice.IsMoneyWedge() || slice.IsLeagueWedge() ? slice.Color : SliceColor.None;
            var colorDefinition = GetColorDefinition(sliceColor);
            if (colorDefinition == null)
                return;
            sliceInstance.SetColors(colorDefinition.InnerColor, colorDefinition.OuterColor);
        }

	    /// <summary>
	    /// A missing definition is logged, and the default prefab is used without definition
	    /// textures.
	    /// </summary>
	    public WheelSliceObject GetWheelSliceObject(Slice slice, Slice replacementSlice = null, bool wheelElement = true)
        {
            var sliceDefinition = SliceDictionary.GetSliceDefinition(slice);

            if (sliceDefinition == null)
                WoFDebug.LogError(string.Format("Slice definition not found: {0} {1}", slice.Type, slice.Amount));

            WheelSliceObject prefab = (sliceDefinition != null ? sliceDefinition.SpecialPrefab : null) ?? _defaultSliceObjectPrefab;
            WheelSliceObject sliceInstance = SpawnWheelSliceObject(prefab);
            sliceInstance.Init(this);
            int? replacementValue = null;
            // The replacement amount is shown only off the wheel, on a protected slice with a
            // replacement. For example, a protected slice resolved to 900 passes 900 to SetSlice.
            // Protected slices never get an attached replacement object.
            if (!wheelElement && slice.HasProtectionBuff && replacementSlice != null)
            {
                replacementValue = replacementSlice.TotalAmount;
            }
            sliceInstance.SetSlice(slice, wheelElement, replacementValue);
            if (sliceDefinition != null)
            {
                ApplySliceDefinition(sliceInstance, sliceDefinition);
            }
            ApplySliceColor(sliceInstance, slice);
            if (replacementSlice != null && !slice.HasProtectionBuff)
            {
                AddReplacementSlice(sliceInstance, replacementSlice);
            }

            return sliceInstance;
        }

        /// <summary>
        /// The replacement is built through the main overload with no replacement of its own, so
        /// nesting stops at one level.
        /// </summary>
        void AddReplacementSlice(WheelSliceObject mainSliceObject, Slice replacementSlice)
        {
            var replacementSliceObject = GetWheelSliceObject(replacementSlice);
            AddReplacementSlice(mainSliceObject, replacementSliceObject);
        }

        void AddReplacementSlice(WheelSliceObject mainSliceObject, WheelSliceObject replacementSliceObject)
        {
            mainSliceObject.AttachReplacementSliceObject(replacementSliceObject);
        }

        private ColorDefinition GetColorDefinition(SliceColor color)
        {
            ColorDefinition definition;
            return ColorDefinitions.TryGetValue(color, out definition) ? definition : null;
        }

        /// <summary>
        /// Destroy removes the GameObject at the end of the current frame, not immediately.
        /// </summary>
        public void Despawn(WheelSliceObject obj)
        {
            Destroy(obj.gameObject);
        }

        public WheelSliceObject SpawnWheelSliceObject(WheelSliceObject prefab)
        {
            return prefab.InstantiateThis<WheelSliceObject>();
        }
	    #endregion
	}
}
