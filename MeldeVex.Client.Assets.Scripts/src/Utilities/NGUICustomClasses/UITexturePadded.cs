/*
 * Extends the NGUI textured widget with padding on each side, so the texture is drawn inset inside
 * the widget rectangle. Padding comes from one serialized vector, floored to whole units. minWidth
 * and minHeight add it to sliced borders, drawingDimensions shrinks the quad by it, and
 * MakePixelPerfect sizes the widget to texture plus padding, rounding each result up to an even
 * number.
 */
namespace MeldeVex.Client.Assets.Scripts.Utilities.NGUICustomClasses
{
    using UnityEngine;

    public class UITexturePadded : UITexture
    {
        /// <summary>
        /// Padding is stored as x = left, y = bottom, z = right, w = top, and the accessors below
        /// floor each component, so 2.7 becomes 2.
        /// </summary>
        [SerializeField, HideInInspector]
        private Vector4 mPadding = Vector4.zero;

        protected virtual int paddingLeft { get { return Mathf.FloorToInt(mPadding.x); } }
        
        protected virtual int paddingRight { get { return Mathf.FloorToInt(mPadding.z); } }

        protected virtual int paddingTop { get { return Mathf.FloorToInt(mPadding.w); } }

        protected virtual int paddingBottom { get { return Mathf.FloorToInt(mPadding.y); } }

        public override int minWidth
        {
            get
            {
                if (type == Type.Sliced || type == Type.Advanced)
                {
                    var b = border * pixelSize;
                    var minWidth = Mathf.RoundToInt(b.x + b.z) + paddingLeft + paddingRight;
                    // An odd total is raised to the next even number. For example, borders 10 + 11
                    // plus padding 2 + 2 give 25, which returns as 26 unless the base minimum is
                    // larger.
                    return Mathf.Max(base.minWidth, (minWidth & 1) == 1 ? minWidth + 1 : minWidth);
                }

                return base.minWidth;
            }
        }

        public override int minHeight
        {
            get
            {
                if (type == Type.Sliced || type == Type.Advanced)
                {
                    var b = border * pixelSize;
                    var minHeight = Mathf.RoundToInt(b.y + b.w) + paddingTop + paddingBottom;
                    return Mathf.Max(base.minHeight, (minHeight & 1) == 1 ? minHeight + 1 : minHeight);
                }

                return base.minHeight;
            }
        }

        public override Vector4 drawingDimensions
        {
            get
            {
                var pv = pivotOffset;

                var x0 = -pv.x * mWidth;
                var y0 = -pv.y * mHeight;
                var x1 = x0 + mWidth;
                var y1 = y0 + mHeight;

                if (mTexture != null && mType != Type.Tiled)
                {
                    int padLeft = this.paddingLeft;
                    int padBottom = this.paddingBottom;
                    int padRight = this.paddingRight;
                    int padTop = this.paddingTop;
                    int w = mTexture.width + padLeft + padRight;
                    int h = mTexture.height + padBottom + padTop;

                    float vx = 1f;
                    float vy = 1f;

                    // Only Simple and Filled scale padding from texture pixels to widget units,
                    // and other types inset by raw units. The positive-size check keeps vx and vy
                    // from dividing by zero. Example: a 100-wide texture with left 5 and right 4
                    // gives w = 109, and a 218-wide widget gives vx = 2. The odd width adds one
                    // unit on the right, so x0 moves in 10 and x1 moves in 10.
                    if (w > 0 && h > 0 && (mType == Type.Simple || mType == Type.Filled))
                    {
                        if ((w & 1) != 0) ++padRight;
                        if ((h & 1) != 0) ++padTop;

                        vx = 1f / w * mWidth;
                        vy = 1f / h * mHeight;
                    }

                    // Flipping mirrors the image, so the left and right padding trade edges.
                    if (mFlip == Flip.Horizontally || mFlip == Flip.Both)
                    {
                        x0 += padRight * vx;
                        x1 -= padLeft * vx;
                    }
                    else
                    {
                        x0 += padLeft * vx;
                        x1 -= padRight * vx;
                    }

                    if (mFlip == Flip.Vertically || mFlip == Flip.Both)
                    {
                        y0 += padTop * vy;
                        y1 -= padBottom * vy;
                    }
                    else
                    {
                        y0 += padBottom * vy;
                        y1 -= padTop * vy;
                    }
                }

                var b = border;
                float fw = b.x + b.z;
                float fh = b.y + b.w;

                // Each edge of the padded quad is lerped by the draw region toward the opposite
                // edge less the border.
                float bx0 = Mathf.Lerp(x0, x1 - fw, mDrawRegion.x);
                float by0 = Mathf.Lerp(y0, y1 - fh, mDrawRegion.y);
                float bx1 = Mathf.Lerp(x0 + fw, x1, mDrawRegion.z);
                float by1 = Mathf.Lerp(y0 + fh, y1, mDrawRegion.w);

                return new Vector4(bx0, by0, bx1, by1);
            }
        }

        public override void MakePixelPerfect()
        {
            base.MakePixelPerfect();

            if (mType == Type.Tiled) return;
            var tex = mainTexture;

            if (tex == null) return;

            // Only Simple, Filled or borderless widgets are resized, to pixelSize times texture
            // plus padding, rounded up to even.
            if (mType == Type.Simple || mType == Type.Filled || !hasBorder)
            {
                if (tex != null)
                {
                    int x = Mathf.RoundToInt(pixelSize * (tex.width + paddingLeft + paddingRight));
                    int y = Mathf.RoundToInt(pixelSize * (tex.height + paddingTop + paddingBottom));
                    if ((x & 1) == 1) ++x;
                    if ((y & 1) == 1) ++y;
                    width = x;
                    height = y;
                }
            }
        }
    }
}
