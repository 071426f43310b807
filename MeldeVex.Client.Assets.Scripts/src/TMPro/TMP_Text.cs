using UnityEngine;

namespace TMPro
{
    public enum CaretPosition
    {
        /// <summary>
        /// None is zero, which is also the value of an unassigned CaretPosition.
        /// </summary>
        None = 0,
        Left = 1,
        Right = 2
    }

    /// <summary>
    /// Vertex sorting order for Greyscale transferred glyphs.
    /// </summary>
    public enum VertexSortingOrder
    {
        Normal,
        Reverse,
        Depth
    }

    /// <summary>
    /// Options for is the text renderered to the UI or not. Can be used for text masking.
    /// </summary>
    public enum TextRenderFlags
    {
        /// <summary>
        /// Render is 0xFF with all eight low bits set; DontRender is zero.
        /// </summary>
        DontRender = 0x0,
        Render = 0xFF
    }

    /// <summary>
    /// Defines how texture will be mapped.
    /// </summary>
    public enum TextureMappingOptions
    {
        Character,
        Line,
        Paragraph,
        MatchAspect
    }

    /// <summary>
    /// How the Overflow characters will affect the text if overflow settings are set to truncate.
    /// </summary>
    public enum TextOverflowModes
    {
        /// <summary>
        /// Text will continue beyond the target region and overflow.
        /// </summary>
        Overflow = 0,

        /// <summary>
        /// A custom or default "..." ellipsis character will be displayed for the portion of the text that exceeds the extents of the target text region.
        /// </summary>
        Ellipsis = 0X1,

        /// <summary>
        /// Text will be masked or hard cut to the extents of the target text region.
        /// </summary>
        Masking = 0X2,

        /// <summary>
        /// Text will be truncated to the extents of the target  text region.
        /// </summary>
        Truncate = 0x3,

        /// <summary>
        /// Overflow characters are truncated and made accessible via a vertical and/or horizontal scroll bars.
        /// </summary>
        ScrollRect = 0x4,

        /// <summary>
        /// Members run from 0 through 5, so any stored mode values depend on this numbering.
        /// </summary>
        Page = 0X5
    }

    /// <summary>
    /// Tag types
    /// </summary>
    public enum TagType
    {
        /// <summary>
        /// The non-zero members are 1, 2 and 4, each occupying a separate bit.
        /// </summary>
        None = 0,
        NumericalValue = 1,
        StringValue = 2,
        ColorValue = 4
    }

    /// <summary>
    /// Tag Units
    /// </summary>
    public enum TagUnits
    {
        Pixels = 0,
        FontUnits = 1,
        Percentage = 2
    }

    /// <summary>
    /// Value struct, so copying it copies every field, and changes made to a copy never reach the
    /// original.
    /// </summary>
    public struct XML_TagAttribute
    {
        public int nameHashCode;
        public TagType valueType;
        public int valueStartIndex;
        public int valueDecimalIndex;
        public int valueLength;
        public int valueHashCode;
    }

    /// <summary>
    /// Events related to the Compute_DistanceTransform
    /// </summary>
    public enum Compute_DistanceTransform_EventTypes
    {
        Processing,
        Completed
    }

    public enum TMP_TextElementType
    {
        Character,
        Sprite
    }

    public struct TMP_SpriteInfo
    {
        public int spriteIndex;
        public int characterIndex;
        public int vertexIndex;
    }

    public struct TMP_PageInfo
    {
        public int firstCharacterIndex;
        public int lastCharacterIndex;
        public float ascender;
        public float baseLine;
        public float descender;
    }

    public struct TagAttribute
    {
        public int startIndex;
        public int length;
        public int hashCode;
    }
}
