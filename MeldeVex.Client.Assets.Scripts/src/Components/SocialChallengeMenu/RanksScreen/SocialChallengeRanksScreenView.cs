/*
 * Hosts the ranks grid in a scroll view. It forwards the hardware back button as an event and can
 * spring the scroll position toward a chosen row after the grid is laid out. The controller
 * parents rows to the grid through it and passes each row the grid so it can stretch.
 */
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using System;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.RanksScreen
{
    public class SocialChallengeRanksScreenView : View
    {
        [SerializeField]
        private Transform _refreshLoadingParent;
        [SerializeField]
        private UIScrollView _scrollView;
        [SerializeField]
        private UIPanel _scrollViewPanel;
        [SerializeField]
        private UIGrid _grid;

        [SerializeField]
        private float _scrollPositionOffset = -20;

        internal event EventHandler BackButtonPressed;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Respond; }
        }

        public override void OnBackButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        /// <summary>
        /// Passing null only lays out the grid again. An index also scrolls the list toward that
        /// row.
        /// </summary>
        internal void GridReposition(int? centerIndex = null)
        {
            _grid.Reposition();
            if (centerIndex != null)
            {
                // The target is cellHeight × (index − 2) + offset − half the panel height, clamped
                // at zero. With cellHeight 100, index 5, offset −20 and panel height 400, that
                // gives 300 − 20 − 200 = 80. Index 0 works out to −420, which clamps to 0, the
                // top.
                var itemPosition = _grid.cellHeight * (centerIndex.Value - 2);
                itemPosition += _scrollPositionOffset;

                var scrollHeight = _scrollViewPanel.height;
                itemPosition -= scrollHeight * 0.5f;
                itemPosition = Mathf.Max(0, itemPosition);

                var position = Vector3.up * itemPosition;

                // Animates the scroll view toward the offset at spring strength 900 instead of
                // jumping there.
                SpringPanel.Begin(_scrollView.gameObject, position, 900.0f);
            }
        }

        internal void SetParentToGrid(Transform item)
        {
            item.SetParent(_grid.transform);
        }

        internal void SetEntryViewControllerGrid(SocialChallengeRankEntryViewController controller)
        {
            controller.Grid = _grid;
        }
    }
}
