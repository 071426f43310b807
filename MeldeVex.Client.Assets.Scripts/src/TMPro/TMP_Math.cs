/*
 * Declares a serializable pair of regular and italic font assets, plus masking offset modes and
 * masking types.
 */
using System;
using UnityEngine;

namespace TMPro
{
    [Serializable]
    public struct TMP_FontWeights
    {
        public TMP_FontAsset regularTypeface;
        public TMP_FontAsset italicTypeface;
    }

    public enum MaskingOffsetMode
    {
        Percentage,
        Pixel
    }

    public enum MaskingTypes
    {
        /// <summary>
        /// The explicit values 0 to 2 keep stored values tied to the same members even if the
        /// members are reordered.
        /// </summary>
        MaskOff = 0,
        MaskHard = 1,
        MaskSoft = 2
    }    
}
