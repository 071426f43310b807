/*
 * Positions NGUI scroll views by hand. ResetScrollViewPanel undoes what OffsetScrollView changes
 * (clip offset and panel position). ScrollToComponent runs the reset first and then offsets by
 * whole grid cells, so repeated jumps do not add up. VerticalScrollToTarget instead springs the
 * panel only as far as needed to bring a target into the clip area.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions
{
    public static class ScrollViewExtensions
    {
        public static void ResetScrollViewPanel(this UIScrollView scrollView)
        {
            // Runs before the panel is cleared so that NGUI's own position reset is applied first.
            scrollView.ResetPosition();

            // Reset the panel to prevent scroll view bugs.
            UIPanel scrollViewPanel = scrollView.GetComponent<UIPanel>();
            if (scrollViewPanel != null)
            {
                scrollViewPanel.Refresh();

                // Reset the clip offset that's changed by OffsetScrollView
                scrollViewPanel.clipOffset = Vector2.zero;

                // Reset the panel's localPosition that's changed in OffsetScrollView
                // Need to keep the one coordinate that scrollRestrictions set.
                var panelPosition = scrollViewPanel.transform.localPosition;
                // Only the scrolling axis is zeroed; the other coordinate keeps the value set by
                // the scroll restrictions.
                if (scrollView.canMoveHorizontally)
                {
                    scrollViewPanel.transform.localPosition = new Vector3(0, panelPosition.y, panelPosition.z);
                }

                if (scrollView.canMoveVertically)
                {
                    scrollViewPanel.transform.localPosition = new Vector3(panelPosition.x, 0, panelPosition.z);
                }
            }
        }

        /// <summary>
        /// The clip offset and the panel position move in opposite directions by the same amount,
        /// which keeps the content fixed while the clip window shifts. Any view that cannot move
        /// horizontally is treated as vertical. The z position is always set to 0.
        /// </summary>
        public static void OffsetScrollView(this UIScrollView scrollView, float scrollAmount)
        {
            if (scrollView.canMoveHorizontally)
            {
                scrollView.panel.clipOffset = new Vector2(scrollAmount, 0);
                scrollView.transform.localPosition = new Vector3(-scrollAmount, scrollView.transform.localPosition.y, 0);
            }
            else
            {
                scrollView.panel.clipOffset = new Vector2(0, scrollAmount);
                scrollView.transform.localPosition = new Vector3(scrollView.transform.localPosition.x, -scrollAmount, 0);
            }
        }

        public static void ScrollToComponent<T>(this UIScrollView scrollView, System.Collections.Generic.List<T> scrollComponents, int scrollComponentIndex, UIGrid scrollGrid) where T : MonoBehaviour
        {
            // Only the first component is checked for a UIWidget; the index is not range-checked.
            if ((scrollView.GetComponent<UIPanel>() == null) || (scrollGrid == null) || scrollComponents.IsNullOrEmpty())
            {
                WoFDebug.LogError("Cannot scroll to scroll component. Panel or parameter null.");
                return;
            }

            if (scrollComponents[0].GetComponent<UIWidget>() == null)
            {
                WoFDebug.LogError("Cannot scroll to scroll component. Scroll component must have UIWidget with proper dimensions.");
                return;
            }

            // Reset the scroll view and its panel first so that the offset below always starts
            // from the same state, regardless of earlier calls to UIScrollView.ResetPosition.

            scrollView.ResetScrollViewPanel();

            var horizontalArrangement = scrollGrid.arrangement == UIGrid.Arrangement.Horizontal;

            // Offset by the cell size in the direction of the scroll grid
            float dimension = horizontalArrangement ? scrollGrid.cellWidth : scrollGrid.cellHeight;

            // The negative sign scrolls toward later cells. Example: cellHeight 100 and index 3
            // give -300, so clipOffset becomes (0, -300) and the panel's local y becomes 300.
            float scrollAmount = -dimension * scrollComponentIndex;
            scrollView.OffsetScrollView(scrollAmount);
        }

        public static void VerticalScrollToTarget(this UIScrollView scrollView, Transform target, Transform scrollViewRoot = null, System.Action onComplete = null)
        {
            // A zero-size rect at the target's world position, so the target counts as a point
            // with no height.
            var bounds = new Rect(target.position, Vector2.zero);
            scrollView.VerticalScrollToTarget(bounds, scrollViewRoot, onComplete);
        }

        /// <summary>
        /// Springs the panel up or down just far enough that the bounds (centred on their world
        /// position, their height measured in the space of scrollViewRoot, the panel when none is
        /// given) lie inside the clip area; onComplete runs when the spring arrives.
        /// </summary>
        public static void VerticalScrollToTarget(this UIScrollView scrollView, Rect bounds, Transform scrollViewRoot = null, System.Action onComplete = null)
        {
            var panel = scrollView.panel;
            // Corners and bounds are measured in this transform's space, so all the values below
            // share one coordinate space.
            var root = scrollViewRoot != null ? scrollViewRoot : panel.cachedTransform;
            var corners = panel.worldCorners;
            // NGUI worldCorners lists bottom-left first and top-left second, which gives the clip
            // area's lower and upper y.
            float bottom = root.InverseTransformPoint(corners[0]).y, top = root.InverseTransformPoint(corners[1]).y;
            float center = root.InverseTransformPoint(bounds.position).y, half = bounds.height / 2f;
            // Whichever edge is crossed sets the offset, with the top checked first. Example:
            // bottom -100, top 100, center 90, half 20: 110 exceeds 100, so the offset is 10 and
            // the spring moves the panel 10 units down.
            float offset = center + half > top ? center + half - top : center - half < bottom ? center - half - bottom : 0f;
            // onComplete is called through ?. so a null callback is allowed.
            SpringPanel.Begin(panel.gameObject, panel.cachedTransform.localPosition - new Vector3(0f, offset, 0f), 8f).onFinished = () => onComplete?.Invoke();
        }
    }
}
