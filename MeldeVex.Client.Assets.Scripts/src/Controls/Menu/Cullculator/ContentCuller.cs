using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using TorneVik.Common;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Controls.Menu.Cullculator
{
    /// <summary>
    /// Contains extensions for checking the bounds of content within a panel.
    /// </summary>
    public static class CullExtensions
    {
        /// <summary>
        /// Gets the global top and bottom y points for a UIWidget and places them in the provided array.
        /// </summary>
        /// <returns><c>true</c>, if global top and bottom were gotten, <c>false</c> otherwise.</returns>
        /// <param name="widget">Widget.</param>
        /// <param name="topAndBottom">Top and bottom.</param>
        public static bool GetGlobalTopAndBottom(this UIWidget widget, float[] topAndBottom)
        {
            if (widget == null)
            {
                return false;
            }

            // Moves the local origin to the widget's bottom edge whatever the pivot is. For
            // example, with a centre pivot (y offset 0.5) and height 100, the bottom is at -50 and
            // the top at 50.
            float adjust = -widget.pivotOffset.y * widget.height;

            // Index 0 holds the top and index 1 the bottom. The array must have at least two
            // entries.
            topAndBottom[0] = widget.cachedTransform.TransformPoint(new Vector3(0f, adjust + widget.height, 0f)).y;
            topAndBottom[1] = widget.cachedTransform.TransformPoint(new Vector3(0f, adjust, 0f)).y;

            return true;
        }

        /// <summary>
        /// Gets the global top and bottom y points for a UIPanel and places them in the predefined array
        /// </summary>
        /// <returns><c>true</c> if the panel isn't null, <c>false</c> otherwise.</returns>
        /// <param name="panel">Panel.</param>
        /// <param name="topAndBottom">Top and bottom.</param>
        public static bool GetGlobalClippingTopAndBottom(this UIPanel panel, float[] topAndBottom)
        {
            if (panel == null)
            {
                return false;
            }

            Vector4 clipRegion = panel.baseClipRegion;
            // A clip region is stored as centre x, centre y, width and height. Centre y plus and
            // minus half the fourth value gives the edges used here.
            float panelTop = clipRegion[1] + clipRegion[3] * 0.5f;
            float panelBottom = clipRegion[1] - clipRegion[3] * 0.5f;

            // Transformed through the UI root rather than the panel, so the result is in the same
            // global space as the widget edges.
            topAndBottom[0] = Singleton<UIService>.Instance.UIRootTransform.TransformPoint(Vector3.up * (panelTop)).y;
            topAndBottom[1] = Singleton<UIService>.Instance.UIRootTransform.TransformPoint(Vector3.up * (panelBottom)).y;

            return true;
        }

        /// <summary>
        /// Tests to see if the inner bounds defined by <paramref name="innerTopAndBottom"/> are within the bounds defined by 
        /// <paramref name="outerTopAndBottom"/> by globally comparing y values.
        /// </summary>
        /// <returns><c>true</c>, if region is within bounds<c>false</c> otherwise.</returns>
        /// <param name="innerTopAndBottom">Inner top and bottom.</param>
        /// <param name="outerTopAndBottom">Outer top and bottom.</param>
        public static bool IsRegionWithinBounds(float[] innerTopAndBottom, float[] outerTopAndBottom)
        {
            return IsRegionWithinBounds(innerTopAndBottom[0], innerTopAndBottom[1], outerTopAndBottom[0], outerTopAndBottom[1]);
        }

        /// <summary>
        /// Tests to see if the inner bounds defined by the inner top and bottom are within the bounds defined by 
        /// the outer top and bottom by globally comparing y values.
        /// </summary>
        /// <returns><c>true</c>, if within bounds, <c>false</c> otherwise.</returns>
        /// <param name="innerTop">Inner top.</param>
        /// <param name="innerBottom">Inner bottom.</param>
        /// <param name="outerTop">Outer top.</param>
        /// <param name="outerBottom">Outer bottom.</param>
        public static bool IsRegionWithinBounds(float innerTop, float innerBottom, float outerTop, float outerBottom)
        {
            // True on any overlap, not only full containment, so a partly visible item stays
            // unculled.
            return innerTop > outerBottom && innerBottom < outerTop;
        }

        /// <summary>
        /// Draws the cull boundary using the provided <paramref name="topAndBottom"/>.
        /// </summary>
        /// <param name="topAndBottom">Top and bottom.</param>
        public static void DrawCullBoundary(float[] topAndBottom)
        {
            DrawCullBoundary(topAndBottom[0], Color.red);
            DrawCullBoundary(topAndBottom[1], Color.yellow);
        }

        public static void DrawCullBoundary(float globalY, Color color)
        {
            WoFDebug.DrawLine(Vector3.up * globalY + Vector3.left * 9999, Vector3.up * globalY + Vector3.right * 9999, color);
        }
    }

    /// <summary>
    /// Culler to use with NGUI's built in scroll content
    /// </summary>
    public class ScrollContentCuller
    {
        /// <summary>
        /// Reused on every pass so culling does not allocate an array.
        /// </summary>
        private readonly float[] OuterTopAndBottom = new float[2]; //cached to not re-build the list every culling pass.
        private readonly float[] TempInnerTopAndBottom = new float[2]; //cached to not re-build the list every culling pass.

        /// <summary>
        /// Initializes a new instance of the <see cref="MeldeVex.Client.Assets.Scripts.Controls.Menu.Cullculator.ScrollContentCuller"/> class.
        /// </summary>
        /// <param name="scrollView">Scroll view.</param>
        public ScrollContentCuller(UIScrollView scrollView)
        {
            this.CullableProviders = new List<ICullableProvider>();
            this.ScrollView = scrollView;
        }

        private List<ICullableProvider> CullableProviders { get; set; }
        [field: SerializeField]
        private UIScrollView ScrollView { get; set; }
        private Vector2? LastScrollOffset { get; set; }

        /// <summary>
        /// Adds the cullable provider.
        /// </summary>
        /// <param name="provider">Provider.</param>
        public void AddCullableProvider(ICullableProvider provider)
        {
            // Clearing the offset makes the next UpdateIfNeeded run a full pass, so the new
            // provider gets culled.
            this.LastScrollOffset = null; //Force update.
            this.CullableProviders.Add(provider);
        }

        /// <summary>
        /// Removes the cullable provider.
        /// </summary>
        /// <param name="provider">Provider.</param>
        public void RemoveCullableProvider(ICullableProvider provider)
        {
            this.CullableProviders.Remove(provider);
        }

        /// <summary>
        /// Updates the content culling if the clip offset has changed on this scroll view
        /// </summary>
        public void UpdateIfNeeded()
        {
            // The nullable comparison is false while nothing has been recorded, so the first call
            // always updates.
            if (this.ScrollView.panel.clipOffset != this.LastScrollOffset)
            {
                this.UpdateContentCulling();
            }
        }

        /// <summary>
        /// Forece updates the content culling on all registered cullable providers.
        /// </summary>
        public void UpdateContentCulling()
        {
            if (CullExtensions.GetGlobalClippingTopAndBottom(ScrollView.panel, this.OuterTopAndBottom))
            {
                // Recorded only when the panel exists. With a missing panel the offset stays
                // unchanged and nothing is culled.
                this.LastScrollOffset = this.ScrollView.panel.clipOffset;

                foreach (ICullableProvider provider in this.CullableProviders)
                {
                    if (provider == null)
                    {
                        continue;
                    }

                    IEnumerable<ICullable> cullableContent = provider.CullableContent;
                    if (cullableContent != null)
                    {
                        this.UpdateCullingOnContents(cullableContent, this.OuterTopAndBottom);
                    }
                }
            }
        }

        private void UpdateCullingOnContents(IEnumerable<ICullable> cullables, float[] topAndBottomBorder)
        {
            foreach (ICullable cullable in cullables)
            {
                // Cullables whose bounds cannot be read keep their previous culled state.
                if (cullable.GetGlobalTopAndBottom(this.TempInnerTopAndBottom))
                {
                    bool containedInCullBoundary = CullExtensions.IsRegionWithinBounds(this.TempInnerTopAndBottom, topAndBottomBorder);
                    cullable.SetCulled(!containedInCullBoundary);
                }
            }
        }

    }
}
